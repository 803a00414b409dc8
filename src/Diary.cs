/*
 * Holds one diary entry. At Start it copies the text from the Localization component on the same
 * object into content and hides its finger prompt.
 */
using UnityEngine;

public class Diary : MonoBehaviour
{
    public GameObject fingerObject;

    public string content;
    private Localization localization;

    private void Start()
    {
        fingerObject.SetActive(false);
        localization = GetComponent<Localization>();
        content = localization.word;
    }


    private void Update()
    {
        if (!fingerObject.activeSelf)
        {
            return;
        }

        fingerObject.SetActive(false);
    }

}
