using UnityEngine;
using MSCLoader;
using HutongGames.PlayMaker;

namespace EconomyGauge
{
    /// <summary>
    /// Puts one gauge on the fitted steering column and a spare on the loose column part.
    /// </summary>
    public class EconomyGauge : Mod
    {
        public GameObject EcoGauge;

        public GameObject EcoGaugeFake;

        public GameObject WheelAttached;
        public GameObject WheelDeAttached;
        public GameObject GaugeNeedle;

        public FsmFloat FuelConsumption;

        /// <summary>
        /// Unused. The needle uses its own fixed range.
        /// </summary>
        public float xMin = -1f;
        public float xMax = 1f;

        public override string ID => "EconomyGauge"; //Your mod ID (unique)
        public override string Name => "EconomyGauge"; //Your mod name
        public override string Author => "Your Username"; //Name of the Author (your name)
        public override string Version => "1.0"; //Version
                                                 // Set this to true if you will be load custom assets from Assets folder.
                                                 // This will create subfolder in Assets folder for your mod.
        public override bool UseAssetsFolder => true;

        public static EconomyGauge Instance { get; private set; }

       
    public override void OnLoad()
        {

            AssetBundle MyAsset = LoadAssets.LoadBundle(this, "econgaugeasset.unity3d");

            WheelAttached = GameObject.Find("SATSUMA(557kg, 248)/Dashboard/Steering/steering_column2");
            WheelDeAttached = GameObject.Find("CARPARTS/PartsCar/steering column(Clone)");
            Instance = this;

            // The same prefab is instantiated twice, once for each column.
            EcoGaugeFake = MyAsset.LoadAsset("EconomyGauge.prefab") as GameObject;
            EcoGaugeFake = GameObject.Instantiate(EcoGaugeFake);
            EcoGaugeFake.name = "Eco GaugeFake(itemx)";

            // Zero offsets place the spare at the loose column's own origin.
            EcoGaugeFake.transform.SetParent(WheelDeAttached.transform);
            EcoGaugeFake.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f); 
            EcoGaugeFake.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            EcoGaugeFake.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

      


            EcoGauge = MyAsset.LoadAsset("EconomyGauge.prefab") as GameObject;
            EcoGauge = GameObject.Instantiate(EcoGauge);
            EcoGauge.name = "Eco Gauge(itemx)";

            EcoGauge.transform.SetParent(WheelAttached.transform);
            EcoGauge.transform.localPosition = new Vector3(0.08f, -0.33f, 0.05f);
            EcoGauge.transform.localRotation = Quaternion.Euler(145.0f, 170.0f, -90.0f);
            EcoGauge.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // A loose copy for AttachBehavior to mount on the dashboard.
            GameObject looseGauge = GameObject.Instantiate(MyAsset.LoadAsset<GameObject>("EconomyGauge.prefab"));
            looseGauge.name = "EcoGauge(Clone)";
            looseGauge.tag = "PART";
            looseGauge.AddComponent<Rigidbody>();
            looseGauge.AddComponent<MeshCollider>().convex = true;
            looseGauge.AddComponent<AttachBehavior>();


            // This path depends on the rename and the parenting above, so it must stay
            // after both.
            GaugeNeedle = GameObject.Find("SATSUMA(557kg, 248)/Dashboard/Steering/steering_column2/Eco Gauge(itemx)/needle_minute/needle_minute_0");
            // Reads the engine FSM's live "FuelUsage" float, so the needle follows current use
            // each frame.
            FuelConsumption = GameObject.Find("SATSUMA(557kg, 248)/CarSimulation/Engine/Fuel").GetComponent<PlayMakerFSM>().FsmVariables.FindFsmFloat("FuelUsage");

            // Passing false frees the bundle but keeps the instantiated gauges.
            MyAsset.Unload(false);
        }

        // Update is called once per frame
        public override void Update()
        {         
           // The needle turns on Y only. For example, usage 0.01 gives -37.25 degrees, and usage
           // of about 0.0263 or more clamps at -98.
           GaugeNeedle.transform.localEulerAngles = new Vector3(GaugeNeedle.transform.localEulerAngles.x, Mathf.Clamp(FuelConsumption.Value * -3725.4902f, -98, 0), GaugeNeedle.transform.localEulerAngles.z);
        }

    }
}
