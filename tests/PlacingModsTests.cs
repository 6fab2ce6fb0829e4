/*
 * Tests for the Drug, Shed, Side_Vent and Toyoban mods, which place or restyle objects in the
 * game. Drug is expected to build a textured mesh with a matching collider at the origin, and to
 * print an error when its texture is missing. Shed and the side vent are expected at fixed poses.
 * Toyoban is expected to retexture the van, swap its interior, wheels and steering wheel, add a
 * front lip, and skip any step whose setting checkbox is unticked.
 */
using System.Linq;
using MSCLoader;
using UnityEngine;
using Xunit;

public class PlacingModsTests
{
	const string Van = "HAYOSIKO(1500kg, 250)/";

	[Fact]
	public void DrugPlacesTheObjMeshWithItsTextureAtTheOrigin()
	{
		Host.Start<Drug.Drug>();

		GameObject road = Host.Find("Drug");
		Mesh mesh = road.GetComponent<MeshFilter>().sharedMesh;
		// Five vertices and nine triangle indices make three triangles.
		Assert.Equal(5, mesh.vertices.Length);
		Assert.Equal(9, mesh.triangles.Length);
		// The collider uses the same mesh object as the renderer.
		Assert.Same(mesh, road.GetComponent<MeshCollider>().sharedMesh);
		Host.Near(Vector3.zero, road.transform.position);
		Host.Near(Vector3.one, road.transform.localScale);
		Material material = road.GetComponent<MeshRenderer>().sharedMaterials.Single();
		Assert.EndsWith("(Instance)", material.name);
		Assert.Equal("Drug", material.mainTexture.name);
	}

	[Fact]
	public void AMissingAssetIsReported()
	{
		// The mods are loaded by hand instead of through Start, so the texture file can be deleted
		// before Drug loads.
		Host.Fresh();
		System.IO.File.Delete(System.IO.Path.Combine(Host.ModsFolder, "Assets", "Drug", "Drug.DDS"));
		ModHost.LoadMods(new Drug.Drug());
		ModHost.LoadGame(true);

		Assert.Contains(ModConsole.lines, l => l.StartsWith("Error: Drug: file not found:") && l.EndsWith("Drug.DDS"));
	}

	[Fact]
	public void ShedStaysPlacedAfterTheBundleIsUnloaded()
	{
		Host.Start<Shed.Shed>();
		Host.Frames(1);

		Transform shed = Host.Find("shed.prefab(Clone)").transform;
		// After one frame the shed is expected at this fixed position and rotation.
		Host.Near(new Vector3(-42f, 1.2f, 43.2f), shed.position);
		Assert.True(Host.Same(Quaternion.Euler(270f, 205f, 0f), shed.rotation));
	}

