// Stand-in for KTGameCenter (the game maker's Game Center plug-in: sign-in and leaderboards): the local
// player signs in and the best score per leaderboard is kept, each reported on the next frame;
// ShowLeaderboard prints the kept scores.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 67 // achievements are never reported here
public class KTGameCenter
{
	static KTGameCenter sharedInstance;

	Dictionary<string, int> bestScores = new Dictionary<string, int>();

	public event Action<string> GCUserAuthenticated;
	public event Action<string, string> GCScoreSubmitted;
	public event Action<string, string> GCAchievementSubmitted;
	public event Action<string> GCAchievementsReset;

	public static KTGameCenter SharedCenter()
	{
		if (sharedInstance == null) sharedInstance = new KTGameCenter();
		return sharedInstance;
	}

	public void Authenticate()
	{
		Engine.Later(() => GCUserAuthenticated?.Invoke("authenticated"));
	}

	public void SubmitScore(int score, string leaderboardId)
	{
		int best;
		if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = score;
		Engine.Later(() => GCScoreSubmitted?.Invoke(leaderboardId, string.Empty));
	}

	public void ShowLeaderboard(string leaderboardId)
	{
		foreach (var pair in bestScores)
			if (leaderboardId == null || pair.Key == leaderboardId) Debug.Log("leaderboard " + pair.Key + ": " + pair.Value);
	}
}
