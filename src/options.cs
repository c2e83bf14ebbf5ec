/*
 * Clicking toggles an options panel: the open flag picks the "optionson" or "optionsoff" Animator
 * state, plays sound 5 via mainscript on the main camera, and then flips.
 */
using UnityEngine;

public class options : MonoBehaviour {
	private bool open;
	// Use this for initialization
	void Start () {
			open = false;
	}
	
	private void OnMouseDown(){
		if (!open) {
			transform.GetComponent<Animator>().Play (Animator.StringToHash("optionson"));	
			Camera.main.GetComponent<mainscript>().play_sound(5);
			open = true;	
		}else{
			transform.GetComponent<Animator>().Play (Animator.StringToHash("optionsoff"));	
			Camera.main.GetComponent<mainscript>().play_sound(5);
			open = false;	
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
