/*
 * Only holds inspector references to a time-left object and the player's transform.
 */
using UnityEngine;

public class timeleftHost : MonoBehaviour
{

    public GameObject timeLeftParent;
    public Transform player;
}
