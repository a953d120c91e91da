using UnityEngine;

/// <summary>
/// The game's settings and the player's lives, which SaveLifeInfo keeps for the next start.
/// </summary>
public class Configure : MonoBehaviour
{
	public static Configure instance;
	public static string game_data = "game_data.json";

	public int maxLevel = 20;
	public int maxLife = 5;
	public int life;

	void Awake()
	{
		instance = this;
		life = PlayerPrefs.GetInt("life", maxLife);
	}

	public void SaveLifeInfo()
	{
		PlayerPrefs.SetInt("life", life);
		PlayerPrefs.Save();
	}
}
