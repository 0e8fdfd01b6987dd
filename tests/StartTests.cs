// The start: the main menu, starting a run with its first tutorials, and saved progress across restarts.
using System.IO;
using System.Linq;
using Xunit;

public class StartTests : PlayerTests
{
	/// <summary>
	/// A run from the main menu, ending with a screen and a board to read.
	/// </summary>
	static readonly string[] startRun = { "wait 4", "tap OnStartClick", "wait 8", "screen", "board" };

	[Fact]
	public void MainMenuShownInReadyState()
	{
		// Only the first screen, four seconds after start, is checked.
		string screen = PlayerRun.After(PlayerRun.Run(NewDataDir(), 1, "wait 4", "screen"), "screen");
		Assert.Contains("scene Test state Ready", screen);
		Assert.Contains("anim UIMain/hero: Hero_SwordMan_Walk (playing)", screen);
		foreach (var b in new[] { "OnStartClick", "OnOptionClick", "OnUpgradeClick", "OnCharacterChangeClick", "OnCartClick" })
			Assert.Contains("button " + b + "\n", screen);
	}

	[Fact]
	public void StartRunShowsBattleAndFirstTutorials()
	{
		string t = PlayerRun.Run(NewDataDir(), 1, startRun.Concat(new[] {
			"tap OnBGClick", "wait 1", "screen", "tap OnBGClick", "wait 1", "screen", "tap OnBGClick", "wait 1", "screen" }).ToArray());
		string game = PlayerRun.After(t, "screen");
		Assert.Contains("state HeroTurn", game);
		Assert.Contains("text InGameUI/stageText: 00", game);
		Assert.Contains("text InGameUI/coinText: 5", game);
		Assert.Contains("text HeroUnit/progressParent/textHp: 200/200", game);
		Assert.Matches("text MonsterUnit/progressParent/textHp: (\\d+)/\\1", game);
		Assert.Contains("sprite UITutorial1: UITutorial1", game);
		Assert.Contains("scroll BG/BG_1: -900\n", game);   // the walk to the first wave scrolls one whole wave interval

		var rows = PlayerRun.Lines(PlayerRun.After(t, "board")).Where(l => l.StartsWith("C")).ToList();
		Assert.Equal(6, rows.Count);
		// Substring(4) drops each row's label, leaving the cells separated by spaces: six per row,
		// 36 in all.
		string cells = string.Concat(rows.Select(r => r.Substring(4)));
		Assert.Equal(36, cells.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.Equal(1, cells.Count(c => c == 'H'));
		Assert.Equal(1, cells.Count(c => c == 'M'));
		// The first board has no empty cells.
		Assert.DoesNotContain('.', cells);

		Assert.Contains("sprite UITutorial2: UITutorial2", PlayerRun.After(t, "screen", 1));
		Assert.Contains("sprite UITutorial5: UITutorial5", PlayerRun.After(t, "screen", 2));
		Assert.DoesNotContain("UITutorial", PlayerRun.After(t, "screen", 3));
	}

	[Fact]
	public void ProgressIsSavedObscuredAndTutorialsSeenStaySeen()
	{
		string data = NewDataDir();
		PlayerRun.Run(data, 1, startRun.Concat(new[] { "tap OnBGClick", "wait 1", "tap OnBGClick", "wait 1", "tap OnBGClick", "wait 1" }).ToArray());
		var files = Directory.GetFiles(data, "*", SearchOption.AllDirectories);
		Assert.NotEmpty(files);
		// All saved files are read together; none may hold these names in plain text.
		string saved = string.Concat(files.Select(File.ReadAllText));
		foreach (var plain in new[] { "HERO_SWORD_MAN", "playCount", "viewTurorialTable", "How_To_Play" })
			Assert.DoesNotContain(plain, saved);

		// A second run with another seed and the same data skips the tutorials already seen.
		string again = PlayerRun.After(PlayerRun.Run(data, 2, startRun), "screen");
		Assert.Contains("state HeroTurn", again);
		Assert.DoesNotContain("UITutorial", again);
	}
}
