// Stand-in for the phone's native bridge (AlleTro.Bridge, AlleTro.AdMobAds, AlleTro.Dialog): the store,
// game-center, the Heyzap and AdMob ad networks, analytics and the native dialogs are not here.
// Plain and local: it answers each call from what it was given, as shared/PROJECT.md describes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
	public static class Bridge
	{
		/// <summary>The store answers unpaid; only a test may set this.</summary>
		private static bool paid;

		private static List<string> products = new List<string>();
		private static Dictionary<string, int> bestScores = new Dictionary<string, int>();
		private static HashSet<string> interstitialsLoaded = new HashSet<string>();
		private static HashSet<string> incentivizedLoaded = new HashSet<string>();

		public static event Action OnPlayerDisconnected;
		public static event Action<bool> OnGameCenterAuth;
		public static event Action<bool, int> OnScoreLoaded;
		public static event Action<bool, string, string> OnProductConsumed;
		public static event Action<bool> OnBillingConnected;
		public static event Action<string, string, string, bool> OnTransactionComplete;
		public static event Action<bool> OnRetrieveProductFinished;
		public static event Action<bool> OnStoreKitInitComplete;
		public static event Action<string, string> InterstitialAdDisplayListenerDelegate;
		public static event Action<string, string> IncentivizedAdDisplayListenerDelegate;
		public static event Action<string, string> VideoAdDisplayListenerDelegate;

		public static bool IsPlayerConnected { get; private set; }
		public static bool IsStoreLoaded { get; private set; }
		public static bool IsConnected { get; private set; }

		private static void Print(string call)
		{
			Console.WriteLine("Bridge: " + call);
		}

		public static void EnableImmersiveMode() { Print("immersive mode"); }
		public static void addEventListener(string eventName) { }
		public static void showMessage(string title, string message) { Print(title + ": " + message); }
		public static void logEventGoogleAnalytics(string category, string action, string label, string value) { Print("analytics " + category + " / " + action + " / " + label); }

		// Game-center: one local player.
		public static void initGameCenterManager()
		{
			IsPlayerConnected = true;
			Print("player signed in");
			OnGameCenterAuth?.Invoke(true);
		}

		public static void reportScore(int score, string leaderboardId)
		{
			bestScores[leaderboardId] = Math.Max(score, bestScores.GetValueOrDefault(leaderboardId));
			Print("score " + score + " reported to " + leaderboardId);
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			OnScoreLoaded?.Invoke(true, bestScores.GetValueOrDefault(leaderboardId));
		}

		public static void showLeaderboard(string leaderboardId)
		{
			Print("leaderboard " + leaderboardId + ", best " + bestScores.GetValueOrDefault(leaderboardId));
		}

		public static void UnlockAchievement(string achievementId) { Print("achievement " + achievementId + " unlocked"); }

		// Billing.
		public static void addProduct(string productId) { products.Add(productId); }

		public static void SubscribeInAppPurchases()
		{
			loadStore();
		}

		public static void loadStore()
		{
			IsStoreLoaded = true;
			IsConnected = true;
			OnBillingConnected?.Invoke(true);
		}

		public static void RetrieveProducDetails()
		{
			OnRetrieveProductFinished?.Invoke(products.Count > 0);
		}

		/// <summary>Prices by position in the product list, as a store in euros gives them.</summary>
		public static string getProductLocalizedPrice(string productId)
		{
			string[] prices = { "0,99 €", "1,99 €", "4,99 €", "9,99 €", "19,99 €" };
			int index = products.IndexOf(productId);
			return index >= 0 && index < prices.Length ? prices[index] : string.Empty;
		}

		public static void Purchase(string productId)
		{
			Print("purchase " + productId + (paid ? " paid" : " not paid"));
			OnTransactionComplete?.Invoke(paid ? "purchased" : "failed", productId, paid ? null : "payment declined", paid);
		}

		public static void Consume(string productId)
		{
			OnProductConsumed?.Invoke(true, productId, null);
		}

		// Heyzap ads.
		public static void startHeyzapAds(string publisherId, string options) { Print("Heyzap started"); }
		public static void setDisplayListenerHeyzapAds(string listener) { }
		public static void showMediationTestSuiteHeyzapAds() { Print("mediation test suite"); }
		public static void fetchHZInterstitialAd(string tag) { interstitialsLoaded.Add(tag); }
		public static void fetchHZIncentivizedAd(string tag) { incentivizedLoaded.Add(tag); }
		public static bool isAvailableHZIncentivizedAd(string tag) { return incentivizedLoaded.Contains(tag); }

		public static void showHZInterstitialAd(string tag)
		{
			if (!interstitialsLoaded.Contains(tag))
			{
				Print("interstitial " + tag + " not loaded");
				InterstitialAdDisplayListenerDelegate?.Invoke("failed", tag);
				return;
			}
			Print("interstitial " + tag + " shown");
			InterstitialAdDisplayListenerDelegate?.Invoke("show", tag);
			InterstitialAdDisplayListenerDelegate?.Invoke("hide", tag);
		}

		public static void showHZIncentivizedAd(string tag)
		{
			Print("video " + tag + " watched");
			IncentivizedAdDisplayListenerDelegate?.Invoke("show", tag);
			IncentivizedAdDisplayListenerDelegate?.Invoke("incentivized_result_complete", tag);
			IncentivizedAdDisplayListenerDelegate?.Invoke("hide", tag);
		}
	}

	public class AdMobAds
	{
		private string adUnit;

		public event EventHandler OnAdClosed;
		public event EventHandler OnAdOpening;
		public event EventHandler OnAdLoaded;
		public event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public static AdMobAds Create(string adUnit)
		{
			return new AdMobAds { adUnit = adUnit };
		}

		/// <summary>An ad unit that is not set can load nothing.</summary>
		public void requestAdmobAd()
		{
			if (string.IsNullOrEmpty(adUnit))
			{
				Console.WriteLine("AdMob: no ad unit, nothing loaded");
				OnAdFailedToLoad?.Invoke(this, new GoogleMobileAds.Api.AdFailedToLoadEventArgs());
			}
			else
			{
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			}
		}

		public void showAdmobAd()
		{
			Console.WriteLine("AdMob: ad " + adUnit + " shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void destroyAdMobAd()
		{
		}
	}

	/// <summary>A native yes/no dialog: printed, answered on the console's next line at the frame's end.</summary>
	public class Dialog
	{
		public event Action<bool> OnComplete;

		public static Dialog Create(string title, string message, string yes, string no)
		{
			var dialog = new Dialog();
			Console.WriteLine(title + ": " + message + " (" + yes + "/" + no + ")");
			Engine.endOfFrame.Add(() =>
			{
				string answer = Console.ReadLine();
				Console.WriteLine(title + ": answered " + answer);
				dialog.OnComplete?.Invoke(string.Equals(answer?.Trim(), yes, StringComparison.OrdinalIgnoreCase));
			});
			return dialog;
		}
	}
}
