// Stand-in for the Unity engine's player loop, as host hooks: scenes, frames, messages, coroutines, destroys,
// trigger physics, input and reset. Not Unity API: the example host and the tests drive the world through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		#region Host API
		/// <summary>
		/// Each frame advances time by this fixed step, whereas Unity's deltaTime follows the real,
		/// varying length of each frame.
		/// </summary>
		public static float frameTime = 1f / 30f;
		/// <summary>
		/// After Reset this stays NotReachable unless the host sets it, unlike Unity, which reports
		/// the device's actual network state.
		/// </summary>
		public static NetworkReachability internetReachability;
		static string _persistentDataPath;
		/// <summary>Setting it makes PlayerPrefs load lazily from there.</summary>
		public static string persistentDataPath { get { return _persistentDataPath; } set { _persistentDataPath = value; PlayerPrefs.Unload(); } }
		public static List<string> logs = new List<string>();
		public static Action<string> onLog;
		public static List<Exception> exceptions = new List<Exception>();
		public static List<string> guiDrawn = new List<string>();
		public static List<string> glDrawn = new List<string>();
		public static List<string> openedURLs = new List<string>();
		public static bool quitRequested;

		/// <summary>The scene index is the registration order.</summary>
		public static void RegisterScene(string name, Action build) { sceneNames.Add(name); sceneBuilders.Add(build); }
		/// <summary>Loads a registered scene now, as LoadLevel does at the end of a frame.</summary>
		public static void LoadScene(string name) { DoLoad(name); }

		public static void Run(float seconds)
		{
			double end = Time.ut + seconds - 1e-6;
			while (Time.ut < end) Frame();
		}

		public static void SetMouse(Vector3 position, bool held, int button = 0) { Input.mouse = position; Input.mouseHeld = held; Input.mouseButton = button; }
		/// <summary>A key not already held counts as pressed (GetKeyDown) on the next frame.</summary>
		public static void SetKey(KeyCode key, bool held) { if (!held) Input.keys.Remove(key); else if (Input.keys.Add(key)) Input.keysPressed.Add(key); }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void SetDeviceOrientation(DeviceOrientation o) { Input.deviceOrientation = o; }
		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
		/// <summary>GUI.Button answers true for a rect holding this point in the next frame's OnGUI.</summary>
		public static void ClickGUI(float x, float y) { pendingClick = new Vector2(x, y); }

		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused, true); }
		public static void ApplicationQuit() { SendToAll("OnApplicationQuit", null, false); PlayerPrefs.Save(); }

		/// <summary>Removes every object at once (no messages) and sets time, input, screen, logs and prefs back to their start.</summary>
		public static void Reset(string persistentDataPath = null)
		{
			foreach (var go in all) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			all.Clear(); sceneNames.Clear(); sceneBuilders.Clear(); pendingLoad = null; destroys.Clear();
			routines.Clear(); invokes.Clear(); contacts.Clear(); deferWake = 0; inFixedStep = false; fixedAccumulator = 0;
			logs.Clear(); exceptions.Clear(); guiDrawn.Clear(); glDrawn.Clear(); openedURLs.Clear(); quitRequested = false;
			Time.t = Time.ut = 0; Time.dt = Time.udt = 0; Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; frameTime = 1f / 30f;
			Input.mouse = Vector3.zero; Input.mouseHeld = Input.mousePrev = Input.mouseDown = false; Input.mouseButton = 0;
			Input.keys.Clear(); Input.keysPressed.Clear(); Input.EndFrame(); Input.touchList = new Touch[0]; Input.deviceOrientation = DeviceOrientation.Unknown;
			Screen.width = 1024; Screen.height = 768; Screen.orientation = ScreenOrientation.Portrait; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Screen.autorotateToPortrait = Screen.autorotateToPortraitUpsideDown = Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = true;
			Application.loadedLevelName = "";
			internetReachability = NetworkReachability.NotReachable;
			pendingClick = null; GUI.click = null;
			if (persistentDataPath == null)
			{
				// Each Reset without a path gets a new temporary folder, so saved prefs do not
				// carry over, unlike Unity, whose persistentDataPath is one fixed folder per
				// application across launches.
				persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(persistentDataPath);
			}
			EngineLoop.persistentDataPath = persistentDataPath;
		}

		/// <summary>One frame: Start, fixed steps (FixedUpdate, MovePosition, triggers), Update, coroutines and Invokes,
		/// LateUpdate, end-of-frame coroutines, OnPostRender, OnGUI, then pending destroys and scene load.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.udt = frameTime; Time.ut += frameTime;
			Time.dt = frameTime * Time.timeScale; Time.t += Time.dt;
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.dt;
			while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedStep = true;
				try { Broadcast("FixedUpdate"); PhysicsStep(); }
				finally { inFixedStep = false; }
			}
			RunStarts();
			Broadcast("Update");
			ResumeRoutines(false);
			RunInvokes();
			Broadcast("LateUpdate");
			ResumeRoutines(true);
			guiDrawn.Clear(); glDrawn.Clear();
			foreach (var go in all.ToArray())
			{
				var cam = go.GetComponent<Camera>();
				if (cam is object && cam.enabled && go.activeInHierarchy) SendToLive(go, "OnPostRender", null, false);
			}
			GUI.click = pendingClick; pendingClick = null;
			Broadcast("OnGUI");
			GUI.click = null;
			EndOfFrame();
			Input.EndFrame();
		}
		#endregion

		#region World state
		internal static readonly List<GameObject> all = new List<GameObject>();   // creation order
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilders = new List<Action>();
		internal static string pendingLoad;
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static int deferWake;
		internal static bool inFixedStep;
		static double fixedAccumulator;
		static Vector2? pendingClick;

		internal static void AddLog(string line) { logs.Add(line); onLog?.Invoke(line); }
		internal static void Report(Exception e) { exceptions.Add(e); Debug.LogError(e.ToString()); }
		#endregion

		#region Messages
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>First method by name and parameter count up the runtime type's BaseType chain, whatever its access.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			var key = (type, name, parameterCount);
			if (methodCache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
			return methodCache[key] = found;
		}

		/// <summary>Calls the message if the script has it (withArg: a one-parameter method first, else one with none).
		/// Exceptions are logged and collected; a returned IEnumerator runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour target, string name, object arg, bool withArg)
		{
			var type = target.GetType();
			var m = withArg ? FindMethod(type, name, 1) : null;
			object[] args = null;
			if (m != null) args = new[] { arg }; else m = FindMethod(type, name, 0);
			if (m == null) return false;
			try
			{
				if (m.Invoke(target, args) is IEnumerator e) target.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
			catch (ArgumentException ex) { Report(ex); }
			return true;
		}

		static IEnumerable<MonoBehaviour> Scripts(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour m) yield return m;
		}

		// Frame messages: enabled, started scripts on objects active in hierarchy.
		static void Broadcast(string name)
		{
			foreach (var go in all.ToArray())
				if (go.activeInHierarchy)
					foreach (var m in Scripts(go)) if (m.live && m.started && !m.destroyed) Call(m, name, null, false);
		}

		static void SendToLive(GameObject go, string name, object arg, bool withArg)
		{
			foreach (var m in Scripts(go)) if (m.live && !m.destroyed) Call(m, name, arg, withArg);
		}

		static void SendToAll(string name, object arg, bool withArg)
		{
			foreach (var go in all.ToArray())
				if (go.activeInHierarchy)
					foreach (var m in Scripts(go)) if (m.awoken && !m.destroyed) Call(m, name, arg, withArg);
		}

		static void RunStarts()
		{
			foreach (var go in all.ToArray())
				if (go.activeInHierarchy)
					foreach (var m in Scripts(go))
						if (m.live && !m.started && !m.destroyed && !DestroyDue(m)) { m.started = true; Call(m, "Start", null, false); }
		}

		/// <summary>A script whose destroy (its own or its GameObject's) is already due gets no Start, as in Unity.</summary>
		static bool DestroyDue(MonoBehaviour m)
		{
			foreach (var d in destroys)
				if (d.Value <= Time.t + 1e-9 && (ReferenceEquals(d.Key, m) || (d.Key is GameObject g && m.transform.IsChildOf(g.transform)))) return true;
			return false;
		}
		#endregion

		#region Activation
		/// <summary>Brings the scripts of go and its subtree up to date: a first Awake (unless a builder runs), OnEnable, OnDisable.</summary>
		internal static void Refresh(GameObject go)
		{
			RefreshOne(go);
			foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void RefreshOne(GameObject go)
		{
			if (go.destroyed) return;
			foreach (var c in go.components.ToArray())
			{
				if (c.destroyed || !ReferenceEquals(c.gameObject, go) || !go.components.Contains(c)) continue;
				if (go.activeInHierarchy && !c.awoken)
				{
					if (deferWake > 0) continue;
					c.awoken = true;
					if (c is MonoBehaviour a) Call(a, "Awake", null, false); else c.Awaken();
				}
				if (!(c is MonoBehaviour m)) continue;
				bool live = m.awoken && m._enabled && go.activeInHierarchy && !m.destroyed;
				if (live == m.live) continue;
				m.live = live;
				Call(m, live ? "OnEnable" : "OnDisable", null, false);
			}
			if (!go.activeInHierarchy && routines.Count > 0) StopRoutines(r => ReferenceEquals(r.owner.gameObject, go));
		}
		#endregion

		#region Coroutines and Invoke
		static readonly List<Coroutine> routines = new List<Coroutine>();

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Coroutine { owner = owner, methodName = methodName };
			r.stack.Push(routine);
			routines.Add(r);
			Step(r);
			return r;
		}

		internal static void StopRoutines(Predicate<Coroutine> match)
		{
			foreach (var r in routines.FindAll(match)) r.done = true;
			routines.RemoveAll(match);
		}

		// Runs the routine to its next yield: nested IEnumerators run inside it, a finished one resumes its parent at once.
		static void Step(Coroutine r)
		{
			while (!r.done)
			{
				var e = r.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Report(ex); r.done = true; routines.Remove(r); return; }
				if (r.done) return;
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { r.done = true; routines.Remove(r); }
					continue;
				}
				if (e.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = e.Current;
				r.waitFrame = Time.frameCount;
				if (r.wait is WaitForSeconds w) r.until = Time.t + w.seconds;
				return;
			}
		}

		// endOfFrame false: after Update, routines waiting on null (a later frame), elapsed WaitForSeconds or a finished Coroutine.
		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (var r in routines.ToArray())
			{
				if (r.done) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.done = true; routines.Remove(r); continue; }
				if ((r.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame)
				{
					if (Time.frameCount <= r.waitFrame) continue;
					if (r.wait is WaitForSeconds && Time.t < r.until - 1e-9) continue;
					if (r.wait is Coroutine c && !c.done) continue;
				}
				Step(r);
			}
		}

		internal class Invocation { internal MonoBehaviour owner; internal string name; internal double at; internal int frame; }
		internal static readonly List<Invocation> invokes = new List<Invocation>();

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.t < i.at - 1e-9 || Time.frameCount <= i.frame) continue;
				invokes.Remove(i);
				if (i.owner.destroyed) continue;
				if (!Call(i.owner, i.name, null, false)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}
		#endregion

		#region Physics
		static HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();

		// After FixedUpdate: MovePosition targets, then trigger Enter/Stay/Exit between overlapping sphere colliders.
		static void PhysicsStep()
		{
			// Only enabled sphere colliders are tested here, and only trigger messages are sent,
			// whereas Unity also tests boxes, capsules and meshes and sends OnCollision messages
			// for contacts between solid colliders.
			var spheres = new List<(SphereCollider c, Vector3 p, float r, bool body)>();
			foreach (var go in all.ToArray())
			{
				foreach (var c in go.components)
					if (c is Rigidbody rb && rb.moving) { rb.moving = false; go.transform.position = rb.moveTarget; }
			}
			foreach (var go in all)
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components)
					if (c is SphereCollider s && s.enabled) spheres.Add((s, s.worldCenter, s.worldRadius, s.attachedRigidbody is object));
			}
			var now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < spheres.Count; i++)
				for (int j = i + 1; j < spheres.Count; j++)
				{
					var a = spheres[i]; var b = spheres[j];
					if (!(a.c.isTrigger || b.c.isTrigger) || !(a.body || b.body)) continue;
					float d = a.r + b.r;
					if ((a.p - b.p).sqrMagnitude > d * d) continue;
					now.Add(a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c));
				}
			var before = contacts;
			contacts = now;
			foreach (var p in before) if (!now.Contains(p)) Trigger("OnTriggerExit", p);
			foreach (var p in now) Trigger(before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p);
		}

		static void Trigger(string name, (SphereCollider a, SphereCollider b) p)
		{
			if (!p.a.destroyed) SendToLive(p.a.gameObject, name, p.b, true);
			if (!p.b.destroyed) SendToLive(p.b.gameObject, name, p.a, true);
		}
		#endregion

		#region Destroy and scenes
		static void EndOfFrame()
		{
			while (true)
			{
				var due = destroys.FindAll(d => d.Value <= Time.t + 1e-9);
				if (due.Count == 0) break;
				destroys.RemoveAll(d => d.Value <= Time.t + 1e-9);
				foreach (var d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
			}
			if (pendingLoad != null) { var name = pendingLoad; pendingLoad = null; DoLoad(name); }
		}

		/// <summary>OnDisable (if live) then OnDestroy (if awoken); a GameObject takes its children along and leaves its parent.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				Collect(go, tree);
				foreach (var g in tree)
					foreach (var m in Scripts(g))
					{
						if (m.live) { m.live = false; Call(m, "OnDisable", null, false); }
						StopRoutines(r => ReferenceEquals(r.owner, m));
						invokes.RemoveAll(i => ReferenceEquals(i.owner, m));
					}
				foreach (var g in tree) foreach (var m in Scripts(g)) if (m.awoken) Call(m, "OnDestroy", null, false);
				if (go.transform._parent is object) { go.transform._parent.children.Remove(go.transform); go.transform._parent = null; }
				foreach (var g in tree)
				{
					g.destroyed = true;
					foreach (var c in g.components) c.destroyed = true;
					all.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour m)
				{
					if (m.live) { m.live = false; Call(m, "OnDisable", null, false); }
					StopRoutines(r => ReferenceEquals(r.owner, m));
					invokes.RemoveAll(i => ReferenceEquals(i.owner, m));
					if (m.awoken) Call(m, "OnDestroy", null, false);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (var t in go.transform.children) Collect(t.gameObject, list);
		}

		// Destroys the roots not kept by DontDestroyOnLoad, runs the builder with waking deferred, wakes the new objects
		// in creation order, then sends OnLevelWasLoaded(index).
		static void DoLoad(string name)
		{
			int index = sceneNames.IndexOf(name);
			if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (var go in all.ToArray())
				if (!go.destroyed && go.transform._parent is null && !go.keepOnLoad) DestroyNow(go);
			destroys.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevelName = name;
			deferWake++;
			try { sceneBuilders[index](); }
			finally { deferWake--; }
			foreach (var go in all.ToArray()) RefreshOne(go);
			SendToAll("OnLevelWasLoaded", index, true);
		}
		#endregion
	}
}
