/*
 * Acts as the persistent app-level controller. It records the start time, detects iOS or Android,
 * starts leaderboard sign-in and in-app billing through the native Bridge, and saves data on pause
 * and quit. Billing runs as a chain of callbacks that each detach themselves: store load, billing
 * connected, product details retrieved, then localized prices read. A purchase goes from
 * transaction complete to a consume request, and coins are credited through ShopManager only after
 * a successful consume. It also owns the lost and won race counters that AdsManager uses to pace
 * ads, and it merges each game-end score into the stored high score.
 */
using UnityEngine;
using AlleTro;
using System;

public class AppEventHandler : MonoBehaviour 
{
	private static AppEventHandler instance;
	/// <summary>
	/// Set in Awake from Application.platform; AdsManager reads it to skip every ad call on other
	/// platforms.
	/// </summary>
	private static bool isiOSorAndroid;
	public static bool IsiOSorAndroid {
		get {
			return isiOSorAndroid;
		}
	}

    private static bool enterBackground;
    public static bool EnterBackground
	{
        get { return enterBackground; }
    }

    /// <summary>
    /// Set by ResetMode; makes OnApplicationQuit delete saved data instead of saving it.
    /// </summary>
    private static bool resetMode;
    private static DateTime initDate;
    public static DateTime InitDate { get { return initDate; } }

    private bool checkPurchases;

	/// <summary>
	/// Cap on sign-in requests for a player who has never connected; see initGameCenter.
	/// </summary>
	private int maxConnectionAttemps = 3;

	/// <summary>
	/// Filled by InitPurchasesPrices once the store is loaded and connected; empty until then.
	/// </summary>
	private static string pack1LocalizedPrice = string.Empty;
	private static string pack2LocalizedPrice = string.Empty;
	private static string pack3LocalizedPrice = string.Empty;
	private static string pack4LocalizedPrice = string.Empty;
	private static string pack5LocalizedPrice = string.Empty;

	public static string Pack1LocalizedPrice { get { return pack1LocalizedPrice; } }
	public static string Pack2LocalizedPrice { get { return pack2LocalizedPrice; } }
	public static string Pack3LocalizedPrice { get { return pack3LocalizedPrice; } }
	public static string Pack4LocalizedPrice { get { return pack4LocalizedPrice; } }
	public static string Pack5LocalizedPrice { get { return pack5LocalizedPrice; } }

    /// <summary>
    /// Static guard so InitBilling registers products and listeners only once per run.
    /// </summary>
    private static bool listenersAddedBilling = false;

    /// <summary>
    /// AdsManager shows an ad on a loss when lostAddRaces has reached this value, then resets the
    /// counter to 1.
    /// </summary>
    public static int LostRacesBetweenAds = 2;
    private static int lostAddRaces = 1;

    /// <summary>
    /// Same rule as for losses, applied by AdsManager only up to its level limit.
    /// </summary>
    public static int WonRacesBetweenAds = 2;
    private static int wonAddRaces = 1;

    /// <summary>
    /// The first instance persists across scenes; duplicates are destroyed and return before any
    /// setup, so the Bridge and EventManager listeners are attached once.
    /// </summary>
    private void Awake()
	{
		Debug.Log("Awake");
		if (instance == null)
		{
			instance = this;

			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}

        StartInitDate();

        isiOSorAndroid = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;

		InitIOS ();
		InitAndroid ();

        // Configure GameCenter
        EventManager.InitGameCenter += initGameCenterHandler;
        EventManager.EndGame += endGameHandler;

        // Biling
        InitBilling();

		DontDestroyOnLoad (this.gameObject);

    }

    private void Start()
    {
        ShowDailyRewardPopUp();
    }

