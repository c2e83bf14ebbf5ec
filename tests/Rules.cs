using System.IO;
using System.Linq;
using com.werplay.androidutilities;
using UnityEngine;
using Xunit;

// The rules and branches that the game's features rest on. The field is made plain (no two bubbles
// alike) and the bubbles a case needs are named "0", like the shot.
public class Rules
{
	static AndroidAdMobController ads => SA_Singleton<AndroidAdMobController>.instance;

	// levels 1 to 3 have check_numbubble 0 (any landing pops the shot), 1 (one alike neighbour), 2 (three alike)
	[Theory]
	[InlineData(0, 0, 0)]
	[InlineData(1, 0, 1)]
	[InlineData(1, 1, -1)]
	[InlineData(2, 1, 1)]
	[InlineData(2, 2, -2)]
	public void match_rules(int rule, int alike, int change)
	{
		Scene s = Play.start("open_level=3");
		s.level(rule + 1);
		Assert.Equal(rule, s.shooter.check_numbubble);
		s.plain();
		GameObject target = s.target();
		Vector3 at = target.transform.position;
		if (alike > 0) target.name = "0";
		if (alike > 1) s.at(at.x, at.y + 0.5f).name = "0";
		int before = s.grid().Count;
		s.shoot(target, "0");
		Assert.Equal(before + change, s.grid().Count);
		Assert.Empty(Player.errors);
	}

