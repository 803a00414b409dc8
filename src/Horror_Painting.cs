/*
 * Plays a one-time scare that points the view at a painting and then moves the enemy. OnEnable
 * starts WaitHorror only on the first enable, so a trigger script that enables this component
 * starts the scare. Over about ten seconds, input is disabled and the animation camera is placed
 * at the main camera, aimed at the painting, with a dialog shown. Then the enemy is snapped to the
 * player's ghostHorrorTrs, frozen, moved to locationTrs and returned to patrol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horror_Painting : MonoBehaviour {

    public string hintContent;
    public Transform ghostHand;
    public Transform locationTrs;
    public Transform paintingTrs;
    public Localization tips;
    public Localization endTips;
    public GameObject painting;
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
        GameManager.instance.horrorStatus = HorrorStatus.Paiting;

        GameManager.instance.touchPad.activated = false;

        GameManager.instance.cameraAnimation.enabled = true;
        GameManager.instance.cameraAnimation.transform.position = GameManager.instance.cameraMain.transform.position;
        GameManager.instance.cameraAnimation.transform.LookAt(painting.transform);
        GameManager.instance.ShowDialog(tips.word, paintingTrs.position);
        yield return new WaitForSeconds(5);
        GameManager.instance.touchPad.activated = true;

        GameManager.instance.cameraAnimation.enabled = false;

        GameManager.instance.SetGhostPosition(GameManager.instance.playerControl.ghostHorrorTrs.position);
        GameManager.instance.enemyAi.stopMove = true;
        GameManager.instance.enemyAi.StopMovement();
        yield return new WaitForSeconds(2);

        GameManager.instance.SetGhostPosition(locationTrs.position);
        yield return new WaitForSeconds(3);

        GameManager.instance.enemyAi.stopMove = false;
        GameManager.instance.enemyAi.actualState = AIState.Patrol;
        GameManager.instance.enemyAi.isHorror = false;
        // isTrigger stays true, so enabling the component again later does not replay the scare.
        this.enabled = false;
    }
}
