// The menus: pause, options, upgrades, IAP shop, characters, back key, cheat warning and app pause.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

public class MenuTests : PlayerTests
{
	/// <summary>
	/// Counts only lines equal to `line` in full, so a "button OnBuyClick 1" style line with more
	/// text after it is not counted; Lines has already dropped empty entries.
	/// </summary>
	static int Count(string text, string line) { return PlayerRun.Lines(text).Count(l => l == line); }

	// ---- the player run inside this test, where the store can answer "paid"

	class Inside : AssemblyLoadContext
	{
		/// <summary>
		/// Passing true makes the context collectible, which is what lets RunInside call Unload
		/// after each run so that the next run loads the player assemblies again with fresh
		/// statics.
		/// </summary>
		public Inside() : base(true) { }
		protected override Assembly Load(AssemblyName name)
		{
			// Only these three assemblies are loaded from the test's base directory into this
			// context, so each run gets its own copies; returning null for any other name lets the
			// default context resolve it, so framework types stay shared with the test.
			return new[] { "Player", "PuzzleRPG", "Stubs" }.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	// The player's command lines; ReadLine hands each to `answer` first, which may take it (the player reads between frames).
	class Script : TextReader
	{
		/// <summary>
		/// The script lines still to be handed out, in order.
		/// </summary>
		readonly Queue<string> lines;
		/// <summary>
		/// Called with each line before it reaches the player; true means the line was handled here
		/// and is swallowed.
		/// </summary>
		readonly Func<string, bool> answer;
		public Script(IEnumerable<string> lines, Func<string, bool> answer) { this.lines = new Queue<string>(lines); this.answer = answer; }
		/// <summary>
		/// Swallowed lines never reach the player, and the loop moves on to the next one, so a
		/// "paid" line costs the player no read. Once the queue is empty, null tells the player its
		/// input has ended, as a closed standard input would.
		/// </summary>
		public override string ReadLine()
		{
			while (lines.Count > 0) { string l = lines.Dequeue(); if (!answer(l)) return l; }
			return null;
		}
	}

	// Runs the built player in a collectible load context of its own (fresh statics); its output and log in one transcript.
	// A line "paid <Action> <sku>" invokes that result delegate of the billing stand-in with a paid purchase of sku.
	static string RunInside(string dataDir, string[] args, params string[] commands)
	{
		var context = new Inside();
		// Stubs is loaded through the same context as the player, so the types and static fields
		// reflected on below are the ones the player binds to, not a second copy in the default
		// context.
		var stubs = context.LoadFromAssemblyName(new AssemblyName("Stubs"));
		var log = new StringWriter();
		// The three console streams are saved so that the finally block can restore them even when
		// the player throws.
		var console = (Console.In, Console.Out, Console.Error);
		Console.SetIn(new Script(commands, line =>
		{
			// For "paid ActionProductPurchased get_all_char", p[1] names a static delegate field
			// on the purchase manager stub and p[2] is the sku. Any other first word returns
			// false, so the line goes on to the player.
			var p = line.Split(' ');
			if (p[0] != "paid") return false;
			// Echoed with "> " like a player command, so the transcript shows where the purchase
			// answer came, in order with the surrounding commands.
			log.WriteLine("> " + line);
			var bought = Activator.CreateInstance(stubs.GetType("GooglePurchaseTemplate"));
			bought.GetType().GetField("SKU").SetValue(bought, p[2]);
			// The result is built from true and the purchase object; the constructor is picked by
			// those argument types. DynamicInvoke then runs the player's handler synchronously on
			// the reading thread, between frames.
			var paid = Activator.CreateInstance(stubs.GetType("BillingResult"), true, bought);
			((Delegate)stubs.GetType("AndroidInAppPurchaseManager").GetField(p[1]).GetValue(null)).DynamicInvoke(paid);
			return true;
		}));
		// Output and error share one writer, so log lines land in the transcript in order with the
		// screen output around them.
		Console.SetOut(log);
		Console.SetError(log);
		try
		{
			var main = context.LoadFromAssemblyName(new AssemblyName("Player")).EntryPoint;
			// The player always gets "--data dir --seed 1" first, then the test's extra arguments
			// such as "--no-ads". The seed is fixed here, unlike PlayerRun.Run.
			main.Invoke(null, new object[] { new[] { "--data", dataDir, "--seed", "1" }.Concat(args).ToArray() });
		}
		finally
		{
			Console.SetIn(console.Item1);
			Console.SetOut(console.Item2);
			Console.SetError(console.Item3);
			// Unload runs after the streams are back, so a failing run still releases its context
			// and leaves the console as it was for the next test.
			context.Unload();
		}
		return log.ToString();
	}

	// ---- jobs

	[Fact]
	public void PauseStopsTimeSavesSoundResumesAndQuitsToMenu()
	{
		// Screens in order: 0 paused with music toggled, 1 after three more seconds still paused,
		// 2 three seconds after resuming, 3 the main menu's options after quitting.
		string t = PlayerRun.Run(NewDataDir(), 1, "wait 3", "tap OnStartClick", "wait 1", "tap OnPause", "tap OnMusicBtnClick", "screen",
			"wait 3", "screen", "tap OnResumeClick", "wait 3", "screen", "tap OnPause", "tap OnQuitClick", "wait 1", "tap OnOptionClick", "screen");
		string paused = PlayerRun.After(t, "screen"), later = PlayerRun.After(t, "screen", 1);
		Assert.Contains("toggle UIPause/bgmToggle: off", paused);
		Assert.DoesNotContain("music SoundManager/bgm", paused);
		// The background scroll line from the paused screen must reappear unchanged three seconds
		// later, showing that time stood still; the "\n" keeps a longer number with the same
		// leading digits from matching.
		string scroll = PlayerRun.Lines(paused).First(l => l.StartsWith("scroll BG/"));
		Assert.Contains(scroll + "\n", later);
		Assert.Contains("state NextWave", later);

		string resumed = PlayerRun.After(t, "screen", 2);
		Assert.Contains("state HeroTurn", resumed);
		Assert.DoesNotContain("UIPause", resumed);

		// The options screen after quitting still shows music off, so the toggle made in the pause
		// menu was kept.
		string menu = PlayerRun.After(t, "screen", 3);
		Assert.Contains("state Ready", menu);
		Assert.Contains("button OnStartClick", menu);
		Assert.Contains("toggle UIOption/bgmToggle: off", menu);
		Assert.Contains("toggle UIOption/sfxToggle: on", menu);
		Assert.DoesNotContain("music SoundManager/bgm", menu);
	}

	[Fact]
	public void OptionsSaveSoundOpenReviewChangeLanguageAndShowTutorials()
	{
		var script = new List<string> { "wait 3", "tap OnOptionClick", "tap OnSFXBtnClick", "tap OnReviewClick", "screen", "tap OnTutorialViewBtnClick" };
		// Each pair shows a screen and then taps on, so screens 1 to 8 cover the tutorial pages
		// and screen 9 comes after the last tap.
		for (int i = 0; i < 8; i++) script.AddRange(new[] { "screen", "tap OnBGClick" });
		script.AddRange(new[] { "screen", "tap OnBackClick", "wait 1", "tap OnOptionClick", "tap OnLanguageClick", "wait 1", "tap OnKoreanClick", "wait 1",
			"key escape", "screen", "tap btn2Clicked", "tap OnOptionClick", "screen" });
		string t = RunInside(NewDataDir(), new string[0], script.ToArray());
		Assert.Contains("OpenURL market://details?id=", t);
		Assert.DoesNotContain("OnRestorePurchase", PlayerRun.After(t, "screen"));

		// Screens 1 to 9 give nine lists: shown[0] to shown[7] hold the tutorial sprite lines of
		// each page, and shown[8] is the screen after the eighth tap.
		var shown = Enumerable.Range(1, 9).Select(i => PlayerRun.Lines(PlayerRun.After(t, "screen", i)).Where(l => l.StartsWith("sprite UITutorial")).ToList()).ToList();
		// Pages appear one at a time, in the order 1, 2, 5, 3, 4, 7, 6, 8, and Single fails if a
		// page shows two tutorial sprites at once.
		Assert.Equal(new[] { 1, 2, 5, 3, 4, 7, 6, 8 }.Select(n => "sprite UITutorial" + n + ": UITutorial" + n), shown.Take(8).Select(s => s.Single()));
		Assert.Empty(shown[8]);
		Assert.Contains("toggle UIOption/sfxToggle: off", PlayerRun.After(t, "screen", 9));

		// Screen 10 follows the escape key after Korean was chosen, so the quit popup's title and
		// button text must be in that language.
		string korean = PlayerRun.After(t, "screen", 10);
		Assert.Contains("text UIPopup/txt_title: 알림", korean);
		Assert.Contains("text UIPopup/txt_btn1: 예", korean);
		// Screen 11 reopens the options after the popup is dismissed; both sound toggles are still
		// as they were set earlier.
		string reloaded = PlayerRun.After(t, "screen", 11);
		Assert.Contains("toggle UIOption/sfxToggle: off", reloaded);
		Assert.Contains("toggle UIOption/bgmToggle: on", reloaded);
	}

	[Fact]
	public void UpgradesCostGemsDoublePerStepTopOutAndAreUsedInGame()
	{
		// With 0 gems the first buy is refused, then more gems are fetched through OnMoreClick,
		// and upgrade 6 is bought twice. Screens: 0 cards, 1 refusal, 2 after step one, 3 after
		// step two, 4 in game.
		string t = PlayerRun.Run(NewDataDir(), 1, "wait 3", "tap OnUpgradeClick", "wait 1", "screen", "tap OnBuyClick 6", "screen", "tap btn1Clicked",
			"tap OnMoreClick", "wait 1", "tap OnBuyClick 1", "wait 1", "tap OnBackClick", "wait 1", "tap OnBuyClick 6", "screen", "tap OnBuyClick 6", "screen",
			"tap OnBackClick", "wait 1", "tap OnStartClick", "wait 1", "screen");
		string cards = PlayerRun.After(t, "screen");
		Assert.Equal(8, Count(cards, "button OnBuyClick"));
		Assert.Contains("text Upgrade_card/txt_upgradeName: Shuffle\ntext Upgrade_card/txt_upgradeStep: 0/2", cards);
		Assert.Contains("text UIUpgrade/txt_gem: 0", cards);
		Assert.Contains("text UIPopup/txt_msg: Not enough gems", PlayerRun.After(t, "screen", 1));

		string one = PlayerRun.After(t, "screen", 2);
		// After step one the card shows 1/2 and a next cost of 4; screen 3 goes from 8 gems to 4,
		// matching that cost.
		Assert.Contains("text Upgrade_card/txt_upgradeStep: 1/2\nsprite Upgrade_card/img: Upgrade_Shuffle\ntext Upgrade_card/txt_upgradeExplain: Shuffle the board 3 times (now 2)\ntext Upgrade_card/txt_upgradeGem: 4", one);
		Assert.Contains("text UIUpgrade/txt_gem: 8", one);
		string top = PlayerRun.After(t, "screen", 3);
		Assert.Contains("text Upgrade_card/txt_upgradeStep: 2/2", top);
		Assert.Contains("text UIUpgrade/txt_gem: 4", top);
		// The card that reached 2/2 loses its buy button, so 8 buttons become 7.
		Assert.Equal(7, Count(top, "button OnBuyClick"));
		// The shuffle count in game shows the upgraded value of 3, as the card's text promised.
		Assert.Contains("text InGameUI/txt_shuffle: 3", PlayerRun.After(t, "screen", 4));
	}

	[Fact]
	public void ShopShowsPricesAdGrantsGemsStoreEndsUnpaid()
	{
		// Screens: 0 the shop, 1 after the ad card, 2 just after tapping a paid card (store
		// loading), 3 after 0.1 s with no store answer, 4 after leaving and reopening the shop.
		string t = PlayerRun.Run(NewDataDir(), 1, "wait 3", "tap OnCartClick", "wait 1", "screen", "tap OnBuyClick 3", "wait 1", "screen",
			"tap OnBuyClick 4", "screen", "wait 0.1", "screen", "tap OnBackClick", "wait 1", "tap OnCartClick", "wait 1", "screen");
		string shop = PlayerRun.After(t, "screen");
		// Substring(25) cuts off "text IAP_card/txt_price: ", leaving the price alone.
		var prices = PlayerRun.Lines(shop).Where(l => l.StartsWith("text IAP_card/txt_price:")).Select(l => l.Substring(25));
		Assert.Equal(new[] { "USD1.99", "USD4.99", "VIEW", "USD0.99", "USD2.99" }, prices);
		Assert.Contains("text IAP_card/txt_IAPName: 10 Free Gems\ntext IAP_card/txt_IAPExplain: Watch an ad to get free gems", shop);
		string ad = PlayerRun.After(t, "screen", 1);
		Assert.Contains("text bg_Gem/txt_gem: +10", ad);
		Assert.Contains("text UIIAP/txt_gem: 10", ad);
		Assert.Contains("text ShotLoading/loadingText: Loading", PlayerRun.After(t, "screen", 2));
		string unpaid = PlayerRun.After(t, "screen", 3);
		Assert.DoesNotContain("ShotLoading", unpaid);
		// Gems stay at 10 after the store closes, because no paid answer came; the same holds
		// after reopening.
		Assert.Contains("text UIIAP/txt_gem: 10", unpaid);
		Assert.Contains("text UIIAP/txt_gem: 10", PlayerRun.After(t, "screen", 4));

		// With "--no-ads" the ad card explains that none is ready and has no buy button, so 5
		// cards give 4 buttons.
		string noAds = PlayerRun.After(RunInside(NewDataDir(), new[] { "--no-ads" }, "wait 3", "tap OnCartClick", "wait 1", "screen"), "screen");
		Assert.Contains("text IAP_card/txt_IAPExplain: No ad is ready right now", noAds);
		Assert.Equal(4, Count(noAds, "button OnBuyClick"));
	}

	[Fact]
	public void StoreAnsweringPaidGrantsAllHeroesDoublerAndGemsSaved()
	{
		string data = NewDataDir();
		// Each "paid" line follows its buy tap, so the store answer arrives while that purchase is
		// pending. Screens: 0 all heroes, 1 doubler, 2 gems, 3 the Farmer in character change.
		string t = RunInside(data, new string[0], "wait 3", "tap OnCartClick", "wait 1",
			"tap OnBuyClick 2", "paid ActionProductPurchased get_all_char", "wait 1", "screen",
			"tap OnBuyClick 1", "paid ActionProductPurchased gem_doubler", "wait 1", "screen",
			"tap OnBuyClick 2", "paid ActionProductConsumed gem_30", "wait 1", "screen",
			"tap OnBackClick", "wait 1", "tap OnCharacterChangeClick", "wait 1", "tap OnRightClick", "screen");
		Assert.Contains("sprite bg_allCharacter: bg_allCharacter", PlayerRun.After(t, "screen"));
		// A bought one-time product drops its buy button: 4 buttons after the first purchase, 3
		// after the doubler, while the consumable gem card stays.
		Assert.Equal(4, Count(PlayerRun.After(t, "screen"), "button OnBuyClick"));
		Assert.Contains("sprite bg_DoubleGem: bg_DoubleGem", PlayerRun.After(t, "screen", 1));
		Assert.Equal(3, Count(PlayerRun.After(t, "screen", 1), "button OnBuyClick"));
		Assert.Contains("text bg_Gem/txt_gem: +30", PlayerRun.After(t, "screen", 2));
		Assert.Contains("text UIIAP/txt_gem: 30", PlayerRun.After(t, "screen", 2));
		string farmer = PlayerRun.After(t, "screen", 3);
		Assert.Contains("text UICharacterChange/statusBoard/unitName: Farmer", farmer);
		Assert.Contains("text UICharacterChange/txt_select: SELECT", farmer);
		Assert.DoesNotContain("OnRandomClick", farmer);

		// A second run in the same data directory must read back the 30 gems and the two one-time
		// purchases.
		string again = PlayerRun.After(RunInside(data, new string[0], "wait 3", "tap OnCartClick", "wait 1", "screen"), "screen");
		Assert.Contains("text UIIAP/txt_gem: 30", again);
		Assert.Equal(3, Count(again, "button OnBuyClick"));
	}

	[Fact]
	public void CharactersShowBoardsLockedPricePrincessPopupAndRandomHero()
	{
		// Screens: 0 first hero, 1 locked Farmer during the store, 2 after 0.1 s unpaid, 3
		// Princess, 4 random with no gems, 5 random after gems were bought, 6 the main menu.
		string t = PlayerRun.Run(NewDataDir(), 1, "wait 3", "tap OnCharacterChangeClick", "wait 1", "screen", "tap OnRightClick", "tap OnSelectClick", "screen",
			"wait 0.1", "screen", "tap OnRightClick", "tap OnRightClick", "tap OnRightClick", "tap OnSelectClick", "screen", "tap btn1Clicked",
			"tap OnRandomClick", "screen", "tap btn1Clicked", "wait 1", "tap OnBuyClick 1", "wait 1", "tap OnBuyClick 1", "wait 1", "tap OnBuyClick 1", "wait 1",
			"tap OnBuyClick 1", "wait 1", "tap OnBuyClick 1", "wait 1", "tap OnBackClick", "wait 1", "tap OnRandomClick", "wait 1", "screen",
			"tap OnOKClick", "tap OnSelectClick", "wait 1", "screen");
		string first = PlayerRun.After(t, "screen");
		Assert.Contains("text UICharacterChange/statusBoard/unitName: Swordsman", first);
		Assert.Contains("text UICharacterChange/txt_select: SELECT", first);
		// The first board shows five hero unit sprites.
		Assert.Equal(5, PlayerRun.Lines(first).Count(l => l.StartsWith("sprite HeroUnit/unitSprite: Hero_")));

		string locked = PlayerRun.After(t, "screen", 1);
		Assert.Contains("text UICharacterChange/statusBoard/unitName: Farmer", locked);
		Assert.Contains("text UICharacterChange/txt_select: USD0.99", locked);
		// Selecting a locked hero starts the store with its price; screen 2 shows loading gone and
		// the price still there, so nothing was granted.
		Assert.Contains("ShotLoading/loadingText", locked);
		Assert.DoesNotContain("ShotLoading", PlayerRun.After(t, "screen", 2));
		Assert.Contains("text UICharacterChange/txt_select: USD0.99", PlayerRun.After(t, "screen", 2));

		string princess = PlayerRun.After(t, "screen", 3);
		Assert.Contains("text UICharacterChange/txt_select: Clear all stages", princess);
		Assert.Contains("text UIPopup/txt_msg: Clear all stages to rescue the princess", princess);
		Assert.Contains("text UIPopup/txt_msg: Not enough gems. Get more gems?", PlayerRun.After(t, "screen", 4));

		string random = PlayerRun.After(t, "screen", 5);
		// Substring(29) cuts off "sprite bg_Random/randomHero: ", leaving the sprite name.
		string hero = PlayerRun.Lines(random).Single(l => l.StartsWith("sprite bg_Random/randomHero: ")).Substring(29);
		Assert.DoesNotContain(hero, new[] { "Hero_SwordMan", "Hero_Princess" });
		Assert.Contains("sprite UICharacterChange/statusBoard/character: " + hero, random);
		Assert.Contains("text UICharacterChange/txt_select: SELECT", random);
		// The random draw spent all the gems bought in the shop, leaving 0.
		Assert.Contains("text UICharacterChange/txt_gem: 0", random);
		Assert.Contains("anim UIMain/hero: " + hero + "_Walk (playing)", PlayerRun.After(t, "screen", 6));
	}

	[Fact]
	public void PaidHeroGrantsThatHeroOnlyAfterEarlierUnpaidTries()
	{
		// A shop purchase and a first Farmer selection are both left unanswered; only the second
		// selection is answered as paid.
		string t = RunInside(NewDataDir(), new string[0], "wait 3", "tap OnCartClick", "wait 1", "tap OnBuyClick 4", "wait 0.1", "tap OnBackClick", "wait 1",
			"tap OnCharacterChangeClick", "wait 1", "tap OnRightClick", "tap OnSelectClick", "wait 0.1", "tap OnSelectClick",
			"paid ActionProductPurchased hero_farmer", "wait 1", "screen");
		string s = PlayerRun.After(t, "screen");
		Assert.Contains("text UICharacterChange/txt_select: SELECT", s);
		Assert.Contains("text UICharacterChange/txt_gem: 0", s);
		Assert.DoesNotContain("bg_Gem", s);
		// One itemBuy log line in the whole transcript means the two unpaid tries granted nothing
		// and the paid one granted once.
		Assert.Single(PlayerRun.Lines(t), l => l.Contains("itemBuy"));
	}

	[Fact]
	public void RandomRevealsTwoDifferentHeroesThenHidesItself()
	{
		// "paid ActionProductConsumed gem_100" is answered with no purchase pending, so gems are
		// granted directly before the character screen.
		string t = RunInside(NewDataDir(), new string[0], "wait 3", "paid ActionProductConsumed gem_100", "tap OnCharacterChangeClick", "wait 1",
			"tap OnRandomClick", "wait 1", "screen", "tap OnOKClick", "tap OnRandomClick", "wait 1", "screen");
		// Substring(31) cuts off "text bg_Random/randomHeroName: " for screens 0 and 1.
		var heroes = new[] { 0, 1 }.Select(i => PlayerRun.Lines(PlayerRun.After(t, "screen", i)).Single(l => l.StartsWith("text bg_Random/randomHeroName: ")).Substring(31)).ToList();
		// Except already yields distinct names, so a count of 2 means two different heroes,
		// neither Swordsman nor Princess.
		Assert.Equal(2, heroes.Except(new[] { "Swordsman", "Princess" }).Distinct().Count());
		Assert.Contains("button OnRandomClick", PlayerRun.After(t, "screen"));
		string second = PlayerRun.After(t, "screen", 1);
		Assert.Contains("text UICharacterChange/txt_gem: 0", second);
		// After the second draw the gems are at 0 and the random button is gone.
		Assert.DoesNotContain("OnRandomClick", second);
	}

	[Fact]
	public void BackKeyAsksToQuitAndYesQuits()
	{
		// Screens: 0 the quit popup, 1 after No; then escape and Yes follow with a screen that
		// never prints.
		string t = PlayerRun.Run(NewDataDir(), 1, "wait 3", "key escape", "screen", "tap btn2Clicked", "screen", "key escape", "tap btn1Clicked", "screen");
		string popup = PlayerRun.After(t, "screen");
		Assert.Contains("text UIPopup/txt_title: Notice", popup);
		Assert.Contains("text UIPopup/txt_msg: Do you want to quit the game?", popup);
		Assert.Contains("text UIPopup/txt_btn2: No", popup);
		Assert.DoesNotContain("UIPopup", PlayerRun.After(t, "screen", 1));
		// The transcript ends right after the "tap btn1Clicked" echo, so the player quit before
		// reading the final "screen".
		Assert.EndsWith("> tap btn1Clicked\n", t);
	}

	[Fact]
	public void CheatHandlerWarnsAndQuitsAppPauseReachesAds()
	{
		// Pause and resume are app lifecycle commands; the cheat handler is tapped by name as the
		// button stands.
		string t = RunInside(NewDataDir(), new string[0], "wait 3", "pause", "resume", "tap WhatTheFuck", "screen", "tap btn1Clicked", "screen");
		// Each lifecycle command's echo is followed directly by the ad plugin's matching log line.
		Assert.Contains("> pause\n[vungle] pause\n> resume\n[vungle] resume\n", t);
		string popup = PlayerRun.After(t, "screen");
		Assert.Contains("text UIPopup/txt_title: Cheat Detected", popup);
		Assert.Contains("text UIPopup/txt_msg: Abnormal game data was found", popup);
		Assert.Contains("text UIPopup/txt_btn1: OK", popup);
		Assert.DoesNotContain("btn2Clicked", popup);
		// As with the back key, nothing follows the OK tap, so the warning's only button quit the
		// player.
		Assert.EndsWith("> tap btn1Clicked\n", t);
	}
}
