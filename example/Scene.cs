/*
 * Builds the level objects and connects the scripts to each other and to the Prefabs templates. It
 * creates the managers, player, obstacle and environment creators, a GameController with every
 * scene reference, scenery, cameras and the NGUI panels. Prefabs.Build must run first, because
 * this reads banana, tomb, ring, coinGroup, letter, magnet, caveStart and cannonBall. Player()
 * must run before the GameController section, because Camera.main relies on the camera it creates.
 */
using UnityEngine;
using static Prefabs;

// The level "Game" built in code as the Unity scene held it: every object the scripts' inspector
// fields, names and tags look up, with blank placeholder art.
public static class Scene
{
	static UILabel Label(GameObject parent, string name, string text, bool active = true)
	{
		UILabel label = Go(name, parent, 0f, 0f, 0f, active).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(GameObject parent, string name, string sprite, bool active = true)
	{
		UISprite s = Go(name, parent, 0f, 0f, 0f, active).AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	/// <summary>
	/// A button is a sprite named after its object plus a TapHandler, so the object name is both
	/// the sprite and whatever TapHandler matches on.
	/// </summary>
	static GameObject Button(GameObject parent, string name)
	{
		GameObject go = Sprite(parent, name, name).gameObject;
		go.AddComponent<TapHandler>();
		return go;
	}

	static AudioClip Clip(string name, float seconds) { return new AudioClip(name, seconds); }

	/// <summary>
	/// Water and lava share this shape. The box is 10000 long, centred at z 4990, so it spans z -10
	/// to 9990. The LiquidEdge child at local z -5000 sits at the near end, z -10.
	/// </summary>
	static GameObject Sea(string name, bool active, float r, float g, float b)
	{
		GameObject go = Go(name, null, 0f, -6f, 4990f, active, "WaterObstacle");
		Box(go, Vector3.zero, new Vector3(200f, 1f, 10000f));
		Rend(go, r, g, b);
		GameObject edge = Go("LiquidEdge", go, 0f, 0f, -5000f);
		// The edge box is a trigger, so Liquid gets trigger events there instead of a solid wall.
		Box(edge, new Vector3(0f, 20f, 0f), new Vector3(200f, 60f, 1f), true);
		edge.AddComponent<Liquid>();
		return go;
	}

	/// <summary>
	/// Sets the in-app product keys and the leaderboard and achievement ids that the managers look
	/// up.
	/// </summary>
	static void Managers()
	{
		Go("AdManager").AddComponent<AdManager>();
		InAppManager iap = Go("InAppManager").AddComponent<InAppManager>();
		// Every in-app key and appleHighScoreId is this shared prefix followed by a product
		// suffix.
		string sku = "com.example.gopetego.";
		iap.hearts1Key = sku + "hearts4";
		iap.hearts2Key = sku + "hearts10";
		iap.hearts3Key = sku + "hearts100";
		iap.hearts4Key = sku + "hearts500";
		iap.bananas1Key = sku + "bananas10";
		iap.bananas2Key = sku + "bananas30";
		iap.bananas3Key = sku + "bananas100";
		iap.bananas4Key = sku + "bananas500";
		KTPlayerServices services = Go("KTPlayerServices").AddComponent<KTPlayerServices>();
		services.leaderboardId = "gopetego_highscores";
		services.ach10Coins = "gopetego_10coins";
		services.ach50Coins = "gopetego_50coins";
		services.ach100Coins = "gopetego_100coins";
		services.ach1Hearts = "gopetego_1heart";
		services.ach10Hearts = "gopetego_10hearts";
		services.ach50Hearts = "gopetego_50hearts";
		services.achDarkZone = "gopetego_darkzone";
		services.achCompleteTut = "gopetego_tutorial";
		services.appleHighScoreId = sku + "highscore";
	}

	static KTPlayer Player()
	{
		// The Player tag is what Coin.OnTriggerEnter checks. The body uses gravity, unlike the
		// projectile templates.
		GameObject go = Go("Player", null, 0f, 2f, 0f, true, "Player");
		Ball(go, 0.5f);
		Body(go);
		KTPlayer p = go.AddComponent<KTPlayer>();
		p.model = Go("Monkey", go);
		p.model.AddComponent<MonkeyRotate>().type = MonkeyRotate.MonkeyType.kMonkeyNormal;
		p.model.AddComponent<Animation>().Play();
		Rend(p.model, 0.55f, 0.35f, 0.15f);
		// The hulk model starts inactive and the normal model active, each with a MonkeyRotate of
		// its own type.
		p.hulk = Go("Hulk", go, 0f, 0f, 0f, false);
		p.hulk.AddComponent<MonkeyRotate>().type = MonkeyRotate.MonkeyType.kMonkeyHulk;
		p.hulk.AddComponent<Trail>().trailEffect = Effect("TrailEffect", p.hulk);
		Rend(p.hulk, 0.2f, 0.7f, 0.2f);
		p.baloon = Go("Baloon", go, 0f, 1.2f, 0f);
		Rend(p.baloon, 1f, 0.2f, 0.2f);
		p.envChangeEffect = Effect("EnvChangeEffect", go);
		p.lightEffect = Effect("LightEffect", go);
		// Bit masks: 1 << 8 = 256 selects layer 8, where the fireball, skull, dragon and combos
		// sit; 1 << 9 = 512 selects layer 9.
		p.bananaCheckLayer = 1 << 8;
		p.heartCheckLayer = 1 << 9;
		p.popSource = Snd(Go("PopSound", go), "pop", 0.3f);
		p.tapSource = Snd(Go("TapSound", go), "tap", 0.2f);
		p.bananaThrowSound = Snd(Go("BananaThrowSound", go), "bananaThrow", 0.4f);
		p.dieSound = Snd(Go("DieSound", go), "die", 1.5f);
		p.darkSceneSound = Snd(Go("DarkSceneSound", go), "darkScene", 4f);
		p.bottleSound = Snd(Go("BottleSound", go), "bottle", 1f);
		p.cheaterSound = Snd(Go("CheaterSound", go), "cheater", 1.5f);
		// The player gets the Banana component of the template, not a GameObject.
		p.bananaPrefab = banana.GetComponent<Banana>();
		// Parenting the camera at (0, 2, -8) makes it follow the player. The MainCamera tag lets
		// Camera.main find it, and its music source is read back as the normal background clip.
		GameObject cam = Go("Main Camera", go, 0f, 2f, -8f, true, "MainCamera");
		cam.AddComponent<Camera>();
		AudioSource music = cam.AddComponent<AudioSource>();
		music.clip = Clip("normalBackground", 60f);
		music.volume = 0.2f;
		music.Play();
		return p;
	}

	public static void Build()
	{
		// Managers are created only when AdManager.SharedManager() has no instance, so building
		// the scene again does not add a second set.
		if (!AdManager.SharedManager()) Managers();
		Go("SoomlaManager").AddComponent<SoomlaManager>();
		KTPlayer player = Player();

		// Only normalPool is set here. ObstacleCreator places pieces through its separate pool
		// field, which must be assigned before SetStartingObjects runs.
		GameObject pool = Go("Pool");
		ObstacleCreator creator = Go("ObstacleCreator").AddComponent<ObstacleCreator>();
		creator.normalPool = pool;
		creator.tombPrefab = tomb.GetComponent<Tomb>();
		creator.ringPrefab = ring.GetComponent<Ring>();
		creator.coinGroupPrefab = coinGroup.GetComponent<CoinGroup>();
		creator.letterPrefab = letter.GetComponent<Letter>();
		creator.magnetPrefab = magnet.GetComponent<Magnet>();
		// PlaceObstacles repeats every 1.5 s, and at most one powerup counts toward
		// maxPowerupCount.
		creator.obstaclePlaceTime = 1.5f;
		creator.maxPowerupCount = 1;
		Go("EnvironmentCreator").AddComponent<EnvrionmentCreator>().caveStartPrefab = caveStart.GetComponent<CaveStart>();

		GameObject ui = Go("UI Root");
		GameController gc = Go("GameController").AddComponent<GameController>();
		gc.player = player;
		// Water starts active and lava inactive, in the same position.
		gc.water = Sea("Water", true, 0.1f, 0.4f, 0.8f);
		sound_delay waves = Go("Waves", gc.water).AddComponent<sound_delay>();
		Snd(waves.gameObject, "waves", 30f);
		gc.lava = Sea("Lava", false, 0.9f, 0.3f, 0f);

		GameObject shipGo = Go("Ship", null, 10f, -4f, 15f);
		gc.ship = shipGo.AddComponent<Ship>();
		Snd(shipGo, "cannonShoot", 1.5f);
		Rend(shipGo, 0.4f, 0.25f, 0.1f);
		gc.ship.cannonPrefab = cannonBall.GetComponent<CannonBall>();
		gc.ship.cannonShoot1 = Go("CannonShoot1", shipGo, -3f, 0f, 0f).transform;
		gc.ship.cannonShoot2 = Go("CannonShoot2", shipGo, -3f, 0f, 2f).transform;
		// The ship and the GameController share one PirateTarget transform, 3 units above the
		// ship.
		gc.ship.pirateTarget = gc.pirateTarget = Go("PirateTarget", shipGo, 0f, 3f, 0f).transform;
		gc.ship.effect = Effect("CannonEffect", shipGo);
		gc.shipParticle = shipGo.AddComponent<ParticleSystem>();
		gc.shipParticle.emissionRate = 5f;

		GameObject island = Go("FloatingIsland", null, -15f, 0f, 30f);
		gc.floatingIsland = island.AddComponent<FloatingIsland>();
		Rend(island, 0.3f, 0.6f, 0.2f);
		gc.floatingIsland.valcanoTransform = Go("Volcano", island, 0f, 4f, 0f, false).transform;
		Rend(gc.floatingIsland.valcanoTransform.gameObject, 0.5f, 0.1f, 0f);

		// The black plane is rotated -90° about x and stretched 20 by 3.88, 60 units ahead.
		GameObject plane = Go("BlackPlane", null, 0f, 0f, 60f);
		plane.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		plane.transform.localScale = new Vector3(20f, 1f, 3.881757f);
		gc.blackPlane = plane.AddComponent<BlackPlane>();
		Rend(plane, 0f, 0f, 0f);

		// The heart camera follows the player at height 1 with a 30° field of view, and carries
		// the Heart sprite.
		GameObject heartCam = Go("HeartCamera", null, 0f, 3f, 0f);
		gc.heartCamera = heartCam.AddComponent<Camera>();
		CameraController follow = heartCam.AddComponent<CameraController>();
		follow.target = player.transform;
		follow.cameraHeight = 1f;
		follow.fieldOfView = 30f;
		Sprite(heartCam, "Heart", "Heart").gameObject.AddComponent<Heart>();
		GameObject sun = Go("Directional Light", null, 0f, 10f, -5f);
		sun.transform.localEulerAngles = new Vector3(50f, 0f, 0f);
		sun.AddComponent<CameraFollow>().targetTransform = player.transform;

		gc.daySkyBox = Mat("DaySkyBox", 0.5f, 0.8f, 1f);
		gc.darkSkyBox = Mat("DarkSkyBox", 0.15f, 0.05f, 0.2f);
		// The day skybox is active at start; darkSkyBox is kept for GameController to switch to.
		RenderSettings.skybox = gc.daySkyBox;
		gc.totemMats = new Material[] { Mat("TotemWood", 0.5f, 0.35f, 0.2f), Mat("TotemStone", 0.5f, 0.5f, 0.5f), Mat("TotemJade", 0.2f, 0.6f, 0.4f) };
		// This works only because Player() already created the tagged camera with a clip.
		gc.normalBackgroundClip = Camera.main.audio.clip;
		gc.bonusBackgroundClip = Clip("bonusBackground", 20f);
		gc.juniorClip = Clip("junior", 2f);
		gc.bonkersClip = Clip("bonkers", 2f);
		gc.proClip = Clip("pro", 2f);
		gc.goldenClip = Clip("golden", 2f);
		gc.legendaryClip = Clip("legendary", 2f);
		gc.yellowDragonArrowPosition = new Vector3(0f, 2.5f, 0f);
		gc.yellowDragonAngles = new Vector3(0f, 180f, 0f);
		gc.yellowDragonScale = Vector3.one;
		gc.pirateDragonArrowPosition = new Vector3(0f, 3f, 0f);
		gc.pirateDragonAngles = Vector3.zero;
		gc.pirateDragonScale = Vector3.one;

		// UI (NGUI)
		gc.mainMenuPanel = Go("MainMenu", ui);
		Sprite(gc.mainMenuPanel, "Logo", "GoPeteGo");
		// The buttons are created in this order and handed to MenuAnimations in the same order.
		string[] menu = { "MainPlayButton", "MainFacebookButton", "MainTwitterButton", "RateUsButton", "LeaderboardButton", "AchievementsButton" };
		GameObject[] buttons = new GameObject[menu.Length];
		for (int i = 0; i < menu.Length; i++) buttons[i] = Button(gc.mainMenuPanel, menu[i]);
		gc.mainMenuPanel.AddComponent<MenuAnimations>().buttons = buttons;

		gc.statsGroup = Go("StatsGroup", ui);
		gc.heartsLabel = Label(gc.statsGroup, "HeartsLabel", "0");
		gc.bananaLabel = Label(gc.statsGroup, "BananaLabel", "0");
		gc.scoreLabel = Label(ui, "ScoreLabel", "0");
		gc.rankSprite = Sprite(ui, "RankSprite", string.Empty);
		gc.collectionLabel = Label(ui, "CollectionLabel", string.Empty).gameObject.AddComponent<CollectionLabel>();
		gc.collectionLabel.transform.localPosition = new Vector3(0f, 200f, 0f);
		// The tap label starts hidden and blinks once shown.
		gc.tapLabel = Label(ui, "TapLabel", "Tap To Start", false);
		gc.tapLabel.gameObject.AddComponent<Blinking>();
		gc.counterLabel = Label(ui, "CounterLabel", "3");
		gc.messageLabel = Label(ui, "MessageLabel", string.Empty, false);
		gc.blackTexture = Sprite(ui, "BlackTexture", "Black", false).gameObject;
		gc.handSprite = Sprite(ui, "HandSprite", "Hand").gameObject;
		gc.handSprite.AddComponent<Hand>();
		gc.tutDragonPirate = Sprite(ui, "TutDragonPirate", "DragonPirate", false).gameObject;
		gc.tutYellowDragon = Sprite(ui, "TutYellowDragon", "YellowDragon", false).gameObject;

		gc.pauseButton = Button(ui, "PauseButton");
		UIImageButton image = gc.pauseButton.AddComponent<UIImageButton>();
		// All four image states use the same sprite, so the pause button looks the same whether
		// pressed, hovered or disabled.
		image.normalSprite = image.hoverSprite = image.pressedSprite = image.disabledSprite = "PauseButton";
		Sprite(gc.pauseButton, "PauseSprite", "PauseButton");
		gc.pausePanel = Go("PausePanel", ui);
		Label(gc.pausePanel, "PausedLabel", "Paused");

		// Tagged Bonus; the Bonus component gets the cross button as its closeButton.
		GameObject bonus = Go("BonusGroup", ui, 0f, 0f, 0f, true, "Bonus");
		Label(bonus, "BonusLabel", "Daily Bonus\n+5 Hearts\n+10 Bananas");
		bonus.AddComponent<Bonus>().closeButton = Button(bonus, "CrossButtonBonus");

		GameObject share = Go("FacebookGroup", ui);
		gc.facebookGroup = share.AddComponent<FacebookGroup>();
		Label(share, "ShareLabel", "Share your score\nand get 50 hearts");
		Button(share, "ShareFacebookButton");
		Button(share, "ShareTwitterButton");
		Button(share, "NoThanksButton");

		HighScore high = Go("HighScore", ui).AddComponent<HighScore>();
		gc.highScoreObj = high;
		high.highScoreGroup = Go("HighScoreGroup", high.gameObject);
		Button(high.highScoreGroup, "HighScoreBackground");
		high.rankSprite = Sprite(high.highScoreGroup, "HighScoreRankSprite", "Junior");
		high.tapToContinueLabel = Label(high.highScoreGroup, "TapToContinueLabel", "Tap To Continue");
		high.tapToContinueLabel.gameObject.AddComponent<UILocalize>();
		// Rank thresholds rise as 10, 25, 50, 100 and 200 points for junior through legendary.
		high.juniorScore = 10;
		high.bonkersScore = 25;
		high.proScore = 50;
		high.goldenScore = 100;
		high.legendaryScore = 200;

		GameOver over = Go("GameOver", ui).AddComponent<GameOver>();
		gc.gameOver = over;
		over.gameOverClip = Clip("gameOver", 3f);
		over.saveMeGroup = Go("SaveMeGroup", over.gameObject);
		over.gameOverSaveMeLabel = Label(over.saveMeGroup, "GameOverSaveMeLabel", string.Empty);
		Button(over.saveMeGroup, "YesButtonGameOver");
		Button(over.saveMeGroup, "NoButtonSaveMe");
		over.scoreBox = Sprite(over.gameObject, "ScoreBox", "ScoreBox").gameObject;
		over.scoreBackgroundBox = Sprite(over.gameObject, "ScoreBackgroundBox", "ScoreBackground").gameObject;
		over.gameOverBackground = Sprite(over.gameObject, "GameOverBackground", "GameOver").gameObject;
		over.buttonsGroup = Go("ButtonsGroup", over.gameOverBackground);
		// These six buttons are children of ButtonsGroup, which sits under the game-over
		// background.
		foreach (string name in new[] { "PlayButton", "RestartButton", "NoButtonGameOver", "RateUsButton", "BuyHeartsButton", "BuyBananasButton" }) Button(over.buttonsGroup, name);
		over.earnFreeHeartsButton = Button(over.gameObject, "EarnFreeHearts");
		over.leaderboardButton = Button(over.gameObject, "LeaderboardButton");
		over.bragFriendsButton = Button(over.gameObject, "BragFriendsButton");
		over.pirate = Sprite(over.gameObject, "GameOverPirate", "Pirate").gameObject;
		over.scoreLabel = Label(over.gameObject, "GameOverScoreLabel", string.Empty);
		over.saveMeLabel = Label(over.gameObject, "SaveMeLabel", string.Empty);
		over.rankSprite = Sprite(over.gameObject, "GameOverRankSprite", string.Empty);

		// The six names fill the panel's button fields by position; the banana panel reuses the
		// lives-named fields.
		gc.inApp = Panel(ui, "InAppHearts", InApp.InAppType.kInAppHearts, "Lives4Button", "Lives10Button", "Lives100Button", "Lives150Button", "EarnFreeHearts", "CancelButtonHearts");
		gc.bananasInApp = Panel(ui, "InAppBananas", InApp.InAppType.kInAppBananas, "Bananas10Button", "Bananas30Button", "Bananas100Button", "Bananas200Button", "EarnFreeBananas", "CancelButtonBananas");

		gc.lowBananaGroup = Go("LowBananaGroup", ui).AddComponent<LowBananaGroup>();
		gc.lowBananaGroup.mainLabel = Label(gc.lowBananaGroup.gameObject, "LowBananaLabel", string.Empty);
		Button(gc.lowBananaGroup.gameObject, "BananaYesButton");
		Button(gc.lowBananaGroup.gameObject, "BananaNoButton");

		GameObject popup = Go("VideoPopup", ui, 0f, 0f, 0f, false);
		gc.videoPopup = popup.AddComponent<VideoPopup>();
		gc.videoPopup.label = Label(popup, "VideoPopupLabel", string.Empty);
	}

	/// <summary>
	/// names must hold at least six entries, or the indexing throws. Entries 0 to 5 map to lives4,
	/// lives10, lives50, lives150, free and cancel.
	/// </summary>
	static InApp Panel(GameObject ui, string name, InApp.InAppType type, params string[] names)
	{
		InApp panel = Go(name, ui).AddComponent<InApp>();
		panel.type = type;
		panel.lives4Button = Button(panel.gameObject, names[0]);
		panel.lives10Button = Button(panel.gameObject, names[1]);
		panel.lives50Button = Button(panel.gameObject, names[2]);
		panel.lives150Button = Button(panel.gameObject, names[3]);
		panel.freeButton = Button(panel.gameObject, names[4]);
		panel.cancelButton = Button(panel.gameObject, names[5]);
		return panel;
	}
}
