// Issue "End of a run": the princess ending, defeat and the result screen's buttons, the leaderboard.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// A player process driven turn by turn, so a test can read the board before it drags.
class LivePlayer : IDisposable
{
	readonly Process p;
	readonly StringBuilder log = new StringBuilder();
	string Log { get { lock (log) return log.ToString(); } }

	public LivePlayer(string data, int seed, bool ads = true)
	{
		var start = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", data, "--seed", seed.ToString() }) start.ArgumentList.Add(a);
		if (!ads) start.ArgumentList.Add("--no-ads");
		p = Process.Start(start);
		p.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
		p.BeginErrorReadLine();
		Task.Delay(170000).ContinueWith(t => Dispose());
	}

	// Sends the commands and returns what they printed (`wait 0.0` marks the end).
	public string Do(params string[] commands)
	{
		foreach (var c in commands.Append("wait 0.0")) p.StandardInput.WriteLine(c);
		var text = new StringBuilder();
		for (string l; (l = p.StandardOutput.ReadLine()) != "> wait 0.0"; text.AppendLine(l))
			if (l == null) throw new Exception("player ended: " + Log);
		return text.ToString();
	}

	// Plays on until `done` holds for the screen: taps tutorial and unlock pages away, leaves the shop, and in the
	// hero's turn drags the path `pick` chooses from the board (cells [R, C]: first letter of each cell).
	public string PlayUntil(Func<string, bool> done, Func<char[,], string, List<(int, int)>> pick)
	{
		for (int i = 0; i < 400; i++)
		{
			string s = Do("screen");
			if (done(s)) return s;
			var buttons = s.Split('\n').Where(l => l.StartsWith("button ")).ToList();
			if (buttons.FirstOrDefault() == "button OnBGClick") Do("tap OnBGClick", "wait 1");
			else if (buttons.Contains("button OnEXITClick")) Do("tap OnEXITClick", "wait 1");
			else if (s.Contains(" state HeroTurn\n"))
				Do("drag " + string.Join(" ", pick(Board(), s).Select(c => c.Item1 + "," + c.Item2)), "wait 2");
			else Do("wait 1");
		}
		throw new Exception("the run did not get there");
	}

	char[,] Board()
	{
		var rows = Do("board").Split('\n').Where(l => Regex.IsMatch(l, "^C\\d")).ToList();
		var g = new char[6, 6];
		for (int c = 0; c < 6; c++) for (int r = 0; r < 6; r++) g[r, c] = rows[c][4 + r * 3 + 1];
		return g;
	}

	// Standard error is read on another thread: gives it a moment to catch up.
	public bool Logged(string text)
	{
		for (int i = 0; i < 50 && !Log.Contains(text); i++) System.Threading.Thread.Sleep(100);
		return Log.Contains(text);
	}

	public void Dispose() { try { p.Kill(); } catch (InvalidOperationException) { } }
}

public class EndRunTests : IDisposable
{
	readonly List<string> dirs = new List<string>();

	string NewDataDir() { dirs.Add(PlayerRun.NewDataDir()); return dirs[dirs.Count - 1]; }

	public void Dispose() { foreach (var d in dirs) Directory.Delete(d, true); }

	static readonly string[] start = { "wait 3", "tap OnStartClick", "wait 6" };

	static bool Result(string s) { return s.Contains("button btnRetryClicked"); }

	static string Value(string screen, string what) { return Regex.Match(screen, Regex.Escape(what) + ": (.*)").Groups[1].Value; }

	static int Number(string screen, string what) { return int.Parse(Value(screen, what)); }

	static (int, int) Hero(char[,] g) { for (int i = 0; i < 36; i++) if (g[i / 6, i % 6] == 'H') return (i / 6, i % 6); throw new Exception("no hero"); }

	static IEnumerable<(int, int)> Around((int, int) at, char[,] g)
	{
		for (int dr = -1; dr <= 1; dr++) for (int dc = -1; dc <= 1; dc++)
		{
			int r = at.Item1 + dr, c = at.Item2 + dc;
			if ((dr != 0 || dc != 0) && r >= 0 && r < 6 && c >= 0 && c < 6) yield return (r, c);
		}
	}

