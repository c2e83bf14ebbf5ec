/*
 * Gives each bubble in a bubble-shooter grid its neighbour checks, done as point raycasts at eight
 * offsets around its centre. A shot bubble (mass 0.9) that touches a same-tagged bubble either
 * snaps into the grid or acts as a bonus, and it flags bubbles for destruction according to
 * bs.check_numbubble. The flags check_bubblesdestroy and check_connects are consumed in
 * FixedUpdate, so a flagged bubble flags its same-named neighbours on the next step and then
 * falls. A falling bubble asks its side and lower neighbours to recheck their support from above.
 * bs must be set through set_bubbleshoter2016 before Start runs, because Start reads the radius
 * from it.
 */
using UnityEngine;

public class bubbles : MonoBehaviour {
	public bool check_bubblesdestroy;
	public bool path_bubble;
	public bool check_connects;

	public int efrozen;
	public int ebubble;

	private LayerMask mask;
	private bublesshooter2016 bs;
	private Vector2 tempVector2;
	private Rigidbody2D rb;

	/// <summary>
	/// Probe offsets indexed as in the diagram in Start; they are filled once and reused by every
	/// neighbour check.
	/// </summary>
	private Vector2[] verifyposition = new Vector2[8];

	// Use this for initialization
	void Start () {
		// Probes sit at 0.7 of the bubble radius, and diagonals are pulled in horizontally to 0.8
		// of that; with radius 1, r = 0.7 and r2 = 0.56, so the top-left probe is at (-0.56, 0.7).
		float r = bs.get_radiusbubble() * 0.7f;
		float r2 = r * 0.8f;
		rb = transform.GetComponent<Rigidbody2D>();
		
		// Vamos montar os raios de 8 direções para o raycast
		//	           0 1 2
		//	          3  F  4
		//	           5 6 7
		setverify_pos(-r2,r,0);
		setverify_pos(0,r,1);
		setverify_pos(r2,r,2);

		setverify_pos(-r,0,3);
		setverify_pos(r,0,4);

		setverify_pos(-r2,-r,5);
		setverify_pos(0,-r,6);
		setverify_pos(r2,-r,7); 
	}
	
	void FixedUpdate(){
		// Analisando Frame por Frame

		// Se estiver marcado para destruir
		check_destroy();
		// Each flag is consumed once per physics step, so a chain reaction spreads by one ring of
		// neighbours per step.
		check_connect();

		if(rb){
			if(!path_bubble){
				// Se ele estiver caindo deve emitir uma fumaça
				if(rb.velocity.y != 0 && gameObject.name == bs.bonusName[0])bs.createeffect(transform,2,1);
			}

			// Mass 1 marks a bubble that has joined the grid; defeat is checked only once it rests
			// as kinematic, and a moving one is made kinematic as soon as physics lets it sleep.
			if(rb.mass == 1){
				if(rb.isKinematic){
					// Verifica se perdeu o jogo
					bs.bubble_check_defeat(transform);
				}else{
					// Verifica se pode dormir
					if(rb.IsSleeping()){
						rb.isKinematic = true;
					}
				}
			}
		}
	}

	void OnDestroy(){
		if(path_bubble)return;
		// Effects play only while statusGame is 0, and never for path bubbles.
		if(bs.statusGame != 0)return;

		if(gameObject.name == bs.bonusName[0]){
		}else{
			if(gameObject.name == bs.bonusName[1]){
				bs.createeffect(transform,1,2);	
			}else{
				bs.createeffect(transform,0,1);
			}
		}
	}

	public void destroy_bubble(){
		if(ebubble == 1){
			// The child is dereferenced before the test, so it must exist whenever ebubble is 1.
			GameObject eb = transform.FindChild("ebubble").gameObject;
			if(eb){
				Destroy(eb);
			}

			ebubble = 0;
		}
	}

	public void destroy_frozen(){
		if(efrozen == 1){
			GameObject ef = transform.FindChild("efrozen").gameObject;
			if(ef){
				Destroy(ef);
			}

			efrozen = 0;
		}
	}
	
	public void set_mask(LayerMask lm){
		mask = lm;
	}

	public void set_bubbleshoter2016(bublesshooter2016 shooter){
		bs = shooter;
	}

