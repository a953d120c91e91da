using UnityEngine;

/// <summary>
/// One level's button on the map.
/// </summary>
public class UILevel : MonoBehaviour
{
	public bool open;
	public bool current;

	public void TestOpenAllLevels()
	{
		open = true;
		current = false;
	}

	public void TestMakeCurrent()
	{
		current = true;
	}
}
