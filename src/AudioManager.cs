using UnityEngine;

/// <summary>
/// The game's sounds; no audio device here, so a sound is written to the log.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	void Awake()
	{
		instance = this;
	}

	public void CoinAddAudio()
	{
		Debug.Log("Sound: coin added");
	}
}
