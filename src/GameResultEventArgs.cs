/*
 * Event data that carries one read-only flag telling whether the result was a victory.
 */
using System;

public class GameResultEventArgs : EventArgs
{
	public GameResultEventArgs(bool isVictory)
	{
		this.isVictory = isVictory;
	}

	public bool IsVictory
	{
		get
		{
			return isVictory;
		}
	}

	private bool isVictory;
}
