/*
 * Moves right at one unit per second and is destroyed past x 8; each "hurt" message costs one
 * life, then a 0.1 second lock blocks the next, and at zero lives the controller is asked for a
 * coin.
 */
using UnityEngine;

public class dage : MonoBehaviour
{
 
    int life = 50;
    bool hit = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	transform.Translate(Vector2.right*Time.deltaTime);
	if(transform.position.x>8)
		{
		Destroy(gameObject);
		}
	}
	void hurt()
		{
		if(!hit)
			{
			life--;
			// hit is set only after the death check, so the last hit returns before locking.
			Invoke("resethit",0.1f);
			gameObject.GetComponent<TweenColor>().enabled = true;
			if(life<=0)
			{		
			GameObject.FindGameObjectWithTag("controller").SendMessage("makecoin",gameObject);
			Destroy(gameObject);
			return;
		    }
			hit = true;
			}
		}
		void resethit()
		 {
		 
		 hit = false;
		 }
}
