/*
 * Runs one endless-runner game scene as a single shared controller that other scripts reach
 * through SharedController() and steer through its many public flags. Start resets every flag and
 * the UI, then either waits on the main menu or, after PlayGame reloads the scene, goes straight
 * into StartGame. During play it handles scoring and rank display, the tutorial and totem-swipe
 * messages, timed power-ups, the bonus level, switching between the day and dark environments, and
 * the low-banana prompt. EndGame tears down the run and hands off to a chain of screens (high
 * score, Facebook share, save-me, game over), linked through showType and nextShowType.
 */
using System;
using UnityEngine;
using System.Collections;
using Facebook;

public class GameController : MonoBehaviour
{
	public enum EnvironmentType {kEnvironmentDay = 0, kEnvironmentDark, kEnvironmentCave}
	
	/// <summary>
	/// Holds the first controller that runs Awake; SharedController() returns it to the other
	/// scripts.
	/// </summary>
	private static GameController sharedInstance = null;
	
	public KTPlayer player;
	
	public Ship ship;
	
	[HideInInspector]
	public GameObject currentLiquid;
	
	public FloatingIsland floatingIsland;
	
	public GameObject mainMenuPanel;
	public GameObject water, lava;
	public HighScore highScoreObj;
	public FacebookGroup facebookGroup;
	public BlackPlane blackPlane;
	public GameObject pausePanel;
	public GameObject pauseButton;
	public VideoPopup videoPopup;
	public GameObject statsGroup;
	public LowBananaGroup lowBananaGroup;
	
	public GameObject tutDragonPirate, tutYellowDragon;
	public Transform pirateTarget;
	
	public UILabel scoreLabel, heartsLabel, bananaLabel, tapLabel, counterLabel;
	
	public GameObject blackTexture;
	public UILabel messageLabel;
	public CollectionLabel collectionLabel;
	public GameObject handSprite;
	public GameOver gameOver;
	public InApp inApp, bananasInApp;
	public UISprite rankSprite;
	public Camera heartCamera;
	
	public Material daySkyBox, darkSkyBox;
	public Material[] totemMats;
	
	[HideInInspector]
	public int currentRound;
	
	[HideInInspector]
	public int dragonTombCount = 0;
	
	public EnvironmentType environmentType = EnvironmentType.kEnvironmentDay;
	
	[HideInInspector]
	public bool isGameOver;
	[HideInInspector]
	public bool isGameStarted = false;
	[HideInInspector]
	public bool canUpdateScore;
	[HideInInspector]
	public bool canPlaceObstacles;
	[HideInInspector]
	public bool canDropTombs;
	[HideInInspector]
	public bool canUseCannonPowerup;
	[HideInInspector]
	public bool isFastMode;
	[HideInInspector]
	public bool placeFireballOnLeft;
	[HideInInspector]
	public bool canChangeFireRingsXPos;
	[HideInInspector]
	public bool canChangeTombXPos;
	[HideInInspector]
	public bool canPlaceDragonsOnSide;
	/// <summary>
	/// Cycles through 0 to 4 in IncrementPlaceComboCount.
	/// </summary>
	[HideInInspector]
	public int placeComboCount;
	[HideInInspector]
	public bool shouldPlaceDragonOnLeft;
	[HideInInspector]
	public bool canPlaceFireballs;
	[HideInInspector]
	public bool shouldAttractCoins;
	[HideInInspector]
	public GameObject pirate, fireBallObject;
	public ParticleSystem shipParticle;
	public AudioClip normalBackgroundClip, bonusBackgroundClip;
	public AudioClip juniorClip, bonkersClip, proClip, goldenClip, legendaryClip;
	
	[HideInInspector]
	public GameObject pirateDragonCombo;
	[HideInInspector]
	public int score;
	[HideInInspector]
	public int totemMatValue;
	[HideInInspector]
	public bool isHeartsAd;
	[HideInInspector]
	public bool isDuringGameplay;
	[HideInInspector]
	public bool isLoggingIn, shouldAddHearts;
	[HideInInspector]
	public bool canPlaceEnvironment;
	[HideInInspector]
	public bool wasLastForced;
	[HideInInspector]
	public int envCount;
	[HideInInspector]
	public int dragonPlaceCount = 0;
	[HideInInspector]
	public int maxDropCount, currentDropCount;
	[HideInInspector]
	public bool canUpdateSpeed;
	[HideInInspector]
	public bool canPlaceMagnet;
	[HideInInspector]
	public bool isBonusLevel;
	[HideInInspector]
	public bool canThrowBanana;
	
