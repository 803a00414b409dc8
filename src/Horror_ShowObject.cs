/*
 * Plays a one-time scare that reveals horrorObject and then moves the enemy. On first enable,
 * input is disabled and the animation camera is placed at the main camera's spot, aimed at the
 * object with the tips dialog, while the object shows for five seconds. Input then returns, and
 * the enemy is snapped to the player's ghostHorrorTrs, frozen for two seconds and moved to
 * locationTrs. After waitTime seconds the enemy returns to patrol and the object is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horror_ShowObject : MonoBehaviour
{

    public GameObject horrorObject;
    public Transform locationTrs;
    public Localization tips;
    private bool isTrigger;
    /// <summary>
    /// Length of the final wait before the enemy patrols again. With the default 3 the whole
    /// sequence lasts 5 + 2 + 3 = 10 seconds.
    /// </summary>
    public float waitTime = 3;

    private void OnEnable()
    {
        if (!isTrigger)
        {
            isTrigger = true;
            StartCoroutine(WaitGhost());
        }
    }

    IEnumerator WaitGhost()
    {

        GameManager.instance.touchPad.activated = false;

        GameManager.instance.horrorStatus = HorrorStatus.ShowObject;

        GameManager.instance.cameraAnimation.enabled = true;
        GameManager.instance.cameraAnimation.transform.position = GameManager.instance.cameraMain.transform.position;
        GameManager.instance.cameraAnimation.transform.LookAt(horrorObject.transform);
        GameManager.instance.ShowDialog(tips.word, horrorObject.transform.position);

        horrorObject.SetActive(true);

        yield return new WaitForSeconds(5);

        GameManager.instance.touchPad.activated = true;

        GameManager.instance.cameraAnimation.enabled = false;

        GameManager.instance.SetGhostPosition(GameManager.instance.playerControl.ghostHorrorTrs.position);
        GameManager.instance.enemyAi.stopMove = true;
        GameManager.instance.enemyAi.StopMovement();
        yield return new WaitForSeconds(2);

        GameManager.instance.SetGhostPosition(locationTrs.position);
        yield return new WaitForSeconds(waitTime);

        GameManager.instance.enemyAi.stopMove = false;
        GameManager.instance.enemyAi.actualState = AIState.Patrol;
        GameManager.instance.enemyAi.isHorror = false;
        horrorObject.SetActive(false);
    }
}
