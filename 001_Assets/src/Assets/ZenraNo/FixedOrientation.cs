/*
 * Keeps the screen within the chosen Landscape or Portrait family and follows the device's
 * physical side, or mirrors the device freely under Both. Start records the current screen
 * orientation, then either applies the rule once or starts a coroutine that reapplies it every
 * fixed update. Disabling the component restores the recorded orientation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Assets.ZenraNo {
/// <summary>
/// If attached, orients Screen based on device orientation.
/// Will try to keep the orientation same as last.
/// </summary>
public class FixedOrientation : MonoBehaviour
{
	/// <summary>
	/// Recorded once in Start and written back on disable.
	/// </summary>
	private ScreenOrientation savedScreenOrientation;

	public enum Orientation {
		Landscape, Portrait, Both
	}

	public bool fixOrientationOnStart;
	public Orientation orientation;

	void Start()
	{
		SaveOrientation();
		
		if (fixOrientationOnStart) {
			ApplyOrientation();
		} else {
			// Spy never ends on its own, so the rule is reapplied every fixed update while the
			// coroutine runs.
			StartCoroutine( Spy() );
		}
	}
	
	IEnumerator Spy() {
		while(true) {
			ApplyOrientation();
			yield return new WaitForFixedUpdate();
		}
	}
	
	void SaveOrientation()
	{
		savedScreenOrientation = Screen.orientation;
	}
	
	void RestoreOrientation()
	{
		Screen.orientation = savedScreenOrientation;
	}
	
	void ApplyOrientation()
	{
		var dev = Input.deviceOrientation;
		var scr = Screen.orientation;
		switch(orientation)
		{
		case Orientation.Landscape:
			if (dev == DeviceOrientation.LandscapeLeft) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			} else if (dev == DeviceOrientation.LandscapeRight) {
				Screen.orientation = ScreenOrientation.LandscapeRight;
			} else if (scr != ScreenOrientation.LandscapeLeft && scr != ScreenOrientation.LandscapeRight) {
				Screen.orientation = ScreenOrientation.LandscapeRight;
			}
			break;
		case Orientation.Portrait:
			if (dev == DeviceOrientation.PortraitUpsideDown) {
				Screen.orientation = ScreenOrientation.PortraitUpsideDown;
			} else if (dev == DeviceOrientation.Portrait) {
				Screen.orientation = ScreenOrientation.Portrait;
			} else if (scr != ScreenOrientation.Portrait && scr != ScreenOrientation.PortraitUpsideDown) {
				Screen.orientation = ScreenOrientation.Portrait;
			}
			break;
		default:
		  // Both: mirror the device; readings with no screen equivalent keep the current
		  // orientation.
		  Screen.orientation = DeviceOrientationToScreenOrientation(dev);
			break;
		}
	}

  ScreenOrientation DeviceOrientationToScreenOrientation(DeviceOrientation deviceOrientation) {
    switch (deviceOrientation) {
			case DeviceOrientation.PortraitUpsideDown:
        return ScreenOrientation.PortraitUpsideDown;
			case DeviceOrientation.Portrait:
        return ScreenOrientation.Portrait;
			case DeviceOrientation.LandscapeLeft:
        return ScreenOrientation.LandscapeLeft;
			case DeviceOrientation.LandscapeRight:
        return ScreenOrientation.LandscapeRight;
      // FaceUp, FaceDown and Unknown have no screen counterpart, so the screen stays as it is.
      default:
        return Screen.orientation;
    }
  }

  void OnDisable() {
    RestoreOrientation();
  }

	void RevertScreenOrientation() {
		Screen.orientation = savedScreenOrientation;
	}
}
}//ns
