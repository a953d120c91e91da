using System;
using UnityEngine;

/// <summary>
/// A reward waits when none was claimed today.
/// </summary>
public class DailyRewards : MonoBehaviour
{
	public static DailyRewards instance;
	public const string rewardDayKey = "DailyRewardDay";

	/// <summary>Today as the reward day is stored.</summary>
	public static string Today { get { return DateTime.Today.ToString("yyyy-MM-dd"); } }

	public int rewardCoins = 100;
	public int availableReward;

	void Awake()
	{
		instance = this;
	}

	public void CheckRewards()
	{
		availableReward = PlayerPrefs.GetString(rewardDayKey) == Today ? 0 : rewardCoins;
	}
}
