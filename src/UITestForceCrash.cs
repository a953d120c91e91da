/*
 * Test button that forces a crash through Reports on click and stays visible.
 */
using UnityEngine;
using Reports;

public class UITestForceCrash : MonoBehaviour
{
	void OnEnable()
	{
	}
	
	public void OnClick()
	{
		Reports.Reports.ForceCrash();
	}

}
