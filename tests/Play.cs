// The tests' moves and set-ups on the host's scene: a fresh scene a test, levels opened from the map,
// the field's bubbles named so that only the chosen ones match.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

static class Play
{
	public static string prefs(params string[] saved)
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
		File.WriteAllLines(path, saved);
		return path;
	}

	// a fresh scene on its own prefs file, with some progress saved first ("open_level=3")
	public static Scene start(params string[] saved) => Scene.load(prefs(saved), 1);

	// taps level n on the map, then "next", and waits for the fade and the first shot
	public static void level(this Scene s, int n)
	{
		s.tap(n % 2 == 1 ? -1 : 1, -3 + (n - 1) * 1.4f);
		s.tap(1, -2.4f);
		s.wait(2);
	}

	public static Transform zone(this Scene s) => s.field.transform.FindChild("bubblezona");

	// the bubbles stuck in the field
	public static List<GameObject> grid(this Scene s) => s.zone() ? s.zone().Cast<Transform>()
		.Where(t => t.gameObject.layer == Scene.bubble_layer).Select(t => t.gameObject).ToList() : new List<GameObject>();

	// the bubble waiting at the launcher
	public static GameObject shot(this Scene s) => s.field.transform.Cast<Transform>().Select(t => t.gameObject)
		.FirstOrDefault(g => g.tag == "bubble" && !g.GetComponent<bubbles>().path_bubble && g.transform.position == s.shooter.bubblestartposition.transform.position);

	// no eyes, flames or ice, and each bubble its own name, so nothing matches until a test says so
	public static void plain(this Scene s)
	{
		int i = 0;
		foreach (GameObject g in s.grid())
		{
			g.name = "plain" + i++;
			bubbles b = g.GetComponent<bubbles>();
			b.efrozen = b.ebubble = 0;
			foreach (Transform c in g.transform.Cast<Transform>().ToArray())
				if (c.name != "ball") UnityEngine.Object.Destroy(c.gameObject);
		}
		s.wait(Time.fixedDeltaTime);
	}

	// the bubble at (x, y), rounded to the grid; target: the lowest one in the middle column
	public static GameObject at(this Scene s, float x, float y) => s.grid().FirstOrDefault(g => Vector2.Distance(g.transform.position, new Vector2(x, y)) < 0.1f);
	public static GameObject target(this Scene s) => s.grid().OrderBy(g => g.transform.position.y).ThenBy(g => Math.Abs(g.transform.position.x)).First();

	// names the shot, aims at the bubble, fires, and waits for the pops
	public static void shoot(this Scene s, GameObject at, string name)
	{
		for (int i = 0; i < 100 && !s.shot(); i++) s.wait(Time.fixedDeltaTime);
		s.shot().name = name;
		s.aim(at.transform.position.x, at.transform.position.y);
		s.fire();
		s.wait(1);
	}

	// empties the field and shoots into it: the level is won once its supply is used up
	public static void win(this Scene s)
	{
		foreach (GameObject g in s.grid()) UnityEngine.Object.Destroy(g);
		s.wait(0.1f);
		s.aim(0, 2);
		s.fire();
		for (int i = 0; i < 200 && Global.typeGame == 0; i++) s.wait(Time.fixedDeltaTime);
	}

	// the field drops fast until it reaches the launcher
	public static void lose(this Scene s)
	{
		s.shooter.time_linemovie = 0.1f;
		for (int i = 0; i < 1000 && Global.typeGame == 0; i++) s.wait(Time.fixedDeltaTime);
	}

	public static string text(this GameObject g) => g.GetComponent<TMPro.TextMeshPro>().text;

	// "next" until the map shows
	public static void to_map(this Scene s)
	{
		for (int i = 0; i < 3 && Global.typeGame != 5; i++)
		{
			s.tap(1, -2.4f);
			s.wait(0.4f);
		}
	}
}
