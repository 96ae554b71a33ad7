/*
 * Runs the splash screen: it initializes the ad SDK and preloads an ad, starts fading the UISprite
 * 2 seconds later and loads scene index 1 at 3 seconds. The fade depends on frame rate; at 60
 * frames per second, 0.02 per frame reaches zero in about 0.83 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class init : MonoBehaviour
{

    bool fade;
    // Use this for initialization
    void Start()
    {
        Together.TGSDK.Initialize("YOUR_TGSDK_APP_ID");
        Together.TGSDK.PreloadAd();
        Invoke("startfade", 2);
        Invoke("game", 3);
    }

    // Update is called once per frame
    void Update()
    {
        if (fade)
        {
            GetComponent<UISprite>().alpha -= 0.02f;
        }
    }
    public void game()
    {

        SceneManager.LoadScene(1);
    }
    void startfade()
    {
        fade = true;
    }
}