	/// <summary>
	/// Escape, which the Android back button also sends, opens a quit confirmation;
	/// OnQuitDialogComplete quits only on Yes.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyUp (KeyCode.Escape))
		{
			AlleTro.Dialog dialog = AlleTro.Dialog.Create ("Quit", "Are you sure you want to quit app?", "Yes", "No");
			dialog.OnComplete += OnQuitDialogComplete;
		}
    }

    public static void ResetMode()
    {
        resetMode = true;
    }

    public static void UpdateLostAddRaces()
    {
        lostAddRaces++;
    }

    /// <summary>
    /// Resets to 1, the starting value, so the count toward the next ad starts over.
    /// </summary>
    public static void ResetLostAddRaces()
    {
        lostAddRaces = 1;
    }

    public static int GetLostAddRaces()
    {
        return lostAddRaces;
    }

    public static void UpdateWonAddRaces()
    {
        wonAddRaces++;
    }

    public static void ResetWonAddRaces()
    {
        wonAddRaces = 1;
    }

    public static int GetWonAddRaces()
    {
        return wonAddRaces;
    }

    private void StartInitDate()
    {
        initDate = System.DateTime.Now;
    }

    /// <summary>
    /// Refreshes reward state and, if a reward is available, opens the daily rewards popup through
    /// the MapScene object; because this runs in Start, that object must exist in the first scene.
    /// </summary>
    void ShowDailyRewardPopUp()
    {
        DailyRewards.instance.CheckRewards();
        if(DailyRewards.instance.availableReward > 0)
        {
            GameObject.Find("MapScene").GetComponent<MapScene>().DailyRewardsButtonClick();
        }
    }

    /***************************
	 * SYSTEM INIT
	 * *************************/
    
	//iOS
	private void InitIOS()
	{
	}

	//Android
	private void InitAndroid()
	{
		// Full screen
		Bridge.EnableImmersiveMode();

        // Player connected
        Bridge.addEventListener("PLAYER_DISCONNECTED");
        // A disconnect clears the saved connected flag, which initGameCenter and score reporting
        // check.
        Bridge.OnPlayerDisconnected += OnPlayerDisconnected;

        // GameCenter Auth
        Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
        Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
        Bridge.OnGameCenterAuth += OnGameCenterAuth;
        Bridge.OnScoreLoaded += OnScoreLoaded;

        initGameCenter();
	}

    /// <summary>
    /// Reads the saved flag rather than asking Bridge, so it reflects the last sign-in or
    /// disconnect event.
    /// </summary>
    public static bool IsPlayerGameCenterAuthenticated()
    {
        return Database.LoadPlayerConnected();
    }




    /// BILLING ANDROID

    private void InitBilling()
    {
        if(listenersAddedBilling)
        {
            return;
        }

        foreach (AppEventHandlerData.ProductData productData in AppEventHandlerData.Instance.coinPacks)
        {
            Bridge.addProduct(productData.productIdAndroid);
        }

        // Purchase Product Native
        Bridge.addEventListener("ON_PRODUCT_PURCHASED");
        Bridge.addEventListener("ON_PRODUCT_CONSUMED");
        Bridge.OnProductConsumed += OnProductConsumed;

        // Billing
        Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
        Bridge.OnBillingConnected += OnBillingConnected;

        // Transaction Complete
        Bridge.OnTransactionComplete += OnTransactionComplete;

        // Auto setup and config
        Bridge.SubscribeInAppPurchases();

        // Load Store
        Bridge.loadStore();
        listenersAddedBilling = true;
    }

    /// <summary>
    /// Reads localized prices for the first five coin packs by index, so coinPacks needs at least
    /// five entries. If the store is not both loaded and connected, it only starts another store
    /// load.
    /// </summary>
    public static void InitPurchasesPrices()
    {
        if (Bridge.IsStoreLoaded && Bridge.IsConnected)
        {
            pack1LocalizedPrice = Bridge.getProductLocalizedPrice(AppEventHandlerData.Instance.coinPacks[0].productIdAndroid);
            pack2LocalizedPrice = Bridge.getProductLocalizedPrice(AppEventHandlerData.Instance.coinPacks[1].productIdAndroid);
            pack3LocalizedPrice = Bridge.getProductLocalizedPrice(AppEventHandlerData.Instance.coinPacks[2].productIdAndroid);
            pack4LocalizedPrice = Bridge.getProductLocalizedPrice(AppEventHandlerData.Instance.coinPacks[3].productIdAndroid);
            pack5LocalizedPrice = Bridge.getProductLocalizedPrice(AppEventHandlerData.Instance.coinPacks[4].productIdAndroid);

            Debug.Log(String.Format("Precio 1: {0}, Precio 2: {1}, Precio 3: {2}, Precio 4: {3}, Precio 5: {4}", pack1LocalizedPrice, pack2LocalizedPrice, pack3LocalizedPrice, pack4LocalizedPrice, pack5LocalizedPrice));
        }
        else
        {
            Bridge.loadStore();
        }
    }

    #region EVENTS

    private void initGameCenterHandler(object sender, EventArgs e)
    {
        initGameCenter();
    }

    /// <summary>
    /// If Bridge already reports a connected player, the success path runs at once. Sign-in is then
    /// requested if the player has connected before or fewer than maxConnectionAttemps tries were
    /// made, and each try is counted and saved first. With the cap of 3, a player who never
    /// connects is asked on three calls only: counts 0, 1 and 2 pass, and 3 does not.
    /// </summary>
    private void initGameCenter()
    {
        if (Bridge.IsPlayerConnected)
        {
            OnGameCenterAuth(true);
        }
		int attemps = Database.LoadPlayerConnectionAttemps();
		if (Database.LoadPlayerConnected () || attemps < maxConnectionAttemps) {
			attemps++;
			Database.SavePlayerConnectionAttemps (attemps);
			Database.SaveToDisk ();

			Bridge.initGameCenterManager ();
		}
    }

    /// <summary>
    /// Saves on both pause and resume; the paused flag is not checked.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        Database.SaveToDisk();
    }

    private void OnApplicationDidEnterBackground()
	{
    }

    private void OnApplicationWillResignActive()
    {
    }

    /// <summary>
    /// Adds the board's star count to the stored last score and saves the sum back, so the value
    /// grows across games; for example, 40 stars on top of 200 stores 240. A new high score is
    /// saved, and it is reported to the leaderboard only for an authenticated player.
    /// </summary>
    private void endGameHandler(object sender, GameResultEventArgs e)
    {
        int score = GameObject.Find("Board").GetComponent<Board>().star + Database.LoadLastScore();

		Database.SaveLastScore (score);

        GameData.instance.UpdateAchievements(score);

        // Save Score
        if(score > Database.LoadHighscore())
		{
			Database.SaveHighscore (score);

            if (IsPlayerGameCenterAuthenticated())
            {
                Bridge.reportScore(score, AppEventHandlerData.Instance.LeaderboardId);
            }
		}

		Database.SaveToDisk ();
    }

    /// <summary>
    /// A normal quit saves life info and play time. After ResetMode it instead deletes the game
    /// data file under persistentDataPath and all PlayerPrefs, and saves nothing.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (!resetMode)
        {
            if (Configure.instance != null)
            {
                Configure.instance.SaveLifeInfo();
            }

            Database.UpdateTimePlaying();
            Database.SaveToDisk();
        }
        else
        {
            Debug.Log("FILE DELETION");
            Debug.Log(Application.persistentDataPath + "/" + Configure.game_data);
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + Configure.game_data))
            {
                System.IO.File.Delete(Application.persistentDataPath + "/" + Configure.game_data);
            }
            PlayerPrefs.DeleteAll();
        }
    }

    private void OnQuitDialogComplete(bool result)
	{
        if (result)
        {
            Application.Quit();
        }
	}

    private void OnPlayerDisconnected()
    {
        Database.SavePlayerConnected(false);
        Database.SaveToDisk();
    }

    /// <summary>
    /// On success, marks the player connected, opens the leaderboard if one was requested before
    /// sign-in, and loads the remote score for OnScoreLoaded to reconcile.
    /// </summary>
    private void OnGameCenterAuth(bool resultIsSucceeded)
    {
        if (resultIsSucceeded)
        {
            Database.SavePlayerConnected(true);

            // Show onPressLeaderboard
            if (Database.LoadShowingLeaderboard())
            {
                Database.SaveShowingLeaderboard(false);
                Bridge.showLeaderboard(AppEventHandlerData.Instance.LeaderboardId);
            }

            // We trying to get current user score
            Bridge.loadCurrentPlayerScore(AppEventHandlerData.Instance.LeaderboardId);
        }
    }

    /// <summary>
    /// Reconciles local and remote high scores: a higher remote score is saved locally and the UI
    /// is refreshed, and a higher positive local score is reported. Then each achievement whose
    /// threshold the high score meets is unlocked; with the default points, a high score of 3200
    /// unlocks the first three.
    /// </summary>
    private void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
    {
        if (resultIsSucceeded)
        {
            if(loadedScore > Database.LoadHighscore())
            {
                // Save local Score
                Database.SaveHighscore(loadedScore);
                Database.SaveToDisk();
                EventManager.OnUpdateUIHighscore();
            }

            if (Database.LoadHighscore() > 0 && Database.LoadHighscore() > loadedScore)
            {
                // Send Score - save global Score
                Bridge.reportScore(Database.LoadHighscore(), AppEventHandlerData.Instance.LeaderboardId);
            }


            // Achievements and AchievementPoints are read by the same index, so Achievements must
            // be at least as long as AchievementPoints.
            for (int i = 0; i < AppEventHandlerData.Instance.AchievementPoints.Length; i++)
            {
                if(Database.LoadHighscore() >= AppEventHandlerData.Instance.AchievementPoints[i])
                {
                    Bridge.UnlockAchievement(AppEventHandlerData.Instance.Achievements[i]);
                }
            }
        }
    }
	/// <summary>
	/// Both outcomes clear Database.Buying; on success the product goes on to be consumed.
	/// </summary>
	private void OnTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
	{
        if (isSuccess)
        {
            OnProcessingPurchasedProduct(productIdentifier);
            Database.Buying = false;
            Reports.BreadCrumbsReport.Log(string.Format("CORE - Product {0} buyed", productIdentifier));
        }
        else
        {
            Debug.Log("ERROR: " + error);
            Database.Buying = false;
            Reports.BreadCrumbsReport.Log(string.Format("CORE - Product {0} purchase failed.", productIdentifier));
        }
	}
    
    /// <summary>
    /// Consumes only products matching a coin pack's Android ID; coins are granted later, when the
    /// consume callback succeeds.
    /// </summary>
    private void OnProcessingPurchasedProduct(string packId)
    {
        foreach (AppEventHandlerData.ProductData productData in AppEventHandlerData.Instance.coinPacks)
        {
            if (productData.productIdAndroid == packId)
            {
                Bridge.Consume(packId);
            }
        }

    }

    public void OnProductConsumed(bool isSuccess, string productIdentifier, string error)
    {
		if (isSuccess)
		{
			OnProcessingConsumeProduct(productIdentifier);
		}
		else
		{
			Debug.Log("ERROR: " + error);
            Database.Buying = false;
        }
    }

    /// <summary>
    /// Passes the pack's coin amount and its 1-based position in coinPacks to ShopManager, stopping
    /// at the first matching Android ID.
    /// </summary>
    private static void OnProcessingConsumeProduct(string packId)
    {
        for (int i = 0; i < AppEventHandlerData.Instance.coinPacks.Length; i++)
        {
            AppEventHandlerData.ProductData pack = AppEventHandlerData.Instance.coinPacks[i];
            if (packId == pack.productIdAndroid)
            {
                ShopManager.instance.CompleteCoinsPurchase(pack.coinsAmount, i+1);
                break;
            }
        }
    }

    /// <summary>
    /// Unsubscribes first so the setup result is handled once; on success it requests product
    /// details, which continue in OnRetriveProductsFinised.
    /// </summary>
    private void OnBillingConnected(bool isSuccess)
    {
        Bridge.OnBillingConnected -= OnBillingConnected;
        if (isSuccess)
        {
            Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
            Bridge.OnRetrieveProductFinished += OnRetriveProductsFinised;
            Bridge.RetrieveProducDetails();
        }
    }

    /// <summary>
    /// Also detaches itself; on success it sets checkPurchases and reads the localized prices.
    /// </summary>
    void OnRetriveProductsFinised(bool isSuccess)
    {
        Bridge.OnRetrieveProductFinished -= OnRetriveProductsFinised;
        if (isSuccess)
        {
            checkPurchases = true;
            InitPurchasesPrices();
        }
        else
        {
            Debug.Log("Retrieve NON successful...");
        }
    }

    /// <summary>
    /// On success, detaches itself and reads the localized prices.
    /// </summary>
    private void OnStoreKitInitComplete(bool resultIsSucceeded)
    {
        if (resultIsSucceeded)
        {
            if (resultIsSucceeded)
            {
                Bridge.OnStoreKitInitComplete -= OnStoreKitInitComplete;
                InitPurchasesPrices();
            }
        }
    }

    private void OnRestoreComplete(bool resultIsSucceeded)
    {
        if (resultIsSucceeded)
        {
            Bridge.showMessage("Restore Succeeded", "Your purchases has been restored successfully.");
        }
        else {
            Bridge.showMessage("Restore Failed", "An error occurred while restoring your purchases. Please try again later.");
        }
    }

    /// <summary>
    /// Matches by iOS product ID and credits that pack's coins with its 1-based index; a match
    /// returns before the save at the end, which runs only when no pack matches.
    /// </summary>
    private void UnlockProducts(string productIdentifier, bool isRestore)
    {
        for (int i = 0; i < AppEventHandlerData.Instance.coinPacks.Length; i++)
        {
            if (productIdentifier == AppEventHandlerData.Instance.coinPacks[i].productIdIOS)
            {
                ShopManager.instance.CompleteCoinsPurchase(AppEventHandlerData.Instance.coinPacks[i].coinsAmount, i+1);
                return;
            }
        }
        Database.SaveToDisk();
    }

    #endregion
}
