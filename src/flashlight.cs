/*
 * Toggles a flashlight with the F key, playing a clip each time, and locks out toggling for one
 * second after each switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class flashlight : MonoBehaviour
{
    public GameObject flashlightObject;
    public AudioSource speaker_flashlight;
    public AudioClip sound_flashlightOn;
    public AudioClip sound_flashlightOff;
    public bool playerCanUseFlashlight;
    public bool flashlightEnabled;

    void Start()
    {

    }

    
    void Update()
    {
        if (Input.GetKeyDown("f") && playerCanUseFlashlight == true && flashlightEnabled == false)
        {
            flashlightEnabled = true;
            flashlightObject.SetActive(true);
            speaker_flashlight.PlayOneShot(sound_flashlightOn);
            // StartCoroutine runs the delay up to its first yield at once, clearing
            // playerCanUseFlashlight, so the check below fails and this same press does not turn
            // the light straight back off.
            StartCoroutine(flashlightDelay());
        }

        if (Input.GetKeyDown("f") && playerCanUseFlashlight == true && flashlightEnabled == true)
        {
            flashlightEnabled = false;
            flashlightObject.SetActive(false);
            speaker_flashlight.PlayOneShot(sound_flashlightOff);
            StartCoroutine(flashlightDelay());
        }
    }

    public void TurnOffFlashlight()
    {
        flashlightEnabled = false;
        flashlightObject.SetActive(false);
        // Stopping the delay keeps it from restoring use a second later.
        StopAllCoroutines();
        playerCanUseFlashlight = false;
    }

    public IEnumerator flashlightDelay()
    {
        playerCanUseFlashlight = false;
        yield return new WaitForSeconds(1);
        playerCanUseFlashlight = true;
    }
}
