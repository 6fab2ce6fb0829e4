/*
 * Checks the clock mod's on-screen time: Label writes the hour and minute rotations into PlayMaker
 * globals, runs one frame and reads back the label drawn 80 units left of the screen's right edge.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class ClockDisplayTests
{
	static string Label(float hour, float minute)
	{
		FsmVariables.GlobalVariables.FindFsmFloat("TimeRotationHour").Value = hour;
		FsmVariables.GlobalVariables.FindFsmFloat("TimeRotationMinute").Value = minute;
		Host.Frames(1);
		// The clock's label is picked out by its x position alone.
		return GUI.labels.Find(l => l.rect.x == Screen.width - 80).text;
	}

	[Fact]
	public void DrawsTheGameTimeTopRight()
	{
		Host.Start<ClockDisplay.ClockDisplay>();

		Assert.Equal("4:30", Label(300f, 180f));
		var label = Assert.Single(GUI.labels);
		Assert.Equal((24f, 128f, 32f), (label.rect.y, label.rect.width, label.rect.height));
		Assert.Equal(24, label.style.fontSize);
		Assert.Equal(Color.white, label.style.normal.textColor);
		Assert.Equal("5:05", Label(270f, 330f));
	}

	[Fact]
	public void AnHourRotationNearZeroShowsOne()
	{
		Host.Start<ClockDisplay.ClockDisplay>();

		Assert.Equal("1:00", Label(0f, 360f));
	}
}
