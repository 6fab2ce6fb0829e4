/*
 * Registers an MSCLoader mod that, on load, brings a mesh from its assets folder into the scene,
 * resets its transform to unit scale, local origin and no rotation, then textures it from the same
 * folder.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;
using MSCLoader;

namespace Drug
{
    public partial class Drug : Mod
    {
        public override string ID => "Drug";
        public override string Name => "Drug";
        public override string Author => "Alex Doe";
        public override string Version => "1.0";
        /// <summary>
        /// OnLoad reads Drug.obj and Drug.DDS through LoadAssets, which uses this mod's assets
        /// folder.
        /// </summary>
        public override bool UseAssetsFolder => true;
        GameObject Doroga1;
        public override void OnLoad()
        {
            Doroga1 = new GameObject("Doroga");
            Doroga1 = LoadAssets.LoadOBJ(this, "Drug.obj", true, false);
            Doroga1.transform.localScale = new Vector3(1f, 1f, 1f);
            Doroga1.transform.localPosition = new Vector3(0f, 0f, 0f);
            Doroga1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

            Texture2D LT = LoadAssets.LoadTexture(this, "Drug.DDS", false);
            // Reading material gives this renderer its own material instance, so the texture
            // reaches only this object.
            Doroga1.GetComponent<MeshRenderer>().material.mainTexture = LT;
        }
    }
}
