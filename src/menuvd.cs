/*
 * Shows a popup that follows the camera and displays one of several screens: victory, defeat,
 * level info, help, difficulty, dress-up or gift. It fills TextMeshPro labels from Global's
 * per-language string tables and shows one child group from obj and one from dialog. set_menu
 * picks the screen and stores it in type_menu, which OnEnable and Update read afterwards. Only
 * type 0 animates stars: OnEnable scatters them above the collider area, and once the "menu" child
 * has finished opening, Update flies each star onto its shadow, shows an effect and plays a sound.
 */
using UnityEngine;

public class menuvd : MonoBehaviour {
    /// <summary>
    /// Starts at -1 and is overwritten by set_menu. Call set_menu before enabling the object so
    /// that OnEnable sees type 0 and the right num_star.
    /// </summary>
    public int type_menu = -1;
	/// <summary>
	/// star, star_shadow and effect_end_star are matched by index. The name of each effect_end_star
	/// object is the per-star state flag used by OnEnable and Update.
	/// </summary>
	public GameObject[] txt, star, star_shadow, effect_end_star, obj, dialog;
	public GameObject backfon, select;
	public int layer_txt;
	/// <summary>
	/// Number of stars to show, set by the victory case of set_menu. Update clamps it to 3.
	/// </summary>
	public int num_star;

