/*
 * Builds in code the object tree that the game's scripts expect, then drives it from outside.
 * Build calls Engine.Reset first, so any earlier scene is dropped. Go makes a UI object wherever
 * the parent is one, so everything below the Canvas carries a RectTransform; Btn wires buttons to
 * GameController methods, and Hidden keeps objects that are only ever copied inactive. Click, Back
 * and Wait act on that scene and advance it in 0.02 s frames, Drag moves a scroll list without
 * running a frame, and Show prints the visible UI.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code the scene that Unity would load, every object and inspector
/// field that the scripts use, and plays it through the commands of the start program.
/// </summary>
public static class Scene {
  /// <summary>
  /// No frame runs here, so no Awake or Start has been called when Build returns; the first
  /// Engine.Frame afterwards wakes every active behaviour built here.
  /// </summary>
  public static GameController Build () {
    Engine.Reset ();
    var cam = Go ("Main Camera", null);
    cam.AddComponent<Camera> ();
    var game = cam.AddComponent<GameController> ();
    var cargo = cam.AddComponent<CargoList> ();
    var ads = cam.AddComponent<AdmobAdvertisments> ();
    ads.bannerId = "banner-id";
    ads.interId = "interstitial-id";
    cam.AddComponent<GoogleAnalyticsV3> ();
    cam.AddComponent<Sharer> ();

    var sounds = game.sounds = Go ("Sounds", null);
    AudioSource Sound (string name) => Go (name, sounds).AddComponent<AudioSource> ();
    game.musicMenu = Sound ("MusicMenu");
    game.musicLevel = Sound ("MusicLevel");
    game.SoundButton = Sound ("SoundButton");
    game.SoundLose = Sound ("SoundLose");
    game.SoundVictory = Sound ("SoundVictory");
    var underwater = Sound ("SoundUnderwater");
    var gudok = Sound ("SoundGudok");
    var loading = Sound ("SoundCargo");

    var canvas = new GameObject ("Canvas", true);
    var menu = game.menu = Go ("Menu", canvas);
    game.startButton = Btn ("Start", menu, game.GoLevelsFromMenu);
    var sound = Btn ("Sound", menu, game.ClickSound).gameObject;
    game.sound_on = new[] { Go ("SoundOn", sound) };
    game.sound_off = new[] { Go ("SoundOff", sound) };
    Btn ("MoreGames", menu, game.MoreGames);
    game.adBtn = Btn ("RemoveAds", menu, game.BuyAd).gameObject;
    game.adBtn2 = Btn ("RemoveAds2", menu, game.BuyAd).gameObject;
    Btn ("Restore", menu, game.RestoreTransactions);
    Btn ("Quit", menu, game.Quit);

    var levels = game.levels = Go ("Levels", canvas);
    var list = Go ("LevelList", levels);
    // ScrollRect and ScrollRectSnap sit on LevelList itself, because ScrollRectSnap finds the
    // ScrollRect with GetComponent and Drag looks up both on the object named LevelList.
    var picker = game.levelsList = list.AddComponent<LevelListController> ();
    list.AddComponent<ScrollRect> ();
    list.AddComponent<ScrollRectSnap> ();
    picker.game = game;
    picker.view = Go ("View", list, 800, 480);
    picker.content = Go ("Content", picker.view);
    picker.pager = Go ("Pager", levels, 200, 20);
    // Page, Level and Dot start inactive, so Click and Show pass them over, and a copy made by
    // Instantiate keeps that inactive flag.
    picker.pageTpl = Hidden (Go ("Page", list));
    picker.levIcon = Hidden (Go ("Level", list));
    picker.levIcon.AddComponent<Button> ();
    Img ("Frame", picker.levIcon);
    Img ("Stars", picker.levIcon);
    Go ("Number", picker.levIcon).AddComponent<Text> ();
    picker.pagerIcon = Hidden (Img ("Dot", list).gameObject);
    picker.pagerIcon.GetComponent<Image> ().sprite = new Sprite ("dot");
    picker.openedSprite = new Sprite ("opened");
    picker.closedSprite = new Sprite ("closed");
    picker.star1Sprite = new Sprite ("star1");
    picker.star2Sprite = new Sprite ("star2");
    picker.star3Sprite = new Sprite ("star3");
    Btn ("Back", levels, game.GoMenu);

    var ui = game.ui = Go ("UI", canvas);
    game.timer = Go ("Timer", ui).AddComponent<Text> ();
    game.timer.gameObject.AddComponent<Animator> ();
    // ProgressBar measures against this width of 300: SetValues (10, 20, 30) puts Star1 at 100 and
    // Star2 at 200, and SetProgress (0.5) makes the fill 150 wide, with anything above 1 held at
    // 300.
    var bar = Go ("Progress", ui, 300, 20);
    game.progress = bar.AddComponent<ProgressBar> ();
    game.progress.fill = (RectTransform) Go ("Fill", bar, 0, 20).transform;
    game.progress.star1 = (RectTransform) Go ("Star1", bar).transform;
    game.progress.star2 = (RectTransform) Go ("Star2", bar).transform;
    cargo.list = Go ("Cargo", ui, 100, 300);
    cargo.btnTemplate = Hidden (Go ("CargoBtn", ui));
    var cargoBtn = Img ("Button", cargo.btnTemplate).gameObject;
    cargoBtn.AddComponent<Button> ();
    Go ("Weight", cargoBtn).AddComponent<Text> ();
    // Spawner.LoadShip takes the container's sprite from cargoView by the cargo index it is given,
    // so with id 1 the box shows box_medium.
    cargo.cargoButton = new[] { new Sprite ("small"), new Sprite ("medium"), new Sprite ("large") };
    cargo.cargoView = new[] { new Sprite ("box_small"), new Sprite ("box_medium"), new Sprite ("box_large") };
    cargo.cargoWeight = new float[] { 5, 10, 15 };
    Btn ("Send", ui, game.SendShip);
    Btn ("Pause", ui, game.Pause);
    game.pause = Go ("PausePanel", ui);
    Btn ("Continue", game.pause, game.Continue);
    Btn ("ToLevels", game.pause, game.GoLevels);
    Btn ("ToMenu", game.pause, game.GoMenu);
    game.tutorial = Go ("Tutorial", ui).AddComponent<TutorialController> ();
    game.tutorial.text = Go ("Hint", game.tutorial.gameObject).AddComponent<Text> ();
    game.tutorial.hint = game.tutorial.text.gameObject;

    var end = Go ("EndDialog", canvas);
    game.endDialog = end.AddComponent<WinMenuController> ();
    game.endDialog.game = game;
    game.endDialog.title = Go ("Title", end).AddComponent<Text> ();
    game.endDialog.stars = Img ("Stars", end);
    Btn ("Repeat", end, game.RepeatGame);
    // WinMenuController.Show turns Next on only for a win, so after a loss a click on Next finds
    // nothing to press.
    game.endDialog.next = Btn ("Next", end, game.GoNextLevel).gameObject;
    Btn ("ToLevels", end, game.GoLevels);
    Btn ("Share", end, game.Share);

    game.shareScr = Hidden (Go ("ShareScreen", canvas, 400, 300));
    game.shareImage = (RectTransform) game.shareScr.transform;
    var shareText = Go ("ShareText", game.shareScr, 400, 40);
    game.shareText = shareText.AddComponent<Text> ();
    shareText.AddComponent<FontFitter> ();
    game.starsShare = Img ("StarsShare", game.shareScr).gameObject;

    var fader = Go ("Fader", null);
    fader.AddComponent<SpriteRenderer> ();
    game.fader = fader.AddComponent<FaderController> ();
    game.selfAd = Go ("SelfAd", null).AddComponent<SelfAdSystem> ();
    game.ship = Go ("MenuShip", null);
    game.ship.AddComponent<Animator> ().AddEvent ("Out", 1, g => game.GoLevels (false));

    // Spawner.Next parents each new ship under this object and destroys the inactive objects
    // there; the hidden ship templates are roots, so they are never touched.
    var spawner = game.spawner = Go ("Spawner", null).AddComponent<Spawner> ();
    spawner.game = game;
    spawner.harbor = Go ("Harbor", null).transform;
    spawner.harbor.position = new Vector3 (0, -2, 0);
    GameObject Ship (string name, float space) {
      var ship = Hidden (Go (name, null));
      var c = ship.AddComponent<CargoShip> ();
      c.space = space;
      c.SoundUnderwater = underwater;
      c.SoundGudok = gudok;
      c.SoundCargo = loading;
      // The end action finds CargoShip on the object it is handed instead of capturing ship, so on
      // an Instantiate copy it reaches the copy's CargoShip rather than the hidden template's.
      ship.AddComponent<Animator> ().AddEvent ("GoDown", 1, g => g.GetComponent<CargoShip> ().Failed ());
      Go ("Deck", ship);
      Go ("Waterline", ship);
      return ship;
    }
    spawner.ships = new[] { Ship ("Ship0", 10), Ship ("Ship1", 20), Ship ("Ship2", 30) };
    spawner.container = Hidden (Go ("Container", null));
    spawner.container.AddComponent<Container> ();
    spawner.container.AddComponent<SpriteRenderer> ();
    return game;
  }

  static GameObject Go (string name, GameObject parent, float w = 0, float h = 0) {
    // The new object is a UI object exactly when the parent's transform is a RectTransform; a null
    // parent gives a plain root.
    var g = new GameObject (name, parent?.transform is RectTransform);
    g.transform.SetParent (parent?.transform);
    if (g.transform is RectTransform r) r.sizeDelta = new Vector2 (w, h);
    return g;
  }

  static GameObject Hidden (GameObject g) {
    g.SetActive (false);
    return g;
  }

  static Image Img (string name, GameObject parent) => Go (name, parent).AddComponent<Image> ();

  static Button Btn (string name, GameObject parent, UnityAction click) {
    var b = Go (name, parent).AddComponent<Button> ();
    b.onClick.AddListener (click);
    return b;
  }

  /// <summary>
  /// Presses the first active, pressable Button on the n-th active object of that name or below
  /// it, then runs a frame.
  /// </summary>
  public static bool Click (string name, int n = 0) {
    // n counts only active matches in scene order: with both the pause panel and the end dialog
    // shown, ToLevels 0 is the pause panel's button and ToLevels 1 the dialog's; with the panel
    // hidden, 0 is the dialog's.
    var target = Engine.Objects ().Where (g => g.name == name && g.activeInHierarchy).ElementAtOrDefault (n);
    // Tree lists the target first, then its descendants depth first, so a Button on the target
    // itself wins; hidden, disabled or non-interactable buttons are skipped.
    var button = target == null ? null : Engine.Tree (target).Select (g => g.GetComponent<Button> ())
      .FirstOrDefault (b => b != null && b.gameObject.activeInHierarchy && b.enabled && b.interactable);
    // A name that matches nothing prints a note and returns false instead of throwing, so one
    // mistyped command does not end the run.
    if (button == null) {
      Console.WriteLine ("Nothing to press at " + name + " " + n);
      return false;
    }
    button.onClick.Invoke ();
    Engine.Frame (0.02f);
    return true;
  }

  /// <summary>
  /// Holds Escape for one frame and lets it go in the next.
  /// </summary>
  public static void Back () {
    // The key counts as down for this one frame only, and the next frame runs with no key held, so
    // it is seen as released again.
    Engine.Frame (0.02f, KeyCode.Escape);
    Engine.Frame (0.02f);
  }

  public static void Wait (float seconds) {
    // The frame count is seconds / 0.02 rounded, so wait 1 runs 50 frames and wait 0.5 runs 25.
    for (int i = 0; i < Math.Round (seconds / 0.02f); i++) Engine.Frame (0.02f);
  }

  public static void Drag (string name, float x) {
    var g = Engine.Objects ().First (o => o.name == name);
    var scroll = g.GetComponent<ScrollRect> ();
    scroll.normalizedPosition = new Vector2 (x, scroll.normalizedPosition.y);
    // The end of the drag is raised by hand, so ScrollRectSnap snaps at once: with 3 pages, x =
    // 0.3 becomes Round (0.6) / 2 = 0.5.
    g.GetComponent<IEndDragHandler> ().OnEndDrag (new PointerEventData ());
  }

  /// <summary>
  /// Prints each active object under the Canvas with its Text, its Image's sprite, and whether its
  /// Button can be pressed.
  /// </summary>
  public static void Show () {
    foreach (var g in Engine.Tree (Engine.Objects ().First (o => o.name == "Canvas")).Skip (1).Where (o => o.activeInHierarchy)) {
      var line = g.name;
      // Two spaces go in for each ancestor between the object and the Canvas: Menu gets none and
      // Menu's Start button gets two.
      for (var t = g.transform.parent; t.parent != null; t = t.parent) line = "  " + line;
      var text = g.GetComponent<Text> ();
      var image = g.GetComponent<Image> ();
      var button = g.GetComponent<Button> ();
      // Line breaks, as in the two-part first hint, are flattened so that each object stays on one
      // printed line.
      if (text != null) line += " \"" + text.text.Replace ("\n", " ") + "\"";
      if (image != null && image.enabled && image.sprite != null) line += " [" + image.sprite.name + "]";
      if (button != null) line += button.enabled && button.interactable ? " (press)" : " (closed)";
      Console.WriteLine (line);
    }
  }
}
