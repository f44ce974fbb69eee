/*
 * Shows how much dust a crate holds and keeps that count in step with shredderScript. Start reads
 * the count from shredderScript.amountOfDustInCrate_received, and Update writes it back while a
 * crate is held and the shredder reports a crate inserted. Update also sets crateInserted from the
 * object's name, shows crateOuttake only while a scoop is held, and scales dustScaler's depth by
 * the count.
 */
using UnityEngine;

public class crateHost : MonoBehaviour
{
    public shredderHost shredderScript;

    public grabObject grabScript;

    public GameObject crate;

    public GameObject dustScaler;

    public GameObject crateOuttake;

    public bool crateInserted;
    
    public int amountOfDustInCrate;
    
    void Start()
    {
        // Child 0 must be the dust mesh and child 1 the outtake; the outtake starts hidden.
        crate = gameObject;
        dustScaler = gameObject.transform.GetChild(0).gameObject;
        crateOuttake = gameObject.transform.GetChild(1).gameObject;
        crateOuttake.SetActive(false);
        amountOfDustInCrate = shredderScript.amountOfDustInCrate_received;
    }

    void Update()
    {

        // Any name other than these two leaves crateInserted unchanged.
        if (gameObject.name == "crate in shredder intake")
        {
            crateInserted = true;
        }else if(gameObject.name == "crate")
        {
            crateInserted = false;
        }

        if(grabScript.currentObjectBeingHeld != null)
        {

            if (grabScript.currentObjectBeingHeld.name == "crate" && shredderScript.crateInserted == true)
            {
                shredderScript.amountOfDustInCrate_received = amountOfDustInCrate;
            }

            // With nothing held this block is skipped, and the outtake keeps its last visibility.
            if (grabScript.currentObjectBeingHeld.name == "scoop in hand")
            {
                crateOuttake.SetActive(true);
            }else
            {
                crateOuttake.SetActive(false);
            }
        }

        // Only z changes, growing with the count; for example, 3 gives 0.0077. Counts outside 0 to
        // 5 leave the scale as it was.
        if (amountOfDustInCrate == 0)
        {
            dustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0f);
        }
        else if(amountOfDustInCrate == 1)
        {
            dustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0035f);
        }
        else if (amountOfDustInCrate == 2)
        {
            dustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.005f);
        }
        else if (amountOfDustInCrate == 3)
        {
            dustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0077f);
        }
        else if (amountOfDustInCrate == 4)
        {
            dustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0114f);
        }
        else if (amountOfDustInCrate == 5)
        {
            dustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0152f);
        }
    }

    public void sendCrateInfo()
    {

    }
}
