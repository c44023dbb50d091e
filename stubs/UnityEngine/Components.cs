// Stand-in for the engine's built-in components (UnityEngine): cameras, renderers and materials, colliders
// and raycasts, particles, 3D text and the immediate-mode GUI. Nothing is drawn: the GUI keeps what a frame
// would draw, for the host to show.
using System;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name + " (Instance)"; color = source.color; }
	}

	public class Renderer : Component
	{
		internal Material[] materials = new Material[] { new Material("Default") };
		bool ownMaterial;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// The object's own copy of its first material.
		public Material material
		{
			get
			{
				if (!ownMaterial) { materials[0] = new Material(materials[0]); ownMaterial = true; }
				return materials[0];
			}
			set { materials[0] = value; ownMaterial = true; }
		}
		public Material sharedMaterial { get { return materials[0]; } set { materials[0] = value; ownMaterial = false; } }
		public Material[] sharedMaterials { get { return (Material[])materials.Clone(); } set { materials = (Material[])value.Clone(); } }

		// The world box of the object's unit cube.
		public Bounds bounds
		{
			get
			{
				// In this stub the box is always that of a unit cube scaled and turned by the
				// transform, whatever the mesh; Unity's Renderer.bounds covers the actual mesh.
				Transform t = transform;
				Vector3 s = t.lossyScale / 2, e = Vector3.zero;
				Vector3[] axes = { t.rotation * new Vector3(s.x, 0, 0), t.rotation * new Vector3(0, s.y, 0), t.rotation * new Vector3(0, 0, s.z) };
				foreach (Vector3 a in axes) e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
				return new Bounds(t.position, e * 2);
			}
		}

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.materials = (Material[])materials.Clone();
			return copy;
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 1f;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Animator : Behaviour { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
		}

		// The nearest active box that the ray passes through, tested in the box's own rotated and scaled space.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float best = maxDistance;
			foreach (GameObject go in Player.objects)
			{
				if (!go.activeInHierarchy) continue;
				// Only BoxColliders are hit in this stub; Unity's raycast tests every collider
				// type.
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null) continue;
				Transform t = go.transform;
				Quaternion inv = Quaternion.Inverse(t.rotation);
				Vector3 o = Transform.Divide(inv * (origin - t.position), t.lossyScale) - box.center;
				Vector3 d = Transform.Divide(inv * direction, t.lossyScale);
				float near = 0, far = best;
				if (!Slab(o.x, d.x, box.size.x / 2, ref near, ref far) || !Slab(o.y, d.y, box.size.y / 2, ref near, ref far)
					|| !Slab(o.z, d.z, box.size.z / 2, ref near, ref far)) continue;
				best = near;
				hitInfo = new RaycastHit { collider = box, distance = near, point = origin + direction * near };
			}
			return hitInfo.collider != null;
		}

		static bool Slab(float o, float d, float half, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f) return o >= -half && o <= half;
			float t1 = (-half - o) / d, t2 = (half - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	// It looks along its forward (+z) axis.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				// This stub finds the object named Main Camera; Unity instead returns the first
				// enabled camera tagged MainCamera, whatever its name.
				GameObject go = GameObject.Find("Main Camera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect p = pixelRect; return p.width / p.height; } }
		float halfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Rect p = pixelRect;
			float nx = (pos.x - p.x) / p.width * 2 - 1, ny = (pos.y - p.y) / p.height * 2 - 1;
			if (orthographic)
				return new Ray(transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0), transform.forward);
			float h = halfHeight(1);
			return new Ray(transform.position, transform.rotation * new Vector3(nx * h * aspect, ny * h, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = halfHeight(l.z);
			Rect p = pixelRect;
			return new Vector3(p.x + (l.x / (h * aspect) + 1) / 2 * p.width, p.y + (l.y / h + 1) / 2 * p.height, l.z);
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near and far, each facing into the view.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Quaternion r = t.rotation;
			Vector3 p = t.position, f = t.forward;
			float tv = camera.orthographic ? 0 : (float)Math.Tan(camera.fieldOfView * Math.PI / 360), th = tv * camera.aspect;
			Vector3 side = camera.orthographic ? Vector3.zero : p;
			float ow = camera.orthographic ? camera.orthographicSize * camera.aspect : 0, oh = camera.orthographic ? camera.orthographicSize : 0;
			return new Plane[]
			{
				new Plane(r * new Vector3(1, 0, th), camera.orthographic ? p - t.right * ow : side),
				new Plane(r * new Vector3(-1, 0, th), camera.orthographic ? p + t.right * ow : side),
				new Plane(r * new Vector3(0, 1, tv), camera.orthographic ? p - t.up * oh : side),
				new Plane(r * new Vector3(0, -1, tv), camera.orthographic ? p + t.up * oh : side),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane),
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane pl in planes)
			{
				Vector3 e = bounds.extents, n = pl.normal;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (pl.GetDistanceToPoint(bounds.center) + reach < 0) return false;
			}
			return true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	// GUI rects have their origin top-left. What a frame draws is kept for the host.
	public static class GUI
	{
		public static GUISkin skin;

		public static void Label(Rect position, string text, GUIStyle style)
		{
			// This stub draws nothing and only records the label for the host; Unity draws it on
			// screen.
			Player.Drawn.Add("label " + position + " \"" + text + "\"");
		}

		// True in the frame in which the mouse goes down inside the rect.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Player.Drawn.Add("button " + position + " \"" + text + "\"" + (style.normal.background == null || style.normal.background.name == "" ? "" : " " + style.normal.background.name));
			// Unity's GUI.Button reports a click when the mouse is released over the button, not
			// when it goes down, and it draws the button, which this stub does not.
			return Input.down && position.Contains(new Vector2(Input.mouse.x, Screen.height - Input.mouse.y));
		}
	}
}
