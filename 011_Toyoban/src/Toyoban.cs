/*
 * Restyles the car object named HAYOSIKO(1500kg, 250) from an asset bundle and a texture, with
 * each change switched by its own checkbox. ModSettings registers six checkboxes, and OnLoad reads
 * them after loading its assets. OnLoad finds every target in the scene by its full hierarchy
 * path, then either retextures it, moves it, or puts a prefab copy under it and hides the child
 * that copy replaces. The Settings fields are the only state the two methods share.
 */
using MSCLoader;
using UnityEngine;

namespace Toyoban
{
    public class Toyoban : Mod
    {
        public override string ID => "Toyoban"; //Your mod ID (unique)
        public override string Name => "Toyoban"; //You mod name
        public override string Author => "Belderio"; //Your Username
        public override string Version => "0.9"; //Version
        public override bool UseAssetsFolder => true;
        /// <summary>
        /// Set once in OnLoad. It is applied to the body panels when the paintjob option is on, and
        /// to the front lip whenever that lip is fitted, even with the paintjob option off.
        /// </summary>
        Texture paintjob;
        /// <summary>
        /// Local positions written to the four wheel objects by the lowered-suspension option. The
        /// sign of x separates left from right and the sign of z separates front from rear, so the
        /// four points are mirror images of each other.
        /// </summary>
        Vector3 FL = new Vector3(-0.715f, 0.12f, 1.145f);
        Vector3 FR = new Vector3(0.715f, 0.12f, 1.145f);
        Vector3 RL = new Vector3(-0.715f, 0.12f, -1.16f);
        Vector3 RR = new Vector3(0.715f, 0.12f, -1.16f);

        /// <summary>
        /// Every option defaults to true, so a fresh install applies all six changes. OnLoad casts
        /// each GetValue result to bool.
        /// </summary>
        public Settings paintjob_load = new Settings("paintjob", "Load paintjob", true);
        public Settings racing_interior_load = new Settings("racing_interior", "Load racing seats", true);
        public Settings sport_wheel_load = new Settings("sport_wheel", "Load sport wheel", true);
        public Settings front_lip_load = new Settings("front_lip", "Load front lip", true);
        public Settings ns1507_load = new Settings("ns1507", "Load aftermarket wheels", true);
        public Settings low_suspension_load = new Settings("low_suspension", "Load lowered suspension", true);


        /// <summary>
        /// Only registers the checkboxes. Their values take effect the next time OnLoad runs.
        /// </summary>
        public override void ModSettings()
        {
            Settings.AddCheckBox(this, paintjob_load);
            Settings.AddCheckBox(this, racing_interior_load);
            Settings.AddCheckBox(this, sport_wheel_load);
            Settings.AddCheckBox(this, front_lip_load);
            Settings.AddCheckBox(this, ns1507_load);
            Settings.AddCheckBox(this, low_suspension_load);
        }




