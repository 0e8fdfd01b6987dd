// Stand-in for the Vungle ads plug-in: it never offers an ad; calls are logged.
using System;
using UnityEngine;

public class AdFinishedEventArgs { }

public static class Vungle
{
	public static Action<bool> adPlayableEvent;
	public static Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId) { Debug.Log("[vungle] init"); }
	public static void playAd(bool incentivized, string user, int orientation) { Debug.Log("[vungle] play ad: none"); }
	public static void onPause() { Debug.Log("[vungle] pause"); }
	public static void onResume() { Debug.Log("[vungle] resume"); }
}
