/*
 * After die is called, glides this object toward a point near the top that tracks the player's x,
 * and destroys it one second later.
 */
using UnityEngine;

public class Soul : MonoBehaviour {

	private GameObject durk;
	public float speed=1;

	private bool isdie;

	private int i;

	// Use this for initialization
	void Start () {
		durk = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if (isdie && durk) {
			Vector3 p= new Vector3();
			// Player x of 0 targets x -3.76; player x at or below -4.4 targets -7.9, and player x
			// of 4 or more targets -0.11.
			if(durk.transform.position.x<=-4.4f)
			{
				 p=new Vector3(-7.9f,7.94f,-0.7f);
			}
			else
			{
				if(durk.transform.position.x<4){
					p=new Vector3(-3.76f+durk.transform.position.x,7.94f,-0.7f);
				}
				else{
					p=new Vector3(-0.11f,7.94f,-0.7f);
				}
			}
			gameObject.transform.position=Vector3.MoveTowards(gameObject.transform.position,p,speed * Time.deltaTime);
		}
	}

	public void die()
	{
		isdie = true;
		Invoke ("bedie",1f);
	}

	public void bedie()
	{
		Destroy (gameObject);
	}
}
