/*
 * Plays whole levels reached through a fresh launch and typed player commands, then checks game
 * state, HUD labels, lives and saved level data. Play starts the game, optionally spends lives and
 * loads a level. Brick and HitWithBall aim the ball at a slot on the wall's first path.
 * GreenPointsWithin recounts the green grid on its own, so the game's count can be compared
 * against it. Every test finishes by asserting that no frame threw.
 */
using UnityEngine;
using Xunit;
using GS = WallBreaker_Level_GameManager.GameState;

public class LevelTests
{
	/// <summary>
	/// Re-read on each use, since Game.Start clears static fields and a later launch installs new
	/// managers.
	/// </summary>
	static WallBreaker_Level_GameManager GM { get { return WallBreaker_Level_GameManager.manager; } }
	static WallBreaker_Level_GuiManager Gui { get { return WallBreaker_Level_GuiManager.manager; } }
	static WallBreaker_LevelsManager Levels { get { return WallBreaker_LevelsManager.manager; } }

	/// <summary>The menu, then the level the level buttons would load (index 1 = Level_01, 2 = Level_02).</summary>
	static void Play(int index, int livesToSpend = 0)
	{
		Game.Start();
		// Lives are spent before the level loads, so it starts with fewer; each ball spawn then
		// spends one more, as L1 shows going from 5 to 4.
		for (int i = 0; i < livesToSpend; i++)
		{
			Levels.ConsumeLife();
		}
		Levels.LoadLevel(index, true);
		Game.Do("show");
	}

	/// <summary>
	/// Throws on an empty list, so use it only after the first ball has spawned, 2.5 s into level
	/// 1.
	/// </summary>
	static Ball_Base Ball { get { return GM.balls[0]; } }

	static Brick_Base Brick(int slot)
	{
		return GM.bricksManager.bricksPaths[0].GetBrick(slot);
	}

	/// <summary>Puts the ball on a brick, going towards it, for one frame.</summary>
	static void HitWithBall(int slot)
	{
		Vector3 position = Brick(slot)._transform.position;
		// Example: brick 0 at (0, 0, -5) puts the ball at (0, 0, -4) heading (0, 0, -1), just
		// inside the wall and straight at the brick; the "show" command then runs a frame for the
		// impact.
		Ball._transform.position = position * 0.8f;
		Ball.velocityDirection = position.normalized;
		Game.Do("show");
	}

	static int GreenPointsWithin(Vector2 centre, float radius, Vector2 other = default(Vector2), float otherRadius = -1f)
	{
		int count = 0;
		// Dimension 0 indexes rows and dimension 1 columns: point (j, i) sits at the grid origin
		// plus j spacings in x and i spacings in y.
		for (int i = 0; i < GM.greenPointsGrid.GetLength(0); i++)
		{
			for (int j = 0; j < GM.greenPointsGrid.GetLength(1); j++)
			{
				Vector2 point = GM.greenZone_GridOrigin + new Vector2(j, i) * GM.greenZone_PointsSpacing;
				// The 1e-4 margin still counts points that lie exactly on a circle's edge. The
				// second circle is off by default, because a radius of -1 gives a bound below zero
				// that no distance can meet. Points inside both circles count once.
				if (Vector2.Distance(point, centre) <= radius + 1e-4f || Vector2.Distance(point, other) <= otherRadius + 1e-4f)
				{
					count++;
				}
			}
		}
		return count;
	}

