// Stand-ins for the game's own classes: the drivetrain, the remappable input, and the game world
// (only the objects, components, FSMs, variables and materials that a mod looks up).
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>The game's vehicle drivetrain: the game sets rpm, and reads the power and fuel settings.</summary>
public class Drivetrain : MonoBehaviour
{
	public float rpm;
	public float powerMultiplier = 1f;
	public float _fuelConsumptionSpeed;
	public float _fuelConsumptionAtCostantSpeed;
}

/// <summary>The game's remappable input.</summary>
public static class cInput
{
	internal static HashSet<string> pressed = new HashSet<string>();

	public static bool GetButtonDown(string description) => pressed.Contains(description);

	/// <summary>The host's input: the button pressed in this frame.</summary>
	public static void Press(string description) => pressed.Add(description);
}

/// <summary>The game world, built when the game loads.</summary>
public static class GameWorld
{
	/// <summary>The game's global FSM variables, there from the start.</summary>
	internal static PlayMakerGlobals Globals()
	{
		PlayMakerGlobals globals = new PlayMakerGlobals();
		FsmVariables v = globals.Variables;
		v.Add<FsmFloat>("TimeRotationHour").Value = 270f;
		v.Add<FsmFloat>("TimeRotationMinute").Value = 330f;
		v.Add<FsmFloat>("PlayerMoney");
		v.Add<FsmFloat>("HouseElectricityKWH");
		v.Add<FsmBool>("HouseElectricity");
		v.Add<FsmBool>("GUIuse");
		v.Add<FsmString>("GUIinteraction");
		return globals;
	}

	/// <summary>The object at the path from a root, made where missing, with the components.</summary>
	static GameObject Make(string path, params Type[] components)
	{
		string[] names = path.Split('/');
		GameObject go = (GameObject.Roots().FirstOrDefault(r => r.name == names[0]) ?? new GameObject(names[0])).Descendant(names.Skip(1));
		foreach (Type type in components)
			AssetBundle.AddComponent(go, type);
		return go;
	}

	/// <summary>An FSM on the object with the states (the first one active), transitions "state>event>target" and variables.</summary>
	static PlayMakerFSM Fsm(GameObject go, string name, string[] states, params string[] transitions)
	{
		PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
		fsm.FsmName = name;
		fsm.FsmStates = Array.ConvertAll(states, s => new FsmState(s));
		foreach (string t in transitions)
		{
			string[] parts = t.Split('>');
			FsmState from = Array.Find(fsm.FsmStates, s => s.Name == parts[0]);
			from.Transitions = new[] { new FsmTransition { FsmEvent = new FsmEvent(parts[1]), ToState = parts[2] } };
		}
		fsm.SetState(states[0]);
		return fsm;
	}

	public static void Build()
	{
		Type filter = typeof(MeshFilter), renderer = typeof(MeshRenderer), audio = typeof(AudioSource);
		Make("YARD");

		GameObject camera = Make("PLAYER/Pivot/AnimPivot/Camera/FPSCamera", typeof(Camera));
		camera.tag = "MainCamera";
		GameObject sprayCan = Make("PLAYER/Pivot/AnimPivot/Camera/FPSCamera/SprayCan");
		PlayMakerFSM paint = Fsm(sprayCan, "Paint", new[] { "Idle", "Regular paint" });
		paint.FsmVariables.Add<FsmInt>("PaintType");
		paint.FsmVariables.Add<FsmColor>("SprayColor");
		paint.FsmVariables.Add<FsmGameObject>("PaintedPart");
		sprayCan.SetActive(false);
		Make("PLAYER/Flies/Mosquito/Audio", audio);
		for (int i = 1; i <= 6; i++)
			Make("PLAYER/Flies/Fly" + i + "/Audio", audio);
		Fsm(Make("PLAYER/Hand"), "PickUp", new[] { "Hold", "Drop" }, "Hold>PROCEED Drop>Drop");

		GameObject paintjob = Make("REPAIRSHOP/Jobs/Paintjob");
		Fsm(paintjob, "Paintjob", new[] { "Wait", "Original", "Metallic", "Art" }).FsmVariables.Add<FsmColor>("ColorSelected");
		Make("REPAIRSHOP/Jobs").SetActive(false);

		Make("CARPARTS/PartsCar/steering column(Clone)");

		const string satsuma = "SATSUMA(557kg, 248)/";
		Make(satsuma + "Dashboard/Steering/steering_column2");
		Fsm(Make(satsuma + "CarSimulation/Engine/Fuel"), "Data", new[] { "Update" }).FsmVariables.Add<FsmFloat>("FuelUsage");
		Fsm(Make(satsuma + "CarSimulation/Car/Starter"), "Starter", new[] { "ACC on", "ACC off" });
		Fsm(Make(satsuma + "Electricity/PowerON"), "Lights", new[] { "Lights ON", "Lights OFF" });
		Make(satsuma + "Electricity/PowerON/RearLights").SetActive(false);
		Make(satsuma + "Wipers/WiperLeftPivot/wipers_tap/wipers_rod", filter, renderer);
		Make(satsuma + "Body/pivot_bumper_front/bumper front(Clone)", filter, renderer);
		Make(satsuma + "Dashboard/pivot_dashboard/dashboard(Clone)/trigger_n2o_button_panel", typeof(Collider)).GetComponent<Collider>().isTrigger = true;

		const string hayosiko = "HAYOSIKO(1500kg, 250)/";
		Make(hayosiko.TrimEnd('/'), typeof(Drivetrain));
		foreach (string part in new[] { "body", "SideDoor/door", "RearDoor/doorear/door", "DriverDoors/doorl/door", "DriverDoors/doorr/door", "LOD/FuelFiller/Pivot/body_fuel_hatch" })
			Make(hayosiko + part, filter, renderer);
		Make(hayosiko + "LOD/generalPivot/chassis", filter);
		foreach (string part in new[] { "seats", "dashboard", "floor", "roof", "bumpers", "interior" })
			Make(hayosiko + "LOD/generalPivot/" + part);
		Make(hayosiko + "LOD/Dashboard/Steering/VanSteeringPivot/steeringwheel");
		foreach (string wheel in new[] { "wheelFL", "wheelFR", "wheelRL", "wheelRR" })
		{
			Make(hayosiko + wheel + "/tire/rim", renderer);
			Make(hayosiko + wheel + "/tire/tyre", renderer);
		}

		new Material("car_lights_on");
		new Material("car_lights_off_alpha");
	}
}
