/*
 * Stores settings and progress in Unity PlayerPrefs through static load/save pairs, most of which
 * write to disk at once. The component survives scene loads and logs an install event on its first
 * run. IsFTUE first adds the session's play time, then reads the stored total.
 */
using System;
using UnityEngine;

public class Database : MonoBehaviour
{
	public static bool Buying = false;

	/// <summary>
	/// Held only in memory, unlike the other values, so it is lost when the process ends.
	/// </summary>
	private static bool showingLeaderboard;
	private static DateTime timeCounted;

	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// True only on the first call ever, because the check itself stores the marker key.
		if(Database.IsFirstInstalation())
		{
			AlleTro.Bridge.logEventGoogleAnalytics("Install" , "_" , "_" , null );
		}
	}

	public static bool LoadSound()
	{
		// A missing key defaults to 1, so sound starts on; any nonzero value counts as on.
		return PlayerPrefs.GetInt("music_on",1) != 0;
	}

	public static void SaveToDisk()
	{
		PlayerPrefs.Save();
	}

	public static void SaveHighscore( int stars)
	{
		PlayerPrefs.SetInt("HighScoreUser", stars);
		PlayerPrefs.Save();
	}

	public static int LoadHighscore()
	{
		return PlayerPrefs.GetInt("HighScoreUser",0);
	}

	public static void SaveLastScore( int stars)
	{
		PlayerPrefs.SetInt("ScoreUser", stars);
		PlayerPrefs.Save();
	}

	public static int LoadLastScore()
	{
		return PlayerPrefs.GetInt("ScoreUser", 0);
	}

	public static bool IsFirstInstalation()
	{
		if(!PlayerPrefs.HasKey("FirstInstalation"))
		{
			PlayerPrefs.SetString("FirstInstalation", "True");
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	public static void UpdateTimePlaying()
	{
		// Counts the whole seconds since the last count, or since the launch.
		if (timeCounted < AppEventHandler.InitDate)
		{
			// The default DateTime is earlier than launch, so the first count starts at
			// AppEventHandler.InitDate.
			timeCounted = AppEventHandler.InitDate;
		}
		int secondsPlayed = (int)(DateTime.Now - timeCounted).TotalSeconds;
		// Only whole seconds are added, so the fraction carries over: after 2.7 s, 2 are stored
		// and 0.7 s waits for the next count.
		timeCounted = timeCounted.AddSeconds(secondsPlayed);

		if(!PlayerPrefs.HasKey("time_playing"))
		{
			PlayerPrefs.SetInt("time_playing", secondsPlayed);
		}
		else
		{
			PlayerPrefs.SetInt("time_playing", PlayerPrefs.GetInt("time_playing") + secondsPlayed);
		}
		PlayerPrefs.Save();
	}

	public static bool IsFTUE()
	{
		UpdateTimePlaying();
		// Integer division floors to minutes: 599 s gives 9 and true, 600 s gives 10 and false.
		return PlayerPrefs.GetInt("time_playing") / 60 < 10; 
	}

	public static void SaveShowingLeaderboard(bool isShowingLeaderboard)
	{
		showingLeaderboard = isShowingLeaderboard;
	}

	public static bool LoadShowingLeaderboard()
	{
		return showingLeaderboard;
	}

	public static void SavePlayerConnectionAttemps(int playerConnectionAttemps)
	{
		PlayerPrefs.SetInt("PlayerConnectionAttemps", playerConnectionAttemps);
		PlayerPrefs.Save();
	} 

	public static int LoadPlayerConnectionAttemps()
	{
		return PlayerPrefs.GetInt("PlayerConnectionAttemps",0);
	}

	public static void SavePlayerConnected(bool isPlayerConnected)
	{
		PlayerPrefs.SetString("PlayerConnected", isPlayerConnected ? "True" : "False");
		PlayerPrefs.Save();
	}

	public static bool LoadPlayerConnected()
	{
		// Parses the "True"/"False" strings from SavePlayerConnected; an absent key means not
		// connected.
		return bool.Parse(PlayerPrefs.GetString("PlayerConnected", "False"));
	}

	public static void SavePlayerAchievements(int achievements)
	{
		PlayerPrefs.SetInt("PlayerAchievements", achievements);
		PlayerPrefs.Save();
	}

	public static int LoadPlayerAchievements()
	{
		return PlayerPrefs.GetInt("PlayerAchievements",0);
	}

}
