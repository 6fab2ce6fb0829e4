/*
 * Tests for the VehicleRamps mod, which is expected to write VehicleRamps.xml in a new game with
 * two default ramp positions, each at a yaw of 245 degrees, and then to spawn two "vehicle
 * ramp(Clone)" objects from it. The ramps are tagged PART, put on layer 19 and made kinematic.
 * When the save is missing or is not XML, the defaults are spawned instead. A ramp that is moved
 * and saved is expected back at its saved pose after a reload.
 */
using System.IO;
using System.Linq;
using MSCLoader;
using UnityEngine;
using VehicleRamps;
using Xunit;

public class VehicleRampsTests
{
	static readonly Vector3[] Defaults = { new Vector3(1562.474f, 4.682f, 721.788f), new Vector3(1562.309f, 4.682f, 722.145f) };
	static string SavePath => Path.Combine(Host.DataFolder, "VehicleRamps.xml");
	/// <summary>
	/// The asserts compare ramps by index, so they rely on the order in which these objects are
	/// found.
	/// </summary>
	static GameObject[] Ramps() => Object.FindObjectsOfType<GameObject>().Where(g => g.name == "vehicle ramp(Clone)").ToArray();

	[Fact]
	public void ANewGameSavesTheDefaultsAndLoadsThem()
	{
		Host.Start<VehicleRamps.VehicleRamps>();

		VehicleRampsSaveData saved = VehicleRampsSaveData.Deserialize<VehicleRampsSaveData>(SavePath);
		Assert.Equal(Defaults, saved.Position);
		Assert.All(saved.Rotation, r => Assert.True(Host.Same(Quaternion.Euler(0f, 245f, 0f), r)));
		// The position is stored as an x element with the same digits as the default.
		Assert.Contains("<x>1562.474</x>", File.ReadAllText(SavePath));
		// Only clones remain in the scene, with no object left under the bare prefab name.
		Assert.Null(Host.Find("vehicle ramp"));
		Assert.Equal(Defaults, Ramps().Select(r => r.transform.position));
		Assert.All(Ramps(), r => Assert.Equal(("PART", 19, true), (r.tag, r.layer, r.GetComponent<Rigidbody>().isKinematic)));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WithoutAReadableSaveTheDefaultsAreSpawned(bool unreadable)
	{
		// When the flag is false there is no save file at all; when it is true, "not xml" stands
		// in its place.
		Host.Start<VehicleRamps.VehicleRamps>(newGame: false, beforeGame: mod => { if (unreadable) File.WriteAllText(SavePath, "not xml"); });
		Host.Frames(1);

		Assert.Null(Host.Find("vehicle ramp"));
		GameObject[] ramps = Ramps();
		Assert.Equal(Defaults, ramps.Select(r => r.transform.position));
		Assert.All(ramps, r => Assert.True(Host.Same(Quaternion.Euler(0f, 245f, 0f), r.transform.rotation)));
		Assert.All(ramps, r => Assert.Equal(("PART", 19, true), (r.tag, r.layer, r.GetComponent<Rigidbody>().isKinematic)));
	}

	[Fact]
	public void AMovedRampComesBackWhereItWasSaved()
	{
		Host.Start<VehicleRamps.VehicleRamps>();
		// Only the second ramp is moved, so after the reload the first must still be at its
		// default.
		Ramps()[1].transform.position = new Vector3(10f, 2f, 3f);
		Ramps()[1].transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		ModHost.Save();

		Host.Reload();

		Assert.Equal(new[] { Defaults[0], new Vector3(10f, 2f, 3f) }, Ramps().Select(r => r.transform.position));
		Assert.True(Host.Same(Quaternion.Euler(0f, 90f, 0f), Ramps()[1].transform.rotation));
	}
}
