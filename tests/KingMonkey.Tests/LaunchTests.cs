/*
 * Checks what happens at launch and early in a run: first-launch defaults, the daily bonus, the
 * tutorial hold, jumping and lane controls, pause, the game-over buttons and saved state across
 * restarts. Some tests run the example as a separate process in a new folder, after writing its
 * PlayerPrefs.txt by hand, and keep only the printed lines that start with "score=". Others drive
 * the in-process game through Run and read its objects directly. The GameTest constructor clears
 * saved values, fixes the random seed and restarts the host before each test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	/// <summary>
	/// Key under which the daily-bonus time is saved as an int. The saved file stores it as key,
	/// "i" and value, separated by tabs.
	/// </summary>
	const string TimeKey = "m,sx2wpopasdlk";

	/// <summary>
	/// Current Unix time in whole seconds, the unit in which these tests write and compare the
	/// saved bonus time.
	/// </summary>
	static int Now { get { return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; } }

	/// <summary>
	/// First throws if no line holds the key, so a launch that saved no bonus time fails the test
	/// here.
	/// </summary>
	static int SavedTime(string folder)
	{
		string line = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")).Split('\n').First(l => l.StartsWith(TimeKey + "\ti\t"));
		// The third tab-separated field is the value, so "key\ti\t42" gives 42.
		return int.Parse(line.Split('\t')[2]);
	}

	/// <summary>
	/// Each "state" command in the input is expected to print one such line, so index 0 is the
	/// first state, index 1 the second.
	/// </summary>
	static string[] States(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("score=")).ToArray();
	}

	// A launch with the daily-bonus time saved at `time` and the tutorial seen.
	static string[] Launch(string folder, int time, string input)
	{
		// The second entry, a string, is what the comment above counts as the tutorial having been
		// seen.
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), TimeKey + "\ti\t" + time + "\nTklalsklklkllkkl1\ts\tx\n");
		return States(Example(folder, input));
	}

	static Vector3 Pos { get { return Player.transform.position; } }

	[Fact]
	public void Job01_FirstLaunchGives30Hearts60BananasSavesTimeAndLabelsShowRank()
	{
		string folder = NewFolder();
		// Only one state line is expected, because Escape quits the example before the second
		// "state" command runs.
		string[] states = States(Example(folder, "state\nkey Escape\nstate\n"));
		Assert.Single(states);
		Assert.Contains("hearts=30 bananas=60 best=0", states[0]);
		Assert.Contains("active=MainMenu,", states[0]);
		// A first launch must save the current time, within a minute of now.
		Assert.InRange(SavedTime(folder), Now - 60, Now);

		Controller.SetHearts(7);
		Controller.SetBananas(9);
		// Host.Start re-runs start-up, so the labels must show the values just saved, and a best
		// score of 30 must give rank sprite "bonkers".
		Controller.SetHighScore(30);
		Host.Start();
		Assert.Equal("7", Game.heartsLabel.text);
		Assert.Equal("9", Game.bananaLabel.text);
		Assert.Equal("bonkers", Game.rankSprite.spriteName);
	}

	[Fact]
	public void Job01_EscapeQuitsUnlessAnAdIsUp()
	{
		AdManager.SharedManager().CacheInterstial();
		Run("wait 0.1");
		AdManager.SharedManager().ShowInterstial();
		Run("key Escape");
		Assert.False(Engine.hasQuit);
		// The first Escape is ignored while the ad is up. After 0.1 s more the ad is expected to
		// be gone, so the same key then quits.
		Run("wait 0.1", "key Escape");
		Assert.True(Engine.hasQuit);
	}

	[Fact]
	public void Job02_DailyBonusAddsHeartsAndBananasAndCrossStartsTheRun()
	{
		string folder = NewFolder();
		// 90000 s is more than a day (86400 s) before now, so a bonus is due: 30 hearts and 60
		// bananas become 35 and 70. Closing the bonus starts the run and renews the saved time.
		string[] states = Launch(folder, Now - 90000, "state\nclick CrossButtonBonus\nwait 1\nstate\n");
		Assert.Contains("hearts=35 bananas=70", states[0]);
		Assert.Contains("BonusGroup", states[0]);
		Assert.DoesNotContain("BonusGroup", states[1]);
		Assert.DoesNotContain("MainMenu", states[1]);
		Assert.Contains("pos=0.0,-3.2,6.1", states[1]);
		Assert.InRange(SavedTime(folder), Now - 60, Now);
	}

	[Fact]
	public void Job02_NoBonusWithinADayOfTheSavedTime()
	{
		string folder = NewFolder();
		// 80000 s is under a day, so no bonus is given and the saved time must stay exactly as
		// written.
		int time = Now - 80000;
		string state = Launch(folder, time, "state\n")[0];
		Assert.Contains("hearts=30 bananas=60", state);
		Assert.DoesNotContain("BonusGroup", state);
		Assert.Equal(time, SavedTime(folder));
	}

	[Fact]
	public void Job03_FirstRunHoldsForTheTutorialUntilATapAfterAFifthOfASecond()
	{
		Run("click MainPlayButton");
		Assert.False(Game.mainMenuPanel.activeSelf);
		Assert.True(Game.isGameStarted);
		// The first tap comes before the 0.2 s mark and is ignored, so the player still holds at
		// (0,2,0) under the tutorial message.
		Run("tap", "wait 0.3");
		Assert.StartsWith("The objective", Game.messageLabel.text);
		Assert.True(Game.messageLabel.gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, 2f, 0f), Pos);
		// This tap comes after the 0.2 s mark. It hides the message, lets the player move forward
		// and saves the tutorial as shown.
		Run("tap", "wait 0.5");
		Assert.False(Game.messageLabel.gameObject.activeSelf);
		Assert.True(Pos.z > 2f);
		Assert.True(Controller.IsStartingTutorialShown());

		Host.Start();
		Run("click MainPlayButton", "wait 0.5");
		Assert.False(Game.messageLabel.gameObject.activeSelf);
		Assert.True(Pos.z > 2f);
	}

	[Fact]
	public void Job04_TapJumpsSwipesChangeLanesAndHeightStaysUnderMax()
	{
		StartRun();
		Run("tap", "wait 0.3");
		float top = Pos.y;
		// After a tap the height rises above 2.5. After 1.2 s more it drops again, while z has
		// advanced to between 8.8 and 9.8.
		Assert.True(top > 2.5f);
		Run("wait 1.2");
		Assert.True(Pos.y < top - 0.5f);
		Assert.InRange(Pos.z, 8.8f, 9.8f);
		for (int i = 0; i < 10; i++)
		{
			Run("swipe up", "wait 0.1");
			Assert.True(Pos.y < 13.25f);
		}
		// Ten upward swipes never pass 13.25 but end above 12.9, so the height is held just under
		// its maximum.
		Assert.True(Pos.y > 12.9f);
		Run("swipe down", "wait 0.2");
		Assert.True(Pos.y < 11f);
		Run("swipe left", "wait 0.3", "swipe left", "wait 1");
		// Lanes are 3 units apart: two left swipes from the centre reach x = -3, and two right
		// swipes from there reach x = 3.
		Assert.Equal(-3f, Pos.x, 1);
		Run("swipe right", "swipe right", "wait 1");
		Assert.Equal(3f, Pos.x, 1);
	}

	[Fact]
	public void Job04_DesktopKeysJumpAndChangeLanes()
	{
		// A desktop platform switches input to keys: Space jumps and the arrow keys change lanes.
		Application.platform = RuntimePlatform.WindowsPlayer;
		StartRun();
		Run("key Space", "wait 0.3");
		Assert.True(Pos.y > 2.5f);
		Run("key LeftArrow", "wait 1");
		Assert.Equal(-3f, Pos.x, 1);
		Run("key RightArrow", "key RightArrow", "wait 1");
		Assert.Equal(3f, Pos.x, 1);
	}

	[Fact]
	public void Job05_PauseStopsTimeAndResumeGoesOn()
	{
		StartRun();
		Run("wait 0.5", "click PauseButton");
		float z = Pos.z;
		Run("wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(z, Pos.z);
		Assert.NotNull(GameObject.Find("ResumeButton"));
		Run("click ResumeButton", "wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Pos.z > z + 2f);
		Assert.NotNull(GameObject.Find("PauseButton"));
	}

	[Fact]
	public void Job13_PlaySkipsToTheRunRestartAndNoReturnToTheMenu()
	{
		// With no hearts, no save is offered, so each fall within 3 s leads straight to the
		// game-over panel. Play restarts the run at once, while Restart and No go back to the menu
		// first.
		Controller.SetHearts(0);
		StartRun();
		foreach (string button in new[] { "PlayButton", "RestartButton", "NoButtonGameOver" })
		{
			Run("wait 3");
			Assert.True(Game.gameOver.gameOverBackground.activeSelf);
			Run("click " + button);
			Assert.Equal(button != "PlayButton", Game.mainMenuPanel.activeSelf);
			if (button == "RestartButton")
			{
				Run("wait 0.5");
				Assert.True(Game.mainMenuPanel.activeSelf && Pos.z < 2f);
			}
			if (button != "PlayButton") Run("click MainPlayButton");
			Run("wait 0.5");
			Assert.True(Pos.z > 2f);
		}
	}

	[Fact]
	public void Job27_SavedStateSurvivesARestartAndTheBestScoreOnlyRises()
	{
		string folder = NewFolder();
		// The in-process game saves into the same file that the example process later reads in
		// that folder.
		PlayerPrefs.path = Path.Combine(folder, "PlayerPrefs.txt");
		Controller.SetHearts(3);
		Controller.SetBananas(7);
		Run("click MainPlayButton", "wait 0.3", "tap");
		Game.UpdateScore(12);
		Game.collectionLabel.Collect("B", "FF0000");
		Run("wait 3");
		Assert.True(Game.isGameOver);

		// The second launch starts a run, dies and clicks Yes. That spends a heart, so the third
		// launch reads 2 hearts, the same best of 12 and the collected letter in its colour.
		string[] states = States(Example(folder, "state\nclick MainPlayButton\nwait 0.5\nstate\nwait 3\nclick YesButtonGameOver\n"));
		Assert.Contains("hearts=3 bananas=7 best=12", states[0]);
		Assert.Contains("message=\"\"", states[1]);
		Assert.Contains("pos=0.0,0.6,3.1", states[1]);
		string state = States(Example(folder, "state\n"))[0];
		Assert.Contains("hearts=2 bananas=7 best=12", state);
		Assert.Contains("word=\"[FF0000]b[-]onus\"", state);
	}
}
