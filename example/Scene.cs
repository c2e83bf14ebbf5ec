// The host's scene: built in code the way Unity loads one (fields set before Awake and OnEnable), with
// blank placeholder sprites and clips, plus the player's input in world coordinates.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the scene's objects and scripts in code, then gives the host input in world units and a
/// read-back of the field.
/// </summary>
public class Scene
{
	public GameObject camera, backdrop, field, map, dialog, fade_object, hero;
	public mainscript main;
	public bublesshooter2016 shooter;
	public menuvd menu;
	public const int bubble_layer = 8;
	/// <summary>
	/// Holds every parentless object made by obj, so load can activate them once build has set all
	/// fields; until then they are inactive and no script wakes.
	/// </summary>
	List<GameObject> roots = new List<GameObject>();

	// a new scene on a fresh engine, its progress read from prefs_path
	public static Scene load(string prefs_path, int seed = 1)
	{
		// Engine, plugin and Global state are cleared first, so a second load in the same process
		// starts like the first.
		Player.reset();
		AndroidNative.reset();
		reset_global();
		// Seeding before build and the first frame makes any random choice from here on repeat for
		// the same seed and commands.
		UnityEngine.Random.InitState(seed);
		Application.isEditor = false;
		Application.platform = RuntimePlatform.Android;
		Screen.width = 540; Screen.height = 960;
		PlayerPrefs.path = prefs_path;
		PlayerPrefs.reload();
		var s = new Scene();
		s.build();
		// Unity activates the loaded objects once their fields are set
		foreach (GameObject r in s.roots) r.SetActive(r != s.field && r != s.map && r != s.dialog);
		Player.frame();
		return s;
	}

	// Global's statics start from their defaults on every load, as on a fresh start of the game
	static Dictionary<FieldInfo, object> global_defaults;
	static void reset_global()
	{
		FieldInfo[] fields = typeof(Global).GetFields(BindingFlags.Public | BindingFlags.Static);
		// The defaults are captured only once, on the first load, before game code has run; arrays
		// are cloned on capture and on every restore, so play never writes into the saved copy.
		global_defaults ??= fields.ToDictionary(f => f, f => f.GetValue(null) is System.Array a ? a.Clone() : f.GetValue(null));
		foreach (FieldInfo f in fields) f.SetValue(null, global_defaults[f] is System.Array a ? a.Clone() : global_defaults[f]);
	}