	/// <summary>
	/// Countdown value for the resume counter; starts at 3 and reaches 0 about three seconds after
	/// StartCounter.
	/// </summary>
	private int counter;
	private bool isShipPowerupActivated;
	private bool canCheckForTap;
	private bool isCounterStarted;
	private bool shouldShowHighScoreScreen;
	private bool isFromGameOver;
	private bool canShowVideoAd;
	private bool isTutorialMessageShowing;
	private bool canHideMessage;
	private bool isTombMessageShowing;
	/// <summary>
	/// Distance from the player back to the obstacle pool, captured when the bonus level starts so
	/// Update can keep the hidden pool that far behind the player.
	/// </summary>
	private float poolToPlayerZDiff;
	private enum ShowType {kShowSaveMe, kShowGameOver, kShowFacebobok};
	/// <summary>
	/// Which screen follows a dismissed prompt. kShowFacebobok means the high-score screen is up
	/// and nextShowType holds the screen to show after the share step.
	/// </summary>
	private ShowType showType;
	private ShowType nextShowType;
	private string currentRank;
	/// <summary>
	/// The rank sprite's scale as set in the scene, captured in Start so the pop-in tween in
	/// SetRank has a target after it scales the sprite to zero.
	/// </summary>
	private Vector3 rankScale;
	private AudioSource rankSource;
	private GameObject bonusCoinsGroup;
	
	public Vector3 yellowDragonArrowPosition;
	public Vector3 yellowDragonAngles;
	public Vector3 yellowDragonScale;
	public Vector3 pirateDragonArrowPosition;
	public Vector3 pirateDragonAngles;
	public Vector3 pirateDragonScale;

	private void Awake()
	{
		// Only the first instance becomes shared; any later controller leaves the existing
		// reference in place.
		if (sharedInstance == null)
			sharedInstance = this;
	}
	
	void OnDestroy()
	{
		CancelInvoke();
		StopAllCoroutines();
		if (sharedInstance != null)
		{
			Destroy(sharedInstance);
			sharedInstance = null;
		}
	}
	
	void OnEnable()
	{
		SetLanguage();
	}
	
	private void Start()
	{
		// Global state is initialised before anything below reads hearts, bananas or the high
		// score from Controller.
		Controller.InitController();
		collectionLabel.Init();
		currentLiquid = water;
		player.SetLiquidPosDiff();
		canThrowBanana = true;
		canPlaceObstacles = true;
		// The normal pool has to be selected before SetStartingObjects lays out the first
		// obstacles.
		ObstacleCreator.SharedCreator().pool = ObstacleCreator.SharedCreator().normalPool;
		
		pauseButton.SetActive(false);
		facebookGroup.ShowItems(false);
		blackPlane.gameObject.SetActive(false);
		handSprite.SetActive(false);
		highScoreObj.ShowHighScoreScreen(false, -1);
		lowBananaGroup.gameObject.SetActive(false);
		
		isTombMessageShowing = false;
		canHideMessage = true;
		isDuringGameplay = false;
		isBonusLevel = false;
		shouldAttractCoins = false;
		isLoggingIn = false;
		isFastMode = false;
		canDropTombs = false;
		canPlaceMagnet = false;
		isTutorialMessageShowing = false;
		canUseCannonPowerup = false;
		canChangeFireRingsXPos = false;
		canPlaceDragonsOnSide = false;
		wasLastForced = false;
		canChangeTombXPos = false;
		canPlaceFireballs = false;
		placeFireballOnLeft = true;
		canPlaceEnvironment = true;
		isCounterStarted = false;
		placeComboCount = 0;
		totemMatValue = 0;
		dragonTombCount = 0;
		poolToPlayerZDiff = 0f;
		
		currentRound = 1;
		counter = 3;
		envCount = 1;
		currentDropCount = 0;
		this.counterLabel.gameObject.SetActive(false);
		ObstacleCreator.SharedCreator().SetStartingObjects();
		this.pausePanel.SetActive(false);
		this.inApp.ShowObjects (false);
		this.bananasInApp.ShowObjects(false);
		this.isGameStarted = false;
		this.isGameOver = false;
		this.canUpdateScore = true;
		this.isShipPowerupActivated = false;
		this.canCheckForTap = true;
		this.canUpdateSpeed = false;
		this.shouldShowHighScoreScreen = false;
		this.score = 0;
		this.fireBallObject = null;
		
		// PlayGame sets this flag and reloads the scene, so a replay skips the main menu. The flag
		// is cleared first so a later scene load shows the menu again.
		if (Controller.shouldDirectlyStartGame) {
			Controller.shouldDirectlyStartGame = false;
			this.ShowStartingScreen();
			StartGame();
		}
		
		this.heartsLabel.text = Controller.GetHearts().ToString();
		this.bananaLabel.text = Controller.GetBananas().ToString();
		rankScale = rankSprite.transform.localScale;
		// Plays the rank-up clip on its own source, separate from the camera's background music.
		rankSource = gameObject.AddComponent<AudioSource>();
		rankSource.volume = 1f;
		rankSource.rolloffMode = AudioRolloffMode.Linear;
		rankSource.playOnAwake = false;
		if (Controller.isForDesktop)
		{
			tapLabel.text = "Press Space";
		}
		// Shows the rank for the stored high score without the animation or sound.
		SetRank(true);
	}
	
