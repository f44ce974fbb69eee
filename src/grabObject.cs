/*
 * Lets the player pick up objects tagged 'can be grabbed' with the left mouse button and steps
 * them through grabIndex: 1 at holdLocation with the collider off, 2 at grabLocation, 3 released,
 * then 0 again in FixedUpdate. Each further click also needs jankPrevented, which a coroutine sets
 * 0.1 seconds after the previous step, so one click cannot skip states. On pickup, object names
 * are checked and rewritten to tell the printer, cutter, shredder and pounder scripts that an item
 * has left them. destroyObject and briefcaseGrab_money let other code end or start a hold
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class grabObject : MonoBehaviour
{
    [SerializeField] public printerHost printerScript;
    [SerializeField] public cutterHost cutterScript;
    [SerializeField] public shredderHost shredderScript;
    [SerializeField] public pounderHost pounderScript;
    
    [SerializeField] public GameObject singleOriginal_money;

    [SerializeField] public GameObject briefcaseHinge;
    [SerializeField] public MeshCollider briefcaseHinge_collider;

    [SerializeField] public GameObject grabLocation;
    [SerializeField] public GameObject holdLocation;

    [SerializeField] public float grabDistance = 3f;
    [SerializeField] public Camera playerCamera;
    [SerializeField] public Transform playerCameraTransform;
    [SerializeField] public Transform playerCameraPosition;
    
    public bool playerCanGrab_object;
    public bool playerIsHolding_object;
    public bool playerIsHolding_object_inhand;
    
    [SerializeField] public AudioSource speaker_player;
    [SerializeField] public AudioClip sound_grab;

    public GameObject currentObjectBeingHeld;

    public Rigidbody currentObjectBeingHeld_rb;

    public Collider currentObjectBeingHeld_collider;

    public int grabIndex; //0: no object; 1: held, and can be pushed around and stuff; 2: in hand; 3: just dropped

    /// <summary>
    /// Set true by jankPreventer 0.1 seconds after a grab or a step from 1 to 2; a click advances
    /// grabIndex only while it is true.
    /// </summary>
    public bool jankPrevented;

    public int amountOfDustInCrate;

    // Start is called before the first frame update
    void Start()
    {
        grabIndex = 0;
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        if(Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, grabDistance))
        {
            if(Input.GetMouseButtonDown(0))
            {
                // A grab starts only from the empty state; clicks while holding are handled by the
                // index checks further down.
                if(hit.collider.tag == "can be grabbed" && grabIndex == 0)
                {
                    // The Rigidbody and MeshCollider come from hit.transform, which is the
                    // Rigidbody's object when a child collider is hit, while the held object is
                    // the collider's own object.
                    currentObjectBeingHeld = hit.collider.transform.gameObject;
                    currentObjectBeingHeld_rb = hit.transform.gameObject.GetComponent<Rigidbody>();
                    currentObjectBeingHeld_collider = hit.transform.gameObject.GetComponent<MeshCollider>();

                    grabIndex = 1;

                    speaker_player.PlayOneShot(sound_grab);

                    StartCoroutine(jankPreventer());

                    if(currentObjectBeingHeld.name == "briefcase main")
                    {
                        // The hinge is the sixth child of the first child; its collider stays off
                        // while the case is held and comes back on at release.
                        briefcaseHinge = currentObjectBeingHeld.transform.GetChild(0).GetChild(5).gameObject;

                        print(briefcaseHinge);

                        briefcaseHinge_collider = briefcaseHinge.GetComponent<MeshCollider>();

                        briefcaseHinge_collider.enabled = false;
                    }

                    // These checks run in order on a name that earlier checks may have rewritten;
                    // for example 'money stack in cutter' becomes 'money stack', which no later
                    // check matches.
                    if(currentObjectBeingHeld.name == "money stack in printer")
                    {
                        printerScript.moneyStackInPrinter = false;

                        currentObjectBeingHeld.name = "money stack";
                    }

                    if(currentObjectBeingHeld.name == "money stack in cutter")
                    {
                        cutterScript.moneyInDrawer = false;
                        cutterScript.shitInDrawer = false;

                        currentObjectBeingHeld.name = "money stack";
                    }

                    if(currentObjectBeingHeld.name == "paper stack blank in cutter")
                    {
                        cutterScript.blankInDrawer = false;
                        cutterScript.shitInDrawer = false;

                        currentObjectBeingHeld.name = "paper stack blank";
                    }

                    // Picking up a single piece lowers the cutter's count and unparents the piece
                    // so it stops following the drawer; the new name keeps it from being counted
                    // again.
                    if(currentObjectBeingHeld.name == "stack money in cutter")
                    {
                        cutterScript.amountOfMoneyInDrawer--;

                        currentObjectBeingHeld.name = "stack money";
                    
                        currentObjectBeingHeld.transform.parent = null;
                    }

                    if(currentObjectBeingHeld.name == "stack paper in cutter")
                    {
                        cutterScript.amountOfPaperInDrawer--;

                        currentObjectBeingHeld.name = "stack paper";
                    
                        currentObjectBeingHeld.transform.parent = null;
                    }

                    if(currentObjectBeingHeld.name == "crate in shredder intake")
                    {
                        shredderScript.crateInserted = false;

                        getCrateInfo();

                        currentObjectBeingHeld.name = "crate";
                    }

                    if(currentObjectBeingHeld.name == "scoop")
                    {
                        currentObjectBeingHeld.name = "scoop in hand";
                    }

                    if(currentObjectBeingHeld.name == "paper stack blank in pounder")
                    {
                        pounderScript.paperIsInSlot = false;

                        currentObjectBeingHeld.name = "paper stack blank";
                    }
                }
            }
        }

        // Clearing jankPrevented here stops the next check from firing on the same click and
        // restarts the delay.
        if(Input.GetMouseButtonDown(0) && grabIndex == 1 && jankPrevented == true)
        {
            grabIndex = 2; 
            jankPrevented = false;
            StartCoroutine(jankPreventer());
        }

        // Reaching 3 hands the release over to FixedUpdate.
        if(Input.GetMouseButtonDown(0) && grabIndex == 2 && jankPrevented == true)
        {
            grabIndex = 3;
        }

        if(grabIndex == 0)
        {
            currentObjectBeingHeld = null;
            currentObjectBeingHeld_rb = null;
            currentObjectBeingHeld_collider = null;
        }
        

        // States 1 to 3 use the Rigidbody found at grab time; rotation stays frozen until release.
        if(grabIndex > 0)
        {
            currentObjectBeingHeld_rb.freezeRotation = true;
        }

        if(grabIndex == 1)
        {
            currentObjectBeingHeld_rb.isKinematic = false;
            currentObjectBeingHeld.transform.position = holdLocation.transform.position;
            currentObjectBeingHeld.transform.rotation = holdLocation.transform.rotation;
            currentObjectBeingHeld_collider.enabled = false;
        }

        if(grabIndex == 2)
        {
            currentObjectBeingHeld_rb.isKinematic = false;
            currentObjectBeingHeld.transform.position = grabLocation.transform.position;
            currentObjectBeingHeld.transform.rotation = grabLocation.transform.rotation;
        }

        if(Input.GetKeyDown("z"))
        {
            destroyObject();
        }
    }

    /// <summary>
    /// Release runs in the physics step: it restores the hinge collider and the scoop name,
    /// unfreezes rotation, re-enables the collider, zeroes the velocity and returns to state 0.
    /// </summary>
    void FixedUpdate()
    {
        if(grabIndex == 3)
        {
            if(currentObjectBeingHeld.name == "briefcase main")
            {
                briefcaseHinge_collider.enabled = true;
            }

            if(currentObjectBeingHeld.name == "scoop in hand")
            {
                currentObjectBeingHeld.name = "scoop";
            }

            currentObjectBeingHeld_rb.freezeRotation = false;
            currentObjectBeingHeld_collider.enabled= true;
            currentObjectBeingHeld.transform.position = currentObjectBeingHeld.transform.position;
            currentObjectBeingHeld_rb.velocity = Vector3.zero;
            grabIndex = 0;

            jankPrevented = false;
        }
    }

    /// <summary>
    /// cutterHost calls this after an insertion, and the Z key does too. StopAllCoroutines cancels
    /// a pending jankPreventer so it cannot set jankPrevented after this reset.
    /// </summary>
    public void destroyObject()
    {
        StopAllCoroutines();
        Destroy(currentObjectBeingHeld);
        currentObjectBeingHeld = null;
        currentObjectBeingHeld_rb = null;
        currentObjectBeingHeld_collider = null;
        jankPrevented = false;
        grabIndex = 0;
    }

    /// <summary>
    /// Puts a new money piece straight into state 1 with no raycast; its name 'stack money' leaves
    /// the cutter counts alone.
    /// </summary>
    public void briefcaseGrab_money()
    {
        currentObjectBeingHeld = GameObject.Instantiate(singleOriginal_money);
        currentObjectBeingHeld_rb = currentObjectBeingHeld.GetComponent<Rigidbody>();
        currentObjectBeingHeld_collider = currentObjectBeingHeld.GetComponent<MeshCollider>();

        currentObjectBeingHeld.name = "stack money";

        grabIndex = 1;

        speaker_player.PlayOneShot(sound_grab);

        StartCoroutine(jankPreventer());
    }

    public IEnumerator jankPreventer()
    {
        yield return new WaitForSeconds(0.1f);

        jankPrevented = true;
    }

    public void getCrateInfo()
    {

    }
}
