/*
 * Serves as the MSCLoader entry point for the mod. It reports the mod's identity, adds a settings
 * button that deletes the save file, and keeps the asset folder, config folder and display strings
 * in static fields that ModBehaviour reads later. OnMenuLoad must fill those statics before the
 * setup coroutine uses them. Update creates a "Lifter" host carrying ModBehaviour when the GAME
 * scene is entered and clears the flag on leaving. It also finds the LifterBehaviour once mods are
 * done loading, so OnSave can forward to its Save.
 */
using MSCLoader;
using UnityEngine;

namespace Lifter
{
	public class Lifter : Mod
	{
		public override string ID
		{
			get
			{
				return "Lifter";
			}
		}

		public override string Name
		{
			get
			{
				return "Lifter";
			}
		}

		public override string Author
		{
			get
			{
				return "Tellador";
			}
		}

		public override string Version
		{
			get
			{
				return "8.3";
			}
		}

		public override string compiledVersion
		{
			get
			{
				return "0.4.1";
			}
		}

		public override bool LoadInMenu
		{
			get
			{
				return true;
			}
		}

		public override bool UseAssetsFolder
		{
			get
			{
				return true;
			}
		}

		public override void ModSettings()
		{
			Settings.AddButton(this, borrarsaves, null);
		}

		public static Lifter Instance
		{
			get
			{
				return m_instance;
			}
		}

		public static string SaveFilePathgeneral
		{
			get
			{
				// Uses the same file name that LifterBehaviour passes to SaveLoad for its single
				// save entry.
				return System.IO.Path.Combine(configPath, "Lifter-general.save");
			}
		}

		public static void CleanSaves()
		{
			if (System.IO.File.Exists(SaveFilePathgeneral))
            {
				System.IO.File.Delete(SaveFilePathgeneral);
            }
		}

		public override void OnMenuLoad()
		{
			assetPath = ModLoader.GetModAssetsFolder(this);
			configPath = ModLoader.GetModConfigFolder(this);
			m_instance = this;
			nnombre = Name;
			aauthor = Author;
			vversion = Version;
			if (!m_isLoaded)
			{
				new GameObject("Lifter").AddComponent<ModBehaviour>();
				m_isLoaded = true;
			}
		}

		public override void OnSave()
		{
			generalsave.Save();
		}

		public override void Update()
		{
			if (Application.loadedLevelName == "GAME")
			{
				if (!m_isLoaded)
				{
					new GameObject("Lifter").AddComponent<ModBehaviour>();
					m_isLoaded = true;
				}
				// The lookup repeats each frame until a LifterBehaviour exists; a destroyed one
				// compares as false, so a new one is found after a reload.
				if (ModLoader.IsModsDoneLoading && !generalsave)
				{
					generalsave = FindObjectOfType<LifterBehaviour>();
				}
				return;
			}
			if (Application.loadedLevelName != "GAME" && m_isLoaded)
			{
				m_isLoaded = false;
				return;
			}
		}

		private Settings borrarsaves = new Settings("borrar", "Clean Saves", CleanSaves);

		private bool m_isLoaded;

		public static string assetPath;

		public static string configPath;

		public static string nnombre;

		public static string aauthor;

		public static string vversion;

		private static Lifter m_instance;

		private LifterBehaviour generalsave;
	}
}
