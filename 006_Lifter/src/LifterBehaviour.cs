/*
 * Runs the purchasable lift prefab. Start positions the clone, collects its child objects by path
 * and restores state through Load. Each frame, Update then runs one of two views. Before purchase
 * it shows a poster whose price the player pays by clicking. After purchase it runs the platform,
 * lights and bin lid, each driven by raycasts from the mouse. A short latch follows the house
 * power global, switching the lights off when power drops and back on after it returns. Save
 * writes a single entry only after purchase, and Load reads the first entry back.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using MSCLoader;
using UnityEngine;

namespace Lifter
{
	public class LifterBehaviour : MonoBehaviour
	{
		private void Start()
		{
			// The name is set first because every Find below looks children up under the path
			// "Lifter(Clone)/...".
			name = "Lifter(Clone)";
			transform.position = new Vector3(-23.98394f, 0.48f, 1.8788023f);
			transform.eulerAngles = new Vector3(0f, 0f, 0f);
            m_guiInteractString = PlayMakerGlobals.Instance.Variables.FindFsmString("GUIinteraction");
			liftergeneral = GameObject.Find("Lifter(Clone)/liftergeneral").gameObject;
			liftermuestra = GameObject.Find("Lifter(Clone)/liftermuestra").gameObject;
			poster = GameObject.Find("Lifter(Clone)/posterlifter").gameObject;
			cartel = poster.transform.FindChild("cartellifter").gameObject;
			boton1 = liftergeneral.transform.FindChild("Boton01").gameObject;
			pulsaluz = liftergeneral.transform.FindChild("PulsaLuz").gameObject;
			ejeluz = liftergeneral.transform.FindChild("ejeluz").transform;
			posia = liftergeneral.transform.FindChild("posiarriba").transform;
			posib = liftergeneral.transform.FindChild("posiabajo").transform;
			luz1 = liftergeneral.transform.FindChild("Luz1").GetComponent<Light>();
			luz2 = liftergeneral.transform.FindChild("Luz2").GetComponent<Light>();
			luz3 = liftergeneral.transform.FindChild("Luz3").GetComponent<Light>();
			lampara1 = liftergeneral.transform.FindChild("Lampara1").GetComponent<Renderer>();
			lampara2 = liftergeneral.transform.FindChild("Lampara2").GetComponent<Renderer>();
			lampara3 = liftergeneral.transform.FindChild("Lampara3").GetComponent<Renderer>();
			pos1 = liftergeneral.transform.FindChild("Pos1").transform;
			posa = liftergeneral.transform.FindChild("Posarriba").transform;
			posb = liftergeneral.transform.FindChild("Posabajo").transform;
			plataforma = liftergeneral.transform.FindChild("Plataforma").gameObject;
			lluvia = liftergeneral.transform.FindChild("lluvia").gameObject;
			lluvia.layer = LayerMask.NameToLayer("NoRain");
			plata = liftergeneral.transform.FindChild("Arriba").transform;
			platb = liftergeneral.transform.FindChild("Abajo").transform;
            m_guiUseBool = PlayMakerGlobals.Instance.Variables.FindFsmBool("GUIuse");
			audi = boton1.GetComponent<AudioSource>();
			basura = liftergeneral.transform.FindChild("Basura").gameObject;
			// The bin gets BasuraBehaviour, so a rigidbody kept in its trigger for half a second
			// is teleported.
			basura.AddComponent<BasuraBehaviour>();
			tapa = basura.transform.FindChild("basuraobj/pivote/tapa").gameObject;
			pivote = basura.transform.FindChild("basuraobj/pivote").gameObject;
			tapa.name = "tapa(Clone)";
			pivote.name = "pivote(Clone)";
			tapaa = basura.transform.FindChild("basuraobj/tapaabierta").transform;
			tapab = basura.transform.FindChild("basuraobj/tapacerrada").transform;
			basura.name = "Trash(Clone)";
			basura.layer = LayerMask.NameToLayer("Parts");
			basura.tag = "PART";
			// Load must run after all references are set, since it writes to the bin and platform
			// transforms and reads platb.
			Load();
            // This holds the same "GUIinteraction" global as m_guiInteractString, so prompts and
            // the price share one display string.
            m_subtitlesText = PlayMakerGlobals.Instance.Variables.FindFsmString("GUIinteraction");
		}

		public void Save()
		{
			// Nothing is written before purchase, so an unbought lift leaves any existing save
			// file as it is.
			if (vendido)
			{
				var saveData = new SaveData();
				var entry = new SaveDataList();
				entry.posX = basura.transform.position.x;
				entry.posY = basura.transform.position.y;
				entry.posZ = basura.transform.position.z;
				entry.rotX = basura.transform.eulerAngles.x;
				entry.rotY = basura.transform.eulerAngles.y;
				entry.rotZ = basura.transform.eulerAngles.z;
				// Only the platform's height is stored; X and Z keep the prefab's values on load.
				entry.lifterposY = plataforma.transform.position.y;
				// luzabierta stores whether the lights are lit, and luz stores the pending-relight
				// flag electricidad2.
				entry.luzabierta = luzon;
				entry.luz = electricidad2;
				entry.obtenido = vendido;
				entry.tapabierta = tapaabierta;
				saveData.save.Add(entry);
				SaveLoad.SerializeSaveFile(Lifter.Instance, saveData, "Lifter-general.save");
			}
		}

		private void Load()
		{
			var obj = SaveLoad.DeserializeSaveFile<SaveData>(Lifter.Instance, "Lifter-general.save");
			// Only the first list entry is read; with no save, everything starts off and unbought,
			// with the platform snapped to its lower stop.
			if (obj != null)
			{
				basura.transform.position = new Vector3(obj.save[0].posX, obj.save[0].posY, obj.save[0].posZ);
				basura.transform.eulerAngles = new Vector3(obj.save[0].rotX, obj.save[0].rotY, obj.save[0].rotZ);
				plataforma.transform.position = new Vector3(plataforma.transform.position.x, obj.save[0].lifterposY, plataforma.transform.position.z);
				luzon = obj.save[0].luzabierta;
				electricidad2 = obj.save[0].luz;
				vendido = obj.save[0].obtenido;
				tapaabierta = obj.save[0].tapabierta;
			}
			else
			{
				luzon = false;
				electricidad2 = false;
				tapaabierta = false;
				vendido = false;
				plataforma.transform.position = platb.position;
			}
		}

		private void Update()
		{
			// Once house power is on, electricidad waits 0.2 s before turning true; lights that
			// were lit when power dropped come back on at that moment.
			if (FsmVariables.GlobalVariables.FindFsmBool("HouseElectricity").Value && !activatimer)
			{
				timer += Time.deltaTime;
				if (timer > 0.2f)
				{
					if (electricidad2)
					{
						luzon = true;
						electricidad2 = false;
					}
					electricidad = true;
					timer = 0f;
					activatimer = true;
				}
			}
			// A power loss records lit lights in electricidad2, switches them off and clears the
			// latch, so the next power-on waits the 0.2 s again.
			if (!FsmVariables.GlobalVariables.FindFsmBool("HouseElectricity").Value)
			{
				if (luzon)
				{
					electricidad2 = true;
					luzon = false;
				}
				timer = 0f;
				electricidad = false;
				activatimer = false;
			}
			if (vendido)
			{
				poster.SetActive(false);
				basura.SetActive(true);
				liftergeneral.SetActive(true);
				liftermuestra.SetActive(false);
				// Motion lasts only while a mouse button is held, though the direction can be
				// picked only while aiming at the button.
				if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1))
				{
					sube = false;
					baja = false;
				}
				// MoveTowards lands on its target exactly, so this becomes true at either end and
				// the motor sound stops there.
				if (plataforma.transform.position == plata.position || plataforma.transform.position == platb.position)
				{
					audi.Stop();
				}
				if (!tapaabierta)
				{
					pivote.transform.rotation = tapab.rotation;
				}
				if (tapaabierta)
				{
					pivote.transform.rotation = tapaa.rotation;
				}
				// With no direction held, Neutral returns the lever and silences the motor every
				// frame.
				if (!sube && !baja)
				{
					Neutral();
				}
				if (sube && plataforma.transform.position != plata.position)
				{
					Subir();
				}
				if (baja && plataforma.transform.position != platb.position)
				{
					Bajar();
				}
				if (luzon)
				{
					// A lit lamp adds 0.00002 to HouseElectricityKWH once per frame, so the total
					// follows the frame count.
					FsmVariables.GlobalVariables.FindFsmFloat("HouseElectricityKWH").Value += 0.00002f;
					luz1.enabled = true;
					luz2.enabled = true;
					luz3.enabled = true;
					lampara1.material.color = Color.yellow;
					lampara2.material.color = Color.yellow;
					lampara3.material.color = Color.yellow;
				}
				if (!luzon)
				{
					luz1.enabled = false;
					luz2.enabled = false;
					luz3.enabled = false;
					lampara1.material.color = Color.black;
					lampara2.material.color = Color.black;
					lampara3.material.color = Color.black;
				}
				// Every collider within 1.5 units along the mouse ray is checked, so each matching
				// target in the line reacts in the same frame.
				foreach (RaycastHit raycastHit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 1.5f))
				{
					if (raycastHit.collider.gameObject == tapa)
					{
                        m_guiUseBool.Value = true;
						if (tapaabierta)
						{
                            m_subtitlesText.Value = "CLOSE TRASH";
						}
						if (!tapaabierta)
						{
                            m_subtitlesText.Value = "OPEN TRASH";
						}
						// Each press of the "Use" button flips the lid and plays the pivot's
						// sound; the lid rotation follows on the next frame.
						if (cInput.GetButtonDown("Use"))
						{
							tapaabierta = !tapaabierta;
							pivote.GetComponent<AudioSource>().Play();
						}
					}
					if (raycastHit.collider.gameObject == boton1)
					{
						if (electricidad)
						{
							m_guiUseBool.Value = true;
							// The prompt depends on the platform's position: one direction at each
							// stop, both in between.
							if (plataforma.transform.position == platb.position)
							{
                                m_subtitlesText.Value = "PRESS MOUSE LEFT BUTTON TO UP LIFT";
							}
							if (plataforma.transform.position == plata.position)
							{
                                m_subtitlesText.Value = "PRESS MOUSE RIGHT BUTTON TO DOWN LIFT";
							}
							if (plataforma.transform.position != platb.position && plataforma.transform.position != plata.position)
							{
								m_subtitlesText.Value = "PRESS MOUSE LEFT BUTTON TO UP LIFT , PRESS MOUSE RIGHT BUTTON TO DOWN LIFT";
							}
							// Each direction cancels the other, and neither can be set at the stop
							// it would move toward.
							if (Input.GetMouseButton(0) && plataforma.transform.position != plata.position)
							{
								sube = true;
								baja = false;
							}
							if (Input.GetMouseButton(1) && plataforma.transform.position != platb.position)
							{
								baja = true;
								sube = false;
							}
						}
						else
						{
                            m_subtitlesText.Value = "NEED ELECTRICITY";
						}
					}
					if (raycastHit.collider.gameObject == pulsaluz)
					{
						if (electricidad)
						{
							m_guiUseBool.Value = true;
							if (luzon)
							{
                                m_subtitlesText.Value = "TURN OFF";
							}
							if (!luzon)
							{
                                m_subtitlesText.Value = "TURN ON";
							}
							// GetMouseButtonDown fires once per click, so holding the button does
							// not toggle the lights repeatedly.
							if (Input.GetMouseButtonDown(0))
							{
								luzon = !luzon;
								pulsaluz.GetComponent<AudioSource>().Play();
								if (luzon)
								{
									ejeluz.rotation = posia.rotation;
								}
								if (!luzon)
								{
									ejeluz.rotation = posib.rotation;
								}
							}
						}
						else
						{
                            m_subtitlesText.Value = "NEED ELECTRICITY";
						}
					}
				}
			}
			// Before purchase, only the poster and the display model are active, and the working
			// lift and bin are hidden.
			if (!vendido)
			{
				poster.SetActive(true);
				basura.SetActive(false);
				liftergeneral.SetActive(false);
				liftermuestra.SetActive(true);
				foreach (RaycastHit raycastHit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 1.5f))
				{
					if (raycastHit.collider.gameObject == cartel)
					{
                        m_guiUseBool.Value = true;
                        // "F" gives two decimals, e.g. 12000 becomes "12000.00 MK", with the
                        // separator taken from the current culture.
                        m_guiInteractString.Value = precio.ToString("F") + " MK";
						// The purchase needs PlayerMoney of at least precio; the price is deducted
						// once and vendido switches Update to the bought view from the next frame.
						if (Input.GetMouseButtonDown(0) && FsmVariables.GlobalVariables.FindFsmFloat("PlayerMoney").Value >= precio)
						{
							FsmVariables.GlobalVariables.FindFsmFloat("PlayerMoney").Value -= precio;
							vendido = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each frame the lever is tilted up, 0.0002 kWh is charged and the platform steps
		/// moveSpeed * deltaTime toward the upper stop; at 0.1 per second, a 1-unit travel takes
		/// about 10 s.
		/// </summary>
		private void Subir()
		{
			boton1.transform.localRotation = posa.localRotation;
			FsmVariables.GlobalVariables.FindFsmFloat("HouseElectricityKWH").Value += 0.0002f;
			plataforma.transform.position = Vector3.MoveTowards(plataforma.transform.position, plata.transform.position, moveSpeed * Time.deltaTime);
			// The sound starts only when it is silent, so the clip is not restarted on every frame
			// of motion.
			if (!audi.isPlaying)
			{
				audi.Play();
			}
		}

		/// <summary>
		/// Mirrors Subir, moving toward the lower stop with the lever tilted down and the same
		/// per-frame charge.
		/// </summary>
		private void Bajar()
		{
			boton1.transform.localRotation = posb.localRotation;
			FsmVariables.GlobalVariables.FindFsmFloat("HouseElectricityKWH").Value += 0.0002f;
			plataforma.transform.position = Vector3.MoveTowards(plataforma.transform.position, platb.transform.position, moveSpeed * Time.deltaTime);
			if (!audi.isPlaying)
			{
				audi.Play();
			}
		}

		private void Neutral()
		{
			boton1.transform.localRotation = pos1.localRotation;
			audi.Stop();
		}

		/// <summary>
		/// The platform's speed in world units per second, scaled by deltaTime in Subir and Bajar.
		/// </summary>
		private float moveSpeed = 0.1f;

		private GameObject boton1;

		private GameObject pulsaluz;

		private GameObject basura;

		private bool tapaabierta;

		private GameObject tapa;

		private GameObject pivote;

		private Transform tapaa;

		private Transform tapab;

		private Renderer lampara1;

		private Renderer lampara2;

		private Renderer lampara3;

		private Transform posia;

		private Transform posib;

		private Transform ejeluz;

		private Light luz1;

		private Light luz2;

		private Light luz3;

		private Transform pos1;

		private Transform posa;

		private Transform posb;

		private GameObject plataforma;

		private GameObject lluvia;

        private FsmBool m_guiUseBool;

		private Transform plata;

		private Transform platb;

		private AudioSource audi;

		/// <summary>
		/// sube and baja are set from the lift button and cleared whenever both mouse buttons are
		/// released.
		/// </summary>
		private bool sube;

		private bool baja;

		/// <summary>
		/// The price checked against PlayerMoney and deducted from it on purchase.
		/// </summary>
		private float precio = 12000f;

		private bool luzon;

        private FsmString m_subtitlesText;

		private GameObject liftergeneral;

		private GameObject liftermuestra;

		private GameObject cartel;

		private GameObject poster;

		/// <summary>
		/// Selects which half of Update runs and whether Save writes anything.
		/// </summary>
		private bool vendido;

        private FsmString m_guiInteractString;

		/// <summary>
		/// Turns true 0.2 s after house power returns; the lift button and light switch work only
		/// while it is set.
		/// </summary>
		private bool electricidad;

		/// <summary>
		/// Set when power drops while the lights are lit, and used to light them again once power
		/// returns.
		/// </summary>
		private bool electricidad2;

		private float timer;

		/// <summary>
		/// Keeps the 0.2 s timer from running again until power has gone off.
		/// </summary>
		private bool activatimer;

		/// <summary>
		/// Save always adds exactly one entry, and Load reads only index 0.
		/// </summary>
		public class SaveData
		{
			public List<SaveDataList> save = new List<SaveDataList>();
		}

		public class SaveDataList
		{
			public float posX;

			public float posY;

			public float posZ;

			public float rotX;

			public float rotY;

			public float rotZ;

			/// <summary>
			/// The platform's world Y coordinate; the other axes come from the prefab.
			/// </summary>
			public float lifterposY;

			public bool luzabierta;

			public bool tapabierta;

			public bool obtenido;

			public bool luz;
		}
	}
}
