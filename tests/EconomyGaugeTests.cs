/*
 * Tests the economy gauge mod in two ways. The fitted gauge on the car's steering column must have
 * its needle's local yaw follow the engine FSM's FuelUsage float. The loose gauge clone must mount
 * on the dashboard when left-clicked while inside the n2o panel trigger, and come off again on a
 * right-click while aimed at. LooseGauge starts the mod and runs a frame before both loose-gauge
 * tests look anything up.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class EconomyGaugeTests
{
	const string Car = "SATSUMA(557kg, 248)";

	[Fact]
	public void TheNeedleFollowsFuelUsage()
	{
		Host.Start<EconomyGauge.EconomyGauge>();
		Transform fitted = Host.Find(Car + "/Dashboard/Steering/steering_column2/Eco Gauge(itemx)").transform;
		Host.Near(new Vector3(0.08f, -0.33f, 0.05f), fitted.localPosition);
		Assert.True(Host.Same(Quaternion.Euler(145f, 170f, -90f), fitted.localRotation));
		Host.Near(Vector3.zero, Host.Find("CARPARTS/PartsCar/steering column(Clone)/Eco GaugeFake(itemx)").transform.localPosition);
		FsmFloat usage = Host.Find(Car + "/CarSimulation/Engine/Fuel").GetComponent<PlayMakerFSM>().FsmVariables.FindFsmFloat("FuelUsage");
		Transform needle = fitted.Find("needle_minute/needle_minute_0");

		// Each pair is a FuelUsage value and the needle's expected local yaw in degrees, checked
		// after one frame.
		foreach (var (fuel, angle) in new[] { (0.01f, 322.75f), (0.05f, 262f), (0f, 0f) })
		{
			usage.Value = fuel;
			Host.Frames(1);
			Assert.Equal(angle, needle.localEulerAngles.y, 0.01);
			// Each Euler angle lies in [0, 360), so a sum within 0.01 of zero needs both x and z
			// near zero.
			Assert.Equal(0f, needle.localEulerAngles.x + needle.localEulerAngles.z, 0.01);
		}
	}

	static (GameObject gauge, Collider panel) LooseGauge()
	{
		Host.Start<EconomyGauge.EconomyGauge>();
		Host.Frames(1);
		return (Host.Find("EcoGauge(Clone)"), Host.Find("trigger_n2o_button_panel").GetComponent<Collider>());
	}

	[Fact]
	public void TheLooseGaugeMountsInThePanelTriggerAndUnmountsOnARightClick()
	{
		var (gauge, panel) = LooseGauge();
		Assert.True(gauge.GetComponent<MeshCollider>().convex);
		// The trigger message stands in for physics contact, and the left click comes while the
		// gauge is inside.
		gauge.SendMessage("OnTriggerEnter", panel);
		Input.Click(0);
		Host.Frames(1);

		Assert.Same(Host.Find("dashboard(Clone)").transform, gauge.transform.parent);
		Host.Near(new Vector3(0.44f, -0.019f, 0.01f), gauge.transform.localPosition);
		Assert.True(Host.Same(Quaternion.Euler(0f, 0f, 20f), gauge.transform.localRotation));
		Assert.Equal("Untagged", gauge.tag);
		Assert.True(gauge.GetComponent<Rigidbody>().isKinematic && gauge.GetComponent<Collider>().isTrigger);

		Vector3 mounted = gauge.transform.position;
		Host.Aim(gauge);
		Input.Click(1);
		Host.Frames(1);

		Assert.Null(gauge.transform.parent);
		// Unmounting keeps the gauge where it was in the world and makes it a loose PART again.
		Host.Near(mounted, gauge.transform.position);
		Assert.Equal("PART", gauge.tag);
		Assert.False(gauge.GetComponent<Rigidbody>().isKinematic || gauge.GetComponent<Collider>().isTrigger);
	}

	[Fact]
	public void AClickAfterLeavingThePanelTriggerDoesNothing()
	{
		var (gauge, panel) = LooseGauge();
		gauge.SendMessage("OnTriggerEnter", panel);
		gauge.SendMessage("OnTriggerExit", panel);
		Input.Click(0);
		Host.Frames(1);

		Assert.Null(gauge.transform.parent);
		Assert.Equal("PART", gauge.tag);
	}
}
