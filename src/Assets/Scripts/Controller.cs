/*
 * Static store for persisted game state built on PlayerPrefs: hearts, bananas, high score, word
 * and letter progress, tutorial flags, the bonus timestamp and an ad counter. Counters go through
 * GetKey and GetValue, so their keys and values carry a hash prefix, and every setter calls
 * PlayerPrefs.Save at once. InitController hides the bonus UI on every call, but does its one-time
 * setup only on the first call: ads, frame rate, Facebook, default counts and the daily reward.
 */
using UnityEngine;
using System;

public static class Controller {
	
	static bool hasStarted;
	/// <summary>
	/// Base key names. Counters pass them through GetKey; other entries use them directly or with a
	/// suffix.
	/// </summary>
	static string highScoreString = "qwewqelqwklkkl";
	static string heartsString = "iwoqeqwkellk";
	static string bananasString = "ldkasldkqwldasklkloew";
	static string timeString = "m,sx2wpopasdlk";
	static string rankString = "Rasoasioioo";
	static string interstialString = "SIdjaskdjaskj";
	static string currentWordString = "CWSldsakkkj";
	static string coloredLettersString = "CLSkdasldksjhj";
	static string coloredLetterColorString = "CLLLKClksakdlsakl";
	static string bonusKeyString = "Baqwslllklk";

	static string tutorialKey = "Tklalsklklkllkkl";

	public static bool shouldDirectlyStartGame;

	public static GameObject bonusGroup;

	public static bool isForDesktop;

	public static void SetColor(int index, string color) {
		PlayerPrefs.SetString(coloredLetterColorString + index, color);		
		PlayerPrefs.Save();
	}

	public static string GetColor(int index) {
		return "FF0000";
	}

	public static bool ShouldSaveLastWord() {
		if(PlayerPrefs.GetInt(bonusKeyString) == 1) return true;
		
		return false;
	}

	public static void SetSaveLastWord(bool shouldSave) {
		if(shouldSave)
			PlayerPrefs.SetInt(bonusKeyString, 1);
		else 
			PlayerPrefs.SetInt(bonusKeyString, 0);
		
		PlayerPrefs.Save();
	}

	public static bool IsStartingTutorialShown() {

		bool holder = true;

		// A tutorial counts as shown when its suffixed key holds any non-empty string; a missing
		// key reads as empty.
		string val = PlayerPrefs.GetString(tutorialKey + "1");

		if(val == null || val.Equals(string.Empty)) {
			holder = false;
		}

		return holder;
	}

	public static void StartingTutorialShown() {
		PlayerPrefs.SetString(tutorialKey + "1", "askaslask");

		PlayerPrefs.Save();
	}	

	public static void UpdateColoredLettersIndex(int val) {
		PlayerPrefs.SetString(GetKey(coloredLettersString), GetValue(val));
		
		PlayerPrefs.Save();
	}

	public static void YellowDragonTutorialShown() {
		PlayerPrefs.SetString(tutorialKey + "2", "askaslask");
		
		PlayerPrefs.Save();
	}	

	public static bool IsYellowDragonTutorialShown() {
		
		bool holder = true;
		
		string val = PlayerPrefs.GetString(tutorialKey + "2");
		
		if(val == null || val.Equals(string.Empty)) {
			holder = false;
		}
		
		return holder;
	}

	public static void PirateDragonTutorialShown() {
		PlayerPrefs.SetString(tutorialKey + "3", "askaslask");
		
		PlayerPrefs.Save();
	}	
	
	public static bool IsPirateDragonTutorialShown() {
		
		bool holder = true;
		
		string val = PlayerPrefs.GetString(tutorialKey + "3");
		
		if(val == null || val.Equals(string.Empty)) {
			holder = false;
		}
		
		return holder;
	}

	public static void TombDropTutorialShown() {
		PlayerPrefs.SetString(tutorialKey + "4", "askaslask");
		
		PlayerPrefs.Save();
	}	
	
	public static bool IsTombDropTutorialShown() {
		
		bool holder = true;
		
		string val = PlayerPrefs.GetString(tutorialKey + "4");
		
		if(val == null || val.Equals(string.Empty)) {
			holder = false;
		}
		
		return holder;
	}

	public static int GetCurrentColoredLettersIndex() {
		return GetActualValue(coloredLettersString);
	}

	public static void UpdateCurrentWordIndex(int val) {
		PlayerPrefs.SetString(GetKey(currentWordString), GetValue(val));
		
		PlayerPrefs.Save();
	}

	public static int GetCurrentWordIndex() {
		return GetActualValue(currentWordString);
	}

	public static void SetHighScore(int score) {
		
		var highScore = GetHighScore();
		
		// Only a strictly higher score is written.
		if(score > highScore) {
			PlayerPrefs.SetString(GetKey(highScoreString), GetValue(score));
			
			PlayerPrefs.Save();
		}
	}

