/*
 * Plays a popup sound on creation; a background click destroys the panel and invokes the
 * completion callback once, then clears it.
 */
using UnityEngine;

public class UITutorial7 : MonoBehaviour 
{
	public VoidDelegate 					tutorial7Delegate;

	private void Awake()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( tutorial7Delegate != null )
		{
			tutorial7Delegate();
			tutorial7Delegate = null;
		}
	}
}
