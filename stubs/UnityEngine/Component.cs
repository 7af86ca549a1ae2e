// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, live, started;   // live: OnEnable sent and not yet OnDisable

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }

		/// <summary>Called once when the object first becomes active in hierarchy (built-in components: play on awake).</summary>
		internal virtual void Awaken() { }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		/// <summary>Scripts get OnEnable/OnDisable when this changes on an active object.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (gameObject != null) EngineLoop.RefreshOne(gameObject); }
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var type = GetType();
			var m = EngineLoop.FindMethod(type, methodName, value != null ? 1 : 0) ?? EngineLoop.FindMethod(type, methodName, value != null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e;
			try { e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator; }
			catch (System.Reflection.TargetInvocationException ex) { EngineLoop.Report(ex.InnerException); return null; }
			return EngineLoop.StartRoutine(this, e, methodName);
		}
		/// <summary>Stops the routines started by that name on this behaviour; a no-op when none runs.</summary>
		public void StopCoroutine(string methodName) { EngineLoop.StopRoutines(r => r.owner == (object)this && r.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopRoutines(r => r.owner == (object)this && r.root == routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopRoutines(r => r == routine); }
		public void StopAllCoroutines() { EngineLoop.StopRoutines(r => r.owner == (object)this); }
		#endregion

		#region Invoke
		/// <summary>Calls the method by name after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, at = Time.t + time, frame = Time.frameCount }); }
		public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName); }
		public bool IsInvoking() { return EngineLoop.invokes.Exists(i => i.owner == (object)this); }
		public bool IsInvoking(string methodName) { return EngineLoop.invokes.Exists(i => i.owner == (object)this && i.name == methodName); }
		#endregion

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running routine: a stack of enumerators (nested IEnumerators run inside) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal double until;
		internal bool done;
	}
}
