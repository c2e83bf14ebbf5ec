/*
 * Drives the whole game through the host's Scene helpers and checks the results. Each test starts
 * a scene with Play.start or Scene.load, passing saved preference lines such as open_level=3. It
 * then taps world positions, waits simulated seconds and checks Global state, on-screen texts,
 * sprite names, Player.events and the recorded calls of the service singletons. Player, Global and
 * the singletons are static and shared, so the tests must not run in parallel, which the assembly
 * attribute ensures. Every test ends with an empty Player.errors, so an exception that Player.send
 * caught and only logged still fails the test.
 */
using System.IO;
using System.Linq;
using com.werplay.androidutilities;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test for each thing the game does, through the host's scene.
public class Features
{
	/// <summary>
	/// Shortcuts to the ad and Play Games singletons, whose recorded banners, interstitials and
	/// leaderboards the tests inspect.
	/// </summary>
	static AndroidAdMobController ads => SA_Singleton<AndroidAdMobController>.instance;
	static GooglePlayManager games => SA_Singleton<GooglePlayManager>.instance;

	[Fact]
	public void start()
	{
		Scene s = Play.start("open_level=3", "score_level0=120", "score_level1=30");
		// typeGame 5 is the map state: the map is shown and the playing field is hidden.
		Assert.Equal(5, Global.typeGame);
		Assert.True(s.map.activeSelf);
		Assert.False(s.field.activeSelf);
		Assert.Equal(3, Global.open_level);
		// The game total is the sum of the saved level scores: 120 + 30 = 150.
		Assert.Equal(150, Global.score_all_game);
		Assert.Contains("music theme", Player.events);
		GoogleMobileAdBanner banner = Assert.Single(ads.banners);
		// Start creates exactly one smart banner, anchored at the lower centre.
		Assert.Equal((TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER), (banner.anchor, banner.size));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void map()
	{
		Scene s = Play.start("open_level=5", "star_level0=2", "score_level4=300");
		Transform levels = s.map.GetComponent<maps>().levels.transform;
		// star_level0=2 gives level 1 two lit stars, so its three star sprites have alpha 1, 1 and
		// the dimmed 0.3.
		Color[] stars = levels.FindChild("level1").FindChild("stars").Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().color).ToArray();
		Assert.Equal(new[] { 1f, 1f, 0.3f }, stars.Select(c => c.a));
		Assert.Equal(1f, levels.FindChild("level5").GetComponent<SpriteRenderer>().color.a);
		// open_level=5 draws levels up to 5 at full alpha; level 6 stays locked at half alpha,
		// with its number text hidden.
		Transform locked = levels.FindChild("level6");
		Assert.Equal(0.5f, locked.GetComponent<SpriteRenderer>().color.a);
		Assert.False(locked.FindChild("txt").gameObject.activeSelf);
		// level 5: its dialog, closed by back, then opened and played
		s.tap(-1, 2.6f);
		Assert.True(s.dialog.activeSelf);
		// score_level4 belongs to level 5, so saved indices are the level number minus one, as
		// select_level 4 below also shows.
		Assert.Equal("Best score: 300", s.menu.txt[1].text());
		Assert.Equal("Level: 5", s.menu.txt[2].text());
		Assert.False(s.menu.star[0].activeSelf);
		s.tap(-1, -2.4f);
		Assert.False(s.dialog.activeSelf);
		s.level(5);
		Assert.Equal(0, Global.typeGame);
		Assert.Equal(4, Global.select_level);
		// back on the map the camera follows the hero up to level 5
		s.lose();
		s.tap(-1, -2.4f);
		s.wait(1);
		// Within that second the hero must settle at y 2.9, compared to three decimal places.
		Assert.Equal(2.9f, s.hero.transform.position.y, 3);
		Assert.True(Camera.main.transform.position.y > 1.5f);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void play_a_level()
	{
		Scene s = Play.start();
		s.level(1);
		Assert.Equal(0, Global.typeGame);
		// four rows of nine
		Assert.Equal(36, s.grid().Count);
		Assert.Equal(4, s.grid().Select(g => g.transform.position.y).Distinct().Count());
		GameObject shot = s.shot();
		Transform arrow = s.shooter.bubblestartposition.transform.FindChild("arrow");
		// Aiming up-left for 0.3 s must turn the arrow away from identity and fill patchbubble
		// with the aiming path.
		s.aim(-1, 1);
		s.wait(0.3f);
		Assert.NotEqual(Quaternion.identity.z, arrow.rotation.z);
		Assert.NotEmpty(s.field.transform.FindChild("patchbubble").Cast<Transform>());
		s.fire();
		s.wait(0.1f);
		Assert.True(shot.transform.position.y > -3.5f);
		s.wait(1);
		// level 1 pops every shot that lands
		Assert.Equal(s.shooter.getbubbles_destroyzona(), shot.transform.parent);
		Assert.True(Global.num_score > 0);
		// The on-screen counters must match Global.num_score and the number of bubbles left in the
		// grid.
		Assert.Equal(Global.num_score.ToString(), s.shooter.gui_object[1].text());
		Assert.Equal(s.grid().Count.ToString(), s.shooter.gui_object[0].text());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void bonus_bubbles_and_effects()
	{
		Scene s = Play.start();
		s.tap(-1, -3);
		s.tap(1, -2.4f);
		s.wait(0.34f);
		// each new bubble blinks through the bleek frames, then the blink goes
		bleek blink = Object.FindObjectsOfType<bleek>().First();
		string frame = blink.GetComponent<SpriteRenderer>().sprite.name;
		s.wait(0.1f);
		Assert.NotEqual(frame, blink.GetComponent<SpriteRenderer>().sprite.name);
		s.wait(0.2f);
		// Assert.False on a game object relies on its bool conversion, which turns false once the
		// object is destroyed.
		Assert.False(blink);
		s.wait(1.1f);
		s.plain();
		GameObject target = s.target();
		Vector3 at = target.transform.position;
		// a bomb clears the cells around the bubble it hits, that one then hangs and falls
		s.shot().name = "bomb";
		s.aim(at.x, at.y);
		s.fire();
		// Polls one physics step at a time, at most 50 × 0.02 = 1 s, until the blast appears, so
		// the exact moment of the hit does not matter.
		for (int i = 0; i < 50 && !GameObject.Find("blast"); i++) s.wait(Time.fixedDeltaTime);
		SpriteRenderer blast = GameObject.Find("blast").GetComponent<SpriteRenderer>();
		s.wait(0.1f);
		// The blast has started to fade after 0.1 s and is gone 0.3 s later.
		Assert.True(blast.color.a < 1);
		s.wait(0.3f);
		Assert.False(blast);
		Assert.Contains("sound bomb", Player.events);
		GameObject text = GameObject.Find("bonustext");
		float y = text.transform.position.y;
		s.wait(0.2f);
		// The bonus text rises and is removed within the next second.
		Assert.True(text.transform.position.y > y);
		s.wait(1);
		Assert.False(text);
		// 32 bubbles remain, and the hit cell and the cells 0.5 to its left, right and above are
		// all empty.
		Assert.Equal(32, s.grid().Count);
		Assert.All(new[] { at, at + new Vector3(-0.5f, 0, 0), at + new Vector3(0.5f, 0, 0), at + new Vector3(0, 0.5f, 0) }, p => Assert.Null(s.at(p.x, p.y)));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void win()
	{
		// prefs returns the path of a preference file, so the test can load it and later read back
		// what the game saved.
		string path = Play.prefs();
		Scene s = Scene.load(path, 1);
		s.level(1);
		s.plain();
		GameObject target = s.target();
		target.name = "0";
		s.shoot(target, "0");
		s.win();
		Assert.Equal(1, Global.typeGame);
		Assert.True(s.dialog.activeSelf);
		Assert.Equal("Victory!", s.menu.txt[0].text());
		Assert.Equal("Your score: 25", s.menu.txt[1].text());
		// The 25 points for this hit are also the best score, since no score for level 1 was saved
		// before.
		Assert.Equal("Best score: 25", s.menu.txt[2].text());
		// the star flies into its place
		s.wait(2);
		Assert.Contains("sound star", Player.events);
		Assert.Equal((Vector2)s.menu.star_shadow[0].transform.localPosition, (Vector2)s.menu.star[0].transform.localPosition);
		// Level 1 is stored at index 0 with 25 points and one star, and open_level rises to 2.
		Assert.Equal((25, 1, 2), (Global.num_score_level[0], Global.num_star_level[0], Global.open_level));
		// The win must already be written to the preference file, not only held in Global.
		Assert.Contains("score_level0=25", File.ReadAllLines(path));
		// the first win gives a gift: the next tail
		s.tap(1, -2.4f);
		Assert.Equal(6, s.menu.type_menu);
		// type_menu 6 is the gift dialog, and upgrade_game[4] now counts one unlocked tail.
		Assert.Equal(1, Global.upgrade_game[4]);
		s.tap(1, -2.4f);
		s.wait(0.4f);
		Assert.Equal(5, Global.typeGame);
		// After the return to the map, the leaderboard holds the 25 for the local player.
		Assert.Equal(25, games.boards["YOUR_LEADERBOARD_ID"].best["local_player"]);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void lose()
	{
		Scene s = Play.start();
		s.level(1);
		s.lose();
		Assert.Equal(2, Global.typeGame);
		Assert.True(s.dialog.activeSelf);
		Assert.Equal("Defeat", s.menu.txt[0].text());
		// next replays the level with a full field
		s.tap(1, -2.4f);
		s.wait(0.4f);
		Assert.Equal(0, Global.typeGame);
		s.wait(1.5f);
		Assert.Equal(36, s.grid().Count);
		s.lose();
		// back goes to the map
		s.tap(-1, -2.4f);
		s.wait(0.4f);
		Assert.Equal(5, Global.typeGame);
		Assert.True(s.map.activeSelf);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void dialogs_from_the_map()
	{
		Scene s = Play.start("upgrade4=2", "upgrade5=1");
		s.tap(-2.2f, -4.5f);
		// Tapping there opens type_menu 3, which shows the first line of txt_speech1.
		Assert.Equal(3, s.menu.type_menu);
		Assert.True(s.menu.dialog[0].activeSelf);
		Assert.Equal(Global.txt_speech1[0], s.menu.txt[9].text());
		s.tap(-1, -2.4f);
		Assert.False(s.dialog.activeSelf);
		// dress-up: the tail counter cycles through the two unlocked tails and back
		s.tap(-0.6f, -4.5f);
		Assert.Equal(5, s.menu.type_menu);
		Assert.Equal("0/2", s.menu.txt[17].text());
		Vector3 tail = s.menu.txt[17].transform.position;
		s.tap(tail.x, tail.y);
		Assert.Equal("1/2", s.menu.txt[17].text());
		Assert.Equal("tail4", s.hero.GetComponent<ponydressup>().hvost[0].GetComponent<SpriteRenderer>().sprite.name);
		// Two more taps go 1 → 2 → 0: the counter wraps after the unlocked maximum of 2, and the
		// tail sprite returns to tail0.
		s.tap(tail.x, tail.y);
		s.tap(tail.x, tail.y);
		Assert.Equal("0/2", s.menu.txt[17].text());
		Assert.Equal("tail0", s.hero.GetComponent<ponydressup>().hvost[0].GetComponent<SpriteRenderer>().sprite.name);
		// the mane redraws all its parts, however many the tail has
		ponydressup pony = s.hero.GetComponent<ponydressup>();
		pony.hvost = pony.hvost.Take(2).ToArray();
		Vector3 mane = s.menu.txt[18].transform.position;
		s.tap(mane.x, mane.y);
		Assert.Equal("mane7", pony.griva[3].GetComponent<SpriteRenderer>().sprite.name);
		s.tap(-1, -2.4f);
		// difficulty: hard moves the marker and gives the next level five colours
		s.tap(-1.4f, -4.5f);
		Assert.Equal(4, s.menu.type_menu);
		Vector3 hard = s.menu.txt[16].transform.position;
		s.tap(hard.x, hard.y);
		// The selection marker sits 0.3 below the text of the chosen difficulty.
		Assert.Equal(hard.y - 0.3f, s.menu.select.transform.position.y, 3);
		s.tap(-1, -2.4f);
		s.level(1);
		Assert.Equal(5, s.shooter.difficultyGame);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void options()
	{
		Scene s = Play.start();
		Transform panel = s.backdrop.transform.FindChild("options");
		s.tap(2.3f, -4.5f);
		// The same button toggles the panel's animator between the optionson and optionsoff
		// states.
		Assert.Equal("optionson", panel.GetComponent<Animator>().state);
		Assert.Contains("sound click", Player.events);
		s.tap(2.3f, -2.9f);
		Assert.False(Global.music_onoff);
		Assert.False(s.main.music.isPlaying);
		Assert.Contains("music stopped", Player.events);
		Assert.Equal("musicoff", panel.FindChild("music").GetComponent<SpriteRenderer>().sprite.name);
		s.tap(2.3f, -3.7f);
		Assert.False(Global.sound_onoff);
		Assert.Equal("soundoff", panel.FindChild("sound").GetComponent<SpriteRenderer>().sprite.name);
		// Clearing the events here lets the last check prove that closing the panel and waiting 1
		// s plays nothing while music and sound are off.
		Player.events.Clear();
		s.tap(2.3f, -4.5f);
		Assert.Equal("optionsoff", panel.GetComponent<Animator>().state);
		s.wait(1);
		Assert.Empty(Player.events);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ads_and_in_app()
	{
		Scene s = Play.start();
		GoogleMobileAdBanner banner = Assert.Single(ads.banners);
		Assert.False(banner.IsVisible);
		s.level(1);
		Assert.True(banner.IsVisible);
		// The banner shows only during a level; an interstitial is loaded then but opened only on
		// the way back to the map.
		Assert.True(ads.interstitial_loaded);
		Assert.Equal(0, ads.interstitials_opened);
		s.win();
		s.to_map();
		Assert.False(banner.IsVisible);
		Assert.Equal(1, ads.interstitials_opened);
		// An in-app request must carry the product id into the popup message and resolve as a
		// success.
		ads.request_in_app("pony_pack");
		Assert.Contains("pony_pack", AN_PoupsProxy.last_message);
		Assert.Equal(GADInAppResolution.RESOLUTION_SUCCESS, ads.in_app_resolution);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void play_games()
	{
		Scene s = Play.start("open_level=2", "score_level1=40");
		Highscore h = s.camera.GetComponent<Highscore>();
		Assert.False(h.avatar.activeSelf);
		s.level(1);
		s.win();
		s.to_map();
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		// The board's best for the local player is 40, the score saved before this run.
		Assert.Equal(40, games.boards["YOUR_LEADERBOARD_ID"].best["local_player"]);
		GameObject leader = h.avatar_leader[0];
		Assert.True(leader.activeSelf);
		Assert.Equal(("40", "Player One"), (leader.transform.FindChild("txtscore").gameObject.text(), leader.transform.FindChild("txtname").gameObject.text()));
		Assert.True(h.avatar.activeSelf);
		Assert.Equal(("Player One", "40"), (h.namePlayerAndroid.text(), h.score.text()));
		Assert.Equal("created", h.avatar.GetComponent<SpriteRenderer>().sprite.name);
		s.tap(-1.66f, -3.46f);
		// The tap on the leaderboard button opens the leaderboard UI exactly once.
		Assert.Equal(1, games.leaderboard_ui_opened);
		// once the camera's scripts are gone, a later load of the top scores no longer reaches them
		Object.Destroy(s.camera);
		// Destroy is queued and carried out at the end of a frame, so one frame must run before
		// new scores are loaded.
		Player.frame();
		games.SubmitScoreById("YOUR_LEADERBOARD_ID", 90);
		games.LoadTopScores("YOUR_LEADERBOARD_ID", GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		// The leader entry keeps 40 although 90 was submitted, since no script is left to update
		// it.
		Assert.Equal("40", leader.transform.FindChild("txtscore").gameObject.text());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void quit()
	{
		string path = Play.prefs("open_level=4");
		Scene s = Scene.load(path, 1);
		// On the map, Escape opens the native three-button dialog.
		s.key_escape();
		CallActivity java = CallActivity.getInstance();
		Assert.True(java.dialog_open);
		Assert.Equal(("Quit", "Return", "Leaderboard"), (java.positive, java.negative, java.neutral));
		s.answer("positive");
		// A positive answer hides the map and enters typeGame 6, and open_level=4 stays in the
		// saved file.
		Assert.Equal(6, Global.typeGame);
		Assert.False(s.map.activeSelf);
		Assert.Contains("open_level=4", File.ReadAllLines(path));
		s.key_escape();
		s.answer("positive");
		// The second confirmation quits after about 3 s: it has not quit at 2.9 s, and it has by
		// 3.1 s.
		s.wait(2.9f);
		Assert.False(Player.quit);
		s.wait(0.2f);
		Assert.True(Player.quit);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void public_calls()
	{
		Scene s = Play.start();
		Highscore h = s.camera.GetComponent<Highscore>();
		// The well-known MD5 digest of "abc", written in uppercase hex.
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", h.Md5Sum("abc"));
		CallActivity java = CallActivity.getInstance();
		h.dialogBoxWithTwoButtons("Title", "Text", "Yes", "No", "", "two");
		// With two buttons the neutral label stays null, and the last argument becomes the
		// dialog's tag.
		Assert.Equal(("two", "Yes", "No", null), (java.tag, java.positive, java.negative, java.neutral));
		h.dialogBoxWithOneButton("Title", "Text", "OK", "", "one");
		Assert.Equal(("one", "OK", null), (java.tag, java.positive, java.negative));
		h.toastLong("long");
		h.toastShort("short");
		Assert.Contains("toast (long): long", Player.events);
		Assert.Contains("toast (short): short", Player.events);
		fade f = s.fade_object.GetComponent<fade>();
		// next_type_game switches to the state held in next_typegame; 0 shows the playing field.
		f.next_typegame = 0;
		f.next_type_game();
		Assert.Equal(0, Global.typeGame);
		Assert.True(s.field.activeSelf);
		Assert.Empty(Player.errors);
	}
}
