using UnityEngine;

public class TipLabel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke ("des",1.5f);
	}
	
	// Update is called once per frame
	void Update () {
		// Fades per frame, so fade speed depends on frame rate.
		this.GetComponent<UILabel>().alpha-=0.01f;
	}

	void des()
	{
		Destroy (gameObject);
	}
}
