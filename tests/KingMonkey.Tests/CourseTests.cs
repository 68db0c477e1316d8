/*
 * xUnit tests that play runs through the GameTest base and check course placement, round features,
 * scoring and ranks, letter words and the bonus level, the magnet, crashes, bananas, pirate and
 * bottle combos, falling totems, worlds, fireballs and tutorials. Put copies a prefab to a point
 * measured from the player's forward position Z. StartEmptyRun clears the pool so a test controls
 * every obstacle. FlyUntil advances game time in 0.1 s steps. Several tests relaunch with
 * Host.Start to check what survives a relaunch.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CourseTests : GameTest
{
	static ObstacleCreator Creator { get { return ObstacleCreator.SharedCreator(); } }
	static Transform Pool { get { return Creator.pool.transform; } }
	static float Z { get { return Player.transform.position.z; } }

	/// <summary>
	/// Accepts a GameObject or component prefab and returns the copy typed like the prefab, so
	/// tests can set component fields on it. dz is measured from the player's current z.
	/// </summary>
	static T Put<T>(T prefab, float x, float y, float dz) where T : Object
	{
		T copy = (T)Object.Instantiate(prefab);
		GameObject go = copy as GameObject ?? (copy as Component).gameObject;
		go.transform.position = new Vector3(x, y, Z + dz);
		return copy;
	}

	static GameObject Put(string resource, float x, float y, float dz)
	{
		return Put((GameObject)Resources.Load(resource), x, y, dz);
	}

	// Starts a run whose course holds only what the test places.
	static void StartEmptyRun()
	{
		StartRun();
		// Placement is turned off before the pool's pieces are destroyed, and the wait then runs
		// one 1/60 s frame before the test places anything.
		Game.canPlaceObstacles = false;
		foreach (Transform piece in Pieces()) Object.Destroy(piece.gameObject);
		Run("wait 0.02");
	}

	static Transform[] Pieces()
	{
		// Returns a snapshot array, so destroying pieces while looping over it does not disturb
		// the loop.
		return Enumerable.Range(0, Pool.childCount).Select(i => Pool.GetChild(i)).ToArray();
	}

	// Flies for the given game time or until done.
	static bool FlyUntil(Func<bool> done, float seconds)
	{
		// Stops when the game time is used up, when done holds, or when Fly returns false. The
		// result is done() checked once more at the end.
		for (float end = Time.time + seconds; Time.time < end && !done() && Fly(0.1f);) { }
		return done();
	}

	static bool FlyFor(float seconds)
	{
		// True only if the game is still not over after the flight.
		return !FlyUntil(() => Game.isGameOver, seconds);
	}

	static int ActiveCoins(Transform group)
	{
		// Counts only direct children named coin that are active themselves. The magnet test reads
		// 0 as every coin taken.
		return Enumerable.Range(0, group.childCount).Count(i => group.GetChild(i).name == "coin" && group.GetChild(i).gameObject.activeSelf);
	}

	static Ring SkullRing(float x, float dz)
	{
		// Skulls are rolled per ring from round 2. Rings without one are destroyed and placed
		// again, with no limit on tries.
		Game.currentRound = 2;
		for (;;)
		{
			Ring ring = Put(Creator.ringPrefab, x, 0f, dz);
			Run("wait 0.02");
			if (ring.skull) return ring;
			Object.Destroy(ring.gameObject);
		}
	}

	static void Tap(GameObject go)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		// Invariant formatting keeps the decimal point that Host parses with the invariant
		// culture.
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
	}

	[Fact]
	public void Job06_CourseIsPlacedAheadRemovedBehindAndRoundsRaiseSpeed()
	{
		StartRun();
		Transform first = Pool.GetChild(0);
		Transform group = Pieces().First(p => p.GetComponent<CoinGroup>()).Find("CoinEnd");
		Assert.Equal(1, Game.currentRound);
		// Passing the first coin group's end by one unit should raise the round from 1 to 2.
		Assert.True(FlyUntil(() => Z > group.position.z + 1f, 40f));
		Assert.Equal(2, Game.currentRound);
		Assert.True(FlyUntil(() => Player.speed > 6f, 60f));
		Assert.False(Game.isGameOver);
		Assert.True(first == null);
		Assert.True(Game.currentRound >= 3);
		Assert.True(Creator.TotalObstacles > 15);
		// The course must reach more than 90 units ahead and keep nothing more than 70 units
		// behind.
		Assert.True(Pieces().Max(p => p.position.z) > Z + 90f);
		Assert.True(Pieces().Min(p => p.position.z) > Z - 70f);
	}

	[Fact]
	public void RoundsSwitchOnTheirFeatures()
	{
		StartRun();
		// Each entry lists six flags, in the order of the array below (speed, magnet, cannon, side
		// dragons, tomb drops, fireballs), then the dragon count and the maximum drop count. For
		// example, round 3 turns on the first four flags, and round 6 reads "TTTTTT 2 -1".
		string[] table = { "FFFFFF 3 2", "TTFFFF 3 2", "TTTTFF 3 2", "TTTTTF 3 2", "TTTTTT 3 2", "TTTTTT 2 -1" };
		for (int round = 1; round <= 6; round++)
		{
			Game.currentRound = round;
			// Runs the creator's placement at the chosen round so the flags follow that round.
			Creator.SendMessage("PlaceObstacles");
			bool[] flags = { Game.canUpdateSpeed, Game.canPlaceMagnet, Game.canUseCannonPowerup, Game.canPlaceDragonsOnSide, Game.canDropTombs, Game.canPlaceFireballs };
			Assert.Equal(table[round - 1], string.Concat(flags.Select(f => f ? "T" : "F")) + " " + Game.dragonPlaceCount + " " + Game.maxDropCount);
		}
	}

	[Fact]
	public void Job07_CoinsAddToScoreRankShowsAndBestIsSaved()
	{
		StartRun();
		// Starting at 8 means two coins reach 10, the Junior threshold.
		Game.score = 8;
		Assert.True(FlyUntil(() => Game.score >= 10, 30f));
		Assert.Equal(Game.score.ToString(), Game.scoreLabel.text);
		Assert.Equal("Junior", Game.rankSprite.spriteName);
		// Four seconds without steering should end the run.
		Run("wait 4");
		Assert.True(Game.isGameOver);
		Put(Creator.ringPrefab, Player.transform.position.x, Player.transform.position.y - 2f, 0f);
		Run("wait 0.1");
		Assert.Equal(Game.score, Controller.GetHighScore());
	}

	[Fact]
	public void RankThresholdsAndNoRankBelowTheBest()
	{
		StartEmptyRun();
		string[] ranks = { "", "Junior", "bonkers", "Pro", "golden", "Legendary" };
		// The thresholds match ranks[1..5]. For i = 0 the score is 8, the first call still shows
		// no rank, and the second shows Junior at 10.
		int[] scores = { 10, 25, 50, 100, 200 };
		for (int i = 0; i < scores.Length; i++)
		{
			Game.score = scores[i] - 2;
			Game.UpdateScore();
			Assert.Equal(ranks[i], Game.rankSprite.spriteName);
			Run("wait 0.05");
			Game.UpdateScore();
			Assert.Equal(ranks[i + 1], Game.rankSprite.spriteName);
			Run("wait 0.05");
		}
		Controller.SetHighScore(30);
		// A best of 30 lies between 25 and 50, so the relaunch shows bonkers before any run. A run
		// scoring 9 keeps it, so no rank below the best is shown.
		Host.Start();
		Assert.Equal("bonkers", Game.rankSprite.spriteName);
		StartRun();
		Game.score = 9;
		Game.UpdateScore();
		Assert.Equal("bonkers", Game.rankSprite.spriteName);
	}

	[Fact]
	public void Job08_LettersColourTheWordAndTheWholeWordStartsTheBonus()
	{
		StartRun();
		Assert.Equal("bonus", Game.collectionLabel.GetComponent<UILabel>().text);
		Assert.True(FlyUntil(() => Controller.GetCurrentColoredLettersIndex() == 1, 40f));
		// NGUI colour markup: the first letter is red, the rest plain, and the next letter to
		// collect is O.
		Assert.Equal("[FF0000]b[-]onus", Game.collectionLabel.GetComponent<UILabel>().text);
		Assert.Equal("O", Game.collectionLabel.letterToShow);
		// Four letters are already coloured, so the letter named S completes "bonus". That should
		// hide the pool and spawn the bonus coins.
		Controller.UpdateColoredLettersIndex(4);
		Letter letter = Put(Creator.letterPrefab, Player.transform.position.x, Player.transform.position.y, 1f);
		letter.name = "S";
		Run("wait 0.3");
		Assert.True(Game.isBonusLevel);
		Assert.False(Pool.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("BonusCoins(Clone)"));
		Assert.True(FlyFor(5f));
		Assert.Equal("gold mine", Game.collectionLabel.GetComponent<UILabel>().text);
		Assert.Equal("G", Game.collectionLabel.letterToShow);
	}

	[Fact]
	public void WordsCycleSkipSpacesAndTheBonusLevelEnds()
	{
		// Word 1 with three letters coloured, traced against the expected results: collecting D
		// makes four, the space is skipped to index 5, and M comes next.
		Controller.UpdateCurrentWordIndex(1);
		Controller.UpdateColoredLettersIndex(3);
		Host.Start();
		Game.collectionLabel.Collect("D", "FF0000");
		Assert.Equal("M", Game.collectionLabel.letterToShow);
		Assert.Equal(5, Controller.GetCurrentColoredLettersIndex());
		// After word 4 the word index wraps to 0, back to "bonus".
		Controller.UpdateCurrentWordIndex(4);
		Controller.UpdateColoredLettersIndex(7);
		Host.Start();
		StartEmptyRun();
		Game.collectionLabel.Collect("E", "FF0000");
		int score = Game.score;
		Assert.True(FlyFor(5f));
		Assert.Equal("bonus", Game.collectionLabel.GetComponent<UILabel>().text);
		Assert.Equal(0, Controller.GetCurrentWordIndex());
		// The bonus level is still on 18 s after the word was completed and over by 20 s. Then the
		// pool returns and the score has grown.
		Assert.True(FlyFor(13f));
		Assert.True(Game.isBonusLevel);
		Assert.True(FlyFor(2f));
		Assert.False(Game.isBonusLevel);
		Assert.True(Pool.gameObject.activeSelf);
		Assert.Null(GameObject.Find("BonusCoins(Clone)"));
		Assert.True(Game.score > score);
	}

	[Fact]
	public void Job09_MagnetDrawsCoinsForSevenSeconds()
	{
		StartEmptyRun();
		Put(Creator.magnetPrefab, Player.transform.position.x, Player.transform.position.y, 1f);
		Run("wait 0.3");
		Assert.True(Game.shouldAttractCoins);
		// The coins sit at x 3, y 6, away from the player's path, so only the magnet can take
		// them.
		Transform coins = Put(Creator.coinGroupPrefab, 3f, 6f, 6f).transform;
		Assert.True(FlyFor(1f));
		Assert.Equal(0, ActiveCoins(coins));
		int score = Game.score;
		Assert.True(score > 0);
		// The magnet is still on at about 6.6 s and off by about 7.6 s. Coins placed after that
		// stay where they are and add nothing.
		Assert.True(FlyFor(5.3f));
		Assert.True(Game.shouldAttractCoins);
		Assert.True(FlyFor(1f));
		Assert.False(Game.shouldAttractCoins);
		coins = Put(Creator.coinGroupPrefab, 3f, 6f, 6f).transform;
		Vector3 coin = coins.GetChild(0).position;
		Assert.True(FlyFor(2f));
		Assert.Equal(coin, coins.GetChild(0).position);
		Assert.Equal(5, ActiveCoins(coins));
		Assert.Equal(score, Game.score);
	}

	[Fact]
	public void Job10_WaterTotemRingSkullAndDragonWithPirateKill()
	{
		// The first entry places nothing, so only that run survives the first 0.8 s; every run,
		// that one included, must be over after 2.3 s.
		Action[] crashes = {
			() => { },
			() => Put(Creator.tombPrefab, 0f, 5f, 2f),
			() => Put(Creator.ringPrefab, 2.2f, 0f, 2f),
			() => SkullRing(0f, 3f),
			() => Put("DragonAndPirateCombo", 0f, 1.5f, 3f)
		};
		foreach (Action crash in crashes)
		{
			Host.Start();
			StartEmptyRun();
			crash();
			Run("wait 0.8");
			Assert.Equal(crash == crashes[0], !Game.isGameOver);
			Run("wait 1.5");
			Assert.True(Game.isGameOver);
		}
	}

	[Fact]
	public void FivePassesOutsideTheLaneKillAndALanePassResetsTheCount()
	{
		StartEmptyRun();
		// a tomb (5) and a ring (10) flown through reset the count; the ring at 15 is the fifth miss after it
		for (int i = 1; i <= 15; i++)
		{
			// Pieces stand at z = i·5 + 4 ahead, so the ring at i = 15 is at 79. Flying past 75
			// must survive, and the run must end within 2 s after that.
			if (i % 5 == 0) Put(Creator.ringPrefab, i == 15 ? 3f : 0f, 0f, i * 5f + 4f).currentLine = i == 15 ? 1 : 0;
			else Put(Creator.tombPrefab, 3f, 0f, i * 5f + 4f).currentLine = 1;
		}
		Assert.True(FlyUntil(() => Z > 75f, 15f));
		Assert.False(FlyFor(2f));
	}

	[Fact]
	public void Job14_BananasHitDragonsAndSkullsAndTheLowBananaDialog()
	{
		StartEmptyRun();
		Controller.SetBananas(2);
		// With two bananas, a dragon hit is worth 10 points and a skull 1, leaving 0 bananas.
		Tap(Put("Dragon", 0f, 2f, 15f));
		Run("wait 1");
		Assert.Equal(10, Game.score);
		Ring ring = SkullRing(3f, 15f);
		Tap(ring.skull);
		Run("wait 1");
		Assert.True(ring.skull == null);
		Assert.Equal(11, Game.score);
		Assert.Equal(0, Controller.GetBananas());
		Assert.Equal("0", Game.bananaLabel.text);
		Tap(Put("Dragon", 0f, 2f, 15f));
		// With no bananas left, the tap opens the low banana dialog and sets the time scale to 0.
		// Clicking No closes it, and flight resumes with no score change.
		Assert.True(Game.lowBananaGroup.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Run("click BananaNoButton");
		Assert.False(Game.lowBananaGroup.gameObject.activeSelf);
		float z = Z;
		Assert.True(FlyFor(1f));
		Assert.True(Z > z + 4f);
		Assert.Equal(11, Game.score);
	}

	static DragonPirate Combo(string name)
	{
		DragonPirate combo = Put(name, 0f, 4f, 12f).GetComponent<DragonPirate>();
		// A bottle combo has no pirate, so its child "botle" is registered instead. Five bananas
		// and one frame come before the tap.
		Game.pirate = combo.pirate ? combo.pirate.gameObject : combo.transform.Find("botle").gameObject;
		Game.pirateDragonCombo = combo.gameObject;
		Controller.SetBananas(5);
		Run("wait 0.02");
		Tap(combo.gameObject);
		return combo;
	}

	[Fact]
	public void Job15_PirateJoinsTheShipWhoseCannonBreaksLowerTotemsForTenSeconds()
	{
		StartEmptyRun();
		DragonPirate combo = Combo("DragonAndPirateCombo");
		Pirate pirate = combo.pirate;
		// a second banana at the same combo costs nothing and is not left behind
		Run("wait 0.3");
		// The second tap comes 0.3 s after the first; the bananas are checked at 4 later.
		Tap(combo.gameObject);
		Run("wait 0.5");
		Assert.Null(GameObject.Find("Banana(Clone)"));
		// Four seconds on, the pirate hangs under the ship's target, and the cannon has broken the
		// lower part of this totem. After ten more seconds the pirate is gone and totems stay
		// whole.
		Transform tomb = Put(Creator.tombPrefab, -3f, 0f, 25f).transform;
		Assert.True(FlyFor(4f));
		Assert.Equal(Game.ship.pirateTarget, pirate.transform.parent);
		Assert.Equal(4, Controller.GetBananas());
		Assert.Null(tomb.Find("TombDown"));
		Assert.NotNull(tomb.Find("TombUp"));
		Assert.True(FlyFor(10f));
		Assert.True(Game.pirate == null);
		tomb = Put(Creator.tombPrefab, -3f, 0f, 25f).transform;
		Assert.True(FlyFor(4f));
		Assert.NotNull(tomb.Find("TombDown"));
	}

	[Fact]
	public void Job16_BottleTurnsThePlayerIntoTheHulkWhoSmashesTotems()
	{
		StartRun();
		Game.currentRound = 3;
		Assert.True(FlyUntil(() => Game.pirateDragonCombo, 40f));
		GameObject pirateCombo = Game.pirateDragonCombo;
		Assert.Equal(DragonPirate.Type.kDragon, pirateCombo.GetComponent<DragonPirate>().type);
		// Round 3 combos are dragons. After the world changes a bottle combo must appear, and the
		// old combo must be destroyed by then.
		EnvrionmentCreator.SharedCreator().SendMessage("ChangeEnvironment");
		Assert.True(FlyUntil(() => Game.pirateDragonCombo && Game.pirateDragonCombo.GetComponent<DragonPirate>().type == DragonPirate.Type.kBottle, 90f));
		Assert.True(pirateCombo == null);
		Host.Start();
		StartEmptyRun();
		Combo("DragonAndBottle");
		Run("wait 1");
		Assert.True(Player.hulk.activeSelf);
		Assert.False(Player.model.activeSelf);
		// The hulk smashes a totem in his path without a crash, knocking its lower part aside, and
		// changes back within about ten seconds.
		Transform tomb = Put(Creator.tombPrefab, 0f, Player.transform.position.y + 4f, 3f).transform;
		Run("wait 1");
		Assert.False(Game.isGameOver);
		Assert.True(tomb.Find("TombDown").position.x > 1f);
		Assert.True(FlyFor(9f));
		Assert.False(Player.hulk.activeSelf);
		Assert.True(Player.model.activeSelf);
	}

	[Fact]
	public void Job17_UpperTotemsFallFromRoundFourAndTheFirstHoldsPlayUntilASwipe()
	{
		// Marking both dragon tutorials as shown leaves only the tomb drop message to appear.
		Controller.YellowDragonTutorialShown();
		Controller.PirateDragonTutorialShown();
		StartRun();
		Game.currentRound = 4;
		Assert.True(FlyUntil(() => Game.messageLabel.gameObject.activeSelf, 40f));
		Assert.StartsWith("Swipe to Left or Right", Game.messageLabel.text);
		// The falling upper part is the one whose constraints are not FreezeAll.
		Transform up = Pieces().Select(p => p.Find("TombUp")).First(t => t && t.rigidbody && t.rigidbody.constraints != RigidbodyConstraints.FreezeAll);
		float y = up.position.y, z = Z;
		// Play holds, with Z unchanged, until the swipe, and the tutorial is already recorded as
		// shown.
		Run("wait 1");
		Assert.Equal(z, Z);
		Assert.True(Controller.IsTombDropTutorialShown());
		Run("swipe left");
		Assert.False(Game.messageLabel.gameObject.activeSelf);
		Assert.True(FlyFor(1f));
		Assert.True(Z > z + 4f);
		Assert.True(up.position.y < y - 1f);
	}

	[Fact]
	public void Job18_WorldsGoDayDarkDayCaveDayAndLiquidsSwitchAtTheirEdge()
	{
		StartRun();
		// The worlds go from day to dark (lava, dark sky, ship hidden), back to day, then to cave
		// with the day sky. Each old liquid turns off only when its edge is reached.
		EnvrionmentCreator.SharedCreator().SendMessage("ChangeEnvironment");
		Assert.True(FlyFor(2f));
		Assert.Equal(GameController.EnvironmentType.kEnvironmentDark, Game.environmentType);
		Assert.Same(Game.darkSkyBox, RenderSettings.skybox);
		Assert.True(Game.lava.activeSelf);
		Assert.Same(Game.lava, Game.currentLiquid);
		Assert.False(Game.ship.gameObject.activeSelf);
		Assert.True(FlyUntil(() => !Game.water.activeSelf, 40f));
		EnvrionmentCreator.SharedCreator().SendMessage("ChangeEnvironment");
		Assert.Equal(GameController.EnvironmentType.kEnvironmentDay, Game.environmentType);
		Assert.Same(Game.daySkyBox, RenderSettings.skybox);
		Assert.True(Game.water.activeSelf);
		Assert.True(Game.ship.gameObject.activeSelf);
		Assert.True(FlyUntil(() => !Game.lava.activeSelf, 40f));
		// In the cave the ship moves aside and returns to this x once day comes back.
		float shipX = Game.ship.transform.position.x;
		EnvrionmentCreator.SharedCreator().SendMessage("ChangeEnvironment");
		Assert.Equal(GameController.EnvironmentType.kEnvironmentCave, Game.environmentType);
		Assert.Same(Game.daySkyBox, RenderSettings.skybox);
		Assert.True(Game.water.activeSelf);
		Transform cave = GameObject.FindGameObjectWithTag("CaveStart").transform;
		Assert.True(FlyUntil(() => cave.position.z - Z < 60f, 40f));
		Assert.True(Game.ship.transform.position.x > shipX + 1f);
		// Three upward swipes should leave the player between 4.5 and 5.3 high inside the cave.
		Run("swipe up", "swipe up", "swipe up", "wait 0.2");
		Assert.InRange(Player.transform.position.y, 4.5f, 5.3f);
		EnvrionmentCreator.SharedCreator().SendMessage("ChangeEnvironment");
		Assert.Equal(GameController.EnvironmentType.kEnvironmentDay, Game.environmentType);
		Assert.Equal(shipX, Game.ship.transform.position.x);
		Assert.True(FlyUntil(() => cave == null, 40f));
		Assert.False(Game.isGameOver);
	}

	[Fact]
	public void Job19_TotemsLaunchFireballsFromRoundFiveAndABananaDestroysThem()
	{
		StartRun();
		Controller.SetBananas(5);
		Game.currentRound = 5;
		Assert.True(FlyUntil(() => Game.fireBallObject, 40f));
		GameObject ball = Game.fireBallObject;
		// Tapping the fireball by name costs one banana and leaves no banana object behind.
		Run("tap Fireball(Clone)", "wait 1");
		Assert.True(ball == null);
		Assert.Null(GameObject.Find("Banana(Clone)"));
		Assert.Equal(4, Controller.GetBananas());
	}

	[Fact]
	public void Job29_TheFirstSideDragonAndComboShowTheTapTutorialOnce()
	{
		// The first launch shows both tap tutorials. The second, after a relaunch, shows neither,
		// because the shown flags persist.
		for (int launch = 0; launch < 2; launch++)
		{
			Host.Start();
			StartEmptyRun();
			Put("Dragon", 2f, 1f, 35f);
			Assert.True(FlyFor(1f));
			Assert.Equal(launch == 0, Game.messageLabel.gameObject.activeSelf && Game.messageLabel.text == "Tap The Dragon");
			Assert.Equal(launch == 0, Game.tutYellowDragon.activeSelf);
			float y = Game.handSprite.transform.position.y;
			Assert.True(FlyFor(0.3f));
			Assert.Equal(launch == 0, Game.handSprite.activeSelf && Game.handSprite.transform.position.y != y);
			Assert.True(Controller.IsYellowDragonTutorialShown());
			Assert.True(FlyFor(3f));
			Assert.False(Game.handSprite.activeSelf || Game.tutYellowDragon.activeSelf || Game.messageLabel.gameObject.activeSelf);
			Combo("DragonAndPirateCombo");
			Assert.Equal(launch == 0, Game.tutDragonPirate.activeSelf && Game.handSprite.activeSelf);
			Run("wait 1");
			Assert.False(Game.handSprite.activeSelf || Game.tutDragonPirate.activeSelf || Game.messageLabel.gameObject.activeSelf);
		}
		Assert.True(Controller.IsPirateDragonTutorialShown());
	}
}