	private void SetLanguage()
	{
		Localization.language = "English";
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape quits the app unless an ad is on screen.
			if (!AdManager.SharedManager().isAdShowing())
			{
				Application.Quit();
			}
		}
		
		// While the bonus level hides the pool, this moves the pool along z each frame so it stays
		// poolToPlayerZDiff behind the player. Its x and y do not change.
		if (isBonusLevel)
		{
			Transform poolTransform = ObstacleCreator.SharedCreator().pool.transform;
			poolTransform.position = new Vector3(poolTransform.position.x, poolTransform.position.y, player.transform.position.z - poolToPlayerZDiff);
		}
	}
	
	public static GameController SharedController()
	{
		return sharedInstance;
	}
	
	/// <summary>
	/// Counts at most one update until ToggleUpdateScore clears the gate about 0.01 s later; calls
	/// in between are dropped, not queued. For example, if two coins hit in the same frame, only 1
	/// is added.
	/// </summary>
	public void UpdateScore(int val = 1)
	{
		if (canUpdateScore)
		{
			score += val;
			scoreLabel.text = string.Empty + score;
			canUpdateScore = false;
			if(KTPlayerServices.SharedServices())
            {
				KTPlayerServices.SharedServices().Report10CoinsAchievement();
				KTPlayerServices.SharedServices().Report50CoinsAchievement();
				KTPlayerServices.SharedServices().Report100CoinsAchievement();
			}
			// Rechecks the rank on each accepted point so a rank-up shows the moment the score
			// enters a new band.
			SetRank();
			StartCoroutine("ToggleUpdateScore");
		}
	}
	
	/// <summary>
	/// Reacts only when the score being checked is at least the stored high score; with isInitial
	/// that score is the high score itself, so the check passes. The bands are half-open:
	/// juniorScore ≤ s &lt; bonkersScore is Junior, and so on, with legendaryScore and above
	/// Legendary. A score below juniorScore clears the sprite.
	/// </summary>
	private void SetRank(bool isInitial = false)
	{
		string name = string.Empty;
		Vector2 textureValue = Vector2.zero;
		int testScore = score;
		if (isInitial) testScore = Controller.GetHighScore();
		if (testScore >= Controller.GetHighScore())
		{
			AudioClip rankClip = null;
			if (testScore >= highScoreObj.juniorScore && testScore < highScoreObj.bonkersScore)
			{
				name = "Junior"; 
				textureValue = new Vector2(229f, 297f);
				rankClip = juniorClip;
			}
			else if (testScore >= highScoreObj.bonkersScore && testScore < highScoreObj.proScore)
			{
				name = "bonkers"; 
				textureValue = new Vector2(353f, 311f);
				rankClip = bonkersClip;
			}
			else if (testScore >= highScoreObj.proScore && testScore < highScoreObj.goldenScore)
			{
				name = "Pro"; 
				textureValue = new Vector2(380f, 434f);
				rankClip = proClip;
			}
			else if (testScore >= highScoreObj.goldenScore && testScore < highScoreObj.legendaryScore)
			{
				name = "golden"; 
				textureValue = new Vector2(416f, 380f);
				rankClip = goldenClip;
			}
			else if (testScore >= highScoreObj.legendaryScore)
			{
				name = "Legendary"; 
				textureValue = new Vector2(353f, 311f);
				rankClip = legendaryClip;
			}
			
			if (name.Equals(string.Empty))
			{
				rankSprite.spriteName = string.Empty;
			}
			else 
			{
				// Only a change of band resizes the sprite. Outside the initial call it also pops
				// the sprite in, plays the band's clip and flags the high-score screen for the
				// game-over flow.
				if (currentRank != name)
				{
					currentRank = name;
					rankSprite.spriteName = currentRank;
					rankSprite.width = (int) textureValue.x;
					rankSprite.height = (int) textureValue.y;
					if (!isInitial)
					{
						rankSprite.transform.localScale = Vector3.zero;
						iTween.ScaleTo(rankSprite.gameObject, rankScale, 0.5f);
						rankSource.clip = rankClip;
						rankSource.Play();
						shouldShowHighScoreScreen = true;
					}
				}
			}
		}
	}
	
	public void IncrementPlaceComboCount()
	{
		placeComboCount++;
		// Wraps after 4: 3 → 4, then 4 → 5 → 0.
		if (placeComboCount > 4) placeComboCount = 0;
	}
	
	private IEnumerator ToggleUpdateScore()
	{
		yield return new WaitForSeconds(0.01f);
		canUpdateScore = true;
	}
	
	public void EndGame()
	{
		// isGameOver makes repeat calls do nothing, so the teardown and the game-over menu run
		// once per run.
		if (!isGameOver)
		{
			isGameOver = true;
			
			Controller.SetHighScore(score);
			
			// A Pirate or Bottle is destroyed only if it is activated; otherwise it stays in the
			// scene.
			if (pirate != null)
			{
				if (pirate.GetComponent<Pirate>())
				{
					if (pirate.GetComponent<Pirate>().isActivated)
					{
						Destroy(pirate);
						pirate = null;
					}
				}
				else if (pirate.GetComponent<Bottle>())
				{
					if (pirate.GetComponent<Bottle>().isActivated)
					{
						Destroy(pirate);
						pirate = null;
					}
				}
			}
			
			pausePanel.SetActive(false);
			if (fireBallObject != null)
			{
				Destroy(fireBallObject);
				fireBallObject = null;
			}
			
			if (shouldAttractCoins) shouldAttractCoins = false;
			
			isBonusLevel = false;
			ObstacleCreator obstacleCreator = ObstacleCreator.SharedCreator();
			// An inactive pool means the game ended during the bonus level, so the pool and the
			// normal music are restored here, with collision checks turned off.
			if (!obstacleCreator.pool.gameObject.activeSelf)
			{
				player.canCheckForCollision = false;
				obstacleCreator.pool.gameObject.SetActive(true);
				if (Camera.main.audio.clip == bonusBackgroundClip)
				{
					Camera.main.audio.Stop();
					Camera.main.audio.clip = normalBackgroundClip;
					Camera.main.audio.volume = 0.2f;
					Camera.main.audio.Play();
				}
			}
			if (bonusCoinsGroup != null)
			{
				Destroy(bonusCoinsGroup);
				bonusCoinsGroup = null;
			}
			
			HideMessageLabel();
				
			// Cancels pending timers such as the power-up, magnet and bonus coroutines.
			// ShowGameOverMenu is started after this call so it is not cancelled with them.
			StopAllCoroutines();
			StartCoroutine("ShowGameOverMenu");
			isShipPowerupActivated = false;
		}
	}
	
	private IEnumerator NegateShipPowerup()
	{
		yield return new WaitForSeconds(3.5f);
		
		isShipPowerupActivated = false;
	}
	
	/// <summary>
	/// Waits 0.2 s after EndGame, reports the score and may show an interstitial, then opens the
	/// game-over flow with the heart check on.
	/// </summary>
	private IEnumerator ShowGameOverMenu()
	{
		yield return new WaitForSeconds(0.2f);
		
		if (KTPlayerServices.SharedServices())
		{
			KTPlayerServices.SharedServices().ReportScore(score);
		}
		
		Controller.CheckToShowInterstial();
		pauseButton.SetActive(false);
		blackTexture.SetActive(true);
		ShowGameOverItems(true);
	}
	
	public void ShowGameOverItems(bool shouldUpdate = false)
	{
		// testScore becomes the larger of the stored high score and this run's score.
		// isNewHighscore starts true and is set false when this run reaches that high score.
		int testScore = Controller.GetHighScore();
		bool isNewHighscore = true;
		if (score >= testScore) 
		{
			testScore = score;
			isNewHighscore = false;
		}
		
		if (shouldUpdate)
		{
			gameOver.UpdateNextHearts();
			int curHearts = Controller.GetHearts();
			// Too few hearts to continue: the run ends with the high-score screen first when a
			// rank was gained, otherwise the game-over panel. nextShowType records that game over
			// comes after the share step.
			if (curHearts < gameOver.heartsToContinue)
			{
				isNewHighscore = true;
				if (shouldShowHighScoreScreen)
				{
					shouldShowHighScoreScreen = false;
					showType = ShowType.kShowFacebobok;
					nextShowType = ShowType.kShowGameOver;
					highScoreObj.ShowHighScoreScreen(true, testScore);
				}
				else if (isNewHighscore)
				{
					gameOver.ShowObjects(true, score, testScore, currentRank);
					gameOver.PlayGameOverSound();
				}
				else
				{
					if (!Controller.isForDesktop)
					{
						facebookGroup.ShowItems(true);
					}
					else
					{
						gameOver.ShowObjects(true, score, testScore, currentRank);
						gameOver.PlayGameOverSound();
					}
				}
			}
			else
			{
				// Enough hearts to continue: the save-me prompt is shown, after the high-score
				// screen when a rank was gained.
				if (shouldShowHighScoreScreen)
				{
					shouldShowHighScoreScreen = false;
					showType = ShowType.kShowFacebobok;
					nextShowType = ShowType.kShowSaveMe;
					highScoreObj.ShowHighScoreScreen(true, testScore);
				}
				else
				{
					gameOver.ShowSaveMeObjects(true);
				}
			}
		}
		else
		{
			gameOver.ShowObjects(true, score, testScore, currentRank);
		}
	}
	
	void LogCallback(FBResult result) 
	{
		print("score submission with text= " + result.Text.ToString() + " error= " + result.Error.ToString());
	}
	
	/// <summary>
	/// Marks the game as started and hides the score; StartGame shows the score again right after.
	/// </summary>
	private void ShowStartingScreen()
	{
		isGameStarted = true;
		scoreLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Called when the high-score screen closes. After ShowGameOverItems, showType is
	/// kShowFacebobok, so the last branch copies nextShowType into showType and shows the share
	/// group, or the game-over panel on desktop. FacebookNoThanks later reads that stored showType.
	/// </summary>
	public void HighScoreHidden()
	{
		highScoreObj.ShowHighScoreScreen(false, -1);
		if (showType == ShowType.kShowSaveMe)
		{
			gameOver.ShowSaveMeObjects(true);
		} 
		else if (showType == ShowType.kShowGameOver)
		{
			gameOver.ShowObjects(true, score, Controller.GetHighScore(), currentRank);
		}
		else
		{
			showType = nextShowType;
			if (Controller.isForDesktop)
			{
				gameOver.ShowObjects(true, score, Controller.GetHighScore(), currentRank);
				gameOver.PlayGameOverSound();
			}
			else
			{
				facebookGroup.ShowItems(true);
			}
		}
	}
	
	public void StartGame()
	{
		// The first time, the player is frozen in place and the objective text stays up until
		// EndStartingMessage dismisses it.
		bool isShown = Controller.IsStartingTutorialShown();
		if (isShown)
		{
			StartMovement();
		}
		else // show the starting tutorial
		{
			canHideMessage = false;
			// canHideMessage turns back on after 0.2 s, so a tap within that window cannot dismiss
			// the tutorial at once.
			StartCoroutine("ToggleHideMessage");
			isTutorialMessageShowing = true;
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			blackTexture.SetActive(true);
			tapLabel.gameObject.SetActive(true);
			pauseButton.SetActive(false);
			messageLabel.gameObject.SetActive(true);
			messageLabel.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			messageLabel.text = "The objective of\n this game is to collect\n as much coins\n as you can.\nTap and swipe\n your way through the\n totems and fire rings.\nTap on the dragons\n for extra coins\nand power ups.\n Collect all the\n letters for\n bonus and get\n the magnet to auto\n collect the coins. ";
		}
		// Common for both
		this.scoreLabel.gameObject.SetActive(true);
		this.isGameStarted = true;
		mainMenuPanel.SetActive(false);
		heartCamera.transform.GetChild(0).GetComponent<Heart>().Init();
	}

	public void ShowTapMessage()
	{
		if (!messageLabel.gameObject.activeSelf)
		{
			messageLabel.gameObject.SetActive(true);
			messageLabel.text = "Tap The Dragon";
		}
	}
	
	/// <summary>
	/// Freezes the player while the totem-swipe hint is up; HideSwipeMessage removes the position
	/// freeze.
	/// </summary>
	public void ShowTombDropMessage()
	{
		if (!messageLabel.gameObject.activeSelf)
		{
			messageLabel.gameObject.SetActive(true);
			messageLabel.text = "Swipe to Left or Right\nto Avoid\nFalling Totem";
			isTombMessageShowing = true;
			pauseButton.SetActive(false);
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
	}
	
	public void HideSwipeMessage()
	{
		// The player is unfrozen here only when this message is the one showing, so hiding other
		// messages leaves the constraints alone.
		if (isTombMessageShowing)
		{
			pauseButton.SetActive(true);
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			isTombMessageShowing = false;
			HideMessageLabel();
		}
	}
	
	public void HideMessageLabel()
	{
		if (messageLabel.gameObject.activeSelf)
		{
			messageLabel.gameObject.SetActive(false);
		}
	}
	
	private IEnumerator ToggleHideMessage()
	{
		yield return new WaitForSeconds(0.2f);
		canHideMessage = true;
	}
	
	private void StartMovement()
	{
		// If the resume counter is running, the player stays frozen; DecreaseCounter calls
		// player.RestartSaveMe when the count ends.
		if (SharedController().counterLabel.gameObject.activeSelf)
		{
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		blackTexture.SetActive(false);
		tapLabel.gameObject.SetActive(false);
		pauseButton.SetActive(true);
		messageLabel.gameObject.SetActive(false);
		isTutorialMessageShowing = false;
		messageLabel.transform.localScale = Vector3.one;
		// Records that the tutorial was seen, so later StartGame calls go straight to
		// StartMovement.
		Controller.StartingTutorialShown();
	}
	
	public void EndStartingMessage()
	{
		if (isTutorialMessageShowing && canHideMessage)
		{
			StartMovement();
		}
	}
	
	public void PlayGame()
	{
		Controller.shouldDirectlyStartGame = true;
		// Reloads the current scene; Start then sees shouldDirectlyStartGame and begins play at
		// once.
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	public void PublishFacebook(bool fromGameOver)
	{
		// Stored so the callbacks know whether to continue the game-over flow through
		// FacebookNoThanks.
		isFromGameOver = fromGameOver;
		if (FB.IsLoggedIn)
		{
			ShowDialogue();
		} 
		else
		{
			FB.Login("email,publish_actions,user_friends", LoginCallback);
		}
	}
	
	/// <summary>
	/// Restarting both coroutines by name means a second pickup gives a full new 10 s window, and a
	/// pending NegateShipPowerup from an earlier pickup cannot clear the flag early.
	/// </summary>
	public void ActivateShipPowerUp()
	{
		isShipPowerupActivated = true;
		StopCoroutine("NegateShipPowerup");
		StopCoroutine("ToggleShipPowerup");
		StartCoroutine("ToggleShipPowerup");
	}
	
	/// <summary>
	/// After 10 s it removes the pirate and ends the hulk state. ShipPowerUp still reads true for
	/// 3.5 s more (13.5 s in all), until NegateShipPowerup clears it.
	/// </summary>
	private IEnumerator ToggleShipPowerup()
	{
		yield return new WaitForSeconds(10f);
		
		if (pirate)
		{
			if (pirate.GetComponent<Pirate>())
			{
				pirate.GetComponent<Pirate>().effect.SetActive(true);
				// The effect is moved to the pirate's parent before Destroy, so it is not
				// destroyed with the pirate.
				pirate.GetComponent<Pirate>().effect.transform.parent = pirate.transform.parent;
			}
			Destroy(pirate);
		}
		pirate = null;
		player.DeactivateHulk(false);
		StartCoroutine("NegateShipPowerup");
	}
	
	/// <summary>
	/// Each call restarts the 7 s timer, so another magnet during the effect extends it instead of
	/// stacking.
	/// </summary>
	public void AttractCoins()
	{
		shouldAttractCoins = true;
		StopCoroutine("ToggleAttractCoins");
		StartCoroutine("ToggleAttractCoins");
	}
	
	private IEnumerator ToggleAttractCoins()
	{
		yield return new WaitForSeconds(7f);
		
		shouldAttractCoins = false;
	}
	
	public bool ShipPowerUp {
		get {
			return isShipPowerupActivated;
		}
	}
	
	private void ShowDialogue()
	{
		string url = "https://play.google.com/store/apps/details?id=com.example.gopetego";
		// Uses the second share link when running on the iPhone player.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = "https://itunes.apple.com/us/app/go-pete-go/id000000000?ls=1&mt=8";
		}
		FB.Feed(string.Empty, url, "Go Pete Go", "Lets Play Go Pete Go", "I'm playing \"Go Pete Go\" and got a score of " + score +". Can you beat it?", "http://images.example/share.jpg", string.Empty, String.Empty, String.Empty, string.Empty, null, FbCallBack);
	}
	
	void LoginCallback(FBResult result)
	{
		FbDebug.Log ("LoginCallback " + result.ToString ());
		if (FB.IsLoggedIn) {
			ShowDialogue();
		} else {
			// When the login does not complete, the share group is closed if it was opened for the
			// heart reward. Outside game over, the flow then continues as if the player declined.
			if (shouldAddHearts)
			{
				facebookGroup.ShowItems(false);
			}
			SharedController().shouldAddHearts = false;
			if (!isFromGameOver)
			{
				FacebookNoThanks();
			}
		}
	}
	
	void FbCallBack(FBResult result)
	{
		print("text= " + result.Text + " error= " + result.Error);
		// The 50-heart reward is granted only when the feed response text contains "id" and the
		// share was started with shouldAddHearts set.
		if (result.Text.Contains("id"))
		{
			if (SharedController().shouldAddHearts)
			{
				InAppManager.SharedManager().AddHearts(50);
			}
		}
		
		if (shouldAddHearts)
		{
			facebookGroup.ShowItems(false);
		}
		
		SharedController().shouldAddHearts = false;
		if (!isFromGameOver)
		{
			FacebookNoThanks();
		}
	}
	
	private IEnumerator ToggleCheckForTap()
	{
		yield return new WaitForSeconds(0.3f);
		canCheckForTap = true;
	}
	
	/// <summary>
	/// A second call while a count is running is ignored. The first tick comes 1 s after the start,
	/// so the label shows 3, 2, 1, then the counter hides at 0.
	/// </summary>
	public void StartCounter(bool isRing)
	{
		if (!isCounterStarted)
		{
			isCounterStarted = true;
			pauseButton.SetActive(false);
			counter = 3;
			counterLabel.text = counter.ToString();
			counterLabel.gameObject.SetActive(true);
			CancelInvoke("DecreaseCounter");
			InvokeRepeating("DecreaseCounter", 1f, 1f);
		}
		
	}
	
	private void DecreaseCounter()
	{
		counter--;
		// When the count reaches 0, the repeating invoke stops, the counter hides and save-me
		// restarts the player.
		if (counter <= 0)
		{
			isCounterStarted = false;
			CancelInvoke("DecreaseCounter");
			counterLabel.gameObject.SetActive(false);
			player.RestartSaveMe();
			pauseButton.SetActive(true);
		}
		
		counterLabel.text = counter.ToString();
		
	}
	
	public void UpdateMatValue()
	{
		totemMatValue++;
		// Wraps to the first material: with three materials, 0 → 1 → 2 → 0.
		if (totemMatValue >= totemMats.Length) 
			totemMatValue = 0;
	}
	
	public void SetDarkEnvironment()
	{
		// Runs only when switching from another skybox. The lava is raised 0.15 and placed 5035
		// past the last coin; for a last coin at z 200 the lava sits at z 5235. ChangeLiquids
		// lowers it again.
		if (RenderSettings.skybox != SharedController().darkSkyBox)
		{
			RenderSettings.skybox = SharedController().darkSkyBox;
			lava.SetActive(true);
			float zPos = ObstacleCreator.SharedCreator().GetLastCoinZPos();
			lava.transform.position = new Vector3(lava.transform.position.x, lava.transform.position.y + 0.15f, zPos + 5035f);
			
			ship.gameObject.SetActive(false);
			floatingIsland.valcanoTransform.gameObject.SetActive(true);
		}
	}
	
	public void SetDayEnvironment()
	{
		// Both branches put the ship at about last coin z + 46 (5035 − 4989) when currentLiquid is
		// the water object. For a last coin at z 100, the water is at 5135 and the ship at 146.
		float zPos = ObstacleCreator.SharedCreator().GetLastCoinZPos();
		if (RenderSettings.skybox != SharedController().daySkyBox)
		{
			RenderSettings.skybox = SharedController().daySkyBox;
			SharedController().water.SetActive(true);
			water.transform.position = new Vector3(water.transform.position.x, water.transform.position.y + 0.15f, zPos + 5035f);
			
			SharedController().ship.gameObject.SetActive(true);
			SharedController().floatingIsland.valcanoTransform.gameObject.SetActive(false);
			SharedController().ship.ResetShip(true, currentLiquid.transform.position.z - 4989);
		}
		else
		{
			float newZ = (zPos + 5035f) - 4989;
			SharedController().ship.ResetShip(true, newZ);
		}
	}
	
	/// <summary>
	/// Reverses the 0.15 raise on the liquid of the current environment and hides the other one;
	/// with the dark skybox, the lava is lowered and the water is deactivated.
	/// </summary>
	public void ChangeLiquids()
	{
		GameObject deadTexture = null;
		GameObject activeTexture = null;
		
		if (RenderSettings.skybox == darkSkyBox)
		{
			deadTexture = lava; activeTexture = water;
		}
		else 
		{
			activeTexture = lava; deadTexture = water;
		}
		
		deadTexture.transform.position = new Vector3(deadTexture.transform.position.x, deadTexture.transform.position.y - 0.15f, deadTexture.transform.position.z);
		activeTexture.SetActive(false);
	}
	
	public void RestartGame()
	{
		int hearts = Controller.GetHearts();
		// With too few hearts nothing happens; otherwise the player is restarted and
		// heartsToContinue is taken from the stored hearts.
		if (hearts >= SharedController().gameOver.heartsToContinue)
		{
			SharedController().player.Restart();
			hearts -= SharedController().gameOver.heartsToContinue;
			Controller.SetHearts(hearts);
			SharedController().heartsLabel.text = hearts.ToString();
			if (KTPlayerServices.SharedServices()) {
				KTPlayerServices.SharedServices().Report1HeartsAchievement(SharedController().gameOver.heartsToContinue);
				KTPlayerServices.SharedServices().Report10HeartsAchievement(SharedController().gameOver.heartsToContinue);
				KTPlayerServices.SharedServices().Report50HeartsAchievement(SharedController().gameOver.heartsToContinue);
			}
		}
	}
	
	private void ShowGameOverPanel()
	{
		SharedController().gameOver.ShowObjects(true,score, Controller.GetHighScore(), currentRank);
	}
	
	public void FacebookNoThanks()
	{
		// Skipped while the main menu is up, so a share started from the menu does not open
		// game-over screens.
		if (mainMenuPanel.activeSelf) return;
		facebookGroup.ShowItems(false);
		// Continues with whichever screen HighScoreHidden stored from nextShowType.
		if (showType == ShowType.kShowGameOver)
		{
			ShowGameOverPanel();
		}
		else if (showType == ShowType.kShowSaveMe)
		{
			SharedController().gameOver.ShowSaveMeObjects(true);
		}
	}
	
	/// <summary>
	/// Decides between the video offer and the store offer each time the group is shown.
	/// LowBananaYesPressed reads canShowVideoAd, so this must run with true first.
	/// </summary>
	public void ShowLowBananaGroup(bool show)
	{
		lowBananaGroup.gameObject.SetActive(show);
		if (show)
		{
			canShowVideoAd = false;
			if (AdManager.SharedManager()) 
			{
				canShowVideoAd = AdManager.SharedManager().canShowVideoAd();
			}
			
			string labelText = string.Empty;
			if (canShowVideoAd)
			{
				labelText = "Watch a video\nand earn\n30 bananas?";
			}
			else
			{
				labelText = "You Don't Have Any\nBananas,\nWant to buy Some? ";
			}
			print("canShowVideoaAd= " + canShowVideoAd);
			lowBananaGroup.mainLabel.text = labelText;
		}
	}
	
	public void LowBananaYesPressed()
	{
		if (canShowVideoAd)
		{
			SharedController().isHeartsAd = false;
			// isDuringGameplay tells HideBananaGroup to resume through the countdown once the
			// video is done.
			SharedController().isDuringGameplay = true;
			AdManager.SharedManager().ShowVideo();
		}
		else
		{
			bananasInApp.ShowObjects(true);
			ShowLowBananaGroup(false);
		}
	}
	
	public void HideBananaGroup()
	{
		if (isDuringGameplay)
		{
			isDuringGameplay = false;
			GoToNormalGameAfterBanana(true);
		}
		if (Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
		}
	}
	
	/// <summary>
	/// Time is set running again first. The player stays frozen while a counter is visible, or
	/// while a new 3-second counter starts when showCounter is set; otherwise only rotation stays
	/// locked.
	/// </summary>
	public void GoToNormalGameAfterBanana(bool showCounter = false)
	{
		ShowLowBananaGroup(false);
		Time.timeScale = 1f;
		if (counterLabel.gameObject.activeSelf)
		{
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
		else if (showCounter)
		{
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			StartCounter(false);
		}
		else
		{
			player.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
	}
	
	public void ActivateBonusLevel()
	{
		isBonusLevel = true;
		// The offset is taken before the pool is hidden so Update can move it along with the
		// player during the bonus.
		poolToPlayerZDiff = player.transform.position.z - ObstacleCreator.SharedCreator().pool.transform.position.z;
		ObstacleCreator.SharedCreator().pool.gameObject.SetActive(false);
		bonusCoinsGroup = Instantiate(Resources.Load("BonusCoins")) as GameObject;
		bonusCoinsGroup.transform.position = new Vector3(0f, 0f, player.transform.position.z + 35f);
		Camera.main.audio.Stop();
		Camera.main.audio.clip = bonusBackgroundClip;
		Camera.main.audio.volume = 0.55f;
		Camera.main.audio.Play();
		
		StopCoroutine("DeactivateBonusLevel");
		StartCoroutine("DeactivateBonusLevel");
	}
	
	private IEnumerator DeactivateBonusLevel()
	{
		// Ends a little before the bonus music finishes, at 95% of the clip length; a 40 s clip
		// gives 38 s.
		yield return new WaitForSeconds(bonusBackgroundClip.length * 0.95f);
		
		isBonusLevel = false;
		player.canCheckForCollision = false;
		// The pool is moved 2 units forward before it is shown again, with collision checks turned
		// off, and the bonus coins are removed.
		ObstacleCreator.SharedCreator().pool.transform.position = new Vector3(ObstacleCreator.SharedCreator().pool.transform.position.x, ObstacleCreator.SharedCreator().pool.transform.position.y, ObstacleCreator.SharedCreator().pool.transform.position.z + 2f);
		ObstacleCreator.SharedCreator().pool.gameObject.SetActive(true);
		Destroy(bonusCoinsGroup);
		bonusCoinsGroup = null;
		Camera.main.audio.Stop();
		Camera.main.audio.clip = normalBackgroundClip;
		Camera.main.audio.volume = 0.2f;
		Camera.main.audio.Play();
	}
}
