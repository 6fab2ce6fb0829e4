/*
 * Tests the hayoturbo mod on the van. After start, three van parts carry the turbo meshes with
 * given local rotations and no mesh clones are left. The whistle sits at the van's origin, the
 * drivetrain's fuel settings are changed and a turbofunction component is added. The drivetrain's
 * rpm then drives the power multiplier and the whistle's sound.
 */
using UnityEngine;
using Xunit;

public class HayoturboTests
{
	const string Van = "HAYOSIKO(1500kg, 250)";

	[Fact]
	public void SwapsTheVanMeshesAndFuelSettings()
	{
		Host.Start<hayoturbo.hayoturbo>();

		(string part, string mesh, Quaternion rotation)[] swaps =
		{
			("/LOD/generalPivot/chassis", "turbochassis.obj", Quaternion.Euler(90f, 0f, 0f)),
			("/body", "turbobody.obj", Quaternion.Euler(0f, 270f, 0f)),
			("/RearDoor/doorear/door", "turbodoor.obj", Quaternion.Euler(90f, 0f, 0f)),
		};
		foreach (var swap in swaps)
		{
			Transform part = Host.Find(Van + swap.part).transform;
			// The mesh name is the file name without .obj, so turbochassis.obj gives turbochassis.
			Assert.Equal(swap.mesh.Replace(".obj", ""), part.GetComponent<MeshFilter>().sharedMesh.name);
			Assert.True(Host.Same(swap.rotation, part.localRotation));
			// Find sees only active objects, so no active clone named after the mesh file may
			// remain.
			Assert.Null(Host.Find(swap.mesh + "(Clone)"));
		}
		Transform whistle = Host.Find(Van + "/turbowhistle1").transform;
		Host.Near(Vector3.zero, whistle.localPosition);
		Drivetrain drivetrain = Host.Find(Van).GetComponent<Drivetrain>();
		Assert.Equal(120f, drivetrain._fuelConsumptionSpeed);
		Assert.Equal(10.4f, drivetrain._fuelConsumptionAtCostantSpeed);
		Assert.NotNull(Host.Find(Van).GetComponent<hayoturbo.turbofunction>());
	}

	[Fact]
	public void TheTurboWorksAbove1350Rpm()
	{
		Host.Start<hayoturbo.hayoturbo>();
		GameObject whistle = Host.Find(Van + "/turbowhistle1");
		Drivetrain drivetrain = Host.Find(Van).GetComponent<Drivetrain>();

		drivetrain.rpm = 3000f;
		Host.Frames(1);
		Assert.Equal(1.408f, drivetrain.powerMultiplier, 3);
		Assert.True(whistle.activeSelf);
		AudioSource audio = whistle.GetComponent<AudioSource>();
		Assert.Equal(0.808f, audio.pitch, 3);
		Assert.Equal(0.159f, audio.volume, 3);

		// 1350 rpm itself counts as too low: the whistle goes off and the multiplier is back to
		// exactly 1.
		drivetrain.rpm = 1350f;
		Host.Frames(1);
		Assert.False(whistle.activeSelf);
		Assert.Equal(1f, drivetrain.powerMultiplier);
	}
}
