/*
 * Shows a smoothed frame time and FPS label at the top of the screen, sized from the screen
 * height; the object turns itself off on start.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Start()
	{
		gameObject.SetActive(false);
	}
	
	void Update()
	{
		// Moving average: each frame shifts the estimate 10% toward the latest frame time.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperCenter;
		style.fontSize = h * 2 / 50;
		
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;

		if(fps > 30)
		{
			style.normal.textColor = Color.green;
		}else
		{
			style.normal.textColor = Color.red;
		}

		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		
		GUI.Label(rect, text, style);
	}
}
