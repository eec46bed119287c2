/*
 * Builds the paged level-selection grid from the Levels table and the progress stored by
 * GameController. It first destroys the old pages and pager dots. It then places each level as an
 * icon in a 4-by-3 grid, starting a new page and pager dot every 12 levels. Each icon is unlocked
 * or locked by the opened-level count, and unlocked icons start their level on click.
 * GameController calls MakeScreen again after a win so new unlocks and stars appear.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LevelListController : MonoBehaviour {
  private int ON_PAGE_W = 4;
  private int ON_PAGE_H = 3;
  public GameController game;
  public GameObject content;
  public GameObject view;
  public GameObject levIcon;
  public GameObject pageTpl;
  public GameObject pager;
  public GameObject pagerIcon;
  public Sprite openedSprite;
  public Sprite closedSprite;
  public Sprite star1Sprite;
  public Sprite star2Sprite;
  public Sprite star3Sprite;
  
  void Start() {
    MakeScreen ();
  }

	public void MakeScreen () {
	  foreach (Transform t in content.transform) {
	    Destroy (t.gameObject);
	  }
    foreach (Transform t in pager.transform) {
      Destroy (t.gameObject);
    }
	  float viewH = view.GetComponent<RectTransform>().rect.height;
	  float viewW = view.GetComponent<RectTransform>().rect.width;
    // Page count rounds up: 36 levels at 12 per page gives 3 pages, and 37 would give 4.
    int pages = (int) Mathf.Ceil ((float) game.levelsInfo.Count() / (ON_PAGE_W * ON_PAGE_H));
	  float contentWidth = viewW * (pages - 1);
	  // One grid cell is the view split into 4 columns and 3 rows.
	  float offset = viewW / ON_PAGE_W;
	  float offsetV = viewH / ON_PAGE_H;
	  content.GetComponent <RectTransform>().sizeDelta = new Vector2 (contentWidth, viewH);
	  content.GetComponent <RectTransform>().anchoredPosition = new Vector2 (0, 0);
	  content.GetComponent<RectTransform>().offsetMax = new Vector3 (contentWidth, 0);
	  content.GetComponent<RectTransform>().offsetMin = new Vector3 (0, 0);
    float pagerH = pager.GetComponent <RectTransform> ().rect.height;
    float pagerMul = 1.5f;
    float pagerDist = pagerH * pagerMul;
    float pagerW = pager.GetComponent <RectTransform> ().rect.width;
    GameObject page = null;

    for (int e = 0; e < game.levelsInfo.Count(); e++) {
      if (e % (ON_PAGE_W*ON_PAGE_H) == 0) {
        page = GameObject.Instantiate (pageTpl);
        page.SetActive (true);
        page.transform.SetParent(content.transform);
        page.GetComponent <RectTransform>().sizeDelta = new Vector2(viewW, viewH);
        page.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // Each page takes its own view-wide slot along the content. With integer division by 12,
        // page 1 (levels 12 to 23) spans x from viewW to 2*viewW.
        page.GetComponent<RectTransform>().offsetMax = new Vector3(viewW*(e/(ON_PAGE_W*ON_PAGE_H)+1), 0);
        page.GetComponent<RectTransform>().offsetMin = new Vector3(viewW*(e/(ON_PAGE_W*ON_PAGE_H)), 0);
        GameObject pagerObj = GameObject.Instantiate (pagerIcon);
        pagerObj.transform.SetParent(pager.transform);
        pagerObj.SetActive(true);
        pagerObj.GetComponent<RectTransform>().sizeDelta = new Vector2(pagerH, pagerH);
        pagerObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // Centres the row of pager dots. Dots are pagerDist (1.5 times the pager height) apart;
        // the row is shifted left by half its total width and right by half the pager width, plus
        // a quarter of the gap.
        float delta = pagerDist * (e/(ON_PAGE_W*ON_PAGE_H)) - pages*pagerDist/2 + (pagerW/2) + (pagerDist - pagerH)/4;
        pagerObj.GetComponent<RectTransform>().offsetMax = new Vector3(delta+pagerDist, pagerH);
        pagerObj.GetComponent<RectTransform>().offsetMin = new Vector3(delta, 0);
      }

	    GameObject lev = GameObject.Instantiate (levIcon);
	    lev.transform.SetParent (page.transform);
      lev.GetComponent <RectTransform>().sizeDelta = new Vector2(offset*1.05f, offsetV*0.95f);
      // Column is e mod 4 and row is (e div 4) mod 3, counted down from the top. For example, e =
      // 13 lands on page 1, column 1, row 0.
      lev.GetComponent <RectTransform>().anchoredPosition = new Vector2(offset*(e%ON_PAGE_W), viewH - offsetV*((e/ON_PAGE_W)%ON_PAGE_H));

	    if (game.openedLevel() > e) {
				// A per-iteration copy, so each click listener keeps its own index rather than
				// sharing the loop variable.
				int ii = e;
				lev.GetComponent <Button>().onClick.AddListener(() => onClick(ii));
			  lev.transform.GetChild (0).GetComponent <Image>().sprite = openedSprite;
			  lev.transform.GetChild (1).GetComponent <Image>().enabled = true;
			  lev.transform.GetChild (2).GetComponent <Text>().text = "";
		    // Stars 1 to 3 show the matching sprite; a level not yet won hides the star image and
		    // shows its 1-based number instead.
		    switch (game.openedLevelStatus (e)) {
		    case 1 : lev.transform.GetChild (1).GetComponent <Image>().sprite = star1Sprite; break;
		    case 2 : lev.transform.GetChild (1).GetComponent <Image>().sprite = star2Sprite; break;
		    case 3 : lev.transform.GetChild (1).GetComponent <Image>().sprite = star3Sprite; break;
		    default: lev.transform.GetChild (1).GetComponent <Image>().enabled = false;
		      lev.transform.GetChild (2).GetComponent <Text>().text = (e+1).ToString ();
		      break;
		    }
      } else {
        lev.transform.GetChild (0).GetComponent <Image>().sprite = closedSprite;
        lev.transform.GetChild (1).GetComponent <Image>().enabled = false;
				// Locked levels get no listener, and their Button component is disabled.
				lev.GetComponent <Button>().enabled = false;
				lev.transform.GetChild (2).GetComponent <Text>().text = "";
      }
		  lev.SetActive(true);
	  }

    GetComponent<ScrollRectSnap> ().Init (pages);
    GetComponent<ScrollRect> ().normalizedPosition = new Vector2 (0, 1);
  }

  public void onClick (int level) {
    game.StartGame (level);
  }
}
