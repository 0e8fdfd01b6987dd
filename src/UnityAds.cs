/*
 * A lazily created singleton that shows rewarded video through Unity Ads or Vungle. Init starts
 * both SDKs, tracks Vungle availability in readyToVungle, and routes Vungle's finish event to
 * OnFinished. ShowRewardedAd chooses a network that is ready, picking at random when both are.
 * OnFinished runs once when a Unity Ads ad finishes or a Vungle ad ends, and is dropped when no ad
 * can play.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class UnityAds 
{
	private static UnityAds _shared = null;
	public static UnityAds Shared {
		get {
			if (_shared == null) {
				_shared = new UnityAds ();
			}
			return _shared;
		}
	}

	/// <summary>
	/// A single-shot reward callback, cleared after it runs.
	/// </summary>
	public VoidDelegate					OnFinished;

	public string 						rewardedID	= "rewardedVideoZone";
	public string 						gameId		= "YOUR_UNITY_ADS_GAME_ID";

	public string 						vungleGameId_iOS		= "YOUR_VUNGLE_APP_ID_IOS";
	public string 						vungleGameId_Android	= "YOUR_VUNGLE_APP_ID_ANDROID";
	public bool 						readyToVungle	= false;

	public bool ReadyToAd { get { return Advertisement.IsReady(rewardedID) || readyToVungle; } }

	public void Init()
	{
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize(gameId, false);

			Vungle.init(vungleGameId_Android, vungleGameId_iOS, string.Empty);

			// Vungle reports availability through this event, which feeds both ReadyToAd and
			// ShowRewardedAd.
			Vungle.adPlayableEvent	+= (bool isAdAvailable) => {	readyToVungle = isAdAvailable;		};

			Vungle.onAdFinishedEvent	+= (AdFinishedEventArgs obj) => 
				{
					// Runs the callback without inspecting the finish event's arguments.
					if( OnFinished != null )
					{
						OnFinished();
						OnFinished = null;
					}
				};
		}
		else
		{
			Debug.Log("Platform not supported");
		}
	}
	
	public void ShowRewardedAd ()
	{
		if( Advertisement.IsReady(rewardedID) && readyToVungle )
		{
			// Random.Range with ints excludes the upper bound, so the result is 0 or 1 and each
			// network has an even chance.
			int result = Random.Range(0, 2);
			
			if( result == 0 )
			{
				ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
				Advertisement.Show(rewardedID, options);
			}
			else
			{
				Vungle.playAd(false, string.Empty, 6);
			}
		}
		else if( Advertisement.IsReady(rewardedID) )
		{
			ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
			Advertisement.Show(rewardedID, options);
		}
		else if( readyToVungle )
		{
			Vungle.playAd(false, string.Empty, 6);
		}
		else
		{
			// When no ad is ready, the callback is dropped so no reward arrives later.
			OnFinished 													= null;
		}
	}
	
	private void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
			if( OnFinished != null )
			{
				OnFinished();
				OnFinished = null;
			}
				break;
			// Skipped and failed results neither call nor clear OnFinished.
			case ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				break;
		}
	}
}