	[Fact]
	public void J12_LastWaveWalksToThePrincessUnlocksHerThenWinResult()
	{
		using (var run = new LivePlayer(NewDataDir(), 3))
		{
			run.Do(start);
			string s = run.PlayUntil(x => Result(x) || x.Contains("sprite UIUnlock3"), Strong);
			if (Result(s))   // fallen on the way: back once through the ad
			{
				run.Do("tap btnReviveClicked", "wait 2");
				s = run.PlayUntil(x => x.Contains("sprite UIUnlock3"), Strong);
			}
			Assert.Contains("state Tutorial", s);
			Assert.Contains("moverList0/princessAnim: princess", s);
			Assert.Contains("anim HeroUnit/unitSprite: Hero_SwordMan_Idle", s);

			s = run.Do("tap OnBGClick", "wait 2", "screen");
			Assert.Contains("state Win", s);
			foreach (var shown in new[] { "txt_Win: txt_Win", "effect_Win: effect_Win", "newBestEffect: newBest" }) Assert.Contains(shown, s);
			foreach (var hidden in new[] { "txt_lose", "effect_lose", "btn_revive", "btnReviveClicked" }) Assert.DoesNotContain(hidden, s);
			Assert.Equal(Value(s, "InGameUI/stageText"), Value(s, "UIResult/record"));
			int gems = Number(s, "UIResult/txt_gem");
			Assert.True(gems > 0);

			s = run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnCharacterChangeClick", "wait 2",
				"tap OnRightClick", "tap OnRightClick", "tap OnRightClick", "tap OnRightClick", "wait 2", "screen");
			Assert.Contains("unitName: Princess", s);
			Assert.Contains("txt_select: SELECT", s);   // owned, as read back at the menu's scene load (else "Clear all stages")
			Assert.Equal(gems, Number(s, "UICharacterChange/txt_gem"));
		}
	}

	[Fact]
	public void J13_DefeatResultThenReviveByAdRetryAndMainMenu()
	{
		using (var run = new LivePlayer(NewDataDir(), 1))
		{
			run.Do(start);
			string s = run.PlayUntil(Result, Weak);
			Assert.Contains("state Lose", s);
			foreach (var shown in new[] { "txt_lose: txt_lose", "effect_lose: effect_lose", "newBestEffect: newBest", "recordHero: Hero_SwordMan",
				"btn_revive/img_revive: img_revive", "btnReviveClicked" }) Assert.Contains(shown, s);
			foreach (var hidden in new[] { "txt_Win", "effect_Win", "img_gem", "dubbler_effect" }) Assert.DoesNotContain(hidden, s);
			Assert.Equal(Value(s, "InGameUI/stageText"), Value(s, "UIResult/record"));
			Assert.Equal(Value(s, "UIResult/record"), Value(s, "UIResult/bestRecord"));

			s = run.Do("tap btnReviveClicked", "wait 2", "screen");
			Assert.Contains("state HeroTurn", s);
			Assert.Contains("HeroUnit/progressParent/textHp: 200/200", s);
			Assert.DoesNotContain("UIResult", s);
			Assert.True(run.Logged("[ads] show rewardedVideoZone"));

			s = run.PlayUntil(Result, Weak);
			Assert.DoesNotContain("btnReviveClicked", s);   // once per run
			int best = Number(s, "UIResult/bestRecord");

			string board = run.Do("board");
			s = run.Do("tap btnRetryClicked", "wait 5", "screen");
			Assert.Contains("state HeroTurn", s);
			Assert.Contains("InGameUI/stageText: 00", s);
			Assert.Contains("HeroUnit/progressParent/textHp: 200/200", s);
			Assert.Contains("MonsterUnit/unitSprite: Mon_Slime", s);
			Assert.Contains("MonsterUnit/progressParent/textHp: 100/100", s);
			Assert.DoesNotContain("UIResult", s);
			Assert.NotEqual(board, run.Do("board"));

			s = run.PlayUntil(Result, Weak);
			int record = Number(s, "UIResult/record");
			Assert.Equal(Math.Max(best, record), Number(s, "UIResult/bestRecord"));
			Assert.Equal(record > best, s.Contains("newBest"));

			s = run.Do("tap btnMainClicked", "wait 1", "screen");
			Assert.Contains("sprite UITutorial8: UITutorial8", s);
			s = run.Do("tap OnBGClick", "wait 3", "screen");
			Assert.Contains("state Ready", s);
			Assert.Contains("button OnStartClick", s);
			Assert.DoesNotContain("UIResult", s);
		}
	}

	[Fact]
	public void J13_WithoutAdsReviveCostsFiveGemsElseOffersTheGemShop()
	{
		string data = NewDataDir();
		using (var run = new LivePlayer(data, 1, false))
		{
			run.Do(start);
			string s = run.PlayUntil(Result, Weak);
			foreach (var shown in new[] { "btn_revive/img_gem: img_gem", "btn_revive/revive_gem: 5" }) Assert.Contains(shown, s);
			Assert.DoesNotContain("img_revive", s);
			s = run.Do("tap btnReviveClicked", "screen");
			Assert.Contains("UIPopup/txt_msg: Not enough gems. Get more gems?", s);
			s = run.Do("tap btn1Clicked", "wait 2", "screen");
			Assert.Contains("UIIAP/txt_gem: 0", s);
			Assert.Contains("button OnBackClick", s);
		}
		using (var run = new LivePlayer(data, 1))   // 10 gems for watching an ad in the gem shop
			Assert.Contains("UIIAP/txt_gem: 10", run.Do("wait 4", "tap OnCartClick", "wait 2", "tap OnBuyClick 3", "wait 2", "screen"));
		using (var run = new LivePlayer(data, 2, false))
		{
			run.Do(start);
			run.PlayUntil(Result, Weak);
			string s = run.Do("tap btnReviveClicked", "wait 2", "screen");
			Assert.Contains("state HeroTurn", s);
			Assert.Contains("HeroUnit/progressParent/textHp: 200/200", s);
			s = run.PlayUntil(Result, Weak);
			int gems = Number(s, "UIResult/txt_gem");
			s = run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnCartClick", "wait 2", "screen");
			Assert.Equal(10 - 5 + gems, Number(s, "UIIAP/txt_gem"));
		}
	}

	[Fact]
	public void J13_ReviewPopupOnceAfterTheThirdPlay()
	{
		using (var run = new LivePlayer(NewDataDir(), 4))
		{
			var popups = new List<bool>();
			foreach (int play in new[] { 1, 2, 3, 4 })
			{
				run.Do(start);
				string s = run.PlayUntil(Result, Weak);
				popups.Add(s.Contains("UIPopup/txt_title: Review"));
				if (play == 3) run.Do("tap btn1Clicked");
				run.Do("tap btnMainClicked", "wait 1", play == 1 ? "tap OnBGClick" : "screen", "wait 3");
			}
			Assert.Equal(new[] { false, false, true, false }, popups);
			Assert.True(run.Logged("OpenURL market://details?id=com.example.rescuetheprincess"));
		}
	}

	[Fact]
	public void J19_ResultSubmitsTheScoreAndTheMenuShowsTheLeaderboard()
	{
		using (var run = new LivePlayer(NewDataDir(), 2))
		{
			run.Do(start);
			string best = Value(run.PlayUntil(Result, Weak), "UIResult/bestRecord");
			string shown = run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnGameCenterClick", "wait 1");
			Assert.Contains("[leaderboard YOUR_LEADERBOARD_ID] " + int.Parse(best) + "\n", shown);
			Assert.True(run.Logged("[google play] submit " + int.Parse(best) + " to YOUR_LEADERBOARD_ID"));
		}
	}

	// The longest path from the hero through blocks of one colour out of `colours`.
	static List<(int, int)> Longest(char[,] g, string colours)
	{
		var best = new List<(int, int)>();
		void Walk(List<(int, int)> path)
		{
			if (path.Count > best.Count) best = path.ToList();
			if (path.Count > 8) return;
			foreach (var n in Around(path[path.Count - 1], g))
			{
				char k = g[n.Item1, n.Item2];
				if (colours.Contains(k) && (path.Count == 1 || k == g[path[1].Item1, path[1].Item2]) && !path.Contains(n))
				{
					path.Add(n);
					Walk(path);
					path.RemoveAt(path.Count - 1);
				}
			}
		}
		Walk(new List<(int, int)> { Hero(g) });
		return best;
	}

	// To win: heal when low, else the longest red or blue path.
	static List<(int, int)> Strong(char[,] g, string screen)
	{
		var heal = Longest(g, "P");
		if (int.Parse(Value(screen, "HeroUnit/progressParent/textHp").Split('/')[0]) < 120 && heal.Count > 2) return heal;
		var hit = Longest(g, "RB");
		return hit.Count > 1 ? hit : Longest(g, "RBGPY");
	}

	// To lose: one block beside the hero, coins rather than heal rather than damage.
	static List<(int, int)> Weak(char[,] g, string screen)
	{
		var hero = Hero(g);
		var next = Around(hero, g).OrderBy(n => ("YPGBR" + g[n.Item1, n.Item2]).IndexOf(g[n.Item1, n.Item2])).First();
		return new List<(int, int)> { hero, next };
	}
}
