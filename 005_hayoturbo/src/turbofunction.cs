using UnityEngine;
using MSCLoader;
namespace hayoturbo
{
    public partial class turbofunction : MonoBehaviour
    {
        GameObject hayo, sound;
        AudioSource whistle;
        Drivetrain drivetrain;

        private void Start()
        {
            // The whistle lookup depends on OnLoad having renamed and parented the instance first;
            // Start runs after OnLoad finishes, so the path resolves by then.
            hayo = GameObject.Find("HAYOSIKO(1500kg, 250)");//the van
            sound = GameObject.Find("HAYOSIKO(1500kg, 250)/turbowhistle1");//whistle sound
            whistle = sound.GetComponent<AudioSource>();//whistle sound component

        }
        private void LateUpdate()
        {
            drivetrain = hayo.GetComponent<Drivetrain>();//drivetrain of siko
            // At the threshold the multiplier jumps from 1 to about 1.045 (1350*0.00022+0.748).
            if (drivetrain.rpm > 1350)//above 1350 rpm
            {
                drivetrain.powerMultiplier = drivetrain.rpm * 0.00022f + 0.748f;//power of turbo
                sound.SetActive(true);
                // 1350 rpm gives a pitch of about 0.445, and 4000 rpm gives 1.028.
                whistle.pitch = drivetrain.rpm * 0.00022f + 0.148f;//whistle sound pitch
                // 1350 rpm gives a volume of about 0.098, and 4000 rpm gives 0.196.
                whistle.volume = drivetrain.rpm * 3.7e-05f + 0.048f;//whistle sound volume
            }
            else//at or below 1350 rpm
            {
                sound.SetActive(false);//whistle sound set to false
                drivetrain.powerMultiplier = 1;//no change in power
            }


        }


    }
}
