/*
 * Drives the in-level interface by following the level game manager's game state. Each game state
 * maps to one GUI state, and the class shows that state's screen: the playing HUD, pause, in-app
 * purchase, level fail, end-game fail, end-game success or loading. Every change of GUI state
 * first runs Hide, which closes all screens, so only the newly chosen screen stays open. The show
 * and hide methods also add and remove the store purchase handler and the per-frame tutorial
 * handler. Other code pushes HUD values in through the public Set methods, and button handlers
 * either forward to the game, levels, options and store managers or switch the GUI state directly.
 * Start reads the level game manager's state and subscribes to its changes, so that manager must
 * exist by then.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


/// <summary>
/// One instance is published through the static manager property; a second instance removes its own
/// component in Awake.
/// </summary>
public class WallBreaker_Level_GuiManager : MonoBehaviour_CustomBase {
	
	/// <summary>
	/// Every value except NONE has its own Show method, which the guiState setter picks after
	/// hiding everything.
	/// </summary>
	public enum Level_GUI_State  {
		NONE,
		PLAYING,
		PAUSE,
		IN_APP,
		LEVEL_FAIL,
		END_GAME_FAIL,
		END_GAME_SUCCESS,
		LOADING
	}


	//----------------------------------------------------------------------------------------------


	private static WallBreaker_Level_GuiManager 	_manager;

	/// <summary>
	/// Dimming overlay placed behind modal screens. Its alpha is tweened up to 0.7 to show it and
	/// down to 0 to hide it.
	/// </summary>
	public GameObject								screenDarker;
	/// <summary>
	/// Length of each darker fade, used for both fading in and fading out.
	/// </summary>
	[Range(0f, 1f)]
	public float									screenDarker_AnimationDuration = 1f;
	public UISprite									screenDarker_UISprite;

	/// <summary>
	/// Its activeHeight turns screen pixel positions into UI units for the tutorial helper.
	/// </summary>
	public UIRoot									uiRoot;
	
	
	/// <summary>
	/// Backing field for guiState. Only AdaptToNewGameState writes it directly, to force NONE
	/// without running the setter.
	/// </summary>
	private Level_GUI_State							_guiState;
	
	
	//----------------------------------------------------------------------------------------------
	// START AND DESTROY ---------------------------------------------------------------------------


	protected virtual void Awake() {
		// The first instance to wake becomes the shared manager. Later instances log an error and
		// destroy only this component, not their game object.
		if ( manager == null ) manager = this;
		else {
			Debug.LogError("More than one WallBreaker_Level_GuiManager, destroying this one.");
			Destroy(this);
			return;
		}
	}

	
	//----------------------------------------------------------------------------------------------
	// SETTERS -------------------------------------------------------------------------------------
	
	public static WallBreaker_Level_GuiManager manager {
		get { return _manager;         }
		private set { _manager = value; }
	}
	
	
	protected void ShowScreenDarker() {
		screenDarker.SetActive(true);
		// Activates the overlay before fading it to 0.7, because an inactive object would not be
		// drawn during the fade.
		TweenAlpha.Begin(screenDarker, screenDarker_AnimationDuration, 0.7f);
	}
	
	protected void HideScreenDarker() {
		// Fades to transparent but leaves the object active. ScreenDarkerAlphaCheck turns it off
		// once the alpha has reached exactly 0.
		TweenAlpha.Begin(screenDarker, screenDarker_AnimationDuration, 0f);
	}


	/// <summary>
	/// Finds the sprite on first use if it was not assigned. The overlay is deactivated only when
	/// fully transparent, so calling this in the middle of a fade changes nothing.
	/// </summary>
	public void ScreenDarkerAlphaCheck() {
		if ( screenDarker_UISprite == null ) {
			screenDarker_UISprite = screenDarker.GetComponent<UISprite>();
		}
		
		if ( screenDarker_UISprite != null && screenDarker_UISprite.alpha == 0f ) {
			screenDarker.SetActive(false);
		}
	}
	
	//----------------------------------------------------------------------------------------------

	protected void Start() {

		// The current state is applied before subscribing, so the GUI matches the game even if no
		// state change is ever raised.
		AdaptToNewGameState(WallBreaker_Level_GameManager.manager.gameState);

		WallBreaker_Level_GameManager.manager.onGameStateChange += AdaptToNewGameState;

		if ( WallBreaker_LevelsManager.manager != null ) {
			// Passing the same value as both current and old gives a delta of 0, so the label is
			// set without spawning a lives change popup.
			SetLivesCount(WallBreaker_LevelsManager.manager.lives,WallBreaker_LevelsManager.manager.lives);
			WallBreaker_LevelsManager.manager.onLivesCountChange += SetLivesCount;
		}
		else {
			// Without a levels manager the label shows 0 and no lives handler is registered.
			SetLivesCount(0,0);
		}

	}
	
	protected void OnDestroy() {
		if ( WallBreaker_LevelsManager.manager != null ) {
			// Removes the lives handler so the levels manager does not keep calling into a
			// destroyed component.
			WallBreaker_LevelsManager.manager.onLivesCountChange -= SetLivesCount;
		}
	}
	
	//----------------------------------------------------------------------------------------------

	public Level_GUI_State guiState {
		
		get { return _guiState;  }
		private set {
			// Assigning the current value does nothing. Any other value hides every screen before
			// showing the new one, so screens never stack.
			if ( value != _guiState ) {
				_guiState = value;
				
				Hide();

				switch ( value ) {
					case Level_GUI_State.NONE:
						
						// NONE leaves everything hidden by the Hide call above.
						break;
						
					case Level_GUI_State.PLAYING:
						ShowPlaying();
						break;
						
					case Level_GUI_State.PAUSE:
						ShowPauseScreen();
						break;
					
					case Level_GUI_State.IN_APP:
						ShowInAppScreen();
						break;

					case Level_GUI_State.LEVEL_FAIL:
						ShowLevelFailScreen();
						break;

					case Level_GUI_State.END_GAME_FAIL:
						ShowEndGameFailScreen();
						break;

					case Level_GUI_State.END_GAME_SUCCESS:
						ShowEndGameSuccessScreen();
						break;

					case Level_GUI_State.LOADING:
						ShowLoadingScreen();
						break;

					default:
						// Reached only for a value not listed above, so nothing is shown after the
						// Hide call.
						Debug.LogWarning("Should not be in default state : "+value.ToString());
						
						break;
				}
			}
		}
	}

	//----------------------------------------------------------------------------------------------

	private void AdaptToNewGameState(  WallBreaker_Level_GameManager.GameState newGameState ) {
		// Every game state change first clears the screens and the GUI state, so a new state that
		// maps to the same GUI state shows its screen again; WAITING_FOR_START_GAME then leaves the
		// GUI with nothing shown.
		Hide();
		// Writing the field instead of the property skips the setter. The assignments below then
		// always differ from NONE, so the setter hides everything again and shows the chosen
		// screen.
		_guiState = Level_GUI_State.NONE;
		
		switch ( newGameState ) {
			case WallBreaker_Level_GameManager.GameState.WAITING_FOR_START_GAME:
				
				break;
			
			case WallBreaker_Level_GameManager.GameState.SUCCESS:
				guiState = Level_GUI_State.END_GAME_SUCCESS;
				
				break;
			
			case WallBreaker_Level_GameManager.GameState.FAIL:
				// A failed level and losing every ball both open the same level fail screen.
				guiState = Level_GUI_State.LEVEL_FAIL;
				
				break;

			case WallBreaker_Level_GameManager.GameState.ALL_BALLS_LOST:
				guiState = Level_GUI_State.LEVEL_FAIL;
				
				break;
			
			case WallBreaker_Level_GameManager.GameState.LOADING_SCENE:
				// The loading screen dims the view while the loading screen object is shown.
				guiState = Level_GUI_State.LOADING;
				
				break;
			
			case WallBreaker_Level_GameManager.GameState.PLAYING:
				guiState = Level_GUI_State.PLAYING;
				
				break;
			
			case WallBreaker_Level_GameManager.GameState.PAUSE:
				guiState = Level_GUI_State.PAUSE;
				
				break;
			
			default:
				Debug.LogWarning("Should not be in default state : "+newGameState.ToString());
				
				break;
		}

	}



	//----------------------------------------------------------------------------------------------
	// PLAYING -------------------------------------------------------------------------------------

	
	//----------------------------------------
	// TOP BAR
	
	public GameObject								livesDisplay;
	/// <summary>
	/// HUD pieces switched on and off together by the playing, pause, fail and success screens.
	/// </summary>
	public GameObject								scoreDisplay;
	public GameObject								pauseButton;	

	public UILabel									objectiveLabel;
	public UILabel									livesLabel;
	public UILabel									scoreLabel;
	public UILabel									greenRateLabel;
	public UILabel									timeLabel;

	/// <summary>
	/// At most one of these is left active by SetComboDataIndexDisplay.
	/// </summary>
	public GameObject								comboSpriteDisplay_None;
	public GameObject								comboSpriteDisplay_0;
	public GameObject								comboSpriteDisplay_1;
	public GameObject								comboSpriteDisplay_2;
	public GameObject								comboSpriteDisplay_3;

	
	/// <summary>
	/// Each placeholder is the parent for a pooled popup, and the code string next to it names the
	/// pool entry to spawn.
	/// </summary>
	public Transform								levelNameSpawnPlaceholder;
	public string									levelNameCode; 
	
	public Transform								livesIncreaseSpawnPlaceholder;
	public string									livesIncreaseCode;
	
	public Transform								scoreIncreaseSpawnPlaceholder;
	public string									scoreIncreaseCode;


	//------------

	public UILabel									endGameSuccess_LevelBestScore;

	/// <summary>
	/// The index suffix on each icon matches a bloom slot. Support icons stand for the level's
	/// bloom slots, and Done icons for slots already fully bloomed.
	/// </summary>
	public GameObject								lotusDisplay;
	public GameObject								bloomAbleElementIcon_Support_0;
	public GameObject								bloomAbleElementIcon_Support_1;
	public GameObject								bloomAbleElementIcon_Support_2;
	public GameObject								bloomAbleElementIcon_Done_0;
	public GameObject								bloomAbleElementIcon_Done_1;
	public GameObject								bloomAbleElementIcon_Done_2;

	
	//-------------------------
	
	protected void ShowLevelBestScore() {
		// Shown only when the current level has a best score above 0. Otherwise the label keeps
		// the hidden state that Hide gave it.
		if ( endGameSuccess_LevelBestScore != null && WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.GetCurrentLevelData().bestScore > 0) {
			endGameSuccess_LevelBestScore.text = Localization.Get("INGAME_ENDGAME_SUCCESS_LEVEL_BEST_SCORE_LABEL") + " " + WallBreaker_LevelsManager.manager.GetCurrentLevelData().bestScore;
			endGameSuccess_LevelBestScore.cachedGameObject.SetActive(true);
		}
	}
	
	protected void HideLevelBestScore() {
		if ( endGameSuccess_LevelBestScore != null ) {
			endGameSuccess_LevelBestScore.cachedGameObject.SetActive(false);
		}
	}
	
	
	//-------------------------
	
	protected void ShowLotusDisplay() {
		if ( WallBreaker_LevelsManager.manager != null ) {

			// Slot i gets a support icon when i is below the level's maximum. For example, a
			// maximum of 2 turns on slots 0 and 1 and turns off slot 2.
			int levelMaxBloomNumber = WallBreaker_LevelsManager.manager.GetCurrentLevelData().maxBloomNumber;
			if ( bloomAbleElementIcon_Support_0 != null ) {
				bloomAbleElementIcon_Support_0.SetActive( 0 < levelMaxBloomNumber );
			}
			if( bloomAbleElementIcon_Support_1 != null ) {
				bloomAbleElementIcon_Support_1.SetActive( 1 < levelMaxBloomNumber );
			}
			if ( bloomAbleElementIcon_Support_2 != null ) {
				bloomAbleElementIcon_Support_2.SetActive( 2 < levelMaxBloomNumber );
			}
			
			if ( WallBreaker_Level_GameManager.manager != null ) {
				// Slot i counts as done when i is below both the full bloom count and the maximum.
				// A count of 3 with a maximum of 2 marks only slots 0 and 1 as done.
				int levelCurrentFullBloomCount = WallBreaker_Level_GameManager.manager.levelCurrentFullBloomCount;
				
				if ( bloomAbleElementIcon_Done_0 != null ) {
					bloomAbleElementIcon_Done_0.SetActive( 0 < levelCurrentFullBloomCount && 0 < levelMaxBloomNumber);
				}
				if( bloomAbleElementIcon_Done_1 != null ) {
					bloomAbleElementIcon_Done_1.SetActive( 1 < levelCurrentFullBloomCount && 1 < levelMaxBloomNumber);
				}
				if ( bloomAbleElementIcon_Done_2 != null ) {
					bloomAbleElementIcon_Done_2.SetActive(  2 < levelCurrentFullBloomCount && 2 < levelMaxBloomNumber);
				}
			}			
		}
		
		// The lotus container is shown even when the levels manager is absent and the icons were
		// left as they were.
		if ( lotusDisplay != null ) {
			lotusDisplay.SetActive(true);
		}
	}
	
	
	
	protected void HideLotusDisplay() {
		if ( lotusDisplay != null ) {
			lotusDisplay.SetActive(false);
		}
	}



	//-------------------------

	protected void ShowPlaying() {
		livesDisplay.SetActive(true);
		scoreDisplay.SetActive(true);
		pauseButton.SetActive(true);
		
		ShowLevelBestScore();
		
		
		// The level name popup spawns only on the first entry into PLAYING in this component's
		// life. The flag stays set while the placeholder is unassigned, so it can still spawn
		// later.
		if ( firstTimePlayingState && levelNameSpawnPlaceholder != null ) {
			firstTimePlayingState = false;
			
			GameObject levelNameObject = GameObjectPoolManager.manager.CreateNewInstanceOf( levelNameCode,Vector3.zero,Vector3.zero,Vector3.one, levelNameSpawnPlaceholder);
			
			UILabel labelName = levelNameObject.GetComponentInChildren<UILabel>();
			if( labelName != null && WallBreaker_LevelsManager.manager != null) {
				labelName.text = WallBreaker_LevelsManager.manager.GetCurrentLevelData().levelName;
			}
		}

		// When the first tutorial part is active, entering PLAYING hooks the helper arrow update
		// into the game manager's per-frame event.
		if ( drawArrowsOnDigitSides && GameManager.manager != null ) {
			GameManager.manager.OnUpdate += ManualUpdate_ArrowOnDigitSides;
		}
	}

	
	//-------------------------

	protected void HidePlaying() {
		livesDisplay.SetActive(false);
		scoreDisplay.SetActive(false);
		pauseButton.SetActive(false);
		
		HideLevelBestScore();

		// Undoes the subscription made in ShowPlaying, so the arrow helper stops updating on every
		// other screen.
		if ( drawArrowsOnDigitSides && GameManager.manager != null ) {
			GameManager.manager.OnUpdate -= ManualUpdate_ArrowOnDigitSides;
		}

		if ( sliderInputHelperTransform != null ) {
			sliderInputHelperTransform.gameObject.SetActive(false);
		}
	}
	

	//----------------------------------------

	
	public void SetObjectiveCount( int current, int total) {
		if ( objectiveLabel != null ) {
			// Shown as current over total, for example 3 and 10 give "3/10".
			objectiveLabel.text = current.ToString() + "/" + total.ToString();
		}
	}
	
	protected void SetLivesCount( int current, int old = 0) {

		// Difference between the new and old lives count. For example, going from 3 to 5 lives
		// spawns "+2", from 3 to 2 spawns "-1", and no change spawns no popup.
		int dteltaValue = current - old;
		if( livesLabel != null ) {
			livesLabel.text = current.ToString();
		}
		
		if ( dteltaValue != 0 &&  livesIncreaseSpawnPlaceholder != null ) {
			GameObject livesObject = GameObjectPoolManager.manager.CreateNewInstanceOf( livesIncreaseCode,Vector3.zero,Vector3.zero,Vector3.one, livesIncreaseSpawnPlaceholder);
			
			UILabel labelLives = livesObject.GetComponentInChildren<UILabel>();
			if( labelLives != null ) {
				labelLives.text = dteltaValue > 0 ?  "+"+dteltaValue.ToString() : dteltaValue.ToString() ;
			}
		}
	}
	





	public void SetScoreDisplay( int currentScore, int incrementApplyed = 0, int scoreMultiplier = 1) {
		if( scoreLabel != null ) {
			scoreLabel.text = currentScore.ToString();
		}
		
		// A nonzero increment spawns a pooled popup with its sign. For example, 150 shows "+150"
		// and -20 shows "-20".
		if ( incrementApplyed != 0 && scoreIncreaseSpawnPlaceholder != null ) {
			GameObject scoreObject = GameObjectPoolManager.manager.CreateNewInstanceOf( scoreIncreaseCode,Vector3.zero,Vector3.zero,Vector3.one, scoreIncreaseSpawnPlaceholder);
			
			UILabel labelScore = scoreObject.GetComponentInChildren<UILabel>();
			if( labelScore != null ) {
				labelScore.text = incrementApplyed > 0 ?  "+"+incrementApplyed.ToString() : incrementApplyed.ToString() ;
			}
			
		}
	}


	public void SetGreenRateDisplay( float greenRate = 0f ) {
		if ( greenRateLabel != null ) {
			// The rate is scaled by 1000 and rounded to a whole number, so 0.4567 becomes 456.7
			// and then "457".
			greenRateLabel.text = (greenRate*1000).ToString("#0.");
		}
	}
	
	public void SetComboDataIndexDisplay( int comboDataIndex = -1 ) {
		if ( comboSpriteDisplay_None != null ) {
			comboSpriteDisplay_None.SetActive(false);
		}
		if ( comboSpriteDisplay_0 != null ) {
			comboSpriteDisplay_0.SetActive(false);
		}
		if ( comboSpriteDisplay_1 != null ) {
			comboSpriteDisplay_1.SetActive(false);
		}
		if ( comboSpriteDisplay_2 != null ) {
			comboSpriteDisplay_2.SetActive(false);
		}
		if ( comboSpriteDisplay_3 != null ) {
			comboSpriteDisplay_3.SetActive(false);
		}
				
		// Any negative index shows the none sprite, indexes 0 to 2 show their own sprite, and
		// every index of 3 or more shares sprite 3, so an index of 5 shows sprite 3.
		if ( comboDataIndex < 0 ) {
			if ( comboSpriteDisplay_None != null ) {
				comboSpriteDisplay_None.SetActive(true);
			}
		}
		else if ( comboDataIndex == 0 ) {
			if ( comboSpriteDisplay_0 != null ) {
				comboSpriteDisplay_0.SetActive(true);
			}
		}
		else if ( comboDataIndex == 1 ) {
			if ( comboSpriteDisplay_1 != null ) {
				comboSpriteDisplay_1.SetActive(true);
			}
		}
		else if ( comboDataIndex == 2 ) {
			if ( comboSpriteDisplay_2 != null ) {
				comboSpriteDisplay_2.SetActive(true);
			}
		}
		else if ( comboDataIndex >= 3 ) {
			if ( comboSpriteDisplay_3 != null ) {
				comboSpriteDisplay_3.SetActive(true);
			}
		}
	}



	public void SetGameTime( float gameTime ) {
		if ( timeLabel != null ) {
			// Drops fractions of a second and shows minutes and zero-padded seconds. For example,
			// 125.7 becomes 125 seconds and then "2:05".
			int seconds = Mathf.FloorToInt(gameTime);
			timeLabel.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
		}
	}

	//----------------------------------------------------------------------------------------------
	// Common buttons

	public void Common_HomeButtonPressed() {
		Debug.Log("Common_HomeButtonPressed");

		WallBreaker_Level_GameManager.manager.GoToMainMenu();
		
	}
	
	public void Common_ReplayButtonPressed() {
		Debug.Log("Common_ReplayButtonPressed");

		WallBreaker_Level_GameManager.manager.ReplayLevel();
	}
	

	public void Common_PauseGameButtonPressed() {
		Debug.Log("Common_PauseGameButtonPressed");

		// The same button pauses while playing and resumes while paused, with a backward click for
		// pause and a forward click for resume. This method does not set guiState itself.
		if ( guiState == Level_GUI_State.PLAYING) {
			WallBreaker_Level_GameManager.manager.PauseGame();

			if ( enabled &&  OptionsManager.manager.isSoundsOn && audioSourceButtonBackward != null) {
				audioSourceButtonBackward.Play();
			}
		}
		else if ( guiState == Level_GUI_State.PAUSE  ) {
			WallBreaker_Level_GameManager.manager.ResumeGame();

			if ( enabled && OptionsManager.manager.isSoundsOn && audioSourceButtonForward != null ) {
				audioSourceButtonForward.Play();
			}
		}
	}

	//----------------------------------------------------------------------------------------------
	// END GAME SUCCESS ----------------------------------------------------------------------------
	
	
	public GameObject								endGameSuccessScreen;
	public UILabel									endGameSuccess_GlobalScore;
	
	//------------
	
	protected void ShowEndGameSuccessScreen() {
		// The success screen dims the view, keeps the lives and score HUD visible, and fills in
		// the global score, best score and bloom icons before opening.
		ShowScreenDarker();
		
		livesDisplay.SetActive(true);
		scoreDisplay.SetActive(true);

		if ( WallBreaker_LevelsManager.manager != null ) {
			// The global score label is left unchanged when there is no levels manager.
			endGameSuccess_GlobalScore.text = WallBreaker_LevelsManager.manager.currentGlobalScore.ToString();
		}
		
		ShowLevelBestScore();
		ShowLotusDisplay();
		
		endGameSuccessScreen.SetActive(true);
	}
	
	protected void HideEndGameSuccessScreen() {
		HideScreenDarker();
		
		livesDisplay.SetActive(false);
		scoreDisplay.SetActive(false);

		HideLevelBestScore();
		HideLotusDisplay();

		endGameSuccessScreen.SetActive(false);
	}

	
	public void EndGameScreen_NextLevelButtonPressed() {
		Debug.Log("EndGameScreen_NextLevelButtonPressed");

		WallBreaker_Level_GameManager.manager.GoToNextLevel();
	}

	//----------------------------------------------------------------------------------------------
	// LEVEL FAIL ----------------------------------------------------------------------------------
	
	
	public GameObject								levelFailScreen;
	
	//------------
	
	protected void ShowLevelFailScreen() {
		ShowScreenDarker();
		
		livesDisplay.SetActive(true);
		scoreDisplay.SetActive(true);
		
		levelFailScreen.SetActive(true);
	}
	
	protected void HideLevelFailScreen() {
		HideScreenDarker();
		
		livesDisplay.SetActive(false);
		scoreDisplay.SetActive(false);

		levelFailScreen.SetActive(false);
	}


	public void LevelFailScreen_ContinueButtonPressed() {
		// Continues only if both managers exist and lives remain. Otherwise it moves the GUI to
		// the purchase screen without changing the game state.
		if ( WallBreaker_Level_GameManager.manager != null && WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.HasRemainingLives() ) {
			WallBreaker_Level_GameManager.manager.ContinueGame();
		}
		else {
			guiState = Level_GUI_State.IN_APP;
		}
	}

	public void LevelFailScreen_InAppButtonPressed() {
		// Opens the purchase screen through the setter, which hides the fail screen first.
		guiState = Level_GUI_State.IN_APP;
	}

	public void LevelFailScreen_TerminateButtonPressed() {
		Common_HomeButtonPressed();
	}


	//----------------------------------------------------------------------------------------------
	// END GAME FAIL -------------------------------------------------------------------------------
	
	
	public GameObject								endGameFailScreen;
	public UILabel									finalLevelNameLabel;
	public UILabel									finalScoreValueLabel;
	
	//------------
	
	protected void ShowEndGameFailScreen() {
		// The end-game fail screen keeps only the score HUD visible, not the lives display.
		ShowScreenDarker();
		
		scoreDisplay.SetActive(true);

		if ( WallBreaker_LevelsManager.manager != null ) {
			finalScoreValueLabel.text = WallBreaker_LevelsManager.manager.currentGlobalScore.ToString();
			finalLevelNameLabel.text = WallBreaker_LevelsManager.manager.GetCurrentLevelData().levelName;
		}
		
		endGameFailScreen.SetActive(true);
	}
	
	protected void HideEndGameFailScreen() {
		HideScreenDarker();
		
		scoreDisplay.SetActive(false);

		endGameFailScreen.SetActive(false);
	}



	//----------------------------------------------------------------------------------------------
	// IN APP SCREEN -------------------------------------------------------------------------------
	
	
	public GameObject								inAppScreen;
	public GameObject								inAppScreen_ContinueGameButton;

	public string									pack6LivesInAppCode = "PACK_6_LIVES";
	public UILabel									inAppPack6Lives_DefaultLabel;
	public UILabel									inAppPack6Lives_ValueLabel;
	
	public string									refillLivesInAppCode = "REFILL_LIVES";
	
	//----------------------------------
	
	protected void ShowInAppScreen() {
		
		
		if ( StoreKitCustomManager.manager != null ) {
			// The purchase handler is added when this screen opens and removed by HideInAppScreen.
			// Every state change runs Hide before any Show, so the handler cannot pile up through
			// state changes.
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent += OnLivesPurchasedSuccessfuly;

			StoreKitCustomManager.PRODUCT product = StoreKitCustomManager.manager.GetProdFromCode(pack6LivesInAppCode);
			// Shows the store price when the product is known and has a non-empty price. Otherwise
			// the default label stands in.
			if ( product != null && !string.IsNullOrEmpty(product.GetPrice()) ) {
				inAppPack6Lives_DefaultLabel.cachedGameObject.SetActive(false);
				inAppPack6Lives_ValueLabel.cachedGameObject.SetActive(true);

				inAppPack6Lives_ValueLabel.text = product.GetPrice();
			}
			else {
				inAppPack6Lives_DefaultLabel.cachedGameObject.SetActive(true);
				inAppPack6Lives_ValueLabel.cachedGameObject.SetActive(false);
			}
		}

		// Continuing is offered only while lives remain.
		if ( WallBreaker_LevelsManager.manager != null && WallBreaker_LevelsManager.manager.HasRemainingLives() ) {
			inAppScreen_ContinueGameButton.SetActive(true);
		}
		else {
			inAppScreen_ContinueGameButton.SetActive(false);
		}

		ShowScreenDarker();

		scoreDisplay.SetActive(true);
		livesDisplay.SetActive(true);
		inAppScreen.SetActive(true);
	}
	
	protected void HideInAppScreen() {
		
		inAppScreen.SetActive(false);

		if ( StoreKitCustomManager.manager != null ) {
			// Removing a handler that was never added has no effect, so Hide can call this on
			// every state change.
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent -= OnLivesPurchasedSuccessfuly;
		}
		HideScreenDarker();

		scoreDisplay.SetActive(false);
		livesDisplay.SetActive(false);
	}
	
	//----------------------------------
	
	
	public void InAppScreen_BackButtonPressed() {
		// Returns to the level fail screen through the setter, which closes the purchase screen
		// and removes the purchase handler.
		guiState = Level_GUI_State.LEVEL_FAIL;
	}
	
	public void InAppScreen_ContinueGameButtonPressed() {
		WallBreaker_Level_GameManager.manager.ContinueGame();
	}
	
	
	public void InAppScreen_BuyLivesButtonPressed() {
		if ( StoreKitCustomManager.manager != null ) {
			StoreKitCustomManager.manager.StartPurchasing(pack6LivesInAppCode);
		}
	}
	public void InAppScreen_BuyRefillLivesButtonPressed() {
		if ( StoreKitCustomManager.manager != null ) {
			StoreKitCustomManager.manager.StartPurchasing(refillLivesInAppCode);
		}
	}
	
	//----------------------------------------------
	
	protected void OnLivesPurchasedSuccessfuly( string productCode, int number ) {
		if ( productCode == pack6LivesInAppCode ) {
			// The pack adds the purchased number of lives.
			WallBreaker_LevelsManager.manager.AddInAppLives(number);
		}
		
		if ( productCode == refillLivesInAppCode) {
			WallBreaker_LevelsManager.manager.RefillLivesToInitialStock();
			// After a refill the GUI goes straight back to the level fail screen, where Continue
			// can now succeed.
			InAppScreen_BackButtonPressed();
		}
		
		// This only turns the continue button on and never off; it is reset the next time the
		// purchase screen opens.
		if ( WallBreaker_LevelsManager.manager.HasRemainingLives() ) {
			inAppScreen_ContinueGameButton.SetActive(true);
		}
	}
	
	//----------------------------------------------------------------------------------------------
	// PAUSE SCREEN --------------------------------------------------------------------------------

	
	public GameObject								pauseScreen;
	public UISprite									soundButton_On;
	public UISprite									soundButton_Off;
	public UISprite									musicButton_On;
	public UISprite									musicButton_Off;
	
	public GameObject								pauseScreen_ReplayButton;
	
	//-------------------------
	
	public AudioSource										audioSourceButtonForward;
	public AudioSource										audioSourceButtonBackward;
	
	//-------------------------
	
	
	protected void ShowPauseScreen() {
		
		DisplayCorrectSwitchSoundButton();
		DisplayCorrectSwitchMusicButton();
		
		livesDisplay.SetActive(true);
		scoreDisplay.SetActive(true);
		pauseButton.SetActive(true);
		
		if ( pauseScreen_ReplayButton != null && WallBreaker_LevelsManager.manager != null) {
			// Replay is offered on the pause screen only while lives remain.
			pauseScreen_ReplayButton.SetActive(WallBreaker_LevelsManager.manager.HasRemainingLives());
		}
		
		ShowLevelBestScore();
		
		// The darker fades in after the HUD and best score are set, just before the pause panel
		// opens.
		ShowScreenDarker();
		
		pauseScreen.SetActive(true);

	}
	
	protected void HidePauseScreen() {
		
		livesDisplay.SetActive(false);
		scoreDisplay.SetActive(false);
		pauseButton.SetActive(false);
		
		HideLevelBestScore();
		HideScreenDarker();
		
		pauseScreen.SetActive(false);
	}
	
	//-------------------------

	public void PauseScreen_ResumeGameButtonPressed() {
		// Resumes and plays the forward click only when the GUI is actually paused.
		if ( guiState == Level_GUI_State.PAUSE  ) {
			WallBreaker_Level_GameManager.manager.ResumeGame();

			if ( enabled && OptionsManager.manager.isSoundsOn && audioSourceButtonForward != null ) {
				audioSourceButtonForward.Play();
			}
		}
	}
	
	//------------

	public void SwitchSoundButtonPressed() {
		// The click plays before the setting flips. Turning sounds off plays the backward click
		// while sound is still on, and turning them on plays the forward click.
		if ( enabled && audioSourceButtonForward != null && audioSourceButtonBackward != null ) {
			if ( OptionsManager.manager.isSoundsOn ) {
				audioSourceButtonBackward.Play();
			}
			else {
				audioSourceButtonForward.Play();
			}
		}

		OptionsManager.manager.SwitchSounds();
		
		// Refreshes the icons from the new setting rather than the old one.
		DisplayCorrectSwitchSoundButton();
	}
	
	
	private void DisplayCorrectSwitchSoundButton() {
		bool newValue = OptionsManager.manager.isSoundsOn;
		// Exactly one of the two sprites is enabled, matching the current setting.
		soundButton_On.enabled = newValue;
		soundButton_Off.enabled = !newValue;
	}
	//----------------------
	
	public void SwitchMusicButtonPressed() {
		// Music clicks play only while sounds are on. They use the backward click when music is
		// about to turn off and the forward click when it is about to turn on.
		if ( enabled && OptionsManager.manager.isSoundsOn && audioSourceButtonForward != null && audioSourceButtonBackward != null ) {
			if ( OptionsManager.manager.isMusicOn ) {
				audioSourceButtonBackward.Play();
			}
			else {
				audioSourceButtonForward.Play();
			}
		}

		OptionsManager.manager.SwitchMusic();
		
		DisplayCorrectSwitchMusicButton();
	}
	
	
	private void DisplayCorrectSwitchMusicButton() {
		bool newValue = OptionsManager.manager.isMusicOn;
		// Exactly one of the two sprites is enabled, matching the current music setting.
		musicButton_On.enabled = newValue;
		musicButton_Off.enabled = !newValue;
	}
	
	
	//----------------------------------------------------------------------------------------------
	// LOADING SCREEN ------------------------------------------------------------------------------
	
	
	public GameObject								loadingScreen;
	
	//------------
	
	protected void ShowLoadingScreen() {
		// The loading screen also dims the view.
		ShowScreenDarker();
		
		loadingScreen.SetActive(true);
	}
	
	protected void HideLoadingScreen() {
		HideScreenDarker();
		
		loadingScreen.SetActive(false);
	}


	//----------------------------------------------------------------------------------------------
	// TUTORIAL ------------------------------------------------------------------------------------

	protected SliderInput								sliderInput;

	public Transform									sliderInputHelperTransform;
	/// <summary>
	/// Set while the first tutorial part is shown. ShowPlaying and HidePlaying read it to decide
	/// whether to hook the per-frame arrow update.
	/// </summary>
	protected bool										drawArrowsOnDigitSides;

	public GameObject									tutorialPart1;
	public GameObject									tutorialPart1Arrows;
	public GameObject									tutorialPart2;

	//------------
	
	protected void ManualUpdate_ArrowOnDigitSides() {
		// Runs from the game manager's per-frame event. It refreshes the slider input, shows the
		// helper and arrows while the cursor is inside the input zone, and hides the helper
		// otherwise.
		if ( sliderInput != null && sliderInputHelperTransform != null ) {
			sliderInput.UpdateDeltaInputs();
			if ( sliderInput.hasInput && sliderInput.IsInInputZone(sliderInput.cursorPosition) ) {
				if ( !sliderInputHelperTransform.gameObject.activeSelf ) {
					sliderInputHelperTransform.gameObject.SetActive(true);
					if ( tutorialPart1Arrows != null ) {
						tutorialPart1Arrows.SetActive(true);
					}
				}

				// Pixels are scaled by activeHeight over Screen.height, and y is measured down
				// from the top. With a screen height of 1000, activeHeight 720 and cursor (500,
				// 800), the helper lands at (360, -144).
				sliderInputHelperTransform.localPosition = new Vector3(sliderInput.cursorPosition.x/Screen.height * uiRoot.activeHeight, (sliderInput.cursorPosition.y-Screen.height)/Screen.height * uiRoot.activeHeight, 0f);
				// Turns the helper about the z axis to the angle the slider input reports for the
				// cursor position.
				sliderInputHelperTransform.localEulerAngles = Vector3.forward * sliderInput.GetInputAngleForPositiveDelta(sliderInput.cursorPosition);
			}
			else {
				if ( sliderInputHelperTransform.gameObject.activeSelf ) {
					sliderInputHelperTransform.gameObject.SetActive(false);
				}
			}
		}
	}

	public void ShowTutorialPart1() {
		// The slider input is taken from the bricks manager once and kept afterwards.
		if ( sliderInput == null && WallBreaker_Level_GameManager.manager != null && WallBreaker_Level_GameManager.manager.bricksManager != null && WallBreaker_Level_GameManager.manager.bricksManager.sliderInput != null ) {
			sliderInput = WallBreaker_Level_GameManager.manager.bricksManager.sliderInput;
		}

		drawArrowsOnDigitSides = true;
		if ( tutorialPart1 != null ) {
			tutorialPart1.SetActive(true);
		}
		// The update handler is hooked now only while playing; otherwise ShowPlaying hooks it on
		// the next entry into PLAYING.
		if ( GameManager.manager != null && guiState == Level_GUI_State.PLAYING ) {
			GameManager.manager.OnUpdate += ManualUpdate_ArrowOnDigitSides;
		}
	}

	public void HideTutorialPart1() {
		if ( tutorialPart1 != null ) {
			tutorialPart1.SetActive(false);
		}
		drawArrowsOnDigitSides = false;
		// When not playing, HidePlaying has already removed the handler, so it is removed here
		// only while playing.
		if ( GameManager.manager != null && guiState == Level_GUI_State.PLAYING ) {
			GameManager.manager.OnUpdate -= ManualUpdate_ArrowOnDigitSides;
		}
		if ( sliderInputHelperTransform != null ) {
			// The helper and arrows are hidden at once instead of waiting for the next update.
			sliderInputHelperTransform.gameObject.SetActive(false);
		}
		if ( tutorialPart1Arrows != null ) {
			tutorialPart1Arrows.SetActive(false);
		}
	}

	public void ShowTutorialPart2() {
		if ( tutorialPart2 != null ) {
			tutorialPart2.SetActive(true);
		}
	}
	public void HideTutorialPart2() {
		if ( tutorialPart2 != null ) {
			tutorialPart2.SetActive(false);
		}
	}


	/// <summary>
	/// Cleared by ShowPlaying after it spawns the level name.
	/// </summary>
	bool firstTimePlayingState = true;
	//----------------------------------------------------------------------------------------------
	// HIDE ----------------------------------------------------------------------------------------
	
	[ContextMenu("Hide")]
	protected virtual void Hide() {
		// Calls every hide method, so each screen's side effects run: the darker fade-out, HUD
		// hiding and the removal of the purchase and arrow handlers.
		HidePlaying();
		HidePauseScreen();
		HideInAppScreen();
		HideLevelFailScreen();
		HideEndGameSuccessScreen();
		HideEndGameFailScreen();
		HideLoadingScreen();
	}
	
	//----------------------------------------------------------------------------------------------
}
