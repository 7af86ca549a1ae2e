using UnityEngine;

/// <summary>
/// Persistent singleton holding the sound and music switches, kept in PlayerPrefs (both on by
/// default). Music off silences MainMusicManager.
/// </summary>
public class OptionsManager : MonoBehaviour_CustomBase {

	public const string PLAYER_PREFS_KEY_SOUNDS_ON = "OPTIONS_SOUNDS_ON";
	public const string PLAYER_PREFS_KEY_MUSIC_ON = "OPTIONS_MUSIC_ON";

	// SINGLETON
	protected static OptionsManager _manager = null;
	/// <summary>
	/// Created on first access; AddComponent runs Awake at once, which fills _manager before it is
	/// returned.
	/// </summary>
	public static OptionsManager manager {
		get {
			if (_manager == null) {
				GameObject newGameObject = new GameObject("OptionsManager (AutoInstantiated)");
				newGameObject.AddComponent<OptionsManager>();
			}
			return _manager;
		}
	}

	protected void Awake() {
		if (!_manager) {
			_manager = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(this);
		}
	}

	public bool isSoundsOn {
		get {
			return PlayerPrefs.GetInt(PLAYER_PREFS_KEY_SOUNDS_ON, 1) == 1;
		}
	}

	public bool isMusicOn {
		get {
			return PlayerPrefs.GetInt(PLAYER_PREFS_KEY_MUSIC_ON, 1) == 1;
		}
	}

	public void SwitchSounds() {
		PlayerPrefs.SetInt(PLAYER_PREFS_KEY_SOUNDS_ON, isSoundsOn ? 0 : 1);
		PlayerPrefs.Save();
	}

	/// <summary>MainMusicManager reads isMusicOn each frame, so the music follows at once.</summary>
	public void SwitchMusic() {
		PlayerPrefs.SetInt(PLAYER_PREFS_KEY_MUSIC_ON, isMusicOn ? 0 : 1);
		PlayerPrefs.Save();
	}
}
