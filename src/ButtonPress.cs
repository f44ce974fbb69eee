using UnityEngine;
using UnityEngine.SceneManagement;

//This script detects when the player looks at a button

public class ButtonPress : MonoBehaviour
{

    //Public reference variables
    public float RayCastDistance;
    public Camera PlayerCamera;
    //Private reference variables
    private bool CanPressButton;

    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        //raycast to detect buttons
        if (Physics.Raycast(PlayerCamera.transform.position, PlayerCamera.transform.forward, out RaycastHit hit, RayCastDistance))
        {
            //detect if user hit "button"
            if (hit.collider.tag == "button")
            {
                CanPressButton = true;
            }
            else
            {
                // The flag clears both when the ray hits something other than a button and, below,
                // when it hits nothing within RayCastDistance.
                CanPressButton = false;
            }
        }//If player looks away from button, disable button being enabled
        else if (CanPressButton)
        {
            CanPressButton = false;
        }

    }
}
