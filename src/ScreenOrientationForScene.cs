/*
 * Forces one screen orientation while enabled and sets another when disabled. It works with the
 * ScreenOrientationKeeper singleton: enabling turns the keeper's forcing off, and disabling turns
 * it back on unless the application is quitting.
 */
using UnityEngine;
using System.Collections;

public class ScreenOrientationForScene : MonoBehaviour_CustomBase {
	public ScreenOrientation screenOrientationOnEnable = ScreenOrientation.AutoRotation;
	public ScreenOrientation screenOrientationOnDisable = ScreenOrientation.AutoRotation;
	protected static bool isShuttingDown = false;
	
	public void OnEnable() {
		ScreenOrientationKeeper.instance.shouldForceScreenOrientation = false;
		Screen.orientation = screenOrientationOnEnable;
		// Started by name so that OnDisable can stop it with the same string.
		StartCoroutine("ForceScreenOrientationSeveralFrames_Coroutine");
	}

	/// <summary>
	/// Reapplies the enable orientation on each of the next six frames.
	/// </summary>
	protected IEnumerator ForceScreenOrientationSeveralFrames_Coroutine() {
		yield return null;
		Screen.orientation = screenOrientationOnEnable;
		yield return null;
		Screen.orientation = screenOrientationOnEnable;
		yield return null;
		Screen.orientation = screenOrientationOnEnable;
		yield return null;
		Screen.orientation = screenOrientationOnEnable;
		yield return null;
		Screen.orientation = screenOrientationOnEnable;
		yield return null;
		Screen.orientation = screenOrientationOnEnable;
	}
	
	protected void OnApplicationQuit() {
		// Static, so every instance sees it and OnDisable leaves the keeper's flag alone during
		// shutdown.
		isShuttingDown = true;
	}

	public void OnDisable() {
		if (!isShuttingDown) {
			ScreenOrientationKeeper.instance.shouldForceScreenOrientation = true;
		}

		StopCoroutine("ForceScreenOrientationSeveralFrames_Coroutine");
		Screen.orientation = screenOrientationOnDisable;
		Debug.Log (name + " - OnDisable Screen.orientation : " + Screen.orientation + " ; Input.deviceOrientation : " + Input.deviceOrientation);
	}
}
