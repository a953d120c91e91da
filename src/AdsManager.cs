/*
 * Runs the game's ads from one persistent object. On iOS or Android, startup starts the
 * interstitial network through the native bridge, prefetches interstitials and requests one
 * premium AdMob ad. A coroutine shows that ad once it loads, or shows a main-menu interstitial
 * instead if the load fails. At game end, score-menu interstitials are paced by lost and won race
 * counters kept in AppEventHandler. Display callbacks pause audio and freeze Time.timeScale while
 * an ad is up, and the static showingAd flag stops ShowPromotion from opening a second
 * interstitial over one already showing.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Highest level at which won races are paced by the win counter; past this level every win
    /// shows an ad.
    /// </summary>
    private const int limitLevel = 10;
    /// <summary>
    /// Set by the load and fail callbacks; the AdMobPremium coroutine polls this flag and
    /// adMobAdFailed to know when to stop waiting and which ad to show.
    /// </summary>
    private bool adMobAdLoaded=false;
    private bool adMobAdFailed=false;
    private static AdsManager instance;
    private AlleTro.AdMobAds admobAds = null;


    /// <summary>
    /// True until the first ad of the run closes, hides or fails; HandleOnAdLoaded records a load
    /// only while it is still true.
    /// </summary>
    private bool firstAd = true;
    /// <summary>
    /// Static so the static ShowPromotion can read it; set while an ad is on screen and cleared by
    /// the close, hide and fail callbacks.
    /// </summary>
    private static bool showingAd = false;

    /// <summary>
    /// Keeps the first instance across scene loads; later copies destroy themselves and return
    /// before subscribing, so EndGame gets one handler from this class.
    /// </summary>
    private void Awake()
    {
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

        EventManager.EndGame += endGameHandler;
    }

    // Use this for initialization
    void Start()
    {
        // All ad setup is skipped off iOS and Android, so elsewhere no callbacks are wired and
        // admobAds stays null.
        if (AppEventHandler.IsiOSorAndroid)
        {
            AlleTro.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_NO_OPTIONS");

            // Listener names are registered on the native side before the C# delegates are
            // attached, so interstitial and incentivized state changes reach the two listener
            // methods below.
            AlleTro.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
            AlleTro.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");

            AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
            AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
            AlleTro.Bridge.VideoAdDisplayListenerDelegate += InterstitialAdDisplayListener;//We consider it the same to intersitials for coutn purposes
            // Fetches both placements this class shows; the hide callback fetches them again after
            // each display.
            AlleTro.Bridge.fetchHZInterstitialAd("main-menu");
            AlleTro.Bridge.fetchHZInterstitialAd("score-menu");

            // The ad unit comes from AdsManagerData by platform: the iPhone player gets the iOS
            // unit, any other platform reaching this line gets the Android unit.
            admobAds = AlleTro.AdMobAds.Create(Application.platform == RuntimePlatform.IPhonePlayer ? AdsManagerData.Instance.iOS_admobPremiumAdUnit : AdsManagerData.Instance.android_admobPremiumAdUnit);
            admobAds.OnAdClosed += HandleOnAdClosed;
            admobAds.OnAdFailedToLoad += HandleOnAdFailedLoaded;
            admobAds.OnAdOpening += HandleOnAdOpened;
            admobAds.OnAdLoaded += HandleOnAdLoaded;

            // The coroutine only reads the flags that the load and fail callbacks set, so it can
            // start before the request is sent.
            StartCoroutine(AdMobPremium());

            admobAds.requestAdmobAd();
        }
    }

    void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        if (AppEventHandler.IsiOSorAndroid && firstAd)
        {
            adMobAdLoaded = true;
        }
    }

    /// <summary>
    /// Waits in one-second steps until the premium ad has loaded or failed, then one more second.
    /// If it loaded, showingAd is set first so ShowPromotion holds back, and the ad is shown;
    /// otherwise the main-menu interstitial is shown instead.
    /// </summary>
    private IEnumerator AdMobPremium()
    {
        while (!adMobAdFailed && !adMobAdLoaded)
        {
            Debug.Log(">> Waiting one more second");
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(1f);

        if (adMobAdLoaded)
        {
            showingAd = true;
            showAdMobPremium();
        }
        else
        {
            ShowPromotion("main-menu");
        }
    }

    /// <summary>
    /// A failed load destroys the ad and detaches all four handlers, so the premium ad is tried
    /// once per run; the coroutine then sees adMobAdFailed and falls back.
    /// </summary>
    void HandleOnAdFailedLoaded(object sender, AdFailedToLoadEventArgs args)
    {
        adMobAdFailed = true;
        admobAds.destroyAdMobAd();
        admobAds.OnAdClosed -= HandleOnAdClosed;
        admobAds.OnAdFailedToLoad -= HandleOnAdFailedLoaded;
        admobAds.OnAdLoaded -= HandleOnAdLoaded;
        admobAds.OnAdOpening -= HandleOnAdOpened;
    }

    /// <summary>
    /// Audio is paused only when sound is enabled in Database; the unpause in HandleOnAdClosed is
    /// gated the same way, so the two stay paired.
    /// </summary>
    void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        if (Database.LoadSound())
        {
            EventManager.OnPauseAudioListener();
        }
    }

    /// <summary>
    /// Closing the premium ad ends the first-ad phase and clears showingAd. As on a failed load, it
    /// destroys the ad and detaches every handler.
    /// </summary>
    void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        firstAd = false;
        showingAd = false;
        admobAds.destroyAdMobAd();
        admobAds.OnAdClosed -= HandleOnAdClosed;
        admobAds.OnAdFailedToLoad -= HandleOnAdFailedLoaded;
        admobAds.OnAdLoaded -= HandleOnAdLoaded;
        admobAds.OnAdOpening -= HandleOnAdOpened;

        if (Database.LoadSound())
        {
            EventManager.OnUnpauseAudioListener();
        }
    }

    /// <summary>
    /// Decides whether to show a score-menu interstitial after each game. Losses use a counter that
    /// starts at 1 and is checked against LostRacesBetweenAds: with the default 2, the first loss
    /// raises it to 2, and the second shows an ad and resets it to 1, so every second loss shows
    /// one. Wins follow the same rule with the won counter up to limitLevel. Above that level every
    /// win shows an ad and the won counter is left unchanged.
    /// </summary>
    private void endGameHandler(object sender, GameResultEventArgs e)
    {
        if (!e.IsVictory)
        {
            Debug.Log("NOT VICTORY! RACES: " + AppEventHandler.GetLostAddRaces());
            if (AppEventHandler.GetLostAddRaces() >= AppEventHandler.LostRacesBetweenAds)
            {
                ShowPromotion("score-menu");
                // The event is logged even when ShowPromotion skips because an ad is already
                // showing; the label gets an _ftue suffix while Database.IsFTUE() is true.
                AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Static", "score-menu" + (Database.IsFTUE() ? "_ftue" : string.Empty), null);
                AppEventHandler.ResetLostAddRaces();
            }
            else
            {
                AppEventHandler.UpdateLostAddRaces();
            }
        }
        else
        {
            if (LevelLoader.instance.level <= limitLevel)
            {
                if (AppEventHandler.GetWonAddRaces() >= AppEventHandler.WonRacesBetweenAds)
                {
                    ShowPromotion("score-menu");
                    AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Static", "score-menu" + (Database.IsFTUE() ? "_ftue" : string.Empty), null);
                    AppEventHandler.ResetWonAddRaces();
                }
                else
                {
                    AppEventHandler.UpdateWonAddRaces();
                }
            }
            else
            {
                ShowPromotion("score-menu");
                AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Static", "score-menu" + (Database.IsFTUE() ? "_ftue" : string.Empty), null);
            }
        }
    }

    /// <summary>
    /// Logs the premium ad under the main-menu label, then displays the already loaded AdMob ad.
    /// </summary>
    void showAdMobPremium()
    {
        AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Static", "main-menu" + (Database.IsFTUE() ? "_ftue" : string.Empty), null);
        admobAds.showAdmobAd();
        Reports.BreadCrumbsReport.Log("ADS - Show Admob Premium Ad");
    }

	private void OnApplicationDidBecomeActive()
	{
	}
	/// <summary>
	/// Shows the interstitial for the given placement tag, but only on iOS or Android and only when
	/// no other ad is marked as showing.
	/// </summary>
	public static void ShowPromotion(string tag, bool showBeforeTutorial = false)
    {
        if (AppEventHandler.IsiOSorAndroid && !showingAd)
        {
            AlleTro.Bridge.showHZInterstitialAd(tag);
        }
    }

    /// <summary>
    /// Shows a rewarded video if the placement has one ready. Otherwise it starts a fetch and tells
    /// the player none is available, so the player has to try again later.
    /// </summary>
    public static void ShowIncentiviced(string id)
    {
        if (AlleTro.Bridge.isAvailableHZIncentivizedAd(id))
        {
            AlleTro.Bridge.showHZIncentivizedAd(id);
            Reports.BreadCrumbsReport.Log("ADS - Show Incentivized Ad");
        }
        else
        {
            AlleTro.Bridge.fetchHZIncentivizedAd(id);
            AlleTro.Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");
        }
    }

    private void badgeCountRequestSucceededEvent(int badgeCount)
    {

    }

    private void badgeCountRequestFailedEvent(string error)
    {

    }

    /// <summary>
    /// Handles interstitial and video display states by their string name. show pauses audio, sets
    /// showingAd and freezes the game with Time.timeScale 0. hide and failed both clear firstAd and
    /// showingAd, unpause audio and restore time scale 1, but only hide refetches placements. The
    /// audio states only toggle audio, and unknown states are ignored.
    /// </summary>
    void InterstitialAdDisplayListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Static", tag + (Database.IsFTUE() ? "_ftue" : string.Empty), null);
            
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
            showingAd = true;
            Time.timeScale = 0f;
        }
        else if (state.Equals("hide"))
        {
            if (firstAd)
            {
                firstAd = false;
            }
            showingAd = false;
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            // Each hide requests fresh ads for three placements, including lose-menu, which Start
            // does not fetch.
            AlleTro.Bridge.fetchHZInterstitialAd("main-menu");
            AlleTro.Bridge.fetchHZInterstitialAd("score-menu");
            AlleTro.Bridge.fetchHZInterstitialAd("lose-menu");
            Time.timeScale = 1f;
            Reports.BreadCrumbsReport.Log("ADS - Interstitial ad hided");
        }
        else if (state.Equals("failed"))
        {
            if (firstAd)
            {
                firstAd = false;
            }
            showingAd = false;
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            Time.timeScale = 1f;
            Reports.BreadCrumbsReport.Log("ADS - Interstitial ad failed");
        }
        else if (state.Equals("audio_starting"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
        }
        else if (state.Equals("audio_finished"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
        }
    }

    /// <summary>
    /// Handles rewarded video states. show and hide freeze and restore the game like interstitials,
    /// and hide also refetches the freecoins placement. failed restores time scale and tells the
    /// player no video is available. Only incentivized_result_complete grants coins, through
    /// EventManager.OnWatchVideoCoins; the incomplete result restores time and audio with no
    /// reward.
    /// </summary>
    void IncentivizedAdDisplayListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
            Debug.Log("SHOWING INCENTIVIZED AD!!!!!!");
            showingAd = true;
            Time.timeScale = 0f;            
        }
        else if (state.Equals("hide"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            Debug.Log("HIDING INCENTIVIZED AD!!!!!!");            
            AlleTro.Bridge.fetchHZIncentivizedAd("freecoins");
            showingAd = false;
            Time.timeScale = 1f;
            Reports.BreadCrumbsReport.Log("ADS - Incentivized ad hided");
        }
        else if (state.Equals("failed"))
        {
            showingAd = false;
            Time.timeScale = 1f;
            Debug.Log("INCENTIVIZED AD FAILED!!!!!!");
            AlleTro.Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            Reports.BreadCrumbsReport.Log("ADS - Incentivized ad failed");
        }
        else if (state.Equals("audio_starting"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnPauseAudioListener();
            }
        }
        else if (state.Equals("audio_finished"))
        {
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
        }
        else if (state.Equals("incentivized_result_complete"))
        {
            // The user has watched the entire video and should be given their reward.             
            AlleTro.Bridge.logEventGoogleAnalytics("Ads", "Show Rewarded", tag + (Database.IsFTUE() ? "_ftue" : string.Empty), null);
            Time.timeScale = 1f;
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            EventManager.OnWatchVideoCoins();
            Reports.BreadCrumbsReport.Log("ADS - Incentivized ad conpleted");
        }
        else if (state.Equals("incentivized_result_incomplete"))
        {
            // The user did not view the entire video and should not be rewarded.
            Time.timeScale = 1f;
            if (Database.LoadSound())
            {
                EventManager.OnUnpauseAudioListener();
            }
            Reports.BreadCrumbsReport.Log("ADS - Incentivized ad incomplete");
        }
    }
}
