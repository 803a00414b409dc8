/*
 * Places the player at the save point given by the saved PlayerPos index and remembers which point
 * was used last. SaveGame refuses while offline. Otherwise it plays the sound and animation at the
 * chosen point, stores the index and invokes every handler on the GameManager save delegate,
 * including its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class SavePointPaper : MonoBehaviour
{
    //纸钱对象
    public GameObject display;
    //动画
    public Animator animator;
    //存档点信息
    public SavePoint[] savePointList;
    public Text m_PaperNumberText;

    public AudioClip saveClip;

    //复活点索引
    public int saveIndex = 10;
    public int currentSaveIndex = 10;

    public bool canSave = true;

    private void Start()
    {
        //存档
        saveIndex=PlayerPrefs.GetInt("PlayerPos");

        //玩家位置
        GameManager.instance.player.transform.position = savePointList[saveIndex].playerTrs.position;
        GameManager.instance.player.transform.rotation = savePointList[saveIndex].playerTrs.rotation;

        GameManager.instance.saveDataDele += SaveData;
    }

    public void SaveGame(int index)
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.instance.ShowInterTips(GameManager.instance.interLocal.word);
            return;
        }

        // canSave blocks repeat saves for two seconds, until WaitSave sets it back.
        if (canSave)
        {
            canSave = false;
            // Sound plays at the save point being used.
            AudioSource.PlayClipAtPoint(saveClip, savePointList[index].transform.position);
            saveIndex = index;
            savePointList[saveIndex].animator.SetTrigger("isPlay");

            GameManager.instance.saveDataDele();

            StartCoroutine(WaitSave());
            Debug.Log("保存");
        }
    }

    IEnumerator WaitSave()
    {
        yield return new WaitForSeconds(2);
        canSave = true;
        Debug.Log("保存成功");
    }

    private void SaveData()
    {
        PlayerPrefs.SetInt("PlayerPos", saveIndex);
    }
}
