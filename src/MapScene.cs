/*
 * Handles the map's buttons and keeps its coin and highscore labels as strings. The daily-reward
 * and video paths add coins through GameData and then refresh the coin label, while highscore
 * changes arrive through EventManager. Awake subscribes both handlers, so they react only to
 * events raised after the scene's Awake pass.
 */
using System;
using UnityEngine;

/// <summary>
/// The map: its coin and highscore labels, the daily reward and the leaderboard buttons.
/// </summary>
public class MapScene : MonoBehaviour
{
	public int videoCoins = 50;
	public string coinAmountLabel;
	public string highscoreLabel;

	void Awake()
	{
		EventManager.WatchVideoCoins += OnWatchVideoCoins;
		EventManager.UpdateUIHighscore += OnUpdateUIHighscore;
	}

	public void DailyRewardsButtonClick()
	{
		// Adds whatever availableReward holds, which is 0 once claimed: 250 coins with 100 waiting
		// gives 350. The stored day then marks today as claimed for CheckRewards.
		GameData.instance.SavePlayerCoin(GameData.instance.playerCoin + DailyRewards.instance.availableReward, "DailyReward");
		DailyRewards.instance.availableReward = 0;
		PlayerPrefs.SetString(DailyRewards.rewardDayKey, DailyRewards.Today);
		PlayerPrefs.Save();
		UpdateCoinAmountLabel();
	}

	public void LeaderboardButtonClick()
	{
		if (AppEventHandler.IsPlayerGameCenterAuthenticated())
		{
			AlleTro.Bridge.showLeaderboard(AppEventHandlerData.Instance.LeaderboardId);
		}
		else
		{
			Database.SaveShowingLeaderboard(true);
			EventManager.OnInitGameCenter();
		}
	}

	public void UpdateCoinAmountLabel()
	{
		coinAmountLabel = GameData.instance.playerCoin.ToString();
		Debug.Log("Map coins: " + coinAmountLabel);
	}

	private void OnWatchVideoCoins(object sender, EventArgs e)
	{
		GameData.instance.SavePlayerCoin(GameData.instance.playerCoin + videoCoins, "Video");
		UpdateCoinAmountLabel();
	}

	private void OnUpdateUIHighscore(object sender, EventArgs e)
	{
		highscoreLabel = Database.LoadHighscore().ToString();
		Debug.Log("Map highscore: " + highscoreLabel);
	}
}
