using UnityEngine;

/// <summary>
/// The level's load bar, scaled against the three-star load, with the one- and two-star marks.
/// </summary>
public class ProgressBar : MonoBehaviour {
  public RectTransform fill;
  public RectTransform star1;
  public RectTransform star2;

  public void SetValues (float load1, float load2, float load3) {
    float w = GetComponent<RectTransform> ().rect.width;
    star1.anchoredPosition = new Vector2 (w * load1 / load3, 0);
    star2.anchoredPosition = new Vector2 (w * load2 / load3, 0);
  }

  public void SetProgress (float value) {
    fill.sizeDelta = new Vector2 (GetComponent<RectTransform> ().rect.width * Mathf.Min (value, 1), fill.sizeDelta.y);
  }
}
