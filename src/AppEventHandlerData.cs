/*
 * Stores game configuration in a ScriptableObject asset: account, billing key, bundle IDs and
 * versions, names, leaderboard, achievements and coin packs. Most settings have a field per
 * platform, but the read-only properties such as BundleId, GameName and LeaderboardId always
 * return the Android value. Code reaches the asset through the lazily loaded Instance.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "AppEventHandlerData", menuName = "Template/AppEventHandlerData", order = 1)]
public class AppEventHandlerData : ScriptableObject 
{
	[Header("Hay que configurar este campo antes de auto-configurar el juego.")]
	public string codeGame = "D030";

	/// <summary>
	/// Cuenta iOs y Android.
	/// </summary>
	public Account accountiOS = Account.Wellanor;
	public Account accountAndroid = Account.Wellanor;
	/// <summary>
	/// Returns accountAndroid; accountiOS is not read in this class.
	/// </summary>
	public Account account
	{
		get {
			return accountAndroid;
		}
	}

	/// <summary>
	/// Base64 Key for Android
	/// </summary>
	public string base64KeyAndroid = string.Empty;
	public string Base64KeyAndroid
	{
		get {
			return base64KeyAndroid;
		}
	}

    /// <summary>
    /// Product Data
    /// </summary>
    public ProductData[] coinPacks;
    

    /// <summary>
	/// Bundle Version
	/// </summary>
	public string bundleVersionFree = "1.0.0";
    public string bundleVersionFull = "1.0.0";
    public string bundleVersionAndroid = "1.0.0";

	public int bundleVersionCodeAndroid = 1;

    /// <summary>
    /// Bundle ID
    /// </summary>
    public string bundleIdFree = "com.Car.Speed.Racing.CSR";
    public string bundleIdFull = "com.Car.Speed.Racing.CSR";
    public string bundleIdAndroid = "com.Car.Speed.Racing.CSR";

	public string BundleVersion
	{
		get {
            return bundleVersionAndroid;
		}
	}

	public string BundleId
	{
		get {
            return bundleIdAndroid;
		}
	}

    /// <summary>
    /// Game Name
    /// </summary>
    public string gameNameFree = "Car Speed Racing";
    public string gameNameFull = "Car Speed Racing";
    public string gameNameAndroid = "Car Speed Racing";


	public string GameName
	{
		get {
            return gameNameAndroid;
		}
	}

    /// <summary>
    /// Company Name
    /// </summary>
    public string companyNameiOS = "AlleTro Apps S.L";
	public string companyNameAndroid = "Wellanor Games";

	public string CompanyName
	{
		get {
            return companyNameAndroid;
		}
	}

    /// <summary>
    /// GameCenter LeaderboardID
    /// </summary>
    public string leaderboardIdFree = "gc.topspeedrunnerfree.wellanorgames.com";
    public string leaderboardIdFull = "gc.topspeedrunnerfree.wellanorgames.com";
    public string leaderboardIdAndroid = "gc.topspeedrunnerfree.wellanorgames.com";

	public string LeaderboardId
	{
		get {
            return leaderboardIdAndroid;
		}
	}

    /// <summary>
    /// GameCenter Achievemnts
    /// </summary>
    public string[] Achievements = new string[] {
        "achievement_slow",
		"achievement_regular",
		"achievement_fast",
        "achievement_faster",
		"achievement_the_fastest"	
    };

	/// <summary>
	/// GameCenter Achievemnts Points
	/// </summary>
	public int[] AchievementPoints = new int[] {
		500,
		1500,
		3000,
		4500,
		6000
	};

	/// <summary>
	/// One purchasable coin pack. Its per-platform store IDs match purchase callbacks to a pack,
	/// and coinsAmount is what ShopManager is told to credit. AppEventHandler reads prices for the
	/// first five packs by index.
	/// </summary>
	[System.Serializable]
	public class ProductData
	{
		public string productIdIOS = null;
		public string productIdAndroid = null;
		public string analyticsName = null;
        public string gameDataId;
		public string analyticsAffiliation = null;
		public int coinsAmount;
	}

    /// <summary>
    /// Unity serializes enum fields by their integer value, so these explicit numbers are what the
    /// asset stores.
    /// </summary>
    public enum Account
	{
		None = 0,
		AlleTro = 1,
		Wellanor = 2,
		Dradarel = 3,
		JalviTra = 4
	}

	public enum PrizeType
	{
		Free = 0,
		Coins = 1,
		Euros = 2
	}

	/// <summary>
	/// Private constructor; instances come from the Resources asset or from
	/// ScriptableObject.CreateInstance in Instance.
	/// </summary>
	private AppEventHandlerData () {}

	private static AppEventHandlerData instance = null;
	/// <summary>
	/// Loads the AppEventHandlerData asset from Resources on first access and caches it; without
	/// the asset it falls back to a new instance holding the field defaults.
	/// </summary>
	public static AppEventHandlerData Instance
	{
		get {
			if(instance == null)
			{
				instance = Resources.Load("AppEventHandlerData") as AppEventHandlerData;
				if(instance == null)
				{
					instance = ScriptableObject.CreateInstance<AppEventHandlerData>();
				}
			}
			return instance;
		}
	}

}
