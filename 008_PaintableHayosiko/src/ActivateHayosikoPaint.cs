/*
 * Ties the paint parts to this component: enabling it activates every listed PaintSystem's
 * GameObject, and disabling it deactivates them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PaintableHayosiko
{
    public class ActivateHayosikoPaint : MonoBehaviour
    {
        public List<PaintSystem> paints;

        void OnEnable()
        {
            foreach (PaintSystem paint in paints)
                paint.gameObject.SetActive(true);
        }

        void OnDisable()
        {
            foreach (PaintSystem paint in paints)
                paint.gameObject.SetActive(false);
        }
    }
}
