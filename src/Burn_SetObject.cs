/*
 * A placement slot for one burn item. SetObject takes an item, and if its name matches m_UseItem
 * while the slot is still empty, it shows the placed object, reports progress to BurnGhost and
 * consumes one from the toolbox.
 */
using UnityEngine;

public class Burn_SetObject : MonoBehaviour
{
    public ItemSpecifics m_UseItem;

    public GameObject m_Object;

    public GameObject fingerObject;

    public BurnGhost m_BurnGhost;

    private void Start()
    {
        fingerObject.SetActive(false);
    }

    private void Update()
    {
        if (!fingerObject.activeSelf)
        {
            return;
        }

        fingerObject.SetActive(false);
    }

    public void SetObject(ItemSpecifics item)
    {
        // An active object marks the slot as filled, so each slot counts only once.
        if (m_Object.activeSelf)
        {
            return;
        }

        if (item.m_ItemName == m_UseItem.m_ItemName)
        {
            m_Object.SetActive(true);
            fingerObject.SetActive(false);
            // Both calls receive the configured m_UseItem, not the argument; only the names are
            // compared.
            m_BurnGhost.SetItemProgress(m_UseItem);
            GameManager.instance.toolsManager.UseItem(m_UseItem);

            Debug.Log("使用打开");
        }
        else
        {
            Debug.Log("没有钥匙");
        }
    }

}
