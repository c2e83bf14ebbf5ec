/*
 * Dresses a character from the saved selection in Global.upgrade_game. Init runs on every enable
 * and at Start; it swaps the hvost and griva sprites from four-sprite blocks, shows one clypa
 * object and tints every telo renderer. Start also pushes the layer field into the sorting order
 * of all four groups.
 */
using UnityEngine;

public class ponydressup : MonoBehaviour {
	public int layer;//от 0 до 1 указывает обший слой
	public GameObject [] hvost;
	public GameObject [] griva;
	public GameObject [] clypa;
	public GameObject [] telo;

	public Sprite [] shvost1;
	public Sprite [] sgriva;
	public int[] dressup_id;//1-hvost 2-griva 3-clypa 4-telo
	Color co;
	/// <summary>
	/// Codes 1 to 7 pick fixed tints, and any other value falls back to opaque white. For example,
	/// code 2 gives red 153/255, about 0.6, with full green and blue.
	/// </summary>
	void set_color_telo(int id_color){
		switch(id_color){
		case 1:
			co.r=1;co.g=1;co.b=0;co.a=1;
			break;
		case 2:
			co.r=153.0f/255.0f;co.g=1;co.b=1;co.a=1;
			break;
		case 3:
			co.r=1;co.g=0.7f;co.b=0.7f;co.a=1;
			break;
		case 4:
			co.r=1;co.g=1;co.b=0.7f;co.a=1;
			break;
		case 5:
			co.r=0.5f;co.g=1;co.b=0.7f;co.a=1;
			break;
		case 6:
			
			co.r=0.5f;co.g=1;co.b=0;co.a=1;
			break;
		case 7:
			
			co.r=0.5f;co.g=0;co.b=0.7f;co.a=1;
			break;
		default:
			co.r=1;co.g=1;co.b=1;co.a=1;
			break;						
		}
		 
		for(int k=0;k<telo.Length;k++){
				telo[k].GetComponent<SpriteRenderer>().color = co;
		} 	
	}

	void set_clypa(int id){
		if(id<1 && id>clypa.Length)return;
		for(int k=0;k<clypa.Length;k++){
			// Only the object at index id-1 stays active, so id 3 shows clypa[2]. An id of 0, or
			// one larger than the array, hides them all.
			if(k==id-1){
			clypa[k].SetActive(true);
				}else{
				clypa[k].SetActive(false);			
				}
		}
	}

	void set_griva(int id){
		// Each id owns four consecutive sprites: id 2 starts at index 8 and uses 8 to 11. If the
		// block runs past the end of the array, the sprites are left unchanged.
		int p=id*4;
		if(p+4>sgriva.Length)return;
		for(int k=0;k<griva.Length;k++){
			griva[k].GetComponent<SpriteRenderer>().sprite=sgriva[p+k];
		}
	}


	void set_hvost(int id){//выбор хвоста
		// Uses the same four-sprite block scheme as set_griva, read from shvost1.
		int p=id*4;
		
		if(p+4>shvost1.Length)return;
		for(int k=0;k<hvost.Length;k++){
			hvost[k].GetComponent<SpriteRenderer>().sprite=shvost1[p+k];
		}
	}

	void set_layer(){
		for(int k=0;k<hvost.Length;k++){
			hvost[k].GetComponent<SpriteRenderer>().sortingOrder=layer;
		}
		for(int k=0;k<griva.Length;k++){
			griva[k].GetComponent<SpriteRenderer>().sortingOrder=layer;
		}
		for(int k=0;k<clypa.Length;k++){
			clypa[k].GetComponent<SpriteRenderer>().sortingOrder=layer;
		}
		for(int k=0;k<telo.Length;k++){
			telo[k].GetComponent<SpriteRenderer>().sortingOrder=layer;
		}

	}
	/// <summary>
	/// The upgrade_game slots 0 to 3 feed hvost, griva, clypa and the telo color, in that order.
	/// </summary>
	public void Init(){
		set_hvost(Global.upgrade_game[0]);
		set_griva(Global.upgrade_game[1]);
		set_clypa(Global.upgrade_game[2]);
		set_color_telo(Global.upgrade_game[3]);
				

	}
	void OnEnable(){
		Init ();		
	}


	// Use this for initialization
	void Start () {
		// set_layer runs only here, so changing layer after Start never reaches the renderers.
		Init ();
		set_layer ();	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
