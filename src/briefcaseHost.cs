/*
 * Runs a briefcase that the player opens, closes and fills with money stacks by aiming the camera
 * at its parts and pressing keys. Each frame, Update casts a ray from playerCamera, and what the
 * ray hits decides what a key press does: E toggles the lid or a latch, or inserts the held stack,
 * and a click takes a stack back out. Inserting goes through spawn_money, which places a copy of
 * singleOriginal_money at the next free spawn point. Taking goes through destroy_money, which
 * removes the newest one, so stacks go in and come out last-in, first-out, with amountInCase_money
 * as the count. Start must run first, since it finds every part by fixed child indices.
 */
using UnityEngine;
using TMPro;

public class briefcaseHost : MonoBehaviour
{
    public interactionMainframe interactionScript;

    public grabObject grabScript;

    public storyHost storyScript;

    public Camera playerCamera;

    /// <summary>
    /// True while the camera ray is on trig_intake and the story end has not been reached. Update
    /// recomputes it just before the insert check, so a press uses the current frame's aim.
    /// </summary>
    public bool canInsert;

    /// <summary>
    /// Reach of the camera ray in world units; parts farther away than this cannot be opened,
    /// latched, filled or emptied.
    /// </summary>
    public float insertDistance = 5;

    public float briefcaseIndex;

    public AudioSource speaker_briefcase;

    public AudioSource speaker_player;

    public AudioClip sound_insertstack;

    public AudioClip sound_closecase;

    public AudioClip sound_opencase;

    public AudioClip sound_latchopen;

    public AudioClip sound_latchclose;

    public GameObject briefcase;

    public GameObject trig_intake;

    /// <summary>
    /// Collider the ray must hit to open or close the lid; its parent caseHinge_true is the object
    /// that actually rotates.
    /// </summary>
    public GameObject caseHinge;

    public GameObject caseHinge_true;

    /// <summary>
    /// Rotated pivots for the two latches; caseLatch1 and caseLatch2 are the colliders the ray must
    /// hit.
    /// </summary>
    public GameObject caseLatch1_true;

    public GameObject caseLatch2_true;

    public GameObject caseLatch1;

    public GameObject caseLatch2;

    /// <summary>
    /// Template that spawn_money copies for each stack placed in the case.
    /// </summary>
    public GameObject singleOriginal_money;

    public GameObject singleOriginal_paper;

    /// <summary>
    /// Lid and latch state. Update reads these flags to pick a branch, and whenever one changes it
    /// rotates the matching pivot, so the visuals follow the flags.
    /// </summary>
    public bool briefcaseClosed;

    public bool briefcaseLatched1;

    public bool briefcaseLatched2;
 
    /// <summary>
    /// Markers whose position and rotation place stack N; marker N is child N of the briefcase
    /// model.
    /// </summary>
    public GameObject singleStack_spawn1;

    public GameObject singleStack_spawn2;

    public GameObject singleStack_spawn3;

    public GameObject singleStack_spawn4;
    
    public GameObject singleStack_spawn5;

    public GameObject singleStack_spawn6;

    public GameObject singleStack_spawn7;

    public GameObject singleStack_spawn8;
    
    public GameObject singleStack_spawn9;

    public GameObject singleStack_spawn10;

    public GameObject singleStack_spawn11;

    public GameObject singleStack_spawn12;

    /// <summary>
    /// Stack placed in slot N, set by spawn_money and destroyed by destroy_money when N equals the
    /// count.
    /// </summary>
    public GameObject singleStack_money1;

    public GameObject singleStack_money2;

    public GameObject singleStack_money3;

    public GameObject singleStack_money4;

    public GameObject singleStack_money5;

    public GameObject singleStack_money6;

    public GameObject singleStack_money7;

    public GameObject singleStack_money8;

    public GameObject singleStack_money9;

    public GameObject singleStack_money10;

    public GameObject singleStack_money11;

    public GameObject singleStack_money12;

    public GameObject singleStack_paper1;

    public GameObject singleStack_paper2;

    public GameObject singleStack_paper3;

    public GameObject singleStack_paper4;
    
    public GameObject singleStack_paper5;

    public GameObject singleStack_paper6;

    public GameObject singleStack_paper7;

    public GameObject singleStack_paper8;
    
    public GameObject singleStack_paper9;

