// The start: plays the engine's part for the game's one scene. It builds the scene in code, loads it
// (Awake, OnEnable, Start), then runs one typed command a line, each followed by one frame and a status line.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const string Commands = "Commands: esc | win STARS LEVEL | lose STARS LEVEL | buy PACK | video | leaderboard | share | qa coins|levels|lifes|reset|ads|crash | pause | resume | fps | quit";

	/// <summary>
	/// Maps the word after "qa" to the OnClick of the matching QA panel component. BuildScene fills
	/// it and Run calls from it, so a new QA button needs an entry here.
	/// </summary>
	static Dictionary<string, Action> qaButtons = new Dictionary<string, Action>();
	/// <summary>
	/// Kept so the fps command can call SetActive(true) on it. That sends OnEnable only if the
	/// object was inactive before.
	/// </summary>
	static GameObject fpsDisplay;

	/// <summary>The one scene, with objects named as the scripts look them up.</summary>
	static void BuildScene()
	{
		// Created first because its maxLevel sets how many level buttons are built. Awake has not
		// run yet, so this is the field's initial value: with 20, the buttons are "Level 1" to
		// "Level 20".
		Configure configure = new GameObject("Configure").AddComponent<Configure>();
		new GameObject("GameData").AddComponent<GameData>();
		new GameObject("LevelLoader").AddComponent<LevelLoader>();
		new GameObject("Board").AddComponent<Board>();
		new GameObject("DailyRewards").AddComponent<DailyRewards>();
		new GameObject("ShopManager").AddComponent<ShopManager>();
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("MapScene").AddComponent<MapScene>();
		new GameObject("Database").AddComponent<Database>();
		new GameObject("AppEventHandler").AddComponent<AppEventHandler>();
		new GameObject("AdsManager").AddComponent<AdsManager>();
		GameObject lifeBar = new GameObject("LifeBar");
		lifeBar.AddComponent<Life>();

		GameObject levels = new GameObject("Levels");
		for (int level = 1; level <= configure.maxLevel; level++)
		{
			GameObject levelButton = Child("Level " + level, levels);
			levelButton.AddComponent<UILevel>();
			GameObject lights = Child("Lights", levelButton);
			// Both start disabled, so the OnEnable pass of Engine.Load and every Update skip the
			// AnimatedButton until something enables it.
			lights.AddComponent<Animator>().enabled = false;
			lights.AddComponent<AnimatedButton>().enabled = false;
		}

		GameObject panel = new GameObject("QAPanel");
		panel.AddComponent<UITestPanel>();
		GameObject resetLabel = new GameObject("TestResetLabel");
		// Inactive and not under the panel, so GameObject.Find skips it and Load sends it no
		// OnEnable. Awake and Start still reach it, because those sends ignore activity.
		resetLabel.SetActive(false);
		qaButtons["coins"] = Child("QACoins", panel).AddComponent<UITestCoins>().OnClick;
		UITestLevels testLevels = Child("QALevels", panel).AddComponent<UITestLevels>();
		testLevels.levelsParent = levels;
		qaButtons["levels"] = testLevels.OnClick;
		UITestLifes testLifes = Child("QALifes", panel).AddComponent<UITestLifes>();
		testLifes.lifeBar = lifeBar;
		qaButtons["lifes"] = testLifes.OnClick;
		UITestReset testReset = Child("QAReset", panel).AddComponent<UITestReset>();
		testReset.testResetLabel = resetLabel;
		qaButtons["reset"] = testReset.OnClick;
		qaButtons["ads"] = Child("QAAds", panel).AddComponent<UITestAds>().OnClick;
		qaButtons["crash"] = Child("QACrash", panel).AddComponent<UITestForceCrash>().OnClick;

		fpsDisplay = new GameObject("FPSDisplay");
		fpsDisplay.AddComponent<FPSDisplay>();

		GameObject viewport = new GameObject("ScrollViewport");
		viewport.AddComponent<RectTransform>();
		viewport.AddComponent<UIScrollViewport>();
		GameObject content = Child("ScrollContent", viewport);
		content.AddComponent<RectTransform>();
		UIScrollContent scroll = content.AddComponent<UIScrollContent>();
		foreach (int height in new[] { 600, 900 })
		{
			GameObject image = Child("Image", content);
			image.AddComponent<RectTransform>().sizeDelta = new Vector2(720, height);
			scroll.images.Add(image.AddComponent<RawImage>());
		}
	}

	/// <summary>
	/// Only links the transforms. The child also stays in the scene list, so GameObject.Find still
	/// finds it by its name.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>
	/// Reads the singletons that Awake sets, so it must only run after Engine.Load.
	/// </summary>
	static void PrintStatus()
	{
		Console.WriteLine(string.Format("Status: coins {0}, lives {1}, opened level {2}, last score {3}, highscore {4}, achievements {5}, timeScale {6}, audio paused {7}, buying {8}",
			GameData.instance.playerCoin, Configure.instance.life, GameData.instance.GetOpendedLevel(), Database.LoadLastScore(), Database.LoadHighscore(),
			Database.LoadPlayerAchievements(), Time.timeScale, AudioListener.pause, Database.Buying));
	}

	/// <summary>Acts on one command; false when it is not one.</summary>
	static bool Run(string[] words)
	{
		int first = 0, second = 0;
		// True only for exactly three words whose last two parse as integers: "win 3 5" gives
		// first 3 and second 5, while "win 3" or "win x 5" gives false.
		bool numbers = words.Length == 3 && int.TryParse(words[1], out first) && int.TryParse(words[2], out second);
		// A blank line splits into no words and falls through to false.
		switch (words.Length > 0 ? words[0] : "")
		{
			case "esc":
				// Read during the next Frame, which clears it after OnGUI, so the key counts as
				// released for exactly one frame.
				Input.keyUp = KeyCode.Escape;
				return true;
			case "win":
			case "lose":
				if (!numbers)
					return false;
				// Star count and level are set before EndGame is raised, so the handlers read this
				// race's values.
				GameObject.Find("Board").GetComponent<Board>().star = first;
				LevelLoader.instance.level = second;
				Console.WriteLine("Race " + (words[0] == "win" ? "won" : "lost") + " with " + first + " stars on level " + second);
				EventManager.OnEndGame(words[0] == "win");
				return true;
			case "buy":
				// Packs run from 1 to coinPacks.Length, because BuyCoinPack indexes pack - 1: "buy
				// 0" and words that are not numbers are rejected.
				if (words.Length != 2 || !int.TryParse(words[1], out first) || first < 1 || first > AppEventHandlerData.Instance.coinPacks.Length)
					return false;
				ShopManager.instance.BuyCoinPack(first);
				return true;
			case "video":
				AdsManager.ShowIncentiviced("freecoins");
				return true;
			case "leaderboard":
				GameObject.Find("MapScene").GetComponent<MapScene>().LeaderboardButtonClick();
				return true;
			case "share":
				AndroidInstagramManager.Instance.Share(new Texture2D(4, 4));
				return true;
			case "qa":
				if (words.Length != 2 || !qaButtons.ContainsKey(words[1]))
					return false;
				qaButtons[words[1]]();
				return true;
			case "pause":
			case "resume":
				// Sent with activeOnly false, so every object's OnApplicationPause taking one
				// argument runs, whether the object is active or the behaviour enabled; the
				// argument is true for "pause".
				Engine.Send("OnApplicationPause", false, words[0] == "pause");
				return true;
			case "fps":
				fpsDisplay.SetActive(true);
				return true;
			case "quit":
				Console.WriteLine("Quitting");
				// Engine.Quit sets HasQuit, so Main skips this line's frame and its loop ends.
				Engine.Quit();
				return true;
		}
		return false;
	}

	/// <summary>Example [DATA_FOLDER]: the folder is Application.persistentDataPath, ./savedata when omitted.</summary>
	public static void Main(string[] args)
	{
		// Must precede Load, because Awake methods read files under this folder; a relative path
		// resolves against the current directory.
		Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "savedata");
		Directory.CreateDirectory(Application.persistentDataPath);
		BuildScene();
		// Only objects already in the scene get Awake, OnEnable and Start, so BuildScene must come
		// first.
		Engine.Load();
		AndroidInstagramManager.OnPostingCompleteAction += result => Console.WriteLine("Share result: " + result);
		RectTransform content = GameObject.Find("ScrollContent").GetComponent<RectTransform>();
		RectTransform viewport = GameObject.Find("ScrollViewport").GetComponent<RectTransform>();
		Console.WriteLine(string.Format("Scroll content {0} x {1}, viewport {2} x {3}", content.sizeDelta.x, content.sizeDelta.y, viewport.sizeDelta.x, viewport.sizeDelta.y));
		PrintStatus();
		Console.WriteLine(Commands);

		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			// RemoveEmptyEntries keeps repeated spaces from producing empty words, which would
			// break the word counts Run checks.
			if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
			{
				Console.WriteLine(Commands);
				continue;
			}
			// A quit raised during Run skips the frame, but the status is still printed.
			if (!Engine.HasQuit)
			{
				// One second per command. With Time.timeScale at 0, deltaTime is 0 and Time.time
				// stays put, so coroutines waiting on WaitForSeconds stay pending.
				Engine.Frame(1f);
			}
			PrintStatus();
		}
		// Covers end of input; after "quit" this second call does nothing, because Quit checks
		// HasQuit.
		Engine.Quit();
	}
}
