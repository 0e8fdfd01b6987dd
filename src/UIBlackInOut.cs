/*
 * Fades a black overlay by playing an alpha tween forward or in reverse. After FadeOut, the next
 * OnFinish call destroys the overlay and unhooks that handler.
 */
using UnityEngine;

public class UIBlackInOut : MonoBehaviour 
{
	[SerializeField] private TweenAlpha tweenAlpha;
	
	public UIBlackInOutDelegate OnFinishAction;
	
	public void FadeIn()
	{
		tweenAlpha.Play();
	}
	
	public void FadeOut()
	{
		tweenAlpha.PlayReverse();
		
		OnFinishAction += OnFadeOutEnd;
	}
	
	public void OnFadeOutEnd(UIBlackInOut black)
	{
		this.OnFinishAction -= OnFadeOutEnd;
		
		Destroy(this.gameObject);
	}
	
	public void OnFinish()
	{
		if( OnFinishAction != null)
			OnFinishAction( this);
	}
}
