// Stand-in for the Unity engine's asset bundles. A placeholder bundle is a text file, one asset line each:
//   object <path inside the bundle>[; <component>...][; trigger][; pos x y z][; rot x y z]
//   material <name>
// Components are UnityEngine types (MeshFilter, MeshRenderer, Collider, MeshCollider, Rigidbody, AudioSource, Light);
// "trigger" makes the collider a trigger; pos and rot are the local position and Euler angles. Lines starting with '#' are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		List<Object> assets = new List<Object>();

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			foreach (string line in Encoding.UTF8.GetString(binary).Split('\n').Select(l => l.Trim()))
			{
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] fields = line.Split(';').Select(f => f.Trim()).ToArray();
				string[] head = fields[0].Split(' ', 2);
				if (head[0] == "material")
					bundle.assets.Add(new Material(head[1]));
				else
					bundle.AddObject(head[1], fields.Skip(1));
			}
			return bundle;
		}

		void AddObject(string path, IEnumerable<string> fields)
		{
			string[] names = path.Split('/');
			GameObject go = assets.OfType<GameObject>().FirstOrDefault(a => a.name == names[0]);
			if (go == null)
				assets.Add(go = new GameObject(names[0], false));
			go = go.Descendant(names.Skip(1));
			foreach (string field in fields)
			{
				string[] words = field.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words[0] == "pos")
					go.transform.localPosition = Vector(words);
				else if (words[0] == "rot")
					go.transform.localRotation = Quaternion.Euler(Vector(words));
				else if (words[0] == "trigger")
					go.GetComponent<Collider>().isTrigger = true;
				else
					foreach (string type in words)
						AddComponent(go, Type.GetType("UnityEngine." + type, true));
			}
		}

		static Vector3 Vector(string[] words) => new Vector3(Parse(words[1]), Parse(words[2]), Parse(words[3]));

		static float Parse(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		/// <summary>A component as the asset holds it: a mesh for a filter, a material for a renderer.</summary>
		internal static void AddComponent(GameObject go, Type type)
		{
			Component c = go.AddComponent(type);
			if (c is MeshFilter filter)
				filter.sharedMesh = new Mesh { name = go.name };
			if (c is Renderer renderer)
				renderer.sharedMaterials = new[] { new Material(go.name) };
		}

		public Object LoadAsset(string name) => assets.FirstOrDefault(a => a.name == name);

		public T LoadAsset<T>(string name) where T : Object => assets.OfType<T>().FirstOrDefault(a => a.name == name);

		/// <summary>Frees the bundle; with unloadAllLoadedObjects its assets are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				assets.ForEach(Destroy);
			assets.Clear();
		}
	}
}
