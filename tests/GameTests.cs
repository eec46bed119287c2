/*
 * Plays the game through its scene by clicking UI objects, waiting simulated seconds and feeding
 * key frames, then checks active objects, component state, saved preferences and lines written to
 * the console. The constructor resets preferences, store event handlers, the no-ads balance and
 * the locale variable, and redirects console output into a buffer before building the scene.
 * Helpers find objects by name and index, count printed lines that contain a substring, and bundle
 * the common steps of opening a level, loading and sending a ship, and sinking one. Tests that
 * need other saved values set them and call Start again, so the rebuilt scene reads them.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the game through the start program's scene. The engine stand-in's state is static, so
/// the tests run one at a time, each from a clean start.
/// </summary>
public class GameTests {
  /// <summary>
  /// Controller of the most recently built scene; Start replaces it, so references taken before a
  /// rebuild belong to the old scene.
  /// </summary>
  GameController game;
  /// <summary>
  /// Collects everything the game writes to the console; Printed searches it, and a test can clear
  /// its builder so that only later output counts.
  /// </summary>
  StringWriter output = new StringWriter ();

  public GameTests () {
    PlayerPrefs.DeleteAll ();
    // Static handlers would otherwise still hold subscriptions made by a scene built in an earlier
    // test.
    StoreEvents.OnItemPurchased = null;
    StoreEvents.OnSoomlaStoreInitialized = null;
    // Adds the negative of the current balance, so any leftover no_ads count goes to zero; a
    // balance of 1 becomes 1 + (-1) = 0.
    StoreInventory.GiveItem ("no_ads", -StoreInventory.GetItemBalance ("no_ads"));
    // English is the default, so titles compare against English strings unless a test changes the
    // variable.
    Environment.SetEnvironmentVariable ("LANG", "en_US.UTF-8");
    Console.SetOut (output);
    Start ();
  }

  void Start () {
    // One short frame runs after the build so that start-up code has run before any assertion.
    game = Scene.Build ();
    Engine.Frame (0.02f);
  }

  /// <summary>
  /// n picks the n-th object with that name, in the order Engine.Objects returns them; ElementAt
  /// throws if there are fewer.
  /// </summary>
  static GameObject Find (string name, int n = 0) => Engine.Objects ().Where (g => g.name == name).ElementAt (n);
  static bool Active (string name) => Find (name).activeInHierarchy;
  static string Text (string name) => Find (name).GetComponent<Text> ().text;
  /// <summary>
  /// Counts matching lines, not occurrences, so a line holding s twice counts once.
  /// </summary>
  int Printed (string s) => output.ToString ().Split ('\n').Count (l => l.Contains (s));
  /// <summary>
  /// Only children that are themselves active are listed, in child order.
  /// </summary>
  Transform[] Ships => game.spawner.transform.Cast<Transform> ().Where (t => t.gameObject.activeSelf).ToArray ();

  /// <summary>
  /// Waits 1.1 s because the menu ship still shows the menu at 0.5 s and the picker at 1.1 s; the
  /// assertion fails the test if the level button is closed, since Click then returns false.
  /// </summary>
  void Play (int level) {
    Scene.Click ("Start");
    Scene.Wait (1.1f);
    Assert.True (Scene.Click ("Level", level));
  }

  /// <summary>
  /// 2.1 s is enough for the next ship to dock, as the docking test shows; cargo indexes map to the
  /// CargoBtn_ names.
  /// </summary>
  void LoadAndSend (params int[] cargo) {
    Scene.Wait (2.1f);
    foreach (int c in cargo) Scene.Click ("CargoBtn_" + c);
    Scene.Click ("Send");
  }

  /// <summary>
  /// Puts cargo 2 and then 1 on one ship; after 1.1 s it has sunk and the end dialog is open, as
  /// the loss tests check.
  /// </summary>
  void Overload () {
    Scene.Wait (2.1f);
    Scene.Click ("CargoBtn_2");
    Scene.Click ("CargoBtn_1");
    Scene.Wait (1.1f);
  }

  [Fact]
  public void OpeningShowsTheMenuWithMusicStoreBannerAndSession () {
    Assert.True (Active ("Menu"));
    Assert.False (Active ("Levels") || Active ("UI") || Active ("EndDialog"));
    Assert.True (game.musicMenu.isPlaying);
    Assert.True (Active ("SoundOn") && !Active ("SoundOff"));
    Assert.True (Active ("RemoveAds") && Active ("RemoveAds2"));
    Assert.Equal (1, Printed ("Store: billing service started"));
    Assert.Equal (1, Printed ("Ads: banner banner-id shown"));
    Assert.Equal (1, Printed ("Analytics: session started"));
  }

  [Fact]
  public void TheMenuShipLeavesForThePickerAndEveryThirdVisitShowsTheSelfAd () {
    // Integer division gives 0, 0, 1, so the self ad must appear only on the third visit.
    for (int visit = 1; visit <= 3; visit++) {
      Scene.Click ("Start");
      Assert.False (game.startButton.interactable);
      Scene.Wait (0.5f);
      Assert.True (Active ("Menu"));
      Scene.Wait (0.6f);
      Assert.True (Active ("Levels") && !Active ("Menu"));
      Assert.Equal (visit / 3, Printed ("SelfAd:"));
      Scene.Click ("Back");
      Assert.True (Active ("Menu") && !Active ("Levels"));
    }
  }

  [Fact]
  public void ThePickerPagesOpenedAndClosedLevelsAndSnapsToAPage () {
    PlayerPrefs.SetInt ("OpenedLevel", 3);
    PlayerPrefs.SetInt ("openedLevelStatus_0", 2);
    Start ();
    Scene.Click ("Start");
    Scene.Wait (1.1f);
    // Three pages of 12 level buttons each, with one pager entry per page.
    Assert.Equal (new[] { 12, 12, 12 }, game.levelsList.content.transform.Cast<Transform> ().Select (p => p.childCount));
    Assert.Equal (3, game.levelsList.pager.transform.childCount);
    // Level 0 with saved status 2 shows star2 and no number; level 1, open but unplayed, hides its
    // star image and shows its number "2"; level 3 is past the three opened levels, so it shows
    // closed and ignores clicks.
    Assert.Equal ("star2", Find ("Level", 0).transform.GetChild (1).GetComponent<Image> ().sprite.name);
    Assert.Equal ("", Find ("Level", 0).transform.GetChild (2).GetComponent<Text> ().text);
    Assert.False (Find ("Level", 1).transform.GetChild (1).GetComponent<Image> ().enabled);
    Assert.Equal ("2", Find ("Level", 1).transform.GetChild (2).GetComponent<Text> ().text);
    Assert.Equal ("closed", Find ("Level", 3).transform.GetChild (0).GetComponent<Image> ().sprite.name);
    Assert.False (Scene.Click ("Level", 3));
    Assert.True (Active ("Levels"));
    // With three pages the snap points are 0, 0.5 and 1; a release at 0.3 moves to 0.5 and one at
    // 0.8 moves to 1.
    Scene.Drag ("LevelList", 0.3f);
    Assert.Equal (0.5f, Find ("LevelList").GetComponent<ScrollRect> ().normalizedPosition.x);
    Scene.Drag ("LevelList", 0.8f);
    Assert.Equal (1f, Find ("LevelList").GetComponent<ScrollRect> ().normalizedPosition.x);
    Assert.True (Scene.Click ("Level", 2));
    Assert.True (Active ("UI"));
  }

  [Fact]
  public void ASnapWithOnePageStaysPut () {
    var list = Find ("LevelList");
    // With a single page the drag must leave the position where it was set.
    list.GetComponent<ScrollRectSnap> ().Init (1);
    list.GetComponent<ScrollRect> ().normalizedPosition = new Vector2 (0.3f, 1);
    Scene.Drag ("LevelList", 0.3f);
    Assert.Equal (0.3f, list.GetComponent<ScrollRect> ().normalizedPosition.x);
  }

  [Fact]
  public void PlayingALevelDocksLoadsAndSendsShips () {
    Play (0);
    Assert.True (game.musicLevel.isPlaying && !game.musicMenu.isPlaying);
    Assert.True (Find ("Fader").GetComponent<SpriteRenderer> ().enabled);
    // Cargo clicked before any ship has docked has no effect on the harbor log.
    Scene.Click ("CargoBtn_1");
    Assert.Equal (0, Printed ("Ship at harbor"));
    Scene.Wait (2.1f);
    Assert.False (Find ("Fader").GetComponent<SpriteRenderer> ().enabled);
    Assert.Equal ("0:27", Text ("Timer"));
    Assert.Equal (1, Printed ("Ship at harbor"));
    var ship = Assert.Single (Ships);
    Scene.Click ("CargoBtn_1");
    Assert.Equal (1, ship.GetChild (0).childCount);
    Assert.Equal ("box_medium", ship.GetChild (0).GetChild (0).GetComponent<SpriteRenderer> ().sprite.name);
    Scene.Wait (2);
    Assert.InRange (ship.position.y, -2.5f, -2.4f);
    Scene.Click ("Send");
    // The fill width expected after one medium box is 300 * 10 / 71, about 42.254, checked to
    // three decimal places.
    Assert.Equal (300 * 10 / 71f, game.progress.fill.sizeDelta.x, 3);
    Scene.Wait (2.1f);
    Assert.Equal (2, Printed ("Ship at harbor"));
    Assert.NotSame (ship, Ships.Last ());
    Assert.Equal (0, Ships.Last ().GetChild (0).childCount);
  }

  [Fact]
  public void TheTimerCountsDownAndTurnsLowInTheLastFiveSeconds () {
    Play (0);
    var anim = game.timer.GetComponent<Animator> ();
    // The low flag is still off with 6 seconds shown, on with 4 shown, and cleared again once the
    // end dialog opens.
    Scene.Wait (23.9f);
    Assert.Equal ("0:06", Text ("Timer"));
    Assert.False (anim.GetBool ("isLow"));
    Scene.Wait (1.2f);
    Assert.Equal ("0:04", Text ("Timer"));
    Assert.True (anim.GetBool ("isLow"));
    Scene.Wait (5);
    Assert.True (Active ("EndDialog"));
    Assert.False (anim.GetBool ("isLow"));
  }

  [Fact]
  public void AnOverloadedShipSinksAndTheLevelIsLost () {
    Play (0);
    Overload ();
    Assert.True (Active ("EndDialog"));
    Assert.False (Active ("Next") || Active ("Stars"));
    Assert.Equal ("Level 1", Text ("Title"));
    Assert.True (game.SoundLose.isPlaying);
    Assert.Equal (1, game.openedLevel ());
  }

  [Fact]
  public void ReachingTheThreeStarLoadWinsEarlyOpensTheNextLevelAndKeepsTheBestStars () {
    Play (0);
    // Four ships with cargo 2 and 0 reach the three-star load before time runs out, which ends the
    // level early.
    for (int i = 0; i < 4; i++) LoadAndSend (2, 0);
    Assert.True (Active ("EndDialog") && Active ("Next"));
    Assert.Equal ("star3", game.endDialog.stars.sprite.name);
    Assert.Equal ("star3", game.starsShare.GetComponent<Image> ().sprite.name);
    Assert.Equal (2, game.openedLevel ());
    Assert.Equal (3, game.openedLevelStatus (0));
    Scene.Click ("Repeat");
    Assert.True (Active ("UI") && !Active ("EndDialog"));
    // Three ships on the repeat earn only star1 at timeout, yet the saved status stays 3, so the
    // best result is kept.
    for (int i = 0; i < 3; i++) LoadAndSend (2, 0);
    Scene.Wait (30);
    Assert.Equal ("star1", game.endDialog.stars.sprite.name);
    Assert.Equal (3, game.openedLevelStatus (0));
    Scene.Click ("ToLevels");
    Assert.True (Active ("Levels"));
    Assert.True (Find ("Level", 1).GetComponent<Button> ().enabled);
    Assert.Equal (4, Engine.Objects ().Count (g => g.name == "Page"));
  }

  [Theory]
  [InlineData (2, 0, "")]
  [InlineData (3, 0, "star1")]
  [InlineData (3, 1, "star2")]
  public void StarsAtTimeOutFollowTheLevelsLoads (int fullShips, int smallOnes, string stars) {
    // Two full ships earn nothing and leave level 1 closed; three give star1; three plus one small
    // cargo give star2.
    Play (0);
    for (int i = 0; i < fullShips; i++) LoadAndSend (2, 0);
    if (smallOnes > 0) LoadAndSend (0);
    Scene.Wait (30);
    Assert.True (Active ("EndDialog"));
    Assert.Equal (stars != "", Active ("Next"));
    if (stars != "") Assert.Equal (stars, game.endDialog.stars.sprite.name);
    Assert.Equal (stars == "" ? 1 : 2, game.openedLevel ());
  }

  [Fact]
  public void NextLevelStartsTheFollowingOneAndAfterTheLastTheMenu () {
    Play (0);
    for (int i = 0; i < 4; i++) LoadAndSend (2, 0);
    Scene.Click ("Next");
    // Moving on from level 0 logs one analytics Start event with value 1.
    Assert.Equal (1, Printed ("action=Start label= value=1"));
    // Opening all 36 levels and rebuilding lets the last index, 35, be played; calling GoNextLevel
    // there returns to the menu.
    PlayerPrefs.SetInt ("OpenedLevel", 36);
    Start ();
    Play (35);
    game.GoNextLevel ();
    Assert.True (Active ("Menu") && !Active ("UI"));
  }

  [Fact]
  public void PauseStopsTheClockAndEscapeGoesBackInEachState () {
    // Back on the menu keeps the menu shown.
    Scene.Back ();
    Assert.True (Active ("Menu"));
    Play (0);
    Scene.Wait (1);
    Scene.Click ("Pause");
    string time = Text ("Timer");
    Scene.Wait (3);
    Assert.True (Active ("PausePanel") && game.isPaused);
    Assert.Equal (time, Text ("Timer"));
    Scene.Click ("Continue");
    Assert.False (Active ("PausePanel") || game.isPaused);
    Scene.Click ("Pause");
    // Two Escape frames while paused leave the level running, with the panel closed and the time
    // scale back at 1; a plain frame separates them from the next Back, which returns to the
    // picker.
    Engine.Frame (0.02f, KeyCode.Escape);
    Engine.Frame (0.02f, KeyCode.Escape);
    Assert.True (Active ("UI") && !Active ("PausePanel"));
    Assert.Equal (1f, Time.timeScale);
    Engine.Frame (0.02f);
    Scene.Back ();
    Assert.True (Active ("Levels"));
    Scene.Back ();
    Assert.True (Active ("Menu"));
  }

  [Fact]
  public void TheTutorialHintsFollowTheFirstShip () {
    Play (0);
    Scene.Wait (2.1f);
    // Hints change as the first ship is loaded and sent, and keep the load advice on the second
    // ship.
    Assert.Equal ("Load containers to ships!\nDon't overload ship - it can get sink!", Text ("Hint"));
    Scene.Click ("CargoBtn_0");
    Assert.Equal ("Send ships with cargo to sea!", Text ("Hint"));
    Scene.Click ("Send");
    Assert.StartsWith ("Try to load", Text ("Hint"));
    Scene.Wait (2.1f);
    Scene.Click ("CargoBtn_0");
    Assert.StartsWith ("Try to load", Text ("Hint"));
    Scene.Click ("Pause");
    Scene.Click ("ToLevels");
    Scene.Click ("Level", 0);
    // Reopening level 0 after the first ship shows no hint.
    Assert.False (Active ("Hint"));
  }

  [Fact]
  public void SoundOffMutesEverySoundAndSurvivesARestart () {
    Scene.Click ("Sound");
    Assert.True (Active ("SoundOff") && !Active ("SoundOn"));
    Start ();
    Assert.True (Active ("SoundOff"));
    // After the rebuild every child under sounds is muted, so the setting is read from saved
    // preferences.
    Assert.All (game.sounds.GetComponent<Transform> ().Cast<Transform> (), t => Assert.True (t.GetComponent<AudioSource> ().mute));
    Scene.Click ("Sound");
    Assert.True (Active ("SoundOn"));
    Assert.False (game.musicMenu.mute);
  }

  [Fact]
  public void SharingAResultShowsTheShareScreen () {
    Play (0);
    Overload ();
    Scene.Click ("Share");
    Assert.True (Active ("ShareScreen"));
    Assert.Equal ("Level 1", Text ("ShareText"));
    Assert.Equal (40, Find ("ShareText").GetComponent<Text> ().fontSize);
    Assert.Equal (1, Printed ("Share: Sea Ships Load | #selrarel"));
  }

  [Fact]
  public void BuyingAdsRemovalIsUnpaidUntilAPurchaseArrives () {
    Scene.Click ("RemoveAds");
    Scene.Click ("Restore");
    Assert.Equal (1, Printed ("Store: No Ads not bought"));
    Assert.Equal (1, Printed ("Store: no purchases to restore"));
    Assert.True (Active ("RemoveAds"));
    // The purchase event is raised directly; it hides both remove-ads buttons and the banner and
    // saves no_ads as 1.
    StoreEvents.OnItemPurchased (InApps.NO_ADS_LTVG, "");
    Assert.False (Active ("RemoveAds") || Active ("RemoveAds2"));
    Assert.Equal (1, Printed ("Ads: banner banner-id hidden"));
    Assert.Equal (1, PlayerPrefs.GetInt ("no_ads"));
    Play (0);
    // Four finished levels would show an interstitial, as the next test shows, but none prints
    // after the purchase.
    for (int i = 0; i < 4; i++) {
      Overload ();
      Scene.Click ("Repeat");
    }
    Assert.Equal (0, Printed ("interstitial"));
  }

  [Fact]
  public void ABalanceOfOneAtStartKeepsAdsOff () {
    StoreInventory.GiveItem ("no_ads", 1);
    // Clearing the buffer leaves only the output of the rebuilt scene to search.
    output.GetStringBuilder ().Clear ();
    Start ();
    Assert.False (Active ("RemoveAds") || Active ("RemoveAds2"));
    Assert.Equal (0, Printed ("Ads: banner"));
  }

  [Fact]
  public void AnInterstitialShowsAfterEveryFourthFinishedLevel () {
    Play (0);
    for (int i = 1; i <= 4; i++) {
      Overload ();
      // Integer division gives 0, 0, 0, 1, so the interstitial appears only after the fourth
      // finished level.
      Assert.Equal (i / 4, Printed ("Ads: interstitial interstitial-id shown"));
      Scene.Click ("Repeat");
    }
  }

  [Fact]
  public void MoreGamesOpensTheStorePage () {
    Scene.Click ("MoreGames");
    // The menu button's link is written to the console by OpenURL.
    Assert.Equal (1, Printed ("OpenURL: https://play.google.com/store/apps/developer?id=Selrarel"));
  }

  [Fact]
  public void TextsAreRussianOnARussianSystem () {
    // The variable changes after the scene was built, yet the end dialog's title follows it.
    Environment.SetEnvironmentVariable ("LANG", "ru_RU.UTF-8");
    Play (0);
    Overload ();
    Assert.Equal ("Уровень 1", Text ("Title"));
  }

  [Fact]
  public void QuitStopsTheStoreAndClosingEndsTheSession () {
    // Quit stops billing, and only closing the engine ends the analytics session.
    Scene.Click ("Quit");
    Assert.Equal (1, Printed ("Store: billing service stopped"));
    Engine.Close ();
    Assert.Equal (1, Printed ("Analytics: session stopped"));
  }
}
