/*
 * Runs a bubble-shooter level. It builds a grid of coloured bubbles inside a box, lowers it one
 * row at a time on a timer, and feeds a queue of preview bubbles to a launcher that the player
 * aims and fires with the mouse. FixedUpdate advances the grid and spawns rows while statusGame is
 * 0. Update handles aiming, firing, the dotted aim path and delayed scoring of popped bubbles.
 * init_bubbles (or init_level) must run before play, because it creates the bubblezona and
 * bubbledestroyzona containers and the row metrics that every other method reads.
 */
using UnityEngine;
using System;

public class bublesshooter2016 : MonoBehaviour
{
	//	STATUS GAME
	public int statusGame;
	// 0 - gameplay
	// 1 - bubbles max on scenes
	// 2 - stop game
	// 3 - disable game

	// MAIN
	public LayerMask maskbubble;
	/// <summary>
	/// Launch point. Its position is the origin for aiming, for path dots, for defeat distance and
	/// for the off-screen cleanup.
	/// </summary>
	public GameObject bubblestartposition;
	public GameObject pathPrefab;
	/// <summary>
	/// Bubble currently loaded or in flight. While its parent is this component's transform it
	/// counts as loaded; once it is reparented or destroyed, the next preview bubble is brought in.
	/// </summary>
	GameObject bubblestart;

	public GameObject[] bubbles; // one a colour
	public GameObject boxcreate;
	/// <summary>
	/// Indexed in step with bonusName, so bonusName needs at least as many entries as bonusSprite.
	/// </summary>
	public Sprite[] bonusSprite; // bonus chance
	public string[] bonusName; // bonus chance

	/// <summary>
	/// Count of grid slots filled so far. bubblecreate keeps adding bubbles until this reaches
	/// bubblesScenaMax.
	/// </summary>
	int bubblesNum;
	int bubblesNumLine;
	/// <summary>
	/// Seconds accumulated toward the next one-row drop. It is compared against time_linemovie.
	/// </summary>
	float time_realmoveline;
	Vector3 createposition;
	/// <summary>
	/// Bubble diameter in world units: the prefab collider radius times bubblesScale times 2. It is
	/// the grid step both across and down.
	/// </summary>
	float bubbleRadius2X;

	public GameObject wave;
	public GameObject bleek;
	public GameObject eyes;

	public GameObject efrozen; // effect cold eyes bubble
	public GameObject ebubble; // effect flame eyes bubble
	public int chance_efrozen;
	public int chance_ebubble;
	public GameObject[] effect;

	GameObject wave_all;
	GameObject arrow_bubble;
	/// <summary>
	/// Resting position the bubble zone settles at after each drop. It is one diameter lower per
	/// completed drop.
	/// </summary>
	Vector3 bubblestposition;
	/// <summary>
	/// Pointer x at the last aim-path rebuild. Setting it to float.MaxValue forces a rebuild on the
	/// next held frame.
	/// </summary>
	float path_px_creat;
	GameObject path_bubble;
	GameObject path_allbubble;
	GameObject bubblezona;
	GameObject bubbledestroyzona;
	float aspectscreen;

	//	JUMPING
	GameObject jumping;

	// PREVIEW BUBBLES
	public Transform[] preview_transform;
	GameObject preview_bubbles;
	public float preview_speed = 1.0f;

	// TEMP
	Vector3 tempVector3;
	Vector2 tempVector2;
	Color tempColor;
	Quaternion qTemp;

	// MINI OPTIMIZATION
	bool quitgame;

	// WALL bubbles
	public bool ratioscreenwall = true;
	public bool showPatch = true;

	// BONUS
	float bonus_timedestroy;
	Transform bonus_trpos;

	//=====================
	[Range (0, 2)]
	public int check_numbubble = 1;
	public float speedbubble = 400f;
	public int bubblesMax = 200;
	public int bubblesScenaMax = 40;
	public float bubblesScale = 0.5f;
	public int difficultyGame = 4;
	public int bonus_chance = 10;
	public float time_linemovie = 10f;
	public GameObject[] gui_object;
	int gui_txt_numbubble;
	int gui_line_star;
	public int gui_num_star;

	//	
	public GameObject[] primitivepath;
	public int type_create;
	GameObject zona_primitive;
	float primitive_position;
	
	/// <summary>
	/// Level setup: statusGame is held at 3 during init_bubbles so Update and FixedUpdate do
	/// nothing while the containers are rebuilt, and only then returns to 0. type_create is
	/// assigned after init_bubbles, so that call still sees the previous value.
	/// </summary>
	public void init_level (int maxbubble, int dGame, int cnumbubble, float tline, int cbonus, int cfrozen, int tcreat)
	{
		check_numbubble = cnumbubble;
		difficultyGame = dGame;
		bubblesMax = maxbubble;
		time_linemovie = tline;
		bonus_chance = cbonus;
		chance_efrozen = cfrozen;
		bubblesScenaMax = 40;
		statusGame = 3;
		init_bubbles ();
		statusGame = 0;
		type_create = tcreat;
	}
	
