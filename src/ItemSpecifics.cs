/*
 * Item data: type, icon image, object, name, and a count defaulting to one.
 */
using UnityEngine.UI;
using UnityEngine;

public class ItemSpecifics : MonoBehaviour
{
    public ItemType m_ItemType;
    public Image m_Image;
    public GameObject m_Object;
    public string m_ItemName = string.Empty;
    public int m_Count = 1;
}
