/*
 * Keeps one manager object alive across scene loads that owns the level list, lives, scores and
 * per-level progress, and stores every persistent value in PlayerPrefs under keys built from the
 * constants below. Each LevelData entry pairs Inspector-set configuration with properties that
 * read and write PlayerPrefs keys of the form "LEVEL_" + levelName + suffix. Level scenes are
 * entered through LoadLevel, which records the current index and, every few loads, sends the
 * player to an ad scene instead. After each load, OnLevelWasLoaded picks music by scene name and,
 * for a level scene, marks it played and starts the game. Lives are a stored count that
 * ConsumeReloadableLives tops up from a RealTimeReloadableCurrency, never past initialLivesCount.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// This class acts as a singleton instance and manages loading levels as well as saving  player
///  progression game data.
/// 
/// As a singleton it is implemented in a "classical" way, as explained here : 
/// http://wiki.unity3d.com/index.php/Singleton
/// 
/// LevelsManager inherits from MonoBehaviour_CustomBase.
/// 
/// </summary>
public class WallBreaker_LevelsManager : MonoBehaviour_CustomBase {

	/// <summary>
	/// Serializable so the levels list can be edited in the Inspector; the plain fields are
	/// configuration, while the properties are saved progress.
	/// </summary>
	[System.Serializable]
	public class LevelData {
	
		public string sceneName = string.Empty;
		/// <summary>
		/// levelName is part of every saved key of this level, so renaming a level orphans its
		/// saved progress, and two entries with the same name share one set of keys.
		/// </summary>
		public string levelName = string.Empty;

		public int grantedLives;
		public float targetTime;
		public int extraPointsPerSecond;
		
		public int maxBloomNumber;
		/// <summary>
		/// Reads 0 when nothing is stored yet. The setter only writes values above the stored one
		/// and clamps them to maxBloomNumber. With max 3 and stored 1, setting 5 stores 3, and
		/// setting 2 afterwards changes nothing.
		/// </summary>
		public int fullBloomNumber {
			get {
				return PlayerPrefs.GetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + levelName + 
						WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_FULL_BLOOM_NUMBER, 
					0);
			}
			set {
				if (value > this.fullBloomNumber) {
					PlayerPrefs.SetInt (
						WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + levelName + 
					 		WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_FULL_BLOOM_NUMBER, 
					 	Mathf.Min (this.maxBloomNumber, value));
				}
			}
		}
		
		
		public bool unlockedWithoutInAppPurchase;
		/// <summary>
		/// Returns true whenever unlockedWithoutInAppPurchase is set, whatever the stored key
		/// holds, so assigning false cannot relock such a level.
		/// </summary>
		public bool unlocked {
			get {
				return this.unlockedWithoutInAppPurchase || 
					PlayerPrefs.GetInt (
						WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
						levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_UNLOCKED, 
						this.unlockedWithoutInAppPurchase ? 1 : 0) == 1;
			}
			set {
				PlayerPrefs.SetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
					levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_UNLOCKED, value ? 1 : 0
				);
			}
		}

		public bool alreadyPlayed {
			get {
				return PlayerPrefs.GetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
					levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_ALREADY_PLAYED, 
					0) == 1;
			}
			set {
				PlayerPrefs.SetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
					levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_ALREADY_PLAYED, value ? 1 : 0
				);
			}
		}

		public bool alreadyFinished {
			get {
				return PlayerPrefs.GetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
					levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_ALREADY_FINISHED, 
					0) == 1;
			}
			set {
				PlayerPrefs.SetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
					levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_ALREADY_FINISHED, value ? 1 : 0
				);

			}
		}

		/// <summary>
		/// Reads -1 until a score is stored, so a first score of 0 or more is always kept; later
		/// only higher scores replace it.
		/// </summary>
		public int bestScore {
			get {
				return PlayerPrefs.GetInt (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
						levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_BEST_SCORE, 
					-1);
			}
			set {
				if (value > bestScore) {
					PlayerPrefs.SetInt (
						WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
						levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_BEST_SCORE, 
						value);
				}
			}
		}

		/// <summary>
		/// Reads 0 when unset, and the setter keeps only larger values, so the stored time only
		/// ever grows.
		/// </summary>
		public float bestTime {
			get {
				return PlayerPrefs.GetFloat (
					WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
						levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_BEST_TIME, 
					0f);
			}
			set {
				if (value > bestTime) {
					PlayerPrefs.SetFloat (
						WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_PREFIX + 
							levelName + WallBreaker_LevelsManager.PLAYER_PREFS_KEY_LEVEL_BEST_TIME, 
						value);
				}
			}
		}
	}

	/// <summary>
	/// Subscribers receive the new count first and the old count second.
	/// </summary>
	public delegate void OnLivesCountChange(int newLivesCount, int oldLivesCount);

	public const string PLAYER_PREFS_KEY_LIVES = "LIVES";
	public const string PLAYER_PREFS_KEY_BEST_GLOBAL_SCORE = "BEST_GLOBAL_SCORE";
	public const string PLAYER_PREFS_KEY_LAST_PLAYED_LEVEL = "LAST_PLAYED_LEVEL";
	public const string PLAYER_PREFS_KEY_LEVEL_PREFIX = "LEVEL_";
	public const string PLAYER_PREFS_KEY_LEVEL_UNLOCKED = ".UNLOCKED";
	public const string PLAYER_PREFS_KEY_LEVEL_ALREADY_PLAYED = ".ALREADY_PLAYED";
	public const string PLAYER_PREFS_KEY_LEVEL_ALREADY_FINISHED = ".ALREADY_FINISHED";
	public const string PLAYER_PREFS_KEY_LEVEL_BEST_SCORE = ".BEST_SCORE";
	public const string PLAYER_PREFS_KEY_LEVEL_BEST_TIME = ".BEST_TIME";
	public const string PLAYER_PREFS_KEY_LEVEL_FULL_BLOOM_NUMBER = ".FULL_BLOOM_NUMBER";

	private static WallBreaker_LevelsManager _manager = null;

	public int initialLivesCount = 5;

	public RealTimeReloadableCurrency realTimeReloadableLives = null;
	
	public string menuSceneName;
	/// <summary>
	/// Counts level loads since the last ad scene; it lives only in memory and restarts at 0 each
	/// launch.
	/// </summary>
	protected int numberOfLevelLoaded = 0;
	public int numberOfLevelLoadedBeforeAd = 1;
	public string adInterlevelSceneName;
	
	public string congratulationsSceneName;

	public MainMusicManager.BackgroundMusic music_MainMenu;
	public MainMusicManager.BackgroundMusic music_InGame;
	public MainMusicManager.BackgroundMusic music_Congratulations;
	
	public event OnLivesCountChange onLivesCountChange;

	public int currentGlobalScore = 0;
	public int[] pointsForGoldenElements;

	/// <summary>
	/// Set to -1 by LoadMainMenuScene; any value outside the list makes GetCurrentLevelData return
	/// null.
	/// </summary>
	protected int currentLevelIndex = 0;
	public TextAsset levelsConfigTextFile = null;
	public List <LevelData> levels;

	
	/// <summary>
	/// The first instance becomes the singleton and survives scene loads. A later duplicate
	/// destroys only this component, not its GameObject, and returns before any further setup.
	/// </summary>
	protected virtual void Awake ()	{
		
		//If there's no static manager set it now (that's obviously the first instance).	
		if (manager == null) {
			manager = this;

			// Sets this to not be destroyed when reloading scene
			DontDestroyOnLoad(gameObject);
		}
		// If exist, destroy.
		else
		{
			Debug.LogWarning ("More than one LevelsManager, destroying this one.");
			Destroy( this );
			return;
		}
	}
	
	public static WallBreaker_LevelsManager manager {
		get {
			return _manager;
		}
		private set {
			_manager = value;
		}
	}

	[ContextMenu ("Reset all PlayerPrefs")]
	private void ResetAllPlayerPrefs() {
		PlayerPrefs.DeleteAll (); 
	}

	[ContextMenu ("Reset lives PlayerPrefs")]
	private void ResetLivesPlayerPrefs() {
		PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LIVES);
	}

	/// <summary>
	/// Falls back to initialLivesCount when no key is stored, so a fresh install starts with a full
	/// stock. The setter reads the old value before writing, so the event reports the change.
	/// </summary>
	public int lives {
		get {
			return PlayerPrefs.GetInt (PLAYER_PREFS_KEY_LIVES, initialLivesCount);
		}
		private set {
			int oldValue = lives;
			PlayerPrefs.SetInt (PLAYER_PREFS_KEY_LIVES, value);
			if (this.onLivesCountChange != null) this.onLivesCountChange (this.lives, oldValue);
		}
	}

	public bool HasRemainingLives() {
		return this.lives > 0;
	}

	/// <summary>
	/// Charging starts only when the stock is full or above before the decrement. With initial 5,
	/// going from 5 to 4 starts charging, while going from 4 to 3 does not restart it.
	/// </summary>
	public void ConsumeLife() {
		if (this.lives >= this.initialLivesCount && this.realTimeReloadableLives != null) {
			this.realTimeReloadableLives.StartCharging();
		}
		this.lives -= 1;
	}
	protected void GrantLives(int numberOfGrantedLives) {
		this.lives += numberOfGrantedLives;
	}
	
	public void AddInAppLives(int numberOfGrantedLives) {
		this.lives += numberOfGrantedLives;
	}
	
	/// <summary>
	/// Never lowers the count: 8 stays 8, while 2 becomes 5 when the initial stock is 5.
	/// </summary>
	public void RefillLivesToInitialStock() {
		this.lives = Mathf.Max (this.lives, this.initialLivesCount);
	}
	
		
	/// <summary>
	/// Acts only below the initial stock and when charges exist. All charges are consumed, but the
	/// gain is capped at the stock. With initial 5, lives 2 and 4 charges: Min(6, 5) = 5, so lives
	/// become 5 and the method returns 3. It returns 0 when nothing happens.
	/// </summary>
	public int ConsumeReloadableLives() {
		int oldValue = this.lives;
		if (this.lives < this.initialLivesCount && this.realTimeReloadableLives != null && this.realTimeReloadableLives.HasSomeCharges()) {
			int chargesToAdd = this.realTimeReloadableLives.ConsumeAllCharges();
			this.lives = Mathf.Max (this.lives, Mathf.Min (this.lives + chargesToAdd, this.initialLivesCount));
		}
		
		return this.lives - oldValue;
	}

	/// <summary>
	/// Reads -1 when unset; the setter keeps only higher values.
	/// </summary>
	public int bestGlobalScore {
		get {
			return PlayerPrefs.GetInt (PLAYER_PREFS_KEY_BEST_GLOBAL_SCORE, -1);
		}
		set {
			if (value > bestGlobalScore) {
				PlayerPrefs.SetInt (PLAYER_PREFS_KEY_BEST_GLOBAL_SCORE, value);
			}
		}
	}

	/// <summary>
	/// The running total is not saved; each increase offers it to bestGlobalScore, which keeps it
	/// only if it is a new best.
	/// </summary>
	public void IncreaseGlobalScore(int increaseAmount) {
		this.currentGlobalScore += increaseAmount;
		this.bestGlobalScore = this.currentGlobalScore;
	}

	/// <summary>
	/// Indices outside the array give 0. For {10, 20, 40}, index 2 gives 40 and index 3 gives 0.
	/// </summary>
	public int GetPointsForGoldenElement(int goldenElementsAlreadyHit) {
		if (goldenElementsAlreadyHit < 0 || this.pointsForGoldenElements.Length <= goldenElementsAlreadyHit) {
			return 0;
		}
		return this.pointsForGoldenElements[goldenElementsAlreadyHit];
	}
	
	public int lastPlayedLevelIndex {
		get {
			return PlayerPrefs.GetInt (PLAYER_PREFS_KEY_LAST_PLAYED_LEVEL, 0);
		}
		set {
			// Negative indices are stored as 0.
			PlayerPrefs.SetInt (PLAYER_PREFS_KEY_LAST_PLAYED_LEVEL, value < 0 ? 0 : value);
		}
	}
	
	public WallBreaker_LevelsManager.LevelData GetCurrentLevelData() {
		if (0 <= this.currentLevelIndex && this.currentLevelIndex < this.levels.Count) {
			return this.levels[this.currentLevelIndex];
		}
		
		return null;
	}

	[ContextMenu ("Log levelData PlayerPrefs")]
	private void LogLevelDataPlayerPrefs() {
		string message = "Levels Data :\n";
		for (int i = 0 ; i < this.levels.Count ; i++) {
			WallBreaker_LevelsManager.LevelData currentLevelData = this.levels [i];
			message += currentLevelData.levelName + " " + currentLevelData.sceneName +
				" (alreadyFinished : " + currentLevelData.alreadyFinished.ToString ()+ 
					" ; alreadyPlayed : " + currentLevelData.alreadyPlayed + ")\n";
		}
		Debug.Log (message);
		
	}

	/// <summary>
	/// Deletes keys only for level names currently in the list; lives are left untouched.
	/// </summary>
	[ContextMenu ("Reset levelData PlayerPrefs")]
	private void ResetLevelDataPlayerPrefs() {
		PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LAST_PLAYED_LEVEL);
		PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_BEST_GLOBAL_SCORE);
		for (int i = 0 ; i < this.levels.Count ; i++) {
			WallBreaker_LevelsManager.LevelData currentLevelData = this.levels[i];
			PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LEVEL_PREFIX + currentLevelData.levelName + PLAYER_PREFS_KEY_LEVEL_UNLOCKED);
			PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LEVEL_PREFIX + currentLevelData.levelName + PLAYER_PREFS_KEY_LEVEL_ALREADY_PLAYED );
			PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LEVEL_PREFIX + currentLevelData.levelName + PLAYER_PREFS_KEY_LEVEL_ALREADY_FINISHED );
			PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LEVEL_PREFIX + currentLevelData.levelName + PLAYER_PREFS_KEY_LEVEL_BEST_SCORE );
			PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LEVEL_PREFIX + currentLevelData.levelName + PLAYER_PREFS_KEY_LEVEL_BEST_TIME );
			PlayerPrefs.DeleteKey (PLAYER_PREFS_KEY_LEVEL_PREFIX + currentLevelData.levelName + PLAYER_PREFS_KEY_LEVEL_FULL_BLOOM_NUMBER );
		}
	}

	
	/// <summary>
	/// Runs on the surviving instance: it keeps the screen awake, starts menu music and tops up
	/// lives at launch.
	/// </summary>
	protected virtual void Start() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Clear the shader cache as these have nothing to do with the next scene.
		Handheld.ClearShaderCache();
		
		if (MainMusicManager.manager != null) {
			MainMusicManager.manager.LoadNewMusicNow (this.music_MainMenu);
		}
		
		ConsumeReloadableLives();
	}

	protected void OnLevelWasLoaded (int loadedLevelIndex) {

		// Only the singleton handles scene loads. Scene names are checked in order: menu, ad,
		// congratulations, then any level scene.
		if (manager != null && manager == this) {
			// Clear the shader cache as these have nothing to do with the next scene.
			Handheld.ClearShaderCache();
			
			if (Application.loadedLevelName == this.menuSceneName) {
				if (MainMusicManager.manager != null) {
					MainMusicManager.manager.LoadNewMusicNow (this.music_MainMenu);
				}
				ConsumeReloadableLives();

			} else if (Application.loadedLevelName == this.adInterlevelSceneName) {
				
			} else if (Application.loadedLevelName == this.congratulationsSceneName) {
				
				if (MainMusicManager.manager != null) {
					MainMusicManager.manager.LoadNewMusicNow (this.music_Congratulations);
				}
			}else if (this.levels.Any ((WallBreaker_LevelsManager.LevelData arg) => 
				{
					return arg.sceneName == Application.loadedLevelName;
				})) {
				
				if (MainMusicManager.manager != null) {
					MainMusicManager.manager.LoadNewMusicNow (this.music_InGame);
				}

				// Uses the index recorded by LoadLevel, not the level whose scene name matched
				// above.
				WallBreaker_LevelsManager.LevelData currentLevelData = GetCurrentLevelData ();
				if (currentLevelData != null) {
					currentLevelData.alreadyPlayed = true;
				}
				
				// WallBreaker_Level_GameManager.manager must already exist in the loaded level
				// scene.
				WallBreaker_Level_GameManager.manager.StartGame ();
			}
		}
	}

	public void LoadMainMenuScene () {
		// With -1, LoadNextLevel later increments to 0 and so starts from the first level.
		this.currentLevelIndex = -1;
		Application.LoadLevel (this.menuSceneName);
	}
	
	public void LoadCongratulationsScene () {
		Application.LoadLevel (this.congratulationsSceneName);
	}
	
	public void ReloadCurrentLevel (bool ignoreAdInterlevelScene = false) {
		// An index of -1 leads LoadLevel back to the main menu.
		this.LoadLevel (this.currentLevelIndex, ignoreAdInterlevelScene);
	}
	
	public void LoadNextLevel () {
		// The index is incremented before the bounds check, so after the last level it stays at
		// levels.Count and GetCurrentLevelData returns null.
		this.currentLevelIndex ++;
		if (this.currentLevelIndex < this.levels.Count) {
			// Load the next level
			this.LoadLevel (this.currentLevelIndex);
		} else {
			// We reached the last level already ! We notify the user and
			// give him the possibility to get back to the main menu
			this.LoadCongratulationsScene ();
		}
	}
	
	public void LoadFirstLevel () {
		// Load the first level : the one at index zero
		this.LoadLevel (0);
	}
	
	/// <summary>
	/// Negative or too-large indices fall back to the main menu. Otherwise the index is recorded
	/// first, even when the ad scene is loaded instead, so that level can later be loaded directly
	/// with ReloadCurrentLevel(true).
	/// </summary>
	public void LoadLevel (int levelIndex, bool ignoreAdInterlevelScene = false) {
		System.GC.Collect ();
		if (levelIndex < 0) {
			this.LoadMainMenuScene ();
		} else if (levelIndex < this.levels.Count) {
			this.currentLevelIndex = levelIndex;
			this.lastPlayedLevelIndex = this.currentLevelIndex;
			
			// With numberOfLevelLoadedBeforeAd = 1: the first load finds 0 < 1 and loads the level
			// (counter 1); the next finds 1 < 1 false and loads the ad scene (counter 0); the one
			// after loads a level again.
			if (ignoreAdInterlevelScene || 
				string.IsNullOrEmpty (this.adInterlevelSceneName) ||
				this.numberOfLevelLoaded < this.numberOfLevelLoadedBeforeAd) {
				
				this.numberOfLevelLoaded++;
				
				Application.LoadLevel (this.levels [this.currentLevelIndex].sceneName);
			}else {
				this.numberOfLevelLoaded = 0;
				Application.LoadLevel (this.adInterlevelSceneName);
			}
		} else {
			// Something wrong happen and required level index is out of bounds
			// => we load for safety the main menu
			this.LoadMainMenuScene ();
		}

	}
	
	public int GrantLivesOnLevelDone() {
		// Requires a valid currentLevelIndex, otherwise the list indexer throws. With grantedLives
		// 2, lives 1, initial 5 and some charges, 3 lives are granted (4), charges add 1 (5), and
		// 4 is returned.
		int result = 1 + this.levels[this.currentLevelIndex].grantedLives;
		GrantLives(result);
		result += ConsumeReloadableLives();

		return result;
	}
	
	public void UnlockNextLevelOnLevelDone() {
		// Nothing is unlocked after the last level; the warning is only logged.
		if (0 <= this.currentLevelIndex && this.currentLevelIndex + 1 < this.levels.Count) {
			this.levels[this.currentLevelIndex + 1].unlocked = true;
		} else {
			Debug.LogWarning ("Cannot unlock level " + (this.currentLevelIndex+1));
		}
	}
}