	void OnDisable ()
	{
		statusGame = 3;
		destroy_all ();
	}

	void Start ()
	{
		init_game ();
	}
	
	void Update ()
	{
		//function turns a bubble in the map is where it touches the bubble fired player
		if (statusGame == 0) {
			bubble_controlplayer ();
		}
		show_bonus_destroy ();
	}
	
	void FixedUpdate ()
	{
		if (statusGame == 0) {
			bubblelinemove ();
			bubblecreate ();
			bubble_path_creat();
		}
	}

	void init_game ()
	{
		// Horizontal stretch factor that grows linearly with the camera aspect. It is applied only
		// to the x size of the box and the launcher collider.
		aspectscreen = (((Camera.main.aspect - 0.5612648f) * 1.7707f) + 1);

			if (ratioscreenwall) { // bubbles wall change ratio_screen wall
			boxcreate.transform.localScale = SetAspectScreenObjectX (boxcreate.transform.localScale);
			bubblestartposition.GetComponent<BoxCollider2D> ().size = SetAspectScreenObjectX (bubblestartposition.GetComponent<BoxCollider2D> ().size);
		}
	}

	void destroy_all ()
	{
		// delete bubles all
		if (bubblezona) {
			Destroy (bubblezona);
		}
		if (bubbledestroyzona) {
			Destroy (bubbledestroyzona);
		}
		if (preview_bubbles) {
			Destroy (preview_bubbles);
		}
	}
	
	public void init_bubbles ()
	{
		// Clears containers from any earlier run before counters are reset, so re-initialising
		// does not leave old bubbles behind.
		destroy_all ();		
		bubblesNum = 0;
		bubblesNumLine = 0;
		
		bubblezona = creatobject ("bubblezona");
		bubbledestroyzona = creatobject ("bubbledestroyzona");
		
		// first bubble position (the box's lower left corner)
		createposition.x = boxcreate.transform.position.x - boxcreate.GetComponent<BoxCollider2D> ().size.x * 0.5f * boxcreate.transform.localScale.x;
		createposition.y = boxcreate.transform.position.y - boxcreate.GetComponent<BoxCollider2D> ().size.y * 0.5f * boxcreate.transform.localScale.y;
		createposition.z = boxcreate.transform.position.z;
		
		// one border bubble
		if (bubbles.Length > 0) {
			// Example: a prefab radius of 0.5 with bubblesScale 0.5 gives a diameter of 0.5.
			bubbleRadius2X = bubbles [0].GetComponent<CircleCollider2D> ().radius * bubblesScale * 2;
		}
		
		//количество бабле по линии
		bubblesNumLine = (int)(boxcreate.GetComponent<BoxCollider2D> ().size.x * boxcreate.transform.localScale.x / bubbleRadius2X) - 1;
		
		arrow_bubble = bubblestartposition.transform.FindChild ("arrow").gameObject;
		pathPrefab.transform.localScale = vSetGetVector3 (bubblesScale, bubblesScale, bubblesScale);
		bubblestartposition.transform.localScale = pathPrefab.transform.localScale;
		
		bubblestposition = bubblezona.transform.position;
		// Integer division rounds the on-screen cap down to whole rows. With 9 per row, 40 becomes
		// 36.
		bubblesScenaMax = bubblesScenaMax / bubblesNumLine * bubblesNumLine;

		// primitive path
		float _distancepath = primitivepath [0].GetComponent<BoxCollider2D> ().size.x * bubblesScale;
		primitive_position = bubblestposition.y + _distancepath;
		for (int p = 0; p < primitivepath.Length; p++) {
			primitivepath [p].transform.localScale = vSetGetVector3 (bubblesScale, bubblesScale, bubblesScale);
			primitivepath [p].GetComponent<BoxCollider2D> ().enabled = false;
			foreach (Transform tr_prim in primitivepath[p].transform) {
				tr_prim.GetComponent<SpriteRenderer> ().enabled = false;
				tr_prim.GetComponent<CircleCollider2D> ().enabled = false;
			}
		}

		bleek.transform.localScale = pathPrefab.transform.localScale;
		
		// preview bubbles
		if (preview_transform [ 0 ]) {
			preview_transform [ 0 ].parent.gameObject.SetActive (false);
			
			preview_bubbles = creatobject ("preview");
			for (int i = 0; i < preview_transform.Length; i++) {
				GameObject gtemp_bubble_preview = create_startbubble (false);
				set_previewbubble (gtemp_bubble_preview, i);
				
				preview_transform [ i ].GetComponent<SpriteRenderer> ().enabled = false;
				gtemp_bubble_preview.transform.parent = preview_bubbles.transform;
			}
		}
		
		//minimum number of bubbles
		bubblesMax = bubblesNumLine * (bubblesMax / bubblesNumLine);
		if (bubblesMax < bubblesScenaMax) {
			bubblesMax = bubblesScenaMax + bubblesNumLine;
		}
		
		// gui
		gui_txt_numbubble = bubblesMax;
		gui_set_txt (0, gui_txt_numbubble.ToString ());
		gui_set_txt (1, Global.num_score.ToString ());
		gui_set_line_star (false);
	}

