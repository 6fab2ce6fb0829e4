// The start: does the host's part of the game's mod loader for the twelve mods, as a player starting a new game.
// Usage: dotnet run --project example [-- <mod ID>]
using System;
using System.IO;
using System.Linq;
using MSCLoader;
using UnityEngine;

string output = AppContext.BaseDirectory;
ModHost.Setup(Path.Combine(output, "Mods"), Directory.CreateDirectory(Path.Combine(output, "Data")).FullName);
Mod[] mods =
{
	new ClockDisplay.ClockDisplay(), new Drug.Drug(), new EconomyGauge.EconomyGauge(), new Shed.Shed(),
	new hayoturbo.hayoturbo(), new Lifter.Lifter(), new MosquitoKill.MosquitoKill(), new PaintableHayosiko.PaintableHayosiko(),
	new ParkingLights.ParkingLights(), new Side_Vent.Side_Vent(), new Toyoban.Toyoban(), new VehicleRamps.VehicleRamps(),
};
if (args.Length > 0)
	mods = mods.Where(m => m.ID == args[0]).ToArray();
if (mods.Length == 0)
{
	Console.Error.WriteLine($"No mod with the ID {args[0]}");
	return 1;
}

ModHost.LoadMods(mods);
ModHost.MainMenu();
ModHost.Frame(1f / 60f);
ModHost.LoadGame(newGame: true);
for (int i = 0; i < 60; i++)
	ModHost.Frame(1f / 60f);
ModHost.Save();

foreach (var label in GUI.labels)
	Console.WriteLine($"GUI label: {label.text}");
Console.WriteLine("Scene: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).Select(r => r.name)));
return 0;
