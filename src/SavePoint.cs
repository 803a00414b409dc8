/*
 * One save point's animator, spawn transform and index; Update switches its finger object off
 * whenever it finds it on.
 */
using UnityEngine;

public class SavePoint : MonoBehaviour
{
    //动画
    public Animator animator;
    //玩家位置
    public Transform playerTrs;
    //指纹按钮
    public GameObject fingerObject;
    //存档点索引
    public int saveIndex = 10;

    private void Start()
    {
        fingerObject.SetActive(false);
    }

    private void Update()
    {
        if (!fingerObject.activeSelf) return;
        fingerObject.SetActive(false);
    }
}
