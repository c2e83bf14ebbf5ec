/*
 * Sets the main camera's mainscript typegame to next_typegame, then calls its set_type_game(100,
 * 100).
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class fade : MonoBehaviour {
	public int next_typegame;
	
    public void next_type_game(){
		Camera.main.GetComponent<mainscript>().typegame = next_typegame;
		Camera.main.GetComponent<mainscript>().set_type_game(100, 100);
    }

	void Start () {
		
	}
	
	void Update () {
		
	}
}
