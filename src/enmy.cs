/*
 * A wandering enemy that walks in random straight legs inside the same bounds as the player. Start
 * turns on the walk animation, picks the first leg and finds the object tagged Player. Update
 * steps by the velocity each frame for moveTime seconds, then picks a new leg, and it calls Check
 * every frame. While the player stands still, Check casts short rays ahead and turns the enemy
 * back if the player is in the way, then it bounces the enemy off the bounds. The facing is shown
 * through the sign of the x scale, negative when moving right.
 */
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class enmy : MonoBehaviour
{

    float stopTime;
    float moveTime;
    float vel_x;
    float vel_y;
    float vel_z;
    float timeCounter1 = 0;

    float maxPos_x = 7.52f;
    float maxPos_y = 4f;
    float minPos_x = -8.33f;
    float minPos_y = -8.4f;

    GameObject durk;

    // Use this for initialization
    void Start()
    {

        GetComponent<Animator>().SetBool(Animator.StringToHash("walk"), true);
        Change();
        durk = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        timeCounter1 += Time.deltaTime;
        if (timeCounter1 < moveTime)
        {
            transform.Translate(vel_x, vel_y, 0, Space.World);

        }
        else
        {
            Change();
            timeCounter1 = 0;
        }
        Check();
    }
    void Change()
    {

        stopTime = UnityEngine.Random.Range(1, 5);
        moveTime = UnityEngine.Random.Range(1, 20);
        // Float Range includes both ends, so each axis moves up to 0.1 per frame, and a vel_x of
        // exactly 0 counts as facing right.
        vel_x = UnityEngine.Random.Range(-0.1f, 0.1f);
        vel_y = UnityEngine.Random.Range(-0.1f, 0.1f);
        if (vel_x >= 0)
        {
            transform.localScale = new Vector3(-0.4f, 0.4f, 1);
        }
        else
        {
            transform.localScale = new Vector3(0.4f, 0.4f, 1);
        }

    }

    void Check()
    {
        // A Unity object tests false when it was never found or has been destroyed, so this skips
        // the avoidance step.
        if (durk)
        {
            // Avoidance only applies while the player's ismove is false.
            if (!durk.GetComponent<Durkmove>().ismove)
            {
                RaycastHit hit;
                Vector3 fwd = new Vector3();
                // TransformDirection uses rotation only, so the localScale flip does not turn the
                // ray around.
                if (vel_x > 0)
                {
                    fwd = transform.TransformDirection(Vector2.right);
                }
                else
                {
                    fwd = transform.TransformDirection(Vector2.left);
                }
                // The three 3D rays, each 2 units long, are tried as an else-if chain: the first
                // ray that hits anything decides, so a non-player hit at the centre prevents the
                // offset rays from being cast.
                if (Physics.Raycast(transform.position, fwd, out hit, 2))
                {


                    if (hit.transform.tag == "Player")
                    {
                        vel_x = -vel_x;

                        if (vel_x > 0)
                        {
                            transform.localScale = new Vector3(-0.4f, 0.4f, 1);
                        }
                        else
                        {
                            transform.localScale = new Vector3(0.4f, 0.4f, 1);
                        }
                    }

                }
                else if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y - 2, 0), fwd, out hit, 2))
                {

                    if (hit.transform.tag == "Player")
                    {
                        vel_x = -vel_x;
                        if (vel_x > 0)
                        {
                            transform.localScale = new Vector3(-0.4f, 0.4f, 1);
                        }
                        else
                        {
                            transform.localScale = new Vector3(0.4f, 0.4f, 1);
                        }
                    }
                }
                else if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 2, 0), fwd, out hit, 2))
                {



                    if (hit.transform.tag == "Player")
                    {
                        vel_x = -vel_x;
                        if (vel_x > 0)
                        {
                            transform.localScale = new Vector3(-0.4f, 0.4f, 1);
                        }
                        else
                        {
                            transform.localScale = new Vector3(0.4f, 0.4f, 1);
                        }
                    }

                }
            }
        }
        // At each x bound the facing is set straight away: the right edge faces left with scale
        // 0.4, and the left edge faces right with scale -0.4.
        if (transform.localPosition.x > maxPos_x)
        {
            transform.localScale = new Vector3(0.4f, 0.4f, 1);
            vel_x = -vel_x;
            transform.localPosition = new Vector3(maxPos_x, transform.localPosition.y, -0.1f);
        }
        if (transform.localPosition.x < minPos_x)
        {
            transform.localScale = new Vector3(-0.4f, 0.4f, 1);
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

    public void die()
    {
    }



}
