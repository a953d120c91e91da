/*
 * Self-hiding test button that opens the ad mediation test suite.
 */
using UnityEngine;

public class UITestAds : MonoBehaviour
{

    void OnEnable()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        AlleTro.Bridge.showMediationTestSuiteHeyzapAds();
    }
}
