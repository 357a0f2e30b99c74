// Stand-in for the Unity 4 engine: Camera, colliders and Physics.Raycast, renderers, Material, Shader, TextAsset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Value 1, which is Perspective in Unity, is not defined in this stub.
	/// </summary>
	public enum TransparencySortMode
	{
		Default = 0,
		Orthographic = 2
	}

	public sealed class Camera : Behaviour
	{
		internal bool m_Orthographic;
		internal float m_OrthographicSize = 5f;
		internal float m_FieldOfView = 60f;
		internal float m_Near = 0.3f;
		internal float m_Far = 1000f;
		internal Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		internal TransparencySortMode m_SortMode;

		Camera() { }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in World.Cameras())
				{
					if (c.m_GameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public TransparencySortMode transparencySortMode { get { return m_SortMode; } set { m_SortMode = value; } }

		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float x = Mathf.Clamp01(value.x), y = Mathf.Clamp01(value.y);
				m_Rect = new Rect(x, y, Mathf.Clamp(value.width, 0f, 1f - x), Mathf.Clamp(value.height, 0f, 1f - y));
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Orthographic)
				{
					float w = m_OrthographicSize * aspect;
					return Matrix4x4.Ortho(-w, w, -m_OrthographicSize, m_OrthographicSize, m_Near, m_Far);
				}
				return Matrix4x4.Perspective(m_FieldOfView, aspect, m_Near, m_Far);
			}
		}

		// Camera space looks down -z, as Unity's (OpenGL) convention.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Transform t = transform;
				Quaternion inv = Quaternion.Inverse(t.rotation);
				Vector3 p = inv * -t.position;
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(p, inv, Vector3.one);
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix.MultiplyVector4(new Vector4(cam.x, cam.y, cam.z, 1f));
			float w = clip.w == 0f ? 1f : clip.w;
			Rect p = pixelRect;
			return new Vector3(p.x + (clip.x / w + 1f) * 0.5f * p.width, p.y + (clip.y / w + 1f) * 0.5f * p.height, -cam.z);
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
			float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
			float halfH = m_Orthographic ? m_OrthographicSize : position.z * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
			Transform t = transform;
			return t.position + t.right * (nx * halfH * aspect) + t.up * (ny * halfH) + t.forward * position.z;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_Near));
			if (m_Orthographic) return new Ray(origin, transform.forward);
			return new Ray(origin, origin - transform.position);
		}
	}

	public class Collider : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				World.ComponentChanged(this);
			}
		}

		internal override bool WantsLive { get { return m_Enabled; } }

		// Distance along the ray to the entry point, or -1.
		internal virtual float Intersect(Ray ray) { return -1f; }
	}

	public sealed class BoxCollider : Collider
	{
		internal Vector3 m_Size = Vector3.one;

		BoxCollider() { }

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// Slab test in the collider's local space (the box may be flat, as widget colliders are).
		internal override float Intersect(Ray ray)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 far = t.InverseTransformPoint(ray.origin + ray.direction);
			Vector3 d = far - o;
			Vector3 min = -m_Size * 0.5f;
			Vector3 max = m_Size * 0.5f;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < min[i] - 1e-5f || o[i] > max[i] + 1e-5f) return -1f;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i];
				float t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tEnter) tEnter = t1;
				if (t2 < tExit) tExit = t2;
				if (tEnter > tExit + 1e-6f) return -1f;
			}
			if (tEnter < 0f) return -1f;
			return Vector3.Distance(ray.origin, t.TransformPoint(o + d * tEnter));
		}
	}

	public sealed class MeshCollider : Collider
	{
		MeshCollider() { }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Collider collider { get { return m_Collider; } }
	}

	public class Physics
	{
		// Nearest enabled collider of an active object along the ray (box colliders only).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in World.Colliders())
			{
				float dist = c.Intersect(ray);
				if (dist < 0f || dist >= best) continue;
				best = dist;
				hitInfo.m_Collider = c;
			}
			return hitInfo.m_Collider != null;
		}
	}

	public sealed class Shader : Object
	{
		internal Shader(string name) { this.name = name; }
	}

	public class Material : Object
	{
		internal Shader m_Shader;
		internal int m_RenderQueue = -1;
		internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		internal Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		/// <summary>
		/// An unset queue reads as 2000 whatever the shader is, whereas Unity reports the shader's
		/// own render queue in that case.
		/// </summary>
		public int renderQueue { get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; } set { m_RenderQueue = value; } }

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return m_Floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }

		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Renderer : Component
	{
		internal Material m_SharedMaterial;
		internal Material m_Material;

		// Like Unity: the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
					m_Material.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Diffuse") + " (Instance)";
				}
				return m_Material;
			}
		}

		internal override void AfterClone(Component source)
		{
			Renderer r = (Renderer)source;
			m_SharedMaterial = r.m_Material != null ? r.m_Material : r.m_SharedMaterial;
			m_Material = null;
		}
	}

	public sealed class MeshRenderer : Renderer
	{
		MeshRenderer() { }
	}

	public sealed class TextAsset : Object
	{
		string m_Text;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Text = new System.IO.StreamReader(new System.IO.MemoryStream(bytes), System.Text.Encoding.UTF8, true).ReadToEnd();
		}

		public string text { get { return m_Text; } }
		public override string ToString() { return m_Text; }
	}
}
