/*
 * Plays the unlock sound on creation; a background click destroys the panel and invokes the
 * completion callback once, then clears it.
 */
using UnityEngine;

public class UIUnlock3 : MonoBehaviour 
{
	public VoidDelegate 					unlock3Delegate;

	private void Awake()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_CONTENTS_UNLOCK);
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( unlock3Delegate != null )
		{
			unlock3Delegate();
			unlock3Delegate = null;
		}
	}
}
