// Stand-in for the Android native plug-in: local notifications and Google Play games services,
// kept in memory for this run of the program.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
	public static readonly T instance = new T();
}

public class AndroidNotificationManager
{
	public List<(string title, string message, int seconds)> scheduled = new List<(string, string, int)>();

	/// <summary>
	/// Here notifications are only listed and never posted; the Android plug-in shows them on the
	/// device once the delay has passed.
	/// </summary>
	public void ScheduleLocalNotification(string title, string message, int seconds)
	{
		scheduled.Add((title, message, seconds));
		Debug.Log("Notification \"" + title + "\" in " + seconds + " s");
	}

	public void CancelAllLocalNotifications()
	{
		scheduled.Clear();
		Debug.Log("Notifications cancelled");
	}
}

public class GooglePlayManager
{
	public Dictionary<string, int> steps = new Dictionary<string, int>();
	public Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		steps[achievementId] = (steps.TryGetValue(achievementId, out int done) ? done : 0) + numsteps;
		Debug.Log("Google Play: " + achievementId + " at " + steps[achievementId] + " steps");
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		if (!scores.ContainsKey(leaderboardId))
			scores[leaderboardId] = new List<long>();
		scores[leaderboardId].Add(score);
		Debug.Log("Google Play: " + score + " submitted to " + leaderboardId);
	}

	public List<long> LoadScores(string leaderboardId)
	{
		List<long> board = scores.TryGetValue(leaderboardId, out List<long> kept) ? new List<long>(kept) : new List<long>();
		Debug.Log("Google Play: " + board.Count + " scores loaded from " + leaderboardId);
		return board;
	}
}

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
	SUCCESS,
	SIGN_IN_REQUIRED
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayConnection
{
	public static GPConnectionState state;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>
	/// Here every call connects and raises a successful result before returning, whereas a real
	/// Google Play sign-in answers later and can fail.
	/// </summary>
	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
		Debug.Log("Google Play: connected");
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult());
	}
}
