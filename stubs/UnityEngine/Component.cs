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

		/// <summary>Called once when the object first becomes active in hierarchy (built-in components: play on awake).</summary>
		internal virtual void Awaken() { }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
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
		public void StopAllCoroutines() { EngineLoop.StopRoutines(r => r.owner == (object)this); }
		#endregion

		#region Invoke
		/// <summary>Calls the method by name after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, at = Time.t + time, frame = Time.frameCount }); }
		#endregion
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
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal double until;
		internal bool done;
	}
}
