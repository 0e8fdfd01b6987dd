/*
 * Plays the unlock sound on creation; a background click destroys the panel and invokes the
 * completion callback once, then clears it.
 */
using UnityEngine;

public class UIUnlock2 : MonoBehaviour 
{
	public VoidDelegate 					unlock2Delegate;

	private void Awake()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_CONTENTS_UNLOCK);
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( unlock2Delegate != null )
		{
			unlock2Delegate();
			unlock2Delegate = null;
		}
	}
}
