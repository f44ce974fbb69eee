/*
 * Runs a shredder machine that the player works with the E key through a power switch, a crate
 * intake and a log intake. A held crate put into the intake is destroyed and replaced by a
 * kinematic copy parked in the intake, with its dust count copied across. A log fed in while the
 * shredder is powered becomes a kinematic child of a scaler object whose animator plays the
 * shredding. When that animator is in its standby state and no interruption is flagged, the log is
 * destroyed, a loose log is spawned at the respawn point, and an inserted crate gains one dust
 * unit, up to five. Each frame, the spinner animations, switch angle, background loop, intake
 * trigger and crate dust mesh are set from the flags.
 */
using UnityEngine;

public class shredderHost : MonoBehaviour
{
    public interactionMainframe interactionScript;
    public grabObject grabScript;
    public AudioSource speaker_standalone;
    public AudioSource speaker_shredder;
    public AudioSource speaker_shredder2;
    public ParticleSystem particle_logintake;
    public ParticleSystem particle_crateintake;
    public AudioClip sound_shredderswitch;
    public AudioClip sound_shredding;
    public AudioClip sound_insertcrate;
    /// <summary>
    /// True from crate insertion onward; it disables the intake trigger and enables the per-frame
    /// dust scaling at the end of Update.
    /// </summary>
    public bool crateInserted;
    public bool logInserted;
    public bool shredderEnabled;
    /// <summary>
    /// Set when the shredder is switched off mid-shred and cleared only when it is switched back
    /// on, so the completion block skips any crate dust increment and log respawn in between.
    /// </summary>
    bool interrupted;
    public Animator spinner1_anim;
    public Animator spinner2_anim;
    public Animator logShredScaler_anim;
    public GameObject trig_crateinsert;
    public GameObject shredderSwitch;
    public GameObject crateInsertLocation;
    public GameObject logInsertLocation;
    public GameObject logInsertLocation_false;
    public GameObject logShredScaler;
    public GameObject crateOriginal;
    public GameObject crateSpawned;
    public Rigidbody crateSpawned_rb;
    public GameObject crateSpawnedDustScaler;
    public GameObject logOriginal;
    public GameObject logSpawned;
    public Rigidbody logSpawned_rb;
    public GameObject crateInShredder;
    public GameObject crateBeingHeld;
    public crateHost crateScript;
    public GameObject logRespawnLocation;
    public GameObject logRespawnOriginal;
    public GameObject logRespawned;
    public Rigidbody logRespawned_rb;
    /// <summary>
    /// Filled by getCrateInfo from the held crate's crateHost before that crate is destroyed.
    /// </summary>
    public int amountOfDustInCrate_received;
    /// <summary>
    /// Dust count that drives the scale of the spawned crate's dust mesh, from 0 to 5.
    /// </summary>
    public int crateDustAmount_shredder;
    /// <summary>
    /// Starts true; the off branch clears it every frame, and the on branch starts the background
    /// loop only while it is false, so Play is not restarted every frame.
    /// </summary>
    bool backgroundsound_FS = true;
    /// <summary>
    /// Blocks feeding a second log until the current one finishes or is ejected by switching off.
    /// </summary>
    public bool logFinishedShredding = true;
    // Start is called before the first frame update
    void Start()
    {
        // Reset here so a log can be fed right after the scene loads, whatever value the inspector
        // holds.
        logFinishedShredding = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("e")){
            // Pressing E while looking at the switch flips power and plays the click; the log
            // ejection check further down runs in the same key press.
            if (interactionScript.interactionString == "shredder switch" ){
                {
                    if (shredderEnabled == false){
                        // Switching on clears any earlier interruption, so later completions again
                        // add dust and respawn logs.
                        interrupted = false;
                        shredderEnabled = true;
                        speaker_standalone.PlayOneShot(sound_shredderswitch);
                    }
                    else 
                    if (shredderEnabled == true){
                        
                        shredderEnabled = false;
                        speaker_standalone.PlayOneShot(sound_shredderswitch);
                    }
                }
            }

            // The && chain reads the held object's name only after the intake check passes. The
            // crate can be inserted only once, because nothing in this class sets crateInserted
            // back to false.
            if (interactionScript.interactionString == "crate intake"  && grabScript.currentObjectBeingHeld.name == "crate" && crateInserted == false){
                speaker_standalone.PlayOneShot(sound_insertcrate);
                crateInserted = true;
                crateSpawned = Instantiate(crateOriginal);
                crateSpawned_rb = crateSpawned.GetComponent<Rigidbody>();
                crateScript = grabScript.currentObjectBeingHeld.GetComponent<crateHost>();
                // Must run before destroyObject below, because getCrateInfo reads the dust count
                // from the object still being held.
                getCrateInfo();
                crateDustAmount_shredder = amountOfDustInCrate_received;
                // The dust mesh is taken as the first child of the spawned crate, so the crate
                // prefab's child order matters.
                crateSpawnedDustScaler = crateSpawned.transform.GetChild(0).gameObject;
                crateSpawned_rb.isKinematic = true;
                crateSpawned.transform.position = crateInsertLocation.transform.position;
                crateSpawned.transform.rotation = crateInsertLocation.transform.rotation;
                crateSpawned.name = "crate in shredder intake";
                grabScript.destroyObject();
            }

            // logFinishedShredding keeps a new log out until the scaler returns to standby or the
            // shredder is switched off.
            if (interactionScript.interactionString == "log intake" && grabScript.currentObjectBeingHeld.name == "log"  && logInserted == false && logFinishedShredding == true){
                if (shredderEnabled == true){
                    logInserted = true;
                    logFinishedShredding = false;
                    logSpawned = Instantiate(logOriginal);
                    logSpawned.tag = "undefined";
                    logSpawned.transform.position = logInsertLocation.transform.position;
                    logSpawned.transform.rotation = logInsertLocation.transform.rotation;
                    logSpawned_rb = logSpawned.GetComponent<Rigidbody>();
                    logSpawned_rb.isKinematic = true;
                    logSpawned.name = "log in shredder";
                    // Parenting to the scaler makes the scaler's animated transform move the log
                    // along with it.
                    logSpawned.transform.parent = logShredScaler.transform;
                    logShredScaler_anim.SetBool("shredding", true);
                    grabScript.destroyObject();
                    speaker_shredder2.PlayOneShot(sound_shredding);
                    particle_crateintake.Play();
                    particle_logintake.Play();
                }
                else 
                if (shredderEnabled == false){
                    logInserted = false;
                    logSpawned = Instantiate(logOriginal);
                    logSpawned.transform.position = logInsertLocation_false.transform.position;
                    logSpawned.transform.rotation = logInsertLocation_false.transform.rotation;
                    logSpawned_rb = logSpawned.GetComponent<Rigidbody>();
                    logSpawned_rb.isKinematic = false;
                    logSpawned.name = "log";
                    grabScript.destroyObject();
                }


                //log interaction
            }
            //This check is checking to see if I accidentally switch the shredder off while the log is being inserted
            //I use the interrupted bool to make sure that it doesn't have an effect on the crate currently being inserted
            if (logInserted == true && shredderEnabled == false){
                speaker_shredder2.Stop();
                interrupted = true;
                // The log is detached from the scaler before it is destroyed, and its replacement
                // is spawned at the reject location with physics on.
                logSpawned.transform.parent = null;
                Destroy(logSpawned);
                logInserted = false;
                logFinishedShredding = true;
                logSpawned = Instantiate(logOriginal);
                logShredScaler_anim.SetBool("shredding", false);
                logSpawned.transform.position = logInsertLocation_false.transform.position;
                logSpawned.transform.rotation = logInsertLocation_false.transform.rotation;
                logSpawned_rb = logSpawned.GetComponent<Rigidbody>();
                logSpawned_rb.isKinematic = false;
                logSpawned.name = "log";
                particle_crateintake.Stop();
                particle_logintake.Stop();
                // The fields are cleared so the ejected log is no longer tracked as the log inside
                // the shredder.
                logSpawned = null;
                logSpawned_rb = null;
            }
        }

