using UnityEngine;

/// <summary>
/// The race's board: the stars won in the race.
/// </summary>
public class Board : MonoBehaviour
{
	public int star;
}
