// What the screen would show, read from the game's own objects.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class ScreenPrinter
{
	/// <summary>
	/// Invariant culture keeps the decimal separator a dot on every device locale, so the printed
	/// numbers read the same everywhere; F and the sprite alpha text both use it.
	/// </summary>
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>The scene, the screen and the device's orientation, its GUI state and shown screens, visible labels, sprites and buttons,
	/// lives and scores, the music, in a level the game state, balls and bricks, and the test scene's objects and draws.</summary>
	public static string Print()
	{
		// Each section below appends only when its source object exists, so a scene without a
		// given manager simply has no line for it rather than failing.
		StringBuilder text = new StringBuilder();
		text.AppendLine("== scene " + Application.loadedLevelName + "  (time " + Time.time.ToString("0.00", inv) + " s, screen " + Screen.width + "x" + Screen.height + " "
			+ Screen.orientation + ", device " + Input.deviceOrientation + ")");

		// The three GUI managers are checked independently through their static manager fields, so
		// every one that is set gets its own gui line; only the main menu adds the map line.
		if (WallBreaker_MainMenu_GuiManager.manager != null)
		{
			GuiLines(text, WallBreaker_MainMenu_GuiManager.manager, WallBreaker_MainMenu_GuiManager.manager.guiState.ToString());
			MapLine(text, WallBreaker_MainMenu_GuiManager.manager);
		}
		if (WallBreaker_Level_GuiManager.manager != null)
		{
			GuiLines(text, WallBreaker_Level_GuiManager.manager, WallBreaker_Level_GuiManager.manager.guiState.ToString());
		}
		if (WallBreaker_EndGame_GuiManager.manager != null)
		{
			GuiLines(text, WallBreaker_EndGame_GuiManager.manager, WallBreaker_EndGame_GuiManager.manager.guiState.ToString());
		}
		WidgetLines(text);

		WallBreaker_LevelsManager levels = WallBreaker_LevelsManager.manager;
		if (levels != null)
		{
			text.AppendLine("   lives " + levels.lives + " | global score " + levels.currentGlobalScore + " | best global score " + levels.bestGlobalScore);
		}

		// Both the manager and its clip must be set, because the line reads clip.name.
		if (MainMusicManager.manager != null && MainMusicManager.manager.audioSource.clip != null)
		{
			AudioSource music = MainMusicManager.manager.audioSource;
			text.AppendLine("   music " + music.clip.name + (music.isPlaying ? string.Empty : " (stopped)") + " at volume " + F(music.volume));
		}

		WallBreaker_Level_GameManager game = WallBreaker_Level_GameManager.manager;
		// LevelLines reads fields of bricksManager without checking it, hence the guard here.
		if (game != null && game.bricksManager != null)
		{
			LevelLines(text, game);
		}
		if (Application.loadedLevelName == Scenes.TestScene)
		{
			TestSceneLines(text);
		}
		return text.ToString();
	}

	/// <summary>The test scene's objects that its behaviours move.</summary>
	static readonly string[] testSceneMovedObjects = { "Pulse", "Banner", "Turning", "Target", "Follower", "Rotated" };

	/// <summary>The test scene: the objects its behaviours move, what TestPool spawned, and the OnGUI and GL
	/// draws of the last frame.</summary>
	static void TestSceneLines(StringBuilder text)
	{
		foreach (string name in testSceneMovedObjects)
		{
			GameObject go = GameObject.Find(name);
			if (go != null)
			{
				text.AppendLine("   " + name + " at " + V(go.transform.position) + " scale " + V(go.transform.localScale) + " angles " + V(go.transform.eulerAngles));
			}
		}
		List<string> spawned = new List<string>();
		// Root transforms whose name ends in "(Clone)", the suffix Unity gives instantiated
		// copies, are listed with the suffix stripped; a root named "Ball(Clone)" at the origin
		// prints "Ball at (0.00, 0.00, 0.00)".
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null && t.name.EndsWith("(Clone)"))
			{
				spawned.Add(t.name.Replace("(Clone)", string.Empty) + " at " + V(t.position));
			}
		}
		if (spawned.Count > 0) text.AppendLine("   spawned: " + string.Join(", ", spawned));
		if (EngineLoop.guiDrawn.Count > 0) text.AppendLine("   OnGUI: " + string.Join(" | ", EngineLoop.guiDrawn));

		List<string> draws = new List<string>();
		string mode = null;
		int vertices = 0;
		foreach (string line in EngineLoop.glDrawn)
		{
			if (line.StartsWith("Begin"))
			{
				// Any Begin mode other than GL.LINES is reported as triangles, and the match
				// depends on the entry holding the mode's integer text.
				mode = line == "Begin " + GL.LINES ? "lines" : "triangles";
				vertices = 0;
			}
			else if (line.StartsWith("Vertex"))
			{
				vertices++;
			}
			else if (line == "End")
			{
				draws.Add(mode + " " + vertices + " vertices");
			}
		}
		// The screen-space note is added when "LoadOrtho" appears anywhere in the list, not tied
		// to a particular draw.
		if (draws.Count > 0) text.AppendLine("   GL: " + string.Join(", ", draws) + (EngineLoop.glDrawn.Contains("LoadOrtho") ? " (the triangles in screen space)" : string.Empty));
	}

	/// <summary>
	/// Each component gets two decimals, so (1, 2.5, -3) prints "(1.00, 2.50, -3.00)".
	/// </summary>
	static string V(Vector3 v)
	{
		return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
	}

	/// <summary>The GUI manager's state, and which of its GameObject fields are shown.</summary>
	static void GuiLines(StringBuilder text, MonoBehaviour gui, string state)
	{
		List<string> shown = new List<string>();
		// Reflection over the runtime type's public instance fields; only GameObject-typed ones
		// are considered, and one counts as shown when its object is active in the hierarchy,
		// meaning it and all its parents are active.
		foreach (FieldInfo field in gui.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.FieldType == typeof(GameObject))
			{
				GameObject go = field.GetValue(gui) as GameObject;
				if (go != null && go.activeInHierarchy)
				{
					shown.Add(field.Name);
				}
			}
		}
		// With no field shown the line still appears, ending in "shown: ".
		text.AppendLine("   gui " + state + " | shown: " + string.Join(", ", shown));
	}

	/// <summary>
	/// Starts at t itself and climbs through every parent, returning true as soon as any of them
	/// carries a level button component.
	/// </summary>
	static bool UnderLevelButton(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t.GetComponent<WallBreaker_MainMenu_LevelButton>() != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only one parent level is included: "Parent/Child", or the bare name for a root object.
	/// </summary>
	static string PathOf(Component c)
	{
		Transform parent = c.transform.parent;
		return (parent != null ? parent.name + "/" : string.Empty) + c.name;
	}

	/// <summary>The level map, while shown: its place and scale, and its grey and green path meshes.</summary>
	static void MapLine(StringBuilder text, WallBreaker_MainMenu_GuiManager gui)
	{
		Transform map = gui.levelSelectionScreen_LandingView_MapTransform;
		if (map == null || !map.gameObject.activeInHierarchy)
		{
			return;
		}
		// Only the x component of the map's scale is printed.
		text.AppendLine("   map at (" + F(map.localPosition.x) + ", " + F(map.localPosition.y) + ") scale " + F(map.localScale.x)
			+ " | grey path " + MeshText(gui.mapSmoothTextured2DPath) + " | green path " + MeshText(gui.mapSmoothTextured2DPathGreen));
	}

	static string MeshText(SmoothTextured2DPath path)
	{
		// Reports "hidden" for a missing or inactive path, "no mesh" when the filter has no shared
		// mesh, otherwise the mesh's vertex count.
		if (path == null || !path.gameObject.activeInHierarchy)
		{
			return "hidden";
		}
		Mesh mesh = path.GetComponent<MeshFilter>().sharedMesh;
		return mesh == null ? "no mesh" : mesh.vertexCount + " vertices";
	}

	/// <summary>Visible labels, sprites and buttons (level buttons on the map apart).</summary>
	static void WidgetLines(StringBuilder text)
	{
		List<string> labels = new List<string>();
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
		{
			// A label counts when its component is enabled, its object is active in the hierarchy,
			// its alpha is above zero and it is not inside a level button, since level buttons get
			// their own lines below.
			if (label.enabled && label.gameObject.activeInHierarchy && label.alpha > 0f && !UnderLevelButton(label.transform))
			{
				labels.Add(PathOf(label) + "=\"" + label.text + "\"");
			}
		}
		List<string> sprites = new List<string>();
		foreach (UISprite sprite in Object.FindObjectsOfType<UISprite>())
		{
			// Sprites on an object with a UIButtonMessage are left out; a partly faded one is
			// tagged, so alpha 0.5 prints "name(alpha 0.50)".
			if (sprite.enabled && sprite.gameObject.activeInHierarchy && sprite.alpha > 0f && sprite.GetComponent<UIButtonMessage>() == null && !UnderLevelButton(sprite.transform))
			{
				sprites.Add(sprite.spriteName + (sprite.alpha < 1f ? "(alpha " + sprite.alpha.ToString("0.00", inv) + ")" : string.Empty));
			}
		}
		List<string> buttons = new List<string>();
		foreach (UIButtonMessage button in Object.FindObjectsOfType<UIButtonMessage>())
		{
			if (button.enabled && button.gameObject.activeInHierarchy)
			{
				// Buttons are listed by the function name they send, not by their object name.
				buttons.Add(button.functionName);
			}
		}
		if (labels.Count > 0) text.AppendLine("   labels: " + string.Join(" | ", labels));
		if (sprites.Count > 0) text.AppendLine("   sprites: " + string.Join(", ", sprites));
		if (buttons.Count > 0) text.AppendLine("   buttons: " + string.Join(", ", buttons));

		// Each active level button gets one line whose marks come from which of its icons are
		// active by their own flag (activeSelf), regardless of their parents.
		foreach (WallBreaker_MainMenu_LevelButton levelButton in Object.FindObjectsOfType<WallBreaker_MainMenu_LevelButton>())
		{
			if (!levelButton.gameObject.activeInHierarchy)
			{
				continue;
			}
			List<string> marks = new List<string>();
			if (levelButton.lockedIcon.cachedGameObject.activeSelf) marks.Add("locked");
			if (levelButton.playedIcon.cachedGameObject.activeSelf) marks.Add("played");
			if (levelButton.newIcon.cachedGameObject.activeSelf) marks.Add("new");
			if (levelButton.lastLevelPlayedIcon.cachedGameObject.activeSelf) marks.Add("last played");
			if (levelButton.levelBestScoreLabel.cachedGameObject.activeSelf) marks.Add("best " + levelButton.levelBestScoreLabel.text);
			GameObject[] support = { levelButton.bloomAbleElementIcon_Support_0, levelButton.bloomAbleElementIcon_Support_1, levelButton.bloomAbleElementIcon_Support_2 };
			GameObject[] done = { levelButton.bloomAbleElementIcon_Done_0, levelButton.bloomAbleElementIcon_Done_1, levelButton.bloomAbleElementIcon_Done_2 };
			string blooms = string.Empty;
			// Per bloom slot, a done icon gives "*", else a support icon gives "o", else nothing;
			// done on slot 0 and support on slot 2 gives "*o".
			for (int i = 0; i < 3; i++)
			{
				blooms += done[i].activeSelf ? "*" : support[i].activeSelf ? "o" : string.Empty;
			}
			if (blooms.Length > 0) marks.Add("blooms " + blooms);
			Vector3 position = levelButton.transform.localPosition;
			// With no marks the line ends in ": ".
			text.AppendLine("   level button " + levelButton.levelNumber + " \"" + levelButton.levelNumberLabel.text + "\" at (" + F(position.x) + ", " + F(position.y) + "): " + string.Join(", ", marks));
		}
	}

	static void LevelLines(StringBuilder text, WallBreaker_Level_GameManager game)
	{
		BricksManager wall = game.bricksManager;
		text.AppendLine("   game " + game.gameState + " | green points " + game.greenZoneRate_NumberOfGreenPoints + "/" + game.greenZoneRate_TotalNumberOfPoints
			+ " | full blooms " + game.levelCurrentFullBloomCount + " | wall position " + F(wall.positionValueCurrent) + " speed " + F(wall.inertialSpeed));
		if (game.balls != null)
		{
			foreach (Ball_Base ball in game.balls)
			{
				// Null entries in the balls collection are skipped.
				if (ball == null) continue;
				Vector3 p = ball._transform.position;
				// Position and direction are printed as x and z only, dropping y.
				text.AppendLine("   ball at (" + F(p.x) + ", " + F(p.z) + ") going (" + F(ball.velocityDirection.x) + ", " + F(ball.velocityDirection.z) + ") speed " + F(ball.speed)
					+ (ball.underInfluence ? " influence " + ball.currentInfluence : string.Empty)
					+ " combo " + ball.GetCurrentComboDataIndex() + " spore layer " + ball.currentSporeLayerIndex);
			}
		}
		for (int iPath = 0; iPath < wall.bricksPaths.Count; iPath++)
		{
			BricksManager_BricksPath path = wall.bricksPaths[iPath];
			// Bricks are read by index through GetBrick, up to the path's bricksCount.
			for (int i = 0; i < path.bricksCount; i++)
			{
				Brick_Base brick = path.GetBrick(i);
				Vector3 p = brick._transform.position;
				// The type name loses its "Brick_" prefix, so Brick_Golden prints "Golden";
				// TrimEnd removes the trailing space when the state text is empty.
				text.AppendLine("   brick " + brick.GetType().Name.Replace("Brick_", string.Empty) + (" at (" + F(p.x) + ", " + F(p.z) + ") " + BrickState(brick)).TrimEnd());
			}
		}
		foreach (LevelElement element in wall.levelElements)
		{
			string state = ElementState(element);
			// Elements whose state text is empty, including every type ElementState does not know,
			// get no line.
			if (state.Length > 0)
			{
				text.AppendLine("   element " + element.GetType().Name + ": " + state);
			}
		}
	}

	static string BrickState(Brick_Base brick)
	{
		string state = string.Empty;
		// The first matching type in this chain wins; layer counts are the index plus one, so
		// index 0 prints "1 layers left".
		if (brick is Brick_MultiHit) state = (((Brick_MultiHit)brick).currentBrickLayerIndex + 1) + " layers left";
		else if (brick is Brick_MultiHitSpeedChanger) state = (((Brick_MultiHitSpeedChanger)brick).currentBrickLayerIndex + 1) + " layers left";
		else if (brick is Brick_Breakable) state = ((Brick_Breakable)brick).brickState.ToString();
		else if (brick is Brick_Golden) state = ((Brick_Golden)brick).brickState.ToString();
		else if (brick is Brick_Sporadic) state = ((Brick_Sporadic)brick).brickState.ToString();
		else if (brick is Brick_FlyingMultiHit) state = ((Brick_FlyingMultiHit)brick).brickState + ", " + ((Brick_FlyingMultiHit)brick).hitTaken + " hits";
		else if (brick is Brick_Floral) state = ((Brick_Floral)brick).brickState + ", " + F(((Brick_Floral)brick).sporeTaken) + " spores";
		// " (gone)" is added only for bricks that both can disappear and have done so, and is the
		// whole state for a brick type not matched above.
		if (brick.CanDisappear() && brick.HasDisappeared())
		{
			state += " (gone)";
		}
		return state;
	}

	static string ElementState(LevelElement element)
	{
		if (element is GoldenMushroom) return ((GoldenMushroom)element).goldenMushroomState.ToString();
		// The flag is turned into "charged" or "not charged".
		if (element is BallOrbiter) return ((BallOrbiter)element).activeObritalEffect ? "charged" : "not charged";
		return string.Empty;
	}

	static string F(float value)
	{
		// Two fixed decimals in invariant culture, so 3.14159 prints "3.14" and 2 prints "2.00".
		return value.ToString("0.00", inv);
	}
}
