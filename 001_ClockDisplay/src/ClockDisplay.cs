/*
 * Turns the game's global hour and minute rotation floats into an "H:MM" label drawn near the
 * screen's top-right corner.
 */
using static HutongGames.PlayMaker.FsmVariables;
using MSCLoader;
using UnityEngine;

namespace ClockDisplay
{
	public class ClockDisplay : Mod
	{
		public override string ID => "ClockDisplay";
		public override string Name => "ClockDisplay";
		public override string Author => "ExampleAuthor";
		public override string Version => "1.1";
		public override bool UseAssetsFolder
		{
			get { return false; }
		}
		public int HourHand;
		public string Hour;
		public override void Update()
		{
			// Thirty degrees per hour plus two: a rotation of 330 gives 30/30 + 2 = 3.
			HourHand = Mathf.FloorToInt((360f - GlobalVariables.FindFsmFloat("TimeRotationHour").Value) / 30f +2f);
			// Every result above 12 shows as 1.
			if (HourHand > 12)
			{
				Hour = "1";
			}
			else
			{
				Hour = HourHand.ToString();
			}
		}
		public override void OnGUI()
		{
			GUIStyle timeStyle = new GUIStyle();
			timeStyle.fontSize = 24;
			timeStyle.normal.textColor = Color.white;
			// Six degrees per minute: a rotation of 330 gives 5, padded to "05".
			GUI.Label(new Rect(Screen.width - 80,24,128,32),Hour + ":" + Mathf.FloorToInt((360f - GlobalVariables.FindFsmFloat("TimeRotationMinute").Value) / 6f).ToString("D2"),timeStyle);
		}
	}
}
