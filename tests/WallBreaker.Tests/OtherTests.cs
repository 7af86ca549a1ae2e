using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OtherTests
{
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
		EngineLoop.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
		EngineLoop.Frame();
		EngineLoop.SetDeviceOrientation(DeviceOrientation.FaceUp);
		RotationChangeOnOrientationChange rotation = new GameObject("Rotated").AddComponent<RotationChangeOnOrientationChange>();
		rotation.transformToChange = rotation.transform;
		rotation.useOrientation_LandscapeLeft = true;
		rotation.localEulerAngles_LandscapeLeft = new Vector3(0f, 0f, 90f);
		EngineLoop.Frame();
		Assert.Equal(DeviceOrientation.LandscapeLeft, keeper.lastDeviceOrientationUsed);
		Assert.Equal(Vector3.zero, rotation.transform.localEulerAngles);
		EngineLoop.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
		EngineLoop.Frame();
		Assert.Equal(90f, rotation.transform.localEulerAngles.z, 3);

		GameObject scene = new GameObject("PortraitScene");
		scene.SetActive(false);
		scene.AddComponent<ScreenOrientationForScene>().screenOrientationOnEnable = ScreenOrientation.Portrait;
		scene.SetActive(true);
		EngineLoop.Run(0.3f);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.False(keeper.shouldForceScreenOrientation);
		Application.LoadLevel(Scenes.Congratulations);
		EngineLoop.Frame();
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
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
		for (int i = 0; i < 10; i++)
		{
			Assert.Contains(colors.GetRandomColor(), colors.colors);
			Assert.NotSame(red, colors.GetRandomColorExcept(red));
		}
		GameObject.Find("Color_YELLOW").SetActive(false);
		colors.SendMessage("BuildColorsFromTransformChildren");
		Assert.Equal(new[] { "RED", "BLUE" }, colors.colors.Select(c => c.colorName));

		RescaleLoop loop = new GameObject("Pulse").AddComponent<RescaleLoop>();
		loop.durationAnimLoop = 1f;
		loop.durationPause = 1f;
		loop.targetScaleCoef = 2f;
		RescaleToScreenSize wide = new GameObject("Wide").AddComponent<RescaleToScreenSize>();
		wide.refScreenRatio = 1f / 3f;
		RotateAroundAxis turning = new GameObject("Turning").AddComponent<RotateAroundAxis>();
		turning.axis = RotateAroundAxis.AXIS.y;
		turning.speed = 90f;
		Smooth3DFollow follower = new GameObject("Follower").AddComponent<Smooth3DFollow>();
		follower.transform.position = new Vector3(0f, 0f, 7f);
		follower.target = new GameObject("Target").transform;
		follower.target.position = new Vector3(10f, 5f, 3f);
		EngineLoop.Run(0.25f);
		Assert.True(loop.transform.localScale.x > 1.9f);
		Assert.Equal(2f, wide.transform.localScale.x, 3);
		Assert.True(wide == null);
		Assert.Equal(new Vector3(0f, 5f, 7f), new Vector3(0f, follower.transform.position.y, follower.transform.position.z));
		float angle = turning.transform.eulerAngles.y;
		EngineLoop.Run(1f);
		Assert.Equal(Vector3.one, loop.transform.localScale);
		Assert.Equal(angle + 90f, turning.transform.eulerAngles.y, 1);
		Assert.True(follower.transform.position.x > 9f);
		EngineLoop.Run(1f);
		Assert.True(loop.transform.localScale.x > 1.9f);

		EngineLoop.SetScreenSize(1136, 640);
		new GameObject("Ratio").AddComponent<ShowRatioScreen>().ratio = ShowRatioScreen.Ratio.iPad;
		EngineLoop.Frame();
		Assert.Equal(new[] { "Box (x:0.00, y:0.00, width:141.33, height:640.00) ", "Box (x:994.67, y:0.00, width:141.33, height:640.00) " }, EngineLoop.guiDrawn);
		Game.NoExceptions();
	}

	[Fact]
	public void G4_Debug_tools_spawn_on_click_draw_with_GL_log_events_and_reset_tutorials()
	{
		Game.Start(Scenes.Level1);
		TestPool testPool = new GameObject("TestPool").AddComponent<TestPool>();
		testPool.gameObjectToInstantiateID1 = "BOOM";
		EngineLoop.Frame();
		EngineLoop.SetMouse(new Vector3(480f, 480f, 0f), true);
		EngineLoop.Frame();
		Vector3 spawned = GameObject.Find("Boom(Clone)").transform.position;
		Assert.True(spawned.x > 1f);
		Assert.Equal(0f, spawned.y, 3);
		Assert.Equal(0f, spawned.z, 3);

		Camera.main.gameObject.AddComponent<TestOpenGL>();
		EngineLoop.Frame();
		Assert.Equal(new[] { "Begin 1", "Begin 4" }, EngineLoop.glDrawn.Where(line => line.StartsWith("Begin")));
		Assert.Equal(16, EngineLoop.glDrawn.Count(line => line.StartsWith("Vertex")));
		Assert.Contains("LoadOrtho", EngineLoop.glDrawn);

		TestMonobehaviourEvents events = new GameObject("Events").AddComponent<TestMonobehaviourEvents>();
		events.updateButtonRect = new Rect(0f, 0f, 200f, 50f);
		events.allowQuitButton = true;
		EngineLoop.Frame();
		Assert.True(Logged("Events  Awake") && Logged("Events  OnEnable") && Logged("Events  Start"));
		Assert.False(Logged("Events  Update"));
		Assert.Contains("Label (x:0.00, y:910.00, width:640.00, height:50.00) File NOT exists", EngineLoop.guiDrawn);
		EngineLoop.ClickGUI(10f, 10f);
		EngineLoop.Frame();
		EngineLoop.Frame();
		Assert.True(Logged("Events  Update") && Logged("Events  FixedUpdate") && Logged("Events  LateUpdate"));
		EngineLoop.ClickGUI(600f, 940f);
		EngineLoop.Frame();
		Assert.True(EngineLoop.quitRequested);
		EngineLoop.ApplicationQuit();
		Assert.True(Logged("Events  OnApplicationQuit"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Events.txt")));
		new GameObject("Events").AddComponent<TestMonobehaviourEvents>();
		EngineLoop.Frame();
		Assert.Contains("Label (x:0.00, y:910.00, width:640.00, height:50.00) File exists", EngineLoop.guiDrawn);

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
		Assert.Null(pool.CreateNewInstanceOf(""));
		Assert.Null(pool.CreateNewInstanceOf("NOPE", Vector3.zero));
		Assert.Null(pool.CreateNewInstanceOf("NOPE", Vector3.zero, pool.transform));
		Assert.Equal(3, EngineLoop.logs.Count(line => line.StartsWith("Warning: GameObjectPoolManager: no prefab for code")));
		Assert.True(Logged("\"NOPE\""));
		Game.NoExceptions();
	}
}
