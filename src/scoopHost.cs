/*
 * Lets a held scoop carry one unit of sawdust: pressing E while aiming at a crate's outtake takes
 * a unit from that crate's crateHost or returns one to it, and aiming at the pounder intake
 * empties the scoop into pounderScript.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class scoopHost : MonoBehaviour
{
    public interactionMainframe interactionScript;
    public grabObject grabScript;
    public Camera playerCamera;
    public float interactDistance = 4f;
    public pounderHost pounderScript;
    public AudioSource speaker_standalone;
    public AudioClip sound_scoopgrab;
    public AudioClip sound_scoopdeposit;
    public GameObject scoop;
    public GameObject scoop_sawdust;
    public bool playerIsHoldingThisScoop;
    public bool sawdustInScoop = false;
    public GameObject crate;
    public crateHost crateScript;

    void Start()
    {
        scoop = this.gameObject;
        // The first child is taken as the sawdust visual, so the scoop's child order matters.
        scoop_sawdust = this.gameObject.transform.GetChild(0).gameObject;
    }

    void Update()
    {
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out RaycastHit hit, interactDistance))
        {
            if(Input.GetKeyDown("e"))
            {
                //taking sawdust from or returning it to the outtake
                if (hit.collider.tag == "crate outtake")
                {
                    // The outtake collider's parent holds the crateHost, so the crate is looked up
                    // fresh on each press and one scoop can serve any crate.
                    crate = hit.collider.gameObject.transform.parent.gameObject;
                    crateScript = crate.GetComponent<crateHost>();

                    if (crateScript.amountOfDustInCrate != 0 && sawdustInScoop == false && playerIsHoldingThisScoop == true && crateScript.crateInserted == false)
                    {
                        crateScript.amountOfDustInCrate += -1;
                        sawdustInScoop = true;
                        scoop_sawdust.SetActive(true);
                        speaker_standalone.PlayOneShot(sound_scoopgrab);
                    }
                    else if (crateScript.amountOfDustInCrate < 5 && sawdustInScoop == true && playerIsHoldingThisScoop == true && crateScript.crateInserted == false)
                    {
                        // Returning needs the crate below 5; with a full crate and a full scoop,
                        // neither branch runs and the press does nothing.
                        sawdustInScoop = false;
                        crateScript.amountOfDustInCrate += 1;
                        scoop_sawdust.SetActive(false);
                        speaker_standalone.PlayOneShot(sound_scoopdeposit);
                    }
                }

                //depositing sawdust into pounder
                if (hit.collider.tag == "pounder intake" && sawdustInScoop == true && playerIsHoldingThisScoop == true)
                {
                    sawdustInScoop = false;
                    scoop_sawdust.SetActive(false);
                    speaker_standalone.PlayOneShot(sound_scoopdeposit);
                    // The scoop empties whether or not the pounder has room, so at 5 units the
                    // deposited sawdust is lost.
                    if(pounderScript.amountOfDustInPounder < 5)
                    {
                        pounderScript.amountOfDustInPounder += 1;
                    }
                    print (pounderScript.amountOfDustInPounder);
                }
            }
        }

        // Holding state updates after the input check, so a press reads the previous frame's
        // value.
        if (grabScript.currentObjectBeingHeld == this.gameObject)
        {
            playerIsHoldingThisScoop = true;
        }
        else
        {
            playerIsHoldingThisScoop = false;
        }

    }
}
