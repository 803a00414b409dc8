/*
 * Plays a one-time scare with an animated ghost and then moves the enemy. On first enable, input
 * is disabled and the animation camera is placed at the main camera, facing the ghost; its
 * animator trigger fires and yuLianClip plays here. After waitTime seconds the ghost is hidden and
 * input and the main view return. The enemy is then moved straight to locationTrs, frozen for
 * three seconds and set back to patrol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horror_YuShi : MonoBehaviour {

    public GameObject ghost;
    public Transform locationTrs;
    public Animator animator;
    public Localization tips;
    public Localization endTips;
    public AudioClip yuLianClip;
    public bool isTrigger;
    public float waitTime = 5;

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

        GameManager.instance.horrorStatus = HorrorStatus.YuShi;

        GameManager.instance.touchPad.activated = false;
        GameManager.instance.cameraAnimation.enabled = true;
        GameManager.instance.cameraAnimation.transform.position = GameManager.instance.cameraMain.transform.position;
        GameManager.instance.cameraAnimation.transform.LookAt(ghost.transform);
        animator.SetTrigger("isPlay");
        AudioSource.PlayClipAtPoint(yuLianClip, this.transform.position);
        yield return new WaitForSeconds(waitTime);
        ghost.SetActive(false);
        GameManager.instance.touchPad.activated = true;

        GameManager.instance.cameraAnimation.enabled = false;

        GameManager.instance.SetGhostPosition(locationTrs.position);
        GameManager.instance.enemyAi.stopMove = true;
        GameManager.instance.enemyAi.StopMovement();
        yield return new WaitForSeconds(3);

        GameManager.instance.enemyAi.stopMove = false;
        GameManager.instance.enemyAi.actualState = AIState.Patrol;
        GameManager.instance.enemyAi.isHorror = false;


        this.enabled = false;
    }
}
