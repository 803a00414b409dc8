/*
 * Shows the parent Burn_SetObject's finger prompt while a collider tagged Player is inside this
 * trigger and hides it on exit. The parent object must carry that component.
 */
using UnityEngine;

public class Burn_SetObject_Trigger : MonoBehaviour
{
    private Burn_SetObject burn_SetObject;

    private void Start()
    {
        burn_SetObject = transform.parent.GetComponent<Burn_SetObject>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            burn_SetObject.fingerObject.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            burn_SetObject.fingerObject.SetActive(false);
        }
    }

}
