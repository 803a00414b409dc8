/*
 * A Player-tagged collider entering turns on the finger object of every listed openable. Leaving
 * turns them off and clears each isTrigger, which lets TriggerAnimation act again on the next
 * visit.
 */
using UnityEngine;

public class OpenObject_Trigger : MonoBehaviour
{
    public OpenObject[] unLockObject;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            for (int i = 0; i < unLockObject.Length; i++)
            {
                unLockObject[i].fingerObject.SetActive(true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            for (int i = 0; i < unLockObject.Length; i++)
            {
                unLockObject[i].fingerObject.SetActive(false);
                unLockObject[i].isTrigger = false;
            }
        }
    }
}
