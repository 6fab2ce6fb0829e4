using UnityEngine;
using MSCLoader;

namespace Shed
{
    public class Shed : Mod
    {
        public override string ID => "Shed"; //Your mod ID (unique)
        public override string Name => "Shed"; //You mod name
        public override string Author => "Jalvefen"; //Your Username
        public override string Version => "1.0"; //Version
        public override bool UseAssetsFolder => true;
        public override void OnLoad()
        {
            //Called once, when mod is loading after game is fully loaded
            AssetBundle assetBundle = LoadAssets.LoadBundle(this, "shed.unity3d");
            GameObject shed = Object.Instantiate(assetBundle.LoadAsset<GameObject>("shed.prefab"));
            // Unload(false) frees the bundle's compressed data but keeps the instantiated shed and
            // its loaded assets alive; passing true would also destroy those assets.
            assetBundle.Unload(false);

            shed.transform.position = new Vector3(-42f, 1.2f, 43.2f);
            // Rotating 270 on X turns the model upright.
            shed.transform.eulerAngles = new Vector3(270f, 205f, 0f);
        }
    }
}
