// Small working replacement of the mod loader's API (MSCLoader): the Mod base class, the console,
// asset loading, folders, settings, saves and FSM hooks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using UnityEngine;

namespace MSCLoader
{
	/// <summary>A mod: the loader calls these members through the host's lifecycle.</summary>
	public abstract class Mod
	{
		public abstract string ID { get; }
		public abstract string Name { get; }
		public abstract string Author { get; }
		public abstract string Version { get; }
		public virtual string compiledVersion => null;
		public virtual bool UseAssetsFolder => false;
		public virtual bool LoadInMenu => false;

		public virtual void ModSettings() { }
		public virtual void OnMenuLoad() { }
		public virtual void OnNewGame() { }
		public virtual void OnLoad() { }
		public virtual void OnSave() { }
		public virtual void Update() { }
		public virtual void OnGUI() { }

		public static T FindObjectOfType<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	}

	public static class ModConsole
	{
		/// <summary>Every line printed since the host was set up; errors start with "Error: ".</summary>
		public static List<string> lines = new List<string>();

		public static void Print(string text)
		{
			lines.Add(text);
			Console.WriteLine(text);
		}

		public static void Error(string text)
		{
			lines.Add("Error: " + text);
			Console.WriteLine("Error: " + text);
		}
	}

	public static class ModLoader
	{
		internal static string modsFolder;

		public static bool IsModsDoneLoading { get; internal set; }

		public static string GetModAssetsFolder(Mod mod) => Directory.CreateDirectory(Path.Combine(modsFolder, "Assets", mod.ID)).FullName;

		public static string GetModConfigFolder(Mod mod) => Directory.CreateDirectory(Path.Combine(modsFolder, "Config", mod.ID)).FullName;
	}

	public static class LoadAssets
	{
		static string FilePath(Mod mod, string fileName)
		{
			string path = Path.Combine(ModLoader.GetModAssetsFolder(mod), fileName);
			if (File.Exists(path)) return path;
			ModConsole.Error($"{mod.ID}: file not found: {path}");
			return null;
		}

		public static AssetBundle LoadBundle(Mod mod, string bundleName)
		{
			string path = FilePath(mod, bundleName);
			return path == null ? null : AssetBundle.CreateFromMemoryImmediate(File.ReadAllBytes(path));
		}

		public static Texture2D LoadTexture(Mod mod, string fileName, bool normalMap = false)
		{
			string path = FilePath(mod, fileName);
			return path == null ? null : new Texture2D(Path.GetFileNameWithoutExtension(fileName), File.ReadAllBytes(path));
		}

		/// <summary>The mesh of an OBJ file: its vertices, and its faces split into triangles.</summary>
		public static Mesh LoadOBJMesh(Mod mod, string fileName)
		{
			string path = FilePath(mod, fileName);
			if (path == null) return null;
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			foreach (string line in File.ReadAllLines(path))
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				if (words[0] == "v")
					vertices.Add(new Vector3(Number(words[1]), Number(words[2]), Number(words[3])));
				else if (words[0] == "f")
				{
					int[] face = words.Skip(1).Select(w => int.Parse(w.Split('/')[0])).Select(i => i < 0 ? vertices.Count + i : i - 1).ToArray();
					for (int i = 1; i + 1 < face.Length; i++)
						triangles.AddRange(new[] { face[0], face[i], face[i + 1] });
				}
			}
			return new Mesh { name = Path.GetFileNameWithoutExtension(fileName), vertices = vertices.ToArray(), triangles = triangles.ToArray() };
		}

		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		/// <summary>A new object in the scene showing the OBJ's mesh, with a collider and a rigidbody if asked.</summary>
		public static GameObject LoadOBJ(Mod mod, string fileName, bool collider = true, bool rigidbody = false)
		{
			Mesh mesh = LoadOBJMesh(mod, fileName);
			if (mesh == null) return null;
			GameObject go = new GameObject(mesh.name);
			AssetBundle.AddComponent(go, typeof(MeshFilter));
			AssetBundle.AddComponent(go, typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().sharedMesh = mesh;
			if (collider)
				go.AddComponent<MeshCollider>().sharedMesh = mesh;
			if (rigidbody)
				go.AddComponent<Rigidbody>();
			return go;
		}
	}

	/// <summary>A setting of a mod: a checkbox with a value, or a button with an action.</summary>
	public class Settings
	{
		/// <summary>The settings each mod registered, as the settings screen lists them.</summary>
		internal static Dictionary<Mod, List<Settings>> modSettings = new Dictionary<Mod, List<Settings>>();

		public string ID { get; }
		public string Name { get; }
		public object Value { get; set; }
		public Action DoAction { get; }

		public Settings(string id, string name, object value)
		{
			ID = id;
			Name = name;
			Value = value;
		}

		public Settings(string id, string name, Action doAction)
		{
			ID = id;
			Name = name;
			DoAction = doAction;
		}

		public object GetValue() => Value;

		static void Add(Mod mod, Settings setting)
		{
			if (!modSettings.ContainsKey(mod))
				modSettings[mod] = new List<Settings>();
			modSettings[mod].Add(setting);
		}

		public static void AddCheckBox(Mod mod, Settings setting) => Add(mod, setting);

		public static void AddButton(Mod mod, Settings setting, string description = null) => Add(mod, setting);
	}

	public static class SaveLoad
	{
		public static void SerializeSaveFile<T>(Mod mod, T saveDataClass, string fileName) =>
			File.WriteAllText(Path.Combine(ModLoader.GetModConfigFolder(mod), fileName), JsonConvert.SerializeObject(saveDataClass, Formatting.Indented));

		/// <summary>The saved object, or the type's default when there is no such file.</summary>
		public static T DeserializeSaveFile<T>(Mod mod, string fileName) where T : new()
		{
			string path = Path.Combine(ModLoader.GetModConfigFolder(mod), fileName);
			return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : default(T);
		}
	}

	public static class FsmHook
	{
		class FsmHookAction : FsmStateAction
		{
			public Action hook;

			public override void OnEnter()
			{
				hook();
				Finish();
			}
		}

		/// <summary>Adds an action to the named state of the object's FSM that calls the hook when the state is entered.</summary>
		public static void FsmInject(GameObject gameObject, string stateName, Action hook)
		{
			foreach (PlayMakerFSM fsm in gameObject.components.OfType<PlayMakerFSM>())
			{
				FsmState state = fsm.FsmStates.FirstOrDefault(s => s.Name == stateName);
				if (state != null)
					state.Actions = state.Actions.Append(new FsmHookAction { hook = hook }).ToArray();
			}
		}
	}
}
