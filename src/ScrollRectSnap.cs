using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Brings the level list to the nearest page when a drag ends.
/// </summary>
public class ScrollRectSnap : MonoBehaviour, IEndDragHandler {
  int pages = 1;

  public void Init (int pages) {
    this.pages = pages;
  }

  public void OnEndDrag (PointerEventData eventData) {
    if (pages < 2) return;
    ScrollRect scroll = GetComponent<ScrollRect> ();
    float x = Mathf.Round (scroll.normalizedPosition.x * (pages - 1)) / (pages - 1);
    scroll.normalizedPosition = new Vector2 (x, scroll.normalizedPosition.y);
  }
}
