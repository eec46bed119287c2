/*
 * Eases a sprite's alpha toward a target each frame by 1/speed of the remaining gap, then snaps to
 * it, disabling the renderer at zero alpha.
 */
using UnityEngine;

public class FaderController : MonoBehaviour {

	private float tAlpha;
	private SpriteRenderer sr;
	float speed = 30f;
	void Start () {
		sr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Mathf.Abs(sr.color.a - tAlpha) > 0.02f) {
			// With speed 30 and a gap of 0.6, alpha moves 0.02 this frame.
			sr.color += new Color(0,0,0,(tAlpha - sr.color.a) / speed);
		} else {
			sr.color = new Color(1,1,1,tAlpha);
		}
		if (sr.color.a == 0) {
			sr.enabled = false;
		} else {
			sr.enabled = true;
		}
	}

	public void Fade(float from, float to, float speed) {
		sr.color = new Color(1,1,1,from);
		tAlpha = to;
		this.speed = speed;
	}
}