	// 5 points a transform in the destroy zone (the zone, each bubble and its ball); past 30 "Excellent" moves the star bar
	[Theory]
	[InlineData(1, 105, "105", "sound pop", 0f)]
	[InlineData(2, 195, "Excellent", "sound bonus", 17.25f)]
	public void score(int rows, int score, string text, string sound, float bar)
	{
		Scene s = Play.start("open_level=2");
		s.level(2);
		s.plain();
		GameObject target = s.target();
		float y = target.transform.position.y;
		foreach (GameObject g in s.grid().Where(g => g.transform.position.y < y + rows * 0.5f - 0.1f)) g.name = "0";
		s.shoot(target, "0");
		Assert.Equal(score, Global.num_score);
		Assert.Equal(text, GameObject.Find("bonustext").text());
		Assert.Contains(sound, Player.events);
		Assert.Equal(bar, s.shooter.gui_object[2].transform.localScale.x, 3);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void patterned_level_spawns_from_its_pattern()
	{
		Scene s = Play.start("open_level=4");
		s.level(4);
		Assert.Equal(1, s.shooter.type_create);
		// two spawns of three triangles (rows of 3, 2, 1 from the top); one slot past the right border is left out
		int[] rows = s.grid().GroupBy(g => System.Math.Round(g.transform.position.y, 2)).OrderBy(r => r.Key).Select(r => r.Count()).ToArray();
		Assert.Equal(new[] { 3, 6, 8, 3, 6, 8 }, rows);
		Assert.Empty(Player.errors);
	}

	// a jump bubble pops the group of the bubble it hits, then leaves the field and goes
	[Fact]
	public void jump_bubble()
	{
		Scene s = Play.start("open_level=2");
		s.level(2);
		s.plain();
		GameObject target = s.target();
		Vector3 at = target.transform.position;
		target.name = "0";
		s.at(at.x, at.y + 0.5f).name = "0";
		int before = s.grid().Count;
		GameObject shot = s.shot();
		s.shoot(target, "jump");
		Assert.Equal(before - 2, s.grid().Count);
		Assert.Contains("sound jump", Player.events);
		s.wait(3.5f);
		Assert.False(shot);
		Assert.Empty(Player.errors);
	}

	// a wildcard spins at the launcher and takes the colour it hits
	[Fact]
	public void wildcard_bubble()
	{
		Scene s = Play.start("open_level=2");
		s.level(2);
		s.plain();
		GameObject target = s.target();
		target.name = "3";
		s.shot().name = "wildcard";
		s.wait(0.1f);
		Assert.NotEqual(0f, s.shot().transform.rotation.z);
		int before = s.grid().Count;
		s.shoot(target, "wildcard");
		Assert.DoesNotContain(target, s.grid());
		Assert.Equal(before - 1, s.grid().Count);
		Assert.Empty(Player.errors);
	}

	// a frozen bubble loses its ice to the first hit and pops on the second
	[Fact]
	public void frozen_bubble_absorbs_a_hit()
	{
		Scene s = Play.start("open_level=2");
		s.level(2);
		s.plain();
		GameObject target = s.target();
		target.name = "0";
		target.GetComponent<bubbles>().efrozen = 1;
		new GameObject("efrozen").transform.parent = target.transform;
		s.shoot(target, "0");
		Assert.True(target);
		Assert.Equal(0, target.GetComponent<bubbles>().efrozen);
		Assert.Null(target.transform.FindChild("efrozen"));
		s.shoot(target, "0");
		Assert.DoesNotContain(target, s.grid());
		Assert.Empty(Player.errors);
	}

	// a burning bubble out of the hit's reach stays while the rest of its row pops
	[Fact]
	public void fire_bubble_does_not_pop()
	{
		Scene s = Play.start();
		s.level(1);
		s.plain();
		GameObject target = s.target();
		float y = target.transform.position.y;
		GameObject[] row = s.grid().Where(g => Mathf.Abs(g.transform.position.y - y) < 0.1f).OrderBy(g => g.transform.position.x).ToArray();
		foreach (GameObject g in row) g.name = "0";
		GameObject fire = row.Last();
		fire.GetComponent<bubbles>().ebubble = 1;
		new GameObject("ebubble").transform.parent = fire.transform;
		s.shoot(target, "0");
		Assert.Equal(new[] { fire }, row.Intersect(s.grid()));
		Assert.Empty(Player.errors);
	}

	// popping the row above leaves the rest of the bottom row hanging: it falls
	[Fact]
	public void hanging_bubbles_fall()
	{
		Scene s = Play.start();
		s.level(1);
		s.plain();
		GameObject target = s.target();
		float y = target.transform.position.y;
		target.name = "0";
		foreach (GameObject g in s.grid().Where(g => Mathf.Abs(g.transform.position.y - y - 0.5f) < 0.1f)) g.name = "0";
		GameObject[] bottom = s.grid().Where(g => Mathf.Abs(g.transform.position.y - y) < 0.1f && g != target).ToArray();
		s.shoot(target, "0");
		Assert.Equal(18, s.grid().Count);
		Assert.All(bottom, g => Assert.True(!g || g.transform.parent == s.shooter.getbubbles_destroyzona()));
		Assert.Empty(Player.errors);
	}

	// while the supply lasts the top row hangs from the spawn box: a popped column takes only itself
	[Fact]
	public void top_row_hangs_from_the_box()
	{
		Scene s = Play.start("open_level=5");
		s.level(5);
		s.plain();
		GameObject target = s.target();
		GameObject[] column = s.grid().Where(g => Mathf.Abs(g.transform.position.x - target.transform.position.x) < 0.1f).ToArray();
		foreach (GameObject g in column) g.name = "0";
		int before = s.grid().Count;
		s.shoot(target, "0");
		Assert.Equal(before - column.Length, s.grid().Count);
		Assert.All(column, g => Assert.True(!g || g.transform.parent == s.shooter.getbubbles_destroyzona()));
		Assert.Empty(Player.errors);
	}

	// the field drops one row every time_linemovie; a bubble within 1.5 of the launcher loses the level
	[Fact]
	public void field_drops_to_the_defeat_line()
	{
		Scene s = Play.start();
		s.level(1);
		float low() => s.grid().Min(g => g.transform.position.y);
		float start = low();
		s.shooter.time_linemovie = 2;
		s.wait(2.5f);
		Assert.Equal(start - 0.5f, low(), 3);
		s.shooter.time_linemovie = 0.1f;
		float last = low();
		while (Global.typeGame == 0)
		{
			Assert.True(last < start);
			last = low();
			s.wait(Time.fixedDeltaTime);
		}
		Assert.Equal(2, Global.typeGame);
		Assert.Equal(-2.5f, last, 1);
		Assert.Empty(Player.errors);
	}

	// only an empty field with the level's supply used up wins
	[Fact]
	public void win_needs_an_empty_field_and_a_used_supply()
	{
		Scene s = Play.start();
		s.level(1);
		GameObject last = s.grid()[0];
		foreach (GameObject g in s.grid().Where(g => g != last)) Object.Destroy(g);
		s.aim(0, 2);
		s.fire();
		s.wait(3);
		Assert.Equal(0, Global.typeGame);
		Object.Destroy(last);
		s.win();
		Assert.Equal(1, Global.typeGame);
		// level 3 has a row more to come
		s = Play.start("open_level=3");
		s.level(3);
		s.win();
		Assert.Equal(0, Global.typeGame);
		s.shooter.time_linemovie = 0.5f;
		s.wait(1);
		Assert.Equal(9, s.grid().Count);
		Assert.Empty(Player.errors);
	}

	// a lower score keeps the old best and stars
	[Fact]
	public void win_keeps_the_best()
	{
		Scene s = Play.start("score_level0=1000", "star_level0=3");
		s.level(1);
		s.plain();
		GameObject target = s.target();
		target.name = "0";
		s.shoot(target, "0");
		s.win();
		Assert.Equal("Your score: 25", s.menu.txt[1].text());
		Assert.Equal("Best score: 1000", s.menu.txt[2].text());
		Assert.False(s.menu.txt[3].activeSelf);
		Assert.Equal((1000, 3), (Global.num_score_level[0], Global.num_star_level[0]));
		Assert.Empty(Player.errors);
	}

	// progress saved by a win is read back by the next load
	[Fact]
	public void save_and_load()
	{
		string path = Play.prefs();
		Scene s = Scene.load(path, 1);
		s.tap(-1.4f, -4.5f);
		Vector3 normal = s.menu.txt[15].transform.position;
		s.tap(normal.x, normal.y);
		s.tap(-1, -2.4f);
		s.level(1);
		s.win();
		s.to_map();
		s = Scene.load(path, 2);
		Assert.Equal(2, Global.open_level);
		Assert.Equal(1, Global.num_star_level[0]);
		Assert.Equal((1, 1), (Global.upgrade_game[0], Global.upgrade_game[4]));
		Assert.Equal(1, s.main.difficulty);
		Transform two = s.map.GetComponent<maps>().levels.transform.FindChild("level2");
		Assert.True(two.FindChild("txt").gameObject.activeSelf);
		Assert.Equal("tail4", s.hero.GetComponent<ponydressup>().hvost[0].GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void locked_level_ignores_taps()
	{
		Scene s = Play.start("open_level=2");
		Player.events.Clear();
		s.tap(-1, -0.2f);
		Assert.False(s.dialog.activeSelf);
		Assert.Equal(0, Global.select_level);
		Assert.Empty(Player.events);
		s.tap(1, -1.6f);
		Assert.True(s.dialog.activeSelf);
		Assert.Equal(1, Global.select_level);
	}

	// sound and music off stay off through a level, and quitting saves them
	[Fact]
	public void option_flags()
	{
		string path = Play.prefs();
		Scene s = Scene.load(path, 1);
		s.tap(2.3f, -4.5f);
		s.tap(2.3f, -3.7f);
		s.tap(2.3f, -2.9f);
		Player.events.Clear();
		s.level(1);
		s.aim(0, 2);
		s.fire();
		s.wait(1);
		Assert.DoesNotContain(Player.events, e => e.StartsWith("sound") || e.StartsWith("music"));
		s.key_escape();
		s.answer("positive");
		s = Scene.load(path, 1);
		Assert.False(Global.sound_onoff);
		Assert.False(Global.music_onoff);
		Assert.False(s.main.music.isPlaying);
		Assert.Equal("soundoff", s.backdrop.transform.FindChild("options").FindChild("sound").GetComponent<SpriteRenderer>().sprite.name);
		// music on again plays
		s.tap(2.3f, -4.5f);
		s.tap(2.3f, -2.9f);
		Assert.True(s.main.music.isPlaying);
		Assert.Empty(Player.errors);
	}

	// each level loads one interstitial, the way back to the map shows it once
	[Fact]
	public void interstitial_loads_then_shows()
	{
		Scene s = Play.start();
		Assert.False(ads.interstitial_loaded);
		for (int round = 1; round <= 2; round++)
		{
			s.level(1);
			Assert.True(ads.interstitial_loaded);
			Assert.Equal(round - 1, ads.interstitials_opened);
			s.lose();
			s.tap(-1, -2.4f);
			s.wait(0.5f);
			Assert.False(ads.interstitial_loaded);
			Assert.Equal(round, ads.interstitials_opened);
		}
		Assert.Empty(Player.errors);
	}

	// Return closes the dialog, Leaderboard signs in and opens it, Quit saves and shows the exit screen
	[Fact]
	public void quit_dialog_answers()
	{
		string path = Play.prefs();
		Scene s = Scene.load(path, 1);
		CallActivity java = CallActivity.getInstance();
		s.key_escape();
		s.answer("negative");
		Assert.False(java.dialog_open);
		Assert.Equal(5, Global.typeGame);
		s.key_escape();
		Assert.True(java.dialog_open);
		s.answer("neutral");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.Equal(1, SA_Singleton<GooglePlayManager>.instance.leaderboard_ui_opened);
		Assert.Equal(5, Global.typeGame);
		s.key_escape();
		s.answer("positive");
		Assert.Equal(6, Global.typeGame);
		Assert.Contains("open_level=1", File.ReadAllLines(path));
		Highscore h = s.camera.GetComponent<Highscore>();
		Assert.True(h.avatar.activeSelf);
		Assert.Equal(3.464f, h.avatar.transform.position.y, 2);
		s.wait(5);
		Assert.False(Player.quit);
		Assert.Empty(Player.errors);
	}
}
