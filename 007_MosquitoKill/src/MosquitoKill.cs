/*
 * Mutes the player's mosquito and six fly sounds by setting each AudioSource volume to zero once
 * its object exists in the GAME level, using flags so each is muted once, and clearing the flags
 * outside GAME so muting repeats on the next load.
 */
using UnityEngine; using MSCLoader;

namespace MosquitoKill
{
	public class MosquitoKill : Mod {
		public override string ID {get{return "MosquitoKill";}} //My mod ID (for save folders and things like that)
		public override string Name {get{return "MosquitoKill";}} //My mod Name
		public override string Author {get{return "Kestrel";}} //My name
		public override string Version { get { return "1.0"; }} //Version
        AudioSource audio;
		/// <summary>
		/// One flag per fly: index i maps to object FlyN with N = i + 1, so flies[0] is Fly1.
		/// </summary>
		private bool[] flies = new bool[6];
		bool Mosquito;
		public override void Update()
			{
				
				if(Application.loadedLevelName == "GAME")
				{
					try{
						// The lookup repeats every frame until the object appears, and the flag
						// stops it after muting.
						if(!Mosquito && GameObject.Find("PLAYER/Flies/Mosquito/Audio") != null)
						{
							ModConsole.Print("Volume Mosquito");
							audio = GameObject.Find("PLAYER/Flies/Mosquito/Audio").GetComponent<AudioSource>();
							audio.volume = 0;
							Mosquito = true;
						}
						
						int f;
						for (int i = 0; i < 6; i++) 
						{
							f = i + 1;
							if(!flies[i] && GameObject.Find("PLAYER/Flies/Fly" + f + "/Audio") != null)
							{
								ModConsole.Print("Volume Fly" + f);
								audio = GameObject.Find("PLAYER/Flies/Fly" + f + "/Audio").GetComponent<AudioSource>();
								audio.volume = 0;
								flies[i] = true;
							}
						}
					}catch(System.Exception ex){ModConsole.Error("MosquitoKill: " + ex.ToString());}
				}
				else
				{
					// The reset runs only when a flag is still set, not on every frame outside
					// GAME.
					if(Mosquito == true || System.Array.IndexOf(flies, true) >= 0)
					{
						Mosquito = false;
						for (int i = 0; i < 6; i++) 
						{
							flies[i] = false;
						}
					}
				}
		
		}

	}
}
