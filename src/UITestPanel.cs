/*
 * Deactivates itself whenever enabled, so this test panel stays hidden.
 */
using UnityEngine;

public class UITestPanel : MonoBehaviour
{

    void OnEnable()
    {
        gameObject.SetActive(false);
    }
}
