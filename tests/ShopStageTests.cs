// Issue "Battle" (shop, skills, special and doubler blocks, waves and stages, status boards): runs played through the player,
// an interactive player process whose hero turns drag the longest chain next to the hero, read from `board`.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class ShopStageTests
{
	const string hole = @"(?m)^C\d .*\.";
	static readonly Func<string, bool> heroTurn = s => s.Contains("state HeroTurn") && !Regex.IsMatch(s, @"sprite UI(Tutorial|Unlock)\d");

	static int Damage(int blocks) { return (int)Math.Ceiling(Math.Sqrt((12 * blocks + 10 * 1.5) * 2 * 12 * blocks)); }   // hero ratio 12, attack 10

	[Fact]
	public void J6_ShopShowsBuysRefusesAndLeavesForTheNextWave()
	{
		using var g = new Game(1);
		string t = g.Play(s => s.Contains("state Shop"));
		Assert.Contains("sprite UITutorial7", t);
		Assert.Equal(3, Regex.Matches(t, @"saleItem\d/itemSprite: (\w+)").Select(m => m.Groups[1].Value).Distinct().Count());
		string first = Regex.Match(t, "explainText: (.*)").Groups[1].Value;
		t = g.Do("tap OnBGClick 1", "tap OnClick 2");
		Assert.NotEqual(first, Regex.Match(t, "explainText: (.*)").Groups[1].Value);
		int coins = Number(t, @"UIShop/txtCoin: (\d+)"), price = Number(t, @"saleItem1/itemPrice: (\d+)");
		t = g.Do("tap OnBuyClick");
		Assert.Equal(coins - price, Number(t, @"UIShop/txtCoin: (\d+)"));
		Assert.DoesNotContain("saleItem1/", t);
		Assert.Contains("txt_msg: Not enough coins", g.Do("tap OnBuyClick"));
		t = g.Do("tap btn1Clicked", "tap OnResetClick");
		Assert.DoesNotContain("Not enough coins", t);
		Assert.Contains("txt_msg: Not enough gems. Get more gems?", t);
		t = g.Do("tap btn2Clicked", "tap OnEXITClick", "wait 7");
		Assert.DoesNotContain("UIShop", t);
		Assert.Contains("state HeroTurn", t);
		Assert.Contains("sprite MonsterUnit/unitSprite: Mon_Goblin", t);
		Assert.Matches(@"MonsterUnit/progressParent/textHp: (\d+)/\1\n", t);
	}

	[Fact]
	public void J7_SkillReadiesCancelsFiresAndEmptiesItsSlot()
	{
		using var g = new Game(3);
		g.Play(s => s.Contains("state Shop"));
		string t = g.Do("tap OnBGClick 1", "tap OnClick 2", "tap OnBuyClick", "tap OnEXITClick", "wait 7", "tap OnBGClick 1", "wait 1");
		Assert.Contains("sprite InGameUI/skillIcon: Skill_DiagonalRight", t);
		t = g.Do("tap UseSkill");
		Assert.Contains("state InUseSkill", t);
		Assert.Contains("sprite InGameUI/skillReadyObj", t);
		t = g.Do("tap UseSkill");
		Assert.Contains("state HeroTurn", t);
		Assert.DoesNotContain("skillReadyObj", t);
		int hp = Number(t, @"MonsterUnit/progressParent/textHp: (\d+)");
		t = g.Do("tap UseSkill", "drag 2,2", "wait 4");
		Assert.Contains("state HeroTurn", t);
		Assert.DoesNotContain("skillIcon", t);
		Assert.True(Number(t, @"MonsterUnit/progressParent/textHp: (\d+)") < hp, t);
		int n = 0;
		t = g.Play(s => heroTurn(s) && Regex.IsMatch(s, hole) || ++n > 15);
		Assert.DoesNotMatch(hole, t);
	}

	[Fact]
	public void J22_StatusBoardsAndItemDescription()
	{
		using var g = new Game(5);
		g.Play(s => s.Contains("state Shop"));
		string t = g.Do("tap OnBGClick 1", "tap OnBuyClick", "tap OnEXITClick", "wait 7", "tap OnBGClick", "wait 1");
		Assert.Contains("text UIStatus/heroBoard/unitName: Swordsman", t);
		Assert.Contains("text UIStatus/enemyBoard/unitName: Goblin", t);
		Assert.Contains("text UIStatus/enemyBoard/txtHp: 130/130", t);
		Assert.Contains("sprite UIStatus/heroBoard/item: Item_RedUp", t);
		t = g.Do("tap ItemClicked", "wait 1");
		Assert.Contains("text UIDescriptionPopup/txt_msg: Red block damage +5", t);
		t = g.Do("tap btn1Clicked", "wait 1");
		Assert.DoesNotContain("UIDescriptionPopup", t);
		t = g.Do("tap OnBGClick", "wait 1");
		Assert.DoesNotContain("UIStatus", t);
	}

	[Fact]
	public void J11_WavesThenUnlockOgreAndNextStage()
	{
		using var g = new Game(1);
		string t = g.Play(s => s.Contains("Mon_Goblin") && heroTurn(s));
		Assert.Contains("MonsterUnit/progressParent/textHp: 130/130", t);
		t = g.Play(s => s.Contains("sprite UIUnlock1"));
		Assert.Contains("state Tutorial", t);
		t = g.Do("tap OnBGClick 1", "wait 1");
		Assert.Contains("anim StageChange/ogreAnim: Mon_Little_Ogre_Move (playing)", t);
		t = g.Do("wait 7");
		Assert.Contains("scroll BG/BG_2", t);
		Assert.Contains("state HeroTurn", t);
		Assert.Contains("sprite MonsterUnit/unitSprite: Mon_Ogre", t);
	}

	[Fact]
	public void J9_DoublerAfterStage1CountsItsChainDouble()
	{
		using var g = new Game(1);
		string t = g.Play(s => s.Contains("sprite UITutorial3"));
		Assert.Contains("*", string.Concat(Board(t).Cast<string>()));
		t = g.Play(s => heroTurn(s) && Chain(s, "*").Any(a => Board(s)[a.r, a.c].Contains('*')));
		var chain = Chain(t, "*");
		t = g.Do(Drag(chain), "wait 1");
		Assert.Contains("text BattleNumber/text: -" + Damage(2 * (chain.Count - 1)) + "\n", t);
		Assert.DoesNotContain("UITutorial3", g.Play(s => s.Contains("UIUnlock2") || s.Contains("UITutorial3")));
	}

	[Fact]
	public void J8_SpecialBlocksAfterStage2FireAsACombo()
	{
		using var g = new Game(1);
		string t = g.Play(s => s.Contains("sprite UITutorial4"));
		Assert.Matches(@"(?m)^C\d .*S", t);
		t = g.Play(s => heroTurn(s) && Chain(s, "S").Any(a => Board(s)[a.r, a.c][0] == 'S'));
		t = g.Do(Drag(Chain(t, "S"))) + string.Concat(Enumerable.Range(0, 10).Select(i => g.Do("wait 0.3")));
		Assert.Contains("text Effect/Effect_Combo: Combo 1", t);
		Assert.Contains("sprite Effect/Effect_SpecialBlock: Block_Sword", t);
		int n = 0;
		Assert.DoesNotContain("UITutorial4", g.Play(s => s.Contains("UITutorial4") || ++n > 10));
	}

	[Fact]
	public void J6_SavedUpgradesGiveAFourthSlotRareItemsAndAGemReset()
	{
		using var g = Upgraded(2, out string upgrades);
		Assert.Equal(3, Regex.Matches(upgrades, "txt_upgradeStep: 1/").Count);
		string t = g.Play(s => s.Contains("state Shop"));
		var items = Regex.Matches(t, @"(saleItem\d|UIShopItem)/itemSprite: (\w+)").Select(m => m.Groups[2].Value).ToList();
		Assert.Equal(4, items.Distinct().Count());
		Assert.Contains(items, i => i == "Skill_Bomb" || i == "Skill_OneType");   // the Rare items
		int gems = Number(t, @"txtGem: (\d+)");
		t = g.Do("tap OnResetClick");
		Assert.Equal(gems - 3, Number(t, @"txtGem: (\d+)"));
		Assert.NotEqual(items, Regex.Matches(t, @"(saleItem\d|UIShopItem)/itemSprite: (\w+)").Select(m => m.Groups[2].Value).ToList());
	}

	[Fact]
	public void J11_MimicComesWithFiveTurnsAndFleesToTheShop()
	{
		using var g = Upgraded(2, out _);
		string t = g.Play(s => s.Contains("sprite MonsterUnit/unitSprite: Mon_Mimic") && heroTurn(s));
		Assert.Contains("text InGameUI/countLimitText: 5turns", t);
		for (int i = 4; i >= 0; i--)
		{
			var chain = Chain(t, "", "PY");
			t = g.Do(Drag((chain.Count > 1 ? chain : Chain(t)).Take(2).ToList()), "wait 7");
			if (i > 0) Assert.Contains("countLimitText: " + i + "turns", t);
		}
		Assert.Contains("state Shop", t);
		Assert.DoesNotContain("Mon_Mimic", t);
	}

	// A first run played to its end, gems spent in the main menu's upgrades (rare items, a bigger shop, the mimic), a second run.
	static Game Upgraded(int seed, out string upgrades)
	{
		var g = new Game(seed);
		g.Play(s => s.Contains("state Lose") || s.Contains("state Win"));
		upgrades = g.Do("wait 3", "tap btnMainClicked", "wait 5", "tap OnBGClick", "wait 2", "tap OnUpgradeClick", "wait 2",
			"tap OnBuyClick 8", "wait 1", "tap OnBuyClick 7", "wait 1", "tap OnBuyClick 5", "wait 1");
		g.Do("tap OnBackClick", "wait 2", "tap OnStartClick", "wait 8");
		return g;
	}

	sealed class Game : IDisposable
	{
		readonly Process p;
		readonly string dir = PlayerRun.NewDataDir();

		public Game(int seed)
		{
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", dir, "--seed", seed.ToString() })
				start.ArgumentList.Add(a);
			p = Process.Start(start);
			p.ErrorDataReceived += (s, e) => { };
			p.BeginErrorReadLine();
			Do("wait 4", "tap OnStartClick", "wait 8", "tap OnBGClick 1", "wait 1", "tap OnBGClick 1", "wait 1", "tap OnBGClick 1", "wait 1");
		}

		public void Dispose() { p.Kill(); p.WaitForExit(); Directory.Delete(dir, true); }

		// Runs the commands, then `screen` and `board`; returns all they printed.
		public string Do(params string[] commands)
		{
			foreach (var c in commands.Concat(new[] { "screen", "board" })) p.StandardInput.WriteLine(c);
			var text = new StringBuilder();
			for (string l; (l = p.StandardOutput.ReadLine()) != null && !l.StartsWith("legend:") && l != "error: no board";) text.Append(l).Append('\n');
			return text.ToString();
		}

		// Plays hero turns (a chain through `must` cells when there is one), closes tutorials and leaves shops, until `stop` holds.
		public string Play(Func<string, bool> stop, string must = "")
		{
			string t = Do();
			for (int i = 0; i < 80 && !stop(t); i++)
			{
				if (Regex.IsMatch(t, @"sprite UI(Tutorial|Unlock)\d")) t = Do("tap OnBGClick 1", "wait 1");
				else if (t.Contains("state Shop")) t = Do("tap OnBGClick 1", "tap OnEXITClick", "wait 7");
				else if (t.Contains("button btnReviveClicked")) t = Do("tap btnReviveClicked", "wait 3");
				else if (t.Contains("state HeroTurn")) t = Do(Drag(Chain(t, must)), "wait 7");
				else t = Do("wait 1");
			}
			Assert.True(stop(t), t);
			return t;
		}
	}

	static string Drag(List<(int r, int c)> chain) { return "drag " + string.Join(" ", chain.Select(a => a.r + "," + a.c)); }

	static string[,] Board(string t)
	{
		var rows = t.Split('\n').Where(l => Regex.IsMatch(l, @"^C\d  ")).TakeLast(6).ToList();
		var g = new string[6, 6];
		for (int c = 0; c < 6; c++) for (int r = 0; r < 6; r++) g[r, c] = rows[c].Substring(4 + r * 3 + 1, 2);
		return g;
	}

	// The longest chain from the hero: damage colours first, else heal or coin; with a cell marked by `must` in it if one can be.
	static List<(int r, int c)> Chain(string t, string must = "", string colours = "BR")
	{
		var g = Board(t);
		var all = Enumerable.Range(0, 36).Select(i => (r: i / 6, c: i % 6)).ToList();
		var hero = all.First(a => g[a.r, a.c][0] == 'H');
		var best = new List<(int r, int c)>();
		Func<List<(int r, int c)>, int> score = l => l.Count + (l.Any(a => must != "" && g[a.r, a.c].Contains(must)) ? 100 : 0);
		void Dfs(List<(int r, int c)> path, char colour)
		{
			if (score(path) > score(best)) best = path.ToList();
			if (path.Count >= 8) return;
			var last = path[path.Count - 1];
			foreach (var n in all.Where(n => Math.Abs(n.r - last.r) < 2 && Math.Abs(n.c - last.c) < 2 && !path.Contains(n)))
				if (g[n.r, n.c][0] == colour || g[n.r, n.c][0] == 'S') { path.Add(n); Dfs(path, colour); path.RemoveAt(path.Count - 1); }
		}
		foreach (var n in all.Where(n => Math.Abs(n.r - hero.r) < 2 && Math.Abs(n.c - hero.c) < 2 && colours.Contains(g[n.r, n.c][0])))
			Dfs(new List<(int r, int c)> { n }, g[n.r, n.c][0]);
		if (best.Count == 0 && colours == "BR") return Chain(t, must, "PY");
		best.Insert(0, hero);
		return best;
	}

	static int Number(string t, string pattern) { return int.Parse(Regex.Match(t, pattern).Groups[1].Value); }
}
