// The battle: hero turn, enemy turn, a kill, the shuffle and the play guide, with chains chosen from the printed board.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>
/// Tests replay a seed more than once: one run prints the board, chains are picked from it, and
/// another run with the same seed drags them, so they rely on a seed always dealing the same board.
/// </summary>
public class BattleTests : PlayerTests
{
	static readonly string[] start = { "wait 4", "tap OnStartClick", "wait 8", "tap OnBGClick 1", "wait 1", "tap OnBGClick 1", "wait 1", "tap OnBGClick 1", "wait 1" };

	// A first run from the start (tutorials closed), then the given commands.
	string Play(int seed, params string[] commands)
	{
		// Each call gets a new data directory, so repeated runs of one seed start from the same
		// saved state.
		return PlayerRun.Run(NewDataDir(), seed, start.Concat(commands).ToArray());
	}

	/// <summary>
	/// Takes the rest of the line after the first held expectation text; with none the result is
	/// empty, and the int.Parse calls that follow then throw.
	/// </summary>
	static string Held(string t) { return Regex.Match(t, "held text BlockManager/expectationDamage: (.*)").Groups[1].Value; }

	[Fact]
	public void ChainShowsExpectationDealsDamageMovesHeroAndRefills()
	{
		// The chain must reach four positions, and the drag uses exactly these.
		var chain = Chain(Board(Play(14, "board")), "BR").Take(4).ToList();
		Assert.Equal(4, chain.Count);
		string t = Play(14, Drag(chain), "wait 1", "screen", "wait 4", "screen", "board");
		int n = int.Parse(Regex.Match(Held(t), "^Damage (\\d+)$").Groups[1].Value);
		string hit = PlayerRun.After(t, "screen");
		Assert.Contains("anim HeroUnit/unitSprite: Hero_SwordMan_Attack (playing)", hit);
		Assert.Contains("text BattleNumber/text: -" + n + "\n", hit);
		// The monster starts at 100 hit points, so an expectation of "Damage 12" must leave
		// "88/100".
		Assert.Contains("text MonsterUnit/progressParent/textHp: " + (100 - n) + "/100", hit);
		// 06 fits the kill test's 2 × (positions − 1) for four positions: 2 × 3 = 6, printed with
		// two digits.
		Assert.Contains("text InGameUI/stageText: 06", hit);
		var board = Board(t);
		// The hero ends on the last dragged cell.
		Assert.Equal("H", board[chain[3]]);
		// No cell prints as "." once the board has refilled.
		Assert.DoesNotContain(".", board.Values);
		Assert.Contains("state HeroTurn", PlayerRun.After(t, "screen", 1));
	}

	[Fact]
	public void DragBackUnselectsGapsFillInPinkHealsYellowEarns()
	{
		var g = Board(Play(14, "board"));
		var c = Chain(g, "BR");
		// Seed 14's chain must have its second and fourth positions more than one row or column
		// apart, so the drag c0, c1, c3 leaves a gap at c2.
		Assert.False(System.Math.Abs(c[1].Item1 - c[3].Item1) <= 1 && System.Math.Abs(c[1].Item2 - c[3].Item2) <= 1);
		// Going back onto c0 drops c1, so the first drag makes no move and the printed board still
		// equals g.
		string t = Play(14, Drag(new[] { c[0], c[1], c[0] }), "wait 1", "screen", "board", Drag(new[] { c[0], c[1], c[3] }), "wait 1", "screen");
		Assert.Contains("state HeroTurn", PlayerRun.After(t, "screen"));
		Assert.Equal(g, Board(t));
		Assert.Matches("^Damage \\d+$", Held(t));
		// 06 means four positions counted, c2 included, as for the plain four-position drag above.
		Assert.Contains("stageText: 06", PlayerRun.After(t, "screen", 1));
		// Going back from c2 to c1 drops c2, leaving two positions: 2 × 1 = 2.
		Assert.Contains("stageText: 02", PlayerRun.After(Play(14, Drag(new[] { c[0], c[1], c[2], c[1] }), "wait 1", "screen"), "screen"));

		t = Play(14, Drag(Chain(g, "P")), "wait 1", "screen");
		var heal = Regex.Match(Held(t), "^Heal (\\d+) -FULL-$");
		Assert.True(heal.Success);
		Assert.Contains("text BattleNumber/text: +" + heal.Groups[1].Value + "\n", t);
		t = Play(14, Drag(Chain(g, "Y")), "wait 1", "screen");
		int coin = int.Parse(Regex.Match(Held(t), "^Coin (\\d+)$").Groups[1].Value);
		// Coins start at 5 here, so an expectation of "Coin 3" must show 8.
		Assert.Contains("text InGameUI/coinText: " + (5 + coin) + "\n", PlayerRun.After(t, "screen"));
	}