	public float get_radiusbubble ()
	{
		return bubbleRadius2X;
	}

	/// <summary>
	/// Moves the star bar one step on each big pop (init true) or resets it (init false). Each step
	/// is 34.5 / (bubblesMax / 20) with integer division. With bubblesMax 198 the step is 34.5 / 9
	/// ≈ 3.83, so three steps give 11.5. That is above 34.5 × 0.33 = 11.385, so the count becomes 2
	/// stars. Once the bar reaches the 34.5 cap, none of the branches matches and gui_num_star
	/// keeps its previous value.
	/// </summary>
	void gui_set_line_star (bool init)
	{
		if (init) {
			gui_line_star++;
		} else {
			gui_num_star = 0;
			gui_line_star = 0;
		}
		float max_line_star = 34.5f;
		float set_line_star = max_line_star / (bubblesMax / 20) * gui_line_star;
		if (set_line_star > max_line_star) {
			set_line_star = max_line_star;
		}
		if (set_line_star < max_line_star * 0.33) {
			gui_num_star = 1;
		} else if (set_line_star < max_line_star * 0.66) {
			gui_num_star = 2;
		} else if (set_line_star < max_line_star) {
			gui_num_star = 3;
		}
		gui_object [2].transform.localScale = vSetGetVector3 (set_line_star, 1f, 1f);
	}

	/// <summary>
	/// gui_object slots used by the code: 0 is the remaining-bubble text, 1 is the score text, 2 is
	/// the star bar, 3 is animated on each shot. Text slots need both a TextMeshPro and an Animator
	/// with a "scale" state.
	/// </summary>
	public void gui_set_txt (int id, string txt)
	{
		gui_object [id].GetComponent<TMPro.TextMeshPro> ().text = txt;
		gui_object [id].GetComponent<Animator> ().Play (Animator.StringToHash ("scale"));
	}
	
	public void gui_add_bubble ()
	{
		gui_txt_numbubble++;
		gui_set_txt (0, gui_txt_numbubble.ToString ());
	}
	
	public void gui_sub_bubble ()
	{
		gui_txt_numbubble--;
		gui_set_txt (0, gui_txt_numbubble.ToString ());
	}
	
	/// <summary>
	/// Ends play when a grid bubble comes within three diameters vertically of the launcher. With a
	/// diameter of 0.5, that is a gap under 1.5 units. The statusGame == 0 check makes the switch
	/// to state 2 happen only once.
	/// </summary>
	public void bubble_check_defeat (Transform bubble)
	{
		float dist_defeat = Mathf.Abs (bubblestartposition.transform.position.y - bubble.position.y);
		if (dist_defeat < bubbleRadius2X * 3 && statusGame == 0) {
			statusGame = 2;
			Camera.main.GetComponent<mainscript> ().typegame = 2;
		}
	}

	Vector3 SetAspectScreenObjectX (Vector3 v3)
	{
		return vSetGetVector3 (v3.x * aspectscreen, v3.y, v3.z);
	}
	
	//создания объектов
	GameObject creatobject (string name)
	{
		GameObject gobject = new GameObject ();
		gobject.name = name;
		gobject.transform.parent = transform;
		return gobject;
	}
	
	bool bubble_maxcreat ()
	{
		// True when one more full row would exceed the budget. Example: with 9 per row and a
		// budget of 198, it is true once bubblesNum passes 189.
		if (bubblesNum + bubblesNumLine > bubblesMax) {
			return true;
		}
		return false;
	}
	
	void set_previewbubble (GameObject set, int id_preview)
	{
		set.transform.position = preview_transform [id_preview].position;
		set.transform.localScale = preview_transform [id_preview].localScale;
		// Only alpha is taken from the slot. The bubble keeps its own colour tint.
		Color tempC = set.transform.FindChild ("ball").GetComponent<SpriteRenderer> ().color;
		set.transform.FindChild ("ball").GetComponent<SpriteRenderer> ().color = new Color (tempC.r, tempC.g, tempC.b, preview_transform [id_preview].GetComponent<SpriteRenderer> ().color.a);
	}
	
	public Transform getbubbles_destroyzona ()
	{
		return bubbledestroyzona.transform;
	}
	
	// OPTIMIZATION
	void OnApplicationQuit ()
	{
		quitgame = true;
	}

