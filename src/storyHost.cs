/*
 * Sequences the scene's story: a controls screen, a timed intro cutscene, a countdown shown as a
 * clock running to midnight, and two endings. Start freezes the player. Unless the PlayerPrefs key
 * "player wants to restart" is 1, Update waits for space, then mainIntro plays the dialogue,
 * unlocks movement and starts the timer. The whole-minute value of the countdown picks the clock
 * text, and reaching zero minutes sets off the alarm and gameOver, whose y/n prompt writes that
 * key and reloads this scene or the menu. Filling, closing and latching the briefcase before
 * midnight stops the clock and sends the emissary forward, and handing the briefcase over runs
 * emissaryGoing and then endCutscene. Each _FS boolean makes its one-time trigger fire once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
public class storyHost : MonoBehaviour
{
    /// <summary>
    /// Update can start the intro only while this is true, so pressing space again cannot start a
    /// second mainIntro.
    /// </summary>
    bool thisIsFinished = true;
    public PlayerMovement playerMovementScript;
    public MouseLook mouseLookScript;
    public briefcaseHost briefCaseScript;
    public interactionMainframe interactionScript;
    public grabObject grabScript;
    public Camera playerCamera;
    public Canvas playerCanvas;
    public Camera endingCamera;
    public Canvas endingCanvas;
    public GameObject emissaryHand;
    public Animator spacebarHint_animator;
    public Animator emissary_animator;
    public Animator endtransition_animator;
    public Animator endtextshower_animator;
    public Animator endguy_animator;
    public Animator endcreditsblocker_animator;

    public GameObject endingText;
    public GameObject endingTextShower;
    public bool playerHasReadControls;
    public GameObject controlsIntro;
    public GameObject controlsAlone;
    /// <summary>
    /// The inspector value is replaced in Start, which always sets 16 minutes.
    /// </summary>
    public float startingTime = 15;
    public AudioSource speaker_ambience;
    public AudioSource speaker_voice;
    public AudioSource emissary_footsteps;
    public AudioSource speaker_alarm;
    public AudioSource speaker_standalone;
    public AudioSource speaker_dialogue;
    public AudioClip sound_d1_expecting120k;
    public AudioClip sound_d2_putmoneyinbriefcase;
    public AudioClip sound_d3_youhave15minutes;
    public GameObject text_d1_expecting12k;
    public GameObject text_d2_putmoneyinbriefcase;
    public GameObject text_d3_youhave15minutes;

    public AudioClip sound_hidecontrols;
    public AudioClip sound_lightswitch;
    public GameObject lowerLightParent;
    public GameObject digitalClock;
    public TMP_Text clock;
    public bool timerEnabled;
    public float currentTime;
    /// <summary>
    /// Whole minutes remaining, used to pick the clock text.
    /// </summary>
    public float currentTime_true;
    public bool endReached;
    public bool endReached_FS;
    public bool emissaryIsAtMiddle;
    public bool emissaryIsAtMiddle_FS;
    public bool midnightReached;
    public bool midnightReached_FS;
    public bool playerChoosingToContinue;
    public GameObject pose_standing;
    public GameObject pose_walking;
    public GameObject pose_bothhands;
    public GameObject pose_onehand;
    public AudioSource endingTheme;
    public GameObject pose_briefcase_walking;
    public GameObject pose_briefcase_standing;
    public GameObject pose_briefcase_onehand;
    public bool emissaryHasBriefcase;
    public GameObject wecantkeepthisupforever;
    // Start is called before the first frame update
    void Start()
    {
        startingTime = 16;
        // 16 × 60 gives 960 seconds on the countdown.
        startingTime = startingTime * 60;
        currentTime = startingTime;
        digitalClock.SetActive(false);
        thisIsFinished = true;
        disablePlayerControls();
        endingCanvas.enabled = false;
        endingCamera.enabled = false;
        emissaryHand.SetActive(false);
        wecantkeepthisupforever.SetActive(false);
        // GetInt returns 0 when the key is missing, so a first launch takes the space-to-start
        // path in Update. A restart skips the controls screen and starts the short intro at once.
        if (PlayerPrefs.GetInt("player wants to restart") == 1){
            controlsIntro.SetActive(false);
            StartCoroutine(mainIntro());
            enablePlayerLook();
            thisIsFinished = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt("player wants to restart") == 0){
            if (Input.GetKeyDown("space") && playerHasReadControls == false && thisIsFinished == true)//The game does not start until the player has read the controls information
            {//What this does is remove the controls text once the player has pressed space, 
                //and initiates the cutscene as well as the game's clock, also enables limited player movement
                //The limited movement basically lets the player look around, but can't move the character
                thisIsFinished = false;
                controlsIntro.SetActive(false);
                enablePlayerLook();
                StartCoroutine(mainIntro());
            }
        }

        // Once allowSpaceBar has run, holding space shows the controls overlay and releasing it
        // hides it.
        if (Input.GetKey("space") && playerHasReadControls == true){
            controlsAlone.SetActive(true);
        }
        if (Input.GetKeyUp("space") && playerHasReadControls == true){
            controlsAlone.SetActive(false);
        }

        if (timerEnabled == true){
            currentTime = currentTime - (1 * Time.deltaTime);
            // Truncates and then integer-divides into whole minutes. For example, 959.4 s gives
            // 959, then 15; 899 s gives 14; anything under 60 s gives 0.
            currentTime_true = (int)currentTime;
            currentTime_true = (int)currentTime_true/60;
            print(currentTime_true);
        }
        
        //This is the digital clock the player sees, I did it this way because time.time and all the similar ones don't support formatting
        if (timerEnabled == true)
        {
            // Minutes remaining map to the clock text: 15 shows 23:45, each lower minute adds one,
            // and 0 shows 00:00. Midnight is therefore reached when under 60 seconds remain, which
            // is 900 seconds after the timer starts.
            if (currentTime_true == 15)
            {
                //this effectively initalizes it so that the player can see the ingame clock once the timer is enabled
                clock.text = "23:45";
            }
            if (currentTime_true == 14)
            {
                clock.text = "23:46";
            }
            if (currentTime_true == 13)
            {
                clock.text = "23:47";
            }
            if (currentTime_true == 12)
            {
                clock.text = "23:48";
            }
            if (currentTime_true == 11)
            {
                clock.text = "23:49";
            }
            if (currentTime_true == 10)
            {
                clock.text = "23:50";
            }
            if (currentTime_true == 9)
            {
                clock.text = "23:51";
            }
            if (currentTime_true == 8)
            {
                clock.text = "23:52";
            }
            if (currentTime_true == 7)
            {
                clock.text = "23:53";
            }
            if (currentTime_true == 6)
            {
                clock.text = "23:54";
            }
            if (currentTime_true == 5)
            {
                clock.text = "23:55";
            }
            if (currentTime_true == 4)
            {
                clock.text = "23:56";
            }
            if (currentTime_true == 3)
            {
                clock.text = "23:57";
            }
            if (currentTime_true == 2)
            {
                clock.text = "23:58";
            }
            if (currentTime_true == 1)
            {
                clock.text = "23:59";
            }
            if (currentTime_true == 0)
            {//once it's midnight, the clock stops.
                clock.text = "00:00";
                midnightReached = true;
            }
        }

        // The alarm and gameOver start on the first frame that midnight is seen.
        if (midnightReached == true && midnightReached_FS == false){
            midnightReached_FS = true;
            speaker_alarm.Play();
            StartCoroutine(gameOver());
        }

        // The ending needs all four briefcase flags before midnight. Setting timerEnabled to false
        // freezes the countdown, so midnight can no longer be reached.
        if (midnightReached == false && briefCaseScript.briefCaseFilled == true && briefCaseScript.briefcaseClosed == true && briefCaseScript.briefcaseLatched1 == true && briefCaseScript.briefcaseLatched2 == true && endReached_FS == false){
            endReached_FS = true;
            timerEnabled = false;
            clock.text = "????";//the ending has been reached, the clock stalls and the player can now leave with the emissary
            endReached = true;
            StartCoroutine(endingScene());

        }

        // This flag is set once the emissary's animator enters its middle idle state, which comes
        // after endingScene starts the forward walk.
        if (emissary_animator.GetCurrentAnimatorStateInfo(0).IsName("emissary idle middle")){
            emissaryIsAtMiddle = true;
        }
        
        // On first arrival, the emissary's hand becomes available as an interaction target and the
        // walking pose changes to the one-hand pose.
        if (emissaryIsAtMiddle == true && emissaryIsAtMiddle_FS == false){
            emissaryHand.SetActive(true);
            emissaryIsAtMiddle_FS = true;
            emissary_footsteps.Stop();
            pose_onehand.SetActive(true);
            pose_walking.SetActive(false);
        }

        // Giving the held "briefcase main" to the emissary's hand removes it from the player and
        // starts the departure sequence.
        if (Input.GetKeyDown("e") && interactionScript.interactionString == "emissary hand" && grabScript.currentObjectBeingHeld.name == "briefcase main"){
            grabScript.destroyObject();
            emissaryHasBriefcase = true;
            StartCoroutine(emissaryGoing());
        }

        // Active only after gameOver sets playerChoosingToContinue. "y" stores 1 and reloads
        // "printer room", whose Start then takes the restart path, while "n" stores 0 and loads
        // the menu.
        if (playerChoosingToContinue == true)
        {
            if (Input.GetKeyDown("y")){
                PlayerPrefs.SetInt("player wants to restart", 1);
                SceneManager.LoadScene("printer room");
            }
            else 
            if (Input.GetKeyDown("n")){
                PlayerPrefs.SetInt("player wants to restart", 0);
                SceneManager.LoadScene("menu");
            }
        }

        // All three briefcase pose objects are shown or hidden together on every frame, according
        // to emissaryHasBriefcase.
        if (emissaryHasBriefcase == true){
            pose_briefcase_onehand.SetActive(true);
            pose_briefcase_standing.SetActive(true);
            pose_briefcase_walking.SetActive(true);
        }
        else
        {
            pose_briefcase_onehand.SetActive(false);
            pose_briefcase_standing.SetActive(false);
            pose_briefcase_walking.SetActive(false);
        }

    }

    /// <summary>
    /// After two seconds, sends the emissary forward with footsteps; Update then detects the
    /// arrival.
    /// </summary>
    public IEnumerator endingScene()
    {
        yield return new WaitForSeconds(2);
        emissary_animator.SetBool("emissaryGoingForward", true);
        emissary_footsteps.Play();
    }

    /// <summary>
    /// After one second, starts the fade. Three seconds later it shows the ending text and turns on
    /// the y/n prompt handled in Update.
    /// </summary>
    public IEnumerator gameOver()
    {
        yield return new WaitForSeconds(1);
        endtransition_animator.SetBool("started", true);
        yield return new WaitForSeconds(3);
        endingTextShower.SetActive(true);
        endingText.SetActive(true);
        endtextshower_animator.SetBool("starting", true);
        playerChoosingToContinue = true;
    }

    /// <summary>
    /// Over nine seconds, changes the emissary from one-hand to standing to walking and sends it
    /// backward, then starts endCutscene and stops the footsteps.
    /// </summary>
    public IEnumerator emissaryGoing(){
        yield return new WaitForSeconds(1);
        pose_onehand.SetActive(false);
        pose_standing.SetActive(true);
        yield return new WaitForSeconds(2);
        pose_standing.SetActive(false);
        pose_walking.SetActive(true);
        emissary_footsteps.Play();
        emissary_animator.SetBool("emissaryGoingBackward", true);
        yield return new WaitForSeconds(6);
        StartCoroutine(endCutscene());
        emissary_footsteps.Stop();
    }

    /// <summary>
    /// On a first run, the dialogue takes 27.5 seconds before the lights, clock, movement and timer
    /// come on, and each subtitle appears half a second after its clip starts. On a restart, this
    /// happens after one second.
    /// </summary>
    public IEnumerator mainIntro(){
        if (PlayerPrefs.GetInt("player wants to restart") == 0)
        {
            speaker_ambience.Play();
            yield return new WaitForSeconds(5);
            speaker_dialogue.PlayOneShot(sound_d1_expecting120k);
            yield return new WaitForSeconds(.5f);
            text_d1_expecting12k.SetActive(true);
            yield return new WaitForSeconds(4);
            text_d1_expecting12k.SetActive(false);
            yield return new WaitForSeconds(1);
            speaker_dialogue.PlayOneShot(sound_d2_putmoneyinbriefcase);
            yield return new WaitForSeconds(.5f);
            text_d2_putmoneyinbriefcase.SetActive(true);
            yield return new WaitForSeconds(7);
            text_d2_putmoneyinbriefcase.SetActive(false);
            yield return new WaitForSeconds(3);
            speaker_dialogue.PlayOneShot(sound_d3_youhave15minutes);
            yield return new WaitForSeconds(.5f);
            text_d3_youhave15minutes.SetActive(true);
            yield return new WaitForSeconds(4);
            text_d3_youhave15minutes.SetActive(false);
            yield return new WaitForSeconds(2);
            speaker_standalone.PlayOneShot(sound_lightswitch);
            lowerLightParent.SetActive(true);
            digitalClock.SetActive(true);
            enablePlayerControls();
            StartCoroutine(allowSpaceBar());
            timerEnabled = true;
            yield return new WaitForSeconds(3);
            spacebarHint_animator.SetBool("started", true);
        }
        else 
        if (PlayerPrefs.GetInt("player wants to restart")==1){
            speaker_ambience.Play();
            controlsIntro.SetActive(false);
            yield return new WaitForSeconds(1);
            speaker_standalone.PlayOneShot(sound_lightswitch);
            lowerLightParent.SetActive(true);
            digitalClock.SetActive(true);
            enablePlayerControls();
            StartCoroutine(allowSpaceBar());
            timerEnabled = true;
            yield return new WaitForSeconds(3);
            spacebarHint_animator.SetBool("started", true);
        }
    }

    /// <summary>
    /// Turns on the space-held controls overlay one second after this coroutine starts.
    /// </summary>
    public IEnumerator allowSpaceBar(){
        yield return new WaitForSeconds(1);
        playerHasReadControls = true;
    }

    /// <summary>
    /// With speed 0, footsteps off and looking disabled, the player is fully frozen until the intro
    /// begins.
    /// </summary>
    public void disablePlayerControls()
    {//this is for before the intro, basically so that the player cannot actually move around
        playerMovementScript.speed = 0;
        playerMovementScript.footstepsEnabled = false;
        mouseLookScript.playerCanLookAround = false;
    }
    /// <summary>
    /// Speed stays 0, so the player can look around and has footsteps on but cannot move until
    /// enablePlayerControls.
    /// </summary>
    public void enablePlayerLook()
    {//the player can look around, but not move
        playerMovementScript.speed = 0;
        playerMovementScript.footstepsEnabled = true;
        mouseLookScript.playerCanLookAround = true;
    }

    /// <summary>
    /// Restores a walking speed of 4.5 along with look and footsteps.
    /// </summary>
    public void enablePlayerControls()
    {//the player can now move
        playerMovementScript.speed = 4.5f;
        playerMovementScript.footstepsEnabled = true;
        mouseLookScript.playerCanLookAround = true;
    }

    /// <summary>
    /// Fades out, then after five seconds switches from the player's camera and canvas to the
    /// ending ones and starts the theme and end animators. After 16 more seconds it shows
    /// wecantkeepthisupforever, and four seconds later it loads the menu.
    /// </summary>
    public IEnumerator endCutscene(){
        yield return new WaitForSeconds(2);
        endtransition_animator.SetBool("started", true);
        yield return new WaitForSeconds(3);
        endingTheme.Play();
        endcreditsblocker_animator.SetBool("black to opaque", true);
        endtransition_animator.SetBool("started2", true);
        endguy_animator.SetBool("started", true);
        playerCamera.enabled = false;
        playerCanvas.enabled = false;
        endingCanvas.enabled = true;
        endingCamera.enabled = true;
        yield return new WaitForSeconds(12);
        endcreditsblocker_animator.SetBool("opaque to black", true);
        yield return new WaitForSeconds(4);
        wecantkeepthisupforever.SetActive(true);
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene("menu");
    }
}
