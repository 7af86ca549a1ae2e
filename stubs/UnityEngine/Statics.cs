// Stand-in for the Unity engine's static services: Time, Input, Screen, Debug, PlayerPrefs, Application, SystemInfo,
// Handheld, GL and GUI. State that the host sets through EngineLoop; GL and GUI record what was drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, ut;          // scaled and unscaled time since start
		internal static float dt, udt;
		public static float time { get { return (float)t; } }
		/// <summary>The fixed step inside FixedUpdate; 0 while timeScale is 0.</summary>
		public static float deltaTime { get { return EngineLoop.inFixedStep ? fixedDeltaTime : dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
		public static float realtimeSinceStartup { get { return (float)ut; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>Set by the host (EngineLoop.SetMouse/SetKey/SetTouches...); GetMouseButtonDown and GetKeyDown hold for one frame.</summary>
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool mouseHeld, mousePrev, mouseDown;
		internal static int mouseButton;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only the one button last set by the host is tracked. Any other button reads as up, even
		/// where Unity would report it held.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == mouseButton && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == mouseButton && mouseDown; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static DeviceOrientation deviceOrientation { get; internal set; }

		internal static void BeginFrame()
		{
			mouseDown = mouseHeld && !mousePrev; mousePrev = mouseHeld;
			keysDown = keysPressed; keysPressed = new HashSet<KeyCode>();
		}
		internal static void EndFrame() { mouseDown = false; keysDown.Clear(); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>Appends "Log: ", "Warning: " or "Error: " lines to EngineLoop.logs and calls EngineLoop.onLog.</summary>
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { EngineLoop.AddLog("Log: " + Text(message)); }
		public static void LogWarning(object message) { EngineLoop.AddLog("Warning: " + Text(message)); }
		/// <summary>
		/// The context object is dropped here. Unity uses it to link the message to that object in
		/// the editor.
		/// </summary>
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineLoop.AddLog("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	/// <summary>In memory; loaded lazily from PlayerPrefs.txt in Application.persistentDataPath, written back by Save().</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var p = line.Split('\t');
						if (p.Length < 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") data[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") data[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else data[key] = v;
					}
				return data;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		internal static void Unload() { data = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }
		/// <summary>
		/// Nothing reaches the file except through this call. Unity also writes PlayerPrefs to disk
		/// when the application quits, and Quit here does not.
		/// </summary>
		public static void Save()
		{
			var b = new StringBuilder();
			foreach (var p in Data)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
		}
	}

	public static class Application
	{
		/// <summary>Takes effect at the end of the current frame.</summary>
		public static void LoadLevel(string name) { EngineLoop.pendingLoad = name; }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>EngineLoop.persistentDataPath, else a folder "persistentData" under the working directory; created on demand.</summary>
		public static string persistentDataPath
		{
			get
			{
				var p = EngineLoop.persistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "persistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static NetworkReachability internetReachability { get { return EngineLoop.internetReachability; } }
		/// <summary>
		/// Always English here, whatever the machine's language, unlike Unity, which reports the
		/// device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>
		/// The URL is only logged and recorded in EngineLoop.openedURLs. Nothing is opened, unlike
		/// Unity.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); EngineLoop.openedURLs.Add(url); }
		/// <summary>
		/// Only logs and sets a flag, so the process keeps running, where Unity closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); EngineLoop.quitRequested = true; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// One fixed string for every machine, unlike Unity's per-device identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "0000000000000000000000000000000000standin"; } }
	}

	public static class Handheld
	{
		public static void ClearShaderCache() { }
	}

	/// <summary>Records each call into EngineLoop.glDrawn.</summary>
	public static class GL
	{
		public const int LINES = 1, TRIANGLES = 4;
		static void Add(string s) { EngineLoop.glDrawn.Add(s); }
		public static void Begin(int mode) { Add("Begin " + mode); }
		public static void End() { Add("End"); }
		public static void Color(Color c) { Add("Color " + c); }
		public static void Vertex3(float x, float y, float z) { Add("Vertex " + new Vector3(x, y, z)); }
		public static void PushMatrix() { Add("PushMatrix"); }
		public static void PopMatrix() { Add("PopMatrix"); }
		public static void LoadOrtho() { Add("LoadOrtho"); }
	}

	/// <summary>Records into EngineLoop.guiDrawn; Button is true when the host clicked inside it (EngineLoop.ClickGUI).</summary>
	public static class GUI
	{
		internal static Vector2? click;
		public static void Box(Rect position, string text) { EngineLoop.guiDrawn.Add("Box " + position + " " + text); }
		public static void Label(Rect position, string text) { EngineLoop.guiDrawn.Add("Label " + position + " " + text); }
		public static bool Button(Rect position, string text)
		{
			EngineLoop.guiDrawn.Add("Button " + position + " " + text);
			return click.HasValue && position.Contains(click.Value);
		}
	}
}