	public void createeffect(Transform pos, int id_effect, float time_destroy){
		if (quitgame) {
			return;
		}
		// The effect instance is scheduled for destruction after time_destroy seconds. The quit
		// flag stops new instances from being spawned while the application shuts down.
		Destroy(Instantiate(effect[id_effect], pos.position, Quaternion.identity), time_destroy);
	}

	/// <summary>
	/// Spawns a grid-style bubble under bubblezona, kinematic and without gravity, and names it by
	/// its colour index. When path is false, it also rolls cosmetic eyes (1 in 3) and the frozen or
	/// fire effects, each against a percentage chance.
	/// </summary>
	GameObject create_onebubble (int id_bubble, Vector3 pos, bool path)
	{
		GameObject temp = Instantiate (bubbles [id_bubble], pos, Quaternion.identity);
		temp.name = id_bubble.ToString ();
		temp.GetComponent<bubbles> ().set_bubbleshoter2016 (this);
		temp.GetComponent<bubbles> ().set_mask (maskbubble);
		temp.GetComponent<Rigidbody2D> ().gravityScale = 0f;
		temp.GetComponent<Rigidbody2D> ().isKinematic = true;
		temp.transform.parent = bubblezona.transform;
		
		// SET SIZE & SKINS
		temp.transform.localScale = vSetGetVector3 (bubblesScale, bubblesScale, bubblesScale);
		
		if (!path) {
			// YES EYES
			if (UnityEngine.Random.Range (0, 3) == 0) {
				GameObject teye = Instantiate (eyes, temp.transform.position, Quaternion.identity);
				teye.transform.parent = temp.transform;
			}
			// efect
			if (UnityEngine.Random.Range (0, 100) < chance_efrozen) {
				GameObject tfrozen = Instantiate (efrozen, vSetGetVector3 (temp.transform.position.x, temp.transform.position.y, -0.01f), Quaternion.identity);
				tfrozen.name = "efrozen";
				tfrozen.transform.parent = temp.transform;
				temp.GetComponent<bubbles> ().efrozen = 1;
			}
			// efect fire
			if (UnityEngine.Random.Range (0, 100) < chance_ebubble) {
				GameObject tfire = Instantiate (ebubble, vSetGetVector3 (temp.transform.position.x, temp.transform.position.y, -0.01f), Quaternion.identity);
				tfire.name = "ebubble";
				tfire.transform.parent = temp.transform;
				temp.GetComponent<bubbles> ().ebubble = 1;
			}
		}
		
		return temp;
	}
	
	GameObject create_startbubble (bool path)
	{
		// Passing true here suppresses eyes and effects for every launcher bubble, whatever path
		// says. The path argument is used only for the bonus roll further down.
		GameObject temp = create_onebubble (UnityEngine.Random.Range (0, difficultyGame), bubblestartposition.transform.position, true);
		temp.GetComponent<Rigidbody2D> ().mass = 0.9f;
		temp.GetComponent<Rigidbody2D> ().isKinematic = false;
		
		// physic bubble
		temp.GetComponent<CircleCollider2D> ().radius = temp.GetComponent<CircleCollider2D> ().radius * 0.85f;
		temp.transform.parent = transform;
		
		// check bubbles max create
		if (bubble_maxcreat () && bubblezona.GetComponentsInChildren<Transform> ().Length < 2 && statusGame == 0) {
			statusGame = 1;
			Camera.main.GetComponent<mainscript> ().typegame = 1;
		}
		
		if (!path) {
			// A queued bubble has no collider until it is fired.
			temp.GetComponent<CircleCollider2D> ().enabled = false;
			// BONUS CHANCE
			if ((UnityEngine.Random.Range (0, 100) < bonus_chance) && bonusSprite.Length > 0) {
				int bonus = UnityEngine.Random.Range (0, bonusSprite.Length);
				Transform tempS = temp.transform.FindChild ("ball");
				tempS.GetComponent<SpriteRenderer> ().sprite = bonusSprite [bonus];
				tempS.GetComponent<SpriteRenderer> ().color = Color.white;
				// A bonus bubble is identified later only by this name: bonusName[0] bounces, and
				// bonusName[2] spins.
				temp.name = bonusName [bonus];
			}
		}
		
		return temp;
	}
	
