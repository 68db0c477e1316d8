/*
 * Turns clicks on UI buttons into game actions, using the clicked GameObject's name to choose the
 * action. OnClick first runs guards in a fixed order: logging in, a rewarded video playing, the
 * video popup being open, and the bonus or Facebook panel being active. Each guard ends the click
 * early, so only a click that passes all of them reaches the name switch. The pause button keeps
 * its state in Time.timeScale and in its own GameObject name, which it swaps between "PauseButton"
 * and "ResumeButton".
 */
using UnityEngine;

public class TapHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(!transform.name.Equals("HighScoreBackground"))
		{
		}
	}
	
	void OnClick () {

		if(GameController.SharedController().isLoggingIn)
		{
			return;
		}

		if(AdManager.SharedManager() && AdManager.SharedManager().isShowingRewardedVideo)
		{
			return;
		}

		// While the video popup is visible, any button only closes it, and the click does nothing
		// else.
		if(GameController.SharedController().videoPopup.gameObject.activeSelf)
		{
			GameController.SharedController().videoPopup.Activate(false, VideoPopup.PopupType.kVideoPopup, false);
			return;
		}

		// While the bonus or Facebook panel is active, only the panel's own buttons respond, and
		// every name ends at the return below, so the main switch is not reached.
		if(Controller.bonusGroup.activeSelf || GameController.SharedController().facebookGroup.gameObject.activeSelf)
		{
			if(transform.name.Equals("CrossButtonBonus"))
			{
				Controller.bonusGroup.SetActive(false);
				Controller.bonusGroup.GetComponent<Bonus>().closeButton.SetActive(false);
				GameController.SharedController().StartGame();
			}
			else if(transform.name.Equals("NoThanksButton"))
			{
				GameController.SharedController().FacebookNoThanks();
			}
			else if(transform.name.Equals("ShareFacebookButton") || transform.name.Equals("MainFacebookButton"))
			{
				GameController.SharedController().shouldAddHearts = true;
				GameController.SharedController().PublishFacebook(false);
			}
			else if(transform.name.Equals("MainPlayButton"))
			{
				GameController.SharedController().mainMenuPanel.SetActive(false);
			}
			else if(transform.name.Equals("MainTwitterButton") || transform.name.Equals("ShareTwitterButton"))
			{
				GameController.SharedController().shouldAddHearts = true;
				SoomlaManager.SharedManager().TwitterShare();
			}
			return;
		}

		// Names are matched exactly and are case-sensitive, so they must equal the scene objects'
		// names; a name not listed here does nothing.
		switch(transform.name)
		{
		case "MainTwitterButton":
			GameController.SharedController().shouldAddHearts = true;
			SoomlaManager.SharedManager().TwitterShare();
			break;
		case "MainFacebookButton":
			GameController.SharedController().shouldAddHearts = true;
			GameController.SharedController().PublishFacebook(false);
			break;
		case "PlayButton":
			GameController.SharedController().PlayGame();
			break;
		case "EarnFreeHearts":
			GameController.SharedController().isDuringGameplay = false;
			// The two Earn cases differ only in isHeartsAd; when ShowVideo returns false, the
			// video popup is shown instead.
			GameController.SharedController().isHeartsAd = true;
			bool showHeartsAd = AdManager.SharedManager().ShowVideo();
			if(!showHeartsAd)
			{
				GameController.SharedController().videoPopup.Activate(true, VideoPopup.PopupType.kVideoPopup, true);
			}
			break;
		case "EarnFreeBananas":
			GameController.SharedController().isDuringGameplay = false;
			GameController.SharedController().isHeartsAd = false;
			bool showBananaAd = AdManager.SharedManager().ShowVideo();
			if(!showBananaAd)
			{
				GameController.SharedController().videoPopup.Activate(true, VideoPopup.PopupType.kVideoPopup, true);
			}
			break;
		case "EarnFreeHeartsButton2":
			break;
		case "BuyHeartsButton":
			// Hides the heart camera's first child and swaps the game-over objects for the hearts
			// purchase panel.
			GameController.SharedController().heartCamera.transform.GetChild(0).gameObject.SetActive(false);
			GameController.SharedController().inApp.ShowObjects(true);
			GameController.SharedController().gameOver.ShowObjects(false);
			break;
		case "LeaderboardButton":
			KTPlayerServices.SharedServices().ShowLeaderboard();
			break;
		case "AchievementsButton":
			KTPlayerServices.SharedServices().ShowAchievements();
			break;
		case "Lives4Button":
			InAppManager.SharedManager().PurchaseHearts1();
			break;
		case "Lives10Button":
			InAppManager.SharedManager().PurchaseHearts2();
			break;
		case "Lives100Button":
			InAppManager.SharedManager().PurchaseHearts3();
			break;
		case "Lives150Button":
			InAppManager.SharedManager().PurchaseHearts4();
			break;
		case "CancelButtonHearts":
			GameController.SharedController().inApp.ShowObjects(false);
			GameController.SharedController().ShowGameOverItems(false);
			break;
		case "CancelButtonBananas":
			GameController.SharedController().bananasInApp.ShowObjects(false);
			// A time scale of exactly 0 returns to the game through GoToNormalGameAfterBanana; any
			// other scale shows the game-over items again.
			if(Time.timeScale == 0)
			{
				GameController.SharedController().GoToNormalGameAfterBanana(false);
			}
			else
			{
				GameController.SharedController().ShowGameOverItems(false);
			}
			break;
		// Pausing is skipped while the player is changing environment, after game over, or at any
		// time scale other than exactly 1. Renaming the object to "ResumeButton" makes the next
		// tap on this same button reach the ResumeButton case.
		case "PauseButton":
			if(GameController.SharedController().player.isChangingEnv)
			{
				return;
			}
			if(Time.timeScale == 1 && !GameController.SharedController().isGameOver)
			{
				Time.timeScale = 0;
				transform.name = "ResumeButton";
				SetPauseSprite("PlayButton");
			}
			break;
		case "ResumeButton":
			if(Time.timeScale == 0)
			{
				Time.timeScale = 1;
				transform.name = "PauseButton";
				SetPauseSprite("PauseButton");
			}
			break;
		case "RestartButton":
			// Time.timeScale is global and is not reset by loading a level, so it is restored to 1
			// first; otherwise a restart from pause would load a frozen scene.
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevelName);
			break;
		case "BuyBananasButton":
			GameController.SharedController().heartCamera.transform.GetChild(0).gameObject.SetActive(false);
			GameController.SharedController().bananasInApp.ShowObjects(true);
			GameController.SharedController().gameOver.ShowObjects(false);
			break;
		case "Bananas10Button":
			InAppManager.SharedManager().PurchaseBananas1();
			break;
		case "Bananas30Button":
			InAppManager.SharedManager().PurchaseBananas2();
			break;
		case "Bananas100Button":
			InAppManager.SharedManager().PurchaseBananas3();
			break;
		case "Bananas200Button":
			InAppManager.SharedManager().PurchaseBananas4();
			break;
		case "NoButtonGameOver":
			// The score is reported only when the services object exists; the scene is then
			// reloaded after unused assets are unloaded.
			if(KTPlayerServices.SharedServices())
			{
				KTPlayerServices.SharedServices().ReportScore(GameController.SharedController().score);
			}
			Resources.UnloadUnusedAssets();
			Application.LoadLevel(Application.loadedLevelName);
			break;
		case "NoButtonSaveMe":
			GameController.SharedController().gameOver.ShowSaveMeObjects(false);
			GameController.SharedController().ShowGameOverItems(false);
			break;
		case "BananaYesButton":
			GameController.SharedController().LowBananaYesPressed();
			break;
		case "BananaNoButton":
			GameController.SharedController().GoToNormalGameAfterBanana(false);
			break;
		case "YesButtonGameOver":
			GameController.SharedController().RestartGame();
			break;
		case "HighScoreBackground":
			GameController.SharedController().HighScoreHidden();
			break;
		case "MainPlayButton":
			GameController.SharedController().StartGame();
			break;
		case "RateUsButton":
			// Android opens its store listing; every other platform takes the iOS path.
			if(Application.platform == RuntimePlatform.Android)
			{
				Application.OpenURL("market://details?id=com.norrora.islandadventures");
			}
			else
			{
				OpenRateURLiOS();
			}
			break;
		case "BragFriendsButton":
			GameController.SharedController().PublishFacebook(true);
			break;
		default:
			break;
		}
	}

	void AddHearts(int val)
	{
		int currentHearts = Controller.GetHearts();
		currentHearts = currentHearts + val;

		Controller.SetHearts(currentHearts);

		GameController.SharedController().heartsLabel.text = currentHearts.ToString();
	}

	/// <summary>
	/// Sets all four button state sprites to the same name so that hovering or pressing doesn't
	/// bring back the old icon. The button must have a first child with a UISprite.
	/// </summary>
	void SetPauseSprite(string sName)
	{
		gameObject.GetComponent<UIImageButton>().normalSprite = sName;
		gameObject.GetComponent<UIImageButton>().hoverSprite = sName;
		gameObject.GetComponent<UIImageButton>().pressedSprite = sName;
		gameObject.GetComponent<UIImageButton>().disabledSprite = sName;
		transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = sName;
	}

	void OpenRateURLiOS()
	{
		// iOS 7.0 or later uses the short app link; earlier versions open the reviews page format.
		if(Controller.iOSVersion >= 7.0f)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/id951265531");
		}
		else
		{
			Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=951265531");
		}
	}
}
