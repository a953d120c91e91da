using UnityEngine;

/// <summary>
/// The life bar: adds lives up to Configure.maxLife.
/// </summary>
public class Life : MonoBehaviour
{
	public void AddLife(int amount)
	{
		Configure.instance.life = System.Math.Min(Configure.instance.life + amount, Configure.instance.maxLife);
	}
}
