/*
 * Self-hiding test button: a click triggers reset mode, then shows the reset label.
 */
using UnityEngine;

public class UITestReset : MonoBehaviour
{
    public GameObject testResetLabel;

    

    void OnEnable()
    {
        gameObject.SetActive(false);
    }
    
    public void OnClick()
    {
        AppEventHandler.ResetMode();
        testResetLabel.SetActive(true);
    }

}
