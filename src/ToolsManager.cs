/*
 * A toolbox inventory. Picked-up items go into itemList, which maps index for index onto the child
 * buttons under buttonParent. Opening the panel pauses the game with Time.timeScale 0, and every
 * path that closes it sets the scale back to 1. currentItem and each button carry their own
 * ItemSpecifics, whose fields UpdateItem overwrites with a copy of another item's fields; an empty
 * currentItem name means nothing is selected. Flashlight, detector, salt and battery pickups skip
 * the list: PickItem starts an animation, and Update applies the pickup once that animation has
 * played through. The list is saved to PlayerPrefs as comma-joined names and counts and read back
 * in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToolsManager : MonoBehaviour
{
    public Transform buttonParent;

    /// <summary>
    /// Every item that can be restored from a save; ReadData matches saved names against these
    /// entries.
    /// </summary>
    public ItemSpecifics[] itemSpecificsList;

    public List<Button> buttonList;//界面上的按钮
    public List<ItemSpecifics> itemList;//道具列表

    public ItemSpecifics currentItem;//当前道具
    public ItemSpecifics origionItem;//初始化道具

    public GameObject toolsPanel;
    public GameObject toolsObject;

    public Image useKeyImage;
    public Image buttonOrigionImage;

    public GameObject diaryObject;
    public Text diaryText;

    public GameObject useKeyButton;

    public RotateObject rotateObject;//转动道具显示物体

    /*更新：动画控制*/
    public DianChiBo m_DianChiBo;
    public Flashlight m_FlashLight;
    public Salt m_Salt;
    public SavePointPaper m_SavePointPaper;

    public AudioClip diaryClip;
    public AudioClip pickClip;

    private void Start()
    {
        for (int i = 0; i < buttonParent.childCount; i++)
        {
            // Children are taken in hierarchy order and button i shows itemList[i], so the number
            // of children caps how many items the toolbox can hold.
            buttonList.Add(buttonParent.GetChild(i).GetComponent<Button>());
        }

        GameManager.instance.saveDataDele += SaveData;

        ReadData();
    }

    private void ReadData()
    {
        string toolsNames = PlayerPrefs.GetString("ToolsName");

        // The saved string ends with a comma, so Split yields one empty last entry, and the loop
        // below stops one short of it. For example, "A,B," gives three entries and two iterations;
        // an absent key gives one empty entry and no iterations.
        string[] names = toolsNames.Split(',');

        string toolsCounts = PlayerPrefs.GetString("ToolsCount");

        // Counts run parallel to names, index for index. A non-numeric entry makes int.Parse
        // throw.
        string[] counts = toolsCounts.Split(',');

        for (int i = 0; i < names.Length - 1; i++)
        {
            for (int j = 0; j < itemSpecificsList.Length; j++)
            {
                if (names[i] == itemSpecificsList[j].m_ItemName)
                {
                    //获取相同道具的index
                    itemList.Add(itemSpecificsList[j]);
                    // The count is written onto the matched entry itself, which is the same object
                    // now held in itemList.
                    itemList[itemList.Count - 1].m_Count = int.Parse(counts[i]);
                }
            }
        }
    }

    /// <summary>
    /// Set by PickItem for the animated pickups; it stays true while any pickup animation is still
    /// shown.
    /// </summary>
    private bool isPlayAnimator;

    private void Update()
    {
        // All four checks run every frame, so several pickups can finish in any order.
        if (isPlayAnimator)
        {
            PickBattery();
            PickSensors();
            PickFlashLight();
            PickSlat();
            isPlayAnimator = m_FlashLight.batteryAnimator.gameObject.activeSelf || m_DianChiBo.animator.gameObject.activeSelf
                || m_FlashLight.flashLightAnimator.gameObject.activeSelf || m_Salt.animator.gameObject.activeSelf;
        }
    }

    #region 更新：动画控制

    private void PickBattery()
    {
        if (m_FlashLight.batteryAnimator.gameObject.activeSelf)
        {
            // A normalizedTime of 1 or more on layer 0 means the pickup animation has played
            // through once.
            if (m_FlashLight.batteryAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                // Before the flashlight is owned, a battery only adds to the stock.
                if (m_FlashLight.save == 0)
                {
                    m_FlashLight.batteryNubmer += 1;
                    m_FlashLight.batteryNumberText.text = m_FlashLight.batteryNubmer + string.Empty;
                    m_FlashLight.batteyDisplay.SetActive(true);
                }
                else
                {
                    // With charge left, the battery is stored. With the charge empty, it refills
                    // the flashlight at once and calls CheckLight(true), which turns the light on.
                    if (m_FlashLight.power > 0)
                    {
                        m_FlashLight.batteryNubmer += 1;
                        m_FlashLight.batteryNumberText.text = m_FlashLight.batteryNubmer + string.Empty;
                        m_FlashLight.batteyDisplay.SetActive(true);
                    }
                    else
                    {
                        m_FlashLight.power = m_FlashLight.maxPower;
                        m_FlashLight.CheckLight(true);
                    }
                    // Turns the light back on if the switch was left on.
                    if (m_FlashLight.switchToggle.isOn)
                    {
                        m_FlashLight.flashLight.SetActive(true);
                    }
                }
                //结束动画
                m_FlashLight.batteryAnimator.gameObject.SetActive(false);
                // Update sets the flag again while another pickup animation is still shown.
                isPlayAnimator = false;
            }
        }
    }

    private void PickSensors()
    {
        if (m_DianChiBo.animator.gameObject.activeSelf)
        {
            if (m_DianChiBo.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                m_DianChiBo.animator.gameObject.SetActive(false);
                m_DianChiBo.dianChiBo.SetActive(true);
                //开灵敏度步数
                m_DianChiBo.OpenDianChiBo(true);
                //开开关
                m_DianChiBo.toggle.isOn = true;
                // Marks the detector as owned so that its SaveData stores it.
                m_DianChiBo.save = 1;
                isPlayAnimator = false;
            }
        }
    }

    private void PickFlashLight()
    {
        if (m_FlashLight.flashLightAnimator.gameObject.activeSelf)
        {
            if (m_FlashLight.flashLightAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                m_FlashLight.flashLightAnimator.gameObject.SetActive(false);
                m_FlashLight.switchToggle.gameObject.SetActive(true);
                m_FlashLight.flashLight.SetActive(true);
                // A new flashlight starts fully charged. Turning the toggle on then runs
                // CheckLight(true) through its listener, but only if the toggle was off.
                m_FlashLight.power = m_FlashLight.maxPower;
                m_FlashLight.lightDisplay.SetActive(true);
                m_FlashLight.switchToggle.isOn = true;
                m_FlashLight.save = 1;
                isPlayAnimator = false;
            }
        }
    }

    private void PickSlat()
    {
        if (m_Salt.animator.gameObject.activeSelf)
        {
            if (m_Salt.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                // Each salt pickup adds one to the count shown in the salt display.
                m_Salt.saltNumber++;
                m_Salt.saltNumberText.text = m_Salt.saltNumber + string.Empty;
                m_Salt.display.SetActive(true);
                m_Salt.animator.gameObject.SetActive(false);
                isPlayAnimator = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// 使用日记
    /// </summary>
    public void ShowDiary(string s)
    {
        AudioSource.PlayClipAtPoint(diaryClip, Camera.main.transform.position);

        GameManager.instance.playerControl.m_CanMove = false;
        diaryObject.SetActive(true);
        diaryText.text = s;
        // Pauses the game while the diary is read; HideDiary restores a time scale of 1 and player
        // movement.
        Time.timeScale = 0;
    }
    public void HideDiary()
    {
        GameManager.instance.playerControl.m_CanMove = true;
        diaryObject.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// 将拾取的道具放置工具箱底部
    /// </summary>
    /// <param name="item"></param>
    /// <param name="pickItem"></param>
    public void PickItem(ItemSpecifics item, PickItem pickItem)
    {
        AudioSource.PlayClipAtPoint(pickClip, Camera.main.transform.position);

        /*更新动画播放点*/
        if (item.m_ItemType == ItemType.FlashLight)
        {
            m_FlashLight.flashLightAnimator.gameObject.SetActive(true);
            m_FlashLight.flashLightAnimator.SetTrigger("isPlay");
            isPlayAnimator = true;
            // Marking the pickup as saved, hiding its first child and disabling its BoxCollider
            // stop it from being picked again. The same three steps close every branch that takes
            // an item.
            pickItem.save = 1;
            pickItem.transform.GetChild(0).gameObject.SetActive(false);
            pickItem.GetComponent<BoxCollider>().enabled = false;

        }
        else if (item.m_ItemType == ItemType.Sensors)
        {
            m_DianChiBo.animator.gameObject.SetActive(true);
            m_DianChiBo.animator.SetTrigger("isPlay");
            isPlayAnimator = true;
            pickItem.save = 1;
            pickItem.transform.GetChild(0).gameObject.SetActive(false);
            pickItem.GetComponent<BoxCollider>().enabled = false;
        }
        else if (item.m_ItemType == ItemType.Slat)
        {
            // The first salt pickup only shows the tip dialog and sets tipsSave. The pickup stays
            // collectable, so the salt is taken on the next touch.
            if (m_Salt.tipsSave == 0)
            {
                Debug.Log("1");
                GameManager.instance.ShowDialog(m_Salt.tips.word, Vector3.zero);
                m_Salt.tipsSave = 1;
            }
            else
            {
                Debug.Log("2");
                m_Salt.animator.gameObject.SetActive(true);
                m_Salt.animator.SetTrigger("isPlay");
                isPlayAnimator = true;
                pickItem.save = 1;
                pickItem.transform.GetChild(0).gameObject.SetActive(false);
                pickItem.GetComponent<BoxCollider>().enabled = false;
            }
        }
        else if (item.m_ItemType == ItemType.Battery)
        {
            m_FlashLight.batteryAnimator.gameObject.SetActive(true);
            m_FlashLight.batteryAnimator.SetTrigger("isPlay");
            isPlayAnimator = true;
            pickItem.save = 1;
            pickItem.transform.GetChild(0).gameObject.SetActive(false);
            pickItem.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            // Rebuilding first puts the buttons back in step with itemList before the new item
            // takes the next slot.
            UpdateToolsButtonList();

            //添加道具到列表
            itemList.Add(item);

            // The new item takes the button at its list index, so itemList.Count must not exceed
            // buttonList.Count.
            buttonList[itemList.Count - 1].GetComponent<Image>().sprite = item.m_Image.sprite;
            //更新要展示的道具
            UpdateItem(buttonList[itemList.Count - 1].GetComponent<ItemSpecifics>(), item);

            //默认第一个道具现在为当前道具
            UpdateItem(currentItem, item);

            //开启使用按钮
            useKeyButton.SetActive(true);

            //打开工具箱
            toolsPanel.SetActive(true);
            toolsObject.SetActive(true);

            //角色不可动
            Time.timeScale = 0;
            GameManager.instance.playerControl.m_CanMove = false;

            pickItem.save = 1;
            pickItem.transform.GetChild(0).gameObject.SetActive(false);
            pickItem.GetComponent<BoxCollider>().enabled = false;
        }

        Debug.Log("拾取道具：" + item.m_ItemName);
    }

    /// <summary>
    /// 挑选道具
    /// </summary>
    /// <param name="index"></param>
    public void CheckButton(int index)
    {
        // Indexes past the end of the list are empty slots: currentItem is reset to origionItem
        // and the use button is hidden.
        if (index < itemList.Count)
        {
            //传递当前按钮背后的道具给当前道具
            UpdateItem(currentItem, buttonList[index].GetComponent<ItemSpecifics>());

            Debug.Log(buttonList[index].GetComponent<ItemSpecifics>().m_ItemName);

            //打开使用按钮
            useKeyButton.SetActive(true);

            Debug.Log("Button:" + index + "的物品是：" + buttonList[index].GetComponent<ItemSpecifics>().m_ItemName);
        }
        else
        {
            //传递初始道具为当前道具
            UpdateItem(currentItem, origionItem);

            useKeyButton.SetActive(false);

            Debug.Log("Button:" + index + "没有物品");
        }
    }

    public void UpdateItem(ItemSpecifics current, ItemSpecifics target)
    {
        // Every child of rotateObject is hidden before the target's model is shown. After several
        // calls in a row, the model left showing is the one from the last call.
        for (int i = 0; i < rotateObject.transform.childCount; i++)
        {
            rotateObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        // The fields are copied, so current stays its own component. m_Object and m_Image are
        // references, so both sides then point at the same objects.
        current.m_ItemName = target.m_ItemName;
        current.m_Image = target.m_Image;
        current.m_ItemType = target.m_ItemType;
        current.m_Count = target.m_Count;
        current.m_Object = target.m_Object;

        // Both items must have an m_Object, because its name is read here and the object is shown
        // on the next line.
        Debug.Log(current.m_Object.name + "   " + target.m_Object.name);

        current.m_Object.SetActive(true);

        // The rotate view is pointed at the model now shown and then reset.
        rotateObject.rotateObject = current.m_Object.transform;

        rotateObject.Reset();
    }

    /// <summary>
    /// 当道具触发时
    /// </summary>
    public void UseItem(ItemSpecifics item)
    {
        // A count of 0 on entry changes nothing. When the count reaches 0, the item is removed,
        // the selection is cleared by emptying currentItem's name, the quick-use icon is hidden
        // and the buttons are rebuilt.
        if (item.m_Count > 0)
        {
            item.m_Count--;

            if (item.m_Count == 0)
            {
                // Remove matches by reference, so it takes out only the very object held in
                // itemList.
                itemList.Remove(item);

                currentItem.m_ItemName = string.Empty;

                useKeyImage.gameObject.SetActive(false);


                UpdateToolsButtonList();
            }
        }


        Debug.Log("使用道具：" + item.m_ItemName);
    }

    /// <summary>
    /// 切换当前工具
    /// </summary>
    public void SetItemCurrent()
    {
        // Does nothing while no item is selected. Otherwise it closes the toolbox, resumes time
        // and control, and shows the selected item's sprite as the quick-use icon.
        if (currentItem.m_ItemName != string.Empty)
        {
            Time.timeScale = 1;

            toolsPanel.SetActive(false);
            toolsObject.SetActive(false);

            GameManager.instance.playerControl.m_CanMove = true;
            GameManager.instance.playerControl.m_CanRotate = true;

            useKeyImage.gameObject.SetActive(true);
            useKeyImage.sprite = currentItem.m_Image.sprite;

            Debug.Log("当前道具：" + currentItem.m_ItemName);
        }
    }

    /// <summary>
    /// 更新道具箱按钮
    /// </summary>
    public void UpdateToolsButtonList()
    {
        // Every button is first reset to origionItem, so slots past the end of the list show as
        // empty.
        for (int i = 0; i < buttonList.Count; i++)
        {
            UpdateItem(buttonList[i].GetComponent<ItemSpecifics>(), origionItem);
            buttonList[i].GetComponent<Image>().sprite = origionItem.m_Image.sprite;
        }

        if (itemList.Count > 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                UpdateItem(buttonList[i].GetComponent<ItemSpecifics>(), itemList[i]);
                buttonList[i].GetComponent<Image>().sprite = itemList[i].m_Image.sprite;
            }

            // With the panel open, the first item becomes selected; with an empty list, the use
            // button is hidden.
            if (toolsPanel.activeSelf)
            {
                UpdateItem(currentItem, itemList[0]);
                useKeyButton.SetActive(true);
            }
        }
        else
        {
            useKeyButton.SetActive(false);
        }
    }

    /// <summary>
    /// 打开工具箱
    /// </summary>
    public void ShowToolsPanel()
    {
        Time.timeScale = 0;
        GameManager.instance.playerControl.m_CanMove = false;
        GameManager.instance.playerControl.m_CanRotate = false;
        toolsPanel.SetActive(true);
        toolsObject.SetActive(true);

        // With nothing selected, the buttons are rebuilt and the first item is selected. Otherwise
        // the buttons are refilled the same way, but the current selection is kept.
        if (currentItem.m_ItemName == string.Empty)
        {
            UpdateToolsButtonList();//道具箱按钮更新

            Debug.Log("显示工具箱：" + currentItem.m_ItemName);
        }
        else
        {
            for (int i = 0; i < buttonList.Count; i++)
            {
                UpdateItem(buttonList[i].GetComponent<ItemSpecifics>(), origionItem);
                buttonList[i].GetComponent<Image>().sprite = origionItem.m_Image.sprite;
            }

            if (itemList.Count > 0)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    UpdateItem(buttonList[i].GetComponent<ItemSpecifics>(), itemList[i]);
                    buttonList[i].GetComponent<Image>().sprite = itemList[i].m_Image.sprite;
                }
            }

            // Re-copies the selected item from the list entry with the same name, so its count is
            // up to date.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (currentItem.m_ItemName == itemList[i].m_ItemName)
                {
                    UpdateItem(currentItem, itemList[i]);
                }
            }
        }
    }

    /// <summary>
    /// 关闭工具箱
    /// </summary>
    public void CloseToolsPanel()
    {
        Time.timeScale = 1;
        GameManager.instance.playerControl.m_CanMove = true;
        GameManager.instance.playerControl.m_CanRotate = true;
        toolsPanel.SetActive(false);
        toolsObject.SetActive(false);

        useKeyImage.gameObject.SetActive(false);

        // Closing without SetItemCurrent replaces the selection with origionItem, and the
        // quick-use icon stays hidden.
        UpdateItem(currentItem, origionItem);
    }

    void SaveData()
    {
        // Each entry in both strings is followed by a comma, which matches ReadData skipping the
        // last split entry. For example, two items with counts 1 and 2 save their counts as
        // "1,2,". Item names must not contain a comma.
        PlayerPrefs.DeleteKey("ToolsName");
        PlayerPrefs.DeleteKey("ToolsCount");

        string toolsNames = string.Empty;

        for (int i = 0; i < itemList.Count; i++)
        {
            toolsNames = toolsNames + itemList[i].m_ItemName + ",";
        }

        PlayerPrefs.SetString("ToolsName", toolsNames);

        string toolsCounts = string.Empty;

        for (int i = 0; i < itemList.Count; i++)
        {
            toolsCounts = toolsCounts + itemList[i].m_Count + ",";
        }

        PlayerPrefs.SetString("ToolsCount", toolsCounts);
    }

}
