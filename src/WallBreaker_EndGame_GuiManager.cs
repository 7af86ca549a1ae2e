/*
 * Drives the end-game UI as a small state machine: setting guiState hides every screen, then shows
 * the one for the new state. Start enters ENDGAME_SCREEN, which fills the score labels and the
 * count of flowers still left to bloom from WallBreaker_LevelsManager. One instance is reachable
 * through manager. The home button hands control to the levels manager, which loads the main menu.
 */
using UnityEngine;

public class WallBreaker_EndGame_GuiManager : MonoBehaviour_CustomBase {
	
	public enum EndGame_GUI_State {
		NONE,
		ENDGAME_SCREEN,
		LOADING
	}
	
	#region SINGLETON
	// Singleton management //
	private static WallBreaker_EndGame_GuiManager _manager;

	protected virtual void Awake () {
		if (manager == null) {
			manager = this; // assign it to the static manager variable
		} else {
			Debug.LogError ("More than one WallBreaker_EndGame_GuiManager, destroying this one.");
			// Only the duplicate component is destroyed, not its GameObject.
			Destroy (this); // if there is already a manager and it's not this one, destroy it
			return;
		}
	}
	
	// This sets the static variable and ensures that it can't be set from outside this class
	public static WallBreaker_EndGame_GuiManager manager {
		get {
			return _manager;
		}
		private set {
			_manager = value;
		}
	}
	#endregion



	protected void Start() {
		guiState = EndGame_GUI_State.ENDGAME_SCREEN;
	}
	
	private EndGame_GUI_State _guiState;
	public EndGame_GUI_State guiState {
		get {
			return _guiState;
		}
		private set {
			// Setting the current state again does nothing, so screens are not reshown. Because
			// _guiState starts as NONE, assigning NONE first has no effect.
			if (value != _guiState) {
				_guiState = value;
				
				Hide ();
				
				switch (value) {
				case EndGame_GUI_State.NONE:
					break;
				case EndGame_GUI_State.ENDGAME_SCREEN:
					ShowEndGameScreen();
					break;
				case EndGame_GUI_State.LOADING:
					ShowLoadingScreen();
					break;
				default:
					Debug.LogWarning("Should not be in default state : " + value);
					break;
				}
			}
		}
	}
	
	public GameObject endGameScreen;
	public UILabel endGame_GlobalScore;
	public UILabel endGame_GlobalBestScore;
	public UISprite endGame_ReccordSprite;

	public GameObject endGame_StillFlowersToBloom;
	public UILabel endGame_StillFlowersToBloom_CountText;
	
	public GameObject loadingScreen;
	
	
	// Functions called by buttons' events for all game screens //
	public void Common_HomeButtonPressed() {
		Debug.Log("Common_HomeButtonPressed");
		if (WallBreaker_LevelsManager.manager != null) {
			WallBreaker_LevelsManager.manager.LoadMainMenuScene();
		}
	}

	protected void ShowEndGameScreen () {
		if (WallBreaker_LevelsManager.manager != null) {
			endGame_GlobalScore.text = WallBreaker_LevelsManager.manager.currentGlobalScore.ToString();
			endGame_GlobalBestScore.text = Localization.Get("CONGRATULATIONS_BEST_SCORE_LABEL") + " " + WallBreaker_LevelsManager.manager.bestGlobalScore.ToString();

			int bloomableLeft = 0;
			for(int i = 0 ; i < WallBreaker_LevelsManager.manager.levels.Count ; i++) {
				WallBreaker_LevelsManager.LevelData levelData = WallBreaker_LevelsManager.manager.levels[i];
				// Each level adds its maximum minus its done count, clamped to 0..max: max 5 with
				// done 7 adds 0, and max 5 with done 2 adds 3.
				bloomableLeft += Mathf.Clamp(levelData.maxBloomNumber - levelData.fullBloomNumber, 0, levelData.maxBloomNumber);
			}
			if (endGame_StillFlowersToBloom_CountText != null) {
				// The NB_STILL_BLOOM placeholder in the localized text is replaced by the total.
				endGame_StillFlowersToBloom_CountText.text = Localization.Get("CONGRATULATIONS_STILL_BLOOM_TEXT_2").Replace("NB_STILL_BLOOM", bloomableLeft.ToString());
			}

			if (endGame_StillFlowersToBloom != null) {
				// The reminder appears only when at least one flower is left.
				endGame_StillFlowersToBloom.SetActive(bloomableLeft > 0);
			}
		}

		// Also runs when the levels manager is absent, showing the screen with its labels
		// unchanged.
		endGameScreen.SetActive(true);
	}
	protected void HideEndGameScreen () {
		endGameScreen.SetActive(false);
	}
	
	protected void ShowLoadingScreen () {
		loadingScreen.SetActive(true);
	}
	protected void HideLoadingScreen () {
		loadingScreen.SetActive(false);
	}

	[ContextMenu("Hide")]
	protected virtual void Hide () {
		HideEndGameScreen();
		HideLoadingScreen();
	}
}
