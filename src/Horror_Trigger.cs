/*
 * Enables a horror script the first time the player walks into this trigger while the enemy is
 * patrolling. It records that under the object's name in PlayerPrefs when saveDataDele runs.
 */
using UnityEngine;

public class Horror_Trigger : MonoBehaviour {

    public MonoBehaviour horrorScripts;

    [HideInInspector]
    public int save = 0;
    void Start()
    {
        save = PlayerPrefs.GetInt(gameObject.name);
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

    void OnTriggerEnter(Collider other)
    {

        // Entering while the enemy is in any state other than patrol does nothing, so the scare
        // waits for a later entry.
        if (other.tag == "Player" && save == 0 && GameManager.instance.enemyAi.actualState == AIState.Patrol)
        {
            horrorScripts.enabled = true;
            GameManager.instance.enemyAi.isHorror = true;
            save = 1;
        }
    }

    void SaveData()
    {
        PlayerPrefs.SetInt(gameObject.name, save);
    }
}
