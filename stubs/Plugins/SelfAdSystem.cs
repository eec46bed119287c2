// Stand-in for the self-promotion ad plug-in: prints the ad it would show.
using UnityEngine;

public class SelfAdSystem : MonoBehaviour {
  public void ShowAd() {
    Debug.Log("SelfAd: the self-promotion ad is shown");
  }
}