	[Fact]
	public void SideVentIsACopyOfTheWiperRodOnTheBody()
	{
		Host.Start<Side_Vent.Side_Vent>();

		GameObject vent = Host.Find("side vent(mod)");
		Assert.Same(Host.Find("SATSUMA(557kg, 248)/Body").transform, vent.transform.parent);
		// The vent is placed one point two units above the body's origin, turned 90 degrees about
		// x.
		Host.Near(new Vector3(0f, 1.2f, 0f), vent.transform.localPosition);
		Host.Near(Vector3.one, vent.transform.localScale);
		Assert.True(Host.Same(Quaternion.Euler(90f, 0f, 0f), vent.transform.localRotation));
		Assert.Equal(3, vent.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
		Assert.Equal("texture", vent.GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture.name);

		GameObject rod = Host.Find("SATSUMA(557kg, 248)/Wipers/WiperLeftPivot/wipers_tap/wipers_rod");
		Assert.Equal("wipers_rod", rod.GetComponent<MeshFilter>().sharedMesh.name);
		// The wiper rod keeps its own mesh and untextured material, so the vent must have copied
		// its mesh and material rather than changed them.
		Assert.Null(rod.GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture);
	}

	/// <summary>
	/// Returns the main texture of the part's first material.
	/// </summary>
	static Texture Paint(string part) => Host.Find(Van + part).GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture;

	[Fact]
	public void ToyobanRestylesTheVan()
	{
		Host.Start<Toyoban.Toyoban>();

		Texture paintjob = Paint("body");
		Assert.Equal("paintjob", paintjob.name);
		// Every body panel shares one texture object with the body.
		foreach (string part in new[] { "DriverDoors/doorl/door", "DriverDoors/doorr/door", "SideDoor/door", "RearDoor/doorear/door", "LOD/FuelFiller/Pivot/body_fuel_hatch" })
			Assert.Same(paintjob, Paint(part));

		Transform generalPivot = Host.Find(Van + "LOD/generalPivot").transform;
		Transform interior = generalPivot.Find("interior_racing.prefab(Clone)");
		Host.Near(Vector3.zero, interior.localPosition);
		// The interior prefab replaces child 6 of generalPivot, which is hidden.
		Assert.False(generalPivot.GetChild(6).gameObject.activeSelf);

		// The front wheels move to z 1.145 and the rear ones to -1.16, mirrored at x ±0.715.
		Host.Near(new Vector3(-0.715f, 0.12f, 1.145f), Host.Find(Van + "wheelFL").transform.localPosition);
		Host.Near(new Vector3(0.715f, 0.12f, 1.145f), Host.Find(Van + "wheelFR").transform.localPosition);
		Host.Near(new Vector3(-0.715f, 0.12f, -1.16f), Host.Find(Van + "wheelRL").transform.localPosition);
		Host.Near(new Vector3(0.715f, 0.12f, -1.16f), Host.Find(Van + "wheelRR").transform.localPosition);
		foreach (string wheel in new[] { "wheelFL", "wheelFR", "wheelRL", "wheelRR" })
		{
			Transform tire = Host.Find(Van + wheel + "/tire").transform;
			// The first two children of each tire are hidden in favour of the new wheel.
			Assert.False(tire.GetChild(0).gameObject.activeSelf || tire.GetChild(1).gameObject.activeSelf);
			bool left = wheel.EndsWith("L");
			Transform newWheel = tire.Find(left ? "wheel_left.prefab(Clone)" : "wheel_right.prefab(Clone)");
			// Left wheels are turned 270 degrees about y and right wheels 90, so each side faces
			// outward.
			Assert.True(Host.Same(Quaternion.Euler(90f, left ? 270f : 90f, 0f), newWheel.localRotation));
		}

		Transform pivot = Host.Find(Van + "LOD/Dashboard/Steering/VanSteeringPivot").transform;
		Transform steering = pivot.Find("steering.prefab(Clone)");
		Host.Near(new Vector3(0f, 0f, -0.1838998f), steering.localPosition);
		Assert.True(Host.Same(Quaternion.Euler(0f, 0f, 180f), steering.localRotation));
		// The original steering wheel, child 0 of the pivot, is hidden.
		Assert.False(pivot.GetChild(0).gameObject.activeSelf);

		Transform lip = Host.Find("HAYOSIKO(1500kg, 250)").transform.Find("front lip.prefab(Clone)");
		Host.Near(new Vector3(0f, -0.5f, 0f), lip.localPosition);
		Assert.True(Host.Same(Quaternion.Euler(270f, 270f, 0f), lip.localRotation));
		// The lip's first child uses the same paintjob texture as the body.
		Assert.Same(paintjob, lip.GetChild(0).GetComponent<MeshRenderer>().sharedMaterials[0].mainTexture);
	}

	[Fact]
	public void AnUntickedToyobanCheckboxSkipsItsStep()
	{
		// The setting is cleared before the game starts, so only the steering wheel step is
		// skipped.
		Host.Start<Toyoban.Toyoban>(beforeGame: mod => ModHost.Setting(mod, "sport_wheel").Value = false);

		Transform pivot = Host.Find(Van + "LOD/Dashboard/Steering/VanSteeringPivot").transform;
		Assert.True(pivot.GetChild(0).gameObject.activeSelf);
		Assert.Null(pivot.Find("steering.prefab(Clone)"));
		Assert.Null(Host.Find("steering.prefab(Clone)"));
		// The paintjob is still applied even though the steering step was skipped.
		Assert.Equal("paintjob", Paint("body").name);
	}
}
