/*
 * Checks the services reached at the end of a run and from the menu: high-score and share prompts,
 * paid saves, video rewards, interstitials, in-app packs, Facebook, Twitter, Game Center, the
 * store page, and how scene objects behave in flight. Most tests end a run with Die and then click
 * buttons by name. Counts are read back through Controller, and each service's result is matched
 * in the printed text that Run returns. Purchases are approved through the store classes, and
 * whether Unity Ads is ready is switched by reflection.
 */
using System;
using System.Reflection;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Each entry holds a button name, the counted resource and an amount. Buy joins the resource
	/// and amount into the product id and expects exactly that amount to be added: "Bananas10Button
	/// bananas 10" approves an id ending "bananas10" and expects 10 more bananas.
	/// </summary>
	static readonly string[] packs = { "Lives4Button hearts 4", "Lives10Button hearts 10", "Lives100Button hearts 100", "Lives150Button hearts 500",
		"Bananas10Button bananas 10", "Bananas30Button bananas 30", "Bananas100Button bananas 100", "Bananas200Button bananas 500" };

	static GameOver Over { get { return Game.gameOver; } }

	// A run with these hearts that ends in the water; a score of 10 first reaches a new rank.
	static void Die(int hearts, bool newRank = false)
	{
		Controller.SetHearts(hearts);
		StartRun();
		// The score is set before the fall, so the game over compares 10 with the cleared best of
		// 0.
		if (newRank) Game.UpdateScore(10);
		// With no input for 3.5 s, the player falls and the run ends.
		Run("wait 3.5");
	}

	static void Buy(Action<string> pay, int first)
	{
		// Buys four packs in a row: from index 0 these are the heart packs, from index 4 the
		// banana packs. Each id is approved before its button is clicked, so the purchase goes
		// through.
		for (int i = first; i < first + 4; i++)
		{
			string[] p = packs[i].Split(' ');
			// The cast gives both branches of the conditional one delegate type.
			Func<int> count = p[1] == "hearts" ? (Func<int>)Controller.GetHearts : Controller.GetBananas;
			int before = count();
			pay("com.example.gopetego." + p[1] + p[2]);
			Run("click " + p[0], "wait 0.1");
			Assert.Equal(before + int.Parse(p[2]), count());
		}
	}

	// The Unity Ads stand-in stays ready once initialized: the no-ad case is taken by hand.
	static void AdsReady(bool ready)
	{
		// Writes the private static field by reflection. False makes Advertisement report no ad,
		// and true restores it for the steps after.
		typeof(Advertisement).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ready);
	}

	[Fact]
	public void Job11_NewRankShowsHighScoreThenSharePromptThenGameOverPanel()
	{
		// A new rank puts the high-score group first and keeps the game-over panel hidden until
		// the share prompt is dismissed.
		Die(0, true);
		Assert.True(Game.highScoreObj.highScoreGroup.activeSelf);
		Assert.Equal("Junior", Game.highScoreObj.rankSprite.spriteName);
		Assert.False(Over.gameOverBackground.activeSelf);
		Run("click HighScoreBackground");
		Assert.False(Game.highScoreObj.highScoreGroup.activeSelf);
		Assert.True(Game.facebookGroup.gameObject.activeSelf);
		Run("click NoThanksButton");
		Assert.False(Game.facebookGroup.gameObject.activeSelf);
		Assert.True(Over.gameOverBackground.activeSelf);
		Assert.Equal("10/10", Over.scoreLabel.text);
		Assert.Equal("Junior", Over.rankSprite.spriteName);
		Assert.Equal(10, Controller.GetHighScore());
	}

	[Fact]
	public void Job11_SavePriceDoublesToTwentyAndTooFewHeartsGetThePanel()
	{
		// 51 hearts pays 1, 2, 4, 8 and 16 (51 to 20), with exactly 20 left for the capped price.
		Controller.SetHearts(51);
		StartRun();
		foreach (int price in new[] { 1, 2, 4, 8, 16, 20 })
		{
			// Waiting 7 s with no input ends each saved run again.
			Run("wait 7");
			Assert.True(Over.saveMeGroup.activeSelf);
			Assert.Equal("Use " + price + (price == 1 ? " Heart" : " Hearts") + " To\nSave Pete?", Over.gameOverSaveMeLabel.text);
			int hearts = Controller.GetHearts();
			if (price == 20)
			{
				// With 19 hearts, Yes must leave the game over and the heart count unchanged. The
				// test then restores 20 so the save can go through.
				Controller.SetHearts(19);
				Run("click YesButtonGameOver");
				Assert.True(Game.isGameOver);
				Assert.Equal(19, Controller.GetHearts());
				Controller.SetHearts(20);
			}
			Run("click YesButtonGameOver");
			Assert.Equal(hearts - price, Controller.GetHearts());
		}
		Run("wait 7");
		Assert.False(Over.saveMeGroup.activeSelf);
		Assert.True(Over.gameOverBackground.activeSelf);
		// After 20 the price stays 20 instead of doubling, and it is still shown on the game-over
		// panel when no save group appears.
		Assert.Equal("Use 20 Hearts To\nSave Pete?", Over.saveMeLabel.text);
	}

	[Fact]
	public void Job12_SaveMeSpendsHeartsCountsDownAndResumesElseGameOverPanel()
	{
		Die(5, true);
		Run("click HighScoreBackground", "click NoThanksButton");
		Assert.True(Over.saveMeGroup.activeSelf);
		// Saving costs 1 heart (5 to 4). The player is put back at height 2 and the camera script
		// is removed.
		Run("click YesButtonGameOver");
		Assert.Equal(4, Controller.GetHearts());
		Assert.False(Game.isGameOver);
		Assert.False(Over.saveMeGroup.activeSelf);
		Assert.Equal(2f, Player.transform.position.y, 1);
		Assert.Null(Camera.main.GetComponent<CameraScript>());
		// The counter shows 3, 2 and 1 one second apart, and the player stays frozen throughout.
		foreach (string count in new[] { "3", "2", "1" })
		{
			Assert.Equal(count, Game.counterLabel.text);
			Assert.Equal(RigidbodyConstraints.FreezeAll, Player.rigidbody.constraints);
			Run("wait 1");
		}
		Run("wait 0.1");
		Assert.False(Game.counterLabel.gameObject.activeSelf);
		Assert.True(Game.pauseButton.activeSelf);
		// About 3.1 s after the save, the counter hides, the pause button returns and the player
		// can move again.
		Assert.NotEqual(RigidbodyConstraints.FreezeAll, Player.rigidbody.constraints);
		Run("wait 3");
		// The next death doubles the price to 2. No closes the offer and shows the game-over panel
		// with the score kept.
		Assert.Equal("Use 2 Hearts To\nSave Pete?", Over.gameOverSaveMeLabel.text);
		Run("click NoButtonSaveMe");
		Assert.False(Over.saveMeGroup.activeSelf);
		Assert.True(Over.gameOverBackground.activeSelf);
		Assert.Equal("10/10", Over.scoreLabel.text);
	}

	[Fact]
	public void Job20_VideosPayBananasOrHeartsByChartboostElseUnityAdsElseSayNone()
	{
		// With no bananas, throwing one opens the video offer. Each bananas video adds 30 and each
		// hearts video adds 20.
		Controller.SetBananas(0);
		Controller.SetHearts(0);
		StartRun();
		AdManager.SharedManager().CacheVideo();
		Run("wait 0.1");
		Player.SendMessage("ThrowBanana");
		Assert.Equal("Watch a video\nand earn\n30 bananas?", Game.lowBananaGroup.mainLabel.text);
		// The printed text tells which provider paid: "reward video complete" or "unity ad result=
		// Finished".
		Assert.Contains("reward video complete", Run("click BananaYesButton"));
		Assert.Equal(30, Controller.GetBananas());
		Assert.False(Game.lowBananaGroup.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// After the bananas video, time runs again and the countdown restarts from 3.
		Assert.Equal("3", Game.counterLabel.text);
		Run("wait 7");
		Assert.Contains("reward video complete", Run("click EarnFreeHearts"));
		Assert.Equal(20, Controller.GetHearts());
		Assert.Contains("unity ad result= Finished", Run("click EarnFreeHearts"));
		Assert.Equal(40, Controller.GetHearts());
		Run("click BuyBananasButton", "wait 0.1");
		Assert.Contains("reward video complete", Run("click EarnFreeBananas"));
		Assert.Equal(60, Controller.GetBananas());
		AdsReady(false);
		// With Unity Ads reported not ready, this click finds no video, shows the none-available
		// popup and adds nothing.
		Run("click EarnFreeBananas");
		AdsReady(true);
		Assert.Equal("No video available\nright now.\nTry again later.", Game.videoPopup.GetCurrentLabelString());
		Assert.Equal(60, Controller.GetBananas());
		Run("wait 0.1");
	}

	[Fact]
	public void Job21_EveryFifthGameOverShowsAnInterstitial()
	{
		AdManager.SharedManager().CacheInterstial();
		for (int i = 1; i <= 5; i++)
		{
			Controller.SetHearts(0);
			StartRun();
			// The cache is filled once. Only the fifth of five game overs prints the interstitial
			// display, so the count carries across runs in one host.
			Assert.Equal(i == 5, Run("wait 3.5").Contains("didDisplayInterstitial"));
			Run("click NoButtonGameOver", "wait 0.1");
		}
	}

	[Fact]
	public void Job22_PacksBuyFromGooglePlayOnlyWhenPaidAndCancelCloses()
	{
		Die(0);
		Run("click BuyHeartsButton");
		Assert.True(Game.inApp.lives4Button.activeSelf);
		Assert.False(Over.gameOverBackground.activeSelf);
		// An unapproved purchase prints a cancellation and adds no hearts.
		Assert.Contains("User canceled", Run("click Lives4Button", "wait 0.1"));
		Assert.Equal(0, Controller.GetHearts());
		Buy(OnePF.OpenIAB.ApprovePurchase, 0);
		Run("click CancelButtonHearts");
		// Cancel hides the pack panel and brings the game-over panel back.
		Assert.False(Game.inApp.lives4Button.activeSelf);
		Assert.True(Over.gameOverBackground.activeSelf);
		Run("click BuyBananasButton");
		Assert.True(Game.bananasInApp.lives4Button.activeSelf);
		Buy(OnePF.OpenIAB.ApprovePurchase, 4);
		Run("click CancelButtonBananas");
		Assert.False(Game.bananasInApp.lives4Button.activeSelf);
		Assert.True(Over.gameOverBackground.activeSelf);
	}

	[Fact]
	public void Job22_PacksBuyFromAppStoreOnlyWhenPaid()
	{
		// On the iPhone platform, packs go through KTInApp, and an unapproved purchase prints
		// "Payment cancelled".
		Application.platform = RuntimePlatform.IPhonePlayer;
		Die(0);
		Run("click BuyHeartsButton");
		Assert.Contains("Payment cancelled", Run("click Lives4Button", "wait 0.1"));
		Assert.Equal(0, Controller.GetHearts());
		Buy(KTInApp.SharedController().ApprovePurchase, 0);
		Run("click CancelButtonHearts", "click BuyBananasButton");
		Buy(KTInApp.SharedController().ApprovePurchase, 4);
	}

	[Fact]
	public void Job23_FacebookPostFromMenuOrPromptAddsHeartsBragDoesNot()
	{
		Controller.SetHearts(0);
		// A post from the menu adds 50 hearts and stays on the menu.
		Run("click MainFacebookButton", "wait 0.1");
		Assert.Equal(50, Controller.GetHearts());
		Assert.True(Game.mainMenuPanel.activeSelf);
		Die(50, true);
		// Sharing from the prompt adds 50 more (50 to 100). With hearts in hand, the save offer
		// comes next.
		Run("click HighScoreBackground", "click ShareFacebookButton", "wait 0.1");
		Assert.Equal(100, Controller.GetHearts());
		Assert.False(Game.facebookGroup.gameObject.activeSelf);
		Assert.True(Over.saveMeGroup.activeSelf);
		Run("click NoButtonSaveMe");
		// Bragging prints the post's response but adds no hearts.
		Assert.Contains("text= {\"id\":", Run("click BragFriendsButton", "wait 0.1"));
		Assert.Equal(100, Controller.GetHearts());
		Assert.True(Over.gameOverBackground.activeSelf);
	}

	[Fact]
	public void Job24_TwitterShareFromPromptAddsHeartsAndSaysSo()
	{
		Die(0, true);
		Run("click HighScoreBackground", "click ShareTwitterButton");
		Assert.Equal("Sharing...", Game.videoPopup.GetCurrentLabelString());
		// Within 11 s the Twitter login completes and pays 50 hearts, and the popup changes to say
		// so.
		Assert.Contains("login social action complete", Run("wait 11"));
		Assert.Equal(50, Controller.GetHearts());
		Assert.Equal("Shared!\nYou earned\n50 hearts.", Game.videoPopup.GetCurrentLabelString());
	}

	[Fact]
	public void Job24_TwitterLoginFailureSaysSoWithoutHearts()
	{
		Controller.SetHearts(0);
		Run("click MainTwitterButton");
		// Raising a login failure directly must change the popup and leave hearts at 0.
		ProfileEvents.OnLoginFailed(Provider.TWITTER, "denied", string.Empty);
		Assert.Equal("Sharing failed.\nTry again later.", Game.videoPopup.GetCurrentLabelString());
		Assert.Equal(0, Controller.GetHearts());
	}

	[Fact]
	public void Job25_GameOverReportsScoreToGameCenterAndLeaderboardShowsIt()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		Controller.SetHighScore(1000);
		Controller.SetHearts(0);
		StartRun();
		// 700 is below the saved best of 1000, yet the game over still reports the score. The
		// leaderboard prints a score of at least 700.
		Game.UpdateScore(700);
		Assert.Contains("report score to game center", Run("wait 3.5"));
		string output = Run("click LeaderboardButton");
		Assert.StartsWith("leaderboard com.example.gopetego.highscore: ", output);
		Assert.True(int.Parse(output.Substring(output.IndexOf(": ") + 2)) >= 700);
		Application.platform = RuntimePlatform.Android;
		// On Android the leaderboard button prints nothing.
		Assert.Equal(string.Empty, Run("click LeaderboardButton"));
	}

	[Fact]
	public void Job26_RateUsOpensTheStorePage()
	{
		Assert.Contains("OpenURL market://details?id=com.norrora.islandadventures\n", Run("click RateUsButton"));
		Application.platform = RuntimePlatform.IPhonePlayer;
		// On iPhone the store link changes, and with the operating system set to 10.3 it must end
		// with the app's id path.
		Assert.Contains("OpenURL itms-apps://itunes.apple.com/", Run("click RateUsButton"));
		SystemInfo.operatingSystem = "iPhone OS 10.3";
		Assert.Contains("OpenURL itms-apps://itunes.apple.com/app/id951265531\n", Run("click RateUsButton"));
	}

	[Fact]
	public void Job28_SceneBehavioursFollowTurnBlinkPulseMoveAndEnd()
	{
		Transform button = GameObject.Find("MainPlayButton").transform, light = GameObject.Find("Directional Light").transform;
		Run("wait 0.4");
		// After 0.4 s the menu's play button has pulsed past scale 1.05.
		Assert.True(button.localScale.x > 1.05f);
		Run("click MainPlayButton", "wait 0.5");
		// Half a second into the run, the tap hint has faded below alpha 0.8.
		Assert.True(Game.tapLabel.color.a < 0.8f);
		Run("tap");
		Vector3 p = Player.transform.position;
		GameObject combo = (GameObject)Object.Instantiate(Resources.Load("DragonAndPirateCombo"));
		combo.transform.position = p + new Vector3(9f, 0f, -4f);
		GameObject smoke = combo.GetComponent<DragonPirate>().pirate.effect, effect = (GameObject)Object.Instantiate(Resources.Load("DragonLightEffect"));
		smoke.transform.parent = null;
		smoke.SetActive(true);
		Letter letter = (Letter)Object.Instantiate(ObstacleCreator.SharedCreator().letterPrefab);
		letter.transform.position = p + new Vector3(9f, 0f, 30f);
		Transform arrow = combo.transform.Find("Arrow"), coin = ObstacleCreator.SharedCreator().pool.transform.GetChild(0).Find("coin"), hand = Game.handSprite.transform, heart = Game.heartCamera.transform.GetChild(0);
		Game.handSprite.SetActive(true);
		hand.SendMessage("Activate");
		heart.SendMessage("Show");
		heart.SendMessage("Activate");
		Transform[] turning = { coin, letter.transform, Player.model.transform, arrow, hand, heart };
		Vector3[] before = Array.ConvertAll(turning, t => t.localEulerAngles + t.localPosition);
		Assert.True(Fly(2.5f));
		// Each object must have turned or moved during 2.5 s of flight without dying.
		for (int i = 0; i < turning.Length; i++) Assert.NotEqual(before[i], turning[i].localEulerAngles + turning[i].localPosition);
		// The light keeps 5 units behind the player, and the heart camera stays 1 unit above the
		// player.
		Assert.Equal(-5f, light.position.z - Player.transform.position.z, 1);
		Assert.Equal(Player.transform.position + Vector3.up, Game.heartCamera.transform.position);
		// Unity's overloaded == is true for a destroyed object: the combo is gone, while its
		// effect is still alive and the smoke moves forward.
		Assert.True(combo == null);
		Assert.True(effect != null && smoke.rigidbody.velocity.z > 0f);
		Assert.True(GameObject.Find("Waves").audio.isPlaying);
		Run("wait 6");
		// Six seconds later, the effect and the smoke have been destroyed too.
		Assert.True(effect == null && smoke == null);
		Transform camera = Camera.main.transform;
		Assert.Equal(Player.transform, camera.GetComponent<CameraScript>().targetTransform);
		// A dot product above 0.99 keeps the camera aimed within about 8 degrees of the player.
		Assert.True(Vector3.Dot(camera.forward, (Player.transform.position - camera.position).normalized) > 0.99f);
		Vector3 model = Player.model.transform.localEulerAngles;
		Run("wait 0.1");
		// By now the model's angles no longer change over a further 0.1 s.
		Assert.Equal(model, Player.model.transform.localEulerAngles);
	}
}
