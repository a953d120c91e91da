/*
 * Static relay for game events: OnEndGame, OnInitGameCenter, OnWatchVideoCoins and
 * OnUpdateUIHighscore each raise their event with a null sender, and nothing happens when no one
 * has subscribed. EndGame carries the victory flag. The two audio methods set AudioListener.pause
 * directly and raise no event.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's events, raised by the methods of the same name with On before it.
/// </summary>
public static class EventManager
{
	public static event EventHandler<GameResultEventArgs> EndGame;
	public static event EventHandler InitGameCenter;
	public static event EventHandler WatchVideoCoins;
	public static event EventHandler UpdateUIHighscore;

	public static void OnEndGame(bool isVictory)
	{
		EndGame?.Invoke(null, new GameResultEventArgs(isVictory));
	}

	public static void OnInitGameCenter()
	{
		InitGameCenter?.Invoke(null, EventArgs.Empty);
	}

	public static void OnWatchVideoCoins()
	{
		WatchVideoCoins?.Invoke(null, EventArgs.Empty);
	}

	public static void OnUpdateUIHighscore()
	{
		UpdateUIHighscore?.Invoke(null, EventArgs.Empty);
	}

	public static void OnPauseAudioListener()
	{
		AudioListener.pause = true;
	}

	public static void OnUnpauseAudioListener()
	{
		AudioListener.pause = false;
	}
}
