using UnityEngine;

public class UIScrollViewport : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
        // Forces the viewport to a fixed 720 by 1280, ignoring screen size.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(720, 1280, 0);
	}


}
