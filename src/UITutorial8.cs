/*
 * Plays a popup sound on creation; a background click destroys the panel and invokes the
 * completion callback once, then clears it.
 */
using UnityEngine;

public class UITutorial8 : MonoBehaviour
{
	public VoidDelegate 					tutorial8Delegate;

	private void Awake()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( tutorial8Delegate != null )
		{
			tutorial8Delegate();
			tutorial8Delegate = null;
		}
	}
}
