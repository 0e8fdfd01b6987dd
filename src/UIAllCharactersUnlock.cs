/*
 * Plays the purchase sound and every assigned color tween, then destroys its own object three
 * seconds later by invoking EXIT by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAllCharactersUnlock : MonoBehaviour 
{
	[SerializeField] private List<UITweener> tweenColor;
	
	public void SetAllCharactersUnlock()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_IAP_BUY);
		
		foreach(UITweener tween in tweenColor)
		{
			tween.Play();
		}
		
		Invoke("EXIT", 3.0f);
	}
	
	public void EXIT()
	{
		Destroy(this.gameObject);
	}
}
