/*
 * Runs the main level as a scene-wide singleton. Awake publishes the instance, which PrintMachine,
 * MusicControl and RotateObject read. Start finds the tagged player and enemy, then either queues
 * the intro pages and freezes the enemy, or goes straight to play, depending on the stored
 * FirstLoad flag. Each LateUpdate in Play status casts a gaze ray to light finger prompts, routes
 * taps made outside the control area to UnLockEvent, and sends a hidden ghost back to its start
 * point once the hide interval has passed. Pause, store, dialog and hide-box methods switch
 * gameStatus, time scale and panels together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public delegate void SaveData();

    public SaveData saveDataDele;

    /// <summary>
    /// Maximum length in world units of the gaze ray in EyeView and of the tap rays in PCInput and
    /// MobileControl, so it also limits how far away an object can be tapped.
    /// </summary>
    public float eyeDistance = 20.0f;

    /// <summary>
    /// Seconds that must pass after ghostLastHideTime before LateUpdate moves a hidden ghost back;
    /// with 15 and a last move at 100 s, the next can happen once Time.time passes 115.
    /// </summary>
    public float ghostHideTimeSpace = 15.0f;

    public GameStatus gameStatus = GameStatus.Play;
    public HorrorStatus horrorStatus = HorrorStatus.None;
    /// <summary>
    /// Assigned in Awake; other components reach the level's player, enemy, panels and cameras
    /// through it.
    /// </summary>
    public static GameManager instance;

    public bool isMobileControl;

    /// <summary>
    /// 癞子是否隐藏
    /// </summary>
    public bool playerIsHide;

    /// <summary>
    /// Time.time of the last teleport in LateUpdate; because it starts at zero, the first teleport
    /// can happen as soon as Time.time exceeds ghostHideTimeSpace.
    /// </summary>
    public float ghostLastHideTime;

    [HideInInspector]
    public GameObject player;

    [HideInInspector]
    public GameObject ghost;

    public ETCTouchPad touchPad;

    [HideInInspector]
    public PlayerControl playerControl;

    [HideInInspector]
    public EnemyAI enemyAi;

    /// <summary>
    /// The last hide box the gaze ray found; HidePlayer and ExitBox read its transforms, so EyeView
    /// must have set it before either runs.
    /// </summary>
    [HideInInspector]
    public HideBox hideBox;

    public ToolsManager toolsManager;

    public Ads_VungleManager adsManager;

    public Transform exitBoxButton;

    public GameObject storePanel;

    /// <summary>
    /// Takes the ghost's spawn position in Start and is the point the ghost is sent back to.
    /// </summary>
    public Transform startTrs;

    public Texture lockTexture;

    public Texture fingerTexture;

    /// <summary>
    /// Screen-space size of the control image, computed in Start; tap checks compare only against
    /// its width and height, so taps inside the box from the screen origin to (width, height) are
    /// ignored.
    /// </summary>
    public Rect touchBoundRect;

    public AudioClip ghostShowClip;

    public AudioClip openTheDoorClip;

    public AudioClip closeTheDoorClip;

    public AudioClip openTheDrawerClip;

    public AudioClip closeTheDrawerClip;

    public AudioClip slatClip;

    public AudioClip keyOpenClip;

    public AudioClip doorLockClip;

    public Image controlImage;

    public Text interTipsText;

    public Localization interLocal;

    #region 开始动画部分

    public GameObject startMoive;

    public Localization startMoiveDialog;

    //恐怖元素
    public Horror_TV horrorTV;

    public Horror_Painting horrorPainting;

    public Horror_YuShi horrorYuShi;

    public PrintMachine printMachine;

    #endregion 开始动画部分

    public GameObject startMoivePanel;

    public GameObject dialogPanel;

    public GameObject startGameButton;

    public GameObject mainPanel;

    public GameObject controlPanel;

    public GameObject pausePanel;

    public Camera cameraMain;

    public Camera cameraAnimation;

    private RaycastHit eyeHit;

    private RaycastHit fingerHit;

    /// <summary>
    /// The object last hit by the gaze ray; it keeps its old value when the ray hits nothing, so
    /// prompts keep being activated on the previously seen object.
    /// </summary>
    public GameObject hitGo;

    private GameObject fingerGo;

    /// <summary>
    /// Copy of the FirstLoad preference: zero means the intro has not been finished, and StartGame
    /// sets it to one.
    /// </summary>
    private int first;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install plays the intro.
        first = PlayerPrefs.GetInt("FirstLoad");

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //将场景玩家资源存到Player中
        player = GameObject.FindGameObjectWithTag("Player");
        // Needs an object tagged Player in the scene; without one, player is null and this
        // GetComponent call fails.
        playerControl = player.GetComponent<PlayerControl>();

        ghost = GameObject.FindGameObjectWithTag("Enemy");
        enemyAi = ghost.GetComponent<EnemyAI>();
        // Records the ghost's spawn point as the return position used by the teleport in
        // LateUpdate.
        startTrs.position = ghost.transform.position;

        // Volume follows the sound toggle chosen in the start menu.
        if (StartManager.isSound)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }

        // First run: the localized intro is split on '/' into pages that PrintMachine shows in
        // turn, so "A/B/C" queues three pages; the enemy's controller, agent, AI and physics are
        // turned off so it stays still until StartGame turns them back on.
        if (first == 0)
        {
            string[] pages = startMoiveDialog.word.Split('/');
            foreach (var item in pages)
            {
                printMachine.wordList.Add(item);
            }

            //打印机
            enemyAi.GetComponent<CharacterController>().enabled = false;
            enemyAi.agent.enabled = false;
            enemyAi.enabled = false;
            enemyAi.GetComponent<Rigidbody>().isKinematic = true;
            startMoive.SetActive(true);
            printMachine.isContinuity = true;
        }
        else
        {
            // Returning player: hides the intro UI and enters play directly with the same panel
            // setup as StartGame, leaving the enemy components as they are.
            startMoivePanel.SetActive(false);
            dialogPanel.SetActive(false);
            startGameButton.SetActive(false);
            printMachine.isContinuity = false;
            printMachine.gameObject.SetActive(false);
            startMoive.SetActive(false);
            mainPanel.SetActive(true);
            controlPanel.SetActive(true);

            //相机开启动画
            Camera.main.GetComponent<Animator>().enabled = false;

            playerControl.m_CanMove = true;
            playerControl.m_CanRotate = true;
            gameStatus = GameStatus.Play;
            Time.timeScale = 1;
        }

        // Computed once, so a later change of resolution or layout does not update touchBoundRect.
        RectTransform panelRect = controlImage.GetComponent<RectTransform>();
        touchBoundRect = RectTransformToScreenSpace(panelRect);
    }

    private void LateUpdate()
    {
        // Taps, gaze prompts and the ghost teleport check are only evaluated in Play; Pause and
        // Dialog states skip them all.
        if (gameStatus == GameStatus.Play)
        {
            // Gaze and taps are skipped while the player cannot move, which includes hiding in a
            // box, because HidePlayer clears m_CanMove.
            if (playerControl.m_CanMove)
            {
                EyeView();

                if (isMobileControl)
                {
                    MobileControl();
                }
                else
                {
                    PCInput();
                }
            }

            // A hidden ghost that is not part of a horror event is brought back to startTrs and
            // set to patrol instead of chase, at most once per ghostHideTimeSpace seconds.
            if (enemyAi.isHide)
            {
                if (!enemyAi.isHorror)
                {
                    if (ghostLastHideTime + ghostHideTimeSpace < Time.time)
                    {
                        //传送幽灵
                        ghostLastHideTime = Time.time;
                        SetGhostPosition(startTrs.position);
                        enemyAi.followPlayer = false;
                        enemyAi.actualState = AIState.Patrol;
                    }
                }
            }
        }
    }

    #region 输入事件

    #region 按钮触发事件

    /// <summary>
    /// 游戏开始
    /// </summary>
    public void StartGame()
    {
        // Ends the intro: hides the intro UI, turns back on the enemy components that Start
        // disabled, and stores FirstLoad as 1 so later loads skip the intro.
        playerControl.m_CanMove = true;
        playerControl.m_CanRotate = true;

        startMoivePanel.SetActive(false);
        dialogPanel.SetActive(false);
        startGameButton.SetActive(false);
        // With continuity off, PrintMachine's next dialog closes itself after its pause instead of
        // staying open.
        printMachine.isContinuity = false;
        // Intro pages not yet shown are dropped, so later dialogs type their own words.
        printMachine.wordList.Clear();
        printMachine.gameObject.SetActive(false);
        startMoive.SetActive(false);
        mainPanel.SetActive(true);
        controlPanel.SetActive(true);

        //相机开启动画
        Camera.main.GetComponent<Animator>().enabled = false;
        enemyAi.GetComponent<CharacterController>().enabled = true;
        enemyAi.agent.enabled = true;
        enemyAi.enabled = true;
        enemyAi.GetComponent<Rigidbody>().isKinematic = false;

        first = 1;
        PlayerPrefs.SetInt("FirstLoad", first);

        gameStatus = GameStatus.Play;
        Time.timeScale = 1;
    }

    public void GamePause()
    {
        // A time scale of zero also halts WaitForSeconds coroutines such as dialog typing and tip
        // clearing, and audio is muted whatever the sound setting is; GameRemuse restores volume
        // from StartManager.isSound.
        Time.timeScale = 0;
        gameStatus = GameStatus.Pause;
        AudioListener.volume = 0;
        pausePanel.SetActive(true);
    }

    public void GameRemuse()
    {
        Time.timeScale = 1;
        gameStatus = GameStatus.Play;
        if (StartManager.isSound)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }

        pausePanel.SetActive(false);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver()
    {
        // Plays an ad placement, then waits 6 seconds of scaled time, which does not advance while
        // timeScale is 0, before loading the Start scene.
        StartCoroutine(WaitBackToMain());
    }

    private IEnumerator WaitBackToMain()
    {
        adsManager.OnPlayPlacement();
        yield return new WaitForSeconds(6f);
        SceneManager.LoadScene("Start");
    }

    public void BackToMain()
    {
        // timeScale is global and survives scene loads, so it is reset here after a pause set it
        // to 0; LoadScene completes later in the frame, so the reset line still runs.
        SceneManager.LoadScene("Start");

        Time.timeScale = 1;
    }

    //弹出文本
    public void ShowDialog(string s, Vector3 lookPos)
    {
        // Enabling PrintMachine starts typing in its OnEnable. A first entry in its wordList
        // replaces s, and a lookPos of Vector3.zero means no camera move, so a target at the exact
        // world origin cannot be used.
        printMachine.word = s;
        printMachine.gameObject.SetActive(true);
        if (lookPos != Vector3.zero)
        {
            cameraAnimation.enabled = true;
            cameraAnimation.transform.LookAt(lookPos);
            cameraAnimation.transform.position = cameraMain.transform.position;
        }
    }

    #endregion 按钮触发事件

    #region PC版

    private void EyeView()
    {
        if (Camera.main)
        {
            // Casts from the camera's centre straight ahead, not from the pointer, so prompts
            // follow where the player looks.
            var ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
            if (Physics.Raycast(ray, out eyeHit, eyeDistance))
            {
                Debug.DrawLine(Camera.main.transform.position, eyeHit.point, Color.red);
                hitGo = eyeHit.collider.gameObject;
            }

            // Prompts are only ever switched on here. Open-object and hide-box prompts show in any
            // horror state, while the others show only when no horror event runs; UnLockEvent
            // checks most of these prompts, so this gating also decides which taps act.
            if (hitGo)
            {
                if (hitGo.GetComponent<OpenObject>())
                {
                    hitGo.GetComponent<OpenObject>().fingerObject.SetActive(true);
                }
                if (horrorStatus == HorrorStatus.None)
                {
                    if (hitGo.GetComponent<PickItem>())
                    {
                        hitGo.GetComponent<PickItem>().fingerObject.SetActive(true);
                    }
                    if (hitGo.GetComponent<Diary>())
                    {
                        hitGo.GetComponent<Diary>().fingerObject.SetActive(true);
                    }
                    if (hitGo.GetComponent<Horror_RayTrigger>())
                    {
                        hitGo.GetComponent<Horror_RayTrigger>().fingerObject.SetActive(true);
                    }
                    if (hitGo.GetComponent<Burn_SetObject>())
                    {
                        hitGo.GetComponent<Burn_SetObject>().fingerObject.SetActive(true);
                    }

                    if (hitGo.GetComponent<SavePoint>())
                    {
                        hitGo.GetComponent<SavePoint>().fingerObject.SetActive(true);
                    }
                }
                if (hitGo.GetComponent<HideBox>())
                {
                    hitGo.GetComponent<HideBox>().fingerObject.SetActive(true);
                    // Remembered for HidePlayer and ExitBox.
                    hideBox = hitGo.GetComponent<HideBox>();
                }
            }
        }
    }

    private void PCInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Debug.DrawLine(Camera.main.transform.position, fingerHit.point, Color.white);

            // A click counts only outside the control box; with a 300×200 box, a click at (100,
            // 250) is accepted because y exceeds 200, and one at (100, 150) is ignored.
            if (Input.mousePosition.x > touchBoundRect.width || Input.mousePosition.y > touchBoundRect.height)
            {
                if (Physics.Raycast(ray, out fingerHit, eyeDistance))
                {
                    fingerGo = fingerHit.collider.gameObject;
                }
                else
                {
                    // Cleared on a miss so a stale target from an earlier tap is not acted on.
                    fingerGo = null;
                }

                if (fingerGo)
                {
                    UnLockEvent();
                }
            }
        }
    }

    #endregion PC版

    #region 手机版

    /// <summary>
    /// Each touch that began this frame is checked on its own, so several new touches can each
    /// trigger UnLockEvent.
    /// </summary>
    private void MobileControl()
    {
        if (Input.touchCount > 0)
        {
            Touch[] touch = Input.touches;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (touch[i].phase == TouchPhase.Began)
                {
                    // The nested checks skip a touch only when both x ≤ width and y ≤ height, the
                    // same rule PCInput uses.
                    if (!(touch[i].position.x > touchBoundRect.width))
                    {
                        if (!(touch[i].position.y > touchBoundRect.height))
                        {
                            continue;
                        }
                    }
                    Ray ray = Camera.main.ScreenPointToRay(touch[i].position);
                    if (Physics.Raycast(ray, out fingerHit, eyeDistance))
                    {
                        fingerGo = fingerHit.collider.gameObject;
                    }
                    else
                    {
                        fingerGo = null;
                    }

                    if (fingerGo)
                    {
                        UnLockEvent();
                    }
                }
            }
        }
    }

    #endregion 手机版

    /// <summary>
    /// Every component check is independent, so an object with several of these components gets
    /// each action. OpenObject and PickItem act without checking their prompt, while the others
    /// need a fingerObject already activated by EyeView.
    /// </summary>
    private void UnLockEvent()
    {
        if (fingerGo)
        {
            if (fingerGo.GetComponent<OpenObject>())
            {
                fingerGo.GetComponent<OpenObject>().TriggerAnimation();
            }

            if (fingerGo.GetComponent<PickItem>())
            {
                fingerGo.GetComponent<PickItem>().Pick();
            }

            if (fingerGo.GetComponent<Diary>())
            {
                if (fingerGo.GetComponent<Diary>().fingerObject.activeSelf)
                {
                    toolsManager.ShowDiary(fingerGo.GetComponent<Diary>().content);
                }
            }

            if (fingerGo.GetComponent<SavePoint>())
            {
                if (fingerGo.GetComponent<SavePoint>().fingerObject.activeSelf)
                {
                    // The save point runs through a rewarded ad; the buy type and save index are
                    // stored before OnPlayReward so they are in place when it runs.
                    adsManager.buyType = BuyType.SavePoint;
                    toolsManager.m_SavePointPaper.currentSaveIndex = fingerGo.GetComponent<SavePoint>().saveIndex;
                    adsManager.OnPlayReward();
                }
            }

            if (fingerGo.GetComponent<HideBox>())
            {
                if (fingerGo.GetComponent<HideBox>().fingerObject.activeSelf)
                {
                    HidePlayer();
                }
            }

            if (fingerGo.GetComponent<Horror_RayTrigger>())
            {
                if (fingerGo.GetComponent<Horror_RayTrigger>().fingerObject.activeSelf)
                {
                    fingerGo.GetComponent<Horror_RayTrigger>().TriggerHorror();
                }
            }

            if (fingerGo.GetComponent<Burn_SetObject>())
            {
                if (fingerGo.GetComponent<Burn_SetObject>().fingerObject.activeSelf)
                {
                    // Hands the tool currently selected in ToolsManager to the burn target.
                    fingerGo.GetComponent<Burn_SetObject>().SetObject(toolsManager.currentItem);
                }
            }
        }
    }

    #endregion 输入事件

    #region Store_PC

    /// <summary>
    /// Pauses game time without muting or showing the pause panel; CloseStorePanel resumes at
    /// timeScale 1 with Play status.
    /// </summary>
    public void ShowStorePanel()
    {
        storePanel.SetActive(true);
        Time.timeScale = 0;
        gameStatus = GameStatus.Pause;
    }

    public void CloseStorePanel()
    {
        storePanel.SetActive(false);
        Time.timeScale = 1;
        gameStatus = GameStatus.Play;
    }

    #endregion Store_PC

    /// <summary>
    /// The navigation agent is disabled while the transform moves and is re-enabled afterwards, so
    /// the agent takes the new position. The ghost is then faced toward the player and sent to the
    /// player's position, and the appearance sound plays through the player's audio source.
    /// </summary>
    public void SetGhostPosition(Vector3 pos)
    {
        ghost.SetActive(true);
        enemyAi.isHide = false;
        enemyAi.agent.enabled = false;
        ghost.transform.position = pos;
        enemyAi.LookToTarget(player.transform.position);
        enemyAi.agent.enabled = true;
        enemyAi.agent.SetDestination(player.transform.position);

        playerControl.m_AudioSource.clip = ghostShowClip;
        playerControl.m_AudioSource.Play();
    }

    /// <summary>
    /// Needs hideBox from EyeView. Clearing m_CanMove also stops gaze and taps in LateUpdate,
    /// leaving the exit button as the way out; playerIsHide stops PrintMachine from showing the
    /// controls again when a dialog closes.
    /// </summary>
    public void HidePlayer()
    {
        playerControl.m_CanMove = false;
        player.transform.position = hideBox.hideTrs.position;
        player.transform.rotation = hideBox.hideTrs.rotation;
        exitBoxButton.gameObject.SetActive(true);

        enemyAi.doNotAttackPlayer = true;
        enemyAi.followPlayer = false;
        mainPanel.SetActive(false);
        controlPanel.SetActive(false);
        toolsManager.m_FlashLight.CheckLight(false);
        playerIsHide = true;

        ChooseHorrorStatus();
    }

    /// <summary>
    /// Shows the end tip of the running horror event as a dialog with no camera move, then resets
    /// the status to None, which lets EyeView show pickup and diary prompts again; None stays None
    /// with no dialog.
    /// </summary>
    public void ChooseHorrorStatus()
    {
        if (horrorStatus == HorrorStatus.TV)
        {
            ShowDialog(horrorTV.endTips.word, Vector3.zero);
        }
        else if (horrorStatus == HorrorStatus.Paiting)
        {
            ShowDialog(horrorPainting.endTips.word, Vector3.zero);
        }
        else if (horrorStatus == HorrorStatus.YuShi)
        {
            ShowDialog(horrorYuShi.endTips.word, Vector3.zero);
        }
        horrorStatus = HorrorStatus.None;
    }

    /// <summary>
    /// Reverses HidePlayer using the box's exit point, then restores controls, flashlight and the
    /// enemy's ability to attack.
    /// </summary>
    public void ExitBox()
    {
        player.transform.position = hideBox.exitTrs.position;
        player.transform.rotation = hideBox.exitTrs.rotation;
        playerControl.m_CanMove = true;
        exitBoxButton.gameObject.SetActive(false);
        toolsManager.m_FlashLight.CheckLight(true);
        mainPanel.SetActive(true);
        controlPanel.SetActive(true);
        enemyAi.doNotAttackPlayer = false;

        playerIsHide = false;
    }

    /// <summary>
    /// Handle to the running tip coroutine, so a newer tip can stop it.
    /// </summary>
    private Coroutine interTips;

    public void ShowInterTips(string s)
    {
        // A newer tip stops the earlier one's wait, so that cannot clear it before its 3 seconds.
        if (interTips != null)
        {
            StopCoroutine(interTips);
        }
        interTips = StartCoroutine(WaitInter(s));
    }

    /// <summary>
    /// The wait uses scaled time, so a tip stays on screen while the game is paused.
    /// </summary>
    private IEnumerator WaitInter(string s)
    {
        interTipsText.text = s;
        yield return new WaitForSeconds(3.0f);
        interTipsText.text = string.Empty;
    }

    /// <summary>
    /// Size is the rect size times lossyScale, so a 200×100 rect at scale 1.5 gives 300×150.
    /// Position is the pivot, with y flipped using Screen.height; the tap checks read only width
    /// and height.
    /// </summary>
    public static Rect RectTransformToScreenSpace(RectTransform t)
    {
        Vector2 size = Vector2.Scale(t.rect.size, t.lossyScale);
        return new Rect(t.position.x, Screen.height - t.position.y, size.x, size.y);
    }
}
