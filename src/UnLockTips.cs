/*
 * Shows a localized tip through the GameManager dialog and plays an optional sound at this object.
 */
using UnityEngine;

public class UnLockTips : MonoBehaviour
{
    public Localization tips;
    public AudioClip audioClip;
    public void ShowTips()
    {
        GameManager.instance.ShowDialog(tips.word, Vector3.zero);
        if (audioClip != null)
        {
            AudioSource.PlayClipAtPoint(audioClip, transform.position);
        }
    }
}
