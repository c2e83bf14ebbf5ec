/*
 * A settings toggle whose behaviour depends on its GameObject name. A "sound" or "music" button
 * flips the matching Global flag on each click and shows sp[0] for on and sp[1] for off, while
 * enabling the button only resyncs the sprite.
 */
using UnityEngine;

public class optionsbutton : MonoBehaviour {
	public Sprite[] sp;//on off
	private GameObject gopic;
	void Awake(){
	}

	void init_sprite(bool control){
				if ( control ) {					
					transform.GetComponent<SpriteRenderer>().sprite = sp[0];
				}else{
					transform.GetComponent<SpriteRenderer>().sprite = sp[1];				
				}
	}

	/// <summary>
	/// With init true the flag is only read. Switching music off also calls setMusic(0), even when
	/// the button is merely enabled. A "leader" button does nothing here.
	/// </summary>
	void init_button(bool init){
		if(transform.name=="leader"){
						if(!init)return;			
		}else	if(transform.name=="sound"){
						if(!init)Global.sound_onoff=!Global.sound_onoff;
							init_sprite(Global.sound_onoff);	
			
		}else if(transform.name=="music"){
						if(!init)Global.music_onoff=!Global.music_onoff;
							init_sprite(Global.music_onoff);	
						if(!Global.music_onoff){
							Camera.main.GetComponent<mainscript>().setMusic(0);
						}
			
		}

	}

	void OnEnable(){
		init_button (true);
	}

	void OnMouseDown() {//включает выключает музыку и звук
		init_button (false);			
		Camera.main.GetComponent<mainscript>().play_sound(5);

	}

	// Update is called once per frame
	void Update () {
	}

}
