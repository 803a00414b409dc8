/*
 * Shows the parent SavePoint's finger object while a Player-tagged collider is inside this trigger
 * and hides it on exit; Start looks up the SavePoint once on the parent.
 */
using UnityEngine;

public class SavePoint_Trigger : MonoBehaviour
{
    private SavePoint savePoint;

    private void Start()
    {
        savePoint = transform.parent.GetComponent<SavePoint>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag=="Player")
        {
            savePoint.fingerObject.SetActive(true);
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            savePoint.fingerObject.SetActive(false);
        }
    }
}
