/*
 * Sends any collider that enters this trigger back to spawnLocation and zeroes its Rigidbody's
 * velocity, so it restarts at rest.
 */
using UnityEngine;

public class itemCatcher : MonoBehaviour
{
    [SerializeField] public GameObject spawnLocation;
    [SerializeField] public GameObject gameObjectCaught;
    [SerializeField] public Rigidbody gameObjectCaught_rb;
    void OnTriggerEnter(Collider other)
    {
        other.gameObject.transform.position = spawnLocation.transform.position;
        gameObjectCaught_rb = other.gameObject.GetComponent<Rigidbody>();

        gameObjectCaught_rb.velocity = Vector3.zero;
    }
}
