/*
 * Holds a hiding spot's hide and exit points; its finger object is switched off whenever Update
 * finds it on.
 */
using UnityEngine;

public class HideBox : MonoBehaviour
{
    public Transform hideTrs;
    public Transform exitTrs;
    public GameObject fingerObject;

    private void Start()
    {
        fingerObject.SetActive(false);
    }

    private void Update()
    {
        if (!fingerObject.activeSelf) return;
        fingerObject.SetActive(false);
    }
}