        //this is basically enabling/disabling the crate intake "floor"
        if (crateInserted == false)
        {
            // The intake trigger is live only while no crate sits in the intake.
            trig_crateinsert.SetActive(true);
        }
        else 
        if (crateInserted == true){
            trig_crateinsert.SetActive(false);
        }

        //animations
        if (shredderEnabled == true)
        {
            spinner1_anim.SetBool("spinner1_on", true);
            spinner2_anim.SetBool("spinner2_on", true);
            // The switch model is set to -203 degrees around Z when on and -155 when off.
            shredderSwitch.transform.localRotation = Quaternion.Euler(-90f, 0, -203);
            if (backgroundsound_FS == false){
                speaker_shredder.Play();
                backgroundsound_FS = true;
            }
        }
        else
        if (shredderEnabled == false)
        {
            backgroundsound_FS = false;
            speaker_shredder.Stop();
            spinner1_anim.SetBool("spinner1_on", false);
            spinner2_anim.SetBool("spinner2_on", false);
            shredderSwitch.transform.localRotation = Quaternion.Euler(-90, 0, -155);
        }

        //this is the summary of everything that happens when the shredder scaler animation has reached its end, transfers the log into a new object, deletes the original
        if (logShredScaler_anim.GetCurrentAnimatorStateInfo(0).IsName("shredscaler_standby") && interrupted == false)
        {
            logFinishedShredding = true;
            logInserted = false;
            logShredScaler_anim.SetBool("shredding", false);

            // Dust is added only when a crate is present; with no crate, the log is still consumed
            // and respawned.
            if (crateInserted == true)
            {
                crateInShredder = crateSpawned;
                crateScript = crateInShredder.GetComponent<crateHost>();
                // The count is capped at five: with 4 it becomes 5, and with 5 it stays 5.
                if (crateScript.amountOfDustInCrate < 5)
                {
                    crateScript.amountOfDustInCrate = crateScript.amountOfDustInCrate + 1;
                }
                // The shredder's count is replaced with the spawned crate's own crateHost value,
                // so that component now holds the count.
                crateDustAmount_shredder = crateScript.amountOfDustInCrate;
            }

            Destroy(logSpawned);
            logRespawned = Instantiate(logRespawnOriginal);
            logRespawned_rb = logRespawned.GetComponent<Rigidbody>();
            logRespawned.transform.position = logRespawnLocation.transform.position;
            logRespawned.transform.rotation = logRespawnLocation.transform.rotation;
            logRespawned_rb.isKinematic = false;
            logRespawned.name = "log";
        }

