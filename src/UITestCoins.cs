using UnityEngine;

public class UITestCoins : MonoBehaviour
{
	/// <summary>
	/// Coins added per tap, editable in the inspector.
	/// </summary>
	public int testIncrement = 10000;

    void OnEnable()
	{
        gameObject.SetActive(false);
	}

	public void OnClick()
	{
		// audio
		AudioManager.instance.CoinAddAudio();

		// give player coins
        GameData.instance.SavePlayerCoin(GameData.instance.playerCoin + testIncrement, "QA_Test");

		// is in map? if so update the coin label
		if (GameObject.Find("MapScene"))
            GameObject.Find("MapScene").GetComponent<MapScene>().UpdateCoinAmountLabel();
	}
}
