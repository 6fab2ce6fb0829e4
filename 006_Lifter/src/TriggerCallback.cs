/*
 * Forwards Unity's trigger enter, exit and stay messages to assignable delegates; each handler
 * calls its delegate directly, so all three must be set before any trigger fires.
 */
using System;
using UnityEngine;

namespace Lifter
{
	public class TriggerCallback : MonoBehaviour
	{
		public Action<Collider> onTriggerEnter;
		public Action<Collider> onTriggerExit;
		public Action<Collider> onTriggerStay;

		private void OnTriggerEnter(Collider other)
		{
			onTriggerEnter(other);
		}

		private void OnTriggerExit(Collider other)
		{
			onTriggerExit(other);
		}

		private void OnTriggerStay(Collider other)
		{
			onTriggerStay(other);
		}
	}
}
