/*
 * Self-hiding test button that adds the maximum life count to the life bar.
 */
using UnityEngine;

public class UITestLifes : MonoBehaviour 
{
	public GameObject lifeBar;

    void OnEnable()
	{
        gameObject.SetActive(false);
    }
	
	public void OnClick()
	{
        lifeBar.GetComponent<Life>().AddLife(Configure.instance.maxLife);
	}
}
