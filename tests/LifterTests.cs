/*
 * Exercises the lifter mod through Host: one fresh lifter per game visit, an error when the bundle
 * is gone, buying at the poster, the held button moving the platform and charging house
 * electricity, lights tied to the switch and house power, the bin, the save round trip and the
 * trigger forwarder. Part resolves paths under the static lifter field, which Spawned sets and the
 * reload tests set again. The static state holds because Host.cs turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using MSCLoader;
using UnityEngine;
using Xunit;

public class LifterTests
{
	static FsmFloat Global(string name) => FsmVariables.GlobalVariables.FindFsmFloat(name);
	static FsmBool Power => FsmVariables.GlobalVariables.FindFsmBool("HouseElectricity");
	static string Hint => FsmVariables.GlobalVariables.FindFsmString("GUIinteraction").Value;
	/// <summary>
	/// Host.Fresh deletes the whole temp root on each start, so a file here can only come from the
	/// current test.
	/// </summary>
	static string SavePath => Path.Combine(Host.ModsFolder, "Config", "Lifter", "Lifter-general.save");

	/// <summary>
	/// After a reload the lifter found is a new object, so tests look it up again.
	/// </summary>
	static Transform lifter;
	static Transform Part(string path) => lifter.Find(path);

	/// <summary>The lifter spawned in a new game, two frames in.</summary>
	static Lifter.Lifter Spawned()
	{
		Lifter.Lifter mod = Host.Start<Lifter.Lifter>();
		Host.Frames(2);
		lifter = Host.Find("Lifter(Clone)").transform;
		return mod;
	}

	static void Click(string path, int button = 0)
	{
		Host.Aim(Part(path).gameObject);
		Input.Click(button);
		Host.Frames(1);
	}

	/// <summary>Bought with enough money, and the house's power on for over 0.2 s.</summary>
	static Lifter.Lifter Bought()
	{
		Lifter.Lifter mod = Spawned();
		// 12000 is exactly the price: the buying test goes from 12500 to 500, and 11999 buys
		// nothing.
		Global("PlayerMoney").Value = 12000f;
		Click("posterlifter/cartellifter");
		Power.Value = true;
		// 15 frames at 1/60 s give 0.25 s of power, past the 0.2 s named above.
		Host.Frames(15);
		return mod;
	}

	[Fact]
	public void SpawnsOneFreshLifterEachGameVisit()
	{
		Spawned();
		Host.Near(new Vector3(-23.98394f, 0.48f, 1.8788023f), lifter.position);
		OneLifter();
		Lifter.LifterBehaviour first = lifter.GetComponent<Lifter.LifterBehaviour>();

		Host.Reload();
		Host.Frames(3);

		OneLifter();
		// Reloading gives a new LifterBehaviour rather than keeping the first visit's one.
		Assert.NotSame(first, Host.Find("Lifter(Clone)").GetComponent<Lifter.LifterBehaviour>());
		Assert.Empty(Host.Errors());
	}

	static void OneLifter() => Assert.Single(Object.FindObjectsOfType<Lifter.LifterBehaviour>());

	[Fact]
	public void WithoutTheBundleThereIsAnErrorAndNoLifter()
	{
		// The hook runs after the menu frame and before LoadGame, so the bundle is gone by the
		// time the game loads.
		Host.Start<Lifter.Lifter>(beforeGame: mod => File.Delete(Path.Combine(Host.ModsFolder, "Assets", "Lifter", "lifter.unity3d")));
		Host.Frames(2);

		Assert.Contains(ModConsole.lines, l => l.StartsWith("Error: Couldn't find asset bundle from path ") && l.EndsWith("lifter.unity3d"));
		Assert.Null(Host.Find("Lifter(Clone)"));
	}

	[Fact]
	public void BuyingTakesTheMoneyAndShowsTheLifter()
	{
		Spawned();
		Assert.False(Part("liftergeneral").gameObject.activeSelf || Part("liftergeneral/Trash(Clone)").gameObject.activeSelf);
		Global("PlayerMoney").Value = 12500f;
		Host.Aim(Part("posterlifter/cartellifter").gameObject);
		Host.Frames(1);
		Assert.True(FsmVariables.GlobalVariables.FindFsmBool("GUIuse").Value);
		Assert.Equal("12000.00 MK", Hint);

		Click("posterlifter/cartellifter");
		Host.Frames(1);

		Assert.Equal(500f, Global("PlayerMoney").Value);
		Assert.False(Part("posterlifter").gameObject.activeSelf);
		Assert.True(Part("liftergeneral").gameObject.activeSelf && Part("liftergeneral/Trash(Clone)").gameObject.activeSelf);
	}

	[Fact]
	public void TooLittleMoneyBuysNothingAndUnsoldNothingIsSaved()
	{
		Spawned();
		Global("PlayerMoney").Value = 11999f;

		Click("posterlifter/cartellifter");

		Assert.Equal(11999f, Global("PlayerMoney").Value);
		Assert.True(Part("posterlifter").gameObject.activeSelf);
		ModHost.Save();
		Assert.False(File.Exists(SavePath));
	}

	[Fact]
	public void TheButtonMovesThePlatformWhileHeld()
	{
		Bought();
		Transform platform = Part("liftergeneral/Plataforma"), button = Part("liftergeneral/Boton01");
		Host.Aim(button.gameObject);
		Host.Frames(1);
		Assert.Equal("PRESS MOUSE LEFT BUTTON TO UP LIFT", Hint);
		float y = platform.position.y, kwh = Global("HouseElectricityKWH").Value;

		Input.Hold(0, true);
		Host.Frames(11);
		// Eleven held frames raise the platform by ten steps of 0.1/60 (about 0.0167) and add ten
		// lots of 0.0002 kWh, so one of the eleven frames moves nothing.
		Assert.Equal(y + 10 * 0.1f / 60f, platform.position.y, 0.0001);
		Assert.Equal(kwh + 10 * 0.0002f, Global("HouseElectricityKWH").Value, 0.00001);
		Assert.True(Host.Same(Part("liftergeneral/Posarriba").localRotation, button.localRotation));

		Input.Hold(0, false);
		Input.Hold(1, true);
		Host.Frames(6);
		// After six frames on the right button the platform is six steps above its start, four
		// below where lifting left it.
		Assert.Equal(y + 6 * 0.1f / 60f, platform.position.y, 0.0001);

		Input.Hold(1, false);
		Host.Frames(2);
		Assert.Equal(y + 6 * 0.1f / 60f, platform.position.y, 0.0001);
		Assert.True(Host.Same(Part("liftergeneral/Pos1").localRotation, button.localRotation));
	}

	[Fact]
	public void WithoutElectricityTheButtonDoesNothing()
	{
		Bought();
		Power.Value = false;
		Transform platform = Part("liftergeneral/Plataforma");
		float y = platform.position.y;
		Host.Aim(Part("liftergeneral/Boton01").gameObject);

		Input.Hold(0, true);
		Host.Frames(5);

		Assert.Equal("NEED ELECTRICITY", Hint);
		Assert.Equal(y, platform.position.y);
	}

	/// <summary>
	/// The stub's Color has no Equals override, so each lamp colour must match yellow field for
	/// field.
	/// </summary>
	static bool LightsOn() => new[] { 1, 2, 3 }.All(i => Part("liftergeneral/Luz" + i).GetComponent<Light>().enabled
		&& Part("liftergeneral/Lampara" + i).GetComponent<Renderer>().sharedMaterials[0].color.Equals(Color.yellow));

	[Fact]
	public void TheSwitchTogglesTheLightsWhichFollowThePower()
	{
		Bought();
		Click("liftergeneral/PulsaLuz");
		float kwh = Global("HouseElectricityKWH").Value;
		Host.Frames(10);
		Assert.True(LightsOn());
		// Lights add 0.00002 kWh a frame, a tenth of the lift's rate.
		Assert.Equal(kwh + 10 * 0.00002f, Global("HouseElectricityKWH").Value, 0.000001);

		Power.Value = false;
		Host.Frames(1);
		Assert.False(Part("liftergeneral/Luz1").GetComponent<Light>().enabled);
		Assert.Equal(Color.black, Part("liftergeneral/Lampara1").GetComponent<Renderer>().sharedMaterials[0].color);
		Power.Value = true;
		// Fourteen frames, about 0.233 s, bring the lights back once power returns.
		Host.Frames(14);
		Assert.True(LightsOn());

		Click("liftergeneral/PulsaLuz");
		Host.Frames(1);
		Assert.False(Part("liftergeneral/Luz2").GetComponent<Light>().enabled);
	}

	[Fact]
	public void TheLidOpensWithUseAndTheBinDisposesOfWhatStaysInIt()
	{
		Bought();
		Transform pivot = Part("liftergeneral/Trash(Clone)/basuraobj/pivote(Clone)");
		Host.Aim(pivot.Find("tapa(Clone)").gameObject);
		Host.Frames(1);
		Assert.Equal("OPEN TRASH", Hint);
		cInput.Press("Use");
		Host.Frames(2);
		Assert.Equal("CLOSE TRASH", Hint);
		Assert.True(Host.Same(Part("liftergeneral/Trash(Clone)/basuraobj/tapaabierta").rotation, pivot.rotation));
		cInput.Press("Use");
		Host.Frames(2);
		Assert.True(Host.Same(Part("liftergeneral/Trash(Clone)/basuraobj/tapacerrada").rotation, pivot.rotation));

		GameObject junk = new GameObject("junk");
		junk.AddComponent<Rigidbody>();
		// A trigger-stay message with the junk's collider stands in for physics contact with the
		// bin.
		Part("liftergeneral/Trash(Clone)").gameObject.SendMessage("OnTriggerStay", junk.AddComponent<Collider>());
		Host.Frames(29);
		Host.Near(Vector3.zero, junk.transform.position);
		Host.Frames(2);
		// The junk is still at the origin after 29 frames and at a fixed spot two frames later,
		// with the player's hand FSM then in its Drop state.
		Host.Near(new Vector3(-778.57513f, 11.773289f, -647.5773f), junk.transform.position);
		Assert.Equal("Drop", Host.Find("PLAYER/Hand").GetComponent<PlayMakerFSM>().ActiveStateName);
	}

	[Fact]
	public void ASaveAfterThePurchaseComesBackOnTheNextLoad()
	{
		Bought();
		Click("liftergeneral/PulsaLuz");
		// The platform is raised half a unit, the bin moved to (1, 2, 3) and the lid opened, so
		// the load must restore each of these.
		Part("liftergeneral/Plataforma").position += new Vector3(0f, 0.5f, 0f);
		Part("liftergeneral/Trash(Clone)").position = new Vector3(1f, 2f, 3f);
		Host.Aim(Part("liftergeneral/Trash(Clone)/basuraobj/pivote(Clone)/tapa(Clone)").gameObject);
		cInput.Press("Use");
		Host.Frames(1);
		float y = Part("liftergeneral/Plataforma").position.y;
		ModHost.Save();
		Assert.True(File.Exists(SavePath));

		Host.Reload();
		Host.Frames(3);
		lifter = Host.Find("Lifter(Clone)").transform;
		Assert.False(Part("posterlifter").gameObject.activeSelf);
		Assert.True(LightsOn());
		Assert.Equal(y, Part("liftergeneral/Plataforma").position.y, 0.0001);
		Host.Near(new Vector3(1f, 2f, 3f), Part("liftergeneral/Trash(Clone)").position);
		Assert.True(Host.Same(Part("liftergeneral/Trash(Clone)/basuraobj/tapaabierta").rotation, Part("liftergeneral/Trash(Clone)/basuraobj/pivote(Clone)").rotation));

		// The borrar setting deletes the save at once; the next load shows the poster again and
		// the platform at the Abajo marker.
		ModHost.Setting(ModHost.mods[0], "borrar").DoAction();
		Assert.False(File.Exists(SavePath));
		Host.Reload();
		Host.Frames(3);
		lifter = Host.Find("Lifter(Clone)").transform;
		Assert.True(Part("posterlifter").gameObject.activeSelf);
		Host.Near(Part("liftergeneral/Abajo").position, Part("liftergeneral/Plataforma").position);
	}

	[Fact]
	public void TriggerCallbackForwardsTriggerMessages()
	{
		// Only the folders and world are reset; no mod is loaded, so the component is tested on
		// its own.
		Host.Fresh();
		GameObject go = new GameObject("zone");
		Lifter.TriggerCallback callback = go.AddComponent<Lifter.TriggerCallback>();
		Collider other = new GameObject("other").AddComponent<Collider>();
		string got = "";
		callback.onTriggerEnter = c => got += "enter " + c.name;
		callback.onTriggerStay = c => got += ", stay";
		callback.onTriggerExit = c => got += ", exit";

		go.SendMessage("OnTriggerEnter", other);
		go.SendMessage("OnTriggerStay", other);
		go.SendMessage("OnTriggerExit", other);

		// Each callback appends, so the string also proves the messages came in order with the
		// collider passed through.
		Assert.Equal("enter other, stay, exit", got);
	}
}
