using System.Collections;
using UnityEngine;

/// <summary>
/// The controller on the main camera: applies the modes, starts levels, keeps the records, plays
/// sounds and music, and saves. Modes: 0 level play, 1 won, 2 lost, 5 map, 6 exit screen.
/// </summary>
public class mainscript : MonoBehaviour {
	public int typegame = 5;
	// 0 backdrop, 1 game field, 2 map, 3 dialog, 4 fade, 5 the map's hero
	public GameObject[] gmobj;
	public AudioSource sound;
	public AudioSource music;
	public AudioClip[] sounds;
	public AudioClip[] tracks; // track 1 is tracks[0]
	public GameObject bonus_txt;
	public ponydressup[] ponies;
	public int difficulty; // 0 easy, 1 normal, 2 hard

	bool gift;
	Vector3 v3Temp;

	void Awake () {
		sync_prefs (false);
	}

	void Start () {
		set_type_game (100, 100);
	}

	void Update () {
		if (typegame != Global.typeGame) {
			set_type_game (100, 100);
		}
		if (Global.music_onoff && !music.isPlaying) {
			setMusic (1);
		}
		menuvd dialog = gmobj [3].GetComponent<menuvd> ();
		if (gmobj [3].activeSelf) {
			dialog_buttons (dialog);
		} else if (typegame == 5) {
			// the map's buttons open help (3), difficulty (4) and dress-up (5)
			string[] buttons = { "buttonhelp", "buttondifficulty", "buttondressup" };
			for (int i = 0; i < buttons.Length; i++) {
				if (dialog.button_down_menu (buttons [i])) {
					play_sound (4);
					gmobj [3].SetActive (true);
					dialog.set_menu (3 + i, 0, 0, 0);
					if (i == 1) {
						dialog.set_select (14 + difficulty);
					}
				}
			}
		}
	}

