/*
 * Sizes the scroll content once at start to a fixed width of 720 and a height equal to the sum of
 * all listed image heights plus 400.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIScrollContent : MonoBehaviour
{
	public List<RawImage> images = new List<RawImage>();
	// Use this for initialization
	void Start ()
	{
        float imageHeightHolder = 0;
        foreach (var image in images)
        {
            // scale scroll windows
            RectTransform rt = image.rectTransform;
            imageHeightHolder += rt.rect.height;                                             
        }

        // Example: images 300 and 500 tall give a height of 1200, and an empty list gives 400.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(720, imageHeightHolder + 400, 0);
	}
}