    public GameObject singleStack_paper10;

    public GameObject singleStack_paper11;

    public GameObject singleStack_paper12;

    /// <summary>
    /// Collider of the most recently spawned stack, held only long enough to disable it.
    /// </summary>
    public MeshCollider stack_collider;

    /// <summary>
    /// Number of stacks in the case, from 0 to 12. spawn_money raises it by one and destroy_money
    /// lowers it by one.
    /// </summary>
    public int amountInCase_money;

    public int amountInCase_paper;

    /// <summary>
    /// Set once the count reaches 12.
    /// </summary>
    public bool briefCaseFilled;

    void Start()
    {
        // Every part is found by fixed child index, so reordering the children of the briefcase
        // model or of its first child breaks these lookups. The lid (child 0 of the model) holds
        // latch pivots 0 and 1, the hinge collider 2 and latch colliders 3 and 4; children 1 to 12
        // are the spawn points and child 13 is the intake trigger.
        briefcase = transform.GetChild(0).gameObject;
        trig_intake = transform.GetChild(0).GetChild(13).gameObject;
        caseHinge = transform.GetChild(0).GetChild(0).GetChild(2).gameObject;
        caseHinge_true = transform.GetChild(0).GetChild(0).gameObject;
        caseLatch1 = transform.GetChild(0).GetChild(0).GetChild(3).gameObject;
        caseLatch2 = transform.GetChild(0).GetChild(0).GetChild(4).gameObject;
        caseLatch1_true = transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        caseLatch2_true = transform.GetChild(0).GetChild(0).GetChild(1).gameObject;

        singleStack_spawn1 = transform.GetChild(0).GetChild(1).gameObject;
        singleStack_spawn2 = transform.GetChild(0).GetChild(2).gameObject;
        singleStack_spawn3 = transform.GetChild(0).GetChild(3).gameObject;
        singleStack_spawn4 = transform.GetChild(0).GetChild(4).gameObject;
        singleStack_spawn5 = transform.GetChild(0).GetChild(5).gameObject;
        singleStack_spawn6 = transform.GetChild(0).GetChild(6).gameObject;
        singleStack_spawn7 = transform.GetChild(0).GetChild(7).gameObject;
        singleStack_spawn8 = transform.GetChild(0).GetChild(8).gameObject;
        singleStack_spawn9 = transform.GetChild(0).GetChild(9).gameObject;
        singleStack_spawn10 = transform.GetChild(0).GetChild(10).gameObject;
        singleStack_spawn11 = transform.GetChild(0).GetChild(11).gameObject;
        singleStack_spawn12 = transform.GetChild(0).GetChild(12).gameObject;

        // The case starts shut and latched, and the pivots are zeroed to match, since 0 is the
        // closed angle Update uses for both the lid and the latches.
        briefcaseClosed = true;
        briefcaseLatched1 = true;
        briefcaseLatched2 = true;

        caseHinge_true.transform.localRotation = Quaternion.Euler(0, 0, 0);
        caseLatch1_true.transform.localRotation = Quaternion.Euler(0, 0, 0);
        caseLatch2_true.transform.localRotation = Quaternion.Euler(0, 0, 0);

    }