	/// <summary>
	/// Lowers the grid one diameter each time the timer reaches time_linemovie. It moves at 1
	/// unit/s once the resting y is below zero and at 5 units/s otherwise. On arrival it snaps
	/// exactly onto the target, and if below zero it raises the cap by one row so bubblecreate
	/// fills in the new top line.
	/// </summary>
	void bubblelinemove ()
	{
		//timer
		time_realmoveline += Time.deltaTime;
		
		if (time_realmoveline >= time_linemovie) {
			
			Vector3 next_line = vSetGetVector3 (bubblestposition.x, bubblestposition.y - bubbleRadius2X, bubblezona.transform.position.z);
			
			//moving boucing
			if (bubblestposition.y < 0) {
				bubblezona.transform.position = Vector3.MoveTowards (bubblezona.transform.position, next_line, 1f * Time.deltaTime);
			} else {
				bubblezona.transform.position = Vector3.MoveTowards (bubblezona.transform.position, next_line, 5f * Time.deltaTime);
			}
			
			if (Vector2.Distance (bubblezona.transform.position, next_line) < 0.01f) {
				
				time_realmoveline = 0;
				
				// bubble_check_defeat
				bubbles_distance_check ();
				
				bubblestposition = bubblezona.transform.position = next_line;
				
				if (bubblestposition.y < 0) {
					bubblesScenaMax += bubblesNumLine;
				}
				
				// The grid has moved, so the aim path is rebuilt against the new layout.
				bubble_destroypath ();
			}
		}
	}

	/// <summary>
	/// Fills slots from bubblesNum up to bubblesScenaMax, row by row downward from createposition.
	/// Each row picks a random x offset of 0.5, 1 or 1.5 diameters, which staggers the rows. With 9
	/// per row, slot p = 10 lands in row 1, column 1. ypos restarts at 0 on each call, so later
	/// calls place their rows from the top again.
	/// </summary>
	void bubblestandart_creat ()
	{
		int ypos = 0;
		int rand_xpos = UnityEngine.Random.Range (0, 3);
		for (int p = bubblesNum; p < bubblesScenaMax; p++) {
			int xpos = p % bubblesNumLine;
			switch (rand_xpos) {
			default:
				tempVector3.x = createposition.x + (xpos * bubbleRadius2X) + (bubbleRadius2X * 0.5f);
				break;
			case 1:
				tempVector3.x = createposition.x + (xpos * bubbleRadius2X) + (bubbleRadius2X);
				break;
			case 2:
				tempVector3.x = createposition.x + (xpos * bubbleRadius2X) + (bubbleRadius2X * 1.5f);
				break;
			}
			tempVector3.y = createposition.y - (ypos * bubbleRadius2X) - (bubbleRadius2X * 0.5f);
			tempVector3.z = createposition.z;
			create_onebubble (UnityEngine.Random.Range (0, difficultyGame), tempVector3, false);
			bubblesNum++;
			
			if (xpos == bubblesNumLine - 1) {
				rand_xpos = UnityEngine.Random.Range (0, 3);
				ypos++;
			}
		}
	}

	void bubble_starprimitive(){
		float _distancepath = primitivepath [0].GetComponent<BoxCollider2D> ().size.x * bubblesScale;
		// Skips spawning until the zone has moved at least 0.659 pattern widths since the last
		// batch.
		if (Mathf.Abs (primitive_position - bubblestposition.y) < _distancepath * 0.659) {
			return;
		}
		primitive_position = bubblestposition.y;
		zona_primitive = creatobject ("zonaprimitive");
		if (zona_primitive) {
			Destroy (zona_primitive);
		}
		// One pattern covers about three columns. For example, 9 per row gives 3 patterns, laid
		// side by side one pattern width apart.
		int count = Mathf.CeilToInt (bubblesNumLine / 3.0f);
		float pos_step = _distancepath * 0.5f;
		
		float _scrpos_border = createposition.x + boxcreate.GetComponent<BoxCollider2D>().size.x * boxcreate.transform.localScale.x;
		for (int px = 0; px < count; px++) {
			// type_create is 1-based here. A value past the prefab list picks a random pattern
			// each time.
			int _type_create = type_create - 1;
			if (_type_create >= primitivepath.Length) {
				_type_create = UnityEngine.Random.Range(0, primitivepath.Length);
			}
			GameObject temp = Instantiate (primitivepath [_type_create], vSetGetVector3 ((createposition.x - 0.1f + pos_step) + _distancepath * px, createposition.y + pos_step, createposition.z), Quaternion.identity);
			
			temp.transform.parent = zona_primitive.transform;
			foreach (Transform slot in temp.transform) {
				if (slot.name == "bonus") {
					continue;
				}
				// Slots whose bubble would cross the box's right edge stay empty, but they still
				// add to bubblesNum just below.
				if (slot.position.x + bubbleRadius2X < _scrpos_border) {
					create_onebubble(UnityEngine.Random.Range (0, difficultyGame), slot.position, false);
				}
				bubblesNum++;
				primitive_position = bubblestposition.y;
			}
		}
	}
	
