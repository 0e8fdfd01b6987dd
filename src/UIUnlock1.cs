/*
 * Plays the unlock sound on creation; a background click destroys the panel and invokes the
 * completion callback once, then clears it.
 */
using UnityEngine;

public class UIUnlock1 : MonoBehaviour 
{
	public VoidDelegate 					unlock1Delegate;

	private void Awake()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_CONTENTS_UNLOCK);
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( unlock1Delegate != null )
		{
			unlock1Delegate();
			unlock1Delegate = null;
		}
	}
}
