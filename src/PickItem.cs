/*
 * A pickable item whose picked state is saved as 1 under its GameObject name, and a picked item is
 * hidden at start. Otherwise, if lock targets are listed, it moves itself into one chosen at
 * random. It makes that target require this item and registers SaveData.
 */
using UnityEngine;

public class PickItem : MonoBehaviour
{
    public ItemSpecifics m_UseItem;
    public GameObject fingerObject;
    public Localization lockTips;
    public OpenObject[] openObject;
    public int save;

    private void Start()
    {
        save = PlayerPrefs.GetInt(gameObject.name);

        //游戏显示开始不拾取的道具直接隐藏
        if(save == 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (openObject.Length > 0)
            {
                RandomPos();
            }

            fingerObject.SetActive(false);
            GameManager.instance.saveDataDele += SaveData;
        }
    }

    private void Update()
    {
        if (!fingerObject.activeSelf) return;
        fingerObject.SetActive(false);
    }

    public void Pick()
    {
        // Picking is refused while any horror event is running.
        if (fingerObject.activeSelf && GameManager.instance.horrorStatus == HorrorStatus.None)
        {
            GameManager.instance.toolsManager.PickItem(GetComponent<ItemSpecifics>(), this);
        }
    }

    void RandomPos()
    {
        // Integer Random.Range excludes the upper bound, so with 3 targets the index is 0, 1 or 2.
        int index = Random.Range(0, openObject.Length);
        openObject[index].SetUseItem(m_UseItem);
        openObject[index].lockTips = lockTips;
        transform.SetParent(openObject[index].m_ItemTrs);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    private void SaveData()
    {
        PlayerPrefs.SetInt(gameObject.name, save);
    }
}
