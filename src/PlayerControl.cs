/*
 * Handles the player's health, salt attack on the enemy, line-of-sight check and death. Start
 * finds the object tagged Enemy and its EnemyAI. While the game status is Play, Update refreshes
 * playerIsVisible and attacks on the T key. AttackPlayer spends salt from the tools manager and
 * damages the enemy only when range, angle and sight all pass. ApplyDamage starts Die at zero
 * health, which ends the game and lets Update pull the camera to deadTrs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AudioSource))]

public class PlayerControl : MonoBehaviour
{

    public int m_Health = 100;
    public int m_MaxHealth = 100;

    public float attackAngle = 90;//攻击角度
    public float attackDistance = 2.5f;//攻击距离
    public float attackRate = 1;
    public int damageValue = 100; //玩家每颗盐造成的伤害

    public bool m_CanMove;
    public bool m_CanRotate;

    public bool isDead; //玩家已经死亡
    public float lastFireTimer; //记录最后一次发射子弹的时间，实现射速

    public Transform deadTrs;
    public Transform ghostHorrorTrs;
    public ParticleSystem slatEffect;
    public Animator deadAnimator;
    public AudioClip deadClip;

    [HideInInspector]
    public bool playerIsVisible;
    private Transform ghost;
    private EnemyAI enemyAi;

    [SerializeField]
    private float m_StepInterval;
    [SerializeField]
    private AudioClip[] m_FootstepSounds;
    [SerializeField]
    private AudioClip m_JumpSound;
    [SerializeField]
    private AudioClip m_LandSound;
    [HideInInspector]
    public AudioSource m_AudioSource;

    // Use this for initialization
    private void Start()
    {
        // Health starts at m_MaxHealth, whatever m_Health was set to.
        m_Health = m_MaxHealth;
        m_AudioSource = GetComponent<AudioSource>();
        if (ghost == null)
        {
            // FindGameObjectWithTag returns null when nothing is tagged Enemy, so the scene needs
            // such an object before Start.
            ghost = GameObject.FindGameObjectWithTag("Enemy").transform;
            enemyAi = ghost.GetComponent<EnemyAI>();
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.gameStatus == GameStatus.Play)
        {
            PlayerVisibilityRay();
            //Attack
            if (Input.GetKeyDown(KeyCode.T))
            {
                AttackPlayer();
            }
        }
        if (isDead)
        {
            // Slerp with Time.deltaTime × 20 moves the camera a share of the remaining gap each
            // frame, about a third at 60 fps, so it eases into the death pose.
            Camera.main.transform.localPosition = Vector3.Slerp(Camera.main.transform.localPosition, deadTrs.localPosition, Time.deltaTime * 20);
            Camera.main.transform.localRotation = Quaternion.Slerp(Camera.main.transform.localRotation, deadTrs.localRotation, Time.deltaTime * 20);
        }
    }

    void PlayLandingSound()
    {
        m_AudioSource.clip = m_LandSound;
        m_AudioSource.Play();
    }


    public void AttackPlayer()
    {
        if (GameManager.instance.toolsManager.m_Salt.saltNumber > 0)
        {
            // Aim is measured to a point 1.6 above the ghost's origin, while the range check below
            // uses the origin itself.
            Vector3 dirToEnemy = (ghost.position + new Vector3(0, 1.6f, 0)) - transform.position;
            float angle = Vector3.Angle(dirToEnemy, transform.forward);
            // Once the attackRate cooldown has passed, salt is spent and the sound and effect play
            // whether or not the shot hits.
            if (Time.time >= lastFireTimer + attackRate)
            {
                lastFireTimer = Time.time;
                GameManager.instance.toolsManager.m_Salt.saltNumber--;
                GameManager.instance.toolsManager.m_Salt.saltNumberText.text = GameManager.instance.toolsManager.m_Salt.saltNumber + "";
                AudioSource.PlayClipAtPoint(GameManager.instance.slatClip, this.transform.position);
                slatEffect.Play();
                // Vector3.Angle runs from 0 to 180, so the default 90 accepts any target in front
                // of the player. For example, a visible ghost 2 m away and 30° off hits; at 3 m it
                // misses against 2.5.
                if (angle < attackAngle && playerIsVisible && Vector3.Distance(transform.position, ghost.position) < attackDistance)
                {
                    enemyAi.ApplyDamage(damageValue);
                    enemyAi.isHorror = false;

                }
            }
        }
        else
        {
            // With no salt left, the store opens instead of attacking.
            GameManager.instance.ShowStorePanel();
        }
    }

    public void ApplyDamage(int damage)
    {
        if (isDead)
        {
            return;
        }
        m_Health -= damage;
        if (m_Health <= 0)
        {
            StartCoroutine(Die());
        }
    }


    private IEnumerator Die()
    {
        GameManager.instance.controlPanel.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        isDead = true;
        deadTrs.LookAt(enemyAi.ghostHead);
        Vector3 angle = new Vector3(0, 0, 270);
        // After looking at the ghost's head, rolling deadTrs 270° about its own z axis tilts the
        // fallen view sideways.
        deadTrs.rotation = deadTrs.rotation * Quaternion.Euler(angle);
        GameManager.instance.gameStatus = GameStatus.Dead;

        m_AudioSource.PlayOneShot(deadClip);
        deadAnimator.gameObject.SetActive(true);
        deadAnimator.SetTrigger("isPlay");

        // Clearing the tag stops checks for the Player tag, such as the one in Horror_Trigger,
        // from matching the dead player.
        this.gameObject.tag = "Untagged";
        m_CanMove = false;
        m_CanRotate = false;
        GameManager.instance.GameOver();
    }

    private void PlayerVisibilityRay()
    {
        RaycastHit hitinfo;
        if (Physics.Linecast(this.transform.position + new Vector3(0, 1.6f, 0), ghost.position + new Vector3(0, 1.6f, 0), out hitinfo))
        {
            Debug.DrawLine(this.transform.position + new Vector3(0, 1.6f, 0), hitinfo.point);
            if (hitinfo.collider.tag == "Enemy")
            {
                playerIsVisible = true;
            }
            else
            {
                // If the line hits nothing, playerIsVisible keeps its previous value.
                playerIsVisible = false;
            }
        }
    }
}
