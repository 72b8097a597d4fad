/*
 * Captures one screenshot to savedata.PNG under the data path on start; IgnoreTouch never accepts
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreTouch : Button, ICanvasRaycastFilter {
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera){
		// Returning false for every point makes the button ignore pointer raycasts, so touches
		// reach whatever lies behind it.
		return false;
	}
}

public class screens : MonoBehaviour
{
	void Start(){
		ScreenCapture.CaptureScreenshot(Application.dataPath + "/savedata.PNG");	
	}
	void Update(){
	}
}