	void bubblecreate ()
	{
		// Nothing is spawned without a valid row width or colour count, or when the screen cap is
		// already met.
		if (bubblesNumLine < 1 || difficultyGame < 1 || bubblesNum >= bubblesScenaMax) {
			return;
		}
		
		//max bubbles
		if (bubble_maxcreat ())
			return;
		
		int last_number = bubblesNum;
		
		if (type_create < 1) {
			bubblestandart_creat();
		}else {
			bubble_starprimitive();
		}
		
		// On the first fill, the zone is lifted by one diameter per row (e.g. 0.5 × 4 = 2), the
		// drop timer is primed, and each new bubble gets a bleek effect, so the grid slides into
		// view straight away.
		if (last_number == 0) {
			time_realmoveline = time_linemovie;
			bubblezona.transform.position = vSetGetVector3 (0, bubbleRadius2X * (bubblesScenaMax / bubblesNumLine), 0);
			foreach (Transform tBubbles in bubblezona.transform) {
				GameObject thisbleek = Instantiate (bleek, tBubbles.position, tBubbles.rotation);
				thisbleek.transform.parent = tBubbles;
			}
		}
	}
	
	/// <summary>
	/// Compares only bubbles carrying the first prefab's tag. The result is false on both paths;
	/// the useful effect is the timer reset, which happens only when every such bubble is at least
	/// ten diameters from the launcher.
	/// </summary>
	bool bubbles_distance_check ()
	{
		float distance_global_reach = bubbleRadius2X * 10;
		
		foreach (Transform tBubbles in bubblezona.transform) {
			if (tBubbles.tag == bubbles [0].tag) {
				if (Vector2.Distance (tBubbles.position, bubblestartposition.transform.position) < distance_global_reach) {
					return false;
				}
			}
		}
		
		time_realmoveline = time_linemovie;
		return false;
	}

	/// <summary>
	/// Scores a pop 0.3 s after check_animatebubble marked it. The count includes the destroy
	/// zone's own transform, so a value over 1 means something was popped. Above 30 (27 for
	/// primitive layouts) it plays the "excellent" cue and advances the star bar; otherwise it
	/// shows the points. Example: a count of 12 adds 60 to the score.
	/// </summary>
	void show_bonus_destroy ()
	{
		// bonus equal destroy
		if (bonus_timedestroy > 0 && bonus_timedestroy < Time.realtimeSinceStartup && bonus_trpos) {
			int num_desbubl = bubbledestroyzona.GetComponentsInChildren<Transform> ().Length;
			int max_desbubl = 30;
			if (type_create > 0) {
				max_desbubl = 27;
			}
			if (num_desbubl > 1) {
				if (num_desbubl > max_desbubl) {
					Camera.main.GetComponent<mainscript> ().play_sound (4);//bonus
					Camera.main.GetComponent<mainscript> ().show_bonus_txt (bonus_trpos, Global.str_excellent [Global.Select_Language]);
					gui_set_line_star (true);
				} else {
					Camera.main.GetComponent<mainscript> ().play_sound (3);//after_line_destroy
					Camera.main.GetComponent<mainscript> ().show_bonus_txt (bonus_trpos, string.Format ("{0}", num_desbubl * 5));
				}
				Global.num_score = Global.num_score + (num_desbubl * 5);
				gui_set_txt (1, Global.num_score.ToString ());
			}
			bonus_timedestroy = 0;
			bubbles_distance_check ();
		}
	}
	
	/// <summary>
	/// Pops every grid bubble within Radius of the hit point, spawns a wave there, and records the
	/// position and time for the delayed scoring in show_bonus_destroy.
	/// </summary>
	public void check_animatebubble (Transform bubble, float Radius)
	{
		float timewave = 2f;
		GameObject tempwave = Instantiate (wave, vSetGetVector3 (bubble.position.x, bubble.position.y, wave.transform.position.z), wave.transform.rotation);
		Destroy (tempwave, timewave);
		
		if (!wave_all) {
			wave_all = creatobject ("waveall");
		}
		
		tempwave.transform.parent = wave_all.transform;
		bonus_trpos = bubble.transform;
		bonus_timedestroy = Time.realtimeSinceStartup + 0.3f;
		
		foreach (Transform tBubbles in bubblezona.transform) {
			if (Vector2.Distance (bubble.position, tBubbles.position) < Radius) {
				GameObject thisbleek = Instantiate (bleek, tBubbles.position, tBubbles.rotation);
				thisbleek.transform.parent = tBubbles;
				tBubbles.GetComponent<bubbles> ().destroy_bubble ();
			}
		}
	}
	
