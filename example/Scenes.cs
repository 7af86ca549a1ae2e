// The game's scenes, built in code as their scene files would hold them: objects, components and
// field values (set before the objects wake), prefabs kept under an inactive holder.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Scene names double as the registration keys, as the names the `load` command takes, and as
	/// the sceneName values in the levels manager's LevelData list. So renaming one constant
	/// renames the scene everywhere it is built or referenced.
	/// </summary>
	public const string MainMenu = "MainMenu";
	public const string AdInterlevel = "AdInterlevel";
	public const string Congratulations = "Congratulations";
	public const string LevelTutorial = "Level_Tutorial";
	public const string Level1 = "Level_01";
	public const string Level2 = "Level_02";
	public const string TestScene = "TestScene";

	/// <summary>
	/// One pool code ties two ends together: the level button prefab is pooled under it, and the
	/// main menu GUI manager's levelButtonPrefabCode is set to it. The two must match for the GUI
	/// to find the prefab.
	/// </summary>
	public const string LevelButtonCode = "LEVEL_BUTTON";
	/// <summary>
	/// Only the ball prefab's object is put on this layer, in BallPrefab.
	/// </summary>
	public const int BallLayer = 8;

	/// <summary>Registers the scenes; the main menu is scene 0.</summary>
	public static void Register()
	{
		// Each builder is handed over uncalled, so a scene's objects are made fresh by its builder
		// each time that scene loads rather than once here.
		EngineLoop.RegisterScene(MainMenu, BuildMainMenu);
		EngineLoop.RegisterScene(AdInterlevel, BuildAdInterlevel);
		EngineLoop.RegisterScene(Congratulations, BuildCongratulations);
		EngineLoop.RegisterScene(LevelTutorial, BuildLevelTutorial);
		EngineLoop.RegisterScene(Level1, BuildLevel1);
		EngineLoop.RegisterScene(Level2, BuildLevel2);
		EngineLoop.RegisterScene(TestScene, BuildTestScene);
	}

	#region Helpers

	/// <summary>
	/// Shared by every builder through BeginScene, Prefab and Pool. They always point at the holder
	/// and pool of the scene being built, so they are only valid during a build that started with
	/// BeginScene.
	/// </summary>
	static Transform prefabHolder;
	static GameObjectPoolManager pool;

	public static GameObject Obj(string name, Transform parent, Vector3 localPos)
	{
		// Setting the parent before localPosition means localPos is measured in the parent's
		// space. With a null parent the object stays at the root and localPos is its world
		// position.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPos;
		return go;
	}

	public static GameObject Obj(string name, Transform parent = null)
	{
		return Obj(name, parent, Vector3.zero);
	}

	/// <summary>AddComponent: the engine gives it the serialized defaults (empty lists, arrays and strings).</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		// A thin wrapper kept so every component added by the builders goes through one place.
		return go.AddComponent<T>();
	}

	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		// Walks from the concrete type up the base chain and stops before MonoBehaviour or object.
		// Fields declared on the engine's own base classes are therefore never returned.
		for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			// DeclaredOnly makes each level of the chain report only its own fields, so an
			// inherited field is yielded once, by the class that declares it.
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// A field qualifies when it is public or marked SerializeField, and readonly
				// fields are always dropped. Private unmarked fields are skipped, so
				// FillWithChildren leaves them untouched.
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly)
				{
					yield return field;
				}
			}
		}
	}

	/// <summary>Gives each still unset GameObject, Transform, UILabel, UISprite and AudioSource field
	/// of a component a child object of its own, named after the field (a GameObject gets a sprite).</summary>
	public static void FillWithChildren(Component component, Transform parent = null)
	{
		// By default the new children hang under the component's own object, so they move with it.
		if (parent == null)
		{
			parent = component.transform;
		}
		foreach (FieldInfo field in SerializedFields(component.GetType()))
		{
			// Non-object fields such as ints, strings and lists are skipped, and so are object
			// fields that already hold a value. Calling this after setting some fields by hand
			// fills only the rest.
			if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || (field.GetValue(component) as UnityEngine.Object) != null)
			{
				continue;
			}
			// Only the five exact types below get a child; any other object-typed field, a
			// subclass included, stays null because the comparisons use == on the type.
			Type type = field.FieldType;
			if (type == typeof(GameObject))
			{
				// A GameObject field gets a sprite object rather than a bare one, so it has
				// something to show. For example, a field named icon gets a child named icon whose
				// spriteName is icon.
				field.SetValue(component, Sprite(parent, field.Name).gameObject);
			}
			else if (type == typeof(Transform))
			{
				field.SetValue(component, Obj(field.Name, parent).transform);
			}
			else if (type == typeof(UILabel))
			{
				// Labels start empty here, so the component that owns the field is the one that
				// writes any text into them.
				field.SetValue(component, Label(parent, field.Name, string.Empty));
			}
			else if (type == typeof(UISprite))
			{
				field.SetValue(component, Sprite(parent, field.Name));
			}
			else if (type == typeof(AudioSource))
			{
				field.SetValue(component, Sound(parent, field.Name));
			}
		}
	}

	public static UILabel Label(Transform parent, string name, string text)
	{
		UILabel label = Add<UILabel>(Obj(name, parent));
		// The text is set after AddComponent, so the label starts with exactly the string passed,
		// empty included.
		label.text = text;
		return label;
	}

	public static UISprite Sprite(Transform parent, string name)
	{
		UISprite sprite = Add<UISprite>(Obj(name, parent));
		// The sprite name is the object's name. The sprites in these scenes are told apart by
		// name, with no atlas set here.
		sprite.spriteName = name;
		return sprite;
	}

	/// <summary>An NGUI button: a sprite whose UIButtonMessage sends functionName to target on click.</summary>
	public static GameObject Button(Transform parent, string name, GameObject target, string functionName)
	{
		GameObject go = Sprite(parent, name).gameObject;
		// The collider gives the button an area to be hit. Program.Click does not use it: it sends
		// OnClick straight to the first enabled, active UIButtonMessage whose functionName equals
		// the typed method name.
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = Add<UIButtonMessage>(go);
		message.target = target;
		// functionName is the string typed after `click`. Two buttons with the same functionName
		// that are both shown at once are not told apart by Program.Click, which presses the first
		// one it finds.
		message.functionName = functionName;
		return go;
	}

	/// <summary>A screen panel: an inactive GUI object with a title label.</summary>
	public static GameObject Panel(Transform parent, string name, string title)
	{
		GameObject go = Obj(name, parent);
		Label(go.transform, "Title", title);
		// The panel is switched off only after its title exists, so the title is built in but
		// waits, inactive, until the GUI manager shows the panel. While it is inactive,
		// Program.Click skips every button under it because it checks activeInHierarchy.
		go.SetActive(false);
		return go;
	}

	public static AudioClip Clip(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		// The clip is data only, a name and a length, with no samples. Sounds get 0.3 seconds and
		// music tracks 120.
		clip.length = length;
		return clip;
	}

	public static AudioSource Sound(Transform parent, string name)
	{
		AudioSource source = Add<AudioSource>(Obj(name, parent));
		source.clip = Clip(name, 0.3f);
		// playOnAwake is off, so sounds made here are silent until code plays them, even when
		// their object wakes with the scene.
		source.playOnAwake = false;
		return source;
	}

	public static Material Mat(string name)
	{
		// Every material uses the same looked-up shader. The name is the only thing that tells two
		// materials apart.
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		return material;
	}

	/// <summary>Renderer-only graphics: a mesh object under a GraphicalOnlyGameObject.</summary>
	public static GraphicalOnlyGameObject Graphics(Transform parent, string name, Vector3 localPos = default(Vector3))
	{
		GameObject go = Obj(name, parent, localPos);
		go.AddComponent<MeshFilter>();
		// Each graphics object gets its own new material named after it, never a shared one, so
		// changing one object's material leaves the others alone.
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		return Add<GraphicalOnlyGameObject>(go);
	}

	public static ParticleSystem Particles(Transform parent, string name)
	{
		return Obj(name, parent).AddComponent<ParticleSystem>();
	}

	/// <summary>A sphere trigger on its own child, relayed by a ColliderMessageDelegate.</summary>
	public static ColliderMessageDelegate Trigger(Transform parent, string name, float radius)
	{
		GameObject go = Obj(name, parent);
		// The trigger sits on its own child. Its position and radius are then independent of any
		// collider on the parent, as with the ball magnetizer's separate physical and orbital
		// triggers.
		SphereCollider collider = go.AddComponent<SphereCollider>();
		collider.radius = radius;
		// A trigger reports overlaps without pushing anything away. The ColliderMessageDelegate on
		// the same object is what receives those overlaps.
		collider.isTrigger = true;
		return Add<ColliderMessageDelegate>(go);
	}

	public static DynamicDiskWithBorderMesh Disk(Transform parent, string name)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshFilter>();
		// The disk mesh object gets an empty MeshFilter plus a renderer. DynamicDiskWithBorderMesh
		// is added last, so both already exist when it is added.
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		return Add<DynamicDiskWithBorderMesh>(go);
	}

	public static Animation Anim(GameObject go, params string[] clipNames)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string clipName in clipNames)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			// Every clip is one second long and has no curves. The clip name doubles as the key
			// passed to AddClip, so code plays it by the same string.
			clip.length = 1f;
			animation.AddClip(clip, clipName);
		}
		return animation;
	}

	/// <summary>Starts a scene: its pool and its inactive prefab holder.</summary>
	static void BeginScene()
	{
		// BeginScene must run first in every builder. Prefab and Pool use the static holder and
		// pool set here, and without the call they would add to the previous scene's objects.
		pool = Add<GameObjectPoolManager>(Obj("GameObjectPoolManager"));
		GameObject holder = Obj("Prefabs");
		// Making the holder inactive before any prefab is parented under it keeps the prefab
		// copies from waking or updating. Only the instances the game makes from them run.
		holder.SetActive(false);
		prefabHolder = holder.transform;
	}

	public static GameObject Prefab(string name)
	{
		// Prefabs are ordinary scene objects under the inactive holder; a prefab is just such an
		// object that the pool or a manager copies.
		return Obj(name, prefabHolder);
	}

	public static void Pool(string code, GameObject prefab)
	{
		GameObjectPoolManager.PoolablePrefab entry = new GameObjectPoolManager.PoolablePrefab();
		entry.code = code;
		entry.prefab = prefab;
		// Entries are only appended, and nothing here checks for a repeated code. Each builder
		// therefore uses each code once per scene.
		pool.poolablePrefabs.Add(entry);
	}

	/// <summary>A particle effect prefab that destroys itself after its lifetime.</summary>
	public static GameObject Effect(string name, float lifetime)
	{
		GameObject go = Prefab(name);
		go.AddComponent<ParticleSystem>();
		AutoDestructibleParticleCustomSystem effect = Add<AutoDestructibleParticleCustomSystem>(go);
		// The lifetime, in seconds, is how long an instance of the effect stays. BallBirth gets 1
		// and CanonLoad gets 2.
		effect.lifetime = lifetime;
		return go;
	}

	/// <summary>A GUI popup prefab (a label) that goes away after its lifetime.</summary>
	static GameObject Popup(string name)
	{
		GameObject go = Prefab(name);
		// Popups reuse the self-destroying component with a fixed one-second lifetime, while only
		// the label child carries the text.
		Add<AutoDestructibleParticleCustomSystem>(go).lifetime = 1f;
		Label(go.transform, "Label", string.Empty);
		return go;
	}

	static GameObject UIRootObject(out UIRoot root)
	{
		GameObject go = Obj("UI Root");
		root = Add<UIRoot>(go);
		// 960 matches the screen height Program starts with, so at 640x960 the GUI is laid out one
		// unit per pixel vertically.
		root.manualHeight = 960;
		return go;
	}

	#endregion

	#region Main menu

	static void BuildMainMenu()
	{
		BeginScene();

		// Services kept across scenes (a later copy removes its own component).
		GameObject levelsManagerGO = Obj("LevelsManager");
		// The levels manager, the lives currency, the store manager and the ad manager all share
		// one object. The currency is also wired into the manager's field by hand, not looked up.
		WallBreaker_LevelsManager levelsManager = Add<WallBreaker_LevelsManager>(levelsManagerGO);
		RealTimeReloadableCurrency reloadableLives = Add<RealTimeReloadableCurrency>(levelsManagerGO);
		// A charge reloads every 600 seconds, which is ten minutes of real time per life, and the
		// manager starts from 5 lives.
		reloadableLives.secondsPerCharge = 600f;
		levelsManager.realTimeReloadableLives = reloadableLives;
		levelsManager.initialLivesCount = 5;
		levelsManager.menuSceneName = MainMenu;
		levelsManager.adInterlevelSceneName = AdInterlevel;
		// With 1 here, the ad interlevel scene named just above is involved after every single
		// level load rather than after a run of them.
		levelsManager.numberOfLevelLoadedBeforeAd = 1;
		levelsManager.congratulationsSceneName = Congratulations;
		levelsManager.music_MainMenu = Music("Music_MainMenu", 0.8f);
		levelsManager.music_InGame = Music("Music_InGame", 1f);
		levelsManager.music_Congratulations = Music("Music_Congratulations", 1f);
		// Four golden-element rewards that double each time: 100, 200, 400, 800.
		levelsManager.pointsForGoldenElements = new int[] { 100, 200, 400, 800 };
		// The list order is the level order. Entry 0 is the tutorial, the only one unlocked
		// without a purchase, and maxBloomNumber counts the blooms each level offers (0, 1 for
		// Level 1's lotus, 2 for Level 2).
		levelsManager.levels = new List<WallBreaker_LevelsManager.LevelData>
		{
			LevelData(LevelTutorial, "Tutorial", true, 1, 60f, 10, 0),
			LevelData(Level1, "Garden", false, 1, 60f, 10, 1),
			LevelData(Level2, "Forest", false, 2, 90f, 10, 2),
		};

		GameObject musicGO = Obj("MainMusicManager");
		// The music manager's AudioSource sits on the same object as the manager.
		musicGO.AddComponent<AudioSource>();
		Add<MainMusicManager>(musicGO);

		Add<ScreenOrientationKeeper>(Obj("ScreenOrientationKeeper"));

		Add<StoreKitCustomManager>(levelsManagerGO);
		AdManager adManager = Add<AdManager>(levelsManagerGO);
		// These two strings are the name and version the ad manager is given for the server.
		adManager.applicationNameOnServer = "WALLGAME";
		adManager.applicationVersionOnServer = "1.0";

		Camera camera = Obj("Main Camera", null, new Vector3(0f, 0f, -10f)).AddComponent<Camera>();
		// The MainCamera tag is what Camera.main looks up, so scripts that ask for the main camera
		// find this one.
		camera.gameObject.tag = "MainCamera";

		// The level button prefab, made through the pool.
		GameObject levelButtonPrefab = Prefab("LevelButton");
		// The collider is added to the prefab, so every level button copied from it can be hit.
		levelButtonPrefab.AddComponent<BoxCollider>();
		WallBreaker_MainMenu_LevelButton levelButton = Add<WallBreaker_MainMenu_LevelButton>(levelButtonPrefab);
		// Runs after the component is added and before it is pooled. Every still empty label,
		// sprite or object field of the button gets its own child, so each pooled copy comes with
		// them.
		FillWithChildren(levelButton);
		Pool(LevelButtonCode, levelButtonPrefab);

		UIRoot root;
		GameObject uiRoot = UIRootObject(out root);
		GameObject guiGO = Obj("MainMenu_GuiManager", uiRoot.transform);
		WallBreaker_MainMenu_GuiManager gui = Add<WallBreaker_MainMenu_GuiManager>(guiGO);
		Transform ui = uiRoot.transform;

		// Each panel is stored in a GUI manager field and starts inactive, which leaves showing
		// the first screen to the GUI manager.
		gui.titleScreen = Panel(ui, "TitleScreen", "WALL GARDEN");
		Button(gui.titleScreen.transform, "PlayButton", guiGO, "TitleScreen_LevelSelectionButtonPressed");
		Button(gui.titleScreen.transform, "OptionsButton", guiGO, "TitleScreen_OptionsButtonPressed");
		// The More Games and Facebook buttons are kept in fields. Per Program's network command,
		// the title screen shows its web buttons only while the network is reachable.
		gui.titleScreen_MoreGamesButton = Button(gui.titleScreen.transform, "MoreGamesButton", guiGO, "TitleScreen_MoreGamesButtonPressed");
		gui.titleScreen_FacebookButton = Button(gui.titleScreen.transform, "FacebookButton", guiGO, "TitleScreen_FacebookButtonPressed");

		gui.optionsScreen = Panel(ui, "OptionsScreen", "OPTIONS");
		Transform options = gui.optionsScreen.transform;
		GameObject soundButton = Button(options, "SoundButton", guiGO, "SwitchSoundButtonPressed");
		// The On and Off sprites are children of the same button, so one click target holds both
		// states.
		gui.soundButton_On = Sprite(soundButton.transform, "SoundOn");
		gui.soundButton_Off = Sprite(soundButton.transform, "SoundOff");
		GameObject musicButton = Button(options, "MusicButton", guiGO, "SwitchMusicButtonPressed");
		gui.musicButton_On = Sprite(musicButton.transform, "MusicOn");
		gui.musicButton_Off = Sprite(musicButton.transform, "MusicOff");
		Button(options, "AboutButton", guiGO, "OptionsScreen_AboutButtonPressed");
		Button(options, "ResetTutorialButton", guiGO, "OptionsScreen_ResetTutorial");
		Button(options, "RestorePurchasesButton", guiGO, "OptionsScreen_RestorePurchaseButtonPressed");
		Button(options, "BackButton", guiGO, "OptionsScreen_BackButtonPressed");
		// The click sounds hang under the GUI manager's own object rather than under a panel, so
		// they exist while every panel is hidden.
		gui.audioSourceButtonForward = Sound(guiGO.transform, "ClickForward");
		gui.audioSourceButtonBackward = Sound(guiGO.transform, "ClickBackward");

		gui.aboutScreen = Panel(ui, "AboutScreen", "ABOUT");
		Label(gui.aboutScreen.transform, "Credits", "A ball, a wall of bricks, a garden.");
		Button(gui.aboutScreen.transform, "BackButton", guiGO, "AboutScreen_BackButtonPressed");

		gui.levelSelectionScreen = Panel(ui, "LevelSelectionScreen", "LEVELS");
		Transform levelSelection = gui.levelSelectionScreen.transform;
		// The grid sits directly under the level selection panel. The map that follows lives under
		// LandingView instead.
		gui.levelButtonsGrid = Add<UIGrid>(Obj("Grid", levelSelection));
		GameObject landingView = Obj("LandingView", levelSelection);
		GameObject map = Obj("Map", landingView.transform);
		gui.levelSelectionScreen_LandingView_MapTransform = map.transform;
		gui.levelButtonsOnMapParent = Obj("LevelButtons", map.transform).transform;
		GameObject mapPath = Obj("MapPath", map.transform);
		// A 270-degree turn about x lays the path's local z axis into the GUI's vertical axis, so
		// the points below, which climb in z, run up the map.
		mapPath.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
		SmoothPath smoothPath = Add<SmoothPath>(mapPath);
		smoothPath.looped = false;
		// Five points zigzag as they rise: x goes 0, 120, 0, -120, 0 while z goes 0 to 600 in
		// steps of 150. The path is open, since looped is false.
		Vector3[] mapPoints = { new Vector3(0f, 0f, 0f), new Vector3(120f, 0f, 150f), new Vector3(0f, 0f, 300f), new Vector3(-120f, 0f, 450f), new Vector3(0f, 0f, 600f) };
		for (int i = 0; i < mapPoints.Length; i++)
		{
			// The points are children of the path object, so its rotation applies to them and
			// their positions are local.
			Obj("Point" + i, mapPath.transform, mapPoints[i]);
		}
		gui.mapSmoothPath = smoothPath;
		gui.spaceBetweenLevelButtons = 200f;
		// Two strips follow the same path, grey and green. Each copies the path's rotation in
		// PathStrip, so both lie in its plane.
		gui.mapSmoothTextured2DPath = PathStrip(map.transform, "MapPath_Grey", smoothPath);
		gui.mapSmoothTextured2DPathGreen = PathStrip(map.transform, "MapPath_Green", smoothPath);
		gui.levelButtonPrefabCode = LevelButtonCode;
		// The pinch input is on LandingView, the parent of the map, which is the object Program's
		// pinch command drives with two touches about the screen centre.
		gui.mapPinchInput = Add<PinchInput>(landingView);
		gui.levelSelectionScreen_livesCountLabel = Label(levelSelection, "LivesCount", string.Empty);
		gui.levelSelectionScreen_PlusIcon = Sprite(levelSelection, "LivesPlusIcon");
		// The plus icon is turned into a button by hand: a sprite already exists, so it gets the
		// collider and message that Button would add.
		gui.levelSelectionScreen_PlusIcon.gameObject.AddComponent<BoxCollider>();
		UIButtonMessage plusMessage = Add<UIButtonMessage>(gui.levelSelectionScreen_PlusIcon.gameObject);
		plusMessage.target = guiGO;
		plusMessage.functionName = "LevelSelectionScreen_InAppLivesButtonPressed";
		gui.levelSelectionScreen_bestScoreLabel = Label(levelSelection, "BestScore", string.Empty);
		gui.levelSelectionInAppButton = Button(levelSelection, "InAppLevelsButton", guiGO, "LevelSelectionScreen_InAppLevelsButtonPressed");
		Button(levelSelection, "HelpButton", guiGO, "LevelSelectionScreen_HelpButtonPressed");
		Button(levelSelection, "BackButton", guiGO, "LevelSelectionScreen_BackButtonPressed");

		gui.helpScreenPage1 = Panel(ui, "HelpScreenPage1", "HELP 1/2");
		Label(gui.helpScreenPage1.transform, "Text", "Slide your finger round the screen to turn the wall.");
		Button(gui.helpScreenPage1.transform, "NextButton", guiGO, "ShowHelpPage2");
		Button(gui.helpScreenPage1.transform, "BackButton", guiGO, "HelpScreen_BackButtonPressed");
		gui.helpScreenPage2 = Panel(ui, "HelpScreenPage2", "HELP 2/2");
		Label(gui.helpScreenPage2.transform, "Text", "Break the bricks and make the garden green.");
		Button(gui.helpScreenPage2.transform, "PreviousButton", guiGO, "ShowHelpPage1");
		Button(gui.helpScreenPage2.transform, "BackButton", guiGO, "HelpScreen_BackButtonPressed");

		gui.inAppLevelsScreen = Panel(ui, "InAppLevelsScreen", "UNLOCK ALL LEVELS");
		Button(gui.inAppLevelsScreen.transform, "PurchaseButton", guiGO, "InAppLevelsScreen_PurchaseInAppLevelsButtonPressed");
		Button(gui.inAppLevelsScreen.transform, "BackButton", guiGO, "InAppLevelsScreen_BackButtonPressed");

		gui.inAppLivesScreen = Panel(ui, "InAppLivesScreen", "MORE LIVES");
		Transform inAppLives = gui.inAppLivesScreen.transform;
		GameObject buy6 = Button(inAppLives, "Buy6LivesButton", guiGO, "InAppLivesScreen_Purchase6LivesButtonPressed");
		GameObject refill = Button(inAppLives, "RefillLivesButton", guiGO, "InAppLivesScreen_PurchaseRefillLivesButtonPressed");
		gui.inAppLivesScreen_BuyButton_DefaultLabel = Label(refill.transform, "DefaultLabel", "Refill");
		gui.inAppLivesScreen_BuyButton_ValueLabel = Label(refill.transform, "ValueLabel", string.Empty);
		Label(buy6.transform, "Label", "6 lives");
		gui.inAppLivesScreen_livesCountLabel = Label(inAppLives, "LivesCount", string.Empty);
		// This back button is looked up by the method name exactly as written here.
		Button(inAppLives, "BackButton", guiGO, "InAppLivessScreen_BackButtonPressed");

		// The loading panel is built last and, like the others, starts hidden.
		gui.loadingScreen = Panel(ui, "LoadingScreen", "LOADING...");
	}

	static MainMusicManager.BackgroundMusic Music(string name, float volume)
	{
		MainMusicManager.BackgroundMusic music = new MainMusicManager.BackgroundMusic();
		// Music clips are 120 seconds long, and the volume is kept beside the clip rather than on
		// an AudioSource.
		music.clip = Clip(name, 120f);
		music.volume = volume;
		return music;
	}

	static WallBreaker_LevelsManager.LevelData LevelData(string sceneName, string levelName, bool unlocked, int grantedLives, float targetTime, int extraPointsPerSecond, int maxBloomNumber)
	{
		WallBreaker_LevelsManager.LevelData data = new WallBreaker_LevelsManager.LevelData();
		data.sceneName = sceneName;
		data.levelName = levelName;
		// This flag sets which levels are playable without the in-app purchase.
		data.unlockedWithoutInAppPurchase = unlocked;
		data.grantedLives = grantedLives;
		data.targetTime = targetTime;
		data.extraPointsPerSecond = extraPointsPerSecond;
		data.maxBloomNumber = maxBloomNumber;
		return data;
	}

	static SmoothTextured2DPath PathStrip(Transform parent, string name, SmoothPath smoothPath)
	{
		GameObject go = Obj(name, parent);
		// The strip takes the path's local rotation so its mesh, built from the path, lies in the
		// same plane as the path points.
		go.transform.localEulerAngles = smoothPath.transform.localEulerAngles;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		SmoothTextured2DPath strip = Add<SmoothTextured2DPath>(go);
		strip.smoothPath = smoothPath;
		// The strip is 40 units wide, in the map's GUI units.
		strip.width = 40f;
		return strip;
	}

	#endregion

	#region Ad and congratulations scenes

	/// <summary>The interstitial between levels: its button goes on to the level chosen.</summary>
	static void BuildAdInterlevel()
	{
		BeginScene();
		Obj("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		UIRoot root;
		GameObject uiRoot = UIRootObject(out root);
		GameObject adScreen = Obj("AdScreen", uiRoot.transform);
		Label(adScreen.transform, "Title", "ADVERTISEMENT");
		// The button's target is resolved when this scene is built, from the levels manager made
		// in the main menu and kept across scenes, so the target depends on that manager existing
		// at that moment.
		GameObject levelsManager = WallBreaker_LevelsManager.manager != null ? WallBreaker_LevelsManager.manager.gameObject : null;
		// Clicking Continue sends ReloadCurrentLevel to the levels manager's object.
		Button(adScreen.transform, "ContinueButton", levelsManager, "ReloadCurrentLevel");
	}

	static void BuildCongratulations()
	{
		BeginScene();
		Obj("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		UIRoot root;
		GameObject uiRoot = UIRootObject(out root);
		GameObject guiGO = Obj("EndGame_GuiManager", uiRoot.transform);
		// The end-game GUI manager holds the panel and labels assigned below. The panel starts
		// inactive, so the manager decides when it shows.
		WallBreaker_EndGame_GuiManager gui = Add<WallBreaker_EndGame_GuiManager>(guiGO);
		gui.endGameScreen = Panel(uiRoot.transform, "EndGameScreen", "CONGRATULATIONS!");
		Transform endGame = gui.endGameScreen.transform;
		gui.endGame_GlobalScore = Label(endGame, "GlobalScore", string.Empty);
		gui.endGame_GlobalBestScore = Label(endGame, "GlobalBestScore", string.Empty);
		gui.endGame_ReccordSprite = Sprite(endGame, "RecordSprite");
		// A plain object groups the count text, so the whole group can be shown or hidden as one.
		gui.endGame_StillFlowersToBloom = Obj("StillFlowersToBloom", endGame);
		gui.endGame_StillFlowersToBloom_CountText = Label(gui.endGame_StillFlowersToBloom.transform, "CountText", string.Empty);
		// Common_HomeButtonPressed is the same method name the level screens' home buttons use,
		// here sent to this scene's manager.
		Button(endGame, "HomeButton", guiGO, "Common_HomeButtonPressed");
		gui.loadingScreen = Panel(uiRoot.transform, "LoadingScreen", "LOADING...");
	}

	#endregion

	#region Levels

	/// <summary>What every level scene holds; the level's own bricks and elements come after.</summary>
	class Level
	{
		/// <summary>
		/// Filled by BuildLevelBase and read by each level builder. The manager field holds the
		/// tutorial subclass when the level is the tutorial.
		/// </summary>
		public WallBreaker_Level_GameManager gameManager;
		public BricksManager bricksManager;
		public SmoothPath ringPath;
		public BricksManager_BricksPath bricksPath;
		/// <summary>
		/// The path length divided by the slot count. Level 2 also uses it as the offset that moves
		/// its bricks one slot along.
		/// </summary>
		public float slotSpacing;
	}

	/// <summary>Builds a level's common part: camera, game manager, wall with one ring path of
	/// <paramref name="slots"/> brick slots (slot 0 at the bottom, counter-clockwise), GUI, prefabs.</summary>
	static Level BuildLevelBase(bool tutorial, float ringRadius, int slots)
	{
		BeginScene();
		Level level = new Level();

		// The camera sits 20 units up and the 90-degree turn about x points it straight down.
		// World +z is the top of the screen and world +x its right.
		Camera camera = Obj("Main Camera", null, new Vector3(0f, 20f, 0f)).AddComponent<Camera>();
		camera.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		camera.gameObject.tag = "MainCamera";

		// The game manager comes before the bricks: they subscribe to it when they wake.
		GameObject gameManagerGO = Obj("GameManager");
		// The tutorial gets the subclass so BuildLevelTutorial can cast back to it and set its
		// extra fields; every other level gets the base manager.
		level.gameManager = tutorial ? Add<WallBreaker_Level_GameManager_Tutorial>(gameManagerGO) : Add<WallBreaker_Level_GameManager>(gameManagerGO);
		WallBreaker_Level_GameManager gm = level.gameManager;
		gm.ballSpawnPlaceholder = Obj("BallSpawn", gameManagerGO.transform).transform;
		gm.ballInitialSpeed = 3f;
		gm.ballSpawnAngleInDegrees = -90f;
		gm.delayBetweenParticleAndBallSpawn = 1f;
		gm.maxDistanceBeforeGameOver = 20f;
		// The green-zone area is square and scales with the ring: radius 5 gives 12 by 12, and
		// radius 7 in Level 2 gives 16.8 by 16.8.
		gm.greenZoneRate_Width = ringRadius * 2.4f;
		gm.greenZoneRate_Height = ringRadius * 2.4f;
		gm.greenZoneRate_PointsNumber_Vertical = 20;
		// The small-spore configuration has no minimum radius, while the big one needs a radius of
		// at least 3.
		gm.greenDiskSporeConfigurations.Add(SporeConfiguration("SPORES_SMALL", 0f));
		gm.greenDiskSporeConfigurations.Add(SporeConfiguration("SPORES_BIG", 3f));

		// Prefabs: effects through the pool, the ball and the green disk instantiated directly.
		Pool("BALL_BIRTH", Effect("BallBirth", 1f));
		Pool("BALL_END_LEVEL", Effect("BallEndLevel", 1.5f));
		Pool("HIT_SPARKS", Effect("HitSparks", 0.5f));
		Pool("BRICK_BREAK", Effect("BrickBreak", 0.8f));
		Pool("EXPULSION", Effect("Expulsion", 0.5f));
		Pool("CANON_LOAD", Effect("CanonLoad", 2f));
		Pool("KILL_BALL", Effect("KillBall", 1f));
		Pool("BLOOM", Effect("Bloom", 1.5f));
		Pool("BOOM", Effect("Boom", 1f));
		Pool("SPORES_SMALL", Effect("SporesSmall", 1f));
		Pool("SPORES_BIG", Effect("SporesBig", 1f));
		Pool("LEVEL_NAME", Popup("LevelNamePopup"));
		Pool("LIVES_INCREASE", Popup("LivesPopup"));
		Pool("SCORE_INCREASE", Popup("ScorePopup"));
		// The spore spread effect is the one effect not pooled: it is handed straight to the ball
		// prefab. Level 2's sporadic brick takes the same instance back from that prefab.
		GameObject sporeSpread = Effect("SporeSpread", 1f);
		gm.ballPrefab = BallPrefab(sporeSpread);
		gm.greenDiskPrefab = GreenDiskPrefab();

		// The wall: one ring path, the finger input and the wall sound.
		GameObject wall = Obj("Wall");
		BricksManager bricksManager = Add<BricksManager>(wall);
		level.bricksManager = bricksManager;
		gm.bricksManager = bricksManager;
		// The finger input sits on a child of the wall and is wired to the bricks manager by
		// reference.
		bricksManager.sliderInput = Add<SliderInput>(Obj("SliderInput", wall.transform));
		GameObject wallSound = Obj("WallSound", wall.transform);
		wallSound.AddComponent<AudioSource>().clip = Clip("WallRolling", 2f);
		// The rolling sound's AudioSource and the component that drives its volume and pitch share
		// one child, so the component works on that source.
		bricksManager.soundWithVolumeAndPitchFromFloat = Add<SoundWithVolumeAndPitchFromFloat>(wallSound);
		bricksManager.brickSideTrajectoryAngleFromPath = 45f;

		GameObject ring = Obj("RingPath", wall.transform);
		level.ringPath = Add<SmoothPath>(ring);
		level.ringPath.looped = true;
		// Eight points 45 degrees apart, starting at -90. Point 0 is at (0, 0, -r), the bottom of
		// the screen; point 2 is at (r, 0, 0), the right; point 4 is at the top. The looped path
		// closes back to point 0.
		for (int i = 0; i < 8; i++)
		{
			float angle = (-90f + 45f * i) * Mathf.Deg2Rad;
			Obj("Point" + i, ring.transform, new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * ringRadius);
		}
		GameObject bricks = Obj("RingBricks", wall.transform);
		level.bricksPath = Add<BricksManager_BricksPath>(bricks);
		level.bricksPath.smoothPath = level.ringPath;
		// Each slot gets an equal share of the ring, so 12 slots give a twelfth of the path length
		// per brick. The path's length must already be known when this line runs.
		level.slotSpacing = level.ringPath.length / slots;
		level.bricksPath.brickSpacing = level.slotSpacing;
		// Only one bricks path is added, the ring, so every brick in a level sits on it.
		bricksManager.bricksPaths.Add(level.bricksPath);

		// The level GUI is built after the wall, under its own UI root.
		BuildLevelGui(tutorial);
		return level;
	}

	static WallBreaker_Level_GameManager.GreenDiskSporeConfiguration SporeConfiguration(string code, float radiusMin)
	{
		WallBreaker_Level_GameManager.GreenDiskSporeConfiguration configuration = new WallBreaker_Level_GameManager.GreenDiskSporeConfiguration();
		configuration.prefabCode = code;
		configuration.radiusMinForSporeSpawn = radiusMin;
		return configuration;
	}

	static GameObject BallPrefab(GameObject sporeSpread)
	{
		GameObject go = Prefab("Ball");
		// The ball is put on BallLayer, the only object set to that layer in these scenes.
		go.layer = BallLayer;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		// The body is kinematic and ignores gravity, so physics never moves it and motion comes
		// only from code. Its trigger collider reports overlaps without bouncing.
		body.isKinematic = true;
		SphereCollider collider = go.AddComponent<SphereCollider>();
		// The ball's 0.25 radius is small beside the bricks' 1.2 trigger radius.
		collider.radius = 0.25f;
		collider.isTrigger = true;
		Ball_Base ball = Add<Ball_Base>(go);
		ball.ballCollider = Add<ColliderMessageDelegate>(go);
		ball.useFixedUpdate = true;
		ball.targetSpeedMaxMultiplier = 2f;
		GameObject rotatingParent = Obj("RotatingParent", go.transform);
		ball.rotatingTransformParent = rotatingParent.transform;
		ball.rotatingTransform = Graphics(rotatingParent.transform, "BallGraphics").transform;
		ball.directionIndicator = Obj("DirectionIndicator", go.transform).transform;
		ball.comboParticleSystem = Particles(go.transform, "ComboParticles");
		// Four combos, each needing two more hits than the last (2, 4, 6, 8) and giving
		// multipliers 2 to 5. The level GUI has one combo sprite for each, Combo_x2 to Combo_x5,
		// plus Combo_None.
		ball.comboDatas.Add(Combo(2, 0.5f, 2));
		ball.comboDatas.Add(Combo(4, 1f, 3));
		ball.comboDatas.Add(Combo(6, 1.5f, 4));
		ball.comboDatas.Add(Combo(8, 2f, 5));
		for (int i = 0; i < 2; i++)
		{
			Ball_Base.SporeLayer layer = new Ball_Base.SporeLayer();
			layer.graphics = Graphics(go.transform, "SporeLayer" + i);
			// The two thresholds are 0.5 and -0.5, so a layer switches on and off at different
			// values rather than at one shared point.
			layer.activationThreshold = 0.5f;
			layer.desactivationThreshold = -0.5f;
			ball.sporeLayers.Add(layer);
		}
		ball.sporeSpreadPrefab = sporeSpread;
		return go;
	}

	static Ball_Base.ComboData Combo(int hits, float radiusOffset, int multiplier)
	{
		Ball_Base.ComboData combo = new Ball_Base.ComboData();
		combo.numberOfHitNeeded = hits;
		combo.greenDiskRadiusOffset = radiusOffset;
		combo.scoreMultiplier = multiplier;
		return combo;
	}

	static GameObject GreenDiskPrefab()
	{
		GameObject go = Prefab("GreenDisk");
		DynamicDiskWithBorderSpawn spawn = Add<DynamicDiskWithBorderSpawn>(go);
		// The green disk takes half a second to animate, and its mesh is a child disk made by
		// Disk.
		spawn.animationDuration = 0.5f;
		spawn.diskMesh = Disk(go.transform, "DiskMesh");
		return go;
	}

	static void BuildLevelGui(bool tutorial)
	{
		UIRoot root;
		GameObject uiRoot = UIRootObject(out root);
		Transform ui = uiRoot.transform;
		GameObject guiGO = Obj("Level_GuiManager", ui);
		WallBreaker_Level_GuiManager gui = Add<WallBreaker_Level_GuiManager>(guiGO);
		gui.uiRoot = root;

		// The darker behind the menus; its fade-out ends with ScreenDarkerAlphaCheck.
		gui.screenDarker = Obj("ScreenDarker", ui);
		// The darker's sprite is on the darker object itself rather than on a child, so the tween
		// on the same object works on that sprite.
		gui.screenDarker_UISprite = Add<UISprite>(gui.screenDarker);
		gui.screenDarker_UISprite.spriteName = "Black";
		gui.screenDarker_UISprite.alpha = 0f;
		TweenAlpha tween = Add<TweenAlpha>(gui.screenDarker);
		tween.eventReceiver = guiGO;
		tween.callWhenFinished = "ScreenDarkerAlphaCheck";
		// The tween starts disabled at alpha 0 and the object starts inactive, so nothing darkens
		// until the GUI manager starts a fade.
		tween.enabled = false;
		gui.screenDarker.SetActive(false);
		gui.screenDarker_AnimationDuration = 0.5f;

		gui.livesDisplay = Obj("LivesDisplay", ui);
		gui.livesLabel = Label(gui.livesDisplay.transform, "LivesLabel", string.Empty);
		gui.livesIncreaseSpawnPlaceholder = Obj("LivesPopupPlace", gui.livesDisplay.transform).transform;
		// The popup codes must match the pool codes registered in BuildLevelBase: LIVES_INCREASE,
		// SCORE_INCREASE and LEVEL_NAME.
		gui.livesIncreaseCode = "LIVES_INCREASE";
		gui.scoreDisplay = Obj("ScoreDisplay", ui);
		Transform score = gui.scoreDisplay.transform;
		gui.scoreLabel = Label(score, "ScoreLabel", string.Empty);
		gui.greenRateLabel = Label(score, "GreenRateLabel", string.Empty);
		gui.objectiveLabel = Label(score, "ObjectiveLabel", string.Empty);
		gui.timeLabel = Label(score, "TimeLabel", string.Empty);
		gui.comboSpriteDisplay_None = Sprite(score, "Combo_None").gameObject;
		gui.comboSpriteDisplay_0 = Sprite(score, "Combo_x2").gameObject;
		gui.comboSpriteDisplay_1 = Sprite(score, "Combo_x3").gameObject;
		gui.comboSpriteDisplay_2 = Sprite(score, "Combo_x4").gameObject;
		gui.comboSpriteDisplay_3 = Sprite(score, "Combo_x5").gameObject;
		gui.scoreIncreaseSpawnPlaceholder = Obj("ScorePopupPlace", score).transform;
		gui.scoreIncreaseCode = "SCORE_INCREASE";
		gui.pauseButton = Button(ui, "PauseButton", guiGO, "Common_PauseGameButtonPressed");
		gui.levelNameSpawnPlaceholder = Obj("LevelNamePlace", ui).transform;
		gui.levelNameCode = "LEVEL_NAME";
		// The level best score label sits directly under the UI root rather than in the success
		// panel, so it is not hidden along with that panel.
		gui.endGameSuccess_LevelBestScore = Label(ui, "LevelBestScore", string.Empty);

		gui.endGameSuccessScreen = Panel(ui, "EndGameSuccessScreen", "LEVEL DONE!");
		Transform success = gui.endGameSuccessScreen.transform;
		gui.endGameSuccess_GlobalScore = Label(success, "GlobalScore", string.Empty);
		Button(success, "NextLevelButton", guiGO, "EndGameScreen_NextLevelButtonPressed");
		Button(success, "ReplayButton", guiGO, "Common_ReplayButtonPressed");
		Button(success, "HomeButton", guiGO, "Common_HomeButtonPressed");
		gui.lotusDisplay = Obj("LotusDisplay", ui);
		Transform lotus = gui.lotusDisplay.transform;
		// Three support icons and three done icons are stored as separate fields, _0 to _2.
		gui.bloomAbleElementIcon_Support_0 = Sprite(lotus, "BloomSupport0").gameObject;
		gui.bloomAbleElementIcon_Support_1 = Sprite(lotus, "BloomSupport1").gameObject;
		gui.bloomAbleElementIcon_Support_2 = Sprite(lotus, "BloomSupport2").gameObject;
		gui.bloomAbleElementIcon_Done_0 = Sprite(lotus, "BloomDone0").gameObject;
		gui.bloomAbleElementIcon_Done_1 = Sprite(lotus, "BloomDone1").gameObject;
		gui.bloomAbleElementIcon_Done_2 = Sprite(lotus, "BloomDone2").gameObject;

		gui.levelFailScreen = Panel(ui, "LevelFailScreen", "BALL LOST");
		Button(gui.levelFailScreen.transform, "ContinueButton", guiGO, "LevelFailScreen_ContinueButtonPressed");
		Button(gui.levelFailScreen.transform, "InAppButton", guiGO, "LevelFailScreen_InAppButtonPressed");
		Button(gui.levelFailScreen.transform, "TerminateButton", guiGO, "LevelFailScreen_TerminateButtonPressed");

		gui.endGameFailScreen = Panel(ui, "EndGameFailScreen", "GAME OVER");
		gui.finalLevelNameLabel = Label(gui.endGameFailScreen.transform, "FinalLevelName", string.Empty);
		gui.finalScoreValueLabel = Label(gui.endGameFailScreen.transform, "FinalScore", string.Empty);
		Button(gui.endGameFailScreen.transform, "HomeButton", guiGO, "Common_HomeButtonPressed");

		gui.inAppScreen = Panel(ui, "InAppScreen", "MORE LIVES");
		Transform inApp = gui.inAppScreen.transform;
		// The continue button is kept in a field, unlike the other buttons on this panel, so the
		// GUI manager can reach it.
		gui.inAppScreen_ContinueGameButton = Button(inApp, "ContinueGameButton", guiGO, "InAppScreen_ContinueGameButtonPressed");
		GameObject buy6 = Button(inApp, "Buy6LivesButton", guiGO, "InAppScreen_BuyLivesButtonPressed");
		gui.inAppPack6Lives_DefaultLabel = Label(buy6.transform, "DefaultLabel", "6 lives");
		gui.inAppPack6Lives_ValueLabel = Label(buy6.transform, "ValueLabel", string.Empty);
		Button(inApp, "RefillLivesButton", guiGO, "InAppScreen_BuyRefillLivesButtonPressed");
		Button(inApp, "BackButton", guiGO, "InAppScreen_BackButtonPressed");

		gui.pauseScreen = Panel(ui, "PauseScreen", "PAUSE");
		Transform pause = gui.pauseScreen.transform;
		Button(pause, "ResumeButton", guiGO, "PauseScreen_ResumeGameButtonPressed");
		// The pause screen repeats the main menu's sound and music switches, with the same method
		// names and On/Off sprites.
		GameObject soundButton = Button(pause, "SoundButton", guiGO, "SwitchSoundButtonPressed");
		gui.soundButton_On = Sprite(soundButton.transform, "SoundOn");
		gui.soundButton_Off = Sprite(soundButton.transform, "SoundOff");
		GameObject musicButton = Button(pause, "MusicButton", guiGO, "SwitchMusicButtonPressed");
		gui.musicButton_On = Sprite(musicButton.transform, "MusicOn");
		gui.musicButton_Off = Sprite(musicButton.transform, "MusicOff");
		gui.pauseScreen_ReplayButton = Button(pause, "ReplayButton", guiGO, "Common_ReplayButtonPressed");
		Button(pause, "HomeButton", guiGO, "Common_HomeButtonPressed");
		// This scene's click sounds, like the main menu's, hang under the GUI manager's own
		// object.
		gui.audioSourceButtonForward = Sound(guiGO.transform, "ClickForward");
		gui.audioSourceButtonBackward = Sound(guiGO.transform, "ClickBackward");

		gui.loadingScreen = Panel(ui, "LoadingScreen", "LOADING...");

		// The tutorial's finger helper and lessons (hidden until the tutorial shows them).
		GameObject helper = Sprite(ui, "SliderInputHelper").gameObject;
		gui.tutorialPart1Arrows = Sprite(helper.transform, "HelperArrows").gameObject;
		gui.tutorialPart1Arrows.SetActive(false);
		// The arrows are turned off before their parent. Activating the helper later still leaves
		// the arrows hidden until they are switched on themselves.
		helper.SetActive(false);
		gui.sliderInputHelperTransform = helper.transform;
		// Only the tutorial gets lesson panels. In other levels tutorialPart1 and tutorialPart2
		// stay unset.
		if (tutorial)
		{
			gui.tutorialPart1 = Panel(ui, "TutorialPart1", "Slide your finger round the wall to turn it!");
			gui.tutorialPart2 = Panel(ui, "TutorialPart2", "Break every brick to make the garden bloom!");
		}
	}

	static T Brick<T>(Level level, string name, int slot) where T : Brick_Base
	{
		// The slot is padded to two digits in the name, so slot 3 of a golden brick becomes "03
		// Golden".
		GameObject go = Obj(string.Format("{0:00} {1}", slot, name), level.bricksPath.transform);
		T brick = Add<T>(go);
		// Every brick is 2.4 by 0.5, and its trigger radius of 1.2 is half the long side.
		brick.xSize = 2.4f;
		brick.zSize = 0.5f;
		// The slot number is stored on the brick as indexInBricksArray, the same number used in
		// its name.
		brick.indexInBricksArray = slot;
		brick.brickCollider = Trigger(go.transform, "Collider", 1.2f);
		brick.greenDiskBaseRadius = 2f;
		return brick;
	}

	static void Unbreakable(Level level, int slot)
	{
		Brick_Unbreakable brick = Brick<Brick_Unbreakable>(level, "Unbreakable", slot);
		Graphics(brick.transform, "Graphics");
		brick.collisionParticlesPrefabCode = "HIT_SPARKS";
	}

	static Brick_MultiHit MultiHit(Level level, int slot, int layers)
	{
		Brick_MultiHit brick = Brick<Brick_MultiHit>(level, "MultiHit", slot);
		for (int i = 0; i < layers; i++)
		{
			Brick_MultiHit.BrickLayer layer = new Brick_MultiHit.BrickLayer();
			layer.graphics = Graphics(brick.transform, "Layer" + i);
			// Points rise with depth: layer 0 gives 50, layer 1 gives 100. Layer 0 breaks with
			// BRICK_BREAK, and every other layer throws HIT_SPARKS.
			layer.pointsGrantedForDestruction = 50 * (i + 1);
			layer.collisionParticlesPrefabCode = i == 0 ? "BRICK_BREAK" : "HIT_SPARKS";
			brick.brickLayers.Add(layer);
		}
		return brick;
	}

	static BloomyLotus Lotus(Level level, Transform parent, Vector3 position)
	{
		GameObject go = Obj("BloomyLotus", parent, position);
		BloomyLotus lotus = Add<BloomyLotus>(go);
		// The three clip names added to the Animation are the same strings given to the lotus's
		// three name fields, so each name finds its clip.
		lotus.flowerAnimationComponent = Anim(go, "Idle", "Bloom", "IdleBloomed");
		lotus.flowerAnimationName_Idle = "Idle";
		lotus.flowerAnimationName_Bloom = "Bloom";
		lotus.flowerAnimationName_IdleBloomed = "IdleBloomed";
		lotus.bloomParticleEffectPrefabCode = "BLOOM";
		Graphics(go.transform, "Flower");
		// Each lotus is appended to the bricks manager's element list. In Level 2 the position in
		// that list is also the index into levelElementsPresence.
		level.bricksManager.levelElements.Add(lotus);
		return lotus;
	}

	/// <summary>Tutorial: a ring of 12 slots, a one-layer brick at the bottom and at the top, the rest
	/// unbreakable: the first ball breaks both.</summary>
	static void BuildLevelTutorial()
	{
		Level level = BuildLevelBase(true, 5f, 12);
		// The cast holds because BuildLevelBase was called with tutorial set to true and so added
		// the tutorial subclass.
		WallBreaker_Level_GameManager_Tutorial tutorial = (WallBreaker_Level_GameManager_Tutorial)level.gameManager;
		tutorial.waitingTimeBeforeTutorial = 2f;
		tutorial.waitingTimeMinBeforeHideDigit = 3f;
		tutorial.waitingTimeBeforeHideGoalText = 3f;
		// The slide needed for the next tutorial part is given relative to the smaller screen
		// dimension: 0.5 is half of 640 pixels on the default screen.
		tutorial.slideGlissiereForNextTutorialPart_RelativeToSmallestScreenDimension = 0.5f;
		for (int slot = 0; slot < 12; slot++)
		{
			// With 12 slots each 30 degrees apart from the bottom, slot 0 is the bottom and slot 6
			// the top. Every other slot is unbreakable.
			if (slot == 0 || slot == 6)
			{
				MultiHit(level, slot, 1);
			}
			else
			{
				Unbreakable(level, slot);
			}
		}
	}

	/// <summary>Level 1: a ring of 12 slots: a two-layer brick at the bottom, a breakable one at the
	/// top, a golden brick on the right, a brick balls go through on the left, unbreakable ones
	/// between; a lotus near the bottom blooms under the bottom brick's green disk.</summary>
	static void BuildLevel1()
	{
		Level level = BuildLevelBase(false, 5f, 12);
		for (int slot = 0; slot < 12; slot++)
		{
			// With 12 slots 30 degrees apart, slot 3 lands at 0 degrees, the right, and slot 9 at
			// 180, the left. Every slot not named in a case is unbreakable.
			switch (slot)
			{
			case 0:
				MultiHit(level, slot, 2);
				break;
			case 6:
				Brick_Breakable breakable = Brick<Brick_Breakable>(level, "Breakable", slot);
				breakable.normalStateGraphics = Graphics(breakable.transform, "Graphics");
				// Breakable, golden and flying bricks are set to their NORMAL state explicitly
				// rather than left at the field's default.
				breakable.brickState = Brick_Breakable.BrickState.NORMAL;
				break;
			case 3:
				Brick_Golden golden = Brick<Brick_Golden>(level, "Golden", slot);
				golden.graphics = Graphics(golden.transform, "Graphics");
				golden.brickState = Brick_Golden.BrickState.NORMAL;
				break;
			case 9:
				Brick_None none = Brick<Brick_None>(level, "None", slot);
				Graphics(none.transform, "Graphics");
				break;
			default:
				Unbreakable(level, slot);
				break;
			}
		}
		// The lotus sits inside the radius-5 ring, 3.8 below the centre and 1 to the right, near
		// the two-layer brick at slot 0.
		Lotus(level, Obj("LevelElements").transform, new Vector3(1f, 0f, -3.8f));
	}

	/// <summary>Level 2: a ring of 16 slots with the bottom one empty (a kill zone waits behind it),
	/// every other brick type, and every level element inside.</summary>
	static void BuildLevel2()
	{
		// A radius of 7 and 16 slots give slots 22.5 degrees apart.
		Level level = BuildLevelBase(false, 7f, 16);
		BricksManager bricksManager = level.bricksManager;

		// Colours for the flying bricks.
		GameObject colorsGO = Obj("ElementColorManager");
		ElementColorManager colors = Add<ElementColorManager>(colorsGO);
		foreach (string colorName in new string[] { "RED", "BLUE", "YELLOW" })
		{
			ElementColor color = Add<ElementColor>(Obj("Color_" + colorName, colorsGO.transform));
			// Each colour's name is the code a flying brick names in colorInitialConfigCode, and
			// each gets its own material with the same name.
			color.colorName = colorName;
			color.colorMaterial = Mat(colorName);
			colors.colors.Add(color);
		}

		// Bricks: slot k (1..15) sits at -90 + 22.5 k degrees; slot 0 stays empty.
		for (int slot = 1; slot < 16; slot++)
		{
			switch (slot)
			{
			// Worked through the angles: slot 1 is at -67.5 degrees, 4 at 0 (right), 8 at 90
			// (top), 12 at 180 (left). Slots 2, 3, 6, 10, 14 and 15 fall to the default and are
			// unbreakable.
			case 1:
				Brick_MultiHitSpeedChanger speedChanger = Brick<Brick_MultiHitSpeedChanger>(level, "MultiHitSpeedChanger", slot);
				speedChanger.normalStateGameObject = Graphics(speedChanger.transform, "Base").gameObject;
				for (int i = 0; i < 3; i++)
				{
					Brick_MultiHitSpeedChanger.BrickLayer layer = new Brick_MultiHitSpeedChanger.BrickLayer();
					layer.graphics = Graphics(speedChanger.transform, "Layer" + i);
					// The three layers of this brick each give 100 points and a 0.25 speed step.
					layer.pointsGrantedForDestruction = 100;
					layer.speedStepOnBounceMultiplier = 0.25f;
					layer.collisionParticlesPrefabCode = "HIT_SPARKS";
					speedChanger.brickLayers.Add(layer);
				}
				break;
			case 4:
				Brick_Sticky sticky = Brick<Brick_Sticky>(level, "Sticky", slot);
				Graphics(sticky.transform, "Graphics");
				sticky.collisionParticlesPrefabCode = "HIT_SPARKS";
				sticky.expulsionParticlesPrefabCode = "EXPULSION";
				break;
			case 5:
				Brick_None none = Brick<Brick_None>(level, "None", slot);
				Graphics(none.transform, "Graphics");
				break;
			case 7:
			case 9:
				Brick_FlyingMultiHit flying = Brick<Brick_FlyingMultiHit>(level, "FlyingMultiHit", slot);
				// Slot 7 starts red and slot 9 blue.
				flying.colorInitialConfigCode = slot == 7 ? "RED" : "BLUE";
				// Three hits make the brick fly, and the three hit animations below play at hits
				// 1, 2 and 3.
				flying.numberOfHitToFly = 3;
				flying.rotationSpeedThresholdToFly = 2f;
				flying.brickState = Brick_FlyingMultiHit.BrickState.NORMAL;
				flying.rotatingFlyingTransform = Obj("Rotating", flying.transform).transform;
				flying.graphicsFlyingPart = Graphics(flying.rotatingFlyingTransform, "FlyingPart");
				flying.brickAnimationComponent = Anim(flying.gameObject, "Hit1", "Hit2", "Hit3");
				for (int hit = 1; hit <= 3; hit++)
				{
					Brick_FlyingMultiHit.AnimationOnHit step = new Brick_FlyingMultiHit.AnimationOnHit();
					step.name = "Hit" + hit;
					step.animationClipName = "Hit" + hit;
					step.transitionTimePreAnimation = 0.2f;
					step.numberOfHitToPlay = hit;
					flying.animationsOnHit.Add(step);
				}
				// The curve goes from 0 at time 0 to 12 at time 2, the same plan the floral bricks
				// get.
				flying.flyingPlan = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(2f, 12f));
				break;
			case 8:
				Brick_Canon canon = Brick<Brick_Canon>(level, "Canon", slot);
				Graphics(canon.transform, "Graphics");
				canon.timeToLoad = 1f;
				canon.stickingBallSpeedMultiplier = 1.5f;
				canon.collisionParticlesPrefabCode = "HIT_SPARKS";
				canon.expulsionParticlesPrefabCode = "EXPULSION";
				canon.stickingLoadParticlesPrefabCode = "CANON_LOAD";
				break;
			case 12:
				Brick_Sporadic sporadic = Brick<Brick_Sporadic>(level, "Sporadic", slot);
				sporadic.sporadicStateGraphics = Graphics(sporadic.transform, "Spores");
				sporadic.brickState = Brick_Sporadic.BrickState.SPORADIC;
				sporadic.sporeLayerIncreaseValue = 1;
				sporadic.sporeSpreadRadius = 3f;
				// The sporadic brick reuses the spore spread prefab handed to the ball prefab in
				// BuildLevelBase, which exists by now because the base ran first.
				sporadic.sporeSpreadPrefab = level.gameManager.ballPrefab.GetComponent<Ball_Base>().sporeSpreadPrefab;
				break;
			case 11:
			case 13:
				Brick_Floral floral = Brick<Brick_Floral>(level, "Floral", slot);
				floral.brickState = Brick_Floral.BrickState.NORMAL;
				floral.amountOfSporeToFly = 1f;
				floral.rotationSpeedThresholdToFly = 2f;
				floral.rotatingFlyingTransform = Obj("Rotating", floral.transform).transform;
				floral.graphicsFlyingPart = Graphics(floral.rotatingFlyingTransform, "FlyingPart");
				floral.brickAnimationComponent = Anim(floral.gameObject, "Open");
				Brick_Floral.AnimationOnHit open = new Brick_Floral.AnimationOnHit();
				open.name = "Open";
				open.animationClipName = "Open";
				open.transitionTimePreAnimation = 0.5f;
				// The Open animation plays at one spore, the same amount that makes the brick fly.
				open.amountOfSporeToPlay = 1;
				floral.animationsOnHit.Add(open);
				floral.flyingPlan = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(2f, 12f));
				break;
			default:
				Unbreakable(level, slot);
				break;
			}
		}
		// The bricks start one slot on, so the bottom slot (position 0) is empty.
		level.bricksPath.personnalOffset = level.slotSpacing;

		// Level elements.
		Transform elements = Obj("LevelElements").transform;

		// The elements sit inside the radius-7 ring, at distances up to about 6.4 from the centre.
		// That is the keeper and boomer at (±4.5, ±4.5).
		GameObject mushroomGO = Obj("GoldenMushroom", elements, new Vector3(3f, 0f, 3f));
		SphereCollider mushroomCollider = mushroomGO.AddComponent<SphereCollider>();
		mushroomCollider.radius = 0.6f;
		mushroomCollider.isTrigger = true;
		GoldenMushroom mushroom = Add<GoldenMushroom>(mushroomGO);
		mushroom.graphics = Graphics(mushroomGO.transform, "Graphics");
		mushroom.goldenMushroomState = GoldenMushroom.GoldenMushroomState.NORMAL;
		mushroom.collisionParticlesPrefabCode = "HIT_SPARKS";
		bricksManager.levelElements.Add(mushroom);

		// The magnetizer and orbiter each have a 0.4 physical trigger inside a 1.25 orbital
		// trigger, within a radius of 1.5.
		GameObject magnetizerGO = Obj("BallMagnetizer", elements, new Vector3(-3.5f, 0f, 3f));
		BallMagnetizer magnetizer = Add<BallMagnetizer>(magnetizerGO);
		magnetizer.radius = 1.5f;
		magnetizer.dynamicDiskWithBorderMesh = Disk(magnetizerGO.transform, "Disk");
		// The core graphics start offset along y, down 1 here and up 0.9 on the orbiter.
		magnetizer.translatedGraphicalObject = Graphics(magnetizerGO.transform, "Core", new Vector3(0f, -1f, 0f));
		magnetizer.physicalCollider = Trigger(magnetizerGO.transform, "PhysicalCollider", 0.4f);
		magnetizer.orbitalCollider = Trigger(magnetizerGO.transform, "OrbitalCollider", 1.25f);
		magnetizer.activitySporeParticleSystems.Add(Particles(magnetizerGO.transform, "ActivityParticles"));
		// Each particle-count array has one entry, matching the one particle system added to its
		// list on the line above.
		magnetizer.activitySporeParticleSystems_NumberOfParticles = new float[] { 20f };
		magnetizer.attractionParticleSystems.Add(Particles(magnetizerGO.transform, "AttractionParticles"));
		magnetizer.attractionParticleSystems_NumberOfParticles = new float[] { 20f };
		magnetizer.repulsionParticleSystems.Add(Particles(magnetizerGO.transform, "RepulsionParticles"));
		magnetizer.repulsionParticleSystems_NumberOfParticles = new float[] { 20f };
		bricksManager.levelElements.Add(magnetizer);

		GameObject orbiterGO = Obj("BallOrbiter", elements, new Vector3(3.5f, 0f, -3f));
		BallOrbiter orbiter = Add<BallOrbiter>(orbiterGO);
		orbiter.radius = 1.5f;
		orbiter.dynamicDiskWithBorderMesh = Disk(orbiterGO.transform, "Disk");
		orbiter.translatedGraphicalObject = Graphics(orbiterGO.transform, "Core", new Vector3(0f, 0.9f, 0f));
		orbiter.loadedGraphicalObject = Graphics(orbiterGO.transform, "Loaded");
		orbiter.physicalCollider = Trigger(orbiterGO.transform, "PhysicalCollider", 0.4f);
		orbiter.orbitalCollider = Trigger(orbiterGO.transform, "OrbitalCollider", 1.25f);
		orbiter.activeStateParticleSystems.Add(Particles(orbiterGO.transform, "ActiveParticles"));
		orbiter.activeStateParticleSystems_NumberOfParticles = new float[] { 30f };
		// The orbiter's loading threshold is 4 and its unloading threshold 1, so it switches at
		// two different speeds.
		orbiter.speedThresholdForLoading = 4f;
		orbiter.speedThresholdForUnloading = 1f;
		bricksManager.levelElements.Add(orbiter);

		// The wheel controller gets only an orbital trigger and a disk, with no physical collider.
		GameObject wheelGO = Obj("BallWheelController", elements, new Vector3(-3.5f, 0f, -3f));
		BallWheelController wheel = Add<BallWheelController>(wheelGO);
		wheel.radius = 1.5f;
		wheel.dynamicDiskWithBorderMesh = Disk(wheelGO.transform, "Disk");
		wheel.orbitalCollider = Trigger(wheelGO.transform, "OrbitalCollider", 1.25f);
		bricksManager.levelElements.Add(wheel);

		// The sporadic zone sits at the ring's centre with a 1.5 trigger.
		GameObject zoneGO = Obj("Zone_Sporadic", elements, Vector3.zero);
		Zone_Sporadic zone = Add<Zone_Sporadic>(zoneGO);
		zone.zoneCollider = Trigger(zoneGO.transform, "ZoneCollider", 1.5f);
		zone.sizeAmountPerSecond = 1f;
		Graphics(zoneGO.transform, "Graphics");
		bricksManager.levelElements.Add(zone);

		// The lotus is added here, so it takes the sixth place in the element list, index 5.
		Lotus(level, elements, new Vector3(1.5f, 0f, 5f));

		GameObject ballerGO = Obj("BloomyBaller", elements, new Vector3(-1.5f, 0f, 5f));
		BloomyBaller baller = Add<BloomyBaller>(ballerGO);
		baller.flowerAnimationComponent = Anim(ballerGO, "Idle", "Release", "Fade");
		baller.flowerAnimationName_Idle = "Idle";
		baller.flowerAnimationName_Release = "Release";
		baller.flowerAnimationName_Fade = "Fade";
		baller.fakeBallGraphicalObject = Graphics(ballerGO.transform, "FakeBall");
		// The spawn point is half a unit below the flower, and released balls leave at -60
		// degrees.
		baller.spawnLocation = Obj("SpawnLocation", ballerGO.transform, new Vector3(0f, 0f, -0.5f)).transform;
		baller.ballSpawnAngleInDegrees = -60f;
		baller.invokeTime = 1f;
		baller.bloomParticleEffectPrefabCode = "BLOOM";
		bricksManager.levelElements.Add(baller);

		GameObject boomerGO = Obj("BloomyBoomer", elements, new Vector3(4.5f, 0f, 4.5f));
		BloomyBoomer boomer = Add<BloomyBoomer>(boomerGO);
		boomer.flowerAnimationComponent = Anim(boomerGO, "Idle", "Throw", "Fade");
		boomer.flowerAnimationName_Idle = "Idle";
		boomer.flowerAnimationName_Throw = "Throw";
		boomer.flowerAnimationName_Fade = "Fade";
		boomer.bombGraphicalObject = Graphics(boomerGO.transform, "Bomb");
		boomer.boomLocation = Obj("BoomLocation", boomerGO.transform, new Vector3(0.5f, 0f, 0.5f)).transform;
		boomer.boomPrefabCode = "BOOM";
		boomer.boomRadius = 2f;
		boomer.bloomParticleEffectPrefabCode = "BLOOM";
		bricksManager.levelElements.Add(boomer);

		GameObject keeperGO = Obj("BloomyKeeper", elements, new Vector3(-4.5f, 0f, -4.5f));
		BloomyKeeper keeper = Add<BloomyKeeper>(keeperGO);
		keeper.flowerAnimationComponent = Anim(keeperGO, "Idle", "Bloom", "Fade");
		keeper.flowerAnimationName_Idle = "Idle";
		keeper.flowerAnimationName_Bloom = "Bloom";
		keeper.flowerAnimationName_Fade = "Fade";
		keeper.rotatingTransform = Obj("Rotating", keeperGO.transform).transform;
		keeper.keeperGraphics = Graphics(keeperGO.transform, "KeeperOval");
		// One rotation speed is given, for the keeper's material.
		keeper.materialRotationSpeed = new float[] { 0.5f };
		keeper.ellipseVerticalRadius = 6f;
		keeper.effectDuration = 20f;
		keeper.bloomParticleEffectPrefabCode = "BLOOM";
		keeper.bloomParticleSystem = Particles(keeperGO.transform, "BloomParticles");
		bricksManager.levelElements.Add(keeper);

		GameObject testGO = Obj("BloomAbleTest", elements, new Vector3(-4.5f, 0f, 4.5f));
		BloomAbleTest test = Add<BloomAbleTest>(testGO);
		test.beforeBloomParticleSystem = Particles(testGO.transform, "TeaPotSteam");
		test.bloomParticleSystem = Particles(testGO.transform, "FlowerPollen");
		test.beforeBloomGraphicalObject = Graphics(testGO.transform, "TeaPot");
		test.bloomGraphicalObject = Graphics(testGO.transform, "Flower");
		bricksManager.levelElements.Add(test);

		// Behind the empty bottom slot: balls that get out there are lost at once.
		GameObject killZoneGO = Obj("KillBallZone", null, new Vector3(0f, 0f, -9f));
		SphereCollider killCollider = killZoneGO.AddComponent<SphereCollider>();
		killCollider.radius = 1.5f;
		killCollider.isTrigger = true;
		// The zone kills with the KILL_BALL effect registered in BuildLevelBase.
		Add<KillBallZoneOriented>(killZoneGO).killBallParticlesPrefabCode = "KILL_BALL";

		// The level's data: one configuration for the ring, every element present.
		WallBreaker_Level_Data data = Add<WallBreaker_Level_Data>(Obj("LevelData"));
		WallBreaker_Level_Data.BrickPath_Configuration ringConfiguration = new WallBreaker_Level_Data.BrickPath_Configuration();
		ringConfiguration.name = "Ring";
		ringConfiguration.inputSpeedMultiplier = 1f;
		// The configuration carries the same one-slot offset already set on the bricks path, so
		// both agree that slot 0 is left empty.
		ringConfiguration.personnalOffset = level.slotSpacing;
		// The prefab list is empty: this configuration adds no bricks of its own.
		ringConfiguration.configWithPrefabs = new List<GameObject>();
		data.brickPathConfigurations.Add(ringConfiguration);
		// The array is sized from the element list after all ten elements have been added:
		// mushroom, magnetizer, orbiter, wheel, zone, lotus, baller, boomer, keeper and test. So
		// it holds ten entries, all true. Adding an element after this line would leave it without
		// an entry.
		data.levelElementsPresence = new bool[bricksManager.levelElements.Count];
		for (int i = 0; i < data.levelElementsPresence.Length; i++)
		{
			data.levelElementsPresence[i] = true;
		}
		// The data's starting ball speed of 3 matches the game manager's ballInitialSpeed set in
		// BuildLevelBase.
		data.ballInitialSpeed = 3f;
		// The data is built last and linked to the bricks manager on this final line.
		bricksManager.levelData = data;
	}

	#endregion

	#region Test scene

	/// <summary>A developer's test scene: the debug tools and the small behaviours, over a ground seen from above.</summary>
	static void BuildTestScene()
	{
		BeginScene();
		// The two pooled prefabs are empty objects whose codes match the two IDs given to TestPool
		// below.
		Pool("CUBE", Prefab("Cube"));
		Pool("SPHERE", Prefab("Sphere"));
		Add<ScreenOrientationKeeper>(Obj("ScreenOrientationKeeper"));
		ScreenOrientationForScene landscape = Add<ScreenOrientationForScene>(Obj("ScreenOrientationForScene"));
		// This scene asks for landscape-left when its object is enabled, while a
		// ScreenOrientationKeeper is also present.
		landscape.screenOrientationOnEnable = ScreenOrientation.LandscapeLeft;

		Camera camera = Obj("Main Camera", null, new Vector3(0f, 20f, 0f)).AddComponent<Camera>();
		camera.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		camera.gameObject.tag = "MainCamera";
		// The OpenGL test component sits on the camera's own object, beside the camera.
		Add<TestOpenGL>(camera.gameObject);

		TestPool testPool = Add<TestPool>(Obj("TestPool"));
		testPool.gameObjectToInstantiateID1 = "CUBE";
		testPool.gameObjectToInstantiateID2 = "SPHERE";

		TestMonobehaviourEvents events = Add<TestMonobehaviourEvents>(Obj("Events"));
		events.updateButtonRect = new Rect(0f, 0f, 200f, 50f);
		// The two test rectangles are each 200 by 50, stacked with a 10-pixel gap: the first at y
		// 0, the second at y 60.
		events.guiButtonRect = new Rect(0f, 60f, 200f, 50f);
		events.allowQuitButton = true;

		Add<ShowRatioScreen>(Obj("RatioScreen")).ratio = ShowRatioScreen.Ratio.iPad;

		RescaleLoop pulse = Add<RescaleLoop>(Obj("Pulse", null, new Vector3(-4f, 0f, 4f)));
		pulse.durationAnimLoop = 1f;
		pulse.durationPause = 1f;
		pulse.targetScaleCoef = 1.5f;
		// The banner's reference ratio is 4:3.
		Add<RescaleToScreenSize>(Obj("Banner", null, new Vector3(0f, 0f, 6f))).refScreenRatio = 4f / 3f;
		RotateAroundAxis turning = Add<RotateAroundAxis>(Obj("Turning", null, new Vector3(4f, 1f, -4f)));
		turning.axis = RotateAroundAxis.AXIS.y;
		// The object turns about its y axis at 90, so its child target circles with it.
		turning.speed = 90f;
		// The target rides on the turning object, so it goes round.
		Smooth3DFollow follower = Add<Smooth3DFollow>(Obj("Follower", null, new Vector3(0f, 0f, -8f)));
		// The target is a child 3 units out on the turning object, so it travels a circle of
		// radius 3 around (4, 1, -4) while the follower starts at (0, 0, -8).
		follower.target = Obj("Target", turning.transform, new Vector3(3f, 0f, 0f)).transform;

		RotationChangeOnOrientationChange rotated = Add<RotationChangeOnOrientationChange>(Obj("Rotated"));
		// The component turns its own transform.
		rotated.transformToChange = rotated.transform;
		rotated.useOrientation_Portrait = true;
		rotated.useOrientation_PortraitUpsideDown = true;
		rotated.useOrientation_LandscapeLeft = true;
		rotated.useOrientation_LandscapeRight = true;
		// All four orientations are switched on, but only three angle sets are given here:
		// upside-down at 180, landscape-left at 90 and landscape-right at 270 about z.
		rotated.localEulerAngles_PortraitUpsideDown = new Vector3(0f, 0f, 180f);
		rotated.localEulerAngles_LandscapeLeft = new Vector3(0f, 0f, 90f);
		rotated.localEulerAngles_LandscapeRight = new Vector3(0f, 0f, 270f);
	}

	#endregion
}
