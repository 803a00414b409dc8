/*
 * Types a dialog string into a Text one character at a time inside a panel. Enabling the object
 * starts it: the first queued page replaces word, the controls hide and the status becomes Dialog.
 * In single mode it waits spaceTime after the last letter, returns to Play, restores the main
 * camera, drops the page and disables itself; in continuous mode it stays open after typing until
 * the object is disabled. OnDisable drops the current page and shows the controls again unless the
 * player is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrintMachine : MonoBehaviour
{
    public bool isContinuity;
    public GameObject dialogPanel;
    public Text printText;
    public string word;

    public List<string> wordList;

    /// <summary>
    /// Seconds per character; a 20-character page at 0.2 takes 4 seconds to type.
    /// </summary>
    public float letterPause = 0.2f;

    public float spaceTime = 2.0f;

    private void OnEnable()
    {
        printText.text = string.Empty;
        if (wordList.Count > 0)
        {
            word = wordList[0];
        }

        dialogPanel.SetActive(true);
        if (GameManager.instance)
        {
            GameManager.instance.controlPanel.SetActive(false);
            GameManager.instance.gameStatus = GameStatus.Dialog;
        }

        StartCoroutine(TypeText());
    }

    private void OnDisable()
    {
        if (wordList.Count > 0)
        {
            wordList.RemoveAt(0);
        }
        if (dialogPanel)
        {
            dialogPanel.SetActive(false);
        }

        this.gameObject.SetActive(false);
        if (GameManager.instance)
        {
            if (!GameManager.instance.playerIsHide)
            {
                if (GameManager.instance.controlPanel)
                {
                    GameManager.instance.controlPanel.SetActive(true);
                }
            }
        }
    }

    private IEnumerator TypeText()
    {
        foreach (char letter in word.ToCharArray())
        {
            printText.text += letter;
            yield return new WaitForSeconds(letterPause);
        }

        if (!isContinuity)
        {
            yield return new WaitForSeconds(spaceTime);
            if (GameManager.instance)
            {
                GameManager.instance.gameStatus = GameStatus.Play;
            }
            printText.text = string.Empty;
            word = string.Empty;
            if (wordList.Count > 0)
            {
                wordList.RemoveAt(0);
            }
            GameManager.instance.cameraMain.enabled = true;
            GameManager.instance.cameraAnimation.enabled = false;
            dialogPanel.SetActive(false);
            this.gameObject.SetActive(false);
        }
    }
}
