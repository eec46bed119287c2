/*
 * Sets a Text's font size to its RectTransform height, retrying each frame until the truncated
 * height is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour {
	int height = 0;

	void Update () {
		if (height == 0) {
			height = (int)GetComponent<RectTransform>().rect.height;
			if (height > 0)
				GetComponent<Text>().fontSize = height;
		}
	}

	public void SetSize() {
		height = (int)GetComponent<RectTransform>().rect.height;
		if (height > 0)
			GetComponent<Text>().fontSize = height;
	}
}
