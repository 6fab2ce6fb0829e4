/*
 * Loads all twelve mods together, goes through the main menu into a new game, runs sixty frames
 * and saves. The test expects no errors, the Lifter load message, and a single GUI label reading
 * "5:05".
 */
using System.Linq;
using MSCLoader;
using Xunit;

public class StartTests
{
	[Fact]
	public void AllTwelveModsRunANewGameWithoutErrors()
	{
		Host.Fresh();
		Mod[] mods =
		{
			new ClockDisplay.ClockDisplay(), new Drug.Drug(), new EconomyGauge.EconomyGauge(), new Shed.Shed(),
			new hayoturbo.hayoturbo(), new Lifter.Lifter(), new MosquitoKill.MosquitoKill(), new PaintableHayosiko.PaintableHayosiko(),
			new ParkingLights.ParkingLights(), new Side_Vent.Side_Vent(), new Toyoban.Toyoban(), new VehicleRamps.VehicleRamps(),
		};
		ModHost.LoadMods(mods);
		ModHost.MainMenu();
		Host.Frames(1);
		ModHost.LoadGame(true);
		Host.Frames(60);
		ModHost.Save();

		Assert.Empty(Host.Errors());
		Assert.Contains("Lifter loaded successfully. / Autor = Tellador / Version = 8.3", ModConsole.lines);
		// Exactly one label is drawn during the run.
		Assert.Equal("5:05", UnityEngine.GUI.labels.Single().text);
	}
}
