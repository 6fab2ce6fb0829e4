/*
 * Moves a rigidbody object to a fixed world position once it has stayed inside this object's
 * trigger for more than half a second. It then sends "PROCEED Drop" to every PlayMaker FSM under
 * PLAYER that defines that event. Only one object is tracked at a time: the first rigidbody seen
 * claims the slot, and leaving the trigger or being teleported clears it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Lifter
{
	public class BasuraBehaviour : MonoBehaviour
	{
		private void Start()
		{
		}

		private void OnTriggerStay(Collider other)
		{
			// A second rigidbody inside the trigger is ignored while another one is still tracked.
			if (other.GetComponent<Rigidbody>() && !patirar)
			{
				enstay = true;
				patirar = other.gameObject;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			// Only the tracked object can release the slot and reset the half-second timer.
			if (other.GetComponent<Rigidbody>() && other.gameObject == patirar)
			{
				enstay = false;
				patirar = null;
				tiempo = 0f;
			}
		}

		private void Update()
		{
			if (enstay && patirar)
			{
				tiempo += Time.deltaTime;
				if (tiempo > 0.5f)
				{
					TrashTeleporter();
					tiempo = 0f;
				}
			}
		}

		private void TrashTeleporter()
		{
			patirar.transform.position = new Vector3(-778.57513f, 11.773289f, -647.5773f);
			foreach (PlayMakerFSM playMakerFSM in GameObject.Find("PLAYER").GetComponentsInChildren<PlayMakerFSM>())
            {
				foreach (FsmEvent fsmEvent in playMakerFSM.FsmEvents)
                {
                    if (fsmEvent.Name == "PROCEED Drop")
                    {
                        playMakerFSM.SendEvent(fsmEvent.Name);
                    }
                }
            }
			enstay = false;
			patirar = null;
		}

		private float tiempo;

		private bool enstay = false;

		private GameObject patirar;
	}
}
