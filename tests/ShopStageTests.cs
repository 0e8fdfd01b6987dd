// The shop, skills, special and doubler blocks, waves and stages, status boards: runs played through the player,
// an interactive player process whose hero turns drag the longest chain next to the hero, read from `board`.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

public class ShopStageTests
{
	/// <summary>
	/// Matches a board row ("C" and a digit) holding an empty cell "."; (?m) makes ^ match at each
	/// line.
	/// </summary>
	const string hole = @"(?m)^C\d .*\.";
	/// <summary>
	/// A hero turn counts only when no tutorial or unlock sprite covers the screen, since Play taps
	/// those away before it drags.
	/// </summary>
	static readonly Func<string, bool> heroTurn = s => s.Contains("state HeroTurn") && !Regex.IsMatch(s, @"sprite UI(Tutorial|Unlock)\d");

	/// <summary>
	/// Example: 2 blocks give (24 + 15) × 2 × 12 × 2 = 1872, whose root is about 43.3, so 44.
	/// </summary>
	static int Damage(int blocks) { return (int)Math.Ceiling(Math.Sqrt((12 * blocks + 10 * 1.5) * 2 * 12 * blocks)); }   // hero ratio 12, attack 10

	[Fact]
	public void ShopShowsBuysRefusesAndLeavesForTheNextWave()
	{
		using var g = Start(1);
		string t = Play(g, s => s.Contains("state Shop"));
		Assert.Contains("sprite UITutorial7", t);
		// The shop offers three different items by sprite.
		Assert.Equal(3, Regex.Matches(t, @"saleItem\d/itemSprite: (\w+)").Select(m => m.Groups[1].Value).Distinct().Count());
		string first = Regex.Match(t, "explainText: (.*)").Groups[1].Value;
		t = Show(g, "tap OnBGClick 1", "tap OnClick 2");
		Assert.NotEqual(first, Regex.Match(t, "explainText: (.*)").Groups[1].Value);
		// Coins and item 1's price are read before buying, so the next screen must show exactly
		// their difference.
		int coins = Number(t, @"UIShop/txtCoin: (\d+)"), price = Number(t, @"saleItem1/itemPrice: (\d+)");
		t = Show(g, "tap OnBuyClick");
		Assert.Equal(coins - price, Number(t, @"UIShop/txtCoin: (\d+)"));
		Assert.DoesNotContain("saleItem1/", t);
		Assert.Contains("txt_msg: Not enough coins", Show(g, "tap OnBuyClick"));
		t = Show(g, "tap btn1Clicked", "tap OnResetClick");
		Assert.DoesNotContain("Not enough coins", t);
		Assert.Contains("txt_msg: Not enough gems. Get more gems?", t);
		// Leaving the shop and waiting 7 s brings the next wave; the monster's hp is full, since
		// the backreference makes both numbers equal.
		t = Show(g, "tap btn2Clicked", "tap OnEXITClick", "wait 7");
		Assert.DoesNotContain("UIShop", t);
		Assert.Contains("state HeroTurn", t);
		Assert.Contains("sprite MonsterUnit/unitSprite: Mon_Goblin", t);
		Assert.Matches(@"MonsterUnit/progressParent/textHp: (\d+)/\1\n", t);
	}

	[Fact]
	public void SkillReadiesCancelsFiresAndEmptiesItsSlot()
	{
		using var g = Start(3);
		Play(g, s => s.Contains("state Shop"));
		// With seed 3, shop item 2 is a skill; it is bought, then the run moves on to the next
		// wave.
		string t = Show(g, "tap OnBGClick 1", "tap OnClick 2", "tap OnBuyClick", "tap OnEXITClick", "wait 7", "tap OnBGClick 1", "wait 1");
		Assert.Contains("sprite InGameUI/skillIcon: Skill_DiagonalRight", t);
		t = Show(g, "tap UseSkill");
		Assert.Contains("state InUseSkill", t);
		Assert.Contains("sprite InGameUI/skillReadyObj", t);
		t = Show(g, "tap UseSkill");
		Assert.Contains("state HeroTurn", t);
		Assert.DoesNotContain("skillReadyObj", t);
		// The hp before firing, to compare with the hp after the skill hits.
		int hp = Number(t, @"MonsterUnit/progressParent/textHp: (\d+)");
		// Readying the skill and dragging one cell (2,2) fires it there.
		t = Show(g, "tap UseSkill", "drag 2,2", "wait 4");
		Assert.Contains("state HeroTurn", t);
		Assert.DoesNotContain("skillIcon", t);
		Assert.True(Number(t, @"MonsterUnit/progressParent/textHp: (\d+)") < hp, t);
		int n = 0;
		// && binds before ||, so n only grows when no hero turn with a hole is seen; 15 such
		// checks end play, and the assertion below expects that path.
		t = Play(g, s => heroTurn(s) && Regex.IsMatch(s, hole) || ++n > 15);
		Assert.DoesNotMatch(hole, t);
	}

