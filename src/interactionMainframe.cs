using UnityEngine;

public class interactionMainframe : MonoBehaviour
{
    [SerializeField] public Camera playerCamera;
    [SerializeField] public float interactionDistance = 4f;
    [SerializeField] public string interactionString = "ad";
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        if(Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, interactionDistance))
        {
            interactionString = hit.collider.tag;
        }

        else
        {
            interactionString = "-";            
        }
    }
}
