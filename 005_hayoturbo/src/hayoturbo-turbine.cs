using System;
using UnityEngine;
using MSCLoader;
namespace hayoturbo//namespace of mod
{
    public partial class hayoturbo : Mod
    {
        //Mod details
        public override string ID => "hayoturbo";
        public override string Name => "hayoturbo";
        public override string Author => "example modder";
        public override string Version => "1.05";
        public override bool UseAssetsFolder => true;//mod uses unity asset bundle
        GameObject hayo, oldchassis, hatch, oldbody;

        // Called once when loading is finished.
        public override void OnLoad()
        {
            AssetBundle assetBundle1 = LoadAssets.LoadBundle(this, "turbosiko.unity3d");//loads asset bundle
            GameObject bodChassis = assetBundle1.LoadAsset("turbochassis.obj") as GameObject;//load downchassis
            GameObject bodMesh = assetBundle1.LoadAsset("turbobody.obj") as GameObject;//load body mesh
            GameObject bodDoor = assetBundle1.LoadAsset("turbodoor.obj") as GameObject;//load hatch

            // The prefab is instantiated while the bundle is still loaded, because Unload below
            // happens afterwards.
            GameObject whistle = UnityEngine.Object.Instantiate(assetBundle1.LoadAsset<GameObject>("turbowhistle.prefab"));//turbo whistle sound
            // turbofunction.Start finds the whistle by this exact name under the van, so both
            // names must stay in step.
            whistle.name = "turbowhistle1";//set name for whistle 
            bodChassis = UnityEngine.Object.Instantiate(bodChassis);//instantiates body chassis
            bodMesh = UnityEngine.Object.Instantiate(bodMesh);//instantiates body mesh
            bodDoor = UnityEngine.Object.Instantiate(bodDoor);//instantiates hatch
            // Passing false keeps the instantiated copies and their meshes alive while the bundle
            // itself is freed.
            assetBundle1.Unload(false);//unloads asset bundle
            //finding siko car
            hayo = GameObject.Find("HAYOSIKO(1500kg, 250)");
            oldchassis = hayo.transform.Find("LOD").transform.Find("generalPivot").transform.Find("chassis").gameObject;
            hatch = GameObject.Find("HAYOSIKO(1500kg, 250)/RearDoor/doorear/door");
            oldbody = GameObject.Find("HAYOSIKO(1500kg, 250)/body");
            //swapping chassis
            oldchassis.GetComponent<MeshFilter>().sharedMesh = bodChassis.GetComponentInChildren<MeshFilter>().sharedMesh;
            // Only the mesh is borrowed, so the instance is hidden to keep a second copy from
            // showing in the world.
            bodChassis.gameObject.SetActive(false);
            // The imported meshes need these rotations to line up with the van's own pivots.
            oldchassis.transform.localEulerAngles = new Vector3(90, 0, 0);
            //swapping body
            oldbody.GetComponent<MeshFilter>().sharedMesh = bodMesh.GetComponentInChildren<MeshFilter>().sharedMesh;
            bodMesh.gameObject.SetActive(false);
            oldbody.transform.localEulerAngles = new Vector3(0, 270, 0);
            //swapping hatch
            hatch.GetComponent<MeshFilter>().sharedMesh = bodDoor.GetComponentInChildren<MeshFilter>().sharedMesh;
            bodDoor.gameObject.SetActive(false);
            hatch.transform.localEulerAngles = new Vector3(90, 0, 0);
            // The component is added before the whistle is parented; this works only because its
            // Start runs later, not immediately.
            hayo.AddComponent<turbofunction>();//adds actual mod component to siko
            hayo.GetComponent<Drivetrain>()._fuelConsumptionSpeed = 120f;//fuel consumption
            hayo.GetComponent<Drivetrain>()._fuelConsumptionAtCostantSpeed = 10.4f;//fuel consumption when constant speed
            whistle.transform.parent = hayo.transform;//whistle sound to siko
            // A zero local position puts the whistle sound at the van's origin.
            whistle.transform.localPosition = new Vector3(0f, 0f, 0f);//position of whistle 
        }
    }
}