	[Fact]
	public void StatusBoardsAndItemDescription()
	{
		using var g = Start(5);
		string t = Show(g, "tap OnBGClick", "wait 1", "tap ItemClicked", "wait 1");
		Assert.Contains("text UIStatus/heroBoard/unitName: Swordsman", t);
		Assert.Contains("error: no button ItemClicked\n", t);   // no item: the hero's board shows none to tap
		Assert.DoesNotContain("UIDescriptionPopup", t);
		Show(g, "tap OnBGClick", "wait 1");
		Play(g, s => s.Contains("state Shop"));
		// With seed 5, shop item 1 is Item_RedUp, which then shows in the hero's item slot.
		t = Show(g, "tap OnBGClick 1", "tap OnBuyClick", "tap OnEXITClick", "wait 7", "tap OnBGClick", "wait 1");
		Assert.Contains("text UIStatus/heroBoard/unitName: Swordsman", t);
		Assert.Contains("text UIStatus/enemyBoard/unitName: Goblin", t);
		Assert.Contains("text UIStatus/enemyBoard/txtHp: 130/130", t);
		Assert.Contains("sprite UIStatus/heroBoard/itemSlot/item: Item_RedUp", t);
		Assert.Single(Regex.Matches(t, "button ItemClicked\n"));   // the monster's board has none
		t = Show(g, "tap ItemClicked", "wait 1");
		Assert.Contains("text UIDescriptionPopup/txt_msg: Red block damage +5", t);
		t = Show(g, "tap btn1Clicked", "wait 1");
		Assert.DoesNotContain("UIDescriptionPopup", t);
		t = Show(g, "tap OnBGClick", "wait 1");
		Assert.DoesNotContain("UIStatus", t);
	}

	[Fact]
	public void WavesThenUnlockOgreAndNextStage()
	{
		using var g = Start(1);
		// The first Goblin hero turn is reached with the monster at full hp.
		string t = Play(g, s => s.Contains("Mon_Goblin") && heroTurn(s));
		Assert.Contains("MonsterUnit/progressParent/textHp: 130/130", t);
		t = Play(g, s => s.Contains("sprite UIUnlock1"));
		Assert.Contains("state Tutorial", t);
		t = Show(g, "tap OnBGClick 1", "wait 1");
		Assert.Contains("anim StageChange/ogreAnim: Mon_Little_Ogre_Move (playing)", t);
		// After the Ogre's walk the background changes and stage 2 starts with the Ogre.
		t = Show(g, "wait 7");
		Assert.Contains("scroll BG/BG_2", t);
		Assert.Contains("state HeroTurn", t);
		Assert.Contains("sprite MonsterUnit/unitSprite: Mon_Ogre", t);
	}

	[Fact]
	public void DoublerAfterStage1CountsItsChainDouble()
	{
		using var g = Start(1);
		string t = Play(g, s => s.Contains("sprite UITutorial3"));
		// After tutorial 3 the board holds at least one doubler cell.
		Assert.Contains("*", string.Concat(Board(t).Values));
		// Plays on until a hero turn where the chosen chain, preferring "*", really passes through
		// a doubler.
		t = Play(g, s => heroTurn(s) && Chain(Board(s), "BR,PY", "*").Any(a => Board(s)[a].Contains('*')));
		var chain = Chain(Board(t), "BR,PY", "*");
		t = Show(g, Drag(chain), "wait 1");
		// The chain's first cell is the hero, so it has Count - 1 blocks, doubled; hero plus 3
		// blocks expects Damage(6).
		Assert.Contains("text BattleNumber/text: -" + Damage(2 * (chain.Count - 1)) + "\n", t);
		Assert.DoesNotContain("UITutorial3", Play(g, s => s.Contains("UIUnlock2") || s.Contains("UITutorial3")));
	}

	[Fact]
	public void SpecialBlocksAfterStage2FireAsACombo()
	{
		using var g = Start(1);
		string t = Play(g, s => s.Contains("sprite UITutorial4"));
		Assert.Matches(@"(?m)^C\d .*S", t);
		t = Play(g, s => heroTurn(s) && Chain(Board(s), "BR,PY", "S").Any(a => Board(s)[a][0] == 'S'));
		// Ten short waits are joined so that effects shown only during the combo are captured.
		t = Show(g, Drag(Chain(Board(t), "BR,PY", "S"))) + string.Concat(Enumerable.Range(0, 10).Select(i => Show(g, "wait 0.3")));
		Assert.Contains("text Effect/Effect_Combo: Combo 1", t);
		Assert.Contains("sprite Effect/Effect_SpecialBlock: Block_Sword", t);
		int n = 0;
		Assert.DoesNotContain("UITutorial4", Play(g, s => s.Contains("UITutorial4") || ++n > 10));
	}

