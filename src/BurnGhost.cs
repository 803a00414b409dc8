/*
 * Ends the game once three burn offerings are in place. SetItemProgress records the wood, the lit
 * candles and the last item, and when all three flags are true it starts the WaitGhostDie
 * coroutine. That coroutine shuts down the enemy AI, plays the fire and death sounds and effects,
 * and moves the ghost to its death pose. It then swaps the ghost's material to a dissolve shader
 * and sets dissolve, which Update animates frame by frame. After five more seconds it locks the
 * player and shows the end movie object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BurnGhost : MonoBehaviour
{
    public GameObject[] candleFireList;
    public Renderer ghostRender;
    public GameObject woodObject;
    public ParticleSystem fireEffect;
    public Transform ghostTrs;
    public Transform ghostDeadTrs;

    public bool candleActive;
    public bool woodActive;
    public bool zhiHuanActive;

    public Shader dissolveShader;

    public Texture2D dissolvePattern;

    public Color dissolveEmissionColor;

    public ParticleSystem deadFireEffect;

    public Localization endTips;

    public GameObject endMoive;

    public AudioClip daHuoJiClip;
    public AudioClip ghostDeadClip;
    public AudioClip endFireStartClip;

    public AudioSource endFireAudio;

    /// <summary>
    /// Dissolve offset. It starts at 0, only falls while dissolving, and is reset to 0 when the
    /// effect ends.
    /// </summary>
    private float sliceAmount;

    private bool dissolve;
    public float dissolveSpeed = 0.1f;

    private void Update()
    {
        if (dissolve)
        {
            // Trace with the default dissolveSpeed of 0.1: Mathf.Sin(0.9) is about 0.783, so
            // _DissolvePower starts at 0.65. It reaches 0.1 when sliceAmount is about -0.70,
            // roughly 7 seconds in, and is then pinned at -0.05 while the loop stops.
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            ghostRender.material.SetFloat("_DissolvePower", 0.65f + Mathf.Sin(0.9f) * sliceAmount);
            if (ghostRender.material.GetFloat("_DissolvePower") <= 0.1f)
            {
                sliceAmount = 0;
                ghostRender.material.SetFloat("_DissolvePower", -0.05f);
                dissolve = false;
            }
        }
    }

    public void BurnEnd()
    {
        StartCoroutine(WaitGhostDie());
    }

    public void SetItemProgress(ItemSpecifics item)
    {
        if (item.m_ItemName == "09_Wood")
        {
            woodActive = true;
        }

        if (item.m_ItemName == "10_DaHuoJi")
        {
            // Counts the lit candle flames. The candle flag is set only when exactly five are
            // active at the moment this item is used, so candles lit afterwards do not count.
            int active = 0;

            for (int i = 0; i < candleFireList.Length; i++)
            {
                if (candleFireList[i].activeSelf)
                {
                    active++;
                }
            }

            if (active == 5)
            {
                candleActive = true;
            }

            AudioSource.PlayClipAtPoint(daHuoJiClip, GameManager.instance.player.transform.position);
        }

        if (item.m_ItemName == "11_ZhiHuan")
        {
            zhiHuanActive = true;
            // Using this item before the other two are done calls the ghost to ghostTrs instead of
            // finishing.
            if (!candleActive || !woodActive)
            {
                GameManager.instance.SetGhostPosition(ghostTrs.position);
            }
        }

        // This is checked after every item, so the three can arrive in any order and the last one
        // triggers the ending.
        if (candleActive && woodActive && zhiHuanActive)
        {
            BurnEnd();
        }
    }

    private IEnumerator WaitGhostDie()
    {
        // Makes the enemy damageable and applies 100 damage, then freezes its physics and
        // navigation so it stays put during the death sequence.
        GameManager.instance.enemyAi.invincible = false;
        GameManager.instance.enemyAi.ApplyDamage(100);
        GameManager.instance.enemyAi.GetComponent<Rigidbody>().isKinematic = true;
        GameManager.instance.enemyAi.GetComponent<CharacterController>().enabled = false;
        GameManager.instance.enemyAi.isHide = false;
        GameManager.instance.enemyAi.agent.isStopped = true;
        GameManager.instance.enemyAi.agent.enabled = false;
        deadFireEffect.Play();
        AudioSource.PlayClipAtPoint(endFireStartClip, GameManager.instance.player.transform.position);
        if (!endFireAudio.isPlaying)
        {
            endFireAudio.Play();
        }
        AudioSource.PlayClipAtPoint(ghostDeadClip, GameManager.instance.ghost.transform.position);
        // This wait runs in scaled time, so the sequence halts while Time.timeScale is 0.
        yield return new WaitForSeconds(0.5f);
        GameManager.instance.ghost.transform.position = ghostDeadTrs.position;
        GameManager.instance.ghost.transform.rotation = ghostDeadTrs.rotation;

        ghostRender.material.shader = dissolveShader;
        ghostRender.material.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
        ghostRender.material.SetFloat("_DissolveEmissionThickness", -0.05f);
        ghostRender.material.SetTexture("_DissolveTex", dissolvePattern);
        // A random offset between 1 and 10 on each axis makes the burn pattern differ between
        // runs.
        ghostRender.material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
        dissolve = true;
        deadFireEffect.gameObject.SetActive(true);
        // Hands the end tips text to the print machine for continuous printing.
        GameManager.instance.printMachine.word = endTips.word;
        GameManager.instance.printMachine.isContinuity = true;
        GameManager.instance.mainPanel.SetActive(false);
        // The dissolve, about 7 seconds at the default speed, is still running when the end movie
        // object is activated after this wait.
        yield return new WaitForSeconds(5);
        GameManager.instance.playerControl.m_CanMove = false;
        GameManager.instance.controlPanel.SetActive(false);
        endMoive.SetActive(true);
    }






}