	/// <summary>
	/// Aim direction from the launcher toward the pointer. y is clamped after normalizing, so the
	/// shot never points lower than y 0.5, and the vector can end up slightly longer than 1.
	/// </summary>
	Vector2 GetLookPositionBubble ()
	{
		if (!bubblestart) {
			return new Vector2 (1, 0);
		}
		Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition) - bubblestartposition.transform.position;
		v = v.normalized;
		v.y = Mathf.Clamp (v.y, 0.5f, 1f);
		return v;
	}

	/// <summary>
	/// Eases one preview bubble toward a target slot, moving position at preview_speed and scale
	/// and alpha at a fifth of that rate.
	/// </summary>
	void bubble_move_preview (Transform from, Transform to)
	{
		from.position = Vector3.MoveTowards (from.position, to.position, preview_speed * Time.deltaTime);
		from.localScale = Vector3.MoveTowards (from.localScale, to.localScale, (preview_speed * 0.2f) * Time.deltaTime);
		Color tempC = from.FindChild ("ball").GetComponent<SpriteRenderer> ().color;
		float temp_alpha = tempC.a;
		float newalpha = to.GetComponent<SpriteRenderer> ().color.a;
		temp_alpha = Mathf.MoveTowards (temp_alpha, newalpha, (preview_speed * 0.2f) * Time.deltaTime);
		from.FindChild ("ball").GetComponent<SpriteRenderer> ().color = vSetColor (tempC.r, tempC.g, tempC.b, temp_alpha);
	}

	/// <summary>
	/// Advances the queue while nothing is loaded. The first tagged child heads to the launcher and
	/// each later one moves to the slot ahead of it. index 0 of the child array is the preview
	/// container itself, so index 1 is the front bubble.
	/// </summary>
	void bubble_animate_preview ()
	{
		if (bubblestart && bubblestart.transform.parent == transform) {
			return;
		}
		if (!preview_bubbles) {
			bubblestart = create_startbubble (false);
			return;
		}
		
		Transform[] child_ptransform = preview_bubbles.GetComponentsInChildren<Transform> ();
		int temp_id = 0;
		for (int child = 0; child < child_ptransform.Length; child++) {
			if (child_ptransform [child].tag == this.bubbles [0].tag) {
				if (temp_id == 0) {
					bubble_move_preview (child_ptransform [child], bubblestartposition.transform);
				} else {
					bubble_move_preview (child_ptransform [child], preview_transform [temp_id - 1]);
				}
				temp_id++;
			}
		}
		// The front bubble is promoted only when it sits exactly on the launcher. Clamping to
		// [0,1] does not change the zero test.
		if (Mathf.Clamp (Vector2.Distance (child_ptransform [1].position, bubblestartposition.transform.position), 0f, 1f) == 0) {
			bubblestart = child_ptransform [1].gameObject;
			bubblestart.transform.parent = transform;
			bubblestart.transform.position = bubblestartposition.transform.position;
			bubblestart.transform.localScale = bubblestartposition.transform.localScale;
			if (bubblestart.name == bonusName [0]) {
				jumping = bubblestart;
				// sharedMaterial is the physics material shared by every collider using it, so
				// this bounciness applies to all of them until the next load sets it again.
				bubblestart.GetComponent<CircleCollider2D> ().sharedMaterial.bounciness = 1f;
			} else {
				bubblestart.GetComponent<CircleCollider2D> ().sharedMaterial.bounciness = 0.4f;
			}
			arrow_bubble.SetActive (true);
			// Refills the queue at the last slot to keep the preview count constant.
			GameObject gtemp_bubble_preview = create_startbubble (false);
			set_previewbubble (gtemp_bubble_preview, preview_transform.Length - 1);
			gtemp_bubble_preview.transform.parent = preview_bubbles.transform;
		}
	}
	
	void bubble_destroypath ()
	{
		if (path_allbubble) {
			Destroy (path_allbubble);
		}
		if (path_bubble) {
			Destroy (path_bubble);
		}
		// Forces the next held-mouse frame to rebuild the aim path.
		path_px_creat = float.MaxValue;
	}
	
	/// <summary>
	/// Destroys a bubble that ends up farther from the launcher than the box centre is.
	/// </summary>
	void bubble_destroy_invisible (GameObject bubble)
	{
		if (!bubble) {
			return;
		}
		float dist_bubble = Vector2.Distance (bubble.transform.position, bubblestartposition.transform.position);
		float dist_box = Vector2.Distance (boxcreate.transform.position, bubblestartposition.transform.position);
		
		if (dist_bubble > dist_box) {
			Destroy (bubble);
		}
	}
	
	/// <summary>
	/// Drops a path dot where the invisible test bubble currently is, skipping points within 0.8 of
	/// the launcher. The dot group stays hidden until the test bubble rises past the box and is
	/// destroyed; then the whole dotted line is shown at once.
	/// </summary>
	void bubble_path_creat ()
	{
		if (!showPatch) {
			return;
		}

		if (Input.GetMouseButton (0)) {
			if (path_allbubble) {
				if (path_bubble) {
					if (path_bubble.transform.position.y < boxcreate.transform.position.y) {
						if (Vector2.Distance (path_bubble.transform.position, bubblestartposition.transform.position) > 0.8f) {
							GameObject temp_GOpath = Instantiate (pathPrefab, path_bubble.transform.position, Quaternion.identity);
							temp_GOpath.transform.parent = path_allbubble.transform;
						}
					} else {
						Destroy (path_bubble);
					}
				} else {
					path_allbubble.SetActive (true);
				}
			}
		}
	}
	
	void bubble_controlplayer ()
	{

		if (wave_all) {
			foreach (Transform wavepos in wave_all.transform) {
				// Waves drift toward a point two diameters above the box and are removed once
				// within one diameter of its centre.
				wavepos.position = Vector3.MoveTowards (wavepos.position, vSetGetVector3 (bubblestartposition.transform.position.x, boxcreate.transform.position.y + bubbleRadius2X * 2, wavepos.transform.position.z), 4f * Time.deltaTime);
				if (Vector2.Distance (wavepos.transform.position, boxcreate.transform.position) < bubbleRadius2X) {
					Destroy (wavepos.gameObject);
				}
			}
		}

		bubble_destroy_invisible (bubblestart);
		bubble_destroy_invisible (jumping);

		// A bouncing bonus bubble blocks reloading while it exists.
		if (!jumping) {
			if ((bubblestart && bubblestart.transform.parent != transform) || !bubblestart) {
				bubble_destroypath ();
				bubble_animate_preview ();
			}
		}

		if (bubblestart && bubblestart.name == bonusName [2]) {
			bubblestart.transform.Rotate (Vector3.back * 180f * Time.deltaTime);
		}

		if (Input.GetMouseButtonUp (0)) {
			bubble_destroypath ();
			
			// A zero-direction ray tests only what is under the pointer, so releasing over a
			// "button" object does not fire.
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
			if (hit && hit.transform && hit.transform.tag == "button") {
				return;
			}
			
			if (bubblestart) {
				// Fires only a bubble resting exactly on the launcher, enabling its collider and
				// pushing it along the aim direction.
				if (bubblestart.transform.position == bubblestartposition.transform.position) {
					bubblestart.GetComponent<CircleCollider2D> ().enabled = true;
					bubblestart.GetComponent<Rigidbody2D> ().AddForce (GetLookPositionBubble () * speedbubble);
					arrow_bubble.SetActive (false);
					gui_object [3].GetComponent<Animator> ().Play (Animator.StringToHash ("Ckach"));
				}
			}
		} else if (Input.GetMouseButton (0)) {
			//drawing sign to guide the direction
			if (bubblestart) {
				arrow_bubble.transform.rotation = Quaternion.LookRotation(GetLookPositionBubble (), Vector3.back);
				// Keeps only the z and w parts of the rotation so the arrow turns in the screen
				// plane.
				arrow_bubble.transform.rotation = vSetGetQuaternion (0, 0, arrow_bubble.transform.rotation.z, arrow_bubble.transform.rotation.w);
			}
			
			if (!showPatch) {
				return;
			}
			
			if (!jumping || (jumping && jumping.transform.position == bubblestartposition.transform.position)) {
				if (bubblestart && bubblestart.transform.parent == transform && bubblestart.transform.position == bubblestartposition.transform.position) {
					// The test flight is relaunched only when the pointer x changes. Its collider
					// is disabled, its sprite hidden, and its force tripled so the preview
					// trajectory is traced quickly.
					if (path_px_creat != Camera.main.ScreenToWorldPoint (Input.mousePosition).x) {
						bubble_destroypath ();
						bubblestart.GetComponent<CircleCollider2D> ().enabled = false;
						path_bubble = create_startbubble (true);
						path_bubble.transform.FindChild ("ball").GetComponent<SpriteRenderer> ().enabled = false;
						path_bubble.GetComponent<bubbles> ().path_bubble = true;
						path_bubble.GetComponent<Rigidbody2D> ().AddForce (GetLookPositionBubble () * speedbubble * 3);
						path_bubble.name = "test";
						
						path_allbubble = creatobject ("patchbubble");
						path_allbubble.SetActive (false);
					}
					path_px_creat = Camera.main.ScreenToWorldPoint (Input.mousePosition).x;
				}
			}
		}
	}

	Color vSetColor (float r, float g, float b, float a)
	{
		tempColor.r = r;
		tempColor.g = g;
		tempColor.b = b;
		tempColor.a = a;
		return tempColor;
	}
	
	/// <summary>
	/// These helpers write into shared temp fields and return the struct by value. Each caller gets
	/// its own copy even though the next call overwrites the field.
	/// </summary>
	Vector3 vSetGetVector3 (float x, float y, float z)
	{
		tempVector3.x = x;
		tempVector3.y = y;
		tempVector3.z = z;
		return tempVector3;
	}
	
	Vector2 vSetGetVector2 (float x, float y)
	{
		tempVector2.x = x;
		tempVector2.y = y;
		return tempVector2;
	}
	
	Quaternion vSetGetQuaternion (float x, float y, float z, float w)
	{
		qTemp.x = x;
		qTemp.y = y;
		qTemp.z = z;
		qTemp.w = w;
		return qTemp;
	}
}
