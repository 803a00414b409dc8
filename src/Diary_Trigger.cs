/*
 * Shows the linked Diary's finger prompt while a collider tagged Player is inside this trigger and
 * hides it when that collider leaves.
 */
using UnityEngine;

public class Diary_Trigger : MonoBehaviour
{
    public Diary diary;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            diary.fingerObject.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            diary.fingerObject.SetActive(false);
        }
    }

}