        /// <summary>
        /// All prefabs are instantiated before any setting is checked; the copy of an option that
        /// is switched off is destroyed at the end.
        /// </summary>
        public override void OnLoad()
        {
            //asset_bundle to load
            AssetBundle asset_bundle = LoadAssets.LoadBundle(this, "toyoban.unity3d");
            //game objects that are prefabs from asset bundle
            GameObject obj_front_lip = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("front lip.prefab"));
            // Each side's prefab is instantiated twice, once per axle, because left and right
            // wheels come from different prefabs and take different rotations later.
            GameObject obj_wheel_FL = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("wheel_left.prefab"));
            GameObject obj_wheel_RL = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("wheel_left.prefab"));
            GameObject obj_wheel_FR = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("wheel_right.prefab"));
            GameObject obj_wheel_RR = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("wheel_right.prefab"));
            GameObject obj_racing_interior = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("interior_racing.prefab"));
            GameObject obj_steering = GameObject.Instantiate(asset_bundle.LoadAsset<GameObject>("steering.prefab"));

            paintjob = LoadAssets.LoadTexture(this, "paintjob.png", false);

            //unload asset bundle
            asset_bundle.Unload(false);



            // Used only as the parent for the front lip. Every other part is found by a full path
            // that starts with this same name.
            GameObject hayosiko = GameObject.Find("HAYOSIKO(1500kg, 250)");

            // GameObject.Find returns null when a path is missing, so each path below must exist
            // in the scene or the first access throws and stops the rest of OnLoad.
            if ((bool)paintjob_load.GetValue())
            {
                GameObject body = GameObject.Find("HAYOSIKO(1500kg, 250)/body");
                GameObject door_FL = GameObject.Find("HAYOSIKO(1500kg, 250)/DriverDoors/doorl/door");
                GameObject door_FR = GameObject.Find("HAYOSIKO(1500kg, 250)/DriverDoors/doorr/door");
                GameObject door_slider = GameObject.Find("HAYOSIKO(1500kg, 250)/SideDoor/door");
                GameObject trunk = GameObject.Find("HAYOSIKO(1500kg, 250)/RearDoor/doorear/door");
                GameObject fuel_flap = GameObject.Find("HAYOSIKO(1500kg, 250)/LOD/FuelFiller/Pivot/body_fuel_hatch");

                // Reading .material gives each renderer its own material instance, so changing its
                // texture here does not touch other objects that share the same material.
                body.GetComponent<MeshRenderer>().material.mainTexture = paintjob;
                door_FL.GetComponent<MeshRenderer>().material.mainTexture = paintjob;
                door_FR.GetComponent<MeshRenderer>().material.mainTexture = paintjob;
                door_slider.GetComponent<MeshRenderer>().material.mainTexture = paintjob;
                trunk.GetComponent<MeshRenderer>().material.mainTexture = paintjob;
                fuel_flap.GetComponent<MeshRenderer>().material.mainTexture = paintjob;
            }

            if ((bool)racing_interior_load.GetValue())
            {
                GameObject general_pivot = GameObject.Find("HAYOSIKO(1500kg, 250)/LOD/generalPivot");

                // The interior copy sits exactly on generalPivot with no offset or rotation, so
                // the prefab must already be built in that pivot's local space.
                obj_racing_interior.transform.SetParent(general_pivot.transform);
                obj_racing_interior.transform.localPosition = Vector3.zero;
                obj_racing_interior.transform.localRotation = Quaternion.Euler(0, 0, 0);

                // Hides the pivot's seventh child by index, which the racing interior replaces.
                // This depends on the child order in the scene and throws if the pivot has fewer
                // than seven children.
                general_pivot.transform.GetChild(6).gameObject.SetActive(false);
            }

            if ((bool)low_suspension_load.GetValue())
            {
                GameObject Wheel_FL = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelFL");
                GameObject Wheel_FR = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelFR");
                GameObject Wheel_RL = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelRL");
                GameObject Wheel_RR = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelRR");

                // Overwrites the wheel objects' stock positions with the fixed offsets from the
                // fields, which lowers the car.
                Wheel_FL.transform.localPosition = FL;
                Wheel_FR.transform.localPosition = FR;
                Wheel_RL.transform.localPosition = RL;
                Wheel_RR.transform.localPosition = RR;
            }

            if ((bool)ns1507_load.GetValue())
            {

                GameObject obj_wheel_FL_holder = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelFL/tire");
                // Both stock children of the tire holder are hidden, and the new wheel then takes
                // the holder's origin.
                obj_wheel_FL_holder.transform.GetChild(0).gameObject.SetActive(false);
                obj_wheel_FL_holder.transform.GetChild(1).gameObject.SetActive(false);
                obj_wheel_FL.transform.SetParent(obj_wheel_FL_holder.transform);
                obj_wheel_FL.transform.localPosition = Vector3.zero;
                // Left wheels use a y angle of 270 and right wheels 90, a 180 degree turn between
                // them, so each rim faces outward on its own side.
                obj_wheel_FL.transform.localRotation = Quaternion.Euler(90, 270, 0);

                GameObject obj_wheel_FR_holder = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelFR/tire");
                obj_wheel_FR_holder.transform.GetChild(0).gameObject.SetActive(false);
                obj_wheel_FR_holder.transform.GetChild(1).gameObject.SetActive(false);
                obj_wheel_FR.transform.SetParent(obj_wheel_FR_holder.transform);
                obj_wheel_FR.transform.localPosition = Vector3.zero;
                obj_wheel_FR.transform.localRotation = Quaternion.Euler(90, 90, 0);

                GameObject obj_wheel_RL_holder = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelRL/tire");
                obj_wheel_RL_holder.transform.GetChild(0).gameObject.SetActive(false);
                obj_wheel_RL_holder.transform.GetChild(1).gameObject.SetActive(false);
                obj_wheel_RL.transform.SetParent(obj_wheel_RL_holder.transform);
                obj_wheel_RL.transform.localPosition = Vector3.zero;
                obj_wheel_RL.transform.localRotation = Quaternion.Euler(90, 270, 0);

                GameObject obj_wheel_RR_holder = GameObject.Find("HAYOSIKO(1500kg, 250)/wheelRR/tire");
                obj_wheel_RR_holder.transform.GetChild(0).gameObject.SetActive(false);
                obj_wheel_RR_holder.transform.GetChild(1).gameObject.SetActive(false);
                obj_wheel_RR.transform.SetParent(obj_wheel_RR_holder.transform);
                obj_wheel_RR.transform.localPosition = Vector3.zero;
                obj_wheel_RR.transform.localRotation = Quaternion.Euler(90, 90, 0);

            }

            if ((bool)sport_wheel_load.GetValue())
            {
                GameObject steering_pivot = GameObject.Find("HAYOSIKO(1500kg, 250)/LOD/Dashboard/Steering/VanSteeringPivot");

                obj_steering.transform.SetParent(steering_pivot.transform);
                // Moves the sport wheel 0.1838998 back along the pivot's local z and turns it 180
                // degrees about z, so it lines up with where the stock wheel sat.
                obj_steering.transform.localPosition = new Vector3(0, 0, -0.1838998f);
                obj_steering.transform.localRotation = Quaternion.Euler(0, 0, 180);

                // Hides the pivot's first child, the stock wheel that the sport wheel replaces.
                steering_pivot.transform.GetChild(0).gameObject.SetActive(false);
            }

            if ((bool)front_lip_load.GetValue())
            {
                obj_front_lip.transform.SetParent(hayosiko.transform);
                // Puts the lip half a unit below the car's origin, with the rotation that aligns
                // the prefab's axes to the body.
                obj_front_lip.transform.localPosition = new Vector3(0, -0.5f, 0);
                obj_front_lip.transform.localRotation = Quaternion.Euler(270, 270, 0);
                obj_front_lip.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = paintjob;
            }

            // Each option that is on gives its copies a parent, so a copy without one belongs to a
            // disabled option. For example, with aftermarket wheels off, all four wheel copies
            // stay unparented and are destroyed here. The loaded texture is not part of this
            // cleanup.
            foreach (GameObject copy in new[] { obj_front_lip, obj_wheel_FL, obj_wheel_RL, obj_wheel_FR, obj_wheel_RR, obj_racing_interior, obj_steering })
                if (copy.transform.parent == null)
                    GameObject.Destroy(copy);
        }
    }
}
