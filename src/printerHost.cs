/*
 * Runs a printer puzzle driven by the E key: interactionScript supplies the name of what the
 * player aims at, grabScript supplies the held object, and each press changes one piece of printer
 * state. Printing needs paper loaded behind an opened hatch and all three cartridges loaded while
 * every switch is off. The holder must then be closed, all switches turned on, the hatch closed
 * and no money stack waiting. Update then recomputes the summary flags and poses the hatch, holder
 * and switches from that state, and startPrint spawns a money stack and resets the consumables.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class printerHost : MonoBehaviour
{

    public interactionMainframe interactionScript;
    public grabObject grabScript;
    public GameObject playerCamera;
    public GameObject printerHatch;
    public GameObject colorHolder;
    public GameObject paperStack_inprinter;
    public GameObject colorHolder_redcart;
    public GameObject colorHolder_bluecart;
    public GameObject colorHolder_greencart;
    public AudioSource speaker_player;
    public AudioSource speaker_printer;
    public AudioSource speaker_printing;
    public AudioClip sound_button;
    public AudioClip sound_insertcart;
    public AudioClip sound_insertpaper;
    public AudioClip sound_hatchopen;
    public AudioClip sound_hatchclose;
    public AudioClip sound_colorholderopen;
    public AudioClip sound_colorholderclose;
    public GameObject printerSwitch_red;
    public GameObject printerSwitch_green;
    public GameObject printerSwitch_blue;
    public GameObject moneyStackOriginal;
    public GameObject moneyStackSpawned;
    public GameObject moneyStackOriginal_spawnlocation;
    /// <summary>
    /// Fields from here down are the printer state; cartridgesInserted, allSwitchesEngaged and
    /// allSwitchesDisabled are overwritten every frame from the per-part flags, so setting them
    /// directly has no lasting effect.
    /// </summary>
    public bool printerHatchOpen;
    public bool printerColorHolderOpen;
    public bool printerColorHolder_redInside = false;
    public bool printerColorHolder_greenInside = false;
    public bool printerColorHolder_blueInside = false;
    public bool printerSwitch_redEngaged;
    public bool printerSwitch_greenEngaged;
    public bool printerSwitch_blueEngaged;
    public bool allSwitchesEngaged;
    public bool allSwitchesDisabled;
    public bool cartridgesInserted;
    public bool paperInserted;
    public bool printingInProcess = false;
    /// <summary>
    /// Set when a print starts and not cleared in this class, so while it stays true the print
    /// button is ignored.
    /// </summary>
    public bool moneyStackInPrinter = false;


    void Start()
    {
    }
    
    void Update()
    {
        // While a print runs, all key input is ignored, but the pose and summary code further down
        // still runs each frame.
        if (printingInProcess != true)
        {
            if (Input.GetKeyDown("e"))
            {
                if (interactionScript.interactionString == "printer hatch" && printerHatchOpen == false)
                {
                    printerHatchOpen = true;
                    speaker_player.PlayOneShot(sound_hatchopen);
                }
                else if (interactionScript.interactionString == "printer hatch" && printerHatchOpen == true)
                {
                    printerHatchOpen = false;
                    speaker_player.PlayOneShot(sound_hatchclose);
                }

                // Paper goes in only through the open hatch and only once per print; the held
                // stack is destroyed and a prebuilt copy inside the printer is shown instead.
                if (interactionScript.interactionString == "printer intake" && grabScript.currentObjectBeingHeld.name == "paper stack blank" && paperInserted == false && printerHatchOpen == true)
                {
                    grabScript.destroyObject();
                    paperStack_inprinter.SetActive(true);
                    speaker_player.PlayOneShot(sound_insertpaper);
                    paperInserted = true;
                }

                // The holder opens only when every switch is off, yet it closes in any switch
                // state.
                if (interactionScript.interactionString == "printer color holder" && printerColorHolderOpen == false && allSwitchesDisabled == true)
                {
                    printerColorHolderOpen = true;
                    speaker_player.PlayOneShot(sound_colorholderopen);
                }
                else if (interactionScript.interactionString == "printer color holder" && printerColorHolderOpen == true)
                {
                    printerColorHolderOpen = false;
                    speaker_player.PlayOneShot(sound_colorholderclose);
                }

                // Cartridges load only while the holder is open and switches toggle only while it
                // is closed, so together with the opening rule above the player must turn all
                // switches off before loading and close the holder before turning them on.
                if (printerColorHolderOpen == true)
                {
                    if (interactionScript.interactionString == "red cart printer" && grabScript.currentObjectBeingHeld.name == "red cart" && printerColorHolder_redInside == false)
                    {
                        colorHolder_redcart.SetActive(true);
                        grabScript.destroyObject();
                        printerColorHolder_redInside = true;
                        speaker_player.PlayOneShot(sound_insertcart);
                    }

                    if (interactionScript.interactionString == "green cart printer" && grabScript.currentObjectBeingHeld.name == "green cart" && printerColorHolder_greenInside == false)
                    {
                        colorHolder_greencart.SetActive(true);
                        grabScript.destroyObject();
                        printerColorHolder_greenInside = true;
                        speaker_player.PlayOneShot(sound_insertcart);
                    }

                    if (interactionScript.interactionString == "blue cart printer" && grabScript.currentObjectBeingHeld.name == "blue cart" && printerColorHolder_blueInside == false)
                    {
                        colorHolder_bluecart.SetActive(true);
                        grabScript.destroyObject();
                        printerColorHolder_blueInside = true;
                        speaker_player.PlayOneShot(sound_insertcart);
                    }
                }

                if (printerColorHolderOpen == false)
                {
                    if (interactionScript.interactionString == "red switch printer" && printerSwitch_redEngaged == false)
                    {
                        printerSwitch_redEngaged = true;
                        speaker_player.PlayOneShot(sound_button);
                    }
                    else if (interactionScript.interactionString == "red switch printer" && printerSwitch_redEngaged == true)
                    {
                        printerSwitch_redEngaged = false;
                        speaker_player.PlayOneShot(sound_button);
                    }

                    if (interactionScript.interactionString == "green switch printer" && printerSwitch_greenEngaged == false)
                    {
                        printerSwitch_greenEngaged = true;
                        speaker_player.PlayOneShot(sound_button);
                    }
                    else if (interactionScript.interactionString == "green switch printer" && printerSwitch_greenEngaged == true)
                    {
                        printerSwitch_greenEngaged = false;
                        speaker_player.PlayOneShot(sound_button);
                    }

                    if (interactionScript.interactionString == "blue switch printer" && printerSwitch_blueEngaged == false)
                    {
                        printerSwitch_blueEngaged = true;
                        speaker_player.PlayOneShot(sound_button);
                    }
                    else if (interactionScript.interactionString == "blue switch printer" && printerSwitch_blueEngaged == true)
                    {
                        printerSwitch_blueEngaged = false;
                        speaker_player.PlayOneShot(sound_button);
                    }
                }

                // allSwitchesEngaged and cartridgesInserted were computed at the end of the
                // previous frame's Update, so a change made earlier in this frame only counts from
                // the next one.
                if (interactionScript.interactionString == "print button" && allSwitchesEngaged == true && printerColorHolderOpen == false && paperInserted == true && printerHatchOpen == false 
                    && cartridgesInserted == true && moneyStackInPrinter == false)
                {
                    speaker_player.PlayOneShot(sound_button);
                    // Setting printingInProcess before the coroutine starts locks out input for
                    // the whole six-second print.
                    printingInProcess = true;
                    StartCoroutine(startPrint());
                }
            }
        }

        //printer hatch animation
        if (printerHatchOpen == true)
        {
            // The hatch swings 150 degrees about its local X axis when open and returns to zero
            // when closed; the pose is reapplied every frame, so it snaps with no easing.
            printerHatch.transform.localRotation = Quaternion.Euler(-150, 0, 0);
        }
        else
        {
            printerHatch.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        //color holder animation
        if (printerColorHolderOpen == true)
        {
            // Opening only lowers the holder's local Y from -0.02 to -0.03, a 0.01 drop; X and Z
            // stay fixed.
            colorHolder.transform.localPosition = new Vector3(-0.019f, -0.03f, -0.053f);
        }
        else
        {
            colorHolder.transform.localPosition = new Vector3(-0.019f, -0.02f, -0.053f);
        }

        //has color cartridges been inserted?
        if (printerColorHolder_redInside == true && printerColorHolder_greenInside == true && printerColorHolder_blueInside == true)
        {
            // printingDone clears the three cartridge flags, so this turns false on the frame
            // after a print ends.
            cartridgesInserted = true;
        }
        else
        {
            cartridgesInserted = false;
        }

        //have color switches been engaged?
        if (printerSwitch_redEngaged == true && printerSwitch_greenEngaged == true && printerSwitch_blueEngaged == true)
        {
            allSwitchesEngaged = true;
        }
        else
        {
            allSwitchesEngaged = false;
        }

        //are color switches enabled?
        if (printerSwitch_redEngaged == true || printerSwitch_greenEngaged == true || printerSwitch_blueEngaged == true)
        {
            // Any one engaged switch makes allSwitchesDisabled false, which keeps the color holder
            // shut; it is not simply the inverse of allSwitchesEngaged, since with one switch on
            // both flags are false.
            allSwitchesDisabled = false;
        }
        else
        {
            allSwitchesDisabled = true;
        }

        //switch animation
        if (printerSwitch_redEngaged == true)
        {
            // An engaged switch sits at 70 degrees about Z and a released one at 110, a 40 degree
            // throw; the same angles serve all three switches.
            printerSwitch_red.transform.localRotation = Quaternion.Euler(0, -90, 70);
        }
        else
        {
            printerSwitch_red.transform.localRotation = Quaternion.Euler(0, -90, 110);
        }

        if (printerSwitch_greenEngaged == true)
        {
            printerSwitch_green.transform.localRotation = Quaternion.Euler(0, -90, 70);
        }
        else
        {
            printerSwitch_green.transform.localRotation = Quaternion.Euler(0, -90, 110);
        }

        if (printerSwitch_blueEngaged == true)
        {
            printerSwitch_blue.transform.localRotation = Quaternion.Euler(0, -90, 70);
        }
        else
        {
            printerSwitch_blue.transform.localRotation = Quaternion.Euler(0, -90, 110);
        }
    }

    /// <summary>
    /// Total print time is about six seconds: one second of silence, then five with the printing
    /// sound playing.
    /// </summary>
    IEnumerator startPrint()
    {
        moneyStackInPrinter = true;
        yield return new WaitForSeconds(1);
        speaker_printing.Play();
        yield return new WaitForSeconds(5);
        speaker_printing.Stop();
        // Clones the template money stack, renames it and moves it to the spawn marker's world
        // position and rotation; moneyStackSpawned then refers only to the newest copy.
        moneyStackSpawned = Instantiate(moneyStackOriginal);
        moneyStackSpawned.name = "money stack in printer";
        moneyStackSpawned.transform.position = moneyStackOriginal_spawnlocation.transform.position;
        moneyStackSpawned.transform.rotation = moneyStackOriginal_spawnlocation.transform.rotation;
        printingDone();
    }

    void printingDone()
    {
        // Consumes the paper and all three cartridges but leaves the switches engaged, so before
        // the next print the player must turn every switch off to reopen the holder and reload.
        paperInserted = false;
        paperStack_inprinter.SetActive(false);

        colorHolder_redcart.SetActive(false);
        colorHolder_greencart.SetActive(false);
        colorHolder_bluecart.SetActive(false);
        printerColorHolder_redInside = false;
        printerColorHolder_greenInside = false;
        printerColorHolder_blueInside = false;

        // Cleared last, which re-enables key input on the next Update.
        printingInProcess = false;
    }
}
