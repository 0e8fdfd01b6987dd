/*
 * Lazy singleton around the Google Play Games plugin for a single leaderboard. Init and
 * GetLeaderBoard connect first when not connected; in that case GetLeaderBoard returns after
 * starting the connection and does not open the board. When connected, GetLeaderBoard loads the
 * leaderboards and shows the UI, and SetLeaderBoardScore submits a score to
 * GlobalConstants.kLEADERBOARD_ID. Each result handler unsubscribes itself after one call.
 */
using UnityEngine;


public class LeaderboardManager
{
	static LeaderboardManager _shared;
	public static LeaderboardManager Shared
	{
		get
		{
			if (_shared == null)
				_shared = new LeaderboardManager();
			
			return _shared;
		}
	}

	public readonly string kLEADERBOARD_NAME = "leaderboard_best_score";

	public void Init()
	{
		AndroidInit();
	}

	public void GetLeaderBoard()
	{
		OpenLeaderBoard();
	}

	public void SetLeaderBoardScore(long score)
	{
		ReportScore(score);
	}

	void AndroidInit()
	{
		if (!GooglePlayConnection.CheckState())
		{
			GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResultReceived;

			SA_Singleton<GooglePlayConnection>.Instance.Connect();
			return;
		}
	}

	void OpenLeaderBoard()
	{
		if (!GooglePlayConnection.CheckState())
		{
			GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResultReceived;
			
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
			return;
		}

		// Subscribes before loading so the load result reaches OnLeaderBoardsLoaded, which then
		// opens the UI.
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		SA_Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
	}
	
	void OnConnectionResultReceived(GooglePlayConnectionResult obj)
	{
		GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResultReceived;
		Debug.Log(" Connect : " + obj.IsSuccess);
	}

	void OnLeaderBoardsLoaded(GooglePlayResult result)
	{
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		if (result.isSuccess)
		{
			// If the configured board is not among those loaded, no UI is shown.
			if (SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(GlobalConstants.kLEADERBOARD_ID) == null)
			{
				return;
			}
			GPLeaderBoard leaderBoard = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(GlobalConstants.kLEADERBOARD_ID);
			long playerScore = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore;

			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
		}
	}

	void ReportScore(long score)
	{
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(GlobalConstants.kLEADERBOARD_ID, score);
	}

	void OnScoreSubmited(GP_LeaderboardResult result)
	{
		GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
	}
}
