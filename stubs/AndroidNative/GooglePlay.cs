// Stand-in for Stan's Android Native Google Play services: sign-in succeeds, the best score is kept per leaderboard id, showing the boards prints them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayConnectionResult
{
	public int code;   // 0: success
	public bool IsSuccess { get { return code == 0; } }
}

public class GooglePlayResult
{
	public GooglePlayResult(bool isSuccess) { this.isSuccess = isSuccess; }
	public bool isSuccess { get; }
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public GP_LeaderboardResult(bool isSuccess) : base(isSuccess) { }
}

public class GPScore
{
	public GPScore(long score) { LongScore = score; }
	public long LongScore { get; }
}

public class GPLeaderBoard
{
	public string Id;
	public long BestScore;

	// Takes the game's GPBoardTimeSpan and GPCollectionType; every span and collection gives the best score.
	public GPScore GetCurrentPlayerScore(Enum timeSpan, Enum collection) { return new GPScore(BestScore); }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
	static bool connected;

	public static bool CheckState() { return connected; }

	public void Connect()
	{
		Debug.Log("[google play] connect");
		connected = true;
		Later(() => ActionConnectionResultReceived(new GooglePlayConnectionResult()));
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };
	public static Action<GP_LeaderboardResult> ActionScoreSubmited = delegate { };
	static readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public void SubmitScoreById(string id, long score)
	{
		Debug.Log("[google play] submit " + score + " to " + id);
		GPLeaderBoard board;
		if (!boards.TryGetValue(id, out board)) boards[id] = board = new GPLeaderBoard { Id = id, BestScore = score };
		board.BestScore = Math.Max(board.BestScore, score);
		Later(() => ActionScoreSubmited(new GP_LeaderboardResult(true)));
	}

	public void LoadLeaderBoards()
	{
		Later(() => ActionLeaderboardsLoaded(new GooglePlayResult(true)));
	}

	public GPLeaderBoard GetLeaderBoard(string id)
	{
		GPLeaderBoard board;
		boards.TryGetValue(id, out board);
		return board;
	}

	// Stands in for the leaderboard screen, so it prints to standard output.
	public void ShowLeaderBoardsUI()
	{
		foreach (GPLeaderBoard board in boards.Values) Console.WriteLine("[leaderboard " + board.Id + "] " + board.BestScore);
	}
}
