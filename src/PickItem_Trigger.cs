/*
 * Shows the parent PickItem's finger object while a Player-tagged collider is inside this trigger
 * and hides it on exit; Start looks up the PickItem once on the parent.
 */
using UnityEngine;

public class PickItem_Trigger : MonoBehaviour
{
    private PickItem pickItem;

    private void Start()
    {
        pickItem = transform.parent.GetComponent<PickItem>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            pickItem.fingerObject.SetActive(true);
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            pickItem.fingerObject.SetActive(false);
        }
    }
}
