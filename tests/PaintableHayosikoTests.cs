/*
 * Tests for the PaintableHayosiko mod, which gives each of ten van parts a PaintSystem copy; the
 * spray can's ActivateHayosikoPaint lists these copies. The tests drive the spray can's "Paint"
 * PlayMaker FSM by setting its variables and entering its "Regular paint" state. They check that
 * the copies are hidden after the first frame and shown while the can is active. They also check
 * that spraying a copy changes the original part's materials, that saved paint returns on the next
 * load while a new game resets it, and that the repair shop paintjob states set the paint type and
 * colour of parts marked for it.
 */
using System.Linq;
using HutongGames.PlayMaker;
using MSCLoader;
using PaintableHayosiko;
using UnityEngine;
using Xunit;

public class PaintableHayosikoTests
{
	const string Van = "HAYOSIKO(1500kg, 250)/";
	/// <summary>
	/// Each pair is the copy's name and the van path of the part it is parented to, in the order
	/// expected in paints; the four rims share one name, so only their parent tells them apart.
	/// </summary>
	static readonly (string copy, string part)[] Parts =
	{
		("Van Body(Clone)", "body"), ("Side Door(Clone)", "SideDoor/door"), ("Rear Door(Clone)", "RearDoor/doorear/door"),
		("Left Door(Clone)", "DriverDoors/doorl/door"), ("Right Door(Clone)", "DriverDoors/doorr/door"),
		("Fuel Tank Hatch(Clone)", "LOD/FuelFiller/Pivot/body_fuel_hatch"),
		("Rim(Clone)", "wheelFL/tire/rim"), ("Rim(Clone)", "wheelFR/tire/rim"), ("Rim(Clone)", "wheelRL/tire/rim"), ("Rim(Clone)", "wheelRR/tire/rim"),
	};

	static GameObject SprayCan => Host.Find("PLAYER").transform.Find("Pivot/AnimPivot/Camera/FPSCamera/SprayCan").gameObject;
	static PlayMakerFSM Paint => PlayMakerFSM.FindFsmOnGameObject(SprayCan, "Paint");
	static Transform Part(string path) => Host.Find(Van + path).transform;
	static Material[] Materials(string part) => Part(part).GetComponent<Renderer>().sharedMaterials;

	static void Spray(GameObject target, int type, Color color)
	{
		// The target, type and colour are set before the state is entered, so the state's actions
		// see the new values.
		Paint.FsmVariables.FindFsmGameObject("PaintedPart").Value = target;
		Paint.FsmVariables.FindFsmInt("PaintType").Value = type;
		Paint.FsmVariables.FindFsmColor("SprayColor").Value = color;
		Paint.SetState("Regular paint");
	}

	/// <summary>The player takes the spray can a frame into the game; the paintable copies.</summary>
	static PaintSystem[] Spraying()
	{
		// One frame runs first, so the copies are already hidden when enabling the can is expected
		// to show them.
		Host.Start<PaintableHayosiko.PaintableHayosiko>();
		Host.Frames(1);
		SprayCan.SetActive(true);
		return SprayCan.GetComponent<ActivateHayosikoPaint>().paints.ToArray();
	}

	[Fact]
	public void MakesAPaintableCopyOfEachPartHiddenAfterTheFirstFrame()
	{
		Host.Start<PaintableHayosiko.PaintableHayosiko>();

		PaintSystem[] paints = SprayCan.GetComponent<ActivateHayosikoPaint>().paints.ToArray();
		Assert.Equal(10, paints.Length);
		for (int i = 0; i < 10; i++)
		{
			Transform copy = paints[i].transform;
			Assert.Equal(Parts[i].copy, copy.name);
			// The copy sits at its part's origin on layer 19, and its PaintSystem draws onto the
			// original part's Renderer rather than one of its own.
			Assert.Same(Part(Parts[i].part), copy.parent);
			Host.Near(Vector3.zero, copy.localPosition);
			Assert.Equal(19, copy.gameObject.layer);
			Assert.Same(paints[i].GetComponent<PaintSystem>().paintRenderers[0], Part(Parts[i].part).GetComponent<Renderer>());
		}
		// The body and the side door hold separate material instances, so painting one does not
		// recolour the other.
		Assert.NotSame(paints[0].materialList[0], paints[1].materialList[0]);
		Host.Frames(1);
		Assert.All(paints, p => Assert.False(p.gameObject.activeSelf));
	}

