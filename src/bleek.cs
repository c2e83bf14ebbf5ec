using UnityEngine;
using UnityEngine.SceneManagement;

public class bleek : MonoBehaviour
{
    public Sprite[] sbleek;
	public float speed;
	public float fps;
	SpriteRenderer sp;
    // Start is called before the first frame update
    void Start()
    {
        sp=GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
		// fps is a fractional frame index, rising speed frames per second, capped at
		// sbleek.Length.
		fps=Mathf.MoveTowards(fps,sbleek.Length,speed*Time.deltaTime);
		// Truncating holds each sprite until the next whole index; an empty array destroys
		// immediately.
		if((int)fps<sbleek.Length){
			sp.sprite=sbleek[(int)fps];
		}
		else
			Destroy(gameObject);
    }
}