    void Update()
    {
        RaycastHit hit;
        // Nothing below except the fill check runs unless the ray hits some collider within
        // insertDistance; every action then compares that hit with one part.
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, insertDistance))
        {
            // A left click on the intake with grabScript.grabIndex at 0 takes the top stack out.
            // This check sits outside the endReached test, so stacks can still be taken after the
            // end. briefcaseGrab_money is called before destroy_money lowers the count.
            if (Input.GetMouseButtonDown(0) && hit.collider.gameObject == trig_intake && grabScript.grabIndex == 0 && amountInCase_money > 0)
            {
                grabScript.briefcaseGrab_money();
                destroy_money();
            }

            if (storyScript.endReached == false)
            {
                // The lid and latches respond to E only before the story end.
                if (Input.GetKeyDown("e")) //open and close briefcase
                {
                    // The lid opens to 115 degrees only when both latches are open. When the lid
                    // is closed but a latch is still shut, neither branch matches and the press
                    // does nothing. The else keeps a single press from opening and then closing
                    // the lid in the same frame.
                    if (hit.collider.gameObject == caseHinge && briefcaseClosed == true && briefcaseLatched1 == false && briefcaseLatched2 == false)
                    {
                        briefcaseClosed = false;
                        caseHinge_true.transform.localRotation = Quaternion.Euler(115, 0, 0);
                        speaker_player.PlayOneShot(sound_opencase);
                    }
                    else if (hit.collider.gameObject == caseHinge && briefcaseClosed == false)
                    {
                        // Closing does not check the latches, so the lid can shut while they are
                        // open.
                        briefcaseClosed = true;
                        caseHinge_true.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        speaker_player.PlayOneShot(sound_closecase);
                    }

                    // Each latch toggles on its own between 0 (shut) and -180 degrees (open),
                    // whether the lid is open or closed. The else again stops one press from
                    // flipping it twice.
                    if (hit.collider.gameObject == caseLatch1 && briefcaseLatched1 == false)
                    {
                        briefcaseLatched1 = true;
                        caseLatch1_true.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        speaker_player.PlayOneShot(sound_latchclose);
                    }
                    else if (hit.collider.gameObject == caseLatch1 && briefcaseLatched1 == true)
                    {
                        briefcaseLatched1 = false;
                        caseLatch1_true.transform.localRotation = Quaternion.Euler(-180, 0, 0);
                        speaker_player.PlayOneShot(sound_latchopen);
                    }

                    if (hit.collider.gameObject == caseLatch2 && briefcaseLatched2 == false)
                    {
                        briefcaseLatched2 = true;
                        caseLatch2_true.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        speaker_player.PlayOneShot(sound_latchclose);
                    }
                    else if (hit.collider.gameObject == caseLatch2 && briefcaseLatched2 == true)
                    {
                        briefcaseLatched2 = false;
                        caseLatch2_true.transform.localRotation = Quaternion.Euler(-180, 0, 0);
                        speaker_player.PlayOneShot(sound_latchopen);
                    }
                }

                // Aiming anywhere else clears canInsert. When the ray misses everything, this
                // block does not run and the flag keeps its last value.
                if (hit.collider.gameObject == trig_intake)
                {
                    canInsert = true;
                }
                else
                {
                    canInsert = false;
                }

            }
            else if(canInsert == true)
            {
                // Once the end is reached, insertion stays off for as long as endReached is true.
                canInsert = false;
            }

            // Inserting needs E, aim at the intake, a held object named exactly "stack money", and
            // a free slot; at 12 the press is ignored. Placed copies are renamed, so they never
            // match this name.
            if (Input.GetKeyDown("e") && canInsert == true && grabScript.currentObjectBeingHeld != null && grabScript.currentObjectBeingHeld.name == "stack money" && amountInCase_money < 12)
            {
                speaker_player.PlayOneShot(sound_insertstack);
                spawn_money();
            }
        }

        // Checked every frame, even when the ray hits nothing.
        if(amountInCase_money == 12)
        {
            briefCaseFilled = true;
        }
    }

    void destroy_money()
    {
        // Removes the stack whose slot equals the count, then lowers the count, so the last stack
        // placed is the first taken. For example, with 7 stacks singleStack_money7 is destroyed
        // and the count becomes 6. At 0 no branch matches and nothing changes.
        if (amountInCase_money == 12)
        {
            Destroy(singleStack_money12);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 11)
        {
            Destroy(singleStack_money11);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 10)
        {
            Destroy(singleStack_money10);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 9)
        {
            Destroy(singleStack_money9);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 8)
        {
            Destroy(singleStack_money8);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 7)
        {
            Destroy(singleStack_money7);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 6)
        {
            Destroy(singleStack_money6);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 5)
        {
            Destroy(singleStack_money5);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 4)
        {
            Destroy(singleStack_money4);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 3)
        {
            Destroy(singleStack_money3);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 2)
        {
            Destroy(singleStack_money2);
            amountInCase_money -= 1;
        }
        else if (amountInCase_money == 1)
        {
            Destroy(singleStack_money1);
            amountInCase_money -= 1;
        }
    }

    void spawn_money()
    {
        // With n stacks, builds stack n+1 at spawn point n+1. For example, with 3 stacks it
        // creates singleStack_money4 at singleStack_spawn4 and the count becomes 4. At 12 no
        // branch matches. Every branch repeats the same steps, so a change to one needs the same
        // change in all twelve.
        if (amountInCase_money == 0)
        {
            singleStack_money1 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money1.GetComponent<MeshCollider>();
            // A disabled collider is not hit by raycasts, so the camera ray does not stop on the
            // placed copy.
            stack_collider.enabled = false;
            singleStack_money1.transform.position = singleStack_spawn1.transform.position;
            singleStack_money1.transform.rotation = singleStack_spawn1.transform.rotation;
            // The new name keeps the copy from matching the "stack money" test in Update.
            singleStack_money1.name = "stack money in briefcase";
            // Position and rotation are set in world space first. Assigning the parent afterwards
            // keeps them, and the stack then moves with the briefcase.
            singleStack_money1.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            // grabScript.destroyObject() is called only after the copy is placed and counted.
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 1)
        {
            singleStack_money2 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money2.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money2.transform.position = singleStack_spawn2.transform.position;
            singleStack_money2.transform.rotation = singleStack_spawn2.transform.rotation;
            singleStack_money2.name = "stack money in briefcase";
            singleStack_money2.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 2)
        {
            singleStack_money3 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money3.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money3.transform.position = singleStack_spawn3.transform.position;
            singleStack_money3.transform.rotation = singleStack_spawn3.transform.rotation;
            singleStack_money3.name = "stack money in briefcase";
            singleStack_money3.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 3)
        {
            singleStack_money4 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money4.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money4.transform.position = singleStack_spawn4.transform.position;
            singleStack_money4.transform.rotation = singleStack_spawn4.transform.rotation;
            singleStack_money4.name = "stack money in briefcase";
            singleStack_money4.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 4)
        {
            singleStack_money5 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money5.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money5.transform.position = singleStack_spawn5.transform.position;
            singleStack_money5.transform.rotation = singleStack_spawn5.transform.rotation;
            singleStack_money5.name = "stack money in briefcase";
            singleStack_money5.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 5)
        {
            singleStack_money6 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money6.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money6.transform.position = singleStack_spawn6.transform.position;
            singleStack_money6.transform.rotation = singleStack_spawn6.transform.rotation;
            singleStack_money6.name = "stack money in briefcase";
            singleStack_money6.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 6)
        {
            singleStack_money7 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money7.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money7.transform.position = singleStack_spawn7.transform.position;
            singleStack_money7.transform.rotation = singleStack_spawn7.transform.rotation;
            singleStack_money7.name = "stack money in briefcase";
            singleStack_money7.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 7)
        {
            singleStack_money8 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money8.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money8.transform.position = singleStack_spawn8.transform.position;
            singleStack_money8.transform.rotation = singleStack_spawn8.transform.rotation;
            singleStack_money8.name = "stack money in briefcase";
            singleStack_money8.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 8)
        {
            singleStack_money9 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money9.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money9.transform.position = singleStack_spawn9.transform.position;
            singleStack_money9.transform.rotation = singleStack_spawn9.transform.rotation;
            singleStack_money9.name = "stack money in briefcase";
            singleStack_money9.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 9)
        {
            singleStack_money10 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money10.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money10.transform.position = singleStack_spawn10.transform.position;
            singleStack_money10.transform.rotation = singleStack_spawn10.transform.rotation;
            singleStack_money10.name = "stack money in briefcase";
            singleStack_money10.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 10)
        {
            singleStack_money11 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money11.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money11.transform.position = singleStack_spawn11.transform.position;
            singleStack_money11.transform.rotation = singleStack_spawn11.transform.rotation;
            singleStack_money11.name = "stack money in briefcase";
            singleStack_money11.transform.parent = briefcase.transform;
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
        else if (amountInCase_money == 11)
        {
            singleStack_money12 = Instantiate(singleOriginal_money);
            stack_collider = singleStack_money12.GetComponent<MeshCollider>();
            stack_collider.enabled = false;
            singleStack_money12.transform.position = singleStack_spawn12.transform.position;
            singleStack_money12.transform.rotation = singleStack_spawn12.transform.rotation;
            singleStack_money12.name = "stack money in briefcase";
            singleStack_money12.transform.parent = briefcase.transform;
            // Filling slot 12 makes Update set briefCaseFilled on its next pass.
            amountInCase_money += 1;
            grabScript.destroyObject();
        }
    }
}
