/*
 * Plays the purchase sound and destroys its own object three seconds after SetDoubleGem.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public class UIDoubleGem : MonoBehaviour {

	public void SetDoubleGem()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_IAP_BUY);
		Invoke("EXIT", 3f);
	}

	public void EXIT()
	{
		Destroy(gameObject);
	}
}
