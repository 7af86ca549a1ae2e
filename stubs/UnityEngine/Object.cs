// Stand-in for the Unity engine's Object: fake null once destroyed, names, Instantiate, Destroy and world queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		static int nextId;
		/// <summary>
		/// IDs count up from 1 here, while Unity gives objects created at runtime negative instance
		/// IDs.
		/// </summary>
		int id = ++nextId;
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++nextId;
			return o;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Serializer.Instantiate(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Serializer.Instantiate(original, false, Vector3.zero, Quaternion.identity); }

		/// <summary>Takes effect at the end of the frame (after t seconds of scaled time).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) EngineLoop.destroys.Add(new KeyValuePair<Object, double>(obj, Time.t + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			// Any object is marked here, even one with a parent, while Unity keeps only root
			// objects and warns otherwise.
			var go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go != null) go.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var go in EngineLoop.all)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
