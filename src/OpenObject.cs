/*
 * Drives a door or drawer that opens and closes on request and can be locked behind a key item.
 * Start reads the flag saved under the object's name; a saved 1 drops the key requirement.
 * Otherwise a locked object shows the lock texture and adds SaveData to the GameManager save
 * delegate. TriggerAnimation acts only while the finger object is on. It either plays the motion
 * at once or, when the held item matches, spends that item after a delay. UpdateProgress then
 * waits for the animation or slide to end before flipping isOpen and clearing isTrigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenObject : MonoBehaviour
{
    /// <summary>
    /// Noraml matches no case in PlayAnimation or UpdateProgress, so an object of that type neither
    /// moves nor sets isPlay.
    /// </summary>
    public enum UnLockType
    {
        Noraml,Animator,Drawer
    }
    public ItemSpecifics m_UseItem;
    public Transform m_ItemTrs;
    public GameObject fingerObject;
    public Localization lockTips;

    [Header("Animator")]
    public Animator animator;
    public bool isPlay;

    //目标位置移动距离
    [SerializeField]
    private Vector3 moveDistance;
    /// <summary>
    /// Drawer destination in local space, set once per move as the current position plus
    /// moveDistance.
    /// </summary>
    private Vector3 targetPos;

    public bool isOpen;
    public bool isTrigger;
    public UnLockType unLockType = UnLockType.Animator;

    public string m_AnimationName = "isPlay";

    [Header("Drawer")]
    public float speed = 2f;

    /// <summary>
    /// Becomes 1 once the key has been used and is written under the object's name by SaveData;
    /// PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh game an object with a key item
    /// starts locked.
    /// </summary>
    public int save = 1;

    private void Start()
    {
        fingerObject.SetActive(false);
        save = PlayerPrefs.GetInt(gameObject.name);

        //存储开关门物品为空
        if (save == 1)
        {
            m_UseItem = null;
        }

        //检测开关门需要钥匙
        if (m_UseItem != null)
        {
            fingerObject.GetComponent<MeshRenderer>().material.mainTexture = GameManager.instance.lockTexture;
            // Objects without a key item don't register here, so Start adds no save handler for
            // them.
            GameManager.instance.saveDataDele += SaveData;
        }
        else
        {
            fingerObject.GetComponent<MeshRenderer>().material.mainTexture = GameManager.instance.fingerTexture;
        }
    }

    /// <summary>
    /// 设置开门需要的道具
    /// </summary>
    public void SetUseItem(ItemSpecifics item)
    {
        // Called from PickItem.Start, which may run before or after this Start, so the texture, the
        // saved open state and the save handler are seen to here as well.
        fingerObject.SetActive(false);
        // Skipped when the saved flag is 1, so an object unlocked in an earlier session stays
        // keyless even after being chosen by RandomPos.
        if (item != null && PlayerPrefs.GetInt(gameObject.name) != 1)
        {
            fingerObject.GetComponent<MeshRenderer>().material.mainTexture = GameManager.instance.lockTexture;
            m_UseItem = item;
            GameManager.instance.saveDataDele += SaveData;
        }
        else
        {
            fingerObject.GetComponent<MeshRenderer>().material.mainTexture = GameManager.instance.fingerTexture;
        }
    }

    private void Update()
    {
        // The finger object is turned off every frame, so the activeSelf gate in TriggerAnimation
        // passes only if something has turned it back on since this ran.
        fingerObject.SetActive(false);
        UpdateProgress();
    }

    /// <summary>
    /// 更新进度动画
    /// </summary>
    private void UpdateProgress()
    {
        if (isPlay)
        {
            switch (unLockType)
            {
                case UnLockType.Animator:
                    //动画是否播放完成了
                    if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                    {
                        isPlay = false;
                        //重新设置开关状态
                        isOpen = !isOpen;
                        isTrigger = false;
                    }
                    break;
                case UnLockType.Drawer:
                    // Moves a fraction of the remaining gap each frame; with speed 2 at 60 fps
                    // that is about 3.3% per frame, so the slide eases out and needs the 0.01
                    // distance test below to end.
                    transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, Time.deltaTime * speed);
                    if (Vector3.Distance(transform.localPosition, targetPos) < 0.01f)
                    {
                        isPlay = false;
                        isOpen = !isOpen;
                        isTrigger = false;

                        // Reversing the offset makes the next move slide back the other way, so
                        // successive moves alternate between opening and closing.
                        moveDistance = -moveDistance;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 触发动画
    /// </summary>
    public void TriggerAnimation()
    {
        //是否符合钥匙条件
        if (fingerObject.activeSelf)
        {
            // No key is needed here; isTrigger blocks repeat calls until the motion finishes or
            // OpenObject_Trigger clears it when the player leaves.
            if (m_UseItem == null)
            {
                if (!isTrigger)
                {
                    isTrigger = true;
                    PlayAnimation();
                    Debug.Log("打开");
                }
            }
            else
            {
                // Matching is by item name, so any held item whose m_ItemName equals the key's
                // name unlocks the object.
                if (GameManager.instance.toolsManager.currentItem.m_ItemName == m_UseItem.m_ItemName)
                {
                    if (!isTrigger)
                    {
                        isTrigger = true;
                        StartCoroutine(WaitKeyOpen());
                        Debug.Log("使用打开");
                    }
                }
                else
                {
                    Debug.Log("没有钥匙");
                    // Wrong item: shows the lockTips text through ShowDialog and plays the
                    // locked-door clip, leaving the object locked.
                    GameManager.instance.ShowDialog(lockTips.word, Vector3.zero);
                    AudioSource.PlayClipAtPoint(GameManager.instance.doorLockClip, transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Plays the key sound and waits 1.5 s. Then it consumes the key and sets save to 1, so the
    /// next save write keeps the object keyless. Finally it starts the motion and switches to the
    /// finger texture.
    /// </summary>
    IEnumerator WaitKeyOpen()
    {
        AudioSource.PlayClipAtPoint(GameManager.instance.keyOpenClip, transform.position);
        yield return new WaitForSeconds(1.5f);
        GameManager.instance.toolsManager.UseItem(m_UseItem);
        m_UseItem = null;
        save = 1;
        PlayAnimation();
        fingerObject.GetComponent<MeshRenderer>().material.mainTexture = GameManager.instance.fingerTexture;
    }

    private void PlayAnimation()
    {
        switch (unLockType)
        {
            case UnLockType.Animator:
                // The clip is chosen from isOpen before UpdateProgress flips it, so a closed door
                // plays the open clip.
                animator.SetTrigger(m_AnimationName);

                if (isOpen)
                {
                    AudioSource.PlayClipAtPoint(GameManager.instance.closeTheDoorClip, transform.position);
                }
                else
                {
                    AudioSource.PlayClipAtPoint(GameManager.instance.openTheDoorClip, transform.position);
                }
                isPlay = true;
                break;
            case UnLockType.Drawer:
                // A drawer ignores requests while it is sliding, so targetPos isn't moved
                // mid-slide; the Animator branch has no such check.
                if (!isPlay)
                {
                    isPlay = true;
                    targetPos = transform.localPosition + moveDistance;

                    if (isOpen)
                    {
                        AudioSource.PlayClipAtPoint(GameManager.instance.closeTheDrawerClip, transform.position);
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(GameManager.instance.openTheDrawerClip, transform.position);
                    }
                }
                break;
            default:
                break;
        }
    }

    private void SaveData()
    {
        // The key is the GameObject's name, so two openable objects with the same name share one
        // saved flag.
        PlayerPrefs.SetInt(gameObject.name, save);
    }
}
