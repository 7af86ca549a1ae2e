/*
 * Remembers the last usable device orientation across scene loads. After a load it briefly locks
 * the screen to that orientation, then returns to auto-rotation. Update watches
 * Input.deviceOrientation, and UpdateKeptScreenOrientation stores only landscape or portrait
 * orientations that Screen allows autorotating to. OnLevelWasLoaded acts only when
 * shouldForceScreenOrientation is set, which ScreenOrientationForScene does on disable. It forces
 * the remembered orientation and starts a coroutine that restores AutoRotation two frames later.
 * One instance persists across scenes.
 */
using UnityEngine;
using System.Collections;

public class ScreenOrientationKeeper : MonoBehaviour_CustomBase {
	protected DeviceOrientation lastDeviceOrientationDetected = DeviceOrientation.Unknown;
	/// <summary>
	/// Stays Unknown until a landscape or portrait orientation permitted by Screen's autorotate
	/// flags has been seen.
	/// </summary>
	public DeviceOrientation lastDeviceOrientationUsed = DeviceOrientation.Unknown;

	[HideInInspector]
	public bool shouldForceScreenOrientation = false;
		


	// SINGLETON
	protected static ScreenOrientationKeeper _instance = null;
	/// <summary>
	/// Reading instance when none exists creates a GameObject and adds this component. Unity runs
	/// Awake inside AddComponent, which sets _instance, so the getter returns the new component.
	/// </summary>
	public static ScreenOrientationKeeper instance {
		get {
			if (_instance == null) {
				GameObject newGameObject;
				newGameObject = new GameObject("ScreenOrientationKeeper (AutoInstantiated)");
				newGameObject.AddComponent<ScreenOrientationKeeper>();
			}
			return _instance;
		}
		protected set {
			_instance = value;
		}
	}
	
	protected void Awake() {
		// A second keeper destroys only its component and leaves its GameObject in place.
		if (!_instance) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
			UpdateKeptScreenOrientation();
		} else {
			Destroy (this);
			return;
		}
	}

	protected void Update () {
		// A new orientation is handled once, and returning to the stored orientation is not
		// handled again.
		if (Input.deviceOrientation != lastDeviceOrientationDetected && Input.deviceOrientation != lastDeviceOrientationUsed) {
			lastDeviceOrientationDetected = Input.deviceOrientation;
			UpdateKeptScreenOrientation();
		}
	}

	protected void OnLevelWasLoaded(int loadedLevelIndex) {

		if(shouldForceScreenOrientation) {
			// The remembered orientation is forced, so a device lying flat keeps it; with none
			// remembered yet (Unknown) forcing is cancelled.
			switch(lastDeviceOrientationUsed) {
					case DeviceOrientation.Unknown:
						shouldForceScreenOrientation = false;
						break;
					case DeviceOrientation.FaceUp:
						shouldForceScreenOrientation = false;
						break;
					case DeviceOrientation.FaceDown:
						shouldForceScreenOrientation = false;
						break;
					case DeviceOrientation.LandscapeLeft:
						if(Screen.autorotateToLandscapeLeft) {
							shouldForceScreenOrientation = true;
							Screen.orientation = ScreenOrientation.LandscapeLeft;
						}
						break;
					case DeviceOrientation.LandscapeRight:
						if(Screen.autorotateToLandscapeRight) {
							shouldForceScreenOrientation = true;
							Screen.orientation = ScreenOrientation.LandscapeRight;
						}
						break;
					case DeviceOrientation.Portrait:
						if(Screen.autorotateToPortrait) {
							shouldForceScreenOrientation = true;
							Screen.orientation = ScreenOrientation.Portrait;
						}
						break;
					case DeviceOrientation.PortraitUpsideDown:
						if(Screen.autorotateToPortraitUpsideDown) {
							shouldForceScreenOrientation = true;
							Screen.orientation = ScreenOrientation.PortraitUpsideDown;
						}
						break;
					default:
						shouldForceScreenOrientation = false;
						break;
			}
			
			// Stopping first keeps only one restore pending when scene loads follow each other
			// quickly.
			if(shouldForceScreenOrientation) {
				StopCoroutine("RestoreScreenAutoRotation_Coroutine");
				StartCoroutine("RestoreScreenAutoRotation_Coroutine");
			}
		
		}
	}

	protected IEnumerator RestoreScreenAutoRotation_Coroutine() {
		// Waiting two frames lets the forced orientation take effect. The restore happens only if
		// the screen actually reached the remembered orientation: a kept Portrait with
		// Screen.orientation Portrait gives AutoRotation and clears the flag.
		yield return null;
		yield return null;
		if(shouldForceScreenOrientation && ((lastDeviceOrientationUsed == DeviceOrientation.LandscapeLeft && Screen.orientation == ScreenOrientation.LandscapeLeft)
		                                    || (lastDeviceOrientationUsed == DeviceOrientation.LandscapeRight && Screen.orientation == ScreenOrientation.LandscapeRight)
		                                    || (lastDeviceOrientationUsed == DeviceOrientation.Portrait && Screen.orientation == ScreenOrientation.Portrait)
		                                    || (lastDeviceOrientationUsed == DeviceOrientation.PortraitUpsideDown && Screen.orientation == ScreenOrientation.PortraitUpsideDown))) {
			Screen.orientation = ScreenOrientation.AutoRotation;
			shouldForceScreenOrientation = false;
		}
	}


	public void UpdateKeptScreenOrientation () {

		// Flat or unknown readings are ignored, so the last real orientation stays kept.
		switch(Input.deviceOrientation) {
			case DeviceOrientation.Unknown:
				break;
			case DeviceOrientation.FaceUp:
				break;
			case DeviceOrientation.FaceDown:
				break;
			case DeviceOrientation.LandscapeLeft:
				if(Screen.autorotateToLandscapeLeft) {
					lastDeviceOrientationUsed = Input.deviceOrientation;
				}
				break;
			case DeviceOrientation.LandscapeRight:
				if(Screen.autorotateToLandscapeRight) {
					lastDeviceOrientationUsed = Input.deviceOrientation;
				}
				break;
			case DeviceOrientation.Portrait:
				if(Screen.autorotateToPortrait) {
					lastDeviceOrientationUsed = Input.deviceOrientation;
				}
				break;
			case DeviceOrientation.PortraitUpsideDown:
				if(Screen.autorotateToPortraitUpsideDown) {
					lastDeviceOrientationUsed = Input.deviceOrientation;
				}
				break;
		}
		
	}

	
}
