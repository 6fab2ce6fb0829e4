/*
 * Adds front parking lights to the car in an MSCLoader mod. At load it swaps the front bumper's
 * mesh for one from an asset bundle and attaches a lit parking-light mesh as the bumper's child.
 * It then hooks two game state machines: the starter's "ACC off" state hides the lights, and the
 * power system's "Lights OFF" state calls Set.
 */
using System;
using MSCLoader;
using UnityEngine;

namespace ParkingLights
{
    public class ParkingLights : Mod
    {
        public override string ID => "ParkingLights"; //Your mod ID (unique)
        public override string Name => "Parking Lights"; //You mod name
        public override string Author => "Example Author"; //Your Username
        public override string Version => "0.1"; //Version

        private GameObject _parkingLights;
        private GameObject _bumper;
        private GameObject _rearLights;

        public override bool UseAssetsFolder => true;

        public override void OnLoad()
        {
            var assets = LoadAssets.LoadBundle(this, "bumper_front.unity3d");
            if (assets == null)
            {
                ModConsole.Error("ParkingLights: Asset bundle was not loaded correctly");
                return;
            }

            var bumperPrefab = assets.LoadAsset<GameObject>("bumper_front.prefab");
            var parkingLightsPrefab = assets.LoadAsset<GameObject>("parking_lights.prefab");
            // Unload(false) frees the bundle but keeps the loaded prefabs, which are still used
            // below.
            assets.Unload(false);

            Material carLightsOn = null;
            Material carLightsOff = null;
            // Scans every loaded material and stops once both light materials are found; if either
            // is missing, an error is logged and loading continues with null.
            foreach(Material mat in Resources.FindObjectsOfTypeAll<Material>())
            {
                switch (mat.name)
                {
                    case "car_lights_on": carLightsOn = mat; break;
                    case "car_lights_off_alpha": carLightsOff = mat; break;
                }
                if (carLightsOn != null && carLightsOff != null) break;
            }

            if (carLightsOff == null || carLightsOn == null)
            {
                ModConsole.Error("ParkingLights: Unable to find car light textures");
            }

            _bumper = GameObject.Find("bumper front(Clone)");
            _bumper.GetComponent<MeshFilter>().sharedMesh = bumperPrefab.GetComponent<MeshFilter>().sharedMesh;
            GameObject.Destroy(bumperPrefab);

            var bumperMeshRenderer = _bumper.GetComponent<MeshRenderer>();
            // The bumper keeps its own material and gains the unlit light material as a second
            // slot.
            bumperMeshRenderer.sharedMaterials = new Material[] { bumperMeshRenderer.material, carLightsOff };

            _parkingLights = GameObject.Instantiate(parkingLightsPrefab);
            _parkingLights.name = "parking lights(Clone)";
            _parkingLights.transform.SetParent(_bumper.transform);
            _parkingLights.transform.localPosition = new Vector3(0f, 0.001f, 0f);
            _parkingLights.transform.localEulerAngles = Vector3.zero;
            _parkingLights.GetComponent<MeshRenderer>().material = carLightsOn;

            var powerOn = GameObject.Find("SATSUMA(557kg, 248)/Electricity/PowerON");
            _rearLights = powerOn.transform.FindChild("RearLights").gameObject;

            // The rear lights and then the power object are activated, and the rear lights are
            // switched off again, so both have been active once and PowerON is left active.
            _rearLights.SetActive(true);
            powerOn.SetActive(true);
            _rearLights.SetActive(false);

            FsmHook.FsmInject(GameObject.Find("SATSUMA(557kg, 248)/CarSimulation/Car/Starter"), "ACC off", () => { _parkingLights.SetActive(false); });
            FsmHook.FsmInject(powerOn, "Lights OFF", Set);
        }

        public void Set()
        {
            // True only if the rear lights are active in the hierarchy and the bumper is itself
            // active and parented to "pivot_bumper_front"; a detached bumper with no parent gives
            // false.
            bool condition = _rearLights.activeInHierarchy && _bumper.activeSelf && _bumper.transform.parent != null && _bumper.transform.parent.name == "pivot_bumper_front";

            // SetActive is called only when the state actually changes.
            if (condition != _parkingLights.activeSelf)
            {
                _parkingLights.SetActive(condition);
            }
        }
    }
}
