/*
 * Runs the level map. On enable it lights up unlocked levels, colours their earned stars and
 * places the hero on the selected level. Each frame it either handles the level menu's next and
 * back buttons or turns a tap on an unlocked level into that level's menu. Level index i is the
 * i-th child of levels, matched against Global.open_level and num_star_level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class maps : MonoBehaviour {

	public GameObject levels;
	public GameObject hero;
	public GameObject menudialog;
	
	Vector3 v3Temp;
	Color cTemp;

	void OnEnable(){
		// Makes CameraFollow re-take its target and recentre on its next FixedUpdate while
		// typeGame is 5.
		Global.connect_camera = true;
		
		menudialog.SetActive(false);
		hero.SetActive(true);

		// show level
		int i = 0;
        foreach (Transform child in levels.transform)
        {
			Transform txt = child.FindChild("txt");
			Transform stars = child.FindChild("stars");
			if(i < Global.open_level){
				txt.gameObject.SetActive(true);
				stars.gameObject.SetActive(true);
				child.GetComponent<SpriteRenderer>().color = vSetColor(1.0f, 1.0f, 1.0f, 1.0f);

				int j = 0;
				//stars
				foreach (Transform star in stars){
					// Example: with num_star_level[i] at 2 and three stars, the first two turn
					// opaque white and the third becomes black at 0.3 alpha.
					if(Global.num_star_level[i] > j)
						star.GetComponent<SpriteRenderer>().color = vSetColor(1.0f, 1.0f, 1.0f, 1.0f);
					else
						star.GetComponent<SpriteRenderer>().color = vSetColor(0f, 0f, 0f, 0.3f);
					j++;
				}

				if(i == Global.select_level){
					// The hero stands 0.3 units above the selected level's marker.
					hero.transform.position = vSetGetVector3(child.position.x, child.position.y + 0.3f, hero.transform.position.z);
				}

			}else{

				txt.gameObject.SetActive(false);
				stars.gameObject.SetActive(false);
				child.GetComponent<SpriteRenderer>().color = vSetColor(1f, 1f, 1f, 0.5f);

			}
			i++;
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(menudialog.activeSelf){
			// Next plays sound 3, starts fade 0 and closes the menu. Back only plays the sound and
			// closes it.
			if(menudialog.GetComponent<menuvd>().button_down_menu("buttonnext")){
				Camera.main.GetComponent<mainscript>().play_sound(3);
				Camera.main.GetComponent<mainscript>().swithfade(0);					
				menudialog.SetActive(false);
			}
			if(menudialog.GetComponent<menuvd>().button_down_menu("buttonback")){
				Camera.main.GetComponent<mainscript>().play_sound(3);
				menudialog.SetActive(false);
			}

		}else{
			if (Input.GetMouseButtonDown(0)){
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit)
                {
                    int i = 0;
                    foreach (Transform child in levels.transform){
                        // Taps on locked levels (index at or above open_level) are ignored. The
                        // index of the tapped child becomes select_level.
                        if (child == hit.transform && i < Global.open_level)
                        {
                            Global.select_level = i;
                            menudialog.SetActive(true);
                            menudialog.GetComponent<menuvd>().set_menu(2, 0, 0, 0);
                            Camera.main.GetComponent<mainscript>().play_sound(4);
                            break;
                        }
                        i++;
                    }
                }
            }
		}
	}

	Vector3 vSetGetVector3(float x, float y, float z){
        v3Temp.x = x;
        v3Temp.y = y;
        v3Temp.z = z;
        return v3Temp;
    }

	Color vSetColor(float r, float g, float b, float a){
        cTemp.r = r;
        cTemp.g = g;
        cTemp.b = b;
        cTemp.a = a;
        return cTemp;
    }

}