	void dialog_buttons (menuvd dialog) {
		bool next = dialog.button_down_menu ("buttonnext");
		bool back = dialog.button_down_menu ("buttonback");
		switch (dialog.type_menu) {
		case 0: // won: the gift first when an item was unlocked
			if (next && gift) {
				gift = false;
				play_sound (4);
				dialog.set_menu (6, 0, 0, 0);
			} else if (next || back) {
				swithfade (5);
			}
			break;
		case 6:
			if (next || back) {
				swithfade (5);
			}
			break;
		case 1: // lost
			if (next) {
				swithfade (0);
			} else if (back) {
				swithfade (5);
			}
			break;
		case 4: // easy, normal, hard
			for (int i = 0; i < 3; i++) {
				if (dialog.button_down_menu (dialog.txt [14 + i].name)) {
					difficulty = i;
					dialog.set_select (14 + i);
					play_sound (5);
				}
			}
			break;
		case 5: // a part's counter cycles it within what is unlocked
			for (int k = 0; k < 4; k++) {
				if (dialog.button_down_menu (dialog.txt [17 + k].name)) {
					Global.upgrade_game [k] = (Global.upgrade_game [k] + 1) % (Global.upgrade_game [k + 4] + 1);
					dialog.set_dressup ();
					foreach (ponydressup pony in ponies) {
						pony.Init ();
					}
					play_sound (5);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Shows only the objects of typegame and starts it. A level or difficulty past the map's (fade
	/// passes 100) keeps the current choice.
	/// </summary>
	public void set_type_game (int level, int ndifficulty) {
		if (level < Global.num_score_level.Length) {
			Global.select_level = level;
		}
		if (ndifficulty < 3) {
			difficulty = ndifficulty;
		}
		Global.typeGame = typegame;
		gmobj [1].SetActive (typegame < 3);
		gmobj [2].SetActive (typegame == 5);
		gmobj [3].SetActive (false);
		bublesshooter2016 shooter = gmobj [1].GetComponent<bublesshooter2016> ();
		menuvd dialog = gmobj [3].GetComponent<menuvd> ();
		int n = Global.select_level;
		switch (typegame) {
		case 0:
			// rows on most levels, a pattern on every fourth; more colours and faster drops when harder
			Global.num_score = 0;
			shooter.init_level (36 + n * 9, Mathf.Min (3 + difficulty + n / 4, shooter.bubbles.Length), n % 3, 12f - difficulty * 3, 10, n * 2, n % 4 == 3 ? n / 4 + 1 : 0);
			break;
		case 1:
			gift = Global.num_star_level [n] == 0 && unlock_item (n);
			int record = Global.num_score > Global.num_score_level [n] ? Global.num_score : 0; // 0: no new record
			Global.num_score_level [n] = Mathf.Max (Global.num_score_level [n], Global.num_score);
			Global.num_star_level [n] = Mathf.Max (Global.num_star_level [n], shooter.gui_num_star);
			Global.open_level = Mathf.Max (Global.open_level, Mathf.Min (n + 2, Global.num_score_level.Length));
			Global.star_send = true;
			save_game ();
			dialog.set_menu (0, shooter.gui_num_star, Global.num_score, record);
			gmobj [3].SetActive (true);
			break;
		case 2:
			gmobj [3].SetActive (true);
			dialog.set_menu (1, 0, 0, 0);
			break;
		}
	}

	// a level's first win unlocks one more item, the level choosing which part comes first
	bool unlock_item (int level) {
		ponydressup pony = gmobj [5].GetComponent<ponydressup> ();
		int[] max = { pony.shvost1.Length / 4 - 1, pony.sgriva.Length / 4 - 1, pony.clypa.Length, 7 };
		for (int k = 0; k < 4; k++) {
			int part = (level + k) % 4;
			if (Global.upgrade_game [part + 4] < max [part]) {
				Global.upgrade_game [part] = ++Global.upgrade_game [part + 4];
				return true;
			}
		}
		return false;
	}

	public void swithfade (int next) {
		// the fade plays for a moment, then hands over to the next mode, as its animation's event does
		gmobj [4].GetComponent<fade> ().next_typegame = next;
		gmobj [4].GetComponent<Animator> ().Play (Animator.StringToHash ("fade"));
		StartCoroutine (fade_end ());
	}

	IEnumerator fade_end () {
		yield return new WaitForSeconds (0.3f);
		gmobj [4].GetComponent<fade> ().next_type_game ();
	}

	public void play_sound (int id) {
		if (Global.sound_onoff && id < sounds.Length) {
			sound.PlayOneShot (sounds [id]);
		}
	}

	public void setMusic (int id) {
		if (id == 0 || !Global.music_onoff) {
			music.Stop ();
			return;
		}
		music.clip = tracks [id - 1];
		music.loop = true;
		music.Play ();
	}

	public void show_bonus_txt (Transform pos, string txt) {
		GameObject t = Instantiate (bonus_txt, vSetGetVector3 (pos.position.x, pos.position.y, -1f), Quaternion.identity);
		t.GetComponent<TMPro.TextMeshPro> ().text = txt;
		Destroy (t, 1f);
	}

	public void save_game () {
		sync_prefs (true);
	}

	// writes the progress and the option flags, or reads them back with the current values as defaults
	void sync_prefs (bool save) {
		Global.open_level = pref ("open_level", Global.open_level, save);
		for (int i = 0; i < Global.num_score_level.Length; i++) {
			Global.num_score_level [i] = pref ("score_level" + i, Global.num_score_level [i], save);
			Global.num_star_level [i] = pref ("star_level" + i, Global.num_star_level [i], save);
		}
		for (int i = 0; i < Global.upgrade_game.Length; i++) {
			Global.upgrade_game [i] = pref ("upgrade" + i, Global.upgrade_game [i], save);
		}
		Global.sound_onoff = pref ("sound", Global.sound_onoff ? 1 : 0, save) == 1;
		Global.music_onoff = pref ("music", Global.music_onoff ? 1 : 0, save) == 1;
		difficulty = pref ("difficulty", difficulty, save);
		Global.score_all_game = 0;
		foreach (int s in Global.num_score_level) {
			Global.score_all_game += s;
		}
		if (save) {
			PlayerPrefs.Save ();
		}
	}

	int pref (string key, int value, bool save) {
		if (save) {
			PlayerPrefs.SetInt (key, value);
			return value;
		}
		return PlayerPrefs.GetInt (key, value);
	}

	Vector3 vSetGetVector3 (float x, float y, float z) {
		v3Temp.x = x;
		v3Temp.y = y;
		v3Temp.z = z;
		return v3Temp;
	}
}
