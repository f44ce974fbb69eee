/*
 * Runs a pounder machine from E presses on its handle and switch, as reported by
 * interactionMainframe's tag. The switch starts poundingTest only when the hatch is closed, the
 * slot is empty and exactly five units of dust are loaded; any other switch press just clicks. The
 * coroutine beeps, pounds amountOfTimesToPound times, empties the dust and spawns a blank paper
 * stack. That stack's name makes grabObject clear paperIsInSlot when it is taken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pounderHost : MonoBehaviour
{
    [SerializeField] public interactionMainframe interactionScript;
    [SerializeField] public grabObject grabScript;

    [SerializeField] public GameObject paperStackSpawnLocation;
    [SerializeField] public GameObject paperStackOriginal;
    [SerializeField] public GameObject paperStackSpawned;

    [SerializeField] public AudioSource speaker_standalone;
    [SerializeField] public AudioSource speaker_pounder;

    [SerializeField] public AudioClip sound_closehatch;
    [SerializeField] public AudioClip sound_openhatch;
    [SerializeField] public AudioClip sound_pounderswitch;
    [SerializeField] public AudioClip sound_pounderdown;
    [SerializeField] public AudioClip sound_pounderup;
    [SerializeField] public AudioClip sound_pounderbeepstart;
    [SerializeField] public AudioClip sound_pounderbeepfinish;
    [SerializeField] public AudioClip sound_givepaper;

    [SerializeField] public float poundDelay = 0.2f;
    [SerializeField] public int amountOfTimesToPound = 12;
    /// <summary>
    /// Filled by other code; pounderFull is recomputed from it every frame.
    /// </summary>
    public int amountOfDustInPounder;

    public bool pounderFull;
    public bool currentlyPounding;
    public int amountOfTimesPounded;
    public bool poundIntroFinished;

    public bool paperIsInSlot;

    public ParticleSystem particle_poundexhaust;

    [SerializeField] public GameObject hatch;
    [SerializeField] public GameObject pounder;
    [SerializeField] public GameObject trig_hatchintake;

    public bool hatchOpen;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown("e"))
        {
            // The hatch opens only while idle, but it can be closed at any time.
            if(interactionScript.interactionString == "pounder handle" && hatchOpen == false && currentlyPounding == false)
            {
                hatchOpen = true;
                speaker_standalone.PlayOneShot(sound_openhatch);
            }

            else if(interactionScript.interactionString == "pounder handle" && hatchOpen == true)
            {
                hatchOpen = false;
                speaker_standalone.PlayOneShot(sound_closehatch);
            }

            if(interactionScript.interactionString == "pounder switch" && hatchOpen == false && currentlyPounding == false && paperIsInSlot == false && pounderFull == true)
            {
                currentlyPounding = true;
                StartCoroutine(poundingTest());
                speaker_standalone.PlayOneShot(sound_pounderswitch);
            }

            else if(interactionScript.interactionString == "pounder switch" && currentlyPounding == true)
            {
                speaker_standalone.PlayOneShot(sound_pounderswitch);
            }

            else if(interactionScript.interactionString == "pounder switch" && hatchOpen == true)
            {
                speaker_standalone.PlayOneShot(sound_pounderswitch);
            }
        }

        // The test is for equality, so 6 units would leave pounderFull false.
        if(amountOfDustInPounder == 5)
        {
            pounderFull = true;
        }

        else
        {
            pounderFull = false;
        }

        if(hatchOpen == true)
        {
            hatch.transform.localRotation = Quaternion.Euler(0f, 8.5f, 0f);
        }

        else
        {
            hatch.transform.localRotation = Quaternion.Euler(0f, 61f, 0f);
        }
    }

    public IEnumerator poundingTest()
    {
        // Each pass either plays the 3-second intro once or makes one stroke lasting 2 ×
        // poundDelay; with the defaults, 12 strokes take about 4.8 seconds after the intro.
        while(currentlyPounding)
        {
            if(poundIntroFinished == false)
            {
                yield return new WaitForSeconds(1f);
                speaker_pounder.PlayOneShot(sound_pounderbeepstart);
                yield return new WaitForSeconds(2f);
                poundIntroFinished = true;
            }

            else if(poundIntroFinished == true)
            {
                speaker_pounder.PlayOneShot(sound_pounderdown);
                particle_poundexhaust.Play();
                amountOfTimesPounded ++;
                pounder.transform.localPosition = new Vector3(0.002992091f, 0.00233f, -0.01271f);
                yield return new WaitForSeconds(poundDelay);
                speaker_pounder.PlayOneShot(sound_pounderup);
                pounder.transform.localPosition = new Vector3(0.002992091f, 0.00233f, -0.02625f);
                yield return new WaitForSeconds(poundDelay);
                yield return null;
            }

            // This is checked after every pass, the intro pass included; with amountOfTimesToPound
            // at 0 it matches right after the intro.
            if(amountOfTimesPounded == amountOfTimesToPound)
            {
                amountOfTimesPounded = 0;
                amountOfDustInPounder = 0;
                poundIntroFinished = false;
                
                // The ram is left in its down position after the finish.
                pounder.transform.localPosition = new Vector3(0.002992091f, 0.00233f, -0.01271f);
                yield return new WaitForSeconds(1f);
                speaker_pounder.PlayOneShot(sound_pounderbeepfinish);
                yield return new WaitForSeconds(2f);

                paperStackSpawned = GameObject.Instantiate(paperStackOriginal);

                paperStackSpawned.transform.position = paperStackSpawnLocation.transform.position;
                paperStackSpawned.transform.rotation = paperStackSpawnLocation.transform.rotation;

                // Keeps the switch locked until grabObject picks the stack up and clears this
                // flag.
                paperIsInSlot = true;

                paperStackSpawned.name = "paper stack blank in pounder";

                speaker_pounder.PlayOneShot(sound_givepaper);

                // Ends the while loop, so the coroutine finishes after this pass.
                currentlyPounding = false;
                pounderFull = false;
            }
            
        }

        yield return null;
    }
}
