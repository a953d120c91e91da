/*
 * Holds the per-platform premium ad unit IDs in a ScriptableObject asset that is loaded lazily
 * from Resources.
 */
using UnityEngine;



[ExecuteInEditMode]
[CreateAssetMenu(fileName = "AdsManagerData", menuName = "Template/AdsManagerData", order = 1)]
public class AdsManagerData : ScriptableObject
{
    public string iOS_admobPremiumAdUnit = string.Empty;
	public string android_admobPremiumAdUnit = string.Empty;
    private AdsManagerData()
    {
    }

    private static AdsManagerData instance = null;
    /// <summary>
    /// Loads the AdsManagerData asset from Resources on first use and caches it; without the asset
    /// a new instance is made, whose ad unit strings are empty.
    /// </summary>
    public static AdsManagerData Instance
    {
        get
        {
            if(instance == null)
            {
                instance = Resources.Load("AdsManagerData") as AdsManagerData;
                if(instance == null)
                {
                    instance = ScriptableObject.CreateInstance<AdsManagerData>();
                }
            }
            return instance;
        }
    }

}
