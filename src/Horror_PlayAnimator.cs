/*
 * Plays a one-time animation scare. On first enable it switches from the main camera to the
 * animation camera at the same spot, aims it at the animator's object and shows the tips dialog
 * there. The animator trigger fires and the clip plays at that object twice, animatorWaitTime
 * seconds apart. After that the enemy's isHorror flag is cleared and the component disables
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horror_PlayAnimator : MonoBehaviour
{
    public Animator animator;
    public AudioClip audioClip;
    public Transform locationTrs;
    public Localization tips;
    private bool isTrigger; 
    public string animatorName = "isPlay";
    public float waitTime = 5;
    public float animatorWaitTime = 2;

    private void OnEnable()
    {
        if (!isTrigger)
        {
            isTrigger = true;
            StartCoroutine(WaitHorror());
        }
    }

    IEnumerator WaitHorror()
    {
        GameManager.instance.cameraMain.enabled = false;
        GameManager.instance.cameraAnimation.enabled = true;
        GameManager.instance.cameraAnimation.transform.position = GameManager.instance.cameraMain.transform.position;
        GameManager.instance.cameraAnimation.transform.LookAt(animator.transform);
        GameManager.instance.ShowDialog(tips.word, animator.transform.position);
        if (animator)
        {
            // The same trigger name is set again after the delay, so the animator controller
            // receives it twice.
            animator.SetTrigger(animatorName);
        }
        if (audioClip)
        {
            AudioSource.PlayClipAtPoint(audioClip, animator.transform.position);
        }
        yield return new WaitForSeconds(animatorWaitTime);
        if (animator)
        {
            animator.SetTrigger(animatorName);
        }
        if (audioClip)
        {
            AudioSource.PlayClipAtPoint(audioClip, animator.transform.position);
        }
        GameManager.instance.enemyAi.isHorror = false;
        this.enabled = false;
    }
}
