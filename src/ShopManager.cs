using UnityEngine;

/// <summary>
/// The coin shop: starts a pack's purchase and adds the coins once the store has consumed it.
/// </summary>
public class ShopManager : MonoBehaviour
{
	public static ShopManager instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>The pack button: pack 1 to 5.</summary>
	public void BuyCoinPack(int pack)
	{
		Database.Buying = true;
		AlleTro.Bridge.Purchase(AppEventHandlerData.Instance.coinPacks[pack - 1].productIdAndroid);
	}

	public void CompleteCoinsPurchase(int coins, int pack)
	{
		GameData.instance.SavePlayerCoin(GameData.instance.playerCoin + coins, "Pack" + pack);
		if (GameObject.Find("MapScene"))
			GameObject.Find("MapScene").GetComponent<MapScene>().UpdateCoinAmountLabel();
	}
}
