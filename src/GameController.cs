/*
 * Drives the game's screens and one timed round at a time. It switches among the main menu, the
 * level list and the play UI, runs the countdown in Update, adds each sent ship's load to a
 * running total, and turns that total into a star result when time runs out or the top target is
 * reached. Progress is kept in PlayerPrefs: the opened-level count, the best stars per level and
 * the sound flag. LevelListController reads these back to draw the level grid. The Soomla store's
 * initialization event decides whether the ad buttons show, and buying the no-ads item hides them.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class GameController : MonoBehaviour {
  
  public GoogleAnalyticsV3 gAnalitycs;
  AdmobAdvertisments ads;
  public SelfAdSystem selfAd;
  public Button startButton;
  public GameObject ui;
  public GameObject menu;
  public GameObject levels;
  public GameObject adBtn;
  public GameObject adBtn2;
  public GameObject pause;
  public GameObject ship;
  public GameObject shareScr;
  public GameObject starsShare;
  public WinMenuController endDialog;
  public FaderController fader;

  public Spawner spawner;
	
  CargoList cargos;
  /// <summary>
  /// Screen state read by Update: 0 for the menu or level list, 1 while a level plays, 2 once the
  /// end dialog is shown. StopGame resets it to 0, so StartGame must set it to 1 after calling
  /// StopGame.
  /// </summary>
  int gameState = 0;
  public Levels levelsInfo;
  public LevelListController levelsList;
  public GameObject[] sound_on;
  public GameObject[] sound_off;
  public GameObject sounds;
  public TutorialController tutorial;
  public AudioSource musicLevel;
  public AudioSource musicMenu;
  public AudioSource SoundButton;
  public AudioSource SoundLose;
  public AudioSource SoundVictory;
  int curLevel = 0;
  public ProgressBar progress;
  public Text timer;
  public Text shareText;
  Animator timerAnim;

  /// <summary>
  /// Seconds elapsed in the current level; each frame it is compared with atLevelTime.
  /// </summary>
  float gameTimer = 0;
  /// <summary>
  /// Sum of the loads returned by spawner.Send during the level; FinWin compares it with the three
  /// targets.
  /// </summary>
  float gameLoad = 0;
  float atLevelTime;
  /// <summary>
  /// Load targets for one, two and three stars, copied from the level data in StartGame. needLoad3
  /// is also the value that fills the progress bar completely.
  /// </summary>
  float needLoad1;
  float needLoad2;
  float needLoad3;
  public bool isPaused;
  public RectTransform shareImage;
  public GameObject proto;

  /* GamePlay */
  public bool AD_REMOVED = true;

  public float star1proc = 10;
  public float star2proc = 20;
  public float star3proc = 30;

  /// <summary>
  /// Edge detection for the Escape (back) key: backPressed is true only on the first frame the key
  /// is held, so one press triggers one action.
  /// </summary>
  bool backHeld = false;
  bool backPressed = false;

  /// <summary>
  /// Counts visits to the level list; every third visit shows selfAd.
  /// </summary>
  int sAdCnt;

  /// <summary>
  /// Components are fetched here, before Start, so that GoMenu and the store handlers set up in
  /// Start can use them. Both ad buttons start hidden until the store reports whether no-ads was
  /// bought.
  /// </summary>
  void Awake () {
    levelsInfo = new Levels ();
    ads = this.GetComponent<AdmobAdvertisments> ();
    gAnalitycs = this.GetComponent<GoogleAnalyticsV3>();
    cargos = this.GetComponent<CargoList>();
    timerAnim = timer.GetComponent<Animator> ();
    adBtn.SetActive (false);
    adBtn2.SetActive (false);
  }

  /// <summary>
  /// GoMenu runs first to put the UI into menu state. The purchase and initialization handlers are
  /// subscribed before SoomlaStore.Initialize, so they are in place when the store raises its
  /// events; the initialization handler ends in InitAd.
  /// </summary>
  void Start () {
    GoMenu ();
    StoreEvents.OnItemPurchased += OnItemPurchased;
    StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
    SoomlaStore.Initialize(new InApps());
    SoomlaStore.StartIabServiceInBg();
    setSoundAndMusic ();
    gAnalitycs.StartSession ();
    musicMenu.Play ();
  }

  public void RestoreTransactions () {
    SoundButton.Play ();
    SoomlaStore.RestoreTransactions();
  }

  public void BuyAd () {
    SoundButton.Play ();
    gAnalitycs.LogEvent (new EventHitBuilder ().SetEventCategory ("Button").SetEventAction ("BuyAd").SetEventLabel ("Opened").SetEventValue (openedLevel ()));
    SoomlaStore.BuyMarketItem (InApps.NO_ADS_LIFETIME_PRODUCT_ID, "");
  }

  /// <summary>
  /// Only the no_ads item is acted on. The purchase is logged with the opened-level count as its
  /// value, stored in PlayerPrefs, and InitAd then hides both ad buttons.
  /// </summary>
  public void OnItemPurchased(PurchasableVirtualItem pvi, string s) {
    Debug.Log ("OnItemPurchased: " + pvi.ItemId + ", s=" + s);
    if (pvi.ItemId == "no_ads") {
      gAnalitycs.LogEvent (new EventHitBuilder ().SetEventCategory ("Buy").SetEventAction ("BuyAd").SetEventLabel ("Opened").SetEventValue (openedLevel ()));
      PlayerPrefs.SetInt("no_ads", 1);
      AD_REMOVED = true;
      ads.RemoveAds();
      InitAd ();
    }
  }

  public void OnSoomlaStoreInitialized() {
    Debug.Log ("onSoomlaStoreInitialized");
    // A balance of exactly 1 for the lifetime no-ads good counts as bought; any other balance
    // leaves ads on.
    if (StoreInventory.GetItemBalance("no_ads") == 1) {
      Debug.Log ("Ads was buyed!");
      AD_REMOVED = true;
    } else {
      Debug.Log ("Ads was NOT buyed!");
      AD_REMOVED = false;
    }
    InitAd ();
  }

  /// <summary>
  /// Both ad buttons show only when ads have not been removed, and the same flag (ads enabled) is
  /// passed to the ad component.
  /// </summary>
  public void InitAd () {
    if (AD_REMOVED) {
      adBtn.SetActive (false);
      adBtn2.SetActive (false);
      Debug.Log ("! Set AD removed");
    } else {
      adBtn.SetActive (true);
      adBtn2.SetActive (true);
      Debug.Log ("! Set AD exists");
    }
    ads.Init (!AD_REMOVED);
  }

  void OnDestroy () {
    gAnalitycs.StopSession ();
  }

  public void Quit () {
    SoomlaStore.StopIabServiceInBg();
  }

  public void SetSound (int state) {
    PlayerPrefs.SetInt ("sound", state);
  }

  /// <summary>
  /// When the sound flag was never set it defaults to 1 (on), so sound is on at first launch.
  /// </summary>
  public int GetSound () {
    return PlayerPrefs.GetInt("sound", 1);
  }

  /// <summary>
  /// Toggles the stored flag, with the button sound played only when sound is switched on, then
  /// refreshes the icons and mute states.
  /// </summary>
  public void ClickSound () {
    if (GetSound() == 1) {
      SetSound (0);
      gAnalitycs.LogEvent (new EventHitBuilder ().SetEventCategory ("SetSound").SetEventAction ("Disabled"));
    } else {
      SetSound (1);
      gAnalitycs.LogEvent (new EventHitBuilder ().SetEventCategory ("SetSound").SetEventAction ("Enabled"));
      SoundButton.Play ();
    }
    setSoundAndMusic ();
  }

  /// <summary>
  /// Shows either the on icons or the off icons to match the flag, then mutes or unmutes the
  /// AudioSource on each direct child of sounds.
  /// </summary>
  public void setSoundAndMusic () {
    if (GetSound() == 1) {
      for (int i = 0; i < sound_off.Length; i++) {
        sound_off[i].SetActive(false);
      }
      for (int i = 0; i < sound_on.Length; i++) {
        sound_on[i].SetActive(true);
      }
    } else {
      for (int i = 0; i < sound_off.Length; i++) {
        sound_off[i].SetActive(true);
      }
      for (int i = 0; i < sound_on.Length; i++) {
        sound_on[i].SetActive(false);
      }
    }
    foreach (Transform t in sounds.transform) {
      t.gameObject.GetComponent<AudioSource>().mute = GetSound() != 1;
    }
  }

  public void Share () {
    gAnalitycs.LogEvent (new EventHitBuilder ().SetEventCategory ("Button").SetEventAction ("Share"));
    // Uses the 1-based level number: curLevel 0 gives "Level 1" in English.
    shareText.text = string.Format(Localizator.s("level"), curLevel + 1);
    shareText.GetComponent <FontFitter> ().SetSize (); 
    shareScr.SetActive(true);
    this.GetComponent<Sharer>().Share(shareScr.GetComponent<RectTransform>(), Localizator.s("share_title"), Localizator.s("share_text"));
  }

  /// <summary>
  /// Opened-level count with a default of 1, meaning only index 0 is playable. LevelListController
  /// unlocks index e when this count is greater than e.
  /// </summary>
  public int openedLevel () {
    return PlayerPrefs.GetInt ("OpenedLevel", 1);
  }
  public int openedLevelStatus (int level) {
    return PlayerPrefs.GetInt ("openedLevelStatus_" + level, 0);
  }

  /// <summary>
  /// Records a win on a zero-based level. Stars are capped at 3, and the opened count rises to
  /// level+2 so the next level unlocks: winning index 0 sets it to 2, opening indices 0 and 1. The
  /// stored best star count per level only ever rises. The grid is rebuilt at the end so the change
  /// shows at once.
  /// </summary>
  public void openLevel (int level, int stars) {
    if (stars > 3)
      stars = 3;
    int opened = openedLevel ();
    if (level+2 > opened)
      PlayerPrefs.SetInt ("OpenedLevel", level+2);
    int levelStars = openedLevelStatus (level);
    if (stars > levelStars)
      PlayerPrefs.SetInt ("openedLevelStatus_" + level, stars);
    levelsList.MakeScreen ();
  }
	
  public void MoreGames () {
    SoundButton.Play ();
    Application.OpenURL ("https://play.google.com/store/apps/developer?id=Selrarel");
  }

  void Update () {
    if (Input.GetKey (KeyCode.Escape)) {
      // True only on the press frame; while the key stays down, backHeld keeps it false.
      if (!backHeld) backPressed = true;
      else backPressed = false;
      backHeld = true;
    } else {
      backHeld = false;
      backPressed = false;
    }
    switch (gameState)
    {
    //menu
    case 0:
      if (backPressed && levels.activeSelf) GoMenu ();
      break;
    //at game
    case 1:		
      if (!isPaused) {
        // Shows remaining time as m:ss. Example: a 30 s limit after 4.5 s leaves 25.5, which
        // truncates to 25 and shows "0:25". The low-time animation flag is set when 5 s or less
        // remain.
        if (gameTimer < atLevelTime) {
          gameTimer += Time.deltaTime;
          timer.text = string.Format("{0}:{1:00}", (int)(atLevelTime - gameTimer)/60, (int)(atLevelTime - gameTimer)%60);
          if (atLevelTime - gameTimer <= 5) timerAnim.SetBool ("isLow", true); else timerAnim.SetBool("isLow", false);
        } else {
          // When time is up, the spawner stops and FinWin scores the load gathered so far; below
          // needLoad1 this is a loss.
          spawner.StopSpawn();
          FinWin();
        }
      }
      // Back resumes the game if it is paused; otherwise it leaves the level for the level list.
      if (backPressed) {
        if (isPaused) Continue ();
        else GoLevels ();
      }
      break;
    //win or lose
    case 2:	
      break;
    }
  }

  /// <summary>
  /// Resets timeScale in case Pause left it at 0 and switches the music to the menu track. StopGame
  /// hides the spawner's children and stops spawning. The ship plays its "In" animation and the
  /// start button is enabled again.
  /// </summary>
  public void GoMenu () {
    Time.timeScale = 1f;
    SoundButton.Play ();
    musicLevel.Stop ();
    if (!musicMenu.isPlaying) musicMenu.Play ();

    gameState = 0;
    gameTimer = 0;
    menu.SetActive(true);
    levels.SetActive(false);
    endDialog.gameObject.SetActive(false);
    ui.SetActive(false);
    StopGame();
    ship.GetComponent<Animator>().Play("In");
    startButton.interactable = true;
    SoundButton.Play ();
  }

  public void GoLevelsFromMenu () {
    // Disables the button to block repeat taps and plays the ship's "Out" animation; this method
    // does not show the level list itself.
    startButton.interactable = false;
    ship.GetComponent<Animator>().Play("Out");
    SoundButton.Play ();
  }

  public void GoLevels() {
    GoLevels (true);
  }

  /// <summary>
  /// snd controls whether the button sound plays. As in GoMenu, timeScale is reset and the spawner
  /// is cleared.
  /// </summary>
  public void GoLevels(bool snd) {
    Time.timeScale = 1f;
    if (snd) SoundButton.Play ();
    musicLevel.Stop ();
    if (!musicMenu.isPlaying) musicMenu.Play ();

    gameState = 0;
    gameTimer = 0;
    menu.SetActive(false);
    levels.SetActive(true);
    endDialog.gameObject.SetActive(false);
    ui.SetActive(false);

    StopGame();
    // The 3rd, 6th, 9th and later multiples of 3 visits show the ad.
    sAdCnt++;
    if (sAdCnt % 3 == 0) selfAd.ShowAd ();
  }

  public void RepeatGame() {
    SoundButton.Play ();
    StartGame (curLevel);
  }

  public void GoNextLevel () {
    SoundButton.Play ();
    // curLevel is advanced before StartGame; past the last level, StartGame returns to the menu
    // instead.
    StartGame (++curLevel);
  }
	
  /// <summary>
  /// An index outside the level table sends the player to the menu. StopGame must come before
  /// gameState is set to 1, because StopGame resets it to 0. After the fader starts, the timer, the
  /// load total and the progress bar thresholds are reset from the level data, and the spawner
  /// starts with that level's entry.
  /// </summary>
  public void StartGame (int level) {
    if (levelsInfo.HasLevel (level)) {
      this.curLevel = level;
    } else {
      GoMenu();
      return;
    }
    tutorial.Clear ();
    //at first
    if (!musicLevel.isPlaying) musicLevel.Play ();
    musicMenu.Stop ();
    SoundButton.Play ();
    menu.SetActive(false);
    levels.SetActive(false);
    endDialog.gameObject.SetActive(false);
    ui.SetActive(true);

    StopGame();

    //fade it from black
    fader.gameObject.SetActive (true);
    fader.Fade(1.0f, 0.0f, 20.0f);

    gameState = 1;
    GenerateLevel(level);

    //set timers
    atLevelTime = levelsInfo.GetLevel(level).time;
    gameTimer = 0;
    gameLoad = 0;
    needLoad1 = levelsInfo.GetLevel(level).load1;
    needLoad2 = levelsInfo.GetLevel(level).load2;
    needLoad3 = levelsInfo.GetLevel(level).load3;
    progress.SetProgress (0);
    progress.SetValues (needLoad1, needLoad2, needLoad3);
    pause.SetActive(false);
    isPaused = false;
    spawner.StartSpawn(levelsInfo.GetLevel(level));
    gAnalitycs.LogEvent (new EventHitBuilder ().SetEventCategory ("Level").SetEventAction ("Start").SetEventValue (curLevel));
  }

  public void StopGame() {
    gameState = 0;
    clearLevel ();
    spawner.StopSpawn();
  }

  /// <summary>
  /// Tutorial hints show only on the first level (index 0).
  /// </summary>
  public void ShowHint1 () {
    if (curLevel == 0)
      tutorial.ShowHint1 ();
  }

  public void ShowHint11 () {
    if (curLevel == 0)
      tutorial.ShowHint2 ();
  }

  public void ShowHint4 () {
    if (curLevel == 0)
      tutorial.ShowHint4 ();
  }

  /// <summary>
  /// Only hides the spawner's children.
  /// </summary>
  void GenerateLevel(int level) {
    clearLevel();
  }

  void GenerateItem (GameObject tpl, Vector3 items) {
    GameObject newObj = Instantiate (tpl);
    AddToScene (newObj);
  }

  /// <summary>
  /// Deactivates each child of the spawner rather than destroying it.
  /// </summary>
  public void clearLevel () {
    foreach (Transform t in spawner.transform) {
      t.gameObject.SetActive(false);
    }
  }

  void AddToScene (GameObject go) {
    go.transform.SetParent(spawner.transform);
  }

  /// <summary>
  /// A starsCount of -1 means a loss. Otherwise the result is recorded through openLevel before the
  /// win dialog, and the share image gets the matching star sprite, with the one-star sprite used
  /// for any other count.
  /// </summary>
  void showEndDialog(int starsCount) {
    timerAnim.SetBool ("isLow", false);
    gameState = 2;
    clearLevel ();
    spawner.StopSpawn ();
    if (starsCount == -1) {
      SoundLose.Play ();
      endDialog.Show (false, 0, curLevel + 1);
    } else {
      openLevel (curLevel, starsCount);
      SoundVictory.Play ();
      endDialog.Show (true, starsCount, curLevel + 1);
      switch (starsCount) {
      case 1 : starsShare.GetComponent<Image>().sprite = levelsList.star1Sprite; break;
      case 2 : starsShare.GetComponent<Image>().sprite = levelsList.star2Sprite; break;
      case 3 : starsShare.GetComponent<Image>().sprite = levelsList.star3Sprite; break;
      default : starsShare.GetComponent<Image>().sprite = levelsList.star1Sprite; break;
      }
    }
  }

  public void ShowAd () {
    ads.Show (0);
  }

  /// <summary>
  /// Setting Time.timeScale to 0 makes Time.deltaTime zero, so the countdown in Update stands still
  /// while paused.
  /// </summary>
  public void Pause () {
    SoundButton.Play ();
    pause.SetActive(true);
    Time.timeScale = 0f;
    isPaused = true;
  }

  public void Continue () {
    SoundButton.Play ();
    pause.SetActive(false);
    Time.timeScale = 1f;
    isPaused = false;
  }

  public void ChooseCargo (int id) {
    // Passes the chosen cargo's weight from CargoList, along with its id, to the spawner.
    spawner.LoadShip (cargos.GetWeight (id), id);
  }

  public void Loose () {
    showEndDialog(-1);
  }

  /// <summary>
  /// Adds the sent ship's load and fills the progress bar as a fraction of the three-star target:
  /// 30 of 71 gives about 0.42. Reaching the target ends the level at once through CheckLoad.
  /// </summary>
  public void SendShip () {
    float add = spawner.Send ();
    Debug.Log ("Add " + add + " to " + gameLoad + ", need=" + needLoad1);
    gameLoad += add;
    progress.SetProgress (gameLoad / needLoad3);
    CheckLoad ();
  }

  public void CheckLoad () {
    if (gameLoad >= needLoad3) {
      FinWin ();
    }
  }

  /// <summary>
  /// Maps the total load to a result: below needLoad1 is a loss, below needLoad2 one star, below
  /// needLoad3 two stars, otherwise three. With the first level's targets of 58, 65 and 71, a load
  /// of 60 gives one star and 70 gives two.
  /// </summary>
  public void FinWin () {
    if (gameLoad >= needLoad1) {
      int stars = 0;
      if (gameLoad >= needLoad1) {
        if (gameLoad < needLoad2) {
          stars = 1;
        } else if (gameLoad < needLoad3) {
          stars = 2;
        } else {
          stars = 3;
        }
      }
      showEndDialog(stars);
    } else {
      showEndDialog(-1);
    }
  }

}