	[Fact]
	public void L1_Level_start_builds_the_grid_shows_the_HUD_and_spawns_the_first_ball()
	{
		Play(1);
		Assert.Equal(GS.PLAYING, GM.gameState);
		// The green grid holds 400 points, and every rate and score below is measured against this
		// total.
		Assert.Equal(400, GM.greenZoneRate_TotalNumberOfPoints);
		Assert.Equal("0/2", Gui.objectiveLabel.text);
		Assert.Equal("0", Gui.scoreLabel.text);
		Assert.Equal("0", Gui.greenRateLabel.text);
		Assert.Equal("5", Gui.livesLabel.text);
		Assert.True(Gui.comboSpriteDisplay_None.activeSelf);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, -5f), Brick(0)._transform.position) < 1e-3f);
		Assert.Empty(GM.balls);
		Game.Do("wait 2.5");
		Assert.Single(GM.balls);
		// Spawning the first ball spends a life: 5 before, 4 after.
		Assert.Equal("4", Gui.livesLabel.text);
		Assert.Equal(4, Levels.lives);
		HitWithBall(6);
		Game.Do("show");
		Assert.Equal("1/2", Gui.objectiveLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void L2_The_wall_turns_with_the_finger_and_inertia_and_the_ball_bounces_off_a_brick()
	{
		Play(1);
		Game.Do("wait 2.5");
		Assert.True(Ball.velocityDirection.z < 0f);
		// From (520, 480) to (320, 680) the finger makes a quarter turn counter-clockwise around
		// (320, 480), the ring's centre.
		Game.Do("drag 520 480 320 680 0.3");
		BricksManager wall = GM.bricksManager;
		float afterDrag = wall.positionValueCurrent;
		// The target runs ahead of the current position, so the wall keeps catching up; the next
		// wait checks it is still moving after the drag ends.
		Assert.True(afterDrag > 0f && wall.positionValueTarget > afterDrag);
		Assert.True(Brick(0)._transform.position.x > 1f);
		Game.Do("wait 0.2");
		Assert.True(wall.positionValueCurrent > afterDrag);
		Game.Do("wait 2");
		// By now the ball has bounced off a brick and heads back up the z axis.
		Assert.True(Ball.velocityDirection.z > 0f);
		Game.NoExceptions();
	}

	[Fact]
	public void L3_A_broken_brick_spreads_a_green_disk_that_sets_rate_and_score_and_blooms_the_lotus()
	{
		Play(1);
		Game.Do("wait 2.5");
		HitWithBall(0);
		// The first hit only scores 100; the second hit breaks the brick.
		Assert.Equal("100", Gui.scoreLabel.text);
		Game.Do("wait 0.5");
		HitWithBall(0);
		Assert.Equal(28, GM.greenZoneRate_NumberOfGreenPoints);
		// Worked: 28 of 400 points is 7%, shown as 7 x 1000 = 7000. The score of 7150 is that rate
		// plus the 150 earned by the two hits.
		Assert.Equal("7000", Gui.greenRateLabel.text);
		Assert.Equal("7150", Gui.scoreLabel.text);
		Assert.Equal(7150, Levels.currentGlobalScore);
		// The disk also reached the lotus, giving one full bloom.
		Assert.Equal(1, GM.levelCurrentFullBloomCount);
		Game.NoExceptions();
	}

	[Fact]
	public void L3_The_time_label_follows_play_and_stops_in_pause()
	{
		Play(1);
		Game.Do("wait 2");
		Assert.Equal("0:02", Gui.timeLabel.text);
		Game.Do("click Common_PauseGameButtonPressed");
		string paused = Gui.timeLabel.text;
		// Three seconds of pause leave the label unchanged, and one more played second gives 0:03,
		// so only played time is counted.
		Game.Do("wait 3");
		Assert.Equal(paused, Gui.timeLabel.text);
		Game.Do("click PauseScreen_ResumeGameButtonPressed");
		Game.Do("wait 1");
		Assert.Equal("0:03", Gui.timeLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void L4_Level_done_shows_success_unlocks_the_next_level_grants_lives_and_saves()
	{
		Play(1);
		// Twelve seconds of play let level 1 reach both objectives with no input.
		Game.Do("wait 12");
		Assert.Equal(GS.SUCCESS, GM.gameState);
		Assert.True(Gui.endGameSuccessScreen.activeSelf);
		Assert.Equal("2/2", Gui.objectiveLabel.text);
		Assert.Equal(Levels.currentGlobalScore.ToString(), Gui.endGameSuccess_GlobalScore.text);
		Assert.True(Gui.bloomAbleElementIcon_Done_0.activeSelf);
		WallBreaker_LevelsManager.LevelData data = Levels.GetCurrentLevelData();
		Assert.True(data.alreadyFinished);
		Assert.Equal(Gui.scoreLabel.text, data.bestScore.ToString());
		Assert.EndsWith(" " + Gui.scoreLabel.text, Gui.endGameSuccess_LevelBestScore.text);
		Assert.Equal(1, data.fullBloomNumber);
		Assert.True(Levels.levels[2].unlocked);
		// The 4 lives left after the first ball, plus the two the win adds.
		Assert.Equal(4 + 1 + 1, Levels.lives);
		Assert.Empty(GM.balls);
		Game.NoExceptions();
	}

	[Fact]
	public void L5_Ball_lost_shows_the_fail_screen_whose_buttons_continue_open_the_shop_and_go_home()
	{
		Play(2);
		// Level 2 loses its first ball within six seconds.
		Game.Do("wait 6");
		Assert.Equal(GS.ALL_BALLS_LOST, GM.gameState);
		Assert.True(Gui.levelFailScreen.activeSelf);
		Game.Do("click LevelFailScreen_InAppButtonPressed");
		Assert.True(Gui.inAppScreen.activeSelf);
		Game.Do("click InAppScreen_BackButtonPressed");
		Game.Do("click LevelFailScreen_ContinueButtonPressed");
		Assert.Equal(GS.PLAYING, GM.gameState);
		Game.Do("wait 2.5");
		Assert.Single(GM.balls);
		// Of five lives, one went to the first ball and one to the ball after continuing, which
		// leaves three.
		Assert.Equal(3, Levels.lives);
		Game.Do("wait 4");
		Game.Do("click LevelFailScreen_TerminateButtonPressed");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		// Back in the level from the second menu load: the shop's buy still reaches the store, which answers unpaid.
		Levels.LoadLevel(2, true);
		Game.Do("wait 6");
		Game.Do("click LevelFailScreen_InAppButtonPressed");
		Game.Do("click InAppScreen_BuyLivesButtonPressed");
		Assert.Contains(EngineLoop.logs, line => line.Contains(Gui.pack6LivesInAppCode + " not completed"));
		// The second load's ball spends one more life, and the unpaid purchase adds none, leaving
		// 2.
		Assert.Equal(2, Levels.lives);
		Game.NoExceptions();
	}

	[Fact]
	public void L6_Pause_from_button_key_or_background_then_resume_switch_sound_and_go_home()
	{
		Play(1);
		Game.Do("click Common_PauseGameButtonPressed");
		Assert.Equal(GS.PAUSE, GM.gameState);
		// Pausing sets the time scale to 0, which freezes timed movement; resuming restores 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Gui.pauseScreen.activeSelf);
		Game.Do("click PauseScreen_ResumeGameButtonPressed");
		Assert.Equal(GS.PLAYING, GM.gameState);
		Assert.Equal(1f, Time.timeScale);
		// The typed pause command pauses the same way as the button.
		Game.Do("pause");
		Assert.Equal(GS.PAUSE, GM.gameState);
		Game.Do("click SwitchSoundButtonPressed");
		Assert.False(OptionsManager.manager.isSoundsOn);
		Assert.True(Gui.soundButton_Off.enabled);
		Game.Do("click Common_HomeButtonPressed");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		// Going home from a pause resets the time scale, so the menu is not left frozen.
		Assert.Equal(1f, Time.timeScale);
		Game.NoExceptions();
	}

	[Fact]
	public void L7_Tutorial_shows_the_slider_lesson_until_slide_and_time_then_the_goal_lesson()
	{
		Game.Start();
		// After a fresh start the help flag is unset, so the level press shows the help, and its
		// back button then loads the tutorial.
		Game.Do("click TitleScreen_LevelSelectionButtonPressed");
		Game.Do("level 0");
		Game.Do("click HelpScreen_BackButtonPressed");
		Assert.Equal(Scenes.LevelTutorial, Application.loadedLevelName);
		Game.Do("wait 6");
		Assert.True(Gui.tutorialPart1.activeSelf);
		// Holding a finger inside the slider zone for one frame shows the slider helper.
		EngineLoop.SetMouse(new Vector3(520f, 480f, 0f), true);
		Game.Do("show");
		Assert.True(Gui.sliderInputHelperTransform.gameObject.activeSelf);
		Game.Do("drag 520 480 320 680 0.5");
		// One slide is not enough; the first lesson closes only after the second slide.
		Assert.True(Gui.tutorialPart1.activeSelf);
		Game.Do("drag 320 680 520 480 0.5");
		Assert.False(Gui.tutorialPart1.activeSelf);
		Assert.True(Gui.tutorialPart2.activeSelf);
		Assert.True(WallBreaker_TutorialManager.HasTutorialBeenPassed(WallBreaker_TutorialManager.TutorialID.GLISSIERE));
		// The goal lesson closes after 3.5 s and is recorded as passed.
		Game.Do("wait 3.5");
		Assert.False(Gui.tutorialPart2.activeSelf);
		Assert.True(WallBreaker_TutorialManager.HasTutorialBeenPassed(WallBreaker_TutorialManager.TutorialID.GAME_GOAL));
		Game.NoExceptions();
	}

	[Fact]
	public void Combo_tiers_raise_multiplier_and_disk_size_and_reset_on_a_stopping_hit()
	{
		Play(1);
		Game.Do("wait 2.5");
		// The first combo hit keeps the multiplier at 1; the second reaches tier 0, with
		// multiplier 2 and a green disk 0.5 larger.
		Ball.HitForCombo();
		Assert.Equal(1, Ball.GetScoreMultiplier());
		Ball.HitForCombo();
		Assert.Equal(2, Ball.GetScoreMultiplier());
		Assert.Equal(0.5f, Ball.GetGreenDiskRadiusOffset());
		Assert.True(Gui.comboSpriteDisplay_0.activeSelf);
		for (int i = 0; i < 7; i++)
		{
			Ball.HitForCombo();
		}
		// Nine hits in all reach tier 3 with multiplier 5, and only that tier's sprite is shown.
		Assert.Equal(3, Ball.GetCurrentComboDataIndex());
		Assert.Equal(5, Ball.GetScoreMultiplier());
		Assert.True(Gui.comboSpriteDisplay_3.activeSelf && !Gui.comboSpriteDisplay_0.activeSelf);
		// A real brick hit stops the combo: tier -1, multiplier 1 and no disk bonus.
		HitWithBall(2);
		Assert.Equal(-1, Ball.GetCurrentComboDataIndex());
		Assert.Equal(1, Ball.GetScoreMultiplier());
		Assert.Equal(0f, Ball.GetGreenDiskRadiusOffset());
		Assert.True(Gui.comboSpriteDisplay_None.activeSelf);
		// As at the start, one hit after a reset does not reach a tier.
		Ball.HitForCombo();
		Assert.Equal(-1, Ball.GetCurrentComboDataIndex());
		Game.NoExceptions();
	}

	[Fact]
	public void Green_grid_counts_only_points_inside_never_twice_and_shows_the_rate()
	{
		Play(1);
		Vector2 corner = GM.greenZone_GridOrigin;
		// The disk centred on the grid's corner only counts the part of its circle that lies
		// inside the grid, so the count stays small.
		GM.SpawnGreenDisk(new Vector3(corner.x, 0f, corner.y), 2f);
		int cornerCount = GreenPointsWithin(corner, 2f);
		Assert.Equal(cornerCount, GM.greenZoneRate_NumberOfGreenPoints);
		Assert.InRange(cornerCount, 1, 20);
		// The same disk again adds nothing: a point already green is never counted twice.
		GM.SpawnGreenDisk(new Vector3(corner.x, 0f, corner.y), 2f);
		Assert.Equal(cornerCount, GM.greenZoneRate_NumberOfGreenPoints);
		Vector2 near = corner + new Vector2(1.5f, 1f);
		GM.SpawnGreenDisk(new Vector3(near.x, 0f, near.y), 2f);
		// The overlapping disk adds only its new points, so the total is the union of the two
		// circles.
		Assert.Equal(GreenPointsWithin(corner, 2f, near, 2f), GM.greenZoneRate_NumberOfGreenPoints);
		// A disk far outside the grid adds no points.
		GM.SpawnGreenDisk(new Vector3(50f, 0f, -50f), 3f);
		Assert.Equal(GreenPointsWithin(corner, 2f, near, 2f), GM.greenZoneRate_NumberOfGreenPoints);
		float rate = GM.greenZoneRate_NumberOfGreenPoints * 100f / GM.greenZoneRate_TotalNumberOfPoints;
		// "#0." rounds to a whole number while the score takes the floor. For example, 5 of 400
		// points is 1.25%, which gives 1250 in both.
		Assert.Equal((rate * 1000).ToString("#0."), Gui.greenRateLabel.text);
		Assert.Equal(Mathf.FloorToInt(rate * 1000).ToString(), Gui.scoreLabel.text);
		Game.NoExceptions();
	}

	[Fact]
	public void Slider_turns_the_wall_only_from_inside_its_zone_reading_the_delta_once_a_frame()
	{
		Play(1);
		BricksManager wall = GM.bricksManager;
		// Drags that start near the ring's centre or at the bottom of the screen are outside the
		// slider zone and leave the target at 0.
		Game.Do("drag 330 480 330 700 0.3");
		Game.Do("drag 320 900 600 900 0.3");
		Assert.Equal(0f, wall.positionValueTarget);
		EngineLoop.SetMouse(new Vector3(520f, 480f, 0f), true);
		Game.Do("show");
		EngineLoop.SetMouse(new Vector3(520f, 520f, 0f), true);
		EngineLoop.Frame();
		float delta = wall.sliderInput.deltaSliderValue;
		// A second update in the same frame must leave the delta as it was, so the delta is read
		// only once a frame.
		wall.sliderInput.UpdateDeltaInputs();
		Assert.True(delta > 0f);
		Assert.Equal(delta, wall.sliderInput.deltaSliderValue);
		Assert.True(wall.positionValueTarget > 0f);
		Game.NoExceptions();
	}

	[Fact]
	public void Pause_stops_ball_and_wall_and_keys_pause_only_while_playing()
	{
		Play(1);
		Game.Do("wait 2.5");
		// The Menu key pauses while playing; during the pause a drag and a wait move neither the
		// ball nor the wall.
		Game.Do("key Menu");
		Assert.Equal(GS.PAUSE, GM.gameState);
		Vector3 ballAt = Ball._transform.position;
		Game.Do("drag 520 480 320 680 0.3");
		Game.Do("wait 1");
		Assert.Equal(ballAt, Ball._transform.position);
		Assert.Equal(0f, GM.bricksManager.positionValueTarget);
		Game.Do("click PauseScreen_ResumeGameButtonPressed");
		// The Escape key pauses as well.
		Game.Do("key Escape");
		Assert.Equal(GS.PAUSE, GM.gameState);
		Play(2);
		Game.Do("wait 6");
		// Once the ball is lost neither key pauses, and the state stays ALL_BALLS_LOST.
		Game.Do("key Escape");
		Game.Do("key Menu");
		Assert.Equal(GS.ALL_BALLS_LOST, GM.gameState);
		Assert.True(Gui.levelFailScreen.activeSelf);
		Game.NoExceptions();
	}

	[Fact]
	public void All_balls_lost_with_no_lives_left_is_game_over()
	{
		// Spending four lives leaves one, which the first ball takes; losing that ball then ends
		// at 0 lives with FAIL instead of ALL_BALLS_LOST.
		Play(2, 4);
		Game.Do("wait 6");
		Assert.Equal(0, Levels.lives);
		Assert.Equal(GS.FAIL, GM.gameState);
		Assert.True(Gui.levelFailScreen.activeSelf);
		// With no lives, continue opens the shop with its own continue button hidden, and the game
		// stays failed.
		Game.Do("click LevelFailScreen_ContinueButtonPressed");
		Assert.True(Gui.inAppScreen.activeSelf);
		Assert.False(Gui.inAppScreen_ContinueGameButton.activeSelf);
		Assert.Equal(GS.FAIL, GM.gameState);
		Game.NoExceptions();
	}
}
