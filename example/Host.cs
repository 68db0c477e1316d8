/*
 * Runs the game without a screen. Start builds the prefabs and registers the level only on the
 * first call, then loads it and runs two frames. Execute splits one command line and turns it into
 * Engine frames, touches, mouse presses, key presses or a direct OnClick message. State reads
 * GameController and Controller into one line of key=value pairs. A command that does not parse
 * prints an error and returns true; only quit returns false.
 */
using System.Globalization;
using UnityEngine;

// The host: loads the level "Game" as Unity would at launch, then turns each command into frames
// (60 a second), touches, keys and NGUI clicks, and reports the game's state in one line.
public static class Host
{
	/// <summary>
	/// Each simulated frame lasts 1/60 s, so "wait 0.3" runs 18 frames.
	/// </summary>
	const float frameTime = 1f / 60f;
	static readonly Vector2 centre = new Vector2(400f, 240f);

	public static void Start()
	{
		// A loaded Dragon template means the prefabs already exist, so later calls, as the tests
		// make, only reload the level.
		if (Resources.Load("Dragon") == null)
		{
			Prefabs.Build();
			Engine.RegisterLevel("Game", Scene.Build);
		}
		// LoadLevel only records Engine.pendingLevel, so nothing loads until frames run.
		Application.LoadLevel("Game");
		Engine.Frame(frameTime);
		Engine.Frame(frameTime);
	}

	public static bool Execute(string line)
	{
		// A null separator splits on any whitespace, and empty entries are dropped, so runs of
		// spaces count as one.
		string[] args = line.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) return true;
		// Everything after the command word, joined with single spaces, serves as an object name
		// or swipe direction.
		string rest = string.Join(" ", args, 1, args.Length - 1);
		float x, y;
		switch (args[0])
		{
		case "quit":
			return false;
		case "state":
			System.Console.WriteLine(State());
			return true;
		case "wait":
			if (args.Length != 2 || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) break;
			// The count is rounded, so "wait 0.02" gives one frame (1.2 rounds to 1). A zero or
			// negative count gives none, and the loop stops early once the game quits.
			for (int i = (int)System.Math.Round(x * 60f); i > 0 && !Engine.hasQuit; i--) Engine.Frame(frameTime);
			return true;
		case "tap":
			// Two numbers are screen coordinates. Any other argument, including a single number,
			// is looked up as an object name.
			if (args.Length == 1) return Touch(centre, centre);
			if (args.Length == 3 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return Touch(new Vector2(x, y), new Vector2(x, y));
			GameObject target = Find(rest);
			// A missing object has already printed an error in Find; the command still succeeds,
			// and no frame runs.
			if (target == null) return true;
			Vector2 point = Camera.main.WorldToScreenPoint(target.transform.position);
			return Touch(point, point);
		case "swipe":
			// The offsets are a fifth of the default 800 by 480 screen. Any other direction is an
			// error.
			Vector2 move = rest == "left" ? new Vector2(-160f, 0f) : rest == "right" ? new Vector2(160f, 0f)
				: rest == "up" ? new Vector2(0f, 96f) : rest == "down" ? new Vector2(0f, -96f) : Vector2.zero;
			if (move == Vector2.zero) break;
			return Touch(centre, centre + move);
		case "click":
			GameObject button = Find(rest);
			if (button == null) return true;
			// Sends OnClick straight to the object, with no touch, then runs one frame.
			button.SendMessage("OnClick");
			Engine.Frame(frameTime);
			return true;
		case "key":
			KeyCode key;
			// Key names are matched without regard to case.
			if (args.Length != 2 || !System.Enum.TryParse(args[1], true, out key)) break;
			Engine.PressKey(key);
			Engine.Frame(frameTime);
			return true;
		}
		System.Console.WriteLine("error: unknown command: " + line.Trim());
		return true;
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) System.Console.WriteLine("error: no active object named " + name);
		return go;
	}

	/// <summary>
	/// A tap or swipe is one Began touch and one Ended touch, each followed by a frame, with no
	/// Moved phase between them. The mouse press happens only when the platform is set to something
	/// other than Android or iPhone.
	/// </summary>
	static bool Touch(Vector2 from, Vector2 to)
	{
		Engine.AddTouch(TouchPhase.Began, from);
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) Engine.PressMouse(from);
		Engine.Frame(frameTime);
		Engine.AddTouch(TouchPhase.Ended, to);
		Engine.Frame(frameTime);
		return true;
	}

	static string Rounded(float value)
	{
		value = (float)System.Math.Round(value, 1);
		// A value such as -0.04 rounds to -0, which equals 0f and is replaced, so "-0.0" is never
		// printed.
		return (value == 0f ? 0f : value).ToString("0.0", CultureInfo.InvariantCulture);
	}

	static string Escaped(string text)
	{
		// Backslashes are escaped first so the ones added for quotes are not doubled.
		return text == null ? string.Empty : text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n");
	}

	static string Shown(UILabel label)
	{
		// A hidden label reports an empty string.
		return label.gameObject.activeInHierarchy ? Escaped(label.text) : string.Empty;
	}

	public static string State()
	{
		GameController gc = GameController.SharedController();
		// No GameController means no level is loaded.
		if (gc == null) return "state: no level";
		Vector3 pos = gc.player.transform.position;
		GameObject[] panels = { gc.mainMenuPanel, gc.pauseButton, gc.pausePanel, Controller.bonusGroup, gc.facebookGroup.gameObject,
			gc.highScoreObj.highScoreGroup, gc.gameOver.gameOverBackground, gc.gameOver.saveMeGroup, gc.inApp.lives4Button,
			gc.bananasInApp.lives4Button, gc.lowBananaGroup.gameObject, gc.videoPopup.gameObject, gc.counterLabel.gameObject,
			gc.messageLabel.gameObject, gc.tapLabel.gameObject, gc.blackTexture, gc.statsGroup };
		var active = new System.Collections.Generic.List<string>();
		// Null entries are skipped; only active panels are listed, by name.
		foreach (GameObject go in panels)
			if (go != null && go.activeInHierarchy) active.Add(go.name);
		return "score=" + gc.score + " hearts=" + Controller.GetHearts() + " bananas=" + Controller.GetBananas()
			+ " best=" + Controller.GetHighScore() + " round=" + gc.currentRound + " speed=" + Rounded(gc.player.speed)
			+ " pos=" + Rounded(pos.x) + "," + Rounded(pos.y) + "," + Rounded(pos.z) + " env=" + gc.environmentType
			+ " gameover=" + (gc.isGameOver ? "true" : "false") + " timescale=" + Time.timeScale.ToString(CultureInfo.InvariantCulture)
			+ " message=\"" + Shown(gc.messageLabel) + "\" counter=\"" + Shown(gc.counterLabel)
			+ "\" word=\"" + Escaped(gc.collectionLabel.GetComponent<UILabel>().text) + "\" popup=\"" + Escaped(gc.videoPopup.GetCurrentLabelString())
			+ "\" active=" + string.Join(",", active.ToArray());
	}
}
