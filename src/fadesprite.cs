using UnityEngine;

public class fadesprite : MonoBehaviour {
	Color alfa;	
	SpriteRenderer spr;
	// Use this for initialization
	void Start () {
		spr = GetComponent<SpriteRenderer> ();
		alfa = spr.color;
	}
	
	// Update is called once per frame
	void Update () {
		if(spr){			
			// Alpha falls by 3 per second, so a fully opaque sprite is destroyed after about 0.3 s
			// (1 to 0.1).
			alfa.a = Mathf.MoveTowards(alfa.a,0,3*Time.deltaTime);
			if(alfa.a<0.1f){
				Destroy(gameObject);
			}else{
				spr.color = alfa;
			}
		}	
	}
}
