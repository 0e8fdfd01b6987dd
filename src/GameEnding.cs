/*
 * Plays the closing scene. Init sets the hero walking, places the princess sprite at the enemy
 * start position and parents it to the first background mover. The background scroll that Update
 * drives while the hero is not ready then carries her left. Co_Animation waits until she passes x
 * 170, readies the hero and waits one second. It then either unlocks princess content, grants the
 * HERO_PRINCESS unit and shows an unlock panel (Tutorial state, then Win once the panel's delegate
 * fires), or goes straight to Win.
 */
using UnityEngine;
using System.Collections;

public class GameEnding : MonoBehaviour {
	private static GameEnding _shared;
	
	[SerializeField]
	private tk2dSprite princessAnim;

	private Vector3 position;
	private float targetPositionX = 170f;

	public static GameEnding Shared{
		get{ return _shared; }
	}

	void Awake(){
		_shared = this;
	}

	public void Init(){
		BattleManager.Shared.hero.upperSideUnit.Walk ();
		princessAnim.transform.position = GlobalConstants.ENEMY_POSITION;
		princessAnim.transform.parent = BGManager.Shared.moverContainer.moverList[0].CachedTransform;
	}

	public IEnumerator Co_Animation(){
		while (princessAnim.transform.position.x > targetPositionX) {
			yield return null;
		}
		BattleManager.Shared.hero.upperSideUnit.Ready ();

		yield return new WaitForSeconds (1f);

		if( !UserData.Shared.IsUnlock( UNLOCK_CONTENTS.Princess)) {
			UserData.Shared.UnlockContents( UNLOCK_CONTENTS.Princess);
			
			UIUnlock3 unlock3 = UIResourceManager.Shared.CreateUIUnlock3();
			unlock3.unlock3Delegate 
				+= () => { 
				GameController.Shared.State = GAME_STATE.Win;
			};

			GameController.Shared.State = GAME_STATE.Tutorial;

			if(!UserData.Shared.OwnUnitIDList.Contains("HERO_PRINCESS")) {
				UserData.Shared.OwnUnitIDList.Add("HERO_PRINCESS");
				UserData.Shared.SaveData();
			}
		} else {
			GameController.Shared.State = GAME_STATE.Win;
		}

		yield return null;
	}

	public void Update () {
		if(!BattleManager.Shared.hero.upperSideUnit.IsReady) {
			BGManager.Shared.MoveBG(-450*Time.deltaTime);
		}
	}

	public void Move(float move_delta) {
		// Offsets build up in a vector that starts at zero and are written as the local position,
		// relative to the mover set in Init.
		position.x += move_delta;
		princessAnim.transform.localPosition = position;
	}
}
