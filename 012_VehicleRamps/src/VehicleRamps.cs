/*
 * Places ramp objects loaded from an asset bundle into the world and keeps their positions and
 * rotations in an XML file between sessions. A new game writes the two default placements to that
 * file. Loading reads the file and clones a template ramp once per saved entry, or spawns the
 * defaults when the file yields no entries. Saving scans scene objects for the clone name and
 * writes each match's transform back to the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

using MSCLoader;

namespace VehicleRamps
{
	public class VehicleRamps : Mod
	{
		public override string ID => "VehicleRamps";
		public override string Name => "Vehicle Ramps";
		public override string Author => "Alex Sample & Sam Example";
		public override string Version => "1.0.0";
		public override bool UseAssetsFolder => true;

		/// <summary>
		/// The count of these entries sets how many ramps a new game or the fallback spawn creates.
		/// </summary>
		private static readonly List<Vector3> position = new List<Vector3>()
		{
			new Vector3(1562.474f, 4.682f, 721.788f),	// Left
			new Vector3(1562.309f, 4.682f, 722.145f)	// Right
		};
		private GameObject ramp;
		private List<GameObject> ramps;

		public VehicleRamps()
		{
			VehicleRampsSaveData.SavePath = Path.Combine(Application.persistentDataPath, "VehicleRamps.xml");
		}

		/// <summary>
		/// OnLoad must have built the template first, because Spawn clones it and then destroys it.
		/// </summary>
		public void Spawn()
		{
			ramps = new List<GameObject>();
			for (int i = 0; i < position.Count; i++)
			{
				GameObject GO = GameObject.Instantiate(ramp);
				// Setting this name explicitly lets OnSave find these ramps.
				GO.name = "vehicle ramp(Clone)";
				GO.tag = "PART";
				GO.layer = LayerMask.NameToLayer("Parts");
				GO.transform.position = position[i];
				GO.transform.rotation = Quaternion.Euler(0, 245, 0);
				GO.GetComponent<Rigidbody>().isKinematic = true;
				ramps.Add(GO);
			}
			GameObject.Destroy(ramp);
		}

		public override void OnNewGame()
		{
			VehicleRampsSaveData data = new VehicleRampsSaveData(new List<Vector3>(), new List<Quaternion>());
			for (int i = 0; i < position.Count; i++)
			{
				data.Position.Add(position[i]);
				data.Rotation.Add(Quaternion.Euler(0f, 245f, 0f));
			}
			VehicleRampsSaveData.Serialize(data, VehicleRampsSaveData.SavePath);
		}

		public override void OnLoad()
		{
			/*******************************
			Load Asset Bundle
			*******************************/
			AssetBundle assetBundle = LoadAssets.LoadBundle(this, "vehicleramps.unity3d");

			/*******************************
			Ramp
			*******************************/
			GameObject prefab = assetBundle.LoadAsset<GameObject>("vehicleramp.prefab");
			// Unity names each Instantiate copy of this template "vehicle ramp(Clone)", which is
			// the name OnSave matches.
			ramp = GameObject.Instantiate(prefab);
			ramp.name = "vehicle ramp";
			ramp.tag = "PART";
			ramp.layer = LayerMask.NameToLayer("Parts");
			ramp.GetComponent<Rigidbody>().isKinematic = true;
			GameObject.Destroy(prefab);
			assetBundle.Unload(false);

			// If the file is missing or unreadable, an empty object comes back, so the loop runs
			// zero times and the defaults are spawned.
			VehicleRampsSaveData data = VehicleRampsSaveData.Deserialize<VehicleRampsSaveData>(VehicleRampsSaveData.SavePath);
			for (int i = 0; i < data.Position.Count; i++)
			{
				GameObject GO = GameObject.Instantiate(ramp);
				GO.transform.position = data.Position[i];
				// Rotation is indexed in step with Position, so both lists need the same length.
				GO.transform.rotation = data.Rotation[i];
			}
			if (data.Position.Count <= 0)
				Spawn();
			else
				GameObject.Destroy(ramp);
		}

		public override void OnSave()
		{
			VehicleRampsSaveData data = new VehicleRampsSaveData(new List<Vector3>(), new List<Quaternion>());
			// FindObjectsOfType skips inactive objects, so an inactive ramp is not saved.
			GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
			foreach (GameObject obj in objs)
			{
				if (obj.name == "vehicle ramp(Clone)")
				{
					data.Position.Add(obj.transform.position);
					data.Rotation.Add(obj.transform.rotation);
				}
			}

			VehicleRampsSaveData.Serialize(data, VehicleRampsSaveData.SavePath);
		}
	}

	public class VehicleRampsSaveData
	{
		public List<Vector3> Position;
		public List<Quaternion> Rotation;

		public static string SavePath;
		public static bool saveExists;

		/// <summary>
		/// XmlSerializer needs this parameterless constructor, and so does the new T() fallback in
		/// Deserialize.
		/// </summary>
		public VehicleRampsSaveData()
		{
			Position = new List<Vector3>();
			Rotation = new List<Quaternion>();
		}

		public VehicleRampsSaveData(List<Vector3> position, List<Quaternion> rotation)
		{
			Position = position;
			Rotation = rotation;
		}

		public static void Serialize<T>(T data, string path)
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				using (StreamWriter stream = new StreamWriter(path))
				{
					XmlWriter writer = XmlWriter.Create(stream);
					serializer.Serialize(writer, data);
					writer.Close();
				}
				// This flag is set only after a successful write; failures are logged to the mod
				// console instead of thrown.
				saveExists = true;
			}
			catch (Exception ex)
			{
				ModConsole.Error(ex.ToString());
			}
		}

		/// <summary>
		/// Any exception, including a missing file, is swallowed and a fresh T is returned.
		/// </summary>
		public static T Deserialize<T>(string path) where T : new()
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				using (StreamReader stream = new StreamReader(path))
				{
					XmlReader reader = XmlReader.Create(stream);
					return (T)serializer.Deserialize(reader);
				}
			}
			catch { }
			return new T();
		}
	}
}
