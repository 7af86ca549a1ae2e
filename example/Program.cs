// The start: registers the scenes, loads the main menu, then runs typed commands (one a line, from
// standard input) and prints what the screen would show after each.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const int ScreenWidth = 640;
	const int ScreenHeight = 960;

	public static int Main(string[] args)
	{
		// A fresh save folder unless one is given: the run starts as a first launch.
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "wallgame-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineLoop.Reset(dataPath);
		EngineLoop.SetScreenSize(ScreenWidth, ScreenHeight);
		EngineLoop.onLog = line => Console.WriteLine("   " + line.Replace("\n", "\n      "));

		Scenes.Register();
		EngineLoop.LoadScene(Scenes.MainMenu);
		EngineLoop.Frame();
		int exceptionsShown = ReportExceptions(0);
		Console.Write(ScreenPrinter.Print());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			Console.WriteLine();
			Console.WriteLine("> " + line);
			if (line.StartsWith("#"))
			{
				continue;
			}
			string sceneBefore = Application.loadedLevelName;
			if (!Run(line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)))
			{
				return 0;
			}
			if (Application.loadedLevelName != sceneBefore)
			{
				// A scene just loaded: one more frame, so its objects start before the screen shows.
				EngineLoop.Frame();
			}
			exceptionsShown = ReportExceptions(exceptionsShown);
			Console.Write(ScreenPrinter.Print());
		}
		return 0;
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Run(string[] words)
	{
		try
		{
			switch (words[0])
			{
			case "click":
				Click(words[1]);
				EngineLoop.Frame();
				break;
			case "level":
				PressLevel(int.Parse(words[1], CultureInfo.InvariantCulture));
				EngineLoop.Frame();
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
				EngineLoop.SetKey(key, true);
				if (words.Length > 2) EngineLoop.Run(Number(words[2])); else EngineLoop.Frame();
				EngineLoop.SetKey(key, false);
				break;
			case "drag":
				Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), Number(words[5]));
				break;
			case "tap":
				Tap(Number(words[1]), Number(words[2]), words.Length > 3 ? int.Parse(words[3], CultureInfo.InvariantCulture) : 0);
				break;
			case "gui":
				// A click on the OnGUI layer (GUI coordinates: from the top left).
				EngineLoop.ClickGUI(Number(words[1]), Number(words[2]));
				EngineLoop.Frame();
				break;
			case "pinch":
				Pinch(Number(words[1]), Number(words[2]), Number(words[3]));
				break;
			case "orientation":
				EngineLoop.SetDeviceOrientation((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), words[1], true));
				EngineLoop.Frame();
				break;
			case "screen":
				EngineLoop.SetScreenSize(int.Parse(words[1], CultureInfo.InvariantCulture), int.Parse(words[2], CultureInfo.InvariantCulture));
				EngineLoop.Frame();
				break;
			case "load":
				// Opens a registered scene directly, as the editor plays the scene open in it.
				EngineLoop.LoadScene(words[1]);
				EngineLoop.Frame();
				break;
			case "wait":
				EngineLoop.Run(Number(words[1]));
				break;
			case "pause":
				EngineLoop.ApplicationPause(true);
				EngineLoop.Frame();
				break;
			case "resume":
				EngineLoop.ApplicationPause(false);
				EngineLoop.Frame();
				break;
			case "network":
				// The device's network: the title screen shows its web buttons only while one is reachable.
				EngineLoop.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				EngineLoop.Frame();
				break;
			case "show":
				EngineLoop.Frame();
				break;
			case "quit":
				EngineLoop.ApplicationQuit();
				Console.WriteLine("   (quit" + (EngineLoop.quitRequested ? ", quit requested" : string.Empty) + ")");
				return false;
			default:
				Console.WriteLine("   unknown command; commands: click <Method>, level <n>, key <KeyCode> [seconds], drag x0 y0 x1 y1 seconds, tap x y [button], gui x y, pinch <from> <to> <seconds>, orientation <DeviceOrientation>, screen <width> <height>, load <Scene>, wait <seconds>, pause, resume, network on|off, show, quit");
				EngineLoop.Frame();
				break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			Console.WriteLine("   bad command: " + e.Message);
			EngineLoop.Frame();
		}
		return true;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>Presses the shown button wired to that method (sends it OnClick, as NGUI does).</summary>
	static void Click(string method)
	{
		foreach (UIButtonMessage button in UnityEngine.Object.FindObjectsOfType<UIButtonMessage>())
		{
			if (button.enabled && button.gameObject.activeInHierarchy && button.functionName == method)
			{
				button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
		Console.WriteLine("   no shown button calls " + method);
	}

	/// <summary>Presses level button n on the map.</summary>
	static void PressLevel(int number)
	{
		foreach (WallBreaker_MainMenu_LevelButton button in UnityEngine.Object.FindObjectsOfType<WallBreaker_MainMenu_LevelButton>())
		{
			if (button.gameObject.activeInHierarchy && button.levelNumber == number)
			{
				button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
		Console.WriteLine("   no level button " + number + " shown");
	}

	/// <summary>A finger (mouse button 0) pressed at (x0, y0), moved to (x1, y1) over the time, then lifted.</summary>
	static void Drag(float x0, float y0, float x1, float y1, float seconds)
	{
		int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / EngineLoop.frameTime));
		EngineLoop.SetMouse(new Vector3(x0, y0, 0f), true);
		EngineLoop.Frame();
		for (int i = 1; i <= steps; i++)
		{
			float t = (float)i / steps;
			EngineLoop.SetMouse(new Vector3(Mathf.Lerp(x0, x1, t), Mathf.Lerp(y0, y1, t), 0f), true);
			EngineLoop.Frame();
		}
		EngineLoop.SetMouse(new Vector3(x1, y1, 0f), false);
		EngineLoop.Frame();
	}

	/// <summary>A mouse click at (x, y): the button pressed for one frame, then released.</summary>
	static void Tap(float x, float y, int button)
	{
		EngineLoop.SetMouse(new Vector3(x, y, 0f), true, button);
		EngineLoop.Frame();
		EngineLoop.SetMouse(new Vector3(x, y, 0f), false, button);
		EngineLoop.Frame();
	}

	/// <summary>Two fingers about the screen centre, their distance going from one pixel count to the other over the time, then lifted.</summary>
	static void Pinch(float from, float to, float seconds)
	{
		int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / EngineLoop.frameTime));
		Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		for (int i = 0; i <= steps; i++)
		{
			Vector2 half = new Vector2(Mathf.Lerp(from, to, (float)i / steps) * 0.5f, 0f);
			EngineLoop.SetTouches(new Touch { position = centre - half }, new Touch { fingerId = 1, position = centre + half });
			EngineLoop.Frame();
		}
		EngineLoop.SetTouches();
		EngineLoop.Frame();
	}

	static int ReportExceptions(int alreadyShown)
	{
		for (int i = alreadyShown; i < EngineLoop.exceptions.Count; i++)
		{
			Console.WriteLine("   EXCEPTION: " + EngineLoop.exceptions[i]);
		}
		return EngineLoop.exceptions.Count;
	}
}
