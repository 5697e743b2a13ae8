// The player: does the engine's part and no more. It loads the game with src/ as its data path,
// runs frames, prints what the game logs, and runs typed commands from standard input, one a line:
//   wait N      run N frames
//   tap X Y     the left mouse button goes down at screen point (X, Y) for one frame
//   touch X Y   a finger goes down at screen point (X, Y) for one frame
//   press NAME  click the shown button named NAME, then run one frame
//   back        the Escape key goes down for one frame
//   show        print the shown buttons, UI texts and pieces (with their screen points)
//   quit        stop (so does the end of the input)
// Options: --seed N (Random.InitState) and --prefs FILE (where PlayerPrefs are kept).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = Environment.TickCount;
		string prefs = "PlayerPrefs.txt";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--seed")
				seed = int.Parse(args[i + 1]);
			else if (args[i] == "--prefs")
				prefs = args[i + 1];
		}

		string data_path = AppContext.BaseDirectory;
		while (data_path != null && !Directory.Exists(Path.Combine(data_path, "src", "SpawningChance")))
			data_path = Path.GetDirectoryName(data_path.TrimEnd('/'));
		if (data_path == null)
		{
			Console.Error.WriteLine("src/ not found above " + AppContext.BaseDirectory);
			return 1;
		}

		Engine.Launch(Path.Combine(data_path, "src"), prefs, seed);
		string line;
		while (!Engine.Finished && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			switch (words[0])
			{
				case "wait":
					Engine.Wait(words.Length > 1 ? int.Parse(words[1]) : 1);
					break;
				case "tap":
					Engine.Tap(float.Parse(words[1]), float.Parse(words[2]));
					break;
				case "touch":
					Engine.Touch(float.Parse(words[1]), float.Parse(words[2]));
					break;
				case "press":
					Engine.Press(words.Length > 1 ? words[1] : "");
					break;
				case "back":
					Engine.Back();
					break;
				case "show":
					foreach (string shown in Engine.Show())
						Console.WriteLine(shown);
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("Unknown command: " + words[0]);
					break;
			}
		}
		return 0;
	}
}
