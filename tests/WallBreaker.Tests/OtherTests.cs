/*
 * Runs the game's smaller components end to end: orientation keeping, colour picking, scaling and
 * turning behaviours, debug spawning and drawing, event logging, tutorial flags and the object
 * pool. Each test starts through Game.Start, drives play with Game.Do commands or direct calls,
 * checks state plus the log, GUI and GL lines EngineLoop records, and ends with Game.NoExceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OtherTests
{
	/// <summary>
	/// True when any recorded log line contains the text, so part of a message is enough to match.
	/// </summary>
	static bool Logged(string text)
	{
		return EngineLoop.logs.Any(line => line.Contains(text));
	}

	[Fact]
	public void G2_Screen_orientation_is_kept_forced_by_a_scene_and_restored_after_a_load()
	{
		Game.Start();
		ScreenOrientationKeeper keeper = ScreenOrientationKeeper.instance;
		Assert.Equal("ScreenOrientationKeeper", keeper.name);
		Game.Do("orientation LandscapeRight");
		// FaceUp does not replace the last device orientation used, which stays LandscapeRight.
		Game.Do("orientation FaceUp");
		Assert.Equal(DeviceOrientation.LandscapeRight, keeper.lastDeviceOrientationUsed);
		Game.Do("load TestScene");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Assert.False(keeper.shouldForceScreenOrientation);
		Transform rotated = GameObject.Find("Rotated").transform;
		Assert.Equal(Vector3.zero, rotated.localEulerAngles);
		// A device turn inside TestScene rotates Rotated to 270 degrees about z while the screen
		// stays LandscapeLeft.
		Game.Do("orientation LandscapeRight");
		Assert.Equal(270f, rotated.localEulerAngles.z, 3);
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

		Application.LoadLevel(Scenes.Congratulations);
		// Congratulations forces LandscapeRight for its first frame; two frames later the screen
		// is back on AutoRotation, forcing is off and the same keeper instance survives the load.
		EngineLoop.Frame();
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Assert.True(keeper.shouldForceScreenOrientation);
		EngineLoop.Frame();
		EngineLoop.Frame();
		Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		Assert.False(keeper.shouldForceScreenOrientation);
		Assert.Same(keeper, ScreenOrientationKeeper.instance);
		Game.NoExceptions();
	}

	[Fact]
	public void G3_Small_behaviours_scale_turn_follow_show_ratio_and_pick_colours()
	{
		Game.Start(Scenes.Level2);
		ElementColorManager colors = ElementColorManager.manager;
		ElementColor red = colors.GetColorByName("RED");
		Assert.Equal("RED", red.colorName);
		Assert.Null(colors.GetColorByName("GREEN"));
		// Ten draws sample the random picks: each must come from the list, and the except variant
		// must never return RED.
		for (int i = 0; i < 10; i++)
		{
			Assert.Contains(colors.GetRandomColor(), colors.colors);
			Assert.NotSame(red, colors.GetRandomColorExcept(red));
		}
		// Rebuilding after deactivating YELLOW's object leaves only RED then BLUE.
		GameObject.Find("Color_YELLOW").SetActive(false);
		colors.SendMessage("BuildColorsFromTransformChildren");
		Assert.Equal(new[] { "RED", "BLUE" }, colors.colors.Select(c => c.colorName));

		Game.Do("screen 1136 640");
		Game.Do("load TestScene");
		Transform pulse = GameObject.Find("Pulse").transform, banner = GameObject.Find("Banner").transform, turning = GameObject.Find("Turning").transform;
		Transform follower = GameObject.Find("Follower").transform, target = GameObject.Find("Target").transform;
		// The banner's x scale is the screen ratio over 4:3, so 1.775 / 1.333 ≈ 1.331.
		Assert.Equal(1136f / 640f / (4f / 3f), banner.localScale.x, 3);
		Assert.Null(banner.GetComponent<RescaleToScreenSize>());
		// The boxes are the bars beside a 4:3 area of height 640: (1136 − 853.33) / 2 = 141.33
		// wide, the right one starting at 1136 − 141.33 = 994.67.
		Assert.Contains("Box (x:0.00, y:0.00, width:141.33, height:640.00) ", EngineLoop.guiDrawn);
		Assert.Contains("Box (x:994.67, y:0.00, width:141.33, height:640.00) ", EngineLoop.guiDrawn);
		float angle = turning.eulerAngles.y, time = Time.time;
		Vector3 targetBefore = target.position;
		Game.Do("wait 0.25");
		Assert.True(pulse.localScale.x > 1.4f);
		// Turning spins 90 degrees per second of game time about y.
		Assert.Equal(angle + 90f * (Time.time - time), turning.eulerAngles.y, 1);
		Assert.NotEqual(targetBefore, target.position);
		Assert.Equal(new Vector3(0f, 1f, -8f), new Vector3(0f, follower.position.y, follower.position.z));
		Assert.InRange(follower.position.x, 1f, 7f);
		// A second later Pulse is back at unit scale, and another second grows it again.
		Game.Do("wait 1");
		Assert.Equal(Vector3.one, pulse.localScale);
		Game.Do("wait 1");
		Assert.True(pulse.localScale.x > 1.1f);
		Game.NoExceptions();
	}

	[Fact]
	public void G4_Debug_tools_spawn_on_click_draw_with_GL_log_events_and_reset_tutorials()
	{
		Game.Start(Scenes.TestScene);
		// A tap at x 480 spawns a cube at x > 1, y 0, z 0; a tap with button 1 at x 160 spawns a
		// sphere at x < −1.
		Game.Do("tap 480 480");
		Vector3 spawned = GameObject.Find("Cube(Clone)").transform.position;
		Assert.True(spawned.x > 1f);
		Assert.Equal(0f, spawned.y, 3);
		Assert.Equal(0f, spawned.z, 3);
		Game.Do("tap 160 480 1");
		Assert.True(GameObject.Find("Sphere(Clone)").transform.position.x < -1f);

		Assert.Equal(new[] { "Begin 1", "Begin 4" }, EngineLoop.glDrawn.Where(line => line.StartsWith("Begin")));
		Assert.Equal(16, EngineLoop.glDrawn.Count(line => line.StartsWith("Vertex")));
		Assert.Contains("LoadOrtho", EngineLoop.glDrawn);

		// Awake, OnEnable and Start are logged at once, the update events only after the GUI click
		// at 10,10.
		Assert.True(Logged("Events  Awake") && Logged("Events  OnEnable") && Logged("Events  Start"));
		Assert.False(Logged("Events  Update"));
		// The label reports Events.txt missing until the click at 600,940 requests quit and
		// ApplicationQuit runs; after a reload it reports the file exists.
		Assert.Contains("Label (x:0.00, y:910.00, width:640.00, height:50.00) File NOT exists", EngineLoop.guiDrawn);
		Game.Do("gui 10 10");
		Assert.True(Logged("Events  Update") && Logged("Events  FixedUpdate") && Logged("Events  LateUpdate"));
		Game.Do("gui 600 940");
		Assert.True(EngineLoop.quitRequested);
		EngineLoop.ApplicationQuit();
		Assert.True(Logged("Events  OnApplicationQuit"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Events.txt")));
		Game.Do("load TestScene");
		Assert.Contains("Label (x:0.00, y:910.00, width:640.00, height:50.00) File exists", EngineLoop.guiDrawn);

		// Passing GLISSIERE shows in the log, and ResetTutorial clears the flag.
		WallBreaker_TutorialManager.TutorialPassed(WallBreaker_TutorialManager.TutorialID.GLISSIERE);
		WallBreaker_TutorialManager.LogTutorial();
		Assert.True(Logged("GLISSIERE : True") && Logged("GAME_GOAL : False"));
		WallBreaker_TutorialManager.ResetTutorial();
		Assert.False(WallBreaker_TutorialManager.HasTutorialBeenPassed(WallBreaker_TutorialManager.TutorialID.GLISSIERE));
		Game.NoExceptions();
	}

	[Fact]
	public void Pool_empty_and_unknown_codes_warn_and_give_null()
	{
		Game.Start();
		GameObjectPoolManager pool = GameObjectPoolManager.manager;
		// Empty and unknown codes give null through all three overloads, each call writing one
		// warning with the code quoted.
		Assert.Null(pool.CreateNewInstanceOf(""));
		Assert.Null(pool.CreateNewInstanceOf("NOPE", Vector3.zero));
		Assert.Null(pool.CreateNewInstanceOf("NOPE", Vector3.zero, pool.transform));
		Assert.Equal(3, EngineLoop.logs.Count(line => line.StartsWith("Warning: GameObjectPoolManager: no prefab for code")));
		Assert.True(Logged("\"NOPE\""));
		Game.NoExceptions();
	}
}
