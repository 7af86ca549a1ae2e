// Stand-in for the Unity engine's Transform: local pose stored, world pose computed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		#region Hierarchy
		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent is object) _parent.children.Remove(this);
			_parent = p;
			if (p is object) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p is object ? p.lossyScale : Vector3.one;
				ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.Refresh(gameObject);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) { for (var t = this; t is object; t = t._parent) if (ReferenceEquals(t, p)) return true; return false; }
		#endregion

		#region Pose
		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return _parent is null ? lp : _parent.TransformPoint(lp); }
			set { lp = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent is null ? lr : _parent.rotation * lr; }
			set { lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		/// <summary>
		/// Parent and local scales are multiplied per axis with rotation ignored, unlike Unity,
		/// whose lossyScale accounts for rotated parents.
		/// </summary>
		public Vector3 lossyScale { get { return _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }
		/// <summary>Degrees in [0,360).</summary>
		public Vector3 eulerAngles { get { return Wrap(rotation.eulerAngles); } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return Wrap(lr.eulerAngles); } set { lr = Quaternion.Euler(value); } }
		static Vector3 Wrap(Vector3 e) { return new Vector3(Mathf.Repeat(e.x, 360f) % 360f, Mathf.Repeat(e.y, 360f) % 360f, Mathf.Repeat(e.z, 360f) % 360f); }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		#endregion

		#region Movement
		/// <summary>Space.Self moves along the object's rotation (not scaled).</summary>
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		#endregion

		#region Conversions
		public Vector3 TransformPoint(Vector3 p)
		{
			var v = lr * Vector3.Scale(ls, p) + lp;
			return _parent is null ? v : _parent.TransformPoint(v);
		}
		/// <summary>Full inverse of position, rotation and scale.</summary>
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(lr) * ((_parent is null ? p : _parent.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		/// <summary>Rotation only.</summary>
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		#endregion
	}
}