    /// <summary>
    /// v3Temp is scratch storage filled by vSetGetVector3. Vector3 is a struct, so each caller
    /// receives its own copy.
    /// </summary>
    private Vector3 v3Temp, target, start;
    private Vector2 size_zona;
    private GameObject menu;
    /// <summary>
    /// Returns true only in the frame the left button goes down and a zero-length 2D ray at the
    /// mouse's world point hits a collider whose object name matches exactly.
    /// </summary>
    public bool button_down_menu(string namebutton){
        if (Input.GetMouseButtonDown(0)){//если нажали левую кнопку мышки
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);// переводим координаты мыши на игровую сцену и бросаем луч
			if (hit && hit.transform.name == namebutton){//если нашли цель
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Activates obj[id_active] and deactivates the rest. An index outside the array, such as
	/// obj.Length, hides all of them.
	/// </summary>
	private void set_obj(int id_active){
		for (int i = 0; i < obj.Length; i++) {
			if (id_active == i) {
				obj[i].SetActive(true);
			}else{
				obj[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Works the same way for dialog pages. Passing dialog.Length hides every page.
	/// </summary>
	public void set_active_dialog(int id_active){
		for (int i = 0; i < dialog.Length; i++) {
			if (id_active == i) {
				dialog[i].SetActive(true);
			}else{
				dialog[i].SetActive(false);
			}
		}
	}
    
	public void set_menu(int type, int nnum_star, int num_score, int num_newrecord){		
        type_menu = type;

		// Hides every dialog and obj group first, so only the group chosen by the case below stays
		// visible.
		set_active_dialog (dialog.Length);
		set_obj (obj.Length);

        switch (type)
        {
		// The default branch also catches type 0 and any unlisted type, including -1, and draws
		// the victory screen.
		default://подбедили
				if (backfon) backfon.SetActive (true);
				txt [0].GetComponent<TMPro.TextMeshPro> ().text = Global.dialog_victory [Global.Select_Language];
				txt [1].GetComponent<TMPro.TextMeshPro> ().text = string.Format ("{0}: {1}", Global.str_yourscore [Global.Select_Language], num_score);
				txt [3].GetComponent<TMPro.TextMeshPro> ().text = Global.text_newrecord [Global.Select_Language];
				set_obj (0);
				// A record value of 0 hides both the record caption txt[3] and the number txt[4].
				if (num_newrecord == 0) {
					txt [3].SetActive (false);
					txt [4].SetActive (false);
				} else {
					txt [3].SetActive (true);
					txt [4].SetActive (true);
					txt [4].GetComponent<TMPro.TextMeshPro> ().text = num_newrecord.ToString ();
				}
                txt[2].GetComponent<TMPro.TextMeshPro>().text = string.Format("{0}: {1}", Global.str_bestscore[Global.Select_Language], Global.num_score_level[Global.select_level]);
                num_star = nnum_star;
                break;
            case 1://проиграли
				if (backfon) backfon.SetActive (true);
				set_obj (1);
                txt[0].SetActive(true);
                txt[0].GetComponent<TMPro.TextMeshPro>().text = Global.dialog_defeat[Global.Select_Language];
                break;
            case 2://выбор уровня
				if (backfon) backfon.SetActive (true);
                txt[0].GetComponent<TMPro.TextMeshPro>().text = Global.txt_level[Global.Select_Language];
                txt[1].GetComponent<TMPro.TextMeshPro>().text = string.Format("{0}: {1}", Global.str_bestscore[Global.Select_Language], Global.num_score_level[Global.select_level]);
				txt[2].GetComponent<TMPro.TextMeshPro> ().text = string.Format ("{0}: {1}", Global.txt_level [Global.Select_Language], (Global.select_level + 1));
                // Shows star i only when the level's stored count exceeds i. For example, a count
                // of 2 shows star[0] and star[1] and hides star[2].
                for (int i = 0; i < 3; i++) {
                    if (Global.num_star_level[Global.select_level]>i)
                    {
						star [i].SetActive (true);
                    }
                    else
                    {
						star [i].SetActive (false);
                    }
                }
				break;
            case 3://помощь
				if (backfon) backfon.SetActive (true);
				txt[0].GetComponent<TMPro.TextMeshPro>().text = Global.txt_help[Global.Select_Language];
				txt[5].GetComponent<TMPro.TextMeshPro>().text = Global.txt_dialog1[Global.Select_Language];
				txt[6].GetComponent<TMPro.TextMeshPro>().text = Global.txt_dialog2[Global.Select_Language];
				txt[7].GetComponent<TMPro.TextMeshPro>().text = Global.txt_dialog3[Global.Select_Language];
				txt[8].GetComponent<TMPro.TextMeshPro>().text = Global.txt_dialog4[Global.Select_Language];
				txt[9].GetComponent<TMPro.TextMeshPro>().text = Global.txt_speech1[Global.Select_Language];
				txt[10].GetComponent<TMPro.TextMeshPro>().text = Global.txt_speech2[Global.Select_Language];
				txt[11].GetComponent<TMPro.TextMeshPro>().text = Global.txt_speech3[Global.Select_Language];
				txt[12].GetComponent<TMPro.TextMeshPro>().text = Global.txt_speech4[Global.Select_Language];
				txt[13].GetComponent<TMPro.TextMeshPro>().text = Global.txt_speech5[Global.Select_Language];
				set_active_dialog (0);	
				break;
			case 4://выбор сложности
				txt[0].GetComponent<TMPro.TextMeshPro>().text = Global.txt_difficulty[Global.Select_Language];
				txt[14].GetComponent<TMPro.TextMeshPro>().text = Global.txt_easy[Global.Select_Language];
				txt[15].GetComponent<TMPro.TextMeshPro>().text = Global.txt_normal[Global.Select_Language];
				txt[16].GetComponent<TMPro.TextMeshPro>().text = Global.txt_hard[Global.Select_Language];
				set_obj(2);
				// The selection marker starts under txt[14], the easy label.
				set_select (14);
				break;
		case 5://магазин
			txt[0].GetComponent<TMPro.TextMeshPro>().text = Global.str_dressup[Global.Select_Language];
			set_dressup ();
			txt[21].GetComponent<TMPro.TextMeshPro>().text = Global.str_dressup_help[Global.Select_Language];
			set_obj (3);
			break;
		case 6:
			txt[0].GetComponent<TMPro.TextMeshPro>().text = Global.str_gift[Global.Select_Language];
			txt[22].GetComponent<TMPro.TextMeshPro>().text = Global.str_dressup_gift[Global.Select_Language];
			set_obj (4);
			break;
        }
    }

	public void set_dressup(){		
		// Shows upgrade_game slots 0 to 3 over slots 4 to 7 as "a/b". For example, values 2 and 5
		// give "2/5".
		txt [17].GetComponent<TMPro.TextMeshPro> ().text = string.Format ("{0}/{1}", Global.upgrade_game [0], Global.upgrade_game [4]);
		txt [18].GetComponent<TMPro.TextMeshPro> ().text = string.Format ("{0}/{1}", Global.upgrade_game [1], Global.upgrade_game [5]);
		txt [19].GetComponent<TMPro.TextMeshPro> ().text = string.Format ("{0}/{1}", Global.upgrade_game [2], Global.upgrade_game [6]);
		txt [20].GetComponent<TMPro.TextMeshPro> ().text = string.Format ("{0}/{1}", Global.upgrade_game [3], Global.upgrade_game [7]);
	}

	public void set_select(int id_txt){
		if (select) {
			// Places the marker 0.3 units below the label and keeps the marker's own z. If select
			// is not set, nothing moves.
			select.transform.position = vSetGetVector3 (txt [id_txt].transform.position.x, txt [id_txt].transform.position.y - 0.3f, select.transform.position.z);
		}
	}

	void set_layer_txt(){
		for (int i = 0; i < txt.Length; i++) {
			txt [i].GetComponent<TMPro.TextMeshPro> ().sortingOrder = layer_txt;
		}
	}

    void OnEnable()
    {
		set_layer_txt ();
		set_active_dialog (dialog.Length);
		if (type_menu == 0) {
            // Hides every star and renames each effect to "start", so Update plays the fly-in
            // again on every enable.
            for (int i = 0; i < star.Length; i++) {
				effect_end_star [i].SetActive (false);
				star [i].SetActive (false);
				effect_end_star [i].name = "start";
            }		
			// The collider is switched on only while its size is read, then switched off again at
			// the end.
			GetComponent<BoxCollider2D>().enabled = true;
			size_zona = GetComponent<BoxCollider2D>().size;		
			// Stars start to the upper left of the centre and stack upward by half the zone height
			// per index. For example, with the object at (0,0) and a size of (4,2), target is
			// (-1.2, 1.2). Star 1 then gets y 2.2 and an x between -1.2 and 2.8.
			target.y = transform.position.y + size_zona.y * 0.6f;
			target.x = transform.position.x - size_zona.x * 0.3f;
			for (int i = 0; i < num_star; i++) {
				star [i].transform.position = vSetGetVector3 (target.x + Random.value * size_zona.x, target.y + size_zona.y * 0.5f * i, star[i].transform.position.z);
			}
			GetComponent<BoxCollider2D>().enabled = false;
        }
    }

	void Start () {
		set_layer_txt ();
		// A child named "menu" must exist, because Update reads its scale every frame.
		menu = transform.FindChild ("menu").gameObject;
	}
		
	// Update is called once per frame
	void Update () {		
		// Keeps the popup centred on the camera in x and y while keeping its own z.
		transform.position = vSetGetVector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
        if (type_menu == 0) {
            // Stars wait until the opening animation has scaled the menu to almost full size.
            if (menu.transform.localScale.x >= 0.99F)//если меню открыто полностью
			{                
				if (num_star > 3) {
					num_star = 3;
				}
				for (int i = 0; i < num_star; i++) {
					if (!star [i].activeSelf) {
                        star[i].SetActive(true);
                    }
					//двигаем звезду пока не дойдем до позиции сзади
					if (star [i].activeSelf && effect_end_star [i].name == "start") {
						// Moves at 7 units per second in local space and spins at 360 degrees per
						// second. z is kept 0.1 below the shadow's z.
						star[i].transform.localPosition = Vector2.MoveTowards(star[i].transform.localPosition, star_shadow[i].transform.localPosition, 7F * Time.deltaTime);
						star[i].transform.localPosition = vSetGetVector3(star[i].transform.localPosition.x, star[i].transform.localPosition.y, star_shadow[i].transform.localPosition.z - 0.1F);
						star[i].transform.Rotate(Vector3.forward * Time.deltaTime * 360.0f);
						// Within 0.1 of the shadow, the star snaps into place and its rotation
						// resets. Renaming the effect to "end" stops the movement, so the effect
						// and sound 6 fire once per star.
						if (Vector2.Distance(star[i].transform.localPosition, star_shadow[i].transform.localPosition) < 0.1F)
						{
							star[i].transform.localPosition = vSetGetVector3(star_shadow[i].transform.localPosition.x, star_shadow[i].transform.localPosition.y, star_shadow[i].transform.localPosition.z - 0.1F);
							star[i].transform.rotation = Quaternion.identity;
							effect_end_star[i].SetActive(true);
							effect_end_star[i].name = "end";
							Camera.main.GetComponent<mainscript>().play_sound(6);
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// Fills the shared v3Temp buffer and returns it as a new vector value.
	/// </summary>
	private Vector3 vSetGetVector3(float x, float y, float z){
		v3Temp.x = x; v3Temp.y = y; v3Temp.z = z;
		return v3Temp;
	}
}