	public static int GetHighScore() {
		return GetActualValue(highScoreString);
	}

	public static void SetHearts(int hearts) {
		PlayerPrefs.SetString(GetKey(heartsString), GetValue(hearts));
		
		PlayerPrefs.Save();

	}

	public static int GetHearts() {
		return GetActualValue(heartsString);
	}

	public static void SetBananas(int bananas) {
		
		PlayerPrefs.SetString(GetKey(bananasString), GetValue(bananas));
		
		PlayerPrefs.Save();
	}

	public static int GetBananas() {
		
		return GetActualValue(bananasString);
	}



	/// <summary>
	/// Reads "&lt;hash&gt;$&lt;value&gt;" and returns the number after the first '$'. A missing
	/// key, a value without '$' or an unparsable number all give 0.
	/// </summary>
	private static int GetActualValue(string key) {
		
		string val = PlayerPrefs.GetString(GetKey(key));
		
		if(val != null) {
			
			string[] splits = val.Split('$');
			
			if(splits.Length > 1) {
				
				int retVal = 0;
				
				int.TryParse(splits[1], out retVal);
				
				return retVal;
				
			} else {
				return 0;
			}
			
		} else {
			return 0;
		}
		
	}

	private static string GetKey(string key) {
		
		// The stored key is the name's hash code followed by the name itself.
		return string.Empty + key.GetHashCode() + key;
	}

	private static string GetValue(int val) {
		
		// An int's hash code is the int itself, so 60 is stored as "60$60".
		return string.Empty + val.GetHashCode() + "$" + val;
	}

	public static void InitController() {
		
		// bonusGroup is found by tag once and cached. It and its close button are hidden on every
		// call and shown again only by the daily reward below.
		if(!bonusGroup) bonusGroup = GameObject.FindGameObjectWithTag("Bonus");

		bonusGroup.SetActive(false);
		bonusGroup.GetComponent<Bonus>().closeButton.SetActive(false);

		if(!hasStarted) {
			if(AdManager.SharedManager()) {
				AdManager.SharedManager().CacheVideo();
				AdManager.SharedManager().CacheInterstial();
			}
			
			Application.targetFrameRate = 60;
			hasStarted = true;

			InitFacebook();

			// Defaults apply only when no value was ever stored: 30 hearts and 60 bananas.
			if(!PlayerPrefs.HasKey(GetKey(heartsString))) {
				SetHearts(30);	
			}

			if(!PlayerPrefs.HasKey(GetKey(bananasString))) {
				SetBananas(60);
			}

			// Current Unix time in seconds.
			TimeSpan t = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
			
			int now = (int)t.TotalSeconds;
			
			int time = PlayerPrefs.GetInt(timeString);
			
			int diff = now - time;
			
			// More than a day since the stored time grants 5 hearts and 10 bananas, shows the
			// bonus group and restarts the clock. A stored 0 means first run, which only records
			// the time. Within a day nothing changes, so the period counts from the last grant.
			if(diff > 86400 && time != 0) { // one day = 86400sec;
				bonusGroup.SetActive(true);
				bonusGroup.GetComponent<Bonus>().closeButton.SetActive(true);

				PlayerPrefs.SetInt(timeString, now);
				PlayerPrefs.Save();
				
				Controller.SetHearts(Controller.GetHearts() + 5);
				Controller.SetBananas(Controller.GetBananas() + 10);

				GameController.SharedController().bananaLabel.text = Controller.GetBananas().ToString();
				GameController.SharedController().heartsLabel.text = Controller.GetHearts().ToString();
			} else if(time == 0) {
				PlayerPrefs.SetInt(timeString, now);
				PlayerPrefs.Save();
			}
		}
	}

	static void InitFacebook() {
		
		FB.Init(new Facebook.InitDelegate(SetInit), new Facebook.HideUnityDelegate(OnHideUnity));
	}
	
	static void SetInit() {
		Debug.Log("Facebook FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
	}

	public static void CheckToShowInterstial() {
		int val = PlayerPrefs.GetInt(interstialString);
		
		if(val > 1) {
			
			// The counter is read before it is incremented, so the interstitial shows when it
			// reads 4, 9, 14 and so on, that is on every fifth call, starting with the fifth.
			if((val + 1) % 5 == 0) {
				if(AdManager.SharedManager()) AdManager.SharedManager().ShowInterstial();
			}
		}
		
		val += 1;
		
		PlayerPrefs.SetInt(interstialString, val);
		
		PlayerPrefs.Save();
	}

	static void OnHideUnity(bool isGameShown) {
		Debug.Log("Facebook On Hide Unity Is game showing? " + isGameShown);
		
	}

	public static float iOSVersion
	{
		get
		{
			float osVer = -1;
			// Takes the major number, e.g. "iPhone OS 8.1.2" gives 8.
			string verStr = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			float.TryParse(verStr.Split('.')[0], out osVer);
			return osVer;
		}
	}
}
