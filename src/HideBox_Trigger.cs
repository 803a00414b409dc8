/*
 * When a Player-tagged collider enters, shows the box's finger object and registers the box with
 * GameManager; on exit it hides the object and clears that registration.
 */
using UnityEngine;

public class HideBox_Trigger : MonoBehaviour
{
    public HideBox hideBox;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag== "Player")
        {
            hideBox.fingerObject.SetActive(true);
            GameManager.instance.hideBox = hideBox;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            hideBox.fingerObject.SetActive(false);
            GameManager.instance.hideBox = null;
        }
    }
}
