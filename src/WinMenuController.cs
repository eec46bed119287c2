using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end dialog of a level: its title, and on a win the stars and the next-level button.
/// </summary>
public class WinMenuController : MonoBehaviour {
  public GameController game;
  public Text title;
  public Image stars;
  public GameObject next;

  public void Show (bool win, int starsCount, int levelNumber) {
    gameObject.SetActive (true);
    title.text = string.Format (Localizator.s ("level"), levelNumber);
    stars.gameObject.SetActive (win);
    next.SetActive (win);
    switch (starsCount) {
    case 2 : stars.sprite = game.levelsList.star2Sprite; break;
    case 3 : stars.sprite = game.levelsList.star3Sprite; break;
    default : stars.sprite = game.levelsList.star1Sprite; break;
    }
    game.ShowAd ();
  }
}
