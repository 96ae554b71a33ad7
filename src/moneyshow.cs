/*
 * Floats this sprite upward over two seconds while fading it and its child text, then destroys
 * both once the sprite fade ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Moneyshow : MonoBehaviour {

	private GameObject factory;

	private byte c=255;

	// Use this for initialization
	void Start () {
		factory = GameObject.FindGameObjectWithTag ("factory");
		transform.DOMoveY (factory.transform.position.y+factory.GetComponent<SpriteRenderer>().sprite.rect.height/2/50+1, 2);
		transform.GetComponent<SpriteRenderer> ().DOFade (0, 2.1f).onComplete = () => {
			Destroy(transform.GetChild(0).gameObject);
			Destroy(gameObject);
		};
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha drops by 2 each frame and clamps at 0, so the text is fully transparent after
		// about 128 frames.
		c = (byte)Mathf.Max (0, c - 2);
		transform.GetChild(0).GetComponent<TextMesh> ().color = new Color32 (0, 0, 0, c);
	}
}
