/*
 * Clones an existing wiper rod object from the car, swaps its mesh and texture for ones loaded
 * from the mod's assets folder, and attaches the copy to the car body at a fixed local position
 * and rotation when the mod loads.
 */
using MSCLoader;
using UnityEngine;

namespace Side_Vent
{
    public class Side_Vent : Mod
    {
        public override string ID => "Side Vent";
        public override string Name => "Side Vent";
        public override string Author => "Belderio";
        public override string Version => "1.0";
        public override bool UseAssetsFolder => true;

        static GameObject vent;
        static Transform datsunBody;

        static float x = 90, y = 0, z = 0;

        public override void OnLoad()
        {
            vent = GameObject.Find("SATSUMA(557kg, 248)/Wipers/WiperLeftPivot/wipers_tap/wipers_rod");
            // Works on a copy so the car's own wiper rod keeps its mesh and texture.
            vent = GameObject.Instantiate(vent);
            vent.name = "side vent(mod)";
            vent.GetComponent<MeshFilter>().sharedMesh = LoadAssets.LoadOBJMesh(this, "side vent.obj");
            vent.GetComponent<MeshRenderer>().material.mainTexture = LoadAssets.LoadTexture(this, "texture.png", false);
            datsunBody = GameObject.Find("SATSUMA(557kg, 248)/Body").transform;

            vent.transform.SetParent(datsunBody);
            vent.transform.localPosition = new Vector3(0, 1.2f, 0);
            vent.transform.localScale = new Vector3(1, 1, 1);
            // Uses Euler angles in degrees from the static fields, here 90 about x.
            vent.transform.localRotation = Quaternion.Euler(x, y, z);
        }
    }
}
