/*
 * Starts a horror script once when TriggerHorror is called and records that in PlayerPrefs under
 * this object's name. In Start, a saved 1 hides both objects; otherwise SaveData is added to
 * saveDataDele.
 */
using UnityEngine;

public class Horror_RayTrigger : MonoBehaviour {

    public MonoBehaviour horrorScripts;
    public GameObject fingerObject;

    [HideInInspector]
    public int save = 0;

    void Start()
    {
        save = PlayerPrefs.GetInt(gameObject.name);
        fingerObject.SetActive(false);
        if (save == 1)
        {
            horrorScripts.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        else
        {
            GameManager.instance.saveDataDele += SaveData;
        }
    }

    public void TriggerHorror()
    {
        horrorScripts.enabled = true;
        GameManager.instance.enemyAi.isHorror = true;
        fingerObject.SetActive(false);
        GetComponent<BoxCollider>().enabled = false;
        this.enabled = false;
        // The 1 reaches PlayerPrefs only when GameManager invokes saveDataDele.
        save = 1;
    }

    void SaveData()
    {
        PlayerPrefs.SetInt(gameObject.name, save);
    }
}
