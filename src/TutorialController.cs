using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the hints of the first level, each at most once until the next Clear.
/// </summary>
public class TutorialController : MonoBehaviour {
  public GameObject hint;
  public Text text;
  bool shown1, shown2, shown4;

  public void Clear () {
    hint.SetActive (false);
    shown1 = shown2 = shown4 = false;
  }

  public void ShowHint1 () {
    if (!shown1) Show (Localizator.s ("hint1") + "\n" + Localizator.s ("hint11"));
    shown1 = true;
  }

  public void ShowHint2 () {
    if (!shown2) Show (Localizator.s ("hint2"));
    shown2 = true;
  }

  public void ShowHint4 () {
    if (!shown4) Show (Localizator.s ("hint4"));
    shown4 = true;
  }

  void Show (string s) {
    text.text = s;
    hint.SetActive (true);
  }
}
