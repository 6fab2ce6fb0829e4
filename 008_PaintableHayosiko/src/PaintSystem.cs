/*
 * Recolours chosen material slots on a set of renderers and hooks that recolouring into the game's
 * PlayMaker paint logic. On Start, each PaintSystem fixes a SprayAction onto the player's spray
 * can. Once enabled, that helper adds a CustomPaint action to the front of the can's "Regular
 * paint" state, then removes itself. CustomPaint passes the FSM's paint type and colour to Paint
 * on whatever PaintSystem sits on the painted part. When fleetariPainting is set, Start also adds
 * a FleetariPainting action to the front of three repair shop paint job states. Paint records the
 * last type and colour in currentPaintType and currentColor, which are kept for saving.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using HutongGames.PlayMaker;

namespace PaintableHayosiko
{
    public class PaintSystem : MonoBehaviour
    {
        /// <summary>
        /// Indexed by paint type, since Paint uses currentPaintType directly as the index, so it
        /// needs an entry for every type that can arrive.
        /// </summary>
        public List<Material> materialList;
        public List<Renderer> paintRenderers;
        /// <summary>
        /// Maps each renderer in paintRenderers to the material slots Paint replaces, so every
        /// renderer in that list needs a key here.
        /// </summary>
        public Dictionary<Renderer, int[]> rendererIndexes;
        public bool fleetariPainting; //Keep this false for normal paints
        /// <summary>
        /// Checked by FleetariPainting: while false, the repair shop states leave this part alone.
        /// </summary>
        public bool fleetariPaintActive;
        public int currentPaintType;
        public Color currentColor;

        //The two following variables make this mod compatible with the Plus Package mod.
        public bool dualMat;
        /// <summary>
        /// Appended by Paint as a second material slot when dualMat is set.
        /// </summary>
        public Material detailMat;

        void Start()
        {
            // Each PaintSystem adds its own SprayAction, but SprayAction skips the insert when a
            // CustomPaint is already present, so the state ends up with one.
            SetupSprayCanAction();
            if (fleetariPainting)
                SetupFleetari();

            // The part is hidden once setup is done, and is shown again only when something such
            // as ActivateHayosikoPaint re-enables it.
            gameObject.SetActive(false);
        }

        public void Paint(int paintType, Color newColor)
        {
            currentPaintType = paintType;
            currentColor = newColor;
            foreach (Renderer renderer in paintRenderers)
            {
                // Works on a copy of the renderer's materials and assigns the whole array back at
                // the end, because editing the array returned by renderer.materials does not reach
                // the renderer.
                List<Material> matList = renderer.materials.ToList();
                foreach (int index in rendererIndexes[renderer])
                {
                    // Every listed slot gets the same material instance, and its color is set on
                    // that instance, so all slots holding it share the colour; for example type 3
                    // picks the fourth entry of materialList.
                    matList[index] = materialList[currentPaintType];
                    matList[index].color = newColor;
                }
                //Compatible with the Plus Package mod
                if (dualMat && matList.Count == 1)
                    matList.Add(detailMat);
                // Assigning the array back applies the change. After the first dual-material call
                // the count is 2, so the detail material is added only once.
                renderer.materials = matList.ToArray();
            }
        }

        class SprayAction : MonoBehaviour
        {
            void OnEnable()
            {
                // Runs when the spray can becomes active; the FSM "Paint" and its state "Regular
                // paint" are looked up by name.
                PlayMakerFSM SprayCan = PlayMakerFSM.FindFsmOnGameObject(this.gameObject, "Paint");
                FsmState pntrState = SprayCan.FsmStates.FirstOrDefault(state => state.Name == "Regular paint");
                List<FsmStateAction> pntrActions = pntrState.Actions.ToList();
                // The type check keeps repeated SprayAction instances from stacking several
                // CustomPaint actions.
                if (!pntrActions.Any(action => action.GetType() == typeof(CustomPaint)))
                {
                    // Inserted at index 0 so it runs before the state's own actions. It keeps the
                    // FSM variables themselves and reads their values at each entry.
                    pntrActions.Insert(0, new CustomPaint
                    {
                        paintType = SprayCan.FsmVariables.FindFsmInt("PaintType"),
                        sprayColor = SprayCan.FsmVariables.FindFsmColor("SprayColor"),
                        paintedPart = SprayCan.FsmVariables.FindFsmGameObject("PaintedPart")
                    });
                    // The state only uses the edited list once a new array is assigned to Actions.
                    pntrState.Actions = pntrActions.ToArray();
                }
                // Removes only this helper component, whether it inserted the action or found one
                // already there.
                Destroy(this);
            }
        }

        class CustomPaint : FsmStateAction
        {
            public FsmInt paintType;
            public FsmColor sprayColor;
            public FsmGameObject paintedPart;

            public override void OnEnter()
            {
                // Does nothing when no part is set or the part has no PaintSystem. Finish is then
                // called either way, so the FSM carries on with the original actions.
                if (paintedPart.Value != null)
                {
                    PaintSystem paint = paintedPart.Value.GetComponent<PaintSystem>();
                    if (paint != null)
                    {
                        paint.Paint(paintType.Value, sprayColor.Value);
                    }
                }
                Finish();
            }
        }

        void SetupSprayCanAction()
        {
            GameObject player = GameObject.Find("PLAYER");
            GameObject sprayCan = player.transform.Find("Pivot/AnimPivot/Camera/FPSCamera/SprayCan").gameObject;
            sprayCan.AddComponent<SprayAction>();
        }

        void SetupFleetari()
        {
            PlayMakerFSM FleetariPaintjob = GameObject.Find("REPAIRSHOP").transform.Find("Jobs/Paintjob").gameObject.GetComponent<PlayMakerFSM>();
            // Keeps the parent's own active flag so the temporary activation below can be undone.
            bool selfActive = FleetariPaintjob.gameObject.transform.parent.gameObject.activeSelf;
            FleetariPaintjob.gameObject.transform.parent.gameObject.SetActive(true);

            // State name to paint type passed to Paint; types 1, 2 and 4 select entries of
            // materialList.
            Dictionary<string, int> actionTypePairs = new Dictionary<string, int> { { "Original", 1 }, { "Metallic", 2 }, { "Art", 4 } };
            foreach (string stateName in actionTypePairs.Keys)
            {
                FsmState state = FleetariPaintjob.FsmStates.FirstOrDefault(fsmState => fsmState.Name == stateName);
                List<FsmStateAction> wallPaperActions = state.Actions.ToList();
                // Each action has a fixed type but reads the FSM's ColorSelected variable on
                // entry, so it uses the colour chosen at that moment.
                wallPaperActions.Insert(0, new FleetariPainting
                {
                    paintSystem = this,
                    paintType = actionTypePairs[stateName],
                    color = FleetariPaintjob.FsmVariables.FindFsmColor("ColorSelected")
                });
                state.Actions = wallPaperActions.ToArray();
            }

            // Puts the repair shop jobs object back to the active state it had before the edit.
            FleetariPaintjob.gameObject.transform.parent.gameObject.SetActive(selfActive);
        }

        class FleetariPainting : FsmStateAction
        {
            public PaintSystem paintSystem;
            public int paintType;
            public FsmColor color;

            public override void OnEnter()
            {
                if (paintSystem.fleetariPaintActive)
                {
                    // Types 1 and 2 take the chosen colour, while type 4 is given white instead of
                    // the selection.
                    paintSystem.Paint(paintType, paintType != 4 ? color.Value : Color.white); //Art colors are baked in.
                }
                Finish();
            }
        }
    }
}
