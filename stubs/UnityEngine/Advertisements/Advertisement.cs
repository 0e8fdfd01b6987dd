// Stand-in for Unity Ads: supported, ready unless the player runs with --no-ads; a shown ad always finishes.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool adsAvailable = true;   // host-facing: the player sets it false for --no-ads

		public static bool isSupported { get { return true; } }

		public static void Initialize(string gameId, bool testMode) { Debug.Log("[ads] initialize"); }

		public static bool IsReady(string zoneId) { return adsAvailable; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("[ads] show " + zoneId);
			options.resultCallback(ShowResult.Finished);
		}
	}
}
