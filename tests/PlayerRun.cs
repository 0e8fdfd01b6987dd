// Runs the built player in a process of its own (the game keeps its singletons in statics): a command script in, the transcript out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

static class PlayerRun
{
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "puzzlerpg-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static Process Start(string dataDir, int seed, bool ads = true)
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", dataDir, "--seed", seed.ToString() })
			start.ArgumentList.Add(a);
		if (!ads) start.ArgumentList.Add("--no-ads");
		return Process.Start(start);
	}

	public static string Run(string dataDir, int seed, params string[] commands)
	{
		using (var p = Start(dataDir, seed))
		{
			var log = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			p.StandardInput.Close();
			if (!p.WaitForExit(180000)) { p.Kill(); throw new TimeoutException("player did not finish"); }
			if (p.ExitCode != 0) throw new Exception("player exited with " + p.ExitCode + ": " + log.Result);
			return output.Result;
		}
	}

	// What the n-th (0-based) command with this name printed.
	public static string After(string transcript, string command, int n = 0)
	{
		var parts = ("\n" + transcript).Split("\n> ").Skip(1).Where(s => s.Split('\n')[0] == command || s.StartsWith(command + " ")).ToList();
		return parts[n].Substring(parts[n].IndexOf('\n') + 1);
	}

	public static List<string> Lines(string text) { return text.Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList(); }
}

// A test class whose runs each get a data directory of their own, deleted when its tests are done.
public class PlayerTests : IDisposable
{
	readonly List<string> dirs = new List<string>();

	protected string NewDataDir() { dirs.Add(PlayerRun.NewDataDir()); return dirs[dirs.Count - 1]; }

	public void Dispose() { foreach (var d in dirs) Directory.Delete(d, true); }
}
