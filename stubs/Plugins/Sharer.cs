// Stand-in for the share plug-in, the device's share sheet: prints what it would share.
using UnityEngine;

public class Sharer : MonoBehaviour {
  public void Share(RectTransform image, string title, string text) {
    Debug.Log("Share: " + title + " | " + text + " | picture of " + image.gameObject.name);
  }
}
