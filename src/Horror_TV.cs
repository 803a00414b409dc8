/*
 * Plays a one-time television scare and then moves the enemy. On first enable, input is disabled
 * and the animation camera, placed at the main camera, faces the screen while tvLight, audioSource
 * and flashMat run for five seconds. The screen then gets tvOrigionMat back, endTips becomes the
 * print machine's word and input returns. The enemy is snapped to the player's ghostHorrorTrs,
 * frozen for two seconds, moved to locationTrs and set back to patrol after three more seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horror_TV : MonoBehaviour
{

    public Renderer render;
    public Material tvOrigionMat;
    public Material flashMat;
    public GameObject tvLight;
    public Localization tips;
    public Localization endTips;

    public Transform locationTrs;
    public AudioSource audioSource;

    /// <summary>
    /// The field is public, so a value of true set beforehand keeps the scare from ever starting.
    /// </summary>
    public bool isTrigger;
    public float frequency = 2;
    public float timer;

    private void OnEnable()
    {
        if (!isTrigger)
        {
            isTrigger = true;
            StartCoroutine(TriggerTV());
        }
    }
    IEnumerator TriggerTV()
    {
        GameManager.instance.touchPad.activated = false;
        GameManager.instance.horrorStatus = HorrorStatus.TV;
        GameManager.instance.cameraAnimation.enabled = true;
        GameManager.instance.cameraAnimation.transform.position = GameManager.instance.cameraMain.transform.position;
        GameManager.instance.cameraAnimation.transform.LookAt(render.transform);
        GameManager.instance.ShowDialog(tips.word, tvLight.transform.position);
        tvLight.SetActive(true);
        audioSource.Play();
        render.material = flashMat;
        yield return new WaitForSeconds(5);
        render.material = tvOrigionMat;
        audioSource.Stop();
        tvLight.SetActive(false);
        GameManager.instance.printMachine.word = endTips.word;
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
        this.enabled = false;
    }
}
