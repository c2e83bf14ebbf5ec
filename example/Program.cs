// The host: starts the game as an Android phone would and plays it from typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Main owns the one Scene and loops over input lines; show prints a snapshot of Global's statics,
/// the visible texts, the field and Player's events.
/// </summary>
static class Program
{
	const string commands = "tap X Y, aim X Y, fire, key escape, answer positive|negative|neutral, wait SECONDS, seed N, show, inapp PRODUCT_ID";
	/// <summary>
	/// Indexed by Global.typeGame in show: 0 prints level play, 5 prints map, and 3 or 4 print an
	/// empty name.
	/// </summary>
	static readonly string[] modes = { "level play", "won", "lost", "", "", "map", "exit screen" };

	static void Main(string[] args)
	{
		// The progress file is the first argument, else progress.txt in the working directory.
		string prefs = args.Length > 0 ? args[0] : "progress.txt";
		Console.WriteLine("Progress is kept in " + prefs + ". Commands: " + commands);
		Scene scene = Scene.load(prefs);
		string line;
		// Player.quit is checked before reading, so once a command sets it no further line is
		// read.
		while (!Player.quit && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			try
			{
				// The invariant culture reads 0.5 the same on any locale; a missing word throws
				// IndexOutOfRangeException and bad text throws FormatException, and both are
				// caught below.
				float n(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
				switch (w[0])
				{
					case "tap": scene.tap(n(1), n(2)); break;
					case "aim": scene.aim(n(1), n(2)); break;
					case "fire": scene.fire(); break;
					// The word after key is never read; this always presses Escape.
					case "key": scene.key_escape(); break;
					case "answer": if (!scene.answer(w[1])) Console.WriteLine("no such button on an open dialog"); break;
					case "wait": scene.wait(n(1)); break;
					case "seed": UnityEngine.Random.InitState((int)n(1)); break;
					case "show": show(scene); break;
					case "inapp": SA_Singleton<AndroidAdMobController>.instance.request_in_app(w[1]); Player.frame(); break;
					default: Console.WriteLine("unknown command: " + w[0]); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("usage: " + commands);
			}
		}
		Console.WriteLine(Player.quit ? "The game has quit." : "End of input.");
	}

	static void show(Scene scene)
	{
		int mode = Global.typeGame;
		// select_level is printed plus one, so a stored 0 shows as level 1.
		Console.WriteLine(string.Format("mode {0} ({1}), level {2}, score {3}, total {4}, camera {5}", mode, modes[mode], Global.select_level + 1, Global.num_score, Global.score_all_game, (Vector2)Camera.main.transform.position));
		foreach (TextMeshPro t in UnityEngine.Object.FindObjectsOfType<TextMeshPro>().Where(t => t.text != ""))
			Console.WriteLine("  text " + t.name + ": " + t.text);
		var bubbles = scene.field_bubbles();
		if (scene.field.activeSelf)
		{
			Console.WriteLine("  bubbles in the field: " + bubbles.Count);
			foreach (var g in bubbles.GroupBy(b => b.colour))
				Console.WriteLine("    " + g.Key + ": " + string.Join(" ", g.Select(b => (Vector2)b.position)));
			foreach (GameObject shot in scene.shots())
				Console.WriteLine("  shot: " + scene.colour(shot) + " at " + (Vector2)shot.transform.position);
		}
		foreach (string e in Player.events) Console.WriteLine("  did: " + e);
		// Clearing the events makes the next show list only what happened after this one.
		Player.events.Clear();
	}
}
