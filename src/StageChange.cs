/*
 * Runs the stage-change interlude while Update scrolls the background every frame. An ogre walks
 * left from x 580 to 100, then switches to a fast run with two sounds and runs back to 580.
 * Afterwards it resets the background, destroys its own object, moves to the next stage (or loops
 * from the last one) and sets NextWave. Init must run before Co_Animation, because Move writes
 * from the cached position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageChange : MonoBehaviour
{
	[SerializeField] private tk2dSpriteAnimator ogreAnim;
	
	private Vector3 position;
	
	private float startPos_X = 580f;
	private float fastChangePos_X = 100f;
	
	private float startSpeed = -300f;
	private float fastSpeed = 300f;

	private string defaultMove = "Mon_Little_Ogre_Move";
	private string fastMove = "Mon_Little_Ogre_Move_Fast";
	
	public void Init()
	{
		this.ogreAnim.transform.localPosition = new Vector3(startPos_X, 203f, 0f);
		this.position = this.ogreAnim.transform.localPosition;
	}

	public IEnumerator Co_Animation()
	{
		this.ogreAnim.Play(defaultMove);
		
		while(this.ogreAnim.transform.localPosition.x > this.fastChangePos_X)
		{
			this.Move(this.startSpeed * Time.deltaTime);
			
			yield return null;
		}
		
		this.ogreAnim.Play(fastMove);
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_PRINCESS_HELP);
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_LITTLE_OGRE);
		
		while(this.ogreAnim.transform.localPosition.x < this.startPos_X)
		{
			this.Move(this.fastSpeed * Time.deltaTime);
			
			yield return null;
		}
		
		BGManager.Shared.Reset();
		
		ResourceManager.Shared.DestroyObj(this.gameObject);
		
		if(GameController.Shared.stageManager.IsEndStage)
		{
			GameController.Shared.stageManager.LoopStage();
		}
		else
		{
			GameController.Shared.stageManager.NextStage();
		}
		
		GameController.Shared.State = GAME_STATE.NextWave;
		
		yield return null;
	}
	
	public void Update()
	{
		BGManager.Shared.MoveBG(-450f * Time.deltaTime);
	}

	/// <summary>
	/// Adds to the cached position, not the transform. At 60 fps, startSpeed -300 moves -5 units
	/// per frame.
	/// </summary>
	public void Move(float move_delta)
	{
		this.position.x += move_delta;
		this.ogreAnim.transform.localPosition = this.position;
	}
}
