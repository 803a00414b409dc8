/*
 * A ghost detector gadget. While its object is shown, switched on and a ghost exists, Update turns
 * the player-to-ghost distance into a four-digit reading, an animation speed and the pitch of a
 * looping sound. OpenDianChiBo is the toggle's handler and keeps isOpen and the saved on flag in
 * step. The save flag marks ownership and is set once the detector is picked up. Both flags go to
 * PlayerPrefs when GameManager raises its save delegate, and Start reads them back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DianChiBo : MonoBehaviour
{
    public GameObject dianChiBo;
    public bool isOpen;
    public float power;
    public float distance;


    public Toggle toggle;
    public Text numberText;

    public Animator shineAnimator;

    public Animator animator;

    public AudioClip dianChiBoClip;

    [HideInInspector]
    public int save;
    [HideInInspector]
    public int on;
    private AudioSource audioSource;

    public float maxPower = 1000;
    public float maxDistance = 13;

    private void Awake()
    {
        // The looping source lives on the player object, so GameManager.instance and its player
        // must already exist when this Awake runs.
        audioSource = GameManager.instance.player.AddComponent<AudioSource>();
        audioSource.clip = dianChiBoClip;
        audioSource.playOnAwake = false;
        audioSource.loop = true;
    }

    private void Start()
    {
        // Missing keys read as 0, so a new game starts without the detector and with it switched
        // off.
        save = PlayerPrefs.GetInt("DianChiBo");
        on = PlayerPrefs.GetInt("DianChiBo_On");

        toggle.onValueChanged.AddListener(OpenDianChiBo);

        // Once owned, the saved state is restored; SaveData is subscribed either way, so a later
        // switch of the detector is saved too.
        GameManager.instance.saveDataDele += SaveData;
        if (save == 1)
        {
            OpenTheDianChiBo();

            if (on == 1)
            {
                // Setting isOn fires the listener only when the value changes; the direct call
                // below applies the state in either case.
                toggle.isOn = true;
                OpenDianChiBo(true);
            }
            else
            {
                toggle.isOn = false;
                OpenDianChiBo(false);
            }
        }

    }

    private void Update()
    {
        //当自动台打开时
        if(!dianChiBo.activeSelf || !GameManager.instance.ghost || !isOpen)
        {
            return;
        }

        if (isOpen)
        {
            // A hidden ghost or a hidden player reads the same as being out of range.
            if (!GameManager.instance.enemyAi.isHide && !GameManager.instance.playerIsHide)
            {
                //获取玩家到ghost的距离
                distance = Vector3.Distance(GameManager.instance.player.transform.position, GameManager.instance.ghost.transform.position);

                if (distance < maxDistance)
                {
                    //计算数字
                    numberText.text = ((int)((1 - distance / maxDistance) * maxPower)).ToString("D4");
                    //设置动画播放速度
                    shineAnimator.SetBool("isPlay", true);
                    // Uses the same factor doubled: 0 at the edge of range, 1 halfway, 2 at the
                    // ghost.
                    shineAnimator.speed = (1 - distance / maxDistance) * 2;
                    //播放自动台声音
                    float pitch = 3 - distance / maxDistance * 3;

                    if (pitch >= 3)
                    {
                        pitch = 3;
                    }

                    if (pitch <= 1)
                    {
                        pitch = 1;
                    }

                    audioSource.pitch = pitch;

                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }


                }
                else
                {
                    //计算数字
                    numberText.text = 0.ToString("D4");
                    //设置动画播放速度
                    shineAnimator.speed = 1;
                    shineAnimator.SetBool("isPlay", false);

                    audioSource.Stop();
                }
            }
            else
            {
                //计算数字
                numberText.text = 0.ToString("D4");
                //设置动画播放速度
                shineAnimator.speed = 1;
                shineAnimator.SetBool("isPlay", false);

                audioSource.Stop();
            }

        }

    }

    public void OpenTheDianChiBo()
    {
        dianChiBo.SetActive(true);
    }

    public void CloseTheDianChiBo()
    {
        dianChiBo.SetActive(false);
    }


    public void OpenDianChiBo(bool isOn)
    {
        isOpen = isOn;

        if (isOpen)
        {
            on = 1;
            // The toggle's graphic is turned to -60 degrees for the on position and back to 0 when
            // off.
            toggle.targetGraphic.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, -60);
        }
        else
        {
            // Switching off clears the reading, animation and sound right away, because Update
            // returns early while the detector is off.
            on = 0;
            toggle.targetGraphic.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
            //计算数字
            numberText.text = 0.ToString("D4");
            //设置动画播放速度
            shineAnimator.speed = 1;
            shineAnimator.SetBool("isPlay", false);

            audioSource.Stop();
        }
    }

    void SaveData()
    {
        PlayerPrefs.SetInt("DianChiBo", save);
        PlayerPrefs.SetInt("DianChiBo_On", on);
    }
}
