using System;
using System.IO;
using System.Linq;
using MSCLoader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts mods through the loader's host part in a fresh world, with fresh mods and data folders.</summary>
static class Host
{
	static readonly string Root = Path.Combine(Path.GetTempPath(), "msc-mods-tests");
	public static readonly string ModsFolder = Path.Combine(Root, "Mods");
	public static readonly string DataFolder = Path.Combine(Root, "Data");

	/// <summary>A fresh world and folders, the built assets copied in.</summary>
	public static void Fresh()
	{
		if (Directory.Exists(Root))
			Directory.Delete(Root, true);
		string assets = Path.Combine(AppContext.BaseDirectory, "Mods", "Assets");
		foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(ModsFolder, "Assets", Path.GetRelativePath(assets, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		Directory.CreateDirectory(DataFolder);
		ModHost.Setup(ModsFolder, DataFolder);
	}

	/// <summary>A new mod loaded, through the main menu (one frame) into the game.</summary>
	public static T Start<T>(bool newGame = true, Action<T> beforeGame = null) where T : Mod, new()
	{
		Fresh();
		T mod = new T();
		ModHost.LoadMods(mod);
		ModHost.MainMenu();
		ModHost.Frame(1f / 60f);
		beforeGame?.Invoke(mod);
		ModHost.LoadGame(newGame);
		return mod;
	}

	/// <summary>Back to the menu for a frame, then the game loaded from the save.</summary>
	public static void Reload()
	{
		ModHost.MainMenu();
		ModHost.Frame(1f / 60f);
		ModHost.LoadGame(false);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			ModHost.Frame(1f / 60f);
	}

	public static GameObject Find(string path) => GameObject.Find(path);

	public static string[] Errors() => ModConsole.lines.Where(l => l.StartsWith("Error: ")).Concat(Debug.errors).ToArray();

	/// <summary>Puts the player's camera half a unit in front of the object, looking at it.</summary>
	public static void Aim(GameObject target)
	{
		Transform camera = Camera.main.transform;
		camera.rotation = Quaternion.identity;
		camera.position = target.transform.position - Vector3.forward * 0.5f;
	}

	/// <summary>True when the two rotations are the same within half a degree.</summary>
	public static bool Same(Quaternion a, Quaternion b) => Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.99999f;

	public static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, $"expected {expected}, got {actual}");
}
