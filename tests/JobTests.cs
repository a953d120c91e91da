/*
 * Each test drives the example program the way a player would: it makes a temporary folder with
 * Launch.NewFolder, which can optionally be seeded with a PlayerPrefs.json. It then feeds typed
 * command lines through Launch.Run and checks the printed text. Statuses and Count read that text
 * line by line. Running twice on one folder checks what the first run saved, and the optional
 * callback sets private static fields before the program starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>Each job of shared/PROJECT.md, typed into the example program as a player would.</summary>
public class JobTests
{
	/// <summary>
	/// Keeps the status lines in printed order, so tests can take the first or the Last one; Trim
	/// also drops a trailing '\r' left by splitting on '\n'.
	/// </summary>
	static string[] Statuses(string output)
	{
		return output.Split('\n').Where(line => line.StartsWith("Status:")).Select(line => line.Trim()).ToArray();
	}

	/// <summary>
	/// Counts matching lines, not occurrences, so two matches on one line count once.
	/// </summary>
	static int Count(string output, string text)
	{
		return output.Split('\n').Count(line => line.Contains(text));
	}

	[Fact]
	public void StartGivesTheDailyRewardOnceADayAndKeepsProgress()
	{
		// The same folder is used for both runs, so the second launch reads what the first one
		// left.
		string folder = Launch.NewFolder();
		string first = Launch.Run(folder, "win 3 1\nquit\n");
		Assert.Contains("analytics Install", first);
		Assert.Contains("Precio 1: 0,99 €", first);
		Assert.Contains("player signed in", first);
		Assert.Contains("Coins 0 -> 100 (DailyReward)", first);

		// With no typed lines, the second launch must not repeat the reward or the install event,
		// and its first status still shows the first run's coins and scores.
		string second = Launch.Run(folder, "");
		Assert.DoesNotContain("DailyReward", second);
		Assert.DoesNotContain("analytics Install", second);
		Assert.StartsWith("Status: coins 100, lives 5, opened level 1, last score 3, highscore 3,", Statuses(second)[0]);
	}

	[Fact]
	public void SignInStopsAfterThreeTriesWhileNotConnected()
	{
		// The attempts counter is already 3 before launch, and the key is kept exactly as the
		// prefs file holds it.
		var prefs = new Dictionary<string, string> { ["PlayerConnectionAttemps"] = "3" };
		Assert.DoesNotContain("player signed in", Launch.Run(Launch.NewFolder(prefs), "leaderboard\n"));
	}

	[Fact]
	public void EscapeAsksAndOnlyYesQuits()
	{
		// Answering "no" keeps the program running, so the first win counts; "yes" quits, so the
		// second win never runs: one "Race won" and two prompts.
		string output = Launch.Run(Launch.NewFolder(), "esc\nno\nwin 1 1\nesc\nyes\nwin 1 1\n");
		Assert.Equal(1, Count(output, "Race won"));
		Assert.Equal(2, Count(output, "Are you sure you want to quit app?"));
	}

	[Fact]
	public void RaceScoresHighscoreAchievementsAndInterstitialRhythm()
	{
		var prefs = new Dictionary<string, string> { ["ScoreUser"] = "1497" };
		string output = Launch.Run(Launch.NewFolder(prefs), "lose 1 1\nlose 1 1\nwin 1 1\nwin 1 1\nwin 1 11\n");
		// Starting from a stored 1497, the last status must show 1502 as both last and highest
		// score.
		Assert.StartsWith("Status: coins 100, lives 5, opened level 1, last score 1502, highscore 1502, achievements 2,", Statuses(output).Last());
		Assert.Contains("score 1502 reported", output);
		Assert.Equal(3, Count(output, "interstitial score-menu shown"));
	}

	[Fact]
	public void LoadedScoreIsKeptAndUnlocksAchievements()
	{
		// The field is set on the type loaded for this launch only, so other tests start without
		// the preset best score.
		string output = Launch.Run(Launch.NewFolder(), "leaderboard\n", type =>
			Launch.SetStatic(type("AlleTro.Bridge"), "bestScores", new Dictionary<string, int> { ["gc.topspeedrunnerfree.wellanorgames.com"] = 6000 }));
		Assert.Contains("Map highscore: 6000", output);
		Assert.Equal(5, Count(output, "unlocked"));
		Assert.Contains("leaderboard gc.topspeedrunnerfree.wellanorgames.com, best 6000", output);
	}

	[Fact]
	public void UnpaidPurchaseResetsBuying()
	{
		string output = Launch.Run(Launch.NewFolder(), "buy 1\n");
		Assert.Contains("Product coins.pack1 purchase failed.", output);
		Assert.EndsWith("coins 100, lives 5, opened level 1, last score 0, highscore 0, achievements 0, timeScale 1, audio paused False, buying False", Statuses(output).Last());
	}

	[Fact]
	public void PaidPurchaseIsConsumedAndAddsThePackCoins()
	{
		// Setting paid before launch makes the purchase succeed instead of failing as in the test
		// above.
		string output = Launch.Run(Launch.NewFolder(), "buy 2\n", type => Launch.SetStatic(type("AlleTro.Bridge"), "paid", true));
		Assert.Contains("Map coins: 2600", output);
		Assert.EndsWith("buying False", Statuses(output).Last());
	}

	[Fact]
	public void AdsResumeSoundAndTimeAndVideoGivesCoinsOnceFetched()
	{
		string output = Launch.Run(Launch.NewFolder(), "video\nvideo\n");
		Assert.Contains("interstitial main-menu shown", output);
		Assert.Contains("Video not available", output);
		Assert.Contains("Coins 100 -> 150 (Video)", output);
		// Every status, not only the last, must show time and audio restored after each ad.
		Assert.All(Statuses(output), status => Assert.EndsWith("timeScale 1, audio paused False, buying False", status));
	}

	[Fact]
	public void ShareRaisesTheResult()
	{
		Assert.Contains("Share result: NO_APPLICATION_INSTALLED", Launch.Run(Launch.NewFolder(), "share\n"));
	}

	[Fact]
	public void QaButtonsAddCoinsOpenLevelsAndRefillLives()
	{
		var prefs = new Dictionary<string, string> { ["life"] = "1" };
		string output = Launch.Run(Launch.NewFolder(prefs), "qa coins\nqa levels\nqa levels\nqa lifes\nqa ads\n");
		Assert.StartsWith("Status: coins 10100, lives 5, opened level 20,", Statuses(output).Last());
		Assert.Contains("mediation test suite", output);
	}

	[Fact]
	public void QaResetDeletesProgressAtQuit()
	{
		string folder = Launch.NewFolder();
		Launch.Run(folder, "qa coins\nqa reset\nquit\n");
		Assert.Empty(Directory.GetFiles(folder));
	}

	[Fact]
	public void QaCrashEndsTheRun()
	{
		// The entry point runs through reflection, so the thrown exception arrives wrapped and its
		// inner message is checked.
		var crash = Assert.Throws<TargetInvocationException>(() => Launch.Run(Launch.NewFolder(), "qa crash\n"));
		Assert.Equal("Forced crash", crash.InnerException.Message);
	}

	[Fact]
	public void FpsOverlayAndScrollSizes()
	{
		string output = Launch.Run(Launch.NewFolder(), "win 1 1\nfps\n");
		Assert.Contains("Scroll content 720 x 1900, viewport 720 x 1280", output);
		Assert.Equal(1, Count(output, " fps)"));
	}

	[Fact]
	public void TimePlayedCountsWholeSecondsOnce()
	{
		UnityEngine.Application.persistentDataPath = Launch.NewFolder();
		// The start time is 125 seconds ago; the second call must not add the time again, and 126
		// allows for a second passing between calls.
		Launch.SetStatic(typeof(AppEventHandler), "initDate", DateTime.Now.AddSeconds(-125));
		Database.UpdateTimePlaying();
		Database.UpdateTimePlaying();
		Assert.InRange(UnityEngine.PlayerPrefs.GetInt("time_playing"), 125, 126);
	}
}