	/// <summary>
	/// Without a parent the object starts inactive and joins roots; with one it follows the
	/// parent's activity. The position is local, relative to the parent.
	/// </summary>
	GameObject obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent == null) { g.SetActive(false); roots.Add(g); }
		else g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// is_prefab keeps the object out of the live scene, so it serves only as a source for
	/// Instantiate.
	/// </summary>
	static GameObject prefab(string name) => new GameObject(name) { is_prefab = true };

	static Sprite sprite(string name) => new Sprite { name = name };

	/// <summary>
	/// The sprite takes the object's name unless one is given, which is how the host later reads
	/// colours off sprite names; an alpha below 1 fades it.
	/// </summary>
	static SpriteRenderer look(GameObject g, string sprite_name = null, float alpha = 1)
	{
		var r = g.AddComponent<SpriteRenderer>();
		r.sprite = sprite(sprite_name ?? g.name);
		r.color = new Color(1, 1, 1, alpha);
		return r;
	}

	/// <summary>
	/// Boxes default to triggers, which the stepped physics never collides with, so only boxes made
	/// with trigger false, the field walls here, stop moving bodies.
	/// </summary>
	static BoxCollider2D box(GameObject g, float w, float h, bool trigger = true)
	{
		var b = g.AddComponent<BoxCollider2D>();
		b.size = new Vector2(w, h);
		b.isTrigger = trigger;
		return b;
	}

	static CircleCollider2D circle(GameObject g, float radius, bool trigger = false)
	{
		var c = g.AddComponent<CircleCollider2D>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	GameObject text(string name, GameObject parent, float x, float y, string value = "")
	{
		GameObject g = obj(name, parent, x, y);
		g.AddComponent<TextMeshPro>().text = value;
		return g;
	}

	// one sprite per prefab of blank effects; fading ones vanish by themselves
	static GameObject effect(string name, bool fading)
	{
		GameObject g = prefab(name);
		look(g);
		if (fading) g.AddComponent<fadesprite>();
		return g;
	}

	static Sprite[] sprites(string name, int count) => Enumerable.Range(0, count).Select(i => sprite(name + i)).ToArray();

	void build()
	{
		camera = obj("Main Camera", null, 0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		backdrop = obj("backdrop", null, 0, 0, 5);
		look(backdrop);
		build_field();
		build_map();
		build_dialog();
		fade_object = obj("fade", null);
		fade_object.AddComponent<fade>();
		fade_object.AddComponent<Animator>();
		build_camera_scripts();
	}

	void build_field()
	{
		field = obj("field", null);
		shooter = field.AddComponent<bublesshooter2016>();
		// A mask with only bubble_layer's bit set: 1 << 8 is 256.
		shooter.maskbubble = 1 << bubble_layer;
		shooter.boxcreate = obj("boxcreate", field, 0, 4);
		box(shooter.boxcreate, 5, 2);
		shooter.boxcreate.layer = bubble_layer;
		shooter.bubblestartposition = obj("launcher", field, 0, -4);
		box(shooter.bubblestartposition, 1, 1);
		look(shooter.bubblestartposition);
		look(obj("arrow", shooter.bubblestartposition, 0, 0, -0.1f));
		foreach (float x in new[] { -2.75f, 2.75f }) box(obj("wall", field, x, 0), 0.4f, 12, false);
		shooter.pathPrefab = effect("path", false);

		var material = new PhysicsMaterial2D { name = "bubble", bounciness = 0.4f };
		string[] colours = { "red", "green", "blue", "yellow", "purple" };
		// There is one prefab per colour, in the order of colours, so index 2 is blue; colour()
		// maps a bubble whose name parses as 2 back to blue through its ball's sprite.
		shooter.bubbles = colours.Select(c =>
		{
			GameObject b = prefab("bubble");
			b.tag = "bubble";
			b.layer = bubble_layer;
			circle(b, 0.5f).sharedMaterial = material;
			var body = b.AddComponent<Rigidbody2D>();
			body.gravityScale = 0;
			// The physics step skips kinematic bodies, so a bubble stays put until a script
			// changes this.
			body.isKinematic = true;
			b.AddComponent<bubbles>();
			look(obj("ball", b), c);
			return b;
		}).ToArray();
		shooter.bonusSprite = sprites("bonus", 3);
		shooter.bonusName = new[] { "jump", "bomb", "wildcard" };
		shooter.wave = effect("wave", false);
		shooter.bleek = effect("bleek", false);
		bleek blink = shooter.bleek.AddComponent<bleek>();
		blink.sbleek = sprites("bleek", 3);
		blink.speed = 10;
		shooter.eyes = effect("eyes", false);
		shooter.efrozen = effect("frozen", false);
		shooter.ebubble = effect("fire", false);
		shooter.chance_ebubble = 5;
		shooter.effect = new[] { effect("pop", true), effect("blast", true), effect("smoke", true) };

		GameObject preview = obj("preview", field, 0, 0);
		// Each tuple is a preview slot's x, scale and alpha; the slots step right and down from
		// (1, -4.3) to (2.1, -4.5), shrinking and fading as they go.
		shooter.preview_transform = new[] { (1f, 0.45f, 1f), (1.6f, 0.4f, 0.8f), (2.1f, 0.35f, 0.6f) }.Select((p, i) =>
		{
			GameObject slot = obj("slot" + i, preview, p.Item1, -4.3f - 0.1f * i);
			slot.transform.localScale = new Vector3(p.Item2, p.Item2, 1);
			look(slot, "slot", p.Item3);
			return slot.transform;
		}).ToArray();

		// patterns: a triangle of six and a ring of six around a bonus slot
		float[][] shapes = {
			new[] { -1f, 0, 0, 0, 1, 0, -0.5f, -0.9f, 0.5f, -0.9f, 0, -1.8f },
			new[] { -0.5f, 0, 0.5f, 0, -1, -0.9f, 1, -0.9f, -0.5f, -1.8f, 0.5f, -1.8f },
		};
		shooter.primitivepath = shapes.Select((shape, k) =>
		{
			GameObject p = prefab("pattern" + k);
			box(p, 3.3f, 2);
			// The loop runs one step past the last pair: when i equals shape.Length it adds the
			// bonus slot at (0, -0.9) instead of reading shape[i + 1], so each pattern gets six
			// slots and a bonus.
			for (int i = 0; i <= shape.Length; i += 2)
			{
				GameObject slot = i < shape.Length ? obj("slot", p, shape[i], shape[i + 1]) : obj("bonus", p, 0, -0.9f);
				look(slot);
				circle(slot, 0.5f);
			}
			return p;
		}).ToArray();

		// All four get an Animator, but only index 2, the star bar, gets a sprite.
		shooter.gui_object = new[] { text("bubblecount", field, -2.2f, -4.7f), text("score", field, 2.2f, 4.7f), obj("starbar", field, -1.5f, 4.7f), obj("launcherlook", field, 0, -4.3f) };
		foreach (GameObject g in shooter.gui_object) g.AddComponent<Animator>();
		look(shooter.gui_object[2]);
	}

	void build_map()
	{
		map = obj("map", null);
		maps m = map.AddComponent<maps>();
		m.levels = obj("levels", map);
		// There is one level per entry of Global.num_score_level; x alternates between -1 and 1
		// and each level rises 1.4, so level 1 sits at (-1, -3) and level 2 at (1, -1.6).
		for (int i = 0; i < Global.num_score_level.Length; i++)
		{
			GameObject level = obj("level" + (i + 1), m.levels, i % 2 == 0 ? -1 : 1, -3 + i * 1.4f);
			look(level, "level");
			circle(level, 0.4f, true);
			text("txt", level, 0, 0, (i + 1).ToString());
			GameObject stars = obj("stars", level, 0, -0.4f);
			for (int j = 0; j < 3; j++) look(obj("star", stars, (j - 1) * 0.25f, 0));
		}
		// build_dialog reads hero back for main_ponies and also looks up map, so build_map has to
		// run before build_dialog.
		hero = m.hero = obj("hero", map, 0, 0, -0.5f);
		pony(hero);

		// the map's buttons and options ride on the backdrop, which stays with the camera on the map
		string[] buttons = { "buttonhelp", "buttondifficulty", "buttondressup" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// backdrop sits at z 5, so a local z of -6 puts these buttons at world z -1, behind
			// the dialog at -2 for Raycast, which picks the lowest z.
			GameObject b = obj(buttons[i], backdrop, -2.2f + i * 0.8f, -4.5f, -6);
			b.tag = "button";
			look(b);
			box(b, 0.6f, 0.6f);
		}
		GameObject panel = obj("options", backdrop, 2.3f, -4.5f, -6);
		panel.tag = "button";
		look(panel);
		box(panel, 0.6f, 0.6f);
		panel.AddComponent<Animator>();
		panel.AddComponent<options>();
		string[] names = { "sound", "music", "leader" };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject b = obj(names[i], panel, 0, 0.8f + i * 0.8f);
			b.tag = "button";
			look(b);
			box(b, 0.6f, 0.6f);
			b.AddComponent<optionsbutton>().sp = new[] { sprite(names[i] + "on"), sprite(names[i] + "off") };
		}
	}

	ponydressup pony(GameObject g)
	{
		GameObject[] parts(string name, int count) => Enumerable.Range(0, count).Select(i =>
		{
			GameObject p = obj(name + i, g);
			look(p);
			return p;
		}).ToArray();
		ponydressup d = g.AddComponent<ponydressup>();
		d.hvost = parts("tail", 4);
		d.griva = parts("mane", 4);
		d.clypa = parts("accessory", 3);
		d.telo = parts("body", 2);
		d.shvost1 = sprites("tail", 16);
		d.sgriva = sprites("mane", 16);
		d.layer = 3;
		return d;
	}

	void build_dialog()
	{
		dialog = obj("dialog", null, 0, 0, -2);
		menu = dialog.AddComponent<menuvd>();
		// Raycast leaves out disabled colliders, so this box catches no taps until a script
		// enables it.
		box(dialog, 4, 6).enabled = false;
		menu.layer_txt = 10;
		menu.backfon = obj("backfon", dialog, 0, 0, 0.5f);
		look(menu.backfon);
		GameObject inner = obj("menu", dialog);
		menu.obj = new[] { "victory", "defeat", "difficulty", "dressup", "gift" }.Select(n => obj(n, dialog)).ToArray();
		menu.dialog = new[] { obj("help", dialog) };
		// Slots by index: 0 to 2 are the title and scores, 3 and 4 the victory record texts, 5 to
		// 13 nine help lines, 14 to 16 the difficulty choices, 17 to 20 the dress-up counters, 21
		// the dress-up help and 22 the gift text.
		var txt = new GameObject[23];
		txt[0] = text("title", dialog, 0, 2.5f);
		txt[1] = text("yourscore", dialog, 0, 1.9f);
		txt[2] = text("bestscore", dialog, 0, 1.5f);
		txt[3] = text("newrecord", menu.obj[0], -0.5f, 1.1f);
		txt[4] = text("record", menu.obj[0], 0.8f, 1.1f);
		for (int i = 5; i < 14; i++) txt[i] = text("help" + (i - 4), menu.dialog[0], 0, 1.6f - (i - 5) * 0.4f);
		string[] choices = { "easy", "normal", "hard" };
		for (int i = 0; i < choices.Length; i++)
		{
			txt[14 + i] = text(choices[i], menu.obj[2], 0, 1 - i * 0.8f);
			box(txt[14 + i], 1.5f, 0.5f);
		}
		menu.select = obj("select", menu.obj[2], 0, 0.7f);
		look(menu.select);
		string[] counters = { "tail", "mane", "accessory", "colour" };
		for (int i = 0; i < counters.Length; i++)
		{
			txt[17 + i] = text(counters[i], menu.obj[3], -1.2f + i * 0.8f, -0.5f);
			box(txt[17 + i], 0.6f, 0.5f);
		}
		txt[21] = text("dressuphelp", menu.obj[3], 0, -1.2f);
		txt[22] = text("gifttext", menu.obj[4], 0, 0);
		menu.txt = txt;
		GameObject model = obj("pony", menu.obj[3], 0, 0.8f);
		// Index 0 is the map's hero and index 1 the dress-up model; build_camera_scripts hands
		// this array to mainscript, so it must run after this.
		main_ponies = new[] { hero.GetComponent<ponydressup>(), pony(model) };
		menu.star = new GameObject[3];
		menu.star_shadow = new GameObject[3];
		menu.effect_end_star = new GameObject[3];
		for (int i = 0; i < menu.star.Length; i++)
		{
			menu.star_shadow[i] = obj("shadow" + i, inner, (i - 1) * 0.9f, 0.8f);
			look(menu.star_shadow[i]);
			menu.star[i] = obj("star" + i, inner, (i - 1) * 0.9f, 0.8f, -0.1f);
			look(menu.star[i]);
			menu.effect_end_star[i] = obj("start", menu.star_shadow[i]);
			look(menu.effect_end_star[i], "shine");
		}
		foreach (string n in new[] { "buttonnext", "buttonback" })
		{
			GameObject b = obj(n, dialog, n == "buttonnext" ? 1 : -1, -2.4f, -1);
			look(b);
			box(b, 1.2f, 0.6f);
		}
		map.GetComponent<maps>().menudialog = dialog;
	}

	ponydressup[] main_ponies;

	void build_camera_scripts()
	{
		main = camera.AddComponent<mainscript>();
		main.gmobj = new[] { backdrop, field, map, dialog, fade_object, hero };
		main.sound = camera.AddComponent<AudioSource>();
		main.music = camera.AddComponent<AudioSource>();
		main.sounds = new[] { "bomb", "jump", "stick", "pop", "bonus", "click", "star" }.Select(n => new AudioClip { name = n }).ToArray();
		main.tracks = new[] { new AudioClip { name = "theme" } };
		main.bonus_txt = prefab("bonustext");
		main.bonus_txt.AddComponent<TextMeshPro>();
		var rise = main.bonus_txt.AddComponent<Rigidbody2D>();
		// A negative gravity scale makes the bonus text rise: -0.3 times a gravity of -9.81 gives
		// about 2.94 upward per second squared.
		rise.gravityScale = -0.3f;
		main.ponies = main_ponies;

		Highscore h = camera.AddComponent<Highscore>();
		h.avatar = obj("avatar", null, 0, 0, -3);
		look(h.avatar, "avatar");
		box(h.avatar, 0.8f, 0.8f);
		h.namePlayerAndroid = text("playername", h.avatar, 0.9f, 0.15f);
		h.score = text("playerscore", h.avatar, 0.9f, -0.15f);
		GameObject leader = obj("leaderavatar", map, 1.5f, 4.2f, -1);
		look(leader, "leaderavatar");
		text("txtleader", leader, 0, 0.5f);
		text("txtscore", leader, 0, -0.5f);
		text("txtname", leader, 0, -0.8f);
		h.avatar_leader = new[] { leader };

		CameraFollow follow = camera.AddComponent<CameraFollow>();
		follow.minXAndY = new Vector2(0, 0);
		follow.maxXAndY = new Vector2(0, 8);
	}

	// ---- the player's input, in world coordinates ----

	static Vector3 screen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

	public void tap(float x, float y)
	{
		// A tap is one frame held and one frame released at the same point, so the game sees both
		// a press and a release.
		Input.set_mouse(true, screen(x, y));
		Player.frame();
		Input.set_mouse(false, Input.mousePosition);
		Player.frame();
	}

	// press and hold: the arrow turns and the dotted path is traced while held
	public void aim(float x, float y)
	{
		Input.set_mouse(true, screen(x, y));
		Player.frame();
	}

	public void fire()
	{
		// Releases at the last pressed point, so fire after aim lets go where the aim was.
		Input.set_mouse(false, Input.mousePosition);
		Player.frame();
	}

	public void key_escape()
	{
		Input.set_key(KeyCode.Escape, true);
		Player.frame();
		Input.set_key(KeyCode.Escape, false);
		Player.frame();
	}

	public bool answer(string which)
	{
		// press gives false when no dialog is open or the dialog lacks that button; a frame runs
		// either way.
		bool pressed = com.werplay.androidutilities.CallActivity.getInstance().press(which);
		Player.frame();
		return pressed;
	}

	public void wait(float seconds) { Player.run(seconds); }

	// the bubbles in the field: colour name and world position
	public List<(string colour, Vector3 position)> field_bubbles()
	{
		// Until the field has a direct child named bubblezona, or while the field is inactive, the
		// list is empty.
		Transform zone = field.transform.FindChild("bubblezona");
		var list = new List<(string, Vector3)>();
		if (zone && field.activeInHierarchy)
			foreach (Transform b in zone)
				if (b.gameObject.layer == bubble_layer) list.Add((colour(b.gameObject), b.position));
		return list;
	}

	/// <summary>
	/// A name that parses as an integer is taken as an index into shooter.bubbles, so 1 gives
	/// green; any other name is returned as it stands.
	/// </summary>
	public string colour(GameObject bubble) => int.TryParse(bubble.name, out int i) ? shooter.bubbles[i].transform.FindChild("ball").GetComponent<SpriteRenderer>().sprite.name : bubble.name;

	// the shots: the bubble waiting at the launcher and any in flight (the dotted path's bubble aside)
	public List<GameObject> shots()
	{
		var list = new List<GameObject>();
		// Only direct children of the field are searched, so bubbles under bubblezona never count
		// as shots.
		foreach (Transform t in field.transform)
			if (t.tag == "bubble" && !t.GetComponent<bubbles>().path_bubble) list.Add(t.gameObject);
		return list;
	}
}