	[Fact]
	public void EnemyAttacksHeroAndFullCoinBarAddsSuperAttack()
	{
		string t = Play(9, "board");
		// The first two positions of the chain, kept so the second run replays the same first
		// turn.
		var one = Drag(Chain(Board(t), "BR").Take(2));
		t = Play(9, one, "wait 5", "screen", "board");
		Assert.Contains("bar MonsterUnit/coinProgress: 1.00", PlayerRun.After(t, "screen"));
		// t is still the run above, ending on the board after the enemy turn; replaying one first
		// makes that board current before the second chain is dragged.
		t = Play(9, one, "wait 5", Drag(Chain(Board(t), "BR").Take(2)), "wait 3.5", "screen");
		string end = PlayerRun.After(t, "screen");
		Assert.Contains("anim MonsterUnit/unitSprite: Mon_Slime_Attack (playing)", end);
		Assert.Contains("anim Effect/Effect_CoinBoostAttack: effect", end);
		var hits = Regex.Matches(end, "text BattleNumber/text: -(\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
		Assert.Equal(2, hits.Count);
		// The second hit is half the first rounded up: 15 gives (15 + 1) / 2 = 8 in integer
		// division.
		Assert.Equal((hits[0] + 1) / 2, hits[1]);
		// From 200, hits of 15 and 8 leave 177/200.
		Assert.Contains("text HeroUnit/progressParent/textHp: " + (200 - hits.Sum()) + "/200", end);
		Assert.Contains("bar MonsterUnit/coinProgress: 0.00", end);
	}

	[Fact]
	public void OneShotKillHealsEarnsScoresDropsGemAndOpensShop()
	{
		var chain = Chain(Board(Play(2, "board")), "BR");
		string t = Play(2, Drag(chain), "wait 1.8", "screen", "wait 0.4", "screen", "wait 2", "screen", "tap OnBGClick 1", "tap OnEXITClick", "wait 1.2", "screen");
		// The expectation held during the drag already ends in -Defeat-.
		Assert.EndsWith("-Defeat-", Held(t));
		Assert.True(chain.Count > 6);
		Assert.Contains("text Effect/Effect_CheerUp_2: Good!", PlayerRun.After(t, "screen"));
		string dead = PlayerRun.After(t, "screen", 1);
		Assert.Contains("state MonsterDead", dead);
		Assert.Contains("anim Effect/Effect_OneShotOneKill: effect", dead);
		Assert.Contains("text BattleNumber/text: +10\nsprite BattleNumber/sprite: block2", dead);
		Assert.Contains("text BattleNumber/text: +3\nsprite BattleNumber/sprite: block3", dead);
		// 8 is the starting 5 plus the +3 shown.
		Assert.Contains("text InGameUI/coinText: 8\n", dead);
		// The score is 200 plus 2 per position after the first: a chain of 8 positions shows 214.
		Assert.Contains("text InGameUI/stageText: " + (2 * (chain.Count - 1) + 200) + "\n", dead);
		Assert.Contains("anim DropGem/gemSprite: small_gem", dead);
		// The third screen, two seconds after the kill screen, is the shop; the fourth, after the
		// background and exit taps, shows the +1 gem.
		string shop = PlayerRun.After(t, "screen", 2);
		Assert.Contains("state Shop", shop);
		Assert.Contains("button OnBuyClick", shop);
		Assert.Contains("text BattleNumber/text: +1\nsprite BattleNumber/sprite: gem1", PlayerRun.After(t, "screen", 3));
	}

	[Fact]
	public void ShuffleUpgradeGivesTwoShufflesThatPermuteTheBoard()
	{
		// Seed 1 on new data: the shop and upgrade screens come first, start.Skip(1) drops the
		// opening wait 4 already spent, then two shuffles follow.
		string t = PlayerRun.Run(NewDataDir(), 1, new[] { "wait 4", "tap OnCartClick", "wait 1", "tap OnBuyClick 3", "wait 3", "tap OnBackClick",
			"wait 1", "tap OnUpgradeClick", "wait 1", "tap OnBuyClick 6", "wait 1", "tap OnBackClick", "wait 1" }.Concat(start.Skip(1)).Concat(new[] {
			"screen", "board", "tap OnShuffleClick", "wait 2", "screen", "board", "tap OnShuffleClick", "wait 2", "screen" }).ToArray());
		Assert.Contains("text InGameUI/txt_shuffle: 2", PlayerRun.After(t, "screen"));
		string once = PlayerRun.After(t, "screen", 1);
		Assert.Contains("state HeroTurn", once);
		Assert.Contains("text InGameUI/txt_shuffle: 1", once);
		Assert.Contains("button OnShuffleClick", once);
		var before = Board(PlayerRun.After(t, "board")).Values.ToList();
		var after = Board(t).Values.ToList();
		Assert.NotEqual(before, after);
		// The two boards differ as lists but match once sorted, so the shuffle only moved blocks.
		Assert.Equal(before.OrderBy(k => k), after.OrderBy(k => k));
		string twice = PlayerRun.After(t, "screen", 2);
		Assert.Contains("text InGameUI/txt_shuffle: 0", twice);
		// With no shuffles left the button is no longer listed.
		Assert.DoesNotContain("button OnShuffleClick", twice);
	}

	[Fact]
	public void TouchingAFarBlockShowsTheGuidePoint()
	{
		var g = Board(Play(1, "board"));
		var h = g.First(p => p.Value == "H").Key;
		// The first coloured block (G, P, Y, B or R) more than one row or column away from the
		// hero.
		var far = g.First(p => "GPYBR".Contains(p.Value) && (System.Math.Abs(p.Key.Item1 - h.Item1) > 1 || System.Math.Abs(p.Key.Item2 - h.Item2) > 1)).Key;
		// A drag onto that single far cell; the point shows half a second later and is gone four
		// seconds after.
		string t = Play(1, Drag(new[] { far }), "wait 0.5", "screen", "wait 4", "screen");
		Assert.Contains("sprite GameController/point: point", PlayerRun.After(t, "screen"));
		Assert.Contains("state HeroTurn", PlayerRun.After(t, "screen"));
		Assert.DoesNotContain("GameController/point", PlayerRun.After(t, "screen", 1));
	}
}
