/*
 * Moves the player character on a 2D background and runs its optional random wander. While the
 * left mouse button is held, a camera ray picks a 2D collider: a background hit restarts a DOTween
 * move toward that point, while music and "dage" hits forward a message only on the first frame of
 * a click. When autowalkb is set, Update also drives a wander in which Change picks a diagonal
 * step and a leg length and Check bounces the character inside fixed bounds. ismove is public for
 * other scripts to read, and speed and canmove are set from outside through changespeed and
 * movecan.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;
using Object = System.Object;

public class Durkmove : MonoBehaviour {
	

	/// <summary>
	/// Bounds in local space; Check snaps back to them and also forces z to -0.1.
	/// </summary>
	float maxPos_x = 7.52f;
	float maxPos_y = 4f;
	float minPos_x = -8.33f;
	float minPos_y = -8.4f;
	/// <summary>
	/// Duration in seconds of each tap walk, since DOMove takes a duration rather than a rate;
	/// Change divides by it too.
	/// </summary>
	float speed = 5;
	
	float stopTime;
	float moveTime;
	float vel_x;
	float vel_y;
	float vel_z;
	/// <summary>
	/// Seconds spent in the current wander leg, reset when Change starts a new one.
	/// </summary>
	float timeCounter1 = 0;
	bool autowalkb;
	public bool ismove = false;
	
	bool canmove = true;
	/// <summary>
	/// Kept so the running tween can be killed before a new one starts, otherwise two moves would
	/// fight over the position.
	/// </summary>
	Tweener walk;

	// Use this for initialization
	void Start () {

	}

	void autowalk()
		{
		autowalkb = true;
		
		GetComponent<Animator>().SetBool(Animator.StringToHash("walk"), true);
		}
		void dontwalk()
		{
		autowalkb = false;
		GetComponent<Animator>().SetBool(Animator.StringToHash("walk"), false);
		}
		/// <summary>
		/// While true, background taps start no walk, but music and "dage" clicks still work.
		/// </summary>
		bool menuopen;
		void openmenu()
		 {
		 
		 menuopen = true;
		 }
		 void closemenu()
		 {
		 
		 menuopen = false;
		 }
	// Update is called once per frame
	void Update () {
		
		// This runs every frame the button is held, so each frame stops the last walk and starts a
		// new tween toward the current point.
		if(Input.GetMouseButton(0))
			{
		     Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			 // A hit converts to true only when a 2D collider lies under the pointer.
			 RaycastHit2D hit = Physics2D.Raycast(ray.origin,ray.direction);
			 if (hit)
			 	{
				 if(hit.transform.tag == "bg" && !menuopen)
				 {

					 if (walk != null) walk.Kill();
					 walk = transform.DOMove(new Vector3(hit.point.x, hit.point.y,transform.position.z), speed);
					GetComponent<Animator>().SetBool(Animator.StringToHash("walk"), true);
					 ismove = true;

				 }
					 // GetMouseButtonDown limits this to the press frame, and disabling the
					 // collider stops the same object from being picked again.
					 if(hit.transform.tag == "music" && Input.GetMouseButtonDown(0))
				 {
					GameObject.FindGameObjectWithTag("controller").SendMessage("musicchoose");
					hit.transform.GetComponent<BoxCollider2D>().enabled = false;
				 }
				 if(hit.transform.tag == "dage" && Input.GetMouseButtonDown(0))
				 {
				 hit.transform.SendMessage("hurt");

				 }
				}
			}
		else
			{
			// Releasing stops the animation but does not kill the tween, so a tap walk still
			// glides on to its target.
			if(!autowalkb)
				{
		GetComponent<Animator>().SetBool(Animator.StringToHash("walk"), false);
		ismove = false;
				}
			}
		if(autowalkb)
		{
	       timeCounter1 += Time.deltaTime;
	       if (timeCounter1 < moveTime)
	       {
	           // The velocity is a per-frame step in world units, and no step happens on the frame
	           // a leg ends.
	           transform.Translate(vel_x, vel_y, 0,Space.World);
	           
	       }
	       else
	       {
	           Change();
	           timeCounter1 = 0;
	       }
	       Check();
		}
	  
	}
	void Change()
	{
	   
	   // Integer arguments make Range exclusive at the top, so stopTime is 1 to 4 and moveTime 1
	   // to 19 seconds.
	   stopTime = UnityEngine.Random.Range(1, 5);
	   moveTime = UnityEngine.Random.Range(1, 20);
	   // Each new leg heads along a random diagonal until Check reflects it. speed is the tap walk's
	   // duration, so the step shrinks as it grows: speed 1 gives 0.05 per frame, the halved 0.5 gives 0.1.
	   vel_x = (Random.value < 0.5f ? -1 : 1)/(speed*20);
	   vel_y = (Random.value < 0.5f ? -1 : 1)/(speed*20);

	}

	void Check()
	{
	   // Example: x at 7.6 exceeds 7.52, so vel_x flips sign and x is set back to 7.52.
	   if (transform.localPosition.x > maxPos_x)
	   {
	       vel_x = -vel_x;
	       transform.localPosition = new Vector3(maxPos_x, transform.localPosition.y, -0.1f);
	   }
	   if (transform.localPosition.x < minPos_x)
	   {
	       vel_x = -vel_x;
	       transform.localPosition = new Vector3(minPos_x, transform.localPosition.y, -0.1f);
	   }
	   if (transform.localPosition.y > maxPos_y)
	   {
	       vel_y = -vel_y;
	       transform.localPosition = new Vector3(transform.localPosition.x, maxPos_y, -0.1f);
	   }
	   if (transform.localPosition.y < minPos_y)
	   {
	       vel_y = -vel_y;
	       transform.localPosition = new Vector3(transform.localPosition.x, minPos_y, -0.1f);
	   }
	}
	void OnTriggerEnter(Collider c)
		 {
		 
		 // Runs only on the object tagged Player; resetting scale to 1 first makes every shake
		 // start from the same size, and disabling the enemy's BoxCollider keeps it from
		 // triggering twice.
		 if(transform.tag =="Player" && c.transform.tag == "en" && canmove)
		 {
		 transform.localScale = new Vector3(1,1,1);
		 transform.DOShakeScale(0.2f,0.1f,2);
		 c.transform.GetComponent<BoxCollider>().enabled = false;
		GameObject.FindGameObjectWithTag("controller").SendMessage("makesoul",c.gameObject);
		 }
		 }

   public void changespeed(Object a)
		 {
		 
		 // Unboxing needs an exact boxed float; a boxed int or double throws InvalidCastException.
		 speed = (float)a;
		 }
   public void movecan(Object m)
		 {
		 
		 // The argument must be a boxed bool or the cast throws.
		 canmove = (bool)m;
		 }
}
