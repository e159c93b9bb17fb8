// The player: Unity's part of the start. Loads the boot prefab, runs frames, reads commands
// (frames N, wait SECONDS, screen, click PATH, type PATH TEXT, submit PATH, key NAME, drag PATH DX DY, pause, resume, endweek, quit).
using System;
using System.IO;
using UnityEngine;
using UnityStubs;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataDir = Environment.GetEnvironmentVariable("SLINGO_DATA") ?? Path.Combine(Directory.GetParent(UnityStubs.Assets.Root).FullName, ".player-data");
		Application.SetPersistentDataPath(dataDir);
		Boot.Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (!Run(line)) break;
		}
		EngineLoop.Quit();
		Boot.Stop();
		return 0;
	}

	private static bool Run(string line)
	{
		string[] parts = line.Split(' ', 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "frames": Frames(int.Parse(arg)); return true;
			case "endweek": Boot.EndWeek(); return true;
			case "wait": Frames((int)Math.Ceiling(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) / EngineLoop.FrameStep)); return true;
			case "screen": Console.Out.Write(ScreenDump.Print()); return true;
			case "quit": return false;
			case "pause": case "resume": EngineLoop.Pause(parts[0] == "pause"); Frames(1); return true;
			default:
				if (!PlayerInput.Run(parts[0], arg)) Console.Out.WriteLine("unknown command: " + line);
				Frames(1);
				return true;
		}
	}

	private static void Frames(int n) { for (int i = 0; i < n; i++) EngineLoop.Frame(); }
}
