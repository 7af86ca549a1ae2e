/*
 * Walks the main menu's screens through clicks, keys and direct button calls. It reads the GUI
 * state, visible widgets, saved preferences and the logged store and error lines. ToMap sets the
 * saved help flag before opening the level map, since that flag decides whether a level press
 * shows the help first. Tests that need save data change the levels manager first and then reload
 * the menu, so the map is built from that data.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = WallBreaker_MainMenu_GuiManager.MainMenu_GUI_State;

public class MenuTests
{
	/// <summary>
	/// Re-read each time, because Game.Start clears static fields and a new menu installs a new
	/// manager.
	/// </summary>
	static WallBreaker_MainMenu_GuiManager Gui { get { return WallBreaker_MainMenu_GuiManager.manager; } }
	static WallBreaker_LevelsManager Levels { get { return WallBreaker_LevelsManager.manager; } }

	static void ToMap(bool helpSeen)
	{
		// 1 lets a level press go straight on; 0 makes the first press show the help.
		PlayerPrefs.SetInt(WallBreaker_MainMenu_GuiManager.PLAYERPREFS_HELP_ALREADY_DISPLAYED, helpSeen ? 1 : 0);
		Game.Do("click TitleScreen_LevelSelectionButtonPressed");
	}

	[Fact]
	public void M1_Title_screen_network_buttons_open_links_with_common_parameters()
	{
		Game.Start();
		Assert.Equal(State.TITLE_SCREEN, Gui.guiState);
		// With no network, the link buttons stay hidden.
		Assert.False(Gui.titleScreen_MoreGamesButton.activeSelf);
		Assert.False(Gui.titleScreen_FacebookButton.activeSelf);
		EngineLoop.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Leaving the title screen and coming back shows the buttons, now that the network is
		// reachable.
		Game.Do("click TitleScreen_OptionsButtonPressed");
		Game.Do("click OptionsScreen_BackButtonPressed");
		Assert.True(Gui.titleScreen_FacebookButton.activeSelf);
		Game.Do("click TitleScreen_MoreGamesButtonPressed");
		Game.Do("click TitleScreen_FacebookButtonPressed");
		// Both links end in this same query, which carries the device's unique identifier, and
		// they must be opened in the order clicked.
		string common = "g=WALLGAME&V=V1.0&pf=ANDROID&id=" + SystemInfo.deviceUniqueIdentifier + "&lg=EN";
		Assert.Equal(new[] { WallBreaker_MainMenu_GuiManager.moreGamesURL + "?" + common,
			"http://www.games.example/landing/redirect.asp?Action=FACEBOOK&" + common }, EngineLoop.openedURLs);
		Game.NoExceptions();
	}

	[Fact]
	public void M2_Options_switches_sound_and_music_and_keeps_them()
	{
		Game.Start();
		Game.Do("click TitleScreen_OptionsButtonPressed");
		Game.Do("click SwitchSoundButtonPressed");
		Assert.False(OptionsManager.manager.isSoundsOn);
		Assert.True(Gui.soundButton_Off.enabled && !Gui.soundButton_On.enabled);
		// The backward button sound still plays for the press that turns sound off.
		Assert.True(Gui.audioSourceButtonBackward.isPlaying);
		Game.Do("wait 1");
		Game.Do("click SwitchMusicButtonPressed");
		Assert.False(OptionsManager.manager.isMusicOn);
		Assert.True(Gui.musicButton_Off.enabled && !Gui.musicButton_On.enabled);
		// Once music is switched as well, neither button sound plays.
		Assert.False(Gui.audioSourceButtonBackward.isPlaying || Gui.audioSourceButtonForward.isPlaying);
		Game.Do("click OptionsScreen_AboutButtonPressed");
		Assert.Equal(State.ABOUT_SCREEN, Gui.guiState);
		Game.Do("click AboutScreen_BackButtonPressed");
		WallBreaker_TutorialManager.TutorialPassed(WallBreaker_TutorialManager.TutorialID.GAME_GOAL);
		PlayerPrefs.SetInt(WallBreaker_MainMenu_GuiManager.PLAYERPREFS_HELP_ALREADY_DISPLAYED, 1);
		// Resetting the tutorial clears both the passed goal lesson and the help flag set just
		// before.
		Game.Do("click OptionsScreen_ResetTutorial");
		Assert.False(WallBreaker_TutorialManager.HasTutorialBeenPassed(WallBreaker_TutorialManager.TutorialID.GAME_GOAL));
		Assert.Equal(0, PlayerPrefs.GetInt(WallBreaker_MainMenu_GuiManager.PLAYERPREFS_HELP_ALREADY_DISPLAYED));
		Game.Do("click OptionsScreen_RestorePurchaseButtonPressed");
		// With nothing bought, restoring only logs a line and leaves the options screen open.
		Assert.Contains(EngineLoop.logs, l => l.Contains("nothing to restore"));
		Assert.Equal(State.OPTION_SCREEN, Gui.guiState);
	}

	[Fact]
	public void M3_Level_map_shows_progress_paths_lives_and_zooms()
	{
		Game.Start();
		// Save data is changed before the menu reloads so the map is built from it; ConsumeLife
		// leaves 4 lives.
		Levels.levels[0].alreadyFinished = true;
		Levels.levels[0].bestScore = 1234;
		Levels.levels[1].fullBloomNumber = 1;
		Levels.levels[2].alreadyPlayed = true;
		Levels.lastPlayedLevelIndex = 1;
		Levels.bestGlobalScore = 5000;
		Levels.ConsumeLife();
		Levels.LoadMainMenuScene();
		EngineLoop.Frame();
		// Two frames let the reloaded menu scene load and build.
		EngineLoop.Frame();
		ToMap(true);
		var buttons = Object.FindObjectsOfType<WallBreaker_MainMenu_LevelButton>().OrderBy(b => b.levelNumber).ToArray();
		Assert.Equal(3, buttons.Length);
		// Neighbouring buttons sit 150 to 200 units apart on the map.
		Assert.InRange(Vector3.Distance(buttons[0].transform.localPosition, buttons[1].transform.localPosition), 150f, 200f);
		Assert.True(buttons[0].newIcon.gameObject.activeSelf && buttons[0].levelBestScoreLabel.gameObject.activeSelf);
		Assert.Equal("1234", buttons[0].levelBestScoreLabel.text);
		Assert.True(buttons[1].lockedIcon.gameObject.activeSelf && buttons[1].bloomAbleElementIcon_Done_0.activeSelf);
		Assert.True(buttons[1].lastLevelPlayedIcon.gameObject.activeSelf && !buttons[0].lastLevelPlayedIcon.gameObject.activeSelf);
		Assert.True(buttons[2].playedIcon.gameObject.activeSelf && !buttons[2].lockedIcon.gameObject.activeSelf);
		Transform map = Gui.levelSelectionScreen_LandingView_MapTransform;
		// The map is shifted by minus the last played button's position, which centres that
		// button.
		Assert.Equal(-buttons[1].transform.localPosition, map.localPosition);
		Assert.True(Gui.mapSmoothTextured2DPathGreen.gameObject.activeSelf);
		// The green path covers only the progress so far, so its mesh has fewer vertices than the
		// full path.
		Assert.True(Gui.mapSmoothTextured2DPathGreen.GetComponent<MeshFilter>().sharedMesh.vertexCount < Gui.mapSmoothTextured2DPath.GetComponent<MeshFilter>().sharedMesh.vertexCount);
		Assert.Equal("4", Gui.levelSelectionScreen_livesCountLabel.text);
		// While lives remain, the plus icon stays hidden.
		Assert.False(Gui.levelSelectionScreen_PlusIcon.gameObject.activeSelf);
		Assert.Equal("Best score: 5000", Gui.levelSelectionScreen_bestScoreLabel.text);
		// The scale is clamped: one pinch ends exactly at the maximum scale and the other exactly
		// at the minimum.
		Game.Do("pinch 100 700 0.3");
		Assert.Equal(Gui.mapMaxScale, map.localScale.x);
		Game.Do("pinch 1000 100 0.3");
		Assert.Equal(Gui.mapMinScale, map.localScale.x);
		Game.NoExceptions();
	}

	[Fact]
	public void M4_First_level_press_shows_help_then_loads_the_level()
	{
		Game.Start();
		ToMap(false);
		// The first press shows the help; its back replays the press: level 1 is locked, so the unlock screen.
		Game.Do("level 1");
		Assert.Equal(State.HELP_SCREEN, Gui.guiState);
		Game.Do("click HelpScreen_BackButtonPressed");
		Assert.Equal(State.INAPP_LEVELS_SCREEN, Gui.guiState);
		Game.Do("click InAppLevelsScreen_BackButtonPressed");
		// The help button's help replays nothing; a later press goes straight.
		Game.Do("click LevelSelectionScreen_HelpButtonPressed");
		Game.Do("click HelpScreen_BackButtonPressed");
		Assert.Equal(State.LEVEL_SELECTION_SCREEN, Gui.guiState);
		// Button 0 loads the tutorial: the loading screen shows first, and the scene changes on
		// the next frame.
		Gui.LevelSelectionScreen_LevelButtonPressed(0);
		Assert.Equal(State.LOADING, Gui.guiState);
		Assert.True(Gui.loadingScreen.activeSelf);
		EngineLoop.Frame();
		Assert.Equal(Scenes.LevelTutorial, Application.loadedLevelName);
		Game.NoExceptions();
	}

	[Fact]
	public void M5_Escape_and_Menu_keys_move_between_screens()
	{
		Game.Start();
		// Menu from the title opens the options, Menu from the about screen returns to the
		// options, and Escape then goes back to the title.
		Game.Do("key Menu");
		Assert.Equal(State.OPTION_SCREEN, Gui.guiState);
		Game.Do("click OptionsScreen_AboutButtonPressed");
		Game.Do("key Menu");
		Assert.Equal(State.OPTION_SCREEN, Gui.guiState);
		Game.Do("key Escape");
		Assert.Equal(State.TITLE_SCREEN, Gui.guiState);
		ToMap(true);
		Game.Do("level 1");
		// On the unlock screen a locked level opens, Menu returns to the level selection.
		Game.Do("key Menu");
		Assert.Equal(State.LEVEL_SELECTION_SCREEN, Gui.guiState);
		Game.Do("key Escape 0.3");
		Assert.Equal(State.TITLE_SCREEN, Gui.guiState);
		// Only an Escape on the title screen asks to quit; the Escape before it just left the map.
		Assert.False(EngineLoop.quitRequested);
		Game.Do("key Escape");
		Assert.True(EngineLoop.quitRequested);
	}

	[Fact]
	public void Level_press_with_no_lives_and_out_of_range()
	{
		Game.Start();
		ToMap(true);
		// While lives remain, the lives button keeps the map open.
		Gui.LevelSelectionScreen_InAppLivesButtonPressed();
		Assert.Equal(State.LEVEL_SELECTION_SCREEN, Gui.guiState);
		while (Levels.HasRemainingLives()) Levels.ConsumeLife();
		Assert.True(Gui.levelSelectionScreen_PlusIcon.gameObject.activeSelf);
		// With no lives, any level press opens the lives shop, which shows 0.
		Game.Do("level 0");
		Assert.Equal(State.INAPP_LIVES_SCREEN, Gui.guiState);
		Assert.Equal("0", Gui.inAppLivesScreen_livesCountLabel.text);
		Game.Do("click InAppLivessScreen_BackButtonPressed");
		// An index past the last of the three levels logs an error and changes neither the screen
		// nor the scene.
		Gui.LevelSelectionScreen_LevelButtonPressed(3);
		EngineLoop.Frame();
		Assert.Contains("Error: levelNumber(3) is outOfBound", EngineLoop.logs);
		Assert.Equal(State.LEVEL_SELECTION_SCREEN, Gui.guiState);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
	}

	[Fact]
	public void Purchases_grant_nothing_unpaid_and_only_a_store_success_grants()
	{
		Game.Start();
		ToMap(true);
		Game.Do("level 2");
		// With no store success, buying levels keeps the unlock screen open and level 2 stays
		// locked.
		Game.Do("click InAppLevelsScreen_PurchaseInAppLevelsButtonPressed");
		Assert.Equal(State.INAPP_LEVELS_SCREEN, Gui.guiState);
		Assert.False(Levels.levels[2].unlocked);
		Game.Do("click InAppLevelsScreen_BackButtonPressed");
		while (Levels.HasRemainingLives()) Levels.ConsumeLife();
		Game.Do("click LevelSelectionScreen_InAppLivesButtonPressed");
		Game.Do("click InAppLivesScreen_Purchase6LivesButtonPressed");
		// Both lives purchases grant nothing while the store gives no success.
		Game.Do("click InAppLivesScreen_PurchaseRefillLivesButtonPressed");
		Assert.Equal(0, Levels.lives);
		Assert.Equal(State.INAPP_LIVES_SCREEN, Gui.guiState);
		// Only a successful store purchase of the six-lives pack adds the 6 lives and updates the
		// shop's label.
		StoreKitCustomManager.manager.RaiseSuccessfulPurchaseForTest(Gui.pack6LivesInAppCode, 6);
		Assert.Equal(6, Levels.lives);
		Assert.Equal("6", Gui.inAppLivesScreen_livesCountLabel.text);
	}
}
