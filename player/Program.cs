// The Unity player's part: sets up the engine stand-in, loads the first scene, runs frames and reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CatlikeCoding.TextBox;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string data = null;
		for (int i = 0; i < args.Length; i++)
		{
			// Each option that takes a value reads the next argument.
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--seed") Host.Seed(int.Parse(args[++i]));
			else if (args[i] == "--no-ads") UnityEngine.Advertisements.Advertisement.adsAvailable = false;
		}
		string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		// When the home folder is empty, the current directory is used. Data lives in a
		// ".puzzlerpg" folder under it unless --data names a path.
		Host.PersistentDataPath = data ?? System.IO.Path.Combine(home != "" ? home : Directory.GetCurrentDirectory(), ".puzzlerpg");
		Directory.CreateDirectory(Host.PersistentDataPath);
		Host.SetScreen(1024, 2048);   // one pixel a world unit, exactly: a finger on a cell hits its block's centre
		Host.SceneNames = new[] { "Start", "Test" };
		// Scenes and prefabs are created by Build when the engine asks for them.
		Host.SceneBuilder = Build.Scene;
		Host.PrefabLoader = Build.Prefab;
		Host.LoadScene(0);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Runs of spaces are collapsed. The echoed command is this normalized form.
			var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0) continue;
			Console.WriteLine("> " + string.Join(" ", p));
			// Only argument errors are caught here. Any other exception ends the loop.
			try
			{
				switch (p[0])
				{
					// Seconds become frames at 60 a second, parsed in the invariant culture: "wait
					// 0.5" runs 30 frames.
					case "wait": Frames((int)Math.Round(float.Parse(p[1], CultureInfo.InvariantCulture) * 60)); break;
					case "screen": ShowScreen(); break;
					case "board": Board(); break;
					// The optional second argument picks, counting from 1, among buttons sharing
					// that method name.
					case "tap": Tap(p[1], p.Length > 2 ? int.Parse(p[2]) : 1); break;
					case "drag": Drag(p.Skip(1).Select(c => c.Split(',').Select(int.Parse).ToArray()).ToList()); break;
					case "key" when p.Length == 2 && p[1] == "escape": Host.PressKey(KeyCode.Escape); Frames(1); break;
					case "pause": Host.ApplicationPause(true); break;
					case "resume": Host.ApplicationPause(false); break;
					case "quit": return 0;
					default: Console.WriteLine("error: unknown command " + line.Trim()); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
			{
				Console.WriteLine("error: bad arguments: " + line.Trim());
			}
			if (Host.QuitRequested) return 0;
		}
		return 0;
	}

	static void Frames(int n)
	{
		// Stops early once the game has asked to quit.
		for (int i = 0; i < n && !Host.QuitRequested; i++) Host.Step();
	}

	static IEnumerable<GameObject> Shown() { return Host.SceneObjects().Where(go => go.activeInHierarchy); }

	// The path from the nearest scene root or prefab copy.
	static string Name(GameObject go)
	{
		// An object whose name loses "Prefab/" or "(Clone)" counts as the top of a path. A copy
		// named "Prefab/UIShop(Clone)" prints "UIShop", and its child prints "UIShop/saleItem0".
		string s = go.name.Replace("Prefab/", "").Replace("(Clone)", "");
		bool top = go.transform.parent == null || go.name != s;
		return top ? s : Name(go.transform.parent.gameObject) + "/" + s;
	}

	// Buttons in tap order: the newest (topmost) scene root first, and within a root in creation order.
	static List<Button> Buttons()
	{
		var all = Host.SceneObjects().ToList();
		// OrderByDescending is stable, so buttons under one root keep their creation order.
		return Shown().SelectMany(go => go.GetComponents<Button>()).Where(b => b.enabled)
			.OrderByDescending(b => all.IndexOf(Root(b.transform))).ToList();
	}

	static GameObject Root(Transform t) { return t.parent == null ? t.gameObject : Root(t.parent); }

	static void ShowScreen()
	{
		var gc = GameController.Shared;
		Console.WriteLine("scene " + Host.SceneNames[Application.loadedLevel] + (gc ? " state " + gc.State : ""));
		var board = ResourceManager.Shared ? Build.Get<Transform>(ResourceManager.Shared, "BlockContainer") : null;
		foreach (var go in Shown())
		{
			// Objects under the block container are skipped unless they hold a BattleEffecter.
			for (var t = go.transform; t != null && board != null; t = t.parent) if (t == board && !go.GetComponent<BattleEffecter>()) goto next;   // effects on blocks show
			string at = Name(go);
			foreach (var c in go.GetComponents<Component>())
			{
				// Each component prints at most one line, for the first kind it matches.
				if (c is TextBox box && box.RenderedText != "") Console.WriteLine("text " + at + ": " + box.RenderedText);
				else if (c is TextMesh mesh && !string.IsNullOrEmpty(mesh.text)) Console.WriteLine("text " + at + ": " + mesh.text);
				else if (c is tk2dBaseSprite sprite && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine("sprite " + at + ": " + sprite.spriteName);
				else if (c is tk2dSpriteAnimator anim && anim.CurrentClip != null)
					Console.WriteLine("anim " + at + ": " + anim.CurrentClip.name + (anim.Playing ? " (playing)" : " (stopped)"));
				else if (c is tk2dUIToggleButton toggle) Console.WriteLine("toggle " + at + ": " + (toggle.IsOn ? "on" : "off"));
				else if (c is tk2dUIProgressBar bar) Console.WriteLine("bar " + at + ": " + bar.Value.ToString("0.00"));
				else if (c is AudioSource music && music.loop && music.isPlaying) Console.WriteLine("music " + at + ": " + music.clip.name);
				else if (c is BGMoverContainer bg && bg.moverList.Count > 0) Console.WriteLine("scroll " + at + ": " + bg.moverList[0].position.x.ToString("0"));
			}
			next:;
		}
		foreach (var b in Buttons()) Console.WriteLine("button " + b.method);
	}

	/// <summary>
	/// Indexed by a special block's Data.Type.
	/// </summary>
	static readonly string[] special = { "-", "|", "\\", "/", "o" };

	static void Board()
	{
		var bm = BlockManager.Shared;
		if (!bm) { Console.WriteLine("error: no board"); return; }
		Console.WriteLine("board: R (row) across, C (column) down");
		Console.WriteLine("    " + string.Concat(Enumerable.Range(0, GlobalConstants.kROW).Select(r => " R" + r)));
		// Blocks stored in more than one cell are listed so Cell can blank every copy that is not
		// at the block's own Row and Column.
		var twice = bm.BlockList.Where(b => b != null).GroupBy(b => b).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
		for (int c = 0; c < GlobalConstants.kCOLUMN; c++)
		{
			string s = "C" + c + "  ";
			for (int r = 0; r < GlobalConstants.kROW; r++)
			{
				var b = bm.BlockList[r, c];
				s += " " + Cell(b, twice.Contains(b) && (b.Row != r || b.Column != c));
			}
			Console.WriteLine(s);
		}
		Console.WriteLine("legend: G green (Block1), P pink heal (Block2), Y yellow coin (Block3), B blue (Block4), R red (Block5), H hero, M monster, S special (| vertical, - horizontal, / \\ diagonal, o bomb), * doubler, . empty");
	}

	static string Cell(Block b, bool elsewhere)
	{
		if (b == null || elsewhere) return " .";   // a block held by two cells shows in one of them only
		if (b is HeroBlock h) return h.Data != null && h.Data.type == HERO_TYPE.Hero ? "H " : "M ";
		if (b is SpecialBlock s) return "S" + special[(int)s.Data.Type];
		// Adding 1 turns BLOCK_TYPE into an index: Block1 (-1) gives 'G' and Block5 (3) gives 'R'.
		return "GPYBR"[(int)b.BlockType + 1] + (b.IsDoubler ? "*" : " ");
	}

	static void Tap(string name, int n)
	{
		var all = Buttons().Where(b => b.method == name).ToList();
		// n counts from 1, so 0 or a number past the matches is an error.
		if (n < 1 || n > all.Count) { Console.WriteLine("error: no button " + name + (n > 1 ? " " + n : "")); return; }
		var button = all[n - 1];
		var toggle = button.GetComponent<tk2dUIToggleButton>();
		// A toggle flips before its handler runs, so the handler sees the new state.
		if (toggle) toggle.IsOn = !toggle.IsOn;
		// A handler's exception arrives wrapped, so the inner one is logged and the frame still
		// runs.
		try { new EventDelegate(button.target, name).Execute(); }
		catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
		Frames(1);
	}

	static void Drag(List<int[]> cells)
	{
		var bm = BlockManager.Shared;
		var cam = tk2dCamera.Instance ? tk2dCamera.Instance.ScreenCamera : Camera.main;
		// Every cell must be an R,C pair within 0..5 that holds a block; otherwise nothing is
		// dragged.
		if (!bm || cells.Count == 0 || cells.Any(c => c.Length != 2 || c.Any(i => i < 0 || i > 5) || bm.BlockList[c[0], c[1]] == null))
		{
			Console.WriteLine("error: drag needs board cells R,C");
			return;
		}
		Vector3 at = Vector3.zero;
		for (int i = 0; i < cells.Count && !Host.QuitRequested; i++)
		{
			// The pointer is pressed on each block's centre in turn and held there for three
			// frames.
			at = cam.WorldToScreenPoint(bm.BlockList[cells[i][0], cells[i][1]].transform.position);
			Host.SetMouse(at, true);
			Frames(3);
		}
		// Texts under BlockManager shown while the finger is still down are printed on one line
		// each.
		foreach (var go in Shown().Where(g => Name(g).StartsWith("BlockManager/")))
			if (go.GetComponent<TextBox>() is TextBox box && box.RenderedText != "") Console.WriteLine("held text " + Name(go) + ": " + box.RenderedText.Replace('\n', ' '));
		// The release happens at the last cell, followed by two frames.
		Host.SetMouse(at, false);
		Frames(2);
	}
}
