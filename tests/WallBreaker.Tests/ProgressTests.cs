/*
 * Checks the levels manager's player progress: life spending and real-time reloading, level
 * records saved across runs, global scores, and scene flow with ad breaks, congratulations and
 * per-scene music. Tests reach the manager through Levels, change scenes through Load, and age the
 * saved reload start with Elapse instead of waiting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	static WallBreaker_LevelsManager Levels { get { return WallBreaker_LevelsManager.manager; } }

	/// <summary>
	/// Runs the load and two engine frames, then returns the scene actually loaded, which may be an
	/// ad, the congratulations screen or the main menu rather than the one asked for.
	/// </summary>
	static string Load(Action load)
	{
		load();
		EngineLoop.Frame();
		EngineLoop.Frame();
		return Application.loadedLevelName;
	}

	// Moves the saved charging start back, as if that much real time had passed.
	static void Elapse(double seconds)
	{
		// The key holds the start as ticks; at 10,000,000 ticks a second, Elapse(900) subtracts
		// 9,000,000,000.
		string key = Levels.realTimeReloadableLives.playerPrefsKey;
		long start = long.Parse(PlayerPrefs.GetString(key));
		PlayerPrefs.SetString(key, (start - TimeSpan.FromSeconds(seconds).Ticks).ToString());
	}

	[Fact]
	public void P1_Lives_spent_granted_bought_and_listeners_told()
	{
		Game.Start();
		Assert.Equal(5, Levels.lives);
		List<string> told = new List<string>();
		// Listeners get the new count then the old, recorded here as before>now.
		Levels.onLivesCountChange += (now, before) => told.Add(before + ">" + now);
		// From 5: spending gives 5>4, a finished level grants 2, buying 6 reaches 12, and
		// refilling leaves 12 yet still notifies.
		Levels.ConsumeLife();
		Assert.Equal(2, Levels.GrantLivesOnLevelDone());
		Levels.AddInAppLives(6);
		Levels.RefillLivesToInitialStock();
		Assert.Equal(new[] { "5>4", "4>6", "6>12", "12>12" }, told);
		Assert.Equal("12", WallBreaker_MainMenu_GuiManager.manager.levelSelectionScreen_livesCountLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void P2_Progress_is_kept_across_runs()
	{
		Game.Start();
		// After a quit and a restart on the same save path, the hand-set record, the played flags
		// and the best global score of 900 are all read back.
		Assert.Equal(Scenes.Level1, Load(() => Levels.LoadLevel(1, true)));
		WallBreaker_LevelsManager.LevelData level = Levels.levels[1];
		level.unlocked = true;
		level.alreadyFinished = true;
		level.bestScore = 700;
		level.bestTime = 42f;
		level.fullBloomNumber = 1;
		Levels.IncreaseGlobalScore(900);
		string savePath = EngineLoop.persistentDataPath;
		EngineLoop.ApplicationQuit();
		Game.Start(Scenes.MainMenu, savePath);
		level = Levels.levels[1];
		Assert.True(level.unlocked && level.alreadyPlayed && level.alreadyFinished);
		Assert.Equal(700, level.bestScore);
		Assert.Equal(42f, level.bestTime);
		Assert.Equal(1, level.fullBloomNumber);
		Assert.Equal(1, Levels.lastPlayedLevelIndex);
		Assert.Equal("Best score: 900", WallBreaker_MainMenu_GuiManager.manager.levelSelectionScreen_bestScoreLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void P3_Scene_flow_with_ad_congratulations_and_music_per_scene()
	{
		Game.Start();
		AudioSource music = MainMusicManager.manager.audioSource;
		Assert.Same(Levels.music_MainMenu.clip, music.clip);
		Assert.Equal(0.8f, music.volume);
		Assert.Equal(Scenes.LevelTutorial, Load(() => Levels.LoadLevel(0)));
		Assert.Same(Levels.music_InGame.clip, music.clip);
		Assert.Equal(1f, music.volume);
		Game.Do("pause");
		// Pausing drops the volume to the manager's temporary fraction; the menu plays at 0.8 and
		// levels at 1.
		Assert.Equal(MainMusicManager.manager.temporaryVolumeFraction, music.volume);
		Game.Do("click Common_HomeButtonPressed");
		Assert.Same(Levels.music_MainMenu.clip, music.clip);
		Assert.Equal(0.8f, music.volume);
		// Level 1 first passes through AdInterlevel, whose ReloadCurrentLevel button then opens
		// it.
		Assert.Equal(Scenes.AdInterlevel, Load(() => Levels.LoadLevel(1)));
		Game.Do("click ReloadCurrentLevel");
		Assert.Equal(Scenes.Level1, Application.loadedLevelName);
		Assert.Equal(Scenes.Level2, Load(() => Levels.LoadLevel(2, true)));
		// Congratulations follows Level2 and brings its own music.
		Assert.Equal(Scenes.Congratulations, Load(Levels.LoadNextLevel));
		Assert.Same(Levels.music_Congratulations.clip, music.clip);
		Game.Do("click Common_HomeButtonPressed");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		Assert.Same(Levels.music_MainMenu.clip, music.clip);
		Assert.True(music.isPlaying);
		Game.NoExceptions();
	}

	[Fact]
	public void G1_Congratulations_screen_shows_scores_and_flowers_left()
	{
		Game.Start();
		Levels.bestGlobalScore = 900;
		Levels.IncreaseGlobalScore(250);
		Levels.levels[2].fullBloomNumber = 1;
		// Adding 250 under a best of 900 shows 250 as the score and leaves the best at 900.
		Assert.Equal(Scenes.Congratulations, Load(Levels.LoadCongratulationsScene));
		WallBreaker_EndGame_GuiManager gui = WallBreaker_EndGame_GuiManager.manager;
		Assert.Equal(WallBreaker_EndGame_GuiManager.EndGame_GUI_State.ENDGAME_SCREEN, gui.guiState);
		Assert.True(gui.endGameScreen.activeInHierarchy);
		Assert.Equal("250", gui.endGame_GlobalScore.text);
		Assert.Equal("Best score: 900", gui.endGame_GlobalBestScore.text);
		Assert.True(gui.endGame_StillFlowersToBloom.activeSelf);
		Assert.Equal("Flowers still to bloom: 2", gui.endGame_StillFlowersToBloom_CountText.text);
		Game.Do("click Common_HomeButtonPressed");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		Game.NoExceptions();
	}

	[Fact]
	public void Lives_reload_over_real_time_up_to_the_start_stock()
	{
		Game.Start();
		Levels.ConsumeLife();
		Levels.ConsumeLife();
		// At 3 lives nothing has reloaded yet; 900 s yields one, and 310 s more lets the menu load
		// top up to the stock of 5.
		Assert.Equal(0, Levels.ConsumeReloadableLives());
		Elapse(900);
		Assert.Equal(1, Levels.ConsumeReloadableLives());
		Elapse(310);
		Assert.Equal(Scenes.MainMenu, Load(Levels.LoadMainMenuScene));
		Assert.Equal(5, Levels.lives);
		Assert.Equal("5", WallBreaker_MainMenu_GuiManager.manager.levelSelectionScreen_livesCountLabel.text);
		Levels.ConsumeLife();
		Elapse(3000);
		// From 4, even 3000 s yields only one, since reloading stops at 5 and leaves no charge.
		Assert.Equal(1, Levels.ConsumeReloadableLives());
		Assert.False(Levels.realTimeReloadableLives.HasSomeCharges());
		Levels.AddInAppLives(3);
		Elapse(1200);
		// At 8 lives, above the stock, nothing reloads.
		Assert.Equal(0, Levels.ConsumeReloadableLives());
		Assert.Equal(8, Levels.lives);
	}

	[Fact]
	public void Progress_only_grows_and_full_bloom_is_capped()
	{
		Game.Start();
		WallBreaker_LevelsManager.LevelData level = Levels.levels[2];
		// Records only rise: bestScore starts at −1 and ignores 200 after 500, bestTime keeps 30
		// over 20, and fullBloomNumber ignores a drop and clamps 9 to maxBloomNumber.
		Assert.Equal(-1, level.bestScore);
		level.bestScore = 0;
		Assert.Equal(0, level.bestScore);
		level.bestScore = 500;
		level.bestScore = 200;
		Assert.Equal(500, level.bestScore);
		level.bestTime = 30f;
		level.bestTime = 20f;
		Assert.Equal(30f, level.bestTime);
		level.fullBloomNumber = 2;
		level.fullBloomNumber = 1;
		Assert.Equal(2, level.fullBloomNumber);
		level.fullBloomNumber = 9;
		Assert.Equal(level.maxBloomNumber, level.fullBloomNumber);
		Levels.bestGlobalScore = 800;
		Levels.IncreaseGlobalScore(300);
		Assert.Equal(800, Levels.bestGlobalScore);
	}

	[Fact]
	public void Ad_scene_every_N_loads_and_out_of_range_goes_home()
	{
		Game.Start();
		Levels.numberOfLevelLoadedBeforeAd = 2;
		Assert.Equal(Scenes.LevelTutorial, Load(() => Levels.LoadLevel(0)));
		Assert.Equal(Scenes.LevelTutorial, Load(() => Levels.LoadLevel(0)));
		// With the threshold at 2, the third plain load shows the ad while still recording level 1
		// as last played.
		Assert.Equal(Scenes.AdInterlevel, Load(() => Levels.LoadLevel(1)));
		Assert.Equal(1, Levels.lastPlayedLevelIndex);
		Assert.Equal(Scenes.Level1, Load(() => Levels.ReloadCurrentLevel()));
		Assert.Equal(Scenes.Level1, Load(() => Levels.LoadLevel(1, true)));
		// The next plain load shows the ad again, and index 3 falls back to MainMenu.
		Assert.Equal(Scenes.AdInterlevel, Load(() => Levels.LoadLevel(0)));
		Assert.Equal(Scenes.MainMenu, Load(() => Levels.LoadLevel(3)));
		Game.NoExceptions();
	}
}
