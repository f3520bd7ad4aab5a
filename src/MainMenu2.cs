/*
 * Runs the game's main menu screen. On start, a coroutine waits briefly for the player's per-sport
 * first-time-flow times, orders the card carousel by them, and then reveals it. Each time the menu
 * enters, the VS and daily-tickets buttons are disabled, then re-enabled with an animation
 * according to the player's game phase. A polling coroutine advances the phase through the FTF
 * steps until it reaches 30. The click handlers start a King of the Hill match, open achievements
 * or social pages, pay a one-time like reward, or move to other menus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

public class MainMenu2 : MenuScreenBase {

	#region Serialized Fields
	[SerializeField] private CardCarousel CardCarousel;
	[SerializeField] private Button VSButton;
	[SerializeField] private Button DailyTicketsButton;
	[SerializeField] private RectTransform animatedFromBottom;
	[SerializeField] private Button achievementButton;
	[SerializeField] private Sprite achievementImageIOS;
	[SerializeField] private NewBobbleheadUIScript BobbleheadUI;
	[SerializeField] private GameObject CardCarouselContainer;
	[SerializeField] private GameObject FadeScreen;
	[SerializeField] private AnimationCurve ButtonShowUpAnimation;

	#endregion

	#region Private Fields

	/// <summary>
	/// Set to false at the end of each DidEnterMenu; this class only writes it and never reads it.
	/// </summary>
	private bool firstTimeSinceSceneLoaded = true;
	/// <summary>
	/// Game phase last handled by CheckFTF. It starts at -1 so that the first poll always runs the
	/// phase checks.
	/// </summary>
	private int myGamePhase = -1;
	private LocalizationManager _lman;
	/// <summary>
	/// Guards the bobblehead event subscriptions so that entering the menu again does not add
	/// duplicate handlers.
	/// </summary>
	private bool registerToBobblehead = false;

	#endregion

	/// <summary>
	/// Bound to a native function in code linked into the app binary ("__Internal"). It is only
	/// usable on platforms that statically link such plugins.
	/// </summary>
	[DllImport("__Internal", EntryPoint = "CanOpenFbURL")]
	public static extern bool CanOpenFbURL();

	#region Initialization

	protected override void Start() {
		base.Start();
        _lman = LocalizationManager.Instance;
		// The carousel stays hidden behind the fade screen until this coroutine has ordered the
		// cards.
		StartCoroutine(WaitForPlayfab());
	}

	/// <summary>
	/// Called when the menu leaves the screen.
	/// </summary>
	public override void WillExitMenu() {
		base.WillExitMenu();
		// Restores the carousel to full size in case a bobblehead message had minimized it.
		CardCarousel.Maximize();
		if (GameManager.Instance.PlayerData.gamePhase >= 30) { //Allows the bobblehead to talk in FTF
			BobbleheadUI.HideMessages();
		}
	}

	/// <summary>
	/// Called when the menu comes in the screen.
	/// </summary>
	public override void WillEnterMenu() {
		base.WillEnterMenu();
        if (!registerToBobblehead)
        {
            // While a bobblehead message is visible the carousel is minimized, and it is maximized
            // again when the message hides.
            BobbleheadUI.BobbleheadMessageShow += CardCarousel.Minimize;
            BobbleheadUI.BobbleheadMessageHide += CardCarousel.Maximize;
			registerToBobblehead = true;
        }
		BobbleheadUI.ShowMessage();
		// Both buttons start disabled here. DidEnterMenu or CheckFTF re-enables them with the
		// show-up animation once the game phase allows it.
		VSButton.interactable = false;
		DailyTicketsButton.interactable = false;
		FadeScreen.SetActive(false);
    }

	/// <summary>
	/// Waits at most about 3 seconds of frame time for FirstTimeFlowTimes to arrive. If the data is
	/// still null or empty, the default card order is applied before the cards are placed, so
	/// SetupCardPlacements has data to iterate over.
	/// </summary>
	private System.Collections.IEnumerator WaitForPlayfab() {
		FadeScreen.SetActive(true);
		float tmax = 3f;
		while (tmax > 0 && GameManager.Instance.PlayerData.FirstTimeFlowTimes == null) {
			tmax -= Time.deltaTime;
			yield return null;
		}
		if (GameManager.Instance.PlayerData.FirstTimeFlowTimes == null || GameManager.Instance.PlayerData.FirstTimeFlowTimes.Count <= 0) {
			GameManager.Instance.SetDefaultFTFCardOrder();
		}
		SetupCardPlacements();
		CardCarouselContainer.SetActive(true);
		FadeScreen.SetActive(false);
		// Invoked by name after a 0.25 s delay, so renaming SetStart silently breaks this call.
		Invoke("SetStart", 0.25f);
	}

	/// <summary>
	/// Puts the sports in the carousel in ascending order of their stored time value. SortedList
	/// keeps the keys ascending. The loop walks from the largest key to the smallest and moves each
	/// card to the front, so the smallest time ends up first. For example, with times {Golf: 5,
	/// Football: 2}, Golf is moved to the front first and then Football, which leaves Football
	/// first. Two sports with the same time make SortedList.Add throw an ArgumentException.
	/// </summary>
	private void SetupCardPlacements() {
		GameObject DI;
		DI = CardCarousel.transform.GetChild(0).gameObject;//New empty card.
		SortedList mySortedList = new SortedList();

		foreach (string item in GameManager.Instance.PlayerData.FirstTimeFlowTimes.Keys) {
			// A key that matches none of the sport names falls back to AmericanFootball.
			Utils.SportsType sType = Utils.SportsType.AmericanFootball;
			if (item == Utils.SportsType.Football.ToString()) {
				sType = Utils.SportsType.Football;
			} else if (item == Utils.SportsType.Icehockey.ToString()) {
				sType = Utils.SportsType.Icehockey;
			} else if (item == Utils.SportsType.AmericanFootball.ToString()) {
				sType = Utils.SportsType.AmericanFootball;
			} else if (item == Utils.SportsType.Golf.ToString()) {
				sType = Utils.SportsType.Golf;
			} else if (item == Utils.SportsType.Basketball.ToString()) {
				sType = Utils.SportsType.Basketball;
			} else if (item == Utils.SportsType.MotorSports.ToString()) {
				sType = Utils.SportsType.MotorSports;
			} else if (item == Utils.SportsType.Volleyball.ToString()) {
				sType = Utils.SportsType.Volleyball;
			}
			int time = GameManager.Instance.PlayerData.FirstTimeFlowTimes[item];
			mySortedList.Add(time, sType);
		}
		// The sport with the smallest time becomes the carousel target.
		GameManager.Instance.PlayerData.CarouselTarget = ((Utils.SportsType)mySortedList.GetByIndex(0)).ToString();
		for (int i = (mySortedList.Keys.Count - 1); i >= 0; i--) {
			int key = (int)mySortedList.GetKey(i);
			CardCarousel.SetCardAsFirst((Utils.SportsType)mySortedList[key]);
		}
	}
	private void DetermineDevicePower() {
		QualitySettingsManager.Instance.DetermineDevicePower();
	}

	/// <summary>
	/// Called when the menu enters the screen.
	/// </summary>
	public override void DidEnterMenu() {
		base.DidEnterMenu();
		// Runs DetermineDevicePower by name 2 seconds after the menu has entered.
		Invoke("DetermineDevicePower", 2f);

		if (GameManager.Instance.firstTimeInMainMenu) {
			GameManager.Instance.firstTimeInMainMenu = false;
			AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
		}
		if (GameManager.Instance.firstTimeInMainMenuThisLaunch) {
			GameManager.Instance.firstTimeInMainMenuThisLaunch = false;
		}

		AnalyticsController.Event("Enter Main Menu", new string[] { "Menu" }, null);

		// The update popup is shown once: the flag is cleared after the popup is queued, so later
		// menu entries skip it.
		if (_gman.daStoreInfo.updateAvailable) {
			Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);
			Popup.BtnDelegate btnHide = new Popup.BtnDelegate(() => {
				popup.Hide();
			});
			Popup.BtnDelegate btnUpdate = new Popup.BtnDelegate(() => {
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
			});

			// Builds a "current → store" version label for the popup.
			string versions = CurrentBundleVersion.version + " → " + _gman.daStoreInfo.currentStoreVersion;

			popup.Init(LocalizationManager.Instance.GetString("a_new_version_is_available_for_download"), versions, string.Empty, string.Empty, string.Empty, null, new Vector2(0, 0),
				btnHide, btnUpdate);
			MenuHandlerScript.ShowPopup(popup, false);
			_gman.daStoreInfo.updateAvailable = false;
		}

		MenuHandlerScript.ShowDailyRewardIfDue();
		NotificationHandler.AskNotifications();

		firstTimeSinceSceneLoaded = false;
		// For players already past these phases, the buttons are enabled here. Phases 7 and 18 are
		// handled by CheckFTF, which also plays the unlock animations.
		if (GameManager.Instance.PlayerData.gamePhase >= 8) {
			DailyTicketsButton.interactable = true;
			// Ticket spawning begins only after the scale-in animation completes.
			DDBasicAnimations.SimpleTransformScaling(DailyTicketsButton.transform, 0.25f, ButtonShowUpAnimation, type => {
				DailyTicketsButton.GetComponent<DailyTicketScript>().StartTicketSpawning();
			});
		}

		if (GameManager.Instance.PlayerData.gamePhase >= 18) {
			VSButton.interactable = true;
			DDBasicAnimations.SimpleTransformScaling(VSButton.transform, 0.25f, ButtonShowUpAnimation);
		}
		// Each entry into the menu starts a new polling coroutine, which ends once gamePhase
		// reaches 30.
		StartCoroutine(CheckFTF());
	}

	private void SetStart() {
		CardCarousel.SetStart();
	}

	#endregion

	#region OnClick Methods
	/// <summary>
	/// The back action shows an exit confirmation that reuses the NoCoins popup layout. The first
	/// button closes the popup and the second quits the application, and that second button gets
	/// the quit sprites.
	/// </summary>
	public override void TransitionToPreviousScreen() {
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.NoCoins);
        Popup.BtnDelegate btnHide = new Popup.BtnDelegate(() => {
            popup.Hide();
        });

        Popup.BtnDelegate btnQuit = new Popup.BtnDelegate(() =>
        {
            Application.Quit();
        });
        popup.Init(_lman.GetString("prompt_exit"), _lman.GetString("exit_description"), string.Empty, string.Empty, string.Empty, null, new Vector2(0, 0),
            btnHide, btnQuit);

        Sprite buttonSprite = AssetManager.Instance.GetSprite("button_quit_up");
        Sprite buttonSpriteDown = AssetManager.Instance.GetSprite("button_quit_down");
        popup.SetButtonImage(popup.button2Obj, buttonSprite, buttonSpriteDown);

        MenuHandlerScript.ShowPopup(popup, false);
    }

    /// <summary>
    /// Shows the daily King of the Hill popup with the player's current score and the next star
    /// threshold. Its play button either starts the match directly or, when more than one car is
    /// unlocked, opens a character-select popup first.
    /// </summary>
    public void OnClickKingOfTheHill() {
        DailyKothChallenge koth = GameManager.Instance.kothChallengeManager.GetKothChallenge();
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.KingOfTheHill);
        Popup.BtnDelegate btnHide = new Popup.BtnDelegate(() => {
            popup.Hide();
        });
        Popup.BtnDelegate btnPlay = new Popup.BtnDelegate(() => {
            if (GameManager.Instance.PlayerData.openCarIds.Count > 1) {
                Popup p = MenuHandlerScript.GetPopup(Utils.Popups.CharacterSelect);
                Popup.BtnDelegate btnHide1 = new Popup.BtnDelegate(() => {
                    p.Hide();
                    // Closing character select reopens the King of the Hill popup, so the player
                    // goes back a step instead of to the bare menu.
                    OnClickKingOfTheHill();
                });
                Popup.BtnDelegate btnPlay1 = new Popup.BtnDelegate(() => {
                    // The match starts only when the selected p1Car is unlocked or is 0. Otherwise
                    // this button does nothing and the popup stays open.
                    if (GameManager.Instance.PlayerData.openCarIds.Contains(_gman.matchSettings.p1Car) || _gman.matchSettings.p1Car == 0) {
                        // player chose a car that is open
                        EnterDir = 2;
                        ExitDir = 2;

                        _gman.matchSettings.p1AIOn = false;
                        _gman.matchSettings.p2AIOn = true;
                        _gman.selectedGameMode = Utils.GameMode.FootballKoth;

                        _gman.footballScore1 = 0;
                        _gman.footballScore2 = 0;
                        _gman.matchSettings.p1Helmet = -1;
                        _gman.matchSettings.p2Helmet = -1;
                        _gman.matchSettings.timer = 30;
						_gman.matchSettings.gameMode = Utils.GameMode.FootballKoth;
                        _gman.matchLength = 1;

                        //analytics
                        AnalyticsManager.Instance.LogEventMenuExited(Utils.Menus.Main.ToString() + ":Game");
                        AnalyticsManager.Instance.LogEventMenuEntered("Game:" + Utils.Menus.Main.ToString());
                        AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartKoth, new Dictionary<string, string>() { { "kothID", _gman.kothChallengeManager.GetKothChallenge().id.ToString() } });
                        // SceneManager.LoadScene does not finish until the next frame, so the
                        // match settings assigned after this call still apply before the Game
                        // scene starts.
                        SceneManager.LoadScene("Game");
                        GameManager.Instance.activeScene = Utils.Scenes.Main;
                        _gman.matchSettings.p2Car = 0;
                        _gman.matchSettings.p2Helmet = 5;
                        _gman.matchSettings.p1Helmet = 5;
						if (EventDates.IsHalloween()) {
							// During the Halloween event, three specific level ids in the first
							// slot are swapped for other ids. This writes into koth.level itself,
							// so the change persists in the challenge object.
							if (koth.level[0] == 301) koth.level[0] = 323;
							if (koth.level[0] == 307) koth.level[0] = 322;
							if (koth.level[0] == 313) koth.level[0] = 324;
						}
						int[] levels = koth.level;
                        // Picks one of the challenge's levels at random. The int overload of
                        // Random.Range excludes its upper bound, so every index is valid.
                        _gman.matchSettings.level = levels[Random.Range(0, levels.Length)];
                        _gman.matchSettings.ballScale = 1;
                        _gman.matchSettings.p1Scale = 1;
                        _gman.matchSettings.p2Scale = 1;
                        _gman.kothChallengeManager.SetupKothParameters();
                    }
                });
                p.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, new Vector2(0, 0), btnHide1, btnPlay1);
                popup.Hide();
                MenuHandlerScript.ShowPopup(p, false);
            } else {
                EnterDir = 2;
                ExitDir = 2;

                _gman.matchSettings.p1AIOn = false;
                _gman.matchSettings.p2AIOn = true;
                _gman.selectedGameMode = Utils.GameMode.FootballKoth;

                _gman.footballScore1 = 0;
                _gman.footballScore2 = 0;
                _gman.matchSettings.p1Helmet = -1;
                _gman.matchSettings.p2Helmet = -1;
                _gman.matchSettings.timer = 30;
				_gman.matchSettings.gameMode = Utils.GameMode.FootballKoth;
                _gman.matchLength = 1;

                //analytics
                AnalyticsManager.Instance.LogEventMenuExited(Utils.Menus.Main.ToString() + ":Game");
                AnalyticsManager.Instance.LogEventMenuEntered("Game:" + Utils.Menus.Main.ToString());
                AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartKoth, new Dictionary<string, string>() { { "kothID", _gman.kothChallengeManager.GetKothChallenge().id.ToString() } });
                SceneManager.LoadScene("Game");
                GameManager.Instance.activeScene = Utils.Scenes.Main;
                _gman.matchSettings.p2Car = 0;
                _gman.matchSettings.p2Helmet = 5;
                // This branch has only one unlocked car, so the player's car is fixed here instead
                // of coming from character select.
                _gman.matchSettings.p1Car = 5;
                _gman.matchSettings.p1Helmet = 5;
				// levels references the same array as koth.level, so the Halloween swap below
				// still affects the pick.
				int[] levels = koth.level;
				if (EventDates.IsHalloween()) {
					if (koth.level[0] == 301)
						koth.level[0] = 323;
					if (koth.level[0] == 307)
						koth.level[0] = 322;
					if (koth.level[0] == 313)
						koth.level[0] = 324;
				}
				_gman.matchSettings.level = levels[Random.Range(0, levels.Length)];
                _gman.matchSettings.ballScale = 1;
                _gman.matchSettings.p1Scale = 1;
                _gman.matchSettings.p2Scale = 1;
                _gman.kothChallengeManager.SetupKothParameters();
            }
        });
        // The leaderboard listener is attached on every open, but the button is hidden further
        // down before the popup is shown.
        popup.gameObject.transform.Find("LeaderboardButton").GetComponent<Button>().onClick.AddListener(() => {
            GameManager.Instance.GetComponent<SportsLeaderboardManager>().ShowLeaderboard();
        });
        
        // starMinGoal becomes the threshold for the next star not yet earned. With 3 stars it
        // stays -1 and the popup shows "-".
        int stars = koth.getStars(_gman.PlayerData.currentKothScore);
        float starMinGoal = -1;
        if (stars < 1) starMinGoal = koth.star1;
        else if (stars < 2) starMinGoal = koth.star2;
        else if (stars < 3) starMinGoal = koth.star3;
        float curScore = GameManager.Instance.PlayerData.currentKothScore;
        string starGoal = starMinGoal.ToString();
        float topScore = GameManager.Instance.GetLeaderBoard.GetHighScore();
        string topScoreText = topScore.ToString();
        // Length and time scores are stored in hundredths. For example, a stored 1234 is shown as
        // 12.34 m, or 12.34 s.
        if (koth.scoreIsLength) {
            curScore /= 100;
            starMinGoal /= 100;
            starGoal = starMinGoal.ToString("n2") + " m";
            topScore /= 100;
            topScoreText = topScore.ToString() + " m";
        } else if (koth.scoreIsTime) {
            curScore /= 100;
            starMinGoal /= 100;
            starGoal = starMinGoal.ToString("n2") + " s";
            topScore /= 100;
            topScoreText = topScore.ToString() + " s";
        }
        popup.Init(string.Empty, _lman.GetFormattedString(koth.descriptionKey, koth.descriptionReplaceStrings),
            curScore < 0 ? "-" : GameManager.Instance.kothChallengeManager.CurrentKothScoreToText(),
            starMinGoal < 0 ? "-" : starGoal, "-", null, new Vector2(0, 0),
            btnHide, btnPlay);
        popup.extraText3.SetActive(false);
        popup.gameObject.transform.Find("WorldRecord").gameObject.SetActive(false);
        popup.gameObject.transform.Find("LeaderboardButton").gameObject.SetActive(false);
        popup.gameObject.transform.Find("TopScoreBlings").gameObject.SetActive(false);

        MenuHandlerScript.ShowPopup(popup, false);
    }

	/// <summary>
	/// After the given delay, reloads leaderboard scores and writes the high score into the popup's
	/// third extra text. While the leaderboard still reports -1, it shows "-" and schedules itself
	/// again with a 2 second delay, so it keeps retrying until a score arrives.
	/// </summary>
	private System.Collections.IEnumerator TryToGetHighScore(DailyKothChallenge koth, Popup popup, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		GameManager.Instance.GetLeaderBoard.LoadScoresFromLeaderboard();
		float highScore = GameManager.Instance.GetLeaderBoard.GetHighScore();
		string highScoreText = highScore.ToString();
		if (koth.scoreIsTime) {
			highScore /= 100;
			highScoreText = highScore.ToString() + " s";
		}
		popup.extraText3.GetComponent<Text>().text = GameManager.Instance.GetLeaderBoard.GetHighScore() == -1 ? "-" : highScoreText; //retry getting high score if it is not there yet.
		if (GameManager.Instance.GetLeaderBoard.GetHighScore() == -1) {
			StartCoroutine(TryToGetHighScore(koth, popup, 2f));
		}
	}

	public void OnClickVS() {
		_gman.matchSettings.p1AIOn = false;
		_gman.matchSettings.p2AIOn = true;
		TransitionToNextScreen(Utils.Menus.CarSelection);
		// During phase 18 this lets the bobblehead stop talking once the VS screen is chosen.
		if (GameManager.Instance.PlayerData.gamePhase == 18) { //Allows the bobblehead to talk in FTF
			BobbleheadUI.HideMessages();
		}
	}

	public void OnClickFacebook() {
		Debug.Log("Facebook selected");
		// If the Android social app package is installed, the page opens through its in-app link
		// scheme. Otherwise it opens in the browser.
		if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana")) {
			Application.OpenURL("fb://facewebmodal/f?href=" + "https://www.facebook.com/DriveAheadSports/");
		} else {
			Application.OpenURL("https://www.facebook.com/page/251580915244851/");
		}
	}

	public void OnClickAchievements() {
		// loadingSocial stays true while an authentication request is pending, which stops
		// repeated taps from starting overlapping logins. The callback clears it.
		if (GameManager.Instance.loadingSocial) return;
		if (!GameManager.Instance.achievementsInit) {
			GameManager.Instance.SAM.Initialize();
		}

		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			GameManager.Instance.loadingSocial = true;
			Social.localUser.Authenticate((bool success) => {
				GameManager.Instance.loadingSocial = false;
				if (success) {
					// askLogin records whether the last login attempt succeeded. It is saved only
					// on success.
					GameManager.Instance.PlayerData.askLogin = true;
					GameManager.Instance.SaveGame();
					Social.ShowAchievementsUI();
				} else {
					GameManager.Instance.PlayerData.askLogin = false;
					Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);
					Popup.BtnDelegate btnHide = new Popup.BtnDelegate(() => {
						popup.Hide();
					});
					string title = LocalizationManager.Instance.GetString("sorry");
					string description = LocalizationManager.Instance.GetString("cannot_log_in");
					popup.Init(title, description, string.Empty, string.Empty, string.Empty, null, new Vector2(0, 0),
						btnHide);
					MenuHandlerScript.ShowPopup(popup, false);
				}
			});
		}
	}

	/// <summary>
	/// Opens the social page on every click, but grants the coin reward only once. The reclaimed
	/// flag is set and saved, so later clicks return right after opening the page.
	/// </summary>
	public void FacebookLikeClicked() {
		if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana")) {
			Application.OpenURL("fb://facewebmodal/f?href=" + "https://www.facebook.com/DriveAheadSports/");
		} else {
			Application.OpenURL("https://www.facebook.com/251580915244851/");
		}
		GameManager gman = GameManager.Instance;
		if (gman.PlayerData.fbLikeRewardReclaimed) {
			return;
		}
		gman.PlayerData.fbLikeRewardReclaimed = true;
		gman.PlayerData.coins += Utils.GlobalConstants.FBLikeRewardAmount;
        GameManager.Instance.GotIncomeFromSource(Utils.GlobalConstants.FBLikeRewardAmount, "FB like reward");
		gman.SaveGame();
		GameManager.Instance.AddCoins(Utils.GlobalConstants.FBLikeRewardAmount);
		AnalyticsController.Event("Like On Facebook Clicked", new string[] { "Social" }, null);
		AppsFlyer.trackEvent ("af_social_like", "Facebook");
		Debug.Log("Facebook like complete.");
	}
    public void OnClickCard(CardCarouselItem card) {
        // Stores the chosen sport and event type so the progression menu can read them after the
        // transition.
        GameManager.Instance.lastActiveSports = card.SType;
        GameManager.Instance.lastActiveEvent = card.EType;
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.NewProgressionMenu);
    }
	public void OnClickEveryplay() {
		Debug.Log("Everyplay selected");
		Everyplay.Show();
	}
	#endregion

	#region First Time Flow

	/// <summary>
	/// Polls the game phase every frame and applies its side effects once per phase change, tracked
	/// through myGamePhase. Phase 8 is the exception: it is checked on every frame and moves on as
	/// soon as no unclaimed tickets remain.
	/// </summary>
	private IEnumerator CheckFTF() {
		while (GameManager.Instance.PlayerData.gamePhase < 30) {
			if (GameManager.Instance.PlayerData.gamePhase == 8 && GameManager.Instance.PlayerData.UnclaimedTickets == 0) {
				GameManager.Instance.PlayerData.gamePhase++;
				AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
				GameManager.Instance.SaveGame();
				NavigationBarScript.Show();
			}
			if (myGamePhase != GameManager.Instance.PlayerData.gamePhase) {
				// At phase 7 the ticket button animates in. Its completion callback grants 3
				// tickets and moves the phase to 8.
				if (GameManager.Instance.PlayerData.gamePhase == 7) { //tickets button
					DailyTicketsButton.interactable = true;
					DDBasicAnimations.SimpleTransformScaling(DailyTicketsButton.transform, 0.25f, ButtonShowUpAnimation, a => {
						DelayedTicketGiving();
						DailyTicketsButton.GetComponent<DailyTicketScript>().StartTicketSpawning();
					});
				}
				// Phase 15 jumps straight to 18. Because the checks run in sequence, the phase 18
				// block below runs in the same pass.
				if (GameManager.Instance.PlayerData.gamePhase == 15) {
					GameManager.Instance.PlayerData.gamePhase = 18;
					AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
					GameManager.Instance.SaveGame();
				}
				if (GameManager.Instance.PlayerData.gamePhase == 18) {// vs mode unlocked
					FirstTimeFlowHighlighter.Instance.ResetHighlight();
					FirstTimeFlowHighlighter.Instance.Highlight(VSButton.transform.GetChild(0).gameObject, new Vector2(0, -1), -25);
					VSButton.interactable = true;
					DDBasicAnimations.SimpleTransformScaling(VSButton.transform, 0.25f, ButtonShowUpAnimation);
				}
				// Phase 20 makes sure VS is enabled, then advances to 21 and grants 3 more
				// unclaimed tickets.
				if (GameManager.Instance.PlayerData.gamePhase == 20) {
					if (!VSButton.IsInteractable()) {
						VSButton.interactable = true;
						DDBasicAnimations.SimpleTransformScaling(VSButton.transform, 0.25f, ButtonShowUpAnimation);
					}
					GameManager.Instance.PlayerData.gamePhase++;
					AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
					FirstTimeFlowHighlighter.Instance.ResetHighlight();
					GameManager.Instance.PlayerData.UnclaimedTickets = 3;
					GameManager.Instance.SaveGame();
				}
				// Recording the phase after the checks means that phase changes made above are
				// treated as already handled. The next change will come from outside this loop.
				myGamePhase = GameManager.Instance.PlayerData.gamePhase;
			}
			yield return null;
		}
	}
	#endregion

	#region Odds And Ends

	/// <summary>
	/// Called only from the ticket button's animation callback at phase 7, so the increment takes
	/// the phase from 7 to 8, where CheckFTF waits for the tickets to be claimed.
	/// </summary>
	private void DelayedTicketGiving() {
		GameManager.Instance.PlayerData.UnclaimedTickets = 3;
		GameManager.Instance.PlayerData.gamePhase++;
		GameManager.Instance.SaveGame();
	}

	#endregion
}
