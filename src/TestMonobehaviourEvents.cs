/*
 * Logs Unity lifecycle callbacks with frame and time data, and shows buttons that toggle logging
 * of the per-frame updates and of OnGUI. On quit it writes a text file named after the GameObject
 * into persistent data. Start checks that file, so the label shows whether an earlier session
 * reached OnApplicationQuit. A quit button appears only when allowQuitButton is set.
 */
using UnityEngine;

public class TestMonobehaviourEvents : MonoBehaviour {
	
	public bool UpdatesLogEnable = false;
	public bool OnGuiLogEnable = false;
	
	public Rect guiButtonRect;
	public Rect updateButtonRect;

	private bool savedFileExists = false;
	public bool allowQuitButton;
	
	void OnGUI() {
		
		if(OnGuiLogEnable) {
			DEBUG_LOG ("OnGUI");
		}
		
		// Each click flips its flag. OnGUI can run several times per frame, so OnGUI logging can
		// print several lines per frame.
		if(GUI.Button(updateButtonRect, name + " " + (UpdatesLogEnable ? "Disable updates" : "Enable updates"))) {
			UpdatesLogEnable = !UpdatesLogEnable;
		}
		if(GUI.Button(guiButtonRect, name + " " + (OnGuiLogEnable ? "Disable OnGUI" : "Enable OnGUI"))) {
			OnGuiLogEnable = !OnGuiLogEnable;
		}

		GUI.Label (new Rect (0, Screen.height-50, Screen.width, 50), (savedFileExists ? "File exists" : "File NOT exists"));
		if (allowQuitButton && GUI.Button (new Rect (Screen.width-150, Screen.height-50, 150, 50), "QUIT")) {
			Application.Quit();
		}
	}
	
	void Start () {
		DEBUG_LOG ("Start");
		// Same path as the file written in OnApplicationQuit: persistentDataPath, then the object
		// name and .txt.
		savedFileExists = System.IO.File.Exists(Application.persistentDataPath + "/" + name + ".txt");
	}
	void Awake () {
		DEBUG_LOG ("Awake");
	}
	
	private void DEBUG_LOG(string text) {
		Debug.Log(name + "  " + text + "  frameCount = " + Time.frameCount + "  time = " + Time.time + "  realTimeSinceStartup = " + Time.realtimeSinceStartup + "  deltaTime = " + Time.deltaTime);
	}
	
	// Called before each physics calculation
	void FixedUpdate () {
		if(UpdatesLogEnable) {
			DEBUG_LOG ("FixedUpdate");
		}
	}
	
	// Called after all Update functions have been called
	void LateUpdate () {
		if(UpdatesLogEnable) {
			DEBUG_LOG ("LateUpdate");
		}
	}
	
	// Called every frame
	void Update () {
		if(UpdatesLogEnable) {
			DEBUG_LOG ("Update");
		}
	}
	
	void OnEnable () {
		DEBUG_LOG ("OnEnable");
	}
	void OnDisable () {
		DEBUG_LOG ("OnDisable");
	}
	void OnDestroy () {
		DEBUG_LOG ("OnDestroy");
	}
	void OnApplicationPause (bool pause) {
		DEBUG_LOG ("OnApplicationPause " + pause); // when the phone is locked/unlocked
	}
	void OnApplicationQuit () {
		System.IO.File.WriteAllText(Application.persistentDataPath + "/" + name + ".txt", "tagadac");
		DEBUG_LOG ("OnApplicationQuit");
	}
	
	
}
