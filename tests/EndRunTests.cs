// The end of a run: the princess ending, defeat and the result screen's buttons, the leaderboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>
/// Each test drives one Game, or several sharing a data directory, and reads its printed screens; a
/// result screen is known by its retry button, and PlayUntil plays on with Strong to go far or Weak
/// to be beaten.
/// </summary>
public class EndRunTests : PlayerTests
{
	static readonly string[] start = { "wait 3", "tap OnStartClick", "wait 6" };

	static bool Result(string s) { return s.Contains("button btnRetryClicked"); }

	/// <summary>
	/// Regex.Escape keeps the label literal, and "." stops at the newline, so this is the rest of
	/// that line; an absent label gives an empty string, which Number then fails to parse.
	/// </summary>
	static string Value(string screen, string what) { return Regex.Match(screen, Regex.Escape(what) + ": (.*)").Groups[1].Value; }

	static int Number(string screen, string what) { return int.Parse(Value(screen, what)); }

	[Fact]
	public void LastWaveWalksToThePrincessUnlocksHerThenWinResult()
	{
		using (var run = new Game(3))
		{
			run.Do(start);
			// Plays until a result or the third unlock page, whichever comes first.
			string s = PlayUntil(run, x => Result(x) || x.Contains("sprite UIUnlock3"), Strong);
			if (Result(s))   // fallen on the way: back once through the ad
			{
				run.Do("tap btnReviveClicked", "wait 2");
				s = PlayUntil(run, x => x.Contains("sprite UIUnlock3"), Strong);
			}
			Assert.Contains("state Tutorial", s);
			Assert.Contains("moverList0/princessAnim: princess", s);
			Assert.Contains("anim HeroUnit/unitSprite: Hero_SwordMan_Idle", s);

			s = run.Do("tap OnBGClick", "wait 2", "screen");
			Assert.Contains("state Win", s);
			foreach (var shown in new[] { "txt_Win: txt_Win", "effect_Win: effect_Win", "newBestEffect: newBest" }) Assert.Contains(shown, s);
			foreach (var hidden in new[] { "txt_lose", "effect_lose", "btn_revive", "btnReviveClicked" }) Assert.DoesNotContain(hidden, s);
			// The record shown is the run's last stage text.
			Assert.Equal(Value(s, "InGameUI/stageText"), Value(s, "UIResult/record"));
			int gems = Number(s, "UIResult/txt_gem");
			Assert.True(gems > 0);

			// From the result back to the menu, then four right taps in the character screen reach
			// the princess.
			s = run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnCharacterChangeClick", "wait 2",
				"tap OnRightClick", "tap OnRightClick", "tap OnRightClick", "tap OnRightClick", "wait 2", "screen");
			Assert.Contains("unitName: Princess", s);
			Assert.Contains("txt_select: SELECT", s);   // owned, as read back at the menu's scene load (else "Clear all stages")
			// The gems on the character screen equal those the result showed.
			Assert.Equal(gems, Number(s, "UICharacterChange/txt_gem"));
		}
	}

	[Fact]
	public void DefeatResultThenReviveByAdRetryAndMainMenu()
	{
		using (var run = new Game(1))
		{
			run.Do(start);
			string s = PlayUntil(run, Result, Weak);
			Assert.Contains("state Lose", s);
			foreach (var shown in new[] { "txt_lose: txt_lose", "effect_lose: effect_lose", "newBestEffect: newBest", "recordHero: Hero_SwordMan",
				"btn_revive/img_revive: img_revive", "btnReviveClicked" }) Assert.Contains(shown, s);
			foreach (var hidden in new[] { "txt_Win", "effect_Win", "img_gem", "dubbler_effect" }) Assert.DoesNotContain(hidden, s);
			Assert.Equal(Value(s, "InGameUI/stageText"), Value(s, "UIResult/record"));
			// On the first result the best record is this run's record.
			Assert.Equal(Value(s, "UIResult/record"), Value(s, "UIResult/bestRecord"));

			s = run.Do("tap btnReviveClicked", "wait 2", "screen");
			Assert.Contains("state HeroTurn", s);
			Assert.Contains("HeroUnit/progressParent/textHp: 200/200", s);
			Assert.DoesNotContain("UIResult", s);
			// The ad revive restores 200 hit points and logs the ad.
			Assert.True(run.Logged("[ads] show rewardedVideoZone"));

			s = PlayUntil(run, Result, Weak);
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
			// Retry deals a different board.
			Assert.NotEqual(board, run.Do("board"));

			s = PlayUntil(run, Result, Weak);
			int record = Number(s, "UIResult/record");
			// Best keeps the higher value and newBest shows only for a strictly higher record:
			// best 12 and record 15 give 15 with newBest, while a record of 12 gives 12 without
			// it.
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
	public void WithoutAdsReviveCostsFiveGemsElseOffersTheGemShop()
	{
		string data = NewDataDir();
		// The three Games share one data directory, so gems carry over; with false the revive is
		// priced in gems rather than offered as an ad.
		using (var run = new Game(1, data, false))
		{
			run.Do(start);
			string s = PlayUntil(run, Result, Weak);
			foreach (var shown in new[] { "btn_revive/img_gem: img_gem", "btn_revive/revive_gem: 5" }) Assert.Contains(shown, s);
			Assert.DoesNotContain("img_revive", s);
			// With no gems the revive opens a popup whose first button leads to the gem shop.
			s = run.Do("tap btnReviveClicked", "screen");
			Assert.Contains("UIPopup/txt_msg: Not enough gems. Get more gems?", s);
			s = run.Do("tap btn1Clicked", "wait 2", "screen");
			Assert.Contains("UIIAP/txt_gem: 0", s);
			Assert.Contains("button OnBackClick", s);
		}
		using (var run = new Game(1, data))   // 10 gems for watching an ad in the gem shop
			Assert.Contains("UIIAP/txt_gem: 10", run.Do("wait 4", "tap OnCartClick", "wait 2", "tap OnBuyClick 3", "wait 2", "screen"));
		using (var run = new Game(2, data, false))
		{
			run.Do(start);
			PlayUntil(run, Result, Weak);
			string s = run.Do("tap btnReviveClicked", "wait 2", "screen");
			Assert.Contains("state HeroTurn", s);
			Assert.Contains("HeroUnit/progressParent/textHp: 200/200", s);
			s = PlayUntil(run, Result, Weak);
			int gems = Number(s, "UIResult/txt_gem");
			s = run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnCartClick", "wait 2", "screen");
			// 10 from the ad, less 5 for the revive, plus the result's gems: earning 3 shows 8.
			Assert.Equal(10 - 5 + gems, Number(s, "UIIAP/txt_gem"));
		}
	}

	[Fact]
	public void ReviewPopupOnceAfterTheThirdPlay()
	{
		using (var run = new Game(4))
		{
			var popups = new List<bool>();
			// Four plays in one Game, returning to the menu after each result.
			foreach (int play in new[] { 1, 2, 3, 4 })
			{
				run.Do(start);
				string s = PlayUntil(run, Result, Weak);
				popups.Add(s.Contains("UIPopup/txt_title: Review"));
				// On the third play the popup's first button opens the store page, which the log
				// check below confirms.
				if (play == 3) run.Do("tap btn1Clicked");
				// Only the first return to the menu has a tutorial page to tap away; later ones
				// print a screen in its place.
				run.Do("tap btnMainClicked", "wait 1", play == 1 ? "tap OnBGClick" : "screen", "wait 3");
			}
			Assert.Equal(new[] { false, false, true, false }, popups);
			Assert.True(run.Logged("OpenURL market://details?id=com.example.rescuetheprincess"));
		}
	}

	[Fact]
	public void FallenToAMimicThatOpensStage2MainAndRetryGoOn()
	{
		// Two fresh Games with seed 11, one for each result button.
		foreach (string button in new[] { "btnMainClicked", "btnRetryClicked" })
			using (var run = new Game(11))
			{
				run.Do(start);
				PlayUntil(run, Result, Strong);   // earns the gems for the mimic upgrade
				// Spends those gems on upgrade 5 and starts a second run.
				run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnUpgradeClick", "wait 2", "tap OnBuyClick 5", "wait 1",
					"tap OnBackClick", "wait 2", "tap OnStartClick", "wait 6");
				string s = PlayUntil(run, x => Result(x) || x.Contains("Mon_Mimic"), Strong);
				Assert.Contains("scroll BG/BG_2", s);   // seed 11: the mimic opens stage 2 (no wave set yet)
				// Weak from the mimic on, until it is gone or the result shows; the run must end
				// in defeat.
				s = PlayUntil(run, x => Result(x) || !x.Contains("Mon_Mimic"), Weak);
				Assert.Contains("state Lose", s);

				s = run.Do("tap " + button, "wait 5", "screen");
				Assert.DoesNotContain("UIResult", s);
				Assert.Contains(button == "btnMainClicked" ? "state Ready" : "MonsterUnit/unitSprite: Mon_Slime", s);   // the menu, or stage 1 again
			}
	}

	[Fact]
	public void ResultSubmitsTheScoreAndTheMenuShowsTheLeaderboard()
	{
		using (var run = new Game(2))
		{
			run.Do(start);
			string best = Value(PlayUntil(run, Result, Weak), "UIResult/bestRecord");
			string shown = run.Do("tap btnMainClicked", "wait 1", "tap OnBGClick", "wait 3", "tap OnGameCenterClick", "wait 1");
			// int.Parse drops a record's leading zeros, so "07" is submitted and shown as 7.
			Assert.Contains("[leaderboard YOUR_LEADERBOARD_ID] " + int.Parse(best) + "\n", shown);
			Assert.True(run.Logged("[google play] submit " + int.Parse(best) + " to YOUR_LEADERBOARD_ID"));
		}
	}

	// Plays on until `done` holds for the screen: taps tutorial and unlock pages away, leaves the shop, and in the
	// hero's turn drags the path `pick` chooses from the board.
	static string PlayUntil(Game run, Func<string, bool> done, Func<Dictionary<(int r, int c), string>, string, List<(int r, int c)>> pick)
	{
		// At most 400 rounds, each printing a screen and then tapping, dragging or waiting; not
		// reaching done by then throws.
		for (int i = 0; i < 400; i++)
		{
			string s = run.Do("screen");
			if (done(s)) return s;
			var buttons = s.Split('\n').Where(l => l.StartsWith("button ")).ToList();
			// The background tap counts only when it is the first listed button, the exit button
			// wherever it is listed; the hero turn is matched with its trailing newline, so a
			// longer state name beginning HeroTurn does not count, and the board is printed afresh
			// for pick.
			if (buttons.FirstOrDefault() == "button OnBGClick") run.Do("tap OnBGClick", "wait 1");
			else if (buttons.Contains("button OnEXITClick")) run.Do("tap OnEXITClick", "wait 1");
			else if (s.Contains(" state HeroTurn\n")) run.Do(Drag(pick(Board(run.Do("board")), s)), "wait 2");
			else run.Do("wait 1");
		}
		throw new Exception("the run did not get there");
	}

	// To win: heal when low, else the longest red or blue path.
	static List<(int r, int c)> Strong(Dictionary<(int r, int c), string> g, string screen)
	{
		// Hit points are the part before the slash: "110/200" gives 110.
		int hp = int.Parse(Value(screen, "HeroUnit/progressParent/textHp").Split('/')[0]);
		var heal = Chain(g, "P");
		// Heals only below 120 and only with a heal chain of more than two positions; otherwise it
		// takes Chain's pick for "RB,RBGPY".
		return hp < 120 && heal.Count > 2 ? heal : Chain(g, "RB,RBGPY");
	}

	// To lose: one block beside the hero, coins rather than heal rather than damage.
	static List<(int r, int c)> Weak(Dictionary<(int r, int c), string> g, string screen)
	{
		var hero = g.First(p => p.Value == "H").Key;
		// Neighbours lie within one row and one column of the hero, ranked by where the block's
		// first letter stands in "YPGBR" plus that letter: Y is 0, R is 4, and any other letter 5
		// rather than -1; ties keep key order, and First throws if there is no neighbour.
		var next = g.Keys.Where(n => n != hero && Math.Abs(n.r - hero.r) < 2 && Math.Abs(n.c - hero.c) < 2).OrderBy(n => ("YPGBR" + g[n][0]).IndexOf(g[n][0])).First();
		// The hero's cell and the chosen neighbour make a two-position drag.
		return new List<(int r, int c)> { hero, next };
	}
}
