/*
 * Tests for the ParkingLights mod, which swaps the Satsuma's front bumper for a mesh from an asset
 * bundle and adds a parking-lights child to it. The lamps are expected to take the active state of
 * RearLights when the PowerON FSM enters "Lights OFF". They are expected to stay off once the
 * bumper is detached or accessory power goes off. Without the bundle, an error is printed and the
 * bumper is left as it was.
 */
using System.IO;
using MSCLoader;
using UnityEngine;
using Xunit;

public class ParkingLightsTests
{
	const string Car = "SATSUMA(557kg, 248)/";
	static GameObject RearLights => Host.Find(Car + "Electricity/PowerON").transform.Find("RearLights").gameObject;
	static PlayMakerFSM Fsm(string path) => Host.Find(Car + path).GetComponent<PlayMakerFSM>();
	static GameObject Lamps => Host.Find(Car + "Body/pivot_bumper_front/bumper front(Clone)").transform.Find("parking lights(Clone)").gameObject;

	/// <summary>
	/// RearLights is set before the state is entered, so the lamps can copy its value at that
	/// moment.
	/// </summary>
	static void LightsOff(bool rearLights)
	{
		RearLights.SetActive(rearLights);
		Fsm("Electricity/PowerON").SetState("Lights OFF");
	}

	[Fact]
	public void TheLampsInTheNewBumperFollowTheRearLights()
	{
		Host.Start<ParkingLights.ParkingLights>();

		GameObject bumper = Host.Find("bumper front(Clone)");
		Assert.Equal("bumper_front.prefab", bumper.GetComponent<MeshFilter>().sharedMesh.name);
		Material[] materials = bumper.GetComponent<MeshRenderer>().sharedMaterials;
		Assert.Equal(new[] { "bumper front(Clone) (Instance)", "car_lights_off_alpha" }, new[] { materials[0].name, materials[1].name });
		// The lamps sit 0.001 above the bumper's origin and use the lit material, while the
		// bumper's second slot uses the unlit one.
		Host.Near(new Vector3(0f, 0.001f, 0f), Lamps.transform.localPosition);
		Assert.Equal("car_lights_on", Lamps.GetComponent<MeshRenderer>().sharedMaterials[0].name);
		// The test starts with the rear lights off while PowerON is active.
		Assert.False(RearLights.activeSelf);
		Assert.True(Host.Find(Car + "Electricity/PowerON").activeSelf);

		LightsOff(true);
		Assert.True(Lamps.activeSelf);
		LightsOff(false);
		Assert.False(Lamps.activeSelf);
	}

	[Fact]
	public void TheLampsStayOffWithTheBumperTakenOff()
	{
		Host.Start<ParkingLights.ParkingLights>();
		GameObject lamps = Lamps;
		// Unparenting the bumper detaches it from the car, so turning the lights on must not reach
		// the lamps.
		lamps.transform.parent.SetParent(null);

		LightsOff(true);

		Assert.False(lamps.activeSelf);
	}

	[Fact]
	public void AccessoryPowerOffHidesTheLamps()
	{
		Host.Start<ParkingLights.ParkingLights>();
		LightsOff(true);

		// Entering ACC off after the lamps were lit is expected to hide them.
		Fsm("CarSimulation/Car/Starter").SetState("ACC off");

		Assert.False(Lamps.activeSelf);
	}

	[Fact]
	public void WithoutTheBundleNothingChanges()
	{
		// The bundle file is deleted before the game starts, so the mod's load of it fails.
		Host.Start<ParkingLights.ParkingLights>(beforeGame: mod => File.Delete(Path.Combine(Host.ModsFolder, "Assets", "ParkingLights", "bumper_front.unity3d")));

		Assert.Contains("Error: ParkingLights: Asset bundle was not loaded correctly", ModConsole.lines);
		Assert.Equal("bumper front(Clone)", Host.Find("bumper front(Clone)").GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Null(Host.Find("parking lights(Clone)"));
	}
}
