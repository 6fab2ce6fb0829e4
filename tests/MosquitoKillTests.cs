/*
 * Tests check that the MosquitoKill mod sets to zero the audio volume of the mosquito and of six
 * flies under PLAYER/Flies, and that it prints "Volume <name>" once for each insect it mutes. An
 * insect that starts inactive and is enabled later is also expected to be muted. After a reload,
 * each insect is expected to be muted and printed again. An exception thrown while muting is
 * expected to be printed on each frame.
 */
using System.Linq;
using MSCLoader;
using UnityEngine;
using Xunit;

public class MosquitoKillTests
{
	static readonly string[] Insects = { "Mosquito", "Fly1", "Fly2", "Fly3", "Fly4", "Fly5", "Fly6" };

	static float Volume(string insect) => Host.Find("PLAYER/Flies/" + insect + "/Audio").GetComponent<AudioSource>().volume;

	/// <summary>
	/// Counts only exact matches, so each insect's print must be the bare "Volume " plus its name.
	/// </summary>
	static int Printed(string insect) => ModConsole.lines.Count(l => l == "Volume " + insect);

	[Fact]
	public void MutesEachInsectOnceAndOneThatAppearsLater()
	{
		Host.Start<MosquitoKill.MosquitoKill>();
		GameObject fly3 = Host.Find("PLAYER/Flies/Fly3");
		// Fly3 is disabled before any frame runs, so the first five frames must neither mute it
		// nor print it.
		fly3.SetActive(false);

		Host.Frames(5);
		Assert.Equal(0, Printed("Fly3"));
		fly3.SetActive(true);
		Host.Frames(5);

		foreach (string insect in Insects)
		{
			Assert.Equal(0f, Volume(insect));
			// Exactly one print per insect after ten frames, so an insect already muted is not
			// printed again on later frames.
			Assert.Equal(1, Printed(insect));
		}
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void LeavingTheGameClearsTheFlagsSoTheNextGameMutesAgain()
	{
		Host.Start<MosquitoKill.MosquitoKill>();
		Host.Frames(1);

		Host.Reload();
		Host.Frames(1);

		Assert.All(Insects, insect => Assert.Equal(0f, Volume(insect)));
		// Two prints each, one from the first game and one after the reload, which shows the muted
		// state was cleared between the games.
		Assert.All(Insects, insect => Assert.Equal(2, Printed(insect)));
	}

	[Fact]
	public void AnExceptionIsPrintedAndRetriedNextFrame()
	{
		Host.Start<MosquitoKill.MosquitoKill>();
		// With the Mosquito AudioSource removed, the test expects a NullReferenceException when
		// its volume is set.
		Object.Destroy(Host.Find("PLAYER/Flies/Mosquito/Audio").GetComponent<AudioSource>());

		Host.Frames(2);

		// Two matching lines over two frames show that the error is printed on each frame and the
		// mod keeps trying.
		Assert.Equal(2, ModConsole.lines.Count(l => l.StartsWith("Error: MosquitoKill: System.NullReferenceException")));
	}
}