        //crate dust level scaling
        if (crateInserted == true){
            if (crateDustAmount_shredder == 0)
            {
                crateSpawnedDustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0);
            }
            else
            if (crateDustAmount_shredder == 1)
            {
                crateSpawnedDustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0035f);
            }
            else
            if (crateDustAmount_shredder == 2)
            {
                crateSpawnedDustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.005f);
            }
            else
            if (crateDustAmount_shredder == 3)
            {
                crateSpawnedDustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0077f);
            }
            else
            if (crateDustAmount_shredder == 4)
            {
                crateSpawnedDustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0114f);
            }
            else
            if (crateDustAmount_shredder == 5)
            {
                crateSpawnedDustScaler.transform.localScale = new Vector3(0.0182042f, 0.0182042f, 0.0152f);
            }
        }
    }

    /// <summary>
    /// Caches the held object and its crateHost without copying the dust count.
    /// </summary>
    public void sendCrateInfo ()
    {
        crateBeingHeld = grabScript.currentObjectBeingHeld;
        crateScript = crateBeingHeld.GetComponent<crateHost>();
    }

    /// <summary>
    /// Like sendCrateInfo, but also copies the held crate's dust count into
    /// amountOfDustInCrate_received.
    /// </summary>
    public void getCrateInfo()
    {
        crateBeingHeld = grabScript.currentObjectBeingHeld;
        crateScript = crateBeingHeld.GetComponent<crateHost>();
        amountOfDustInCrate_received = crateScript.amountOfDustInCrate;
    }
}
