/*
 * Runs the main menu as a single-instance state machine. Assigning guiState hides every screen
 * GameObject and then shows the one for the new state, so every screen switch goes through that
 * setter. UI button handlers and the Menu and Escape keys in Update only change guiState, start
 * store purchases or open external links. On Start it reads the levels manager to lay out level
 * buttons along a smoothed path and to show the lives count, and it stays subscribed to lives
 * changes until destroyed. Screens that need events, such as pinch zoom on the map or store
 * purchase callbacks, subscribe in their Show method and unsubscribe in their Hide method, while a
 * static last-menu state and a PlayerPrefs flag for the help screen carry over between loads of
 * the menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WallBreaker_MainMenu_GuiManager : MonoBehaviour_CustomBase {
	public const string moreGamesURL = "http://www.games.example/game_list.asp";
	
	/// <summary>
	/// Backing field for manager; it stays null until the first instance's Awake runs, so code
	/// reading manager before then gets null.
	/// </summary>
	private static WallBreaker_MainMenu_GuiManager _manager = null;
	
	/// <summary>
	/// NONE is the default value of _guiState, so the first assignment in Start always differs from
	/// it and always shows a screen.
	/// </summary>
	public enum MainMenu_GUI_State {NONE, 
		TITLE_SCREEN, 
		OPTION_SCREEN, 
		ABOUT_SCREEN, 
		LEVEL_SELECTION_SCREEN,
		HELP_SCREEN,
		INAPP_LEVELS_SCREEN,
		INAPP_LIVES_SCREEN,
		LOADING }
	/// <summary>
	/// Static, so it outlives this component and is read again by Start the next time the menu
	/// scene loads; the setter stores LEVEL_SELECTION_SCREEN here whenever that screen opens.
	/// </summary>
	private static MainMenu_GUI_State guiStateLastMenu;
	MainMenu_GUI_State _guiState;
	public MainMenu_GUI_State guiState {
		get {
			return _guiState;
		}
		// Assigning the current value again does nothing, which keeps a Show method's event
		// subscriptions from being added twice. Otherwise Hide first turns off every screen and
		// drops all screen subscriptions, then exactly one Show runs.
		private set {
			if (value != _guiState) {
				_guiState = value;
				Hide ();
				switch (value) {
				case MainMenu_GUI_State.TITLE_SCREEN:
					ShowTitleScreen ();
					break;
				case MainMenu_GUI_State.OPTION_SCREEN:
					ShowOptionsScreen ();
					break;
				case MainMenu_GUI_State.ABOUT_SCREEN:
					ShowAboutScreen ();
					break;
				case MainMenu_GUI_State.HELP_SCREEN:
					ShowHelpScreen ();
					break;
				case MainMenu_GUI_State.LEVEL_SELECTION_SCREEN:
					// _guiState already holds the new value at this point, so this records
					// LEVEL_SELECTION_SCREEN for Start to restore.
					guiStateLastMenu = guiState;
					ShowLevelSelectionScreen ();
					break;
				case MainMenu_GUI_State.INAPP_LEVELS_SCREEN:
					ShowInAppLevelsScreen ();
					break;
				case MainMenu_GUI_State.INAPP_LIVES_SCREEN:
					ShowInAppLivesScreen ();
					break;
					
				case MainMenu_GUI_State.LOADING:
					ShowLoadingScreen ();
					break;
				// NONE lands here; Hide has already run, so no screen is left visible.
				default:
					Debug.LogWarning ("Should not be in default state : " + value.ToString ());
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the first instance as the shared manager; a later one logs an error, destroys only
	/// this component (not its GameObject) and returns before any other setup.
	/// </summary>
	protected virtual void Awake () {
		if (manager == null) {
			manager = this;
		} else {
			Debug.LogError ("More than one WallBreaker_MainMenu_GuiManager, destroying this one.");
			Destroy (this);
			return;
		}
	}
	
	/// <summary>
	/// Readable from anywhere but set only by Awake.
	/// </summary>
	public static WallBreaker_MainMenu_GuiManager manager {
		get {
			return _manager;
		}
		private set {
			_manager = value;
		}
	}
	
	/// <summary>
	/// Unity runs Start after the Awake of objects loaded with the scene, so the levels manager
	/// singleton is set by now if it exists.
	/// </summary>
	protected void Start () {
		if (WallBreaker_LevelsManager.manager != null) {
			// Builds the map buttons and the best-score label before any screen is shown.
			InitLevelSelectionScreen ();
			
			// Called once by hand with the current count as both arguments, so the labels and plus
			// icon are right before the first change event arrives.
			HandleOnLivesCountChange (WallBreaker_LevelsManager.manager.lives, WallBreaker_LevelsManager.manager.lives);
			
			WallBreaker_LevelsManager.manager.onLivesCountChange += HandleOnLivesCountChange;
		}
		
		// Reopens level selection when that was the last menu reached, for example when the menu
		// scene loads again after a level; any other value, including the initial NONE, starts on
		// the title screen.
		switch (guiStateLastMenu) {
		case MainMenu_GUI_State.LEVEL_SELECTION_SCREEN:
			guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
			break;
		default:
			guiState = MainMenu_GUI_State.TITLE_SCREEN;
			break;
		}
	}
	
	/// <summary>
	/// Removes the handler added in Start so the levels manager's event no longer refers to this
	/// destroyed component.
	/// </summary>
	protected void OnDestroy () {
		
		if (WallBreaker_LevelsManager.manager != null) {
			WallBreaker_LevelsManager.manager.onLivesCountChange -= HandleOnLivesCountChange;
		}
	}
	
	/// <summary>
	/// The two labels update only when both exist, and they get the same text. The plus icon shows
	/// when HasRemainingLives is false: shown at zero lives, hidden again once lives are added.
	/// </summary>
	protected void HandleOnLivesCountChange (int newLivesCount, int oldLivesCount) {
		if (inAppLivesScreen_livesCountLabel != null && levelSelectionScreen_livesCountLabel != null) {
			levelSelectionScreen_livesCountLabel.text =  inAppLivesScreen_livesCountLabel.text = newLivesCount.ToString ();
		}
		if (WallBreaker_LevelsManager.manager != null && levelSelectionScreen_PlusIcon != null) {
			levelSelectionScreen_PlusIcon.gameObject.SetActive (!WallBreaker_LevelsManager.manager.HasRemainingLives ());
		}
	}
	
	/// <summary>
	/// Menu uses GetKey, which is true on every frame the key is held, yet a held key still moves
	/// one screen only, because each screen it leads to (options, level selection) has an empty
	/// case.
	/// </summary>
	protected void Update () {
		if (Input.GetKey (KeyCode.Menu)) {
			switch (guiState) {
			case MainMenu_GUI_State.TITLE_SCREEN:
				TitleScreen_OptionsButtonPressed ();
				break;
			case MainMenu_GUI_State.OPTION_SCREEN:
				break;
			case MainMenu_GUI_State.ABOUT_SCREEN:
				AboutScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.HELP_SCREEN:
				break;
			case MainMenu_GUI_State.LEVEL_SELECTION_SCREEN:
				break;
			case MainMenu_GUI_State.INAPP_LEVELS_SCREEN:
				InAppLevelsScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.INAPP_LIVES_SCREEN:
				InAppLivessScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.LOADING:
				break;
			default:
				Debug.LogWarning ("Should not be in default state : " + guiState.ToString ());
				break;
			}
		}
		// Once per press, so a key held over several frames steps back one screen only.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			switch (guiState) {
			// Escape on the title screen exits the application; the help and loading screens
			// ignore it.
			case MainMenu_GUI_State.TITLE_SCREEN:
				Application.Quit ();
				break;
			case MainMenu_GUI_State.OPTION_SCREEN:
				OptionsScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.ABOUT_SCREEN:
				AboutScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.HELP_SCREEN:
				break;
			case MainMenu_GUI_State.LEVEL_SELECTION_SCREEN:
				LevelSelectionScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.INAPP_LEVELS_SCREEN:
				InAppLevelsScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.INAPP_LIVES_SCREEN:
				InAppLivessScreen_BackButtonPressed ();
				break;
			case MainMenu_GUI_State.LOADING:
				break;
			default:
				Debug.LogWarning ("Should not be in default state : " + guiState.ToString ());
				break;
			}
		}
	}
	
	///////////////////////////
	///////////////////////////
	// Utils
	///////////////////////////
	protected string GetCommonGarlezoUrlParameters () {
		// Builds the query string appended to the external links, shaped like
		// g=<name>&V=V<version>&pf=ANDROID&id=<device id>&lg=EN. Without an AdManager it returns
		// empty and the links open with nothing after their fixed part.
		if (AdManager.manager == null) {
			return string.Empty; // case should not...
		}
		
		string platformForStats = string.Empty;
		
		platformForStats = "ANDROID";
		
		if (string.IsNullOrEmpty (platformForStats)) {
			platformForStats = "UNKNOWN";
		}
		
		// lg takes the first two letters of the SystemLanguage enum name, upper-cased: English
		// gives EN, French gives FR.
		return "g=" + AdManager.manager.applicationNameOnServer + "&V=V" + AdManager.manager.applicationVersionOnServer + "&pf=" + platformForStats + "&id=" + SystemInfo.deviceUniqueIdentifier + "&lg=" + Application.systemLanguage.ToString().Substring(0,2).ToUpper();
	}
	
	///////////////////////////
	///////////////////////////
	// Title Screen Management
	///////////////////////////
	public GameObject titleScreen;
	
	protected string facebookUrl = "http://www.games.example/landing/redirect.asp";
	public GameObject titleScreen_FacebookButton;
	
	public GameObject titleScreen_MoreGamesButton;
	
	/// <summary>
	/// Both link buttons appear only when Application.internetReachability reports a network. This
	/// is checked each time the title screen opens, not continuously.
	/// </summary>
	protected void ShowTitleScreen () {
		titleScreen.SetActive (true);
		if (titleScreen_MoreGamesButton != null) {
			bool isOnMarket = Application.internetReachability != NetworkReachability.NotReachable;
			titleScreen_MoreGamesButton.SetActive (isOnMarket);
		}
		if (titleScreen_FacebookButton != null) {
			titleScreen_FacebookButton.SetActive (Application.internetReachability != NetworkReachability.NotReachable);
		}
	}
	
	protected void HideTitleScreen () {
		titleScreen.SetActive (false);
	}
	
	public void TitleScreen_LevelSelectionButtonPressed () {
		guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
	}
	
	public void TitleScreen_OptionsButtonPressed () {
		guiState = MainMenu_GUI_State.OPTION_SCREEN;
	}
	
	public void TitleScreen_MoreGamesButtonPressed () {
		// Opens the games list in the system browser, with the common parameters after the
		// question mark.
		Application.OpenURL (moreGamesURL + "?" + GetCommonGarlezoUrlParameters ());
	}
	
	public void TitleScreen_FacebookButtonPressed () {
		// Adds the Action=FACEBOOK parameter ahead of the common ones.
		Application.OpenURL (facebookUrl + "?Action=FACEBOOK&" + GetCommonGarlezoUrlParameters ());
	}
	
	///////////////////////////
	///////////////////////////
	// Option Screen Management
	///////////////////////////
	public GameObject optionsScreen;
	
	public UISprite soundButton_On;
	public UISprite soundButton_Off;
	
	public UISprite musicButton_On;
	public UISprite musicButton_Off;
	
	public AudioSource audioSourceButtonForward;
	public AudioSource audioSourceButtonBackward;
	
	/// <summary>
	/// Syncs the on/off sprites with OptionsManager before activating, so the screen opens showing
	/// the current settings.
	/// </summary>
	protected void ShowOptionsScreen () {
		DisplayCorrectSwitchSoundButton ();
		DisplayCorrectSwitchMusicButton ();
		
		optionsScreen.SetActive (true);
	}
	
	protected void HideOptionsScreen () {
		optionsScreen.SetActive (false);
	}
	
	public void OptionsScreen_AboutButtonPressed () {
		guiState = MainMenu_GUI_State.ABOUT_SCREEN;
	}
	
	public void OptionsScreen_BackButtonPressed () {
		guiState = MainMenu_GUI_State.TITLE_SCREEN;
	}
	
	// DEBUG : 
	public void OptionsScreen_ResetTutorial () {
		// Clears the help flag as well, so the next level tap opens the help screen first.
		WallBreaker_TutorialManager.ResetTutorial ();
		PlayerPrefs.SetInt(PLAYERPREFS_HELP_ALREADY_DISPLAYED, 0);
	}
	
	/// <summary>
	/// PlayerPrefs key: 0 or missing means the help screen has not been closed yet;
	/// HelpScreen_BackButtonPressed writes 1.
	/// </summary>
	public const string PLAYERPREFS_HELP_ALREADY_DISPLAYED = "HELP_ALREADY_DISPLAYED";
	
	public void OptionsScreen_RestorePurchaseButtonPressed () {
		// Does nothing when no store manager exists.
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.RestoreAllTransactions ();
		}
	}
	
	/// <summary>
	/// The click sound is picked from the state before the toggle: sounds on plays the backward
	/// sound, sounds off plays the forward one. It plays only while this component is enabled and
	/// both sources are assigned; the toggle and sprite update happen regardless.
	/// </summary>
	public void SwitchSoundButtonPressed () {
		if (enabled && audioSourceButtonForward != null && audioSourceButtonBackward != null) {
			if (OptionsManager.manager.isSoundsOn) {
				audioSourceButtonBackward.Play ();
			} else {
				audioSourceButtonForward.Play ();
			}
		}
		OptionsManager.manager.SwitchSounds ();
		DisplayCorrectSwitchSoundButton ();
	}
	
	/// <summary>
	/// Exactly one of the two sprites is enabled, matching OptionsManager.isSoundsOn.
	/// </summary>
	private void DisplayCorrectSwitchSoundButton () {
		bool isOn = OptionsManager.manager.isSoundsOn;
		soundButton_On.enabled = isOn;
		soundButton_Off.enabled = !isOn;
	}
	
	/// <summary>
	/// Same pattern as the sound switch, except the click also requires sounds to be on; music on
	/// plays the backward sound, music off the forward one.
	/// </summary>
	public void SwitchMusicButtonPressed () {
		if (enabled && OptionsManager.manager.isSoundsOn && audioSourceButtonForward != null && audioSourceButtonBackward != null) {
			if (OptionsManager.manager.isMusicOn) {
				audioSourceButtonBackward.Play ();
			} else {
				audioSourceButtonForward.Play ();
			}
		}
		OptionsManager.manager.SwitchMusic ();
		DisplayCorrectSwitchMusicButton ();
	}
	
	private void DisplayCorrectSwitchMusicButton () {
		bool isOn = OptionsManager.manager.isMusicOn;
		musicButton_On.enabled = isOn;
		musicButton_Off.enabled = !isOn;
	}
	
	///////////////////////////
	///////////////////////////
	// About Screen Management
	///////////////////////////
	public GameObject aboutScreen;
	
	protected void ShowAboutScreen () {
		aboutScreen.SetActive (true);
	}
	
	protected void HideAboutScreen () {
		aboutScreen.SetActive (false);
	}
	
	public void AboutScreen_BackButtonPressed () {
		// Returns to options, the screen About is opened from.
		guiState = MainMenu_GUI_State.OPTION_SCREEN;
	}
	
	////////////////////////////////////
	////////////////////////////////////
	// Level Selection Screen Management
	////////////////////////////////////
	public GameObject levelSelectionScreen;
	public UIGrid levelButtonsGrid;
	
	
	public Transform levelButtonsOnMapParent;
	
	public float spaceBetweenLevelButtons = 200f; // in unity units
	public SmoothPath mapSmoothPath;
	public SmoothTextured2DPath mapSmoothTextured2DPath;
	public SmoothTextured2DPath mapSmoothTextured2DPathGreen;
	public string levelButtonPrefabCode;
	public UILabel levelSelectionScreen_livesCountLabel;
	public UISprite levelSelectionScreen_PlusIcon;
	public UILabel levelSelectionScreen_bestScoreLabel;
	public GameObject levelSelectionInAppButton;
	public Transform levelSelectionScreen_LandingView_MapTransform;
	
	public PinchInput mapPinchInput;
	/// <summary>
	/// Bounds for mapCurrentScale; ScaleLevelSelectionMap clamps to them.
	/// </summary>
	public float mapMinScale = 0.2f;
	public float mapCurrentScale = 1f;
	public float mapMaxScale = 5f;
	
	/// <summary>
	/// Opens the map scrolled to the last played level and starts listening for pinches.
	/// HideLevelSelectionScreen removes that listener, and the guiState setter runs Hide between
	/// any two Shows.
	/// </summary>
	protected void ShowLevelSelectionScreen () {
		levelSelectionInAppButton.SetActive (false); // no in app button for now.
		
		levelSelectionScreen.SetActive (true);
		
		if (WallBreaker_LevelsManager.manager != null && levelSelectionScreen_LandingView_MapTransform != null) {
			// Searches every level button under the map, at any depth, for the one whose
			// levelNumber equals lastPlayedLevelIndex. FirstOrDefault gives null when none
			// matches, and the map then stays where it was.
			WallBreaker_MainMenu_LevelButton[] allLevels = levelSelectionScreen_LandingView_MapTransform.gameObject.GetComponentsInChildren<WallBreaker_MainMenu_LevelButton> ();
			WallBreaker_MainMenu_LevelButton lastPlayedLevel = allLevels.Where (levelButton => levelButton.levelNumber == WallBreaker_LevelsManager.manager.lastPlayedLevelIndex).FirstOrDefault ();
			if (lastPlayedLevel != null) {
				// Moving the map by minus the button's local position puts that button at the map
				// parent's origin, provided the button is a direct child and the map scale is 1.
				levelSelectionScreen_LandingView_MapTransform.localPosition = - lastPlayedLevel._transform.localPosition;
			}
		}
		

		if (mapPinchInput != null) {
			mapPinchInput.onPinch += ScaleLevelSelectionMap;
		}
	}
	
	protected void HideLevelSelectionScreen () {
		levelSelectionScreen.SetActive (false);
		
		if (mapPinchInput != null) {
			mapPinchInput.onPinch -= ScaleLevelSelectionMap;
		}
	}
	
	/// <summary>
	/// Only the per-frame delta is used, scaled by 0.01 and clamped. Example: at scale 1 a delta of
	/// 50 gives 1.5; at 4.8 the same delta gives 5.3, clamped to mapMaxScale 5. Z stays 1 so the
	/// flat map keeps its depth.
	/// </summary>
	protected void ScaleLevelSelectionMap (float deltaFromBeginning, float deltaForFrame) {
		mapCurrentScale = Mathf.Clamp (mapCurrentScale + deltaForFrame * 0.01f, mapMinScale, mapMaxScale);
		
		
		levelSelectionScreen_LandingView_MapTransform.localScale = new Vector3 (mapCurrentScale, mapCurrentScale, 1);
	}
	
	/// <summary>
	/// Lays out one button per level along mapSmoothPath, then sizes the two path meshes to the
	/// buttons. It needs the pool manager and all path references, but checks only the levels
	/// manager and the button parent.
	/// </summary>
	protected void BuildLevelsGrid () {
		if (WallBreaker_LevelsManager.manager != null) {
			if (levelButtonsOnMapParent != null) {
				// -1 means no level is finished; it ends as the highest finished index, even if
				// earlier levels are not finished.
				int lastLevelIndexAlreadyFinished = -1;
				
				Transform parentTransform = levelButtonsOnMapParent;
				
				// Distance of each button along the path: with spacing 200 and three levels, 0,
				// 200 and 400.
				float[] localScalarOnPath = new float[WallBreaker_LevelsManager.manager.levels.Count];
				for (int i = 0 ; i < WallBreaker_LevelsManager.manager.levels.Count ; i ++ ) {
					localScalarOnPath[i] = i * spaceBetweenLevelButtons;
				}
				
				// One position per distance, in the path's local space and indexed like levels.
				List<Vector3> localPathPositions = mapSmoothPath.GetLocalPositionsForValues (localScalarOnPath);
				
				
				// Each pooled button is placed at the path point's x and z, mapped to local x and
				// y, so the path is read as lying in its XZ plane.
				for (int i = 0 ; i < WallBreaker_LevelsManager.manager.levels.Count ; i ++ ) {
					
					// setup stats
					WallBreaker_LevelsManager.LevelData levelData = WallBreaker_LevelsManager.manager.levels [i];
					
					// create instance
					GameObject levelButtonGO = GameObjectPoolManager.manager.CreateNewInstanceOf (levelButtonPrefabCode, new Vector3 (localPathPositions [i].x, localPathPositions [i].z, 0), parentTransform);
					
					WallBreaker_MainMenu_LevelButton levelButton = levelButtonGO.GetComponent<WallBreaker_MainMenu_LevelButton> ();
					// Gives a hierarchy name such as "03 - name - scene", with the index padded to
					// two digits.
					levelButtonGO.name = (i).ToString ("00") + " - " + levelData.levelName + " - " + levelData.sceneName;
					// Setup receives the index, the locked state as the inverse of unlocked, and
					// whether this is the last played level.
					levelButton.Setup (i,
						levelData.levelName,
						levelData.alreadyPlayed,
						!levelData.unlocked,
						levelData.bestScore,
						levelData.alreadyFinished,
						levelData.maxBloomNumber,
						levelData.fullBloomNumber,
						WallBreaker_LevelsManager.manager.lastPlayedLevelIndex == i);
					
					if (levelData.alreadyFinished) {
						lastLevelIndexAlreadyFinished = i;
					}
				}
				
				// The base path runs from the first button to the last: (count - 1) * spacing,
				// which is 400 for three levels.
				mapSmoothTextured2DPath.BuildPathMesh (((float) WallBreaker_LevelsManager.manager.levels.Count - 1)* spaceBetweenLevelButtons);
				
				// The green path reaches one button past the last finished level, capped at the
				// last button. With three levels at spacing 200, finished index 0 gives 200 and
				// finished index 2 gives min(3, 2) * 200 = 400. With nothing finished it is
				// hidden.
				if (lastLevelIndexAlreadyFinished >= 0) {
					mapSmoothTextured2DPathGreen.gameObject.SetActive (true);
					mapSmoothTextured2DPathGreen.BuildPathMesh (Mathf.Min (lastLevelIndexAlreadyFinished + 1, WallBreaker_LevelsManager.manager.levels.Count - 1) * spaceBetweenLevelButtons);
				} else {
					mapSmoothTextured2DPathGreen.gameObject.SetActive (false);
				}
				
				
				
			}
		} else {
			Debug.LogWarning ("WallBreaker_LevelsManager.manager is null");
		}
	}
	
	protected void InitLevelSelectionScreen () {
		// Needs a non-null levels manager, which Start checks before calling. The best-score label
		// shows only for a score above zero.
		if (WallBreaker_LevelsManager.manager.bestGlobalScore > 0) {
			levelSelectionScreen_bestScoreLabel.text = Localization.Get ("MAIN_MENU_LEVEL_SELECTION_BEST_SCORE_LABEL") + " " + WallBreaker_LevelsManager.manager.bestGlobalScore;
			levelSelectionScreen_bestScoreLabel.enabled = true;
		} else {
			levelSelectionScreen_bestScoreLabel.enabled = false;
		}

		BuildLevelsGrid ();
	}
	
	/// <summary>
	/// The level tapped while help had not been seen yet, replayed when help closes; -1 means none.
	/// </summary>
	protected int levelIndexToLoadAfterHelp = -1;
	
	/// <summary>
	/// These product codes both start purchases and are compared with the productCode of purchase
	/// events, so they must equal the codes the store manager reports.
	/// </summary>
	public string unlockLevelSelectionInAppCode = "UNLOCK_LEVEL_SELECTION";
	public string pack6LivesInAppCode = "PACK_6_LIVES";
	public string refillLivesInAppCode = "REFILL_LIVES";
	
	public void LevelSelectionScreen_LevelButtonPressed (int levelNumber) {
		// The index is recorded first so a first-time tap can resume after help. Once help has
		// been seen: an out-of-range index logs an error, a level that is neither unlocked nor
		// covered by the unlock purchase opens the levels store, no remaining lives opens the
		// lives store, and otherwise the level loads.
		levelIndexToLoadAfterHelp = levelNumber;
		if (PlayerPrefs.GetInt (PLAYERPREFS_HELP_ALREADY_DISPLAYED, 0) != 0) {
			if (0 <= levelNumber && levelNumber < WallBreaker_LevelsManager.manager.levels.Count) {
				
				WallBreaker_LevelsManager.LevelData levelStats = WallBreaker_LevelsManager.manager.levels [levelNumber];
				
				// Test si le niveau est dispo
				bool isLevelPurchased = NonConsumableProductsManager.manager.IsNonConsumableProductPurchased (unlockLevelSelectionInAppCode);
				bool isLevelUnlocked = levelStats.unlocked || isLevelPurchased;
				if (isLevelUnlocked) {
					if (WallBreaker_LevelsManager.manager.HasRemainingLives ()) {
						// LOADING is set before LoadLevel so the loading screen is already active
						// when loading starts.
						guiState = MainMenu_GUI_State.LOADING;
						WallBreaker_LevelsManager.manager.LoadLevel (levelNumber, false);
					} else {
						LevelSelectionScreen_InAppLivesButtonPressed ();
					}
				} else {
					// levelSelectionScreen (not all levels are unlocked) => go to level_selection screen
					LevelSelectionScreen_InAppLevelsButtonPressed ();
				}
			} else {
				Debug.LogError ("levelNumber(" + levelNumber.ToString () + ") is outOfBound");
			}
		} else {
			guiState = MainMenu_GUI_State.HELP_SCREEN;
		}
	}
	
	public void LevelSelectionScreen_HelpButtonPressed () {
		guiState = MainMenu_GUI_State.HELP_SCREEN;
	}
	
	public void LevelSelectionScreen_InAppLevelsButtonPressed () {
		guiState = MainMenu_GUI_State.INAPP_LEVELS_SCREEN;
	}
	
	public void LevelSelectionScreen_InAppLivesButtonPressed () {
		// Opens the lives store only when no lives remain; with lives left the tap does nothing.
		if (WallBreaker_LevelsManager.manager != null) {
			if (!WallBreaker_LevelsManager.manager.HasRemainingLives ()) {
				guiState = MainMenu_GUI_State.INAPP_LIVES_SCREEN;
			}
		}
	}
	
	public void LevelSelectionScreen_BackButtonPressed () {
		guiState = MainMenu_GUI_State.TITLE_SCREEN;
	}
	
	///////////////////////////
	///////////////////////////
	// Help Screen Management
	///////////////////////////
	public GameObject helpScreenPage1;
	public GameObject helpScreenPage2;
	
	protected void ShowHelpScreen () {
		ShowHelpPage1 ();
	}
	
	protected void HideHelpScreen () {
		helpScreenPage1.SetActive (false);
		helpScreenPage2.SetActive (false);
	}
	
	/// <summary>
	/// Public so page buttons can flip pages; exactly one page is active after either call.
	/// </summary>
	public void ShowHelpPage1 () {
		helpScreenPage1.SetActive (true);
		helpScreenPage2.SetActive (false);
	}
	
	public void ShowHelpPage2 () {
		helpScreenPage1.SetActive (false);
		helpScreenPage2.SetActive (true);
	}
	
	public void HelpScreen_BackButtonPressed () {
		// On a later close this just returns to level selection.
		if (PlayerPrefs.GetInt (PLAYERPREFS_HELP_ALREADY_DISPLAYED, 0) != 0) {
			guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
		} else {
			// The flag is written before the replay call; otherwise
			// LevelSelectionScreen_LevelButtonPressed would send the player straight back to help.
			PlayerPrefs.SetInt(PLAYERPREFS_HELP_ALREADY_DISPLAYED, 1);
			// Level selection is shown first, so a locked level, the lives store or the loading
			// screen replaces it during the replay. With no lives left, the remembered level is
			// not replayed.
			guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
			if (WallBreaker_LevelsManager.manager.HasRemainingLives ()) {
				if (levelIndexToLoadAfterHelp >= 0) {
					LevelSelectionScreen_LevelButtonPressed (levelIndexToLoadAfterHelp);
				}
			}
		}
	}
	
	///////////////////////////
	///////////////////////////
	// InApp Levels Screen Management
	///////////////////////////
	public GameObject inAppLevelsScreen;
	
	/// <summary>
	/// Purchase callbacks reach this screen only while it is open; HideInAppLevelsScreen
	/// unsubscribes.
	/// </summary>
	protected void ShowInAppLevelsScreen () {
		inAppLevelsScreen.SetActive (true);
		
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent += OnInAppLevelSelectionPurchasedSuccessfuly;
		}
	}

	protected void HideInAppLevelsScreen () {
		inAppLevelsScreen.SetActive (false);
		
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent -= OnInAppLevelSelectionPurchasedSuccessfuly;
		}
	}
	
	public void InAppLevelsScreen_PurchaseInAppLevelsButtonPressed () {
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.StartPurchasing (unlockLevelSelectionInAppCode);
		}
	}
	
	protected void OnInAppLevelSelectionPurchasedSuccessfuly (string productCode, int number) {
		// Ignores other products. The grid is rebuilt from the current level data, then the screen
		// returns to level selection.
		if (productCode == unlockLevelSelectionInAppCode) {
			BuildLevelsGrid ();
			// back to LevelSelectionScreen ?
			guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
		}
	}
	
	public void InAppLevelsScreen_BackButtonPressed () {
		guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
	}
	
	///////////////////////////
	///////////////////////////
	// InApp Lives Screen Management
	///////////////////////////
	public GameObject inAppLivesScreen;
	public UILabel inAppLivesScreen_BuyButton_DefaultLabel;
	public UILabel inAppLivesScreen_BuyButton_ValueLabel;
	public UILabel inAppLivesScreen_livesCountLabel;
	
	/// <summary>
	/// Shows the refill product's price on the buy button when the store knows that product. With
	/// no store manager, or an unknown product, the default label shows instead. The purchase
	/// subscription here is undone in HideInAppLivesScreen.
	/// </summary>
	protected void ShowInAppLivesScreen () {
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent += OnLivesPurchasedSuccessfuly;
			
			StoreKitCustomManager.PRODUCT p = StoreKitCustomManager.manager.GetProdFromCode (refillLivesInAppCode);			
			if (p != null) {
				// set the correct stuff

				if (inAppLivesScreen_BuyButton_ValueLabel != null) {
					inAppLivesScreen_BuyButton_ValueLabel.text = p.GetPrice ();
					inAppLivesScreen_BuyButton_ValueLabel.cachedGameObject.SetActive (true);
				}
				if (inAppLivesScreen_BuyButton_DefaultLabel != null) {
					inAppLivesScreen_BuyButton_DefaultLabel.cachedGameObject.SetActive (false);
				}
			} else {
				if (inAppLivesScreen_BuyButton_ValueLabel != null) {
					inAppLivesScreen_BuyButton_ValueLabel.cachedGameObject.SetActive (false);
				}
				if (inAppLivesScreen_BuyButton_DefaultLabel != null) {
					inAppLivesScreen_BuyButton_DefaultLabel.cachedGameObject.SetActive (true);
				}
			}
		} else {
			// case not on the market
			if (inAppLivesScreen_BuyButton_ValueLabel != null) {
				inAppLivesScreen_BuyButton_ValueLabel.cachedGameObject.SetActive (false);
			}
			if (inAppLivesScreen_BuyButton_DefaultLabel != null) {
				inAppLivesScreen_BuyButton_DefaultLabel.cachedGameObject.SetActive (true);
			}
		}
		
		
		
		inAppLivesScreen.SetActive (true);
	}
	
	protected void HideInAppLivesScreen () {
		inAppLivesScreen.SetActive (false);
		
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent -= OnLivesPurchasedSuccessfuly;
		}
	}
	
	public void InAppLivesScreen_Purchase6LivesButtonPressed () {
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.StartPurchasing (pack6LivesInAppCode);
		}
	}
	
	public void InAppLivesScreen_PurchaseRefillLivesButtonPressed () {
		if (StoreKitCustomManager.manager != null) {
			StoreKitCustomManager.manager.StartPurchasing (refillLivesInAppCode);
		}
	}
	
	protected void OnLivesPurchasedSuccessfuly (string productCode, int number) {
		// The pack product adds the event's number of lives and keeps this screen open. The refill
		// restores the initial stock and returns to level selection, and other product codes are
		// ignored.
		if (productCode == pack6LivesInAppCode) {
			WallBreaker_LevelsManager.manager.AddInAppLives (number);
		}
		if (productCode == refillLivesInAppCode) {
			WallBreaker_LevelsManager.manager.RefillLivesToInitialStock ();
			// go back to level selection
			InAppLivessScreen_BackButtonPressed ();
		}
	}
	
	public void InAppLivessScreen_BackButtonPressed () {
		// Used both by the back button and after a refill purchase.
		guiState = MainMenu_GUI_State.LEVEL_SELECTION_SCREEN;
	}
	
	///////////////////////////
	///////////////////////////
	// Loading Management
	///////////////////////////
	public GameObject loadingScreen;
	
	protected void ShowLoadingScreen () {
		loadingScreen.SetActive (true);
	}
	
	protected void HideLoadingScreen () {
		loadingScreen.SetActive (false);
	}
	

	/// <summary>
	/// Turns off every screen and removes the pinch and purchase handlers, so only what the next
	/// Show adds stays subscribed; removing a handler that was never added is a no-op for C#
	/// events. ContextMenu lets it be run from the component's inspector menu.
	/// </summary>
	[ContextMenu ("Hide")]
	protected virtual void Hide () {
		HideTitleScreen ();
		HideOptionsScreen ();
		HideAboutScreen ();
		HideLevelSelectionScreen ();
		HideHelpScreen ();
		HideInAppLevelsScreen ();
		HideInAppLivesScreen ();
		HideLoadingScreen ();
	}
}
