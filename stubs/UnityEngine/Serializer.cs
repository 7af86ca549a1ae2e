// Stand-in for the Unity engine's serialization as Instantiate and AddComponent see it: which fields are copied and how.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized: the [NonSerialized] flag, read as Unity does

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nested plain classes stop at this depth here, while Unity's serialization depth limit is
		/// 10. Deeper levels are left null by ApplyDefaults and come out null from CopyValue.
		/// </summary>
		const int MaxDepth = 7;

		#region Rules
		/// <summary>Public or [SerializeField], not static/const/readonly/[NonSerialized], of a type Unity serializes.</summary>
		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}
		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			return IsPlainSerializable(t);
		}
		static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }
		// Unity's structs (Vector3, Color, Rect...), AnimationCurve, and the game's [Serializable] classes and structs.
		static bool IsPlainSerializable(Type t)
		{
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return (t.IsClass || t.IsValueType) && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}
		static object New(Type t)
		{
			if (t == typeof(AnimationCurve)) return new AnimationCurve();
			return t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
		static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared)) yield return f;
		}
		#endregion

		/// <summary>What a freshly deserialized script holds: empty lists and arrays, instances of [Serializable] classes, "" for strings.</summary>
		internal static void ApplyDefaults(object o, Type type, int depth)
		{
			foreach (var f in Fields(type, typeof(MonoBehaviour)))
			{
				if (!IsSerialized(f)) continue;
				var t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
					else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && depth < MaxDepth) v = New(t);
					if (v != null) f.SetValue(o, v);
				}
				if (v != null && t.IsClass && !t.IsArray && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && depth < MaxDepth)
					ApplyDefaults(v, v.GetType(), depth + 1);
			}
		}

		#region Instantiate
		/// <summary>Clones a GameObject hierarchy (or a component's), remapping references inside it; other objects are shallow copies.</summary>
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original is Component oc ? oc.gameObject : null);
			if (src is null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			EngineLoop.deferWake++;
			try
			{
				root = CloneTree(src, null, map, pairs);
				foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
				root.name = src.name + "(Clone)";
				root.transform.position = place ? position : src.transform.position;
				root.transform.rotation = place ? rotation : src.transform.rotation;
			}
			finally { EngineLoop.deferWake--; }
			EngineLoop.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(s.name) { layer = s.layer, tag = s.tag, hideFlags = s.hideFlags };
			g.SetActiveRaw(s.activeSelf);
			var t = g.transform;
			t._parent = parent;
			if (parent is object) parent.children.Add(t);
			t.lp = s.transform.lp; t.lr = s.transform.lr; t.ls = s.transform.ls;
			map[s] = g;
			map[s.transform] = t;
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var child in s.transform.children.ToArray()) CloneTree(child.gameObject, t, map, pairs);
			return g;
		}

		static void CopyComponent(Component s, Component d, Dictionary<object, object> map)
		{
			if (s is MonoBehaviour)
			{
				((Behaviour)d)._enabled = ((Behaviour)s)._enabled;
				CopyFields(s, d, s.GetType(), typeof(MonoBehaviour), false, map, 0);
				ApplyDefaults(d, d.GetType(), 0);
			}
			else CopyFields(s, d, s.GetType(), typeof(Component), true, map, 0);
		}

		// all: every field but [NonSerialized] ones (built-in components and their helper classes); else Unity's script rules.
		static void CopyFields(object s, object d, Type type, Type stop, bool all, Dictionary<object, object> map, int depth)
		{
			foreach (var f in Fields(type, stop))
			{
				if (all ? (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType) : !IsSerialized(f)) continue;
				f.SetValue(d, CopyValue(f.GetValue(s), all, map, depth));
			}
		}

		static object CopyValue(object v, bool all, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), all, map, depth), i);
				return n;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in list) n.Add(CopyValue(x, all, map, depth));
				return n;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (depth >= MaxDepth) return null;
			var copy = t.IsValueType ? v : New(t);
			CopyFields(v, copy, t, null, all || v is AnimationCurve, map, depth + 1);
			return copy;
		}
		#endregion
	}
}