	void OnCollisionEnter2D(Collision2D col) {
		// Reacts only while still in flight (mass 0.9) and only to same-tagged bubbles; hitting a
		// path bubble is ignored, and a path bubble that hits removes itself.
		if(col.transform.tag == transform.tag && rb && rb.mass == 0.9f){
			if(col.transform.GetComponent<bubbles>().path_bubble)return;

			if(path_bubble){
				Destroy(gameObject);
				return;
			}

			gameObject.GetComponent<CircleCollider2D>().radius = bs.bubbles[0].GetComponent<CircleCollider2D>().radius;

			if(!col.transform.GetComponent<Rigidbody2D>().isKinematic){
				col.transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			if(gameObject.name != bs.bonusName[0]){
				gameObject.GetComponent<CircleCollider2D>().sharedMaterial = null;
			}

			// This bonus goes to layer 0, so check_destroy and check_connect skip it; it dies
			// after 4 seconds and flags every same-named bubble around the one it hit.
			if(gameObject.name == bs.bonusName[0]){
				if(gameObject.layer != 0){
					gameObject.layer = 0;
					gameObject.transform.parent = col.transform.parent;

					Destroy(gameObject, 4);
				}

				verify_bubbledestroy(col.transform,transform,true);
				bs.check_animatebubble(col.transform,bs.get_radiusbubble() * 3);

				Camera.main.GetComponent<mainscript>().play_sound(1);
			}else{
				// Se for a bomba, deve dar o efeito e sair...
				if(gameObject.name == bs.bonusName[1]){
					// A bomb flags whatever bubble sits at each of the eight probe points around
					// the hit bubble and disappears without joining the grid.
					for(int mc = 0; mc < verifyposition.Length; ++mc){
						RaycastHit2D hit = Physics2D.Raycast(
						(Vector2)col.transform.position + verifyposition[mc],Vector2.zero,Mathf.Infinity,mask);
						
						if(hit && hit.transform){
							if(hit.transform.GetComponent<bubbles>()){
								hit.transform.GetComponent<bubbles>().check_bubblesdestroy = true;
							}
						}
					}
	
					Destroy(gameObject, 0);

					bs.check_animatebubble(col.transform,bs.get_radiusbubble() * 3);

					Camera.main.GetComponent<mainscript>().play_sound(0);
					return;
				}

				if(gameObject.name == bs.bonusName[2]){
					// Taking the hit bubble's name makes this bonus match that colour in every
					// later name comparison.
					gameObject.name = col.transform.name;
				}	
				
				rb.velocity = Vector3.zero;
				rb.angularVelocity = 0;
				rb.gravityScale = 0;
				rb.mass = 1;

				bs.gui_add_bubble();

				Camera.main.GetComponent<mainscript>().play_sound(2);

				gameObject.transform.parent = col.transform.parent;
				
				bs.check_animatebubble(col.transform,bs.get_radiusbubble() * 3);
				
				// Case 1 destroys when any same-named neighbour exists, marking them all; case 2
				// needs a run of three; any other value always destroys.
				switch(bs.check_numbubble){
				default:
					check_bubblesdestroy = true;
					break;
				case 1:
					// Verifica se o bubble é igual e destroe
					if(verify_bubbledestroy(transform,transform,true)){
						check_bubblesdestroy = true;
					}
					break;
				case 2:
					// Verifica se a bubble se encaixa entre 2 bubbles se so sim destroe
					if(verify_threebubble(transform)){
						check_bubblesdestroy = true;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Succeeds when a same-named neighbour has another same-named neighbour besides tverify; it
	/// flags that neighbour and stops at the first one found.
	/// </summary>
	bool verify_threebubble(Transform tverify){
		bool found = false;
		for(int mc = 0; mc < verifyposition.Length; ++mc){
			RaycastHit2D hit = Physics2D.Raycast(
			(Vector2)tverify.position + verifyposition[mc],Vector2.zero,Mathf.Infinity,mask);
			if(hit && hit.transform && hit.transform.name == tverify.name){
				if(verify_bubbledestroy(hit.transform,tverify,false)){
					if(hit.transform.GetComponent<bubbles>()){
						hit.transform.GetComponent<bubbles>().check_bubblesdestroy = true;
					}
					
					found = true;
					break;
				}
			}
		}
		
		return found;
	}

	bool verify_bubbledestroy(Transform tverify,Transform notverify,bool mark_all){
		int dir = 0;
		bool found = false;
		// Probes in the order top, left, right, top-left, top-right, bottom-left, bottom-right,
		// bottom. With mark_all false it stops at the first match.
		for(int mc = 0; mc < verifyposition.Length; ++mc){
			if(mc == 0){
				dir = 1;
			}else if(mc == 1){
				dir = 3;
			}else if(mc == 2){
				dir = 4;
			}else if(mc == 3){
				dir = 0;
			}else if(mc == 4){
				dir = 2;
			}else if(mc == 5){
				dir = 5;
			}else if(mc == 6){
				dir = 7;
			}else if(mc == 7){
				dir = 6;
			}
			
			RaycastHit2D hit = Physics2D.Raycast(
			(Vector2)tverify.position + verifyposition[dir],Vector2.zero,Mathf.Infinity,mask);
			if(hit && hit.transform && hit.transform != notverify && hit.transform.name == tverify.name){
				// Todos os bublles em volta dele devem ser checados também
				
				found = true;
				if(mark_all){
					if(hit.transform.GetComponent<bubbles>()){
						hit.transform.GetComponent<bubbles>().check_bubblesdestroy = true;
					}
				}else{
					break;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Bubbles with ebubble 1 survive, and frozen ones only lose their ice; otherwise the bubble
	/// gets an x kick from -100 to 99 (integer Range excludes 200) plus 100 upward, then falls as a
	/// trigger and is destroyed after one second.
	/// </summary>
	public void one_destroybubble(){
		if(ebubble == 1)return;
		
		if(efrozen == 1){
			destroy_frozen();
			return;
		}
		
		rb.isKinematic = false;
		rb.gravityScale = 1;

		rb.AddForce(new Vector2(-100 + Random.Range(0,200),100));

		transform.FindChild("ball").GetComponent<SpriteRenderer>().sortingOrder = 4;

		gameObject.layer = 0;
		gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
		
		transform.parent = bs.getbubbles_destroyzona();

		// Flags the side and lower neighbours (probes 3 to 7) to recheck whether anything still
		// holds them from above.
		check_pre_connects();
		
		Destroy(gameObject,1);

		// Clearing both flags stops FixedUpdate from acting on this bubble again during its last
		// second.
		check_connects = false;
		check_bubblesdestroy = false;

		bs.gui_sub_bubble();
	}

	void check_pre_connects(){
		for(int mc = 3; mc < verifyposition.Length; ++mc){
			RaycastHit2D hit = Physics2D.Raycast(
			(Vector2)transform.position + verifyposition[mc],Vector2.zero,Mathf.Infinity,mask);
			
			if(hit && hit.transform){
				if(hit.transform.GetComponent<bubbles>()){
					hit.transform.GetComponent<bubbles>().check_connects = true;
				}
			}
		}
	}

	void check_connect(){
		if(!check_connects)return;
		
		check_connects = false;
		
		if(gameObject.layer == 0)return;
		
		// Only the three upper probes count as support, so side neighbours alone cannot hold a
		// bubble; an unsupported bubble falls and flags its own lower neighbours, and detached
		// clusters drop step by step.
		for(int mc = 0; mc < 3; ++mc){
			RaycastHit2D hit = Physics2D.Raycast(
			(Vector2)transform.position + verifyposition[mc],Vector2.zero,Mathf.Infinity,mask);
			
			if(hit && hit.transform){
				return;
			}
		}
		
		one_destroybubble();
	}

	void check_destroy(){
		if(!check_bubblesdestroy)return;

		check_bubblesdestroy = false;

		// Layer 0 means the bubble is already falling or is a bonus, so it is skipped.
		if(gameObject.layer == 0)return;

		// Checar todos eles a procura de um igual.
		for(int mc = 0; mc < verifyposition.Length; ++mc){
			RaycastHit2D hit = Physics2D.Raycast(
			(Vector2)transform.position + verifyposition[mc],Vector2.zero,Mathf.Infinity,mask);
			if(hit && hit.transform && (hit.transform != transform) && hit.transform.name == transform.name){
				// Todos os bublles em volta dele devem ser checados também
				if(hit.transform.GetComponent<bubbles>()){
					hit.transform.GetComponent<bubbles>().check_bubblesdestroy = true;
				}
			}
		}

		one_destroybubble();
	}

	void setverify_pos(float x, float y, int id){
		verifyposition[id].x = x;
		verifyposition[id].y = y;
	}

	/// <summary>
	/// Returns the shared tempVector2 field after writing it in place.
	/// </summary>
	Vector2 vSetGetVector2(float x ,float y){
		tempVector2.x = x;
		tempVector2.y = y;
		return tempVector2;
	}
}
