/*
 * Lets the player mount a loose gauge onto the dashboard with a left click and remove it with a
 * right click. Trigger callbacks set ready_to_mount and ready_to_dismount, and Update reads those
 * flags each frame to decide which click to listen for. OnAssemble and OnDissamble each flip both
 * flags and OnCar, so the next frame waits for the opposite action.
 */
using UnityEngine;

public class AttachBehavior : MonoBehaviour
{
    GameObject gauge;
    GameObject dashboard;

    Rigidbody gauge_rigid;

    public bool ready_to_mount;
    public bool ready_to_dismount;
    public bool OnCar;

    private void Start()
    {
        // Both lookups use exact scene names, so the gauge and dashboard clones must already exist
        // when Start runs.
        gauge = GameObject.Find("EcoGauge(Clone)");
        gauge_rigid = gauge.GetComponent<Rigidbody>();

        dashboard = GameObject.Find("dashboard(Clone)");

    }
    private void Update()
    {
        if (ready_to_mount)
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnAssemble();
            }
        }
        else if (ready_to_dismount == true && Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit[] cast;

            // Only hits within 1 unit of the camera count, so the player must be close to the
            // gauge to remove it.
            cast = Physics.RaycastAll(ray, 1.0f);


            foreach (RaycastHit hit in cast)
            {


                if (hit.collider.gameObject.name == "EcoGauge(Clone)")
                {
                    if (Input.GetMouseButtonDown(1))
                    {
                        OnDissamble();
                    }

                }

            }
        }

    }
    void OnAssemble()
    {
        gauge.transform.SetParent(dashboard.transform);
        // A trigger collider on a kinematic body stops physics from moving the mounted gauge.
        gauge.GetComponent<Collider>().isTrigger = true;
        gauge.transform.localPosition = new Vector3(0.44f,-0.019f, 0.01f);
        gauge.transform.localRotation = Quaternion.Euler(0, 0, 20);
        gauge.tag = "Untagged";
        gauge_rigid.isKinematic = true;
        OnCar = true;
        ready_to_dismount = true;
        ready_to_mount = false;

    }
    void OnDissamble()
    {
        gauge.transform.SetParent(null);
        gauge.tag = "PART";
        gauge.GetComponent<Collider>().isTrigger = false;
        gauge_rigid.isKinematic = false;
        ready_to_mount = true;
        ready_to_dismount = false;
        OnCar = false;
    }
    void OnTriggerEnter(Collider coll)
    {
        if(coll.gameObject.name == "trigger_n2o_button_panel")
        {
            ready_to_mount = true;
            ready_to_dismount = false;
        }
    }
    void OnTriggerStay(Collider coll)
    {
        // While mounted, any overlap puts the gauge back in dismount mode, overriding the mount
        // flags that OnTriggerEnter sets.
        if(OnCar == true)
        {
            ready_to_mount = false;
            ready_to_dismount = true;
        }
    }
    void OnTriggerExit(Collider coll)
    {
        // Leaving the panel clears both flags, so Update ignores clicks until the gauge re-enters.
        if (coll.gameObject.name == "trigger_n2o_button_panel")
        {
            ready_to_mount = false;
            ready_to_dismount = false;
        }
    }
  
}
