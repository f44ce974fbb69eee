using UnityEngine;

/// <summary>
/// Walks the player's body along its own forward and right by the movement axes, at speed metres
/// a second. The footstep speaker plays while the body moves and footsteps are enabled.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public float speed = 4.5f;
    public bool footstepsEnabled;
    public AudioSource speaker_footsteps;

    void Update()
    {
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 move = transform.right * x + transform.forward * z;
        transform.position = transform.position + move * speed * Time.deltaTime;

        if (speed > 0 && (x != 0 || z != 0) && footstepsEnabled == true)
        {
            if (speaker_footsteps.isPlaying == false)
            {
                speaker_footsteps.Play();
            }
        }
        else
        {
            speaker_footsteps.Stop();
        }
    }
}
