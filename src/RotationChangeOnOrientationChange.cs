/*
 * Sets transformToChange's local Euler angles to a preset for the current device orientation, but
 * only for orientations whose useOrientation_ flag is on. Start applies the orientation once and
 * Update reapplies it when the orientation changes. ChangeEulerAngles records which orientation's
 * angles were last applied.
 */
using UnityEngine;

public class RotationChangeOnOrientationChange : MonoBehaviour_CustomBase {

	public Transform transformToChange;

	/// <summary>
	/// Detected is the last orientation that triggered AdaptRotation; Used is the last one whose
	/// angles were actually applied.
	/// </summary>
	protected DeviceOrientation lastDeviceOrientationDetected = DeviceOrientation.Unknown;
	protected DeviceOrientation lastDeviceOrientationUsed = DeviceOrientation.Unknown;

	public bool useOrientation_Unknown = false;
	public bool useOrientation_FaceUp = false;
	public bool useOrientation_FaceDown = false;
	public bool useOrientation_LandscapeLeft = false;
	public bool useOrientation_LandscapeRight = false;
	public bool useOrientation_Portrait = false;
	public bool useOrientation_PortraitUpsideDown = false;
	public Vector3 localEulerAngles_Unknown = Vector3.zero;
	public Vector3 localEulerAngles_FaceUp = Vector3.zero;
	public Vector3 localEulerAngles_FaceDown = Vector3.zero;
	public Vector3 localEulerAngles_LandscapeLeft = Vector3.zero;
	public Vector3 localEulerAngles_LandscapeRight = Vector3.zero;
	public Vector3 localEulerAngles_Portrait = Vector3.zero;
	public Vector3 localEulerAngles_PortraitUpsideDown = Vector3.zero;


	public void Start() {

		AdaptRotation ();


	}
	
	public void Update() {

		// Runs only when the orientation differs from both. For example, after Portrait is
		// applied, turning to FaceUp with its flag off sets detected to FaceUp and keeps the
		// Portrait angles. Turning back to Portrait then does nothing, because it equals the used
		// one.
		if (Input.deviceOrientation != lastDeviceOrientationDetected && Input.deviceOrientation != lastDeviceOrientationUsed) {
			lastDeviceOrientationDetected = Input.deviceOrientation;
				AdaptRotation();
		}

	}



	void ChangeEulerAngles(bool shouldChange, Vector3 newLocalEulerAngles) {
		// An orientation whose flag is off, or a missing target, leaves both the angles and
		// lastDeviceOrientationUsed unchanged.
		if (shouldChange && transformToChange != null) {
			transformToChange.localEulerAngles = newLocalEulerAngles;
			lastDeviceOrientationUsed = Input.deviceOrientation;
		}
	}

	public void AdaptRotation () {

		switch(Input.deviceOrientation) {
			case DeviceOrientation.Unknown:
				ChangeEulerAngles(useOrientation_Unknown, localEulerAngles_Unknown);
				break;
			case DeviceOrientation.FaceUp:
				ChangeEulerAngles(useOrientation_FaceUp, localEulerAngles_FaceUp);
				break;
			case DeviceOrientation.FaceDown:
				ChangeEulerAngles(useOrientation_FaceDown, localEulerAngles_FaceDown);
				break;
			case DeviceOrientation.LandscapeLeft:
				ChangeEulerAngles(useOrientation_LandscapeLeft, localEulerAngles_LandscapeLeft);
				break;
			case DeviceOrientation.LandscapeRight:
				ChangeEulerAngles(useOrientation_LandscapeRight, localEulerAngles_LandscapeRight);
				break;
			case DeviceOrientation.Portrait:
				ChangeEulerAngles(useOrientation_Portrait, localEulerAngles_Portrait);
				break;
			case DeviceOrientation.PortraitUpsideDown:
				ChangeEulerAngles(useOrientation_PortraitUpsideDown, localEulerAngles_PortraitUpsideDown);
				break;
		}
		
	}
}
