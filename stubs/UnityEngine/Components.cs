// Stand-in for the Unity engine's built-in components and assets: colliders, rigidbody, renderers, meshes, materials,
// camera, particles, audio, legacy animation, text assets. State only, no rendering or sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	#region Physics
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	/// <summary>The only colliding shape: world centre TransformPoint(center), world radius radius * max abs lossyScale.</summary>
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
	}

	/// <summary>Never collides here.</summary>
	public class BoxCollider : Collider
	{
	}

	/// <summary>No simulation: MovePosition is applied in the next fixed step.</summary>
	public class Rigidbody : Component
	{
		[NonSerialized] internal bool moving;
		[NonSerialized] internal Vector3 moveTarget;
		public void MovePosition(Vector3 position) { moving = true; moveTarget = position; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
	}
	#endregion

	#region Rendering
	public class Renderer : Component
	{
		Material _shared;
		[NonSerialized] Material _instance;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return _shared; } set { _shared = value; } }
		/// <summary>The first get replaces the shared material by a copy owned by this renderer.</summary>
		public Material material
		{
			get
			{
				if (_shared is object && !ReferenceEquals(_shared, _instance))
				{
					_instance = new Material(_shared);
					_instance.name = _shared.name + " (Instance)";
					_shared = _instance;
				}
				return _shared;
			}
			set { _shared = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; }
		public void RecalculateNormals()
		{
		}
		public void RecalculateBounds()
		{
		}
	}

	public class Material : Object
	{
		/// <summary>Legacy constructor from shader source: the shader takes the quoted name in it.</summary>
		public Material(string contents)
		{
			int a = contents.IndexOf('"'), b = a < 0 ? -1 : contents.IndexOf('"', a + 1);
			shader = new Shader { name = b > a ? contents.Substring(a + 1, b - a - 1) : "" };
		}
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTextureOffset = source.mainTextureOffset;
		}
		public Shader shader { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public bool SetPass(int pass) { return true; }
	}

	public sealed class Shader : Object
	{
		internal Shader() { }
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Real perspective projection of screen, viewport and world points; scale is ignored.</summary>
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled active camera tagged MainCamera, else the first enabled active camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var go in EngineLoop.all)
				{
					if (!go.activeInHierarchy) continue;
					var c = go.GetComponent<Camera>();
					if (c is null || !c.enabled) continue;
					if (go.tag == "MainCamera") return c;
					if (first is null) first = c;
				}
				return first;
			}
		}

		// Camera-space offset of viewport point (x,y) at distance z along the view.
		Vector3 Local(float vx, float vy, float z)
		{
			float h = z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((2f * vx - 1f) * h * aspect, (2f * vy - 1f) * h, z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.position + transform.rotation * Local(v.x, v.y, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		/// <summary>From the near plane, through the point.</summary>
		public Ray ViewportPointToRay(Vector3 v)
		{
			var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
	#endregion

	#region Particles and audio
	/// <summary>No particles here: Play and Stop change nothing that can be read.</summary>
	public sealed class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { }
	}

	/// <summary>State only; a non-looping clip stops after clip.length / pitch seconds of real time.</summary>
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] double startTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying
		{
			get { if (playing && !loop && clip is object && Time.ut - startTime >= clip.length / Mathf.Abs(pitch)) playing = false; return playing; }
		}
		public void Play() { if (clip is null) return; playing = true; startTime = Time.ut; }
		public void Stop() { playing = false; }
		internal override void Awaken() { if (playOnAwake && enabled && clip is object) Play(); }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	#endregion

	#region Legacy animation
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>Time runs in scaled time at speed while enabled; a non-looping state stops at its length.</summary>
	public sealed class AnimationState
	{
		float baseTime, _speed = 1f;
		double baseClock;
		bool _enabled;
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip is object ? clip.length : 0f; } }
		public float speed { get { return _speed; } set { Rebase(); _speed = value; } }
		public float time { get { return _enabled ? baseTime + (float)(Time.t - baseClock) * _speed : baseTime; } set { baseTime = value; baseClock = Time.t; } }
		public bool enabled { get { return _enabled; } set { Rebase(); _enabled = value; } }
		void Rebase() { baseTime = time; baseClock = Time.t; }
		internal bool running
		{
			get
			{
				if (!_enabled) return false;
				return _speed >= 0f ? time < length : time > 0f;
			}
		}
	}

	/// <summary>Records the playing state; Play/CrossFade switch at once.</summary>
	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] AnimationState current;

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public AnimationClip GetClip(string name) { var s = this[name]; return s is null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}

		public bool Play(string animation)
		{
			var s = this[animation];
			if (s is null) return false;
			if (current is object) current.enabled = false;
			current = s;
			s.time = 0f;
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public bool IsPlaying(string name) { return isPlaying && current.name == name; }
		public bool isPlaying { get { return current is object && current.running; } }
	}
	#endregion

	public class TextAsset : Object
	{
	}
}
