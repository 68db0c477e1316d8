/*
 * Keeps one shared instance through which the game reports scores, shows leaderboards and reports
 * achievements, with Game Center as the service outside Android. Awake records the first instance
 * and starts Game Center authentication. OnEnable attaches four logging handlers to Game Center
 * events after a short delay, and OnDisable detaches them. The achievement methods only pass a
 * configured id and a progress value to ReportAchievement.
 */
using UnityEngine;
using System.Collections;

public class KTPlayerServices : MonoBehaviour
{
	public string leaderboardId;
	public string ach10Coins;
	public string ach50Coins;
	public string ach100Coins;
	public string ach1Hearts;
	public string ach10Hearts;
	public string ach50Hearts;
	public string achDarkZone;
	public string achCompleteTut;
	public string appleHighScoreId;
	
	private static KTPlayerServices sharedInstance;
	private bool isPlayServicesSignedIn= false;
		
	void Awake()
	{
		// Only the first instance is stored and later ones never replace it, so SharedServices
		// returns null until some Awake has run.
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
		}	
		else	
		{
			// Authentication runs on every non-Android platform, including the editor, while
			// ShowLeaderboard and ReportScore only call Game Center on IPhonePlayer.
			KTGameCenter.SharedCenter().Authenticate();
		}
			
		
	}
	
	// Use this for initialization
	void Start ()
	{
				
		DontDestroyOnLoad(this.gameObject);
		
	}
	
	void OnDestroy()
	{
		CancelInvoke();
		StopAllCoroutines();
		
		// Clearing the static field makes SharedServices return null after destruction.
		if(sharedInstance != null)
		{
			Destroy(sharedInstance);
			sharedInstance = null;
		}
		
	}
	
	void OnEnable ()
	{
		StartCoroutine("RegisterForGameCenter");
	}
	
	void OnDisable()
	{
		// Removes exactly the four handlers RegisterForGameCenter adds, so repeated enable and
		// disable cycles do not stack duplicate subscriptions.
		KTGameCenter.SharedCenter().GCUserAuthenticated -= GCAuthentication;
		KTGameCenter.SharedCenter().GCScoreSubmitted -= ScoreSubmitted;
		KTGameCenter.SharedCenter().GCAchievementSubmitted -= AchievementSubmitted;
		KTGameCenter.SharedCenter().GCAchievementsReset -= AchivementsReset;
	}
	
	IEnumerator RegisterForGameCenter()
	{
		yield return new WaitForSeconds(0.5f);
		KTGameCenter.SharedCenter().GCUserAuthenticated += GCAuthentication;
		KTGameCenter.SharedCenter().GCScoreSubmitted += ScoreSubmitted;
		KTGameCenter.SharedCenter().GCAchievementSubmitted += AchievementSubmitted;
		KTGameCenter.SharedCenter().GCAchievementsReset += AchivementsReset;
	}
	
	private void GCAuthentication(string status)
	{
		print("game center delegate call back status= " + status);
	}
	
	private void ScoreSubmitted(string leaderboardId, string error)
	{
		print("game center score submitted with id " + leaderboardId + " and error= " + error);
	}
	
	private void AchievementSubmitted(string achId, string error)
	{
		print("game center achievement submitted with id " + achId + " and error= " + error);
	}
	
	private void AchivementsReset(string error)
	{
		print("game center Achievment reset with error= " + error);
	}
	
	public static KTPlayerServices SharedServices()
	{
		return sharedInstance;
	}
	
	public void ShowLeaderboard()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{	
			KTGameCenter.SharedCenter().ShowLeaderboard(null);
		}		
	}
	
	public void ShowAchievements()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
		}
	}
	
	/// <summary>
	/// Each coin achievement reports a fixed progress of 1.0 with the incremental flag set.
	/// </summary>
	public void Report10CoinsAchievement()
	{
		ReportAchievement(true, ach10Coins, 1.0f);
	}
	
	public void Report50CoinsAchievement()
	{
		ReportAchievement(true, ach50Coins, 1.0f);
	}
	
	public void Report100CoinsAchievement()
	{
		ReportAchievement(true, ach100Coins, 1.0f);
	}
	
	public void Report1HeartsAchievement(int val)
	{
		// Unlike the 10 and 50 heart variants, this one is reported as non-incremental, with the
		// passed count as its value.
		ReportAchievement(false, ach1Hearts, val);
	}	
	
	public void Report10HeartsAchievement(int val)
	{
		ReportAchievement(true, ach10Hearts, val);	
	}
	
	public void Report50HeartsAchievement(int val)
	{
		ReportAchievement(true, ach50Hearts, val);	
	}
	
	public void ReportDarkZoneAchievement()
	{
		// Reported as non-incremental with a fixed value of 100.
		ReportAchievement(false, achDarkZone, 100.0f);	
	}
	
	
	
	
	public void ReportScore(int score)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(isPlayServicesSignedIn)
			{
			}
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			print("report score to game center");
			// Submits the raw score to the Game Center leaderboard named by appleHighScoreId.
			KTGameCenter.SharedCenter().SubmitScore(score, appleHighScoreId);
		}
		
	}
	
	public void ReportAchievement(bool isIncremental, string achId, float val)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
		}
		
	}
}
