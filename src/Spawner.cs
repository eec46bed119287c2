using UnityEngine;

/// <summary>
/// Runs the harbour of a level: ships come one at a time, each of a type drawn by the level's
/// shares, dock, take containers and leave. Ships and containers live under this transform.
/// </summary>
public class Spawner : MonoBehaviour {
  public GameController game;
  public Transform harbor;
  public GameObject[] ships;
  public GameObject container;
  public float startX = -20;
  public float seaX = 20;
  public float containerW = 1;
  public float containerH = 1;

  Levels.LevelInfo level;
  CargoShip coming;
  CargoShip docked;
  bool spawning;

  public void StartSpawn (Levels.LevelInfo info) {
    info.SetVSum ();
    level = info;
    spawning = true;
    docked = null;
    Next ();
  }

  public void StopSpawn () {
    spawning = false;
    coming = null;
    docked = null;
  }

  /// <summary>
  /// Ships gone from sight are dropped, and a new ship of a type drawn by the shares sets out.
  /// </summary>
  void Next () {
    if (!spawning) return;
    foreach (Transform t in transform) {
      if (!t.gameObject.activeSelf) Destroy (t.gameObject);
    }
    int type = 0;
    float r = Random.value * level.vsum;
    while (type < level.v.Length - 1 && (r -= level.v[type]) >= 0) type++;
    GameObject ship = Instantiate (ships[type]);
    ship.transform.SetParent (transform);
    coming = ship.GetComponent<CargoShip> ();
    coming.spawn = this;
    coming.GoToHarbor (harbor, startX);
  }

  public void AtHarbor () {
    docked = coming;
    Debug.Log ("Ship at harbor");
    game.ShowHint1 ();
  }

  public void NonHarbor () {
    docked = null;
    Next ();
  }

  public void LoadShip (float weight, int id) {
    if (docked == null) return;
    GameObject box = Instantiate (container);
    box.GetComponent<SpriteRenderer> ().sprite = game.GetComponent<CargoList> ().cargoView[id];
    docked.Load (weight, box, containerW, containerH);
    game.ShowHint11 ();
  }

  public float Send () {
    if (docked == null) return 0;
    float load = docked.GoToSea (seaX);
    game.ShowHint4 ();
    return load;
  }

  public void Loose () {
    game.Loose ();
  }
}
