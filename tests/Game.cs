// A player process kept open, for tests that read the screen or the board before their next step; the board reader and chain finder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

class Game : IDisposable
{
	readonly Process p;
	readonly StringBuilder log = new StringBuilder();
	readonly string made;   // the data directory this game made itself
	string Log { get { lock (log) return log.ToString(); } }

	public Game(int seed, string data = null, bool ads = true)
	{
		if (data == null) data = made = PlayerRun.NewDataDir();
		p = PlayerRun.Start(data, seed, ads);
		p.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
		p.BeginErrorReadLine();
		Task.Delay(170000).ContinueWith(t => p.Kill());
	}

	// Sends the commands and returns what they printed (`wait 0.0` marks the end).
	public string Do(params string[] commands)
	{
		foreach (var c in commands.Append("wait 0.0")) p.StandardInput.WriteLine(c);
		var text = new StringBuilder();
		for (string l; (l = p.StandardOutput.ReadLine()) != "> wait 0.0"; text.Append(l).Append('\n'))
			if (l == null) throw new Exception("player ended: " + Log);
		return text.ToString();
	}

	// Standard error is read on another thread: gives it a moment to catch up.
	public bool Logged(string text)
	{
		for (int i = 0; i < 50 && !Log.Contains(text); i++) System.Threading.Thread.Sleep(100);
		return Log.Contains(text);
	}

	public void Dispose()
	{
		p.Kill();
		p.WaitForExit();
		if (made != null) Directory.Delete(made, true);
	}

	// The last board printed in the text: by (R, C), each cell's letters (G P Y B R colours, H hero, M monster, S special, * doubler, . empty).
	public static Dictionary<(int r, int c), string> Board(string text)
	{
		var rows = text.Split('\n').Where(l => Regex.IsMatch(l, @"^C\d  ")).TakeLast(6).ToList();
		var g = new Dictionary<(int r, int c), string>();
		for (int r = 0; r < 6; r++) for (int c = 0; c < 6; c++) g[(r, c)] = rows[c].Substring(5 + 3 * r, 2).Trim();
		return g;
	}

	// The longest chain from the hero, up to `max` blocks: one of `colours` beside the hero, then that colour or specials;
	// one through a cell marked `must` first, if one can be. "BR,PY": of B or R, else of P or Y.
	public static List<(int r, int c)> Chain(Dictionary<(int r, int c), string> g, string colours, string must = "", int max = 8)
	{
		var best = new List<(int r, int c)>();
		int Score(List<(int r, int c)> l) { return l.Count + (must != "" && l.Any(a => g[a].Contains(must)) ? 100 : 0); }
		void Walk(List<(int r, int c)> path, string first)
		{
			if (Score(path) > Score(best)) best = path.ToList();
			if (path.Count > max) return;
			var (r, c) = path[path.Count - 1];
			for (int dr = -1; dr <= 1; dr++) for (int dc = -1; dc <= 1; dc++)
				if (g.TryGetValue((r + dr, c + dc), out string k) && !path.Contains((r + dr, c + dc))
					&& (path.Count == 1 ? first.Contains(k[0]) : k[0] == g[path[1]][0] || k[0] == 'S'))
				{ path.Add((r + dr, c + dc)); Walk(path, first); path.RemoveAt(path.Count - 1); }
		}
		foreach (string first in colours.Split(','))
			if (best.Count < 2) { best.Clear(); Walk(new List<(int r, int c)> { g.First(p => p.Value == "H").Key }, first); }
		return best;
	}

	public static string Drag(IEnumerable<(int r, int c)> cells) { return "drag " + string.Join(" ", cells.Select(a => a.r + "," + a.c)); }
}
