/*
 * Popup that plays its sound when created and, on a background click, destroys itself and runs
 * tutorial2Delegate once.
 */
using UnityEngine;

public class UITutorial2 : MonoBehaviour
{
    public VoidDelegate tutorial2Delegate;

    void Awake()
    {
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
    }

    public void OnBGClick()
    {
        Destroy(this.gameObject);
        if(tutorial2Delegate != null)
        {
            tutorial2Delegate();
            tutorial2Delegate = null;
        }
    }

}
