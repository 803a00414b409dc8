/*
 * On first enable, plays audioClip at this object's position, waits four seconds, clears the
 * enemy's isHorror flag and disables itself, without touching the camera, input or enemy movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horror_Sound : MonoBehaviour
{
    public AudioClip audioClip;
    public Transform locationTrs;
    private bool isTrigger;
    public void OnEnable()
    {
        if (!isTrigger)
        {
            isTrigger = true;
            StartCoroutine(WaitHorror());
        }
    }


    IEnumerator WaitHorror()
    {
        AudioSource.PlayClipAtPoint(audioClip, this.transform.position);
        yield return new WaitForSeconds(4);
        GameManager.instance.enemyAi.isHorror = false;
        this.enabled = false;
    }
}
