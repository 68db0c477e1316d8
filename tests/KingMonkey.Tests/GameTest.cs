// Each test loads the level the example builds, drives it with the example's own commands (touches,
// clicks, time) and reads the result from the game's objects and saved values.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Tests share static state (PlayerPrefs path, Controller flags, the random seed, Console.Out),
	/// so each test rebuilds it here, and parallel runs are disabled for the assembly.
	/// </summary>
	protected GameTest()
	{
		// Every test uses the same temp file, so DeleteAll clears whatever an earlier test saved.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "KingMonkeyTests.PlayerPrefs.txt");
		PlayerPrefs.DeleteAll();
		Controller.shouldDirectlyStartGame = false;
		// A fixed seed makes random draws repeat from run to run, so positions the tests assert on
		// stay the same.
		UnityEngine.Random.seed = 11;
		Host.Start();
	}

	public void Dispose()
	{
		// Resetting the engine and the prefs means the next test's Host.Start loads a fresh level.
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Controller.shouldDirectlyStartGame = false;
	}

	protected static GameController Game { get { return GameController.SharedController(); } }
	protected static KTPlayer Player { get { return Game.player; } }

	// Runs example commands and returns what the game printed meanwhile.
	protected static string Run(params string[] commands)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Output is captured only while these commands run. The finally block puts Console.Out
		// back even if a command throws.
		Console.SetOut(output);
		try
		{
			foreach (string command in commands) Host.Execute(command);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// The run, past the first-time tutorial.
	protected static void StartRun()
	{
		Controller.StartingTutorialShown();
		Run("click MainPlayButton");
	}

	// Plays as a player would for the given game time: swipes into the lane of the next totem, ring or
	// coin group (another lane when its skull is up or its upper totem falls) and taps to keep at coin
	// height. Returns false if the player died.
	protected static bool Fly(float seconds)
	{
		// Lanes are 3 units apart, so x of -3, 0 and 3 gives lanes -1, 0 and 1.
		int lane = (int)Mathf.Round(Player.transform.position.x / 3f);
		for (float t = 0f; t < seconds && !Game.isGameOver; t += 0.1f)
		{
			int wanted = NextLane(lane);
			// While a "Swipe…" message is up, the player moves to another lane: from lane 1 back
			// to 0, otherwise one lane right.
			if (Game.messageLabel.gameObject.activeSelf && Game.messageLabel.text.StartsWith("Swipe")) wanted = lane == 1 ? 0 : lane + 1;
			// Only one lane change per step. The lane is tracked locally because x takes a while
			// to settle after a swipe. It only taps when below 1.6 and not rising, which keeps the
			// height near coin level.
			if (wanted != lane)
			{
				Run(wanted > lane ? "swipe right" : "swipe left");
				lane += wanted > lane ? 1 : -1;
			}
			else if (Player.transform.position.y < 1.6f && Player.rigidbody.velocity.y <= 0f) Run("tap");
			Run("wait 0.06");
		}
		return !Game.isGameOver;
	}

	static int NextLane(int lane)
	{
		Transform next = null;
		float playerZ = Player.transform.position.z;
		Transform pool = ObstacleCreator.SharedCreator().pool.transform;
		for (int i = 0; i < pool.childCount; i++)
		{
			Transform piece = pool.GetChild(i);
			bool isGroup = piece.GetComponent<CoinGroup>();
			if (!isGroup && !piece.GetComponent<Tomb>() && !piece.GetComponent<Ring>()) continue;
			// A totem or ring within 1.6 of the player's z is being passed right now, so the lane
			// is kept.
			if (!isGroup && Mathf.Abs(piece.position.z - playerZ) < 1.6f) return lane;
			// A coin group stays the target until its CoinEnd is behind the player, so its later
			// coins are still collected.
			float end = isGroup ? piece.Find("CoinEnd").position.z : piece.position.z;
			if (end > playerZ && (next == null || piece.position.z < next.position.z)) next = piece;
		}
		if (next == null) return lane;
		int line = (int)Mathf.Round(next.position.x / 3f);
		Ring ring = next.GetComponent<Ring>();
		Transform tombUp = next.Find("TombUp");
		// Blocked means the ring shows its skull, or TombUp's rigidbody is no longer fully frozen.
		// The player then goes to lane 1 if the piece is in lane 0, otherwise to lane 0.
		bool blocked = (ring && ring.skull) || (tombUp && tombUp.rigidbody && tombUp.rigidbody.constraints != RigidbodyConstraints.FreezeAll);
		return blocked ? (line == 0 ? 1 : 0) : line;
	}

	// Runs the example program in a folder of its own (its PlayerPrefs.txt) on the given input.
	protected static string Example(string folder, string input)
	{
		// This starts the assembly holding Host under mono. The path is quoted so spaces survive,
		// and the working folder decides which PlayerPrefs.txt is read.
		var start = new ProcessStartInfo("mono", "\"" + new Uri(typeof(Host).Assembly.CodeBase).LocalPath + "\"")
		{
			WorkingDirectory = folder,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false
		};
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(input);
			// Closing stdin ends the command list. Stdout is read to the end before WaitForExit so
			// the child never blocks on a full pipe.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	protected static string NewFolder()
	{
		// A GUID name gives every call a new, empty folder.
		string folder = Path.Combine(Path.GetTempPath(), "KingMonkeyTests." + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}
}
