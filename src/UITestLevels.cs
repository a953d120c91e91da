using UnityEngine;

public class UITestLevels : MonoBehaviour
{
    public GameObject levelsParent;

    void OnEnable()
	{
        gameObject.SetActive(false);
	}

    public void OnClick()
    {
        // Nothing to do when every level is already open.
        if (GameData.instance.GetOpendedLevel() >= Configure.instance.maxLevel)
        {
            return;
        }

        // save new opended level to configure
        GameData.instance.SaveOpendedLevel(Configure.instance.maxLevel);

        // go trough all levels and open them
        var maxchild = levelsParent.GetComponentsInChildren<UILevel>().Length;
        for (int i = 0; i < maxchild; i++)
        {
            // get game object on level map
            var child = levelsParent.transform.GetChild(i).gameObject;

            // save level statistics for level
            GameData.instance.SaveLevelStatistics(i, 0, 3);

            // open level and set current
            child.GetComponent<UILevel>().TestOpenAllLevels();

            // enable animator to show lights
            child.GetComponentInChildren<Animator>().enabled = true;

            // set pulsating button
            child.GetComponentInChildren<AnimatedButton>().enabled = true;
        }

		// push active one into closed case. so force replay.
        levelsParent.transform.GetChild(maxchild - 1).gameObject.GetComponent<UILevel>().TestMakeCurrent();
    }
}
