// Stand-in for the Unity engine's components and assets (plain: no rendering, physics or audio output):
// what a mod sets is held and read back, and what the engine derives from it is computed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		internal byte[] data;

		internal Texture2D(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		internal Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		Material[] slots = new Material[0];
		/// <summary>The copies this renderer made for itself, which reading material or materials does not copy again.</summary>
		HashSet<Material> own = new HashSet<Material>();

		public Material[] sharedMaterials
		{
			get => slots.ToArray();
			set => slots = value.ToArray();
		}

		/// <summary>Reading gives this renderer its own copy of the first material.</summary>
		public Material material
		{
			get => OwnCopy(0);
			set
			{
				if (slots.Length == 0) slots = new Material[1];
				slots[0] = value;
			}
		}

		/// <summary>Reading gives this renderer its own copy of every material.</summary>
		public Material[] materials
		{
			get => Enumerable.Range(0, slots.Length).Select(OwnCopy).ToArray();
			set => sharedMaterials = value;
		}

		Material OwnCopy(int slot)
		{
			Material m = slots.ElementAtOrDefault(slot);
			if (m == null || own.Contains(m)) return m;
			Material copy = Instantiate(m);
			copy.name = m.name + " (Instance)";
			own.Add(copy);
			return slots[slot] = copy;
		}

		internal override Object Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.slots = slots.ToArray();
			copy.own = new HashSet<Material>();
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>The size of the box around the transform that rays meet.</summary>
		internal Vector3 size = new Vector3(0.2f, 0.2f, 0.2f);
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public class Light : Behaviour { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;

		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Camera : Behaviour
	{
		/// <summary>The enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

		/// <summary>The ray from the camera along its forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
	}

	public static class Physics
	{
		/// <summary>Every enabled collider on an active object whose box the ray meets within maxDistance.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
			{
				Vector3 center = c.transform.position;
				float near = 0f, far = maxDistance;
				bool missed = false;
				for (int axis = 0; axis < 3 && !missed; axis++)
				{
					float o = Axis(ray.origin, axis) - Axis(center, axis), d = Axis(ray.direction, axis), half = Axis(c.size, axis) / 2f;
					if (System.Math.Abs(d) < 1e-9f)
					{
						missed = System.Math.Abs(o) > half;
						continue;
					}
					float t1 = (-half - o) / d, t2 = (half - o) / d;
					near = System.Math.Max(near, System.Math.Min(t1, t2));
					far = System.Math.Min(far, System.Math.Max(t1, t2));
					missed = near > far;
				}
				if (!missed)
					hits.Add(new RaycastHit { collider = c, distance = near });
			}
			return hits.ToArray();
		}

		static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
	}

	public static class LayerMask
	{
		/// <summary>The game's named layers.</summary>
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Parts", 19 }, { "NoRain", 20 } };

		public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int layer) ? layer : -1;
	}

	public static class Resources
	{
		/// <summary>Every live object of the type, assets and inactive objects included.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.all.OfType<T>().ToArray();
	}
}