	[Fact]
	public void SavedUpgradesGiveAFourthSlotRareItemsAndAGemReset()
	{
		using var g = Upgraded(2, out string upgrades);
		// Three upgrades were each bought at step one.
		Assert.Equal(3, Regex.Matches(upgrades, "txt_upgradeStep: 1/").Count);
		string t = Play(g, s => s.Contains("state Shop"));
		var items = Regex.Matches(t, @"(saleItem\d|UIShopItem)/itemSprite: (\w+)").Select(m => m.Groups[2].Value).ToList();
		Assert.Equal(4, items.Distinct().Count());
		// The shop now has four slots, and one of them holds a Rare item.
		Assert.Contains(items, i => i == "Skill_Bomb" || i == "Skill_OneType");   // the Rare items
		int gems = Number(t, @"txtGem: (\d+)");
		t = Show(g, "tap OnResetClick");
		// A reset costs 3 gems and must change the items offered.
		Assert.Equal(gems - 3, Number(t, @"txtGem: (\d+)"));
		Assert.NotEqual(items, Regex.Matches(t, @"(saleItem\d|UIShopItem)/itemSprite: (\w+)").Select(m => m.Groups[2].Value).ToList());
	}

	[Fact]
	public void MimicComesWithFiveTurnsAndFleesToTheShop()
	{
		using var g = Upgraded(2, out _);
		string t = Play(g, s => s.Contains("sprite MonsterUnit/unitSprite: Mon_Mimic") && heroTurn(s));
		Assert.Contains("text InGameUI/countLimitText: 5turns", t);
		for (int i = 4; i >= 0; i--)
		{
			// Each turn drags only the hero and one block, trying heal or coin colours first; the
			// turn counter drops from 4 to 1, then the mimic flees.
			t = Show(g, Drag(Chain(Board(t), "PY,BR").Take(2)), "wait 7");
			if (i > 0) Assert.Contains("countLimitText: " + i + "turns", t);
		}
		Assert.Contains("state Shop", t);
		Assert.DoesNotContain("Mon_Mimic", t);
	}

	// A first run played to its end, gems spent in the main menu's upgrades (rare items, a bigger shop, the mimic), a second run.
	static Game Upgraded(int seed, out string upgrades)
	{
		var g = Start(seed);
		Play(g, s => s.Contains("state Lose") || s.Contains("state Win"));
		// After the run ends, the menu upgrades 8, 7 and 5 are bought; the returned text holds the
		// upgrade cards.
		upgrades = Show(g, "wait 3", "tap btnMainClicked", "wait 5", "tap OnBGClick", "wait 2", "tap OnUpgradeClick", "wait 2",
			"tap OnBuyClick 8", "wait 1", "tap OnBuyClick 7", "wait 1", "tap OnBuyClick 5", "wait 1");
		Show(g, "tap OnBackClick", "wait 2", "tap OnStartClick", "wait 8");
		return g;
	}

	// A first run from the start, its first tutorials closed.
	static Game Start(int seed)
	{
		var g = new Game(seed);
		// Three taps close the run's first three tutorials.
		g.Do("wait 4", "tap OnStartClick", "wait 8", "tap OnBGClick 1", "wait 1", "tap OnBGClick 1", "wait 1", "tap OnBGClick 1", "wait 1");
		return g;
	}

	// Runs the commands, then `screen` and `board`; returns all they printed.
	static string Show(Game g, params string[] commands) { return g.Do(commands.Concat(new[] { "screen", "board" }).ToArray()); }

	// Plays hero turns (the longest chain of damage colours, else of heal or coin), closes tutorials and leaves shops, until `stop` holds.
	static string Play(Game g, Func<string, bool> stop)
	{
		string t = Show(g);
		for (int i = 0; i < 80 && !stop(t); i++)
		{
			// Overlays are checked first, since a tutorial can show over a screen whose state is
			// already HeroTurn.
			if (Regex.IsMatch(t, @"sprite UI(Tutorial|Unlock)\d")) t = Show(g, "tap OnBGClick 1", "wait 1");
			else if (t.Contains("state Shop")) t = Show(g, "tap OnBGClick 1", "tap OnEXITClick", "wait 7");
			else if (t.Contains("button btnReviveClicked")) t = Show(g, "tap btnReviveClicked", "wait 3");
			else if (t.Contains("state HeroTurn")) t = Show(g, Drag(Chain(Board(t), "BR,PY")), "wait 7");
			else t = Show(g, "wait 1");
		}
		// After 80 steps without `stop`, the test fails with the last screen as its message.
		Assert.True(stop(t), t);
		return t;
	}

	/// <summary>
	/// Throws if the pattern does not match, since the empty group text does not parse.
	/// </summary>
	static int Number(string t, string pattern) { return int.Parse(Regex.Match(t, pattern).Groups[1].Value); }
}
