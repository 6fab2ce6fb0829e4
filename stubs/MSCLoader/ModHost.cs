// The host part of the mod loader (MSCLoader's own work): sets up the folders, loads the mods and takes them
// through the main menu, the game's load, the frames and the save, as the loader does inside the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MSCLoader
{
	public static class ModHost
	{
		/// <summary>The mods loaded, in order.</summary>
		public static List<Mod> mods = new List<Mod>();
		/// <summary>The mods that run each frame: those that load in the menu, and those loaded in a game.</summary>
		static HashSet<Mod> running = new HashSet<Mod>();

		/// <summary>A fresh engine and loader: the mods folder (holding Assets/ and Config/) and the persistent data folder.</summary>
		public static void Setup(string modsFolder, string persistentDataPath)
		{
			Engine.Reset();
			PlayMakerGlobals.Instance = GameWorld.Globals();
			ModConsole.lines.Clear();
			Settings.modSettings.Clear();
			mods.Clear();
			running.Clear();
			ModLoader.modsFolder = modsFolder;
			ModLoader.IsModsDoneLoading = false;
			Application.persistentDataPath = persistentDataPath;
			Application.loadedLevelName = "";
		}

		/// <summary>Calls a mod; an exception is printed and the loader goes on.</summary>
		static void Call(Mod mod, Action<Mod> call, string what)
		{
			try
			{
				call(mod);
			}
			catch (Exception e)
			{
				ModConsole.Error($"Mod {mod.ID} threw an error in {what}: {e}");
			}
		}

		static void CallAll(Action<Mod> call, string what, IEnumerable<Mod> which = null)
		{
			foreach (Mod mod in (which ?? mods).ToList())
				Call(mod, call, what);
		}

		/// <summary>Loads the mods: each one's settings are registered.</summary>
		public static void LoadMods(params Mod[] loaded)
		{
			mods.AddRange(loaded);
			foreach (Mod mod in loaded)
				Console.WriteLine($"Loaded mod {mod.Name} ({mod.ID}) {mod.Version} by {mod.Author}");
			CallAll(m => m.ModSettings(), "ModSettings", loaded);
		}

		/// <summary>The settings that a mod registered, by ID, as the settings screen shows them.</summary>
		public static Settings Setting(Mod mod, string id) => Settings.modSettings[mod].First(s => s.ID == id);

		/// <summary>A level load: the objects in the scene are destroyed.</summary>
		static void LoadLevel(string level)
		{
			foreach (GameObject root in GameObject.Roots())
				UnityEngine.Object.Destroy(root);
			Application.loadedLevelName = level;
		}

		/// <summary>The main menu: after a game the mods are made anew; then OnMenuLoad for the mods that load in the menu.</summary>
		public static void MainMenu()
		{
			bool fromGame = Application.loadedLevelName == "GAME";
			LoadLevel("MainMenu");
			if (fromGame)
				Renew();
			ModLoader.IsModsDoneLoading = false;
			running.UnionWith(mods.Where(m => m.LoadInMenu));
			CallAll(m => m.OnMenuLoad(), "OnMenuLoad", mods.Where(m => m.LoadInMenu));
		}

		/// <summary>A new object of each mod's type in its place; its settings registered again, keeping the values the player gave.</summary>
		static void Renew()
		{
			List<Mod> old = mods.ToList();
			mods.Clear();
			running.Clear();
			LoadMods(old.Select(m => (Mod)Activator.CreateInstance(m.GetType())).ToArray());
			for (int i = 0; i < old.Count; i++)
			{
				if (!Settings.modSettings.Remove(old[i], out List<Settings> given) || !Settings.modSettings.TryGetValue(mods[i], out List<Settings> now))
					continue;
				foreach (Settings setting in now)
					setting.Value = given.FirstOrDefault(s => s.ID == setting.ID)?.Value ?? setting.Value;
			}
		}

		/// <summary>The game: the world is built, then OnNewGame on a new game, and OnLoad for each mod.</summary>
		public static void LoadGame(bool newGame)
		{
			LoadLevel("GAME");
			GameWorld.Build();
			if (newGame)
				CallAll(m => m.OnNewGame(), "OnNewGame");
			CallAll(m => m.OnLoad(), "OnLoad");
			running.UnionWith(mods);
			ModLoader.IsModsDoneLoading = true;
		}

		/// <summary>One frame: each mod's Update, the engine's frame, each mod's OnGUI; then the frame's presses end.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			CallAll(m => m.Update(), "Update", mods.Where(running.Contains));
			Engine.Frame();
			GUI.labels.Clear();
			CallAll(m => m.OnGUI(), "OnGUI", mods.Where(running.Contains));
			Input.Clear();
		}

		/// <summary>The game's save: OnSave for each mod.</summary>
		public static void Save() => CallAll(m => m.OnSave(), "OnSave");
	}
}
