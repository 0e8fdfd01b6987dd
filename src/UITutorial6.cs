/*
 * Loops a skill tutorial: a scale tween plays, and when the finger's x scale reaches 1 the
 * skill-ready object is shown. OnFinish waits one second, hides the object again and replays the
 * tween. A background click destroys the panel and fires the callback once.
 */
using UnityEngine;

public class UITutorial6 : MonoBehaviour 
{
	[SerializeField] private GameObject 			finger;
	[SerializeField] private GameObject 			skillReadyObj;
	[SerializeField] private TweenScale				tween;

	public VoidDelegate 					tutorial6Delegate;
	public static bool 						tutorial6View = false;

	public void SetTutorial6()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);

		tween.Play();
	}

	private void Update()
	{
		// Exact comparison, so this fires only on frames where the x scale is exactly 1.
		if( finger.transform.localScale.x == 1f )
			UseSkill();
	}

	public void UseSkill()
	{
		skillReadyObj.SetActive(true);
	}

	public void OnFinish()
	{
		Invoke("TutorialReset", 1f);
	}

	public void TutorialReset()
	{
		skillReadyObj.SetActive(false);
		tween.ResetToBeginning();
		tween.Play();
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( tutorial6Delegate != null )
		{
			tutorial6Delegate();
			tutorial6Delegate = null;
		}
	}
}
