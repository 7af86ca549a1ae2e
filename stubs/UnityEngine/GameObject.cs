// Stand-in for the Unity engine's GameObject: components, active state, tags and layers, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool _active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineLoop.all.Add(this);
		}

		public Transform transform { get; private set; }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		#region Active state
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>Sends OnEnable/OnDisable (and a first Awake) to the scripts of the subtree that change.</summary>
		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			EngineLoop.Refresh(this);
		}
		internal void SetActiveRaw(bool value) { _active = value; }
		#endregion

		#region Components
		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Applies the serialized defaults, then wakes the component at once when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour) Serializer.ApplyDefaults(c, c.GetType(), 0);
			EngineLoop.RefreshOne(this);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray(); }
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (var c in g.components) if (c is T t) list.Add(t);
			foreach (var child in g.transform.children) Collect(child.gameObject, includeInactive, list);
		}
		/// <summary>
		/// Inactive parents are searched too, unlike Unity, where this overload returns only
		/// components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		#endregion

		/// <summary>Calls the method on every script of this (active) object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour m && EngineLoop.Call(m, methodName, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// The whole name is compared as one string, unlike Unity, where a name containing '/' is
		/// followed as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return EngineLoop.all.Find(g => g.name == name && g.activeInHierarchy); }
	}
}
