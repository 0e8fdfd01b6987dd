/*
 * Startup sequence: loads user data, initialises purchases, and waits for the splash screen to
 * finish. It then plays the logo tween, fades the directional light from 0 to 2 intensity,
 * initialises the leaderboard and loads the "Test" scene asynchronously.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class GameInitailizer : MonoBehaviour {
	[SerializeField] private Light[] lightList;
	[SerializeField] private Light directionalLight;

	[SerializeField] private TweenPosition logoAnim;

	//Use this for initialization
	IEnumerator Start () {
		UserData.Shared.LoadData();
		IAPManager.Shared.Init ();

		while(Application.isShowingSplashScreen)
			yield return null;
		
		// Fade in the main scene
		float delta	= 0.0f;
		
		logoAnim.Play();
		yield return new WaitForSeconds(0.5f);
		
		while(delta < 1.0f)
		{
			// Advancing by half of deltaTime makes the fade take about 2 seconds.
			delta	+= Time.deltaTime * 0.5f;
			directionalLight.intensity = Mathf.Lerp(0, 2, delta);
			
			yield return null;
		}

		LeaderboardManager.Shared.Init();
		Application.LoadLevelAsync("Test");	
	}
	
	public void OnAnimationEnd()
	{
		foreach(Light light in lightList)
			light.intensity = 8f;
	}
}
