using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The player's progress: coins, the opened level and each level's statistics, kept in the file
/// Application.persistentDataPath + "/" + Configure.game_data and written on every change.
/// </summary>
public class GameData : MonoBehaviour
{
	public static GameData instance;

	public int playerCoin;

	private Dictionary<string, int> values = new Dictionary<string, int>();

	private static string FilePath { get { return Application.persistentDataPath + "/" + Configure.game_data; } }

	void Awake()
	{
		instance = this;
		if (File.Exists(FilePath))
		{
			values = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath));
		}
		playerCoin = values.GetValueOrDefault("coins");
	}

	public void SavePlayerCoin(int coins, string reason)
	{
		Debug.Log(string.Format("Coins {0} -> {1} ({2})", playerCoin, coins, reason));
		playerCoin = coins;
		Save("coins", coins);
	}

	public int GetOpendedLevel()
	{
		return values.GetValueOrDefault("opened_level", 1);
	}

	public void SaveOpendedLevel(int level)
	{
		Save("opened_level", level);
	}

	public void SaveLevelStatistics(int level, int score, int stars)
	{
		values["level_" + level + "_score"] = score;
		Save("level_" + level + "_stars", stars);
	}

	/// <summary>Stores how many of the achievement points the score reaches.</summary>
	public void UpdateAchievements(int score)
	{
		Database.SavePlayerAchievements(AppEventHandlerData.Instance.AchievementPoints.Count(points => score >= points));
	}

	private void Save(string key, int value)
	{
		values[key] = value;
		File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
	}
}