	[Fact]
	public void TheSprayCanShowsTheCopiesAndPaintsTheSprayedPart()
	{
		PaintSystem[] paints = Spraying();
		Assert.All(paints, p => Assert.True(p.gameObject.activeSelf));
		// The CustomPaint action is expected exactly once and as the first action of the state.
		Assert.Single(Paint.FsmStates.First(s => s.Name == "Regular paint").Actions, a => a.GetType().Name == "CustomPaint");
		Assert.Equal("CustomPaint", Paint.FsmStates.First(s => s.Name == "Regular paint").Actions[0].GetType().Name);

		// paints[1] is the side door: type 3 puts materialList[3], coloured red, into slot 0 and
		// leaves the BodyDetail material in slot 1.
		Spray(paints[1].gameObject, 3, Color.red);
		Material[] door = Materials("SideDoor/door");
		Assert.Same(paints[1].materialList[3], door[0]);
		Assert.Equal(Color.red, door[0].color);
		Assert.Equal("BodyDetail.mat", door[1].name);
		Spray(paints[5].gameObject, 3, Color.red);
		// The fuel hatch keeps its single material slot after painting.
		Assert.Single(Materials("LOD/FuelFiller/Pivot/body_fuel_hatch"));

		SprayCan.SetActive(false);
		Assert.All(paints, p => Assert.False(p.gameObject.activeSelf));
	}

	[Fact]
	public void SprayingNothingOrAnUnpaintableObjectChangesNothing()
	{
		Spraying();
		Material body = Materials("body")[0];

		// Neither a null target nor the original door, as opposed to its paintable copy, changes
		// any material.
		Spray(null, 3, Color.red);
		Spray(Part("SideDoor/door").gameObject, 3, Color.red);

		Assert.Same(body, Materials("body").Single());
		Assert.Equal("door", Materials("SideDoor/door").Single().name);
	}

	[Fact]
	public void SavedPaintComesBackOnTheNextLoadAndANewGameResetsIt()
	{
		// Index 7 is the front right rim; type 2 gives it the RimRegularPaint material, which the
		// reload is expected to restore.
		Spray(Spraying()[7].gameObject, 2, Color.yellow);
		ModHost.Save();

		Host.Reload();
		Assert.Equal("RimRegularPaint.mat(Clone)", Materials("wheelFR/tire/rim")[0].name);
		Assert.Equal(Color.yellow, Materials("wheelFR/tire/rim")[0].color);
		// Only the sprayed rim is restored, so the front left rim keeps its "rim" material.
		Assert.Equal("rim", Materials("wheelFL/tire/rim")[0].name);

		Host.Frames(1);
		SprayCan.SetActive(true);
		Spray(SprayCan.GetComponent<ActivateHayosikoPaint>().paints[7].gameObject, 2, Color.white);
		ModHost.Save();
		Host.Reload();
		Assert.Equal(Color.white, Materials("wheelFR/tire/rim")[0].color);

		// Returning to the menu and starting a new game is expected to drop the saved rim paint.
		ModHost.MainMenu();
		ModHost.LoadGame(true);
		Assert.Equal("rim", Materials("wheelFR/tire/rim")[0].name);
	}

	[Fact]
	public void ThePaintShopPaintsPartsMarkedForIt()
	{
		Host.Start<PaintableHayosiko.PaintableHayosiko>();
		PaintSystem body = Host.Find("Van Body(Clone)").GetComponent<PaintSystem>();
		// Only parts marked with fleetariPainting are expected to respond to the paint shop.
		body.fleetariPainting = true;
		Host.Frames(1);
		GameObject jobs = Host.Find("REPAIRSHOP").transform.Find("Jobs").gameObject;
		Assert.False(jobs.activeSelf);
		PlayMakerFSM paintjob = jobs.transform.Find("Paintjob").GetComponent<PlayMakerFSM>();
		paintjob.FsmVariables.FindFsmColor("ColorSelected").Value = Color.red;

		// While fleetariPaintActive is false, the Original state leaves the paint type at 0.
		paintjob.SetState("Original");
		Assert.Equal(0, body.currentPaintType);
		body.fleetariPaintActive = true;
		// Once active, Original gives type 1, Metallic 2 and Art 4; the colour follows
		// ColorSelected (red) except for Art, which gives white.
		foreach (var (state, type) in new[] { ("Original", 1), ("Metallic", 2), ("Art", 4) })
		{
			Assert.Equal("FleetariPainting", paintjob.FsmStates.First(s => s.Name == state).Actions[0].GetType().Name);
			paintjob.SetState(state);
			Assert.Equal(type, body.currentPaintType);
			Assert.Equal(type == 4 ? Color.white : Color.red, body.currentColor);
		}
	}
}
