/*
 * Drives the start menu. Start reads the Sound and FirstLoad preferences, shows the continue
 * option only after the intro has been finished, and syncs the toggle and the global volume.
 * NewGame queues the localized intro pages in PrintMachine on a first run; otherwise it opens a
 * panel where ClearData wipes all preferences or NoClearData closes it. ContioneGame and StartGame
 * set levelName for the Loading scene, and the static isSound carries the sound choice into the
 * level.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartManager : MonoBehaviour
{
    public Toggle soundToggle;

    public static string levelName;
    public GameObject enterPanel;
    public GameObject contioneObject;
    public GameObject moiveObject;

    public Localization dialogLocal;
    public PrintMachine printMachine;

    public static bool isSound = false;
    private int save;
    private int first;

    public Ads_VungleManager adsManager;

    private void Start()
    {
        soundToggle.onValueChanged.AddListener(SetSound);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Sound is stored inverted, with 0 meaning on, so a missing key defaults to sound on.
        save = PlayerPrefs.GetInt("Sound");
        first = PlayerPrefs.GetInt("FirstLoad");

        if (first == 0)
        {
            contioneObject.SetActive(false);
        }
        else
        {
            contioneObject.SetActive(true);
        }

        // Setting isOn raises onValueChanged when the value changes, so SetSound can run through
        // the listener as well as through the explicit call.
        if (save == 0)
        {
            soundToggle.isOn = true;
            isSound = true;
            SetSound(true);
        }
        else
        {
            soundToggle.isOn = false;
            isSound = false;
            SetSound(false);
        }
    }

    public void ContioneGame()
    {
        levelName = "MainLevel";
        SceneManager.LoadScene("Loading");
    }

    public void NewGame()
    {
        if (first == 0)
        {
            moiveObject.SetActive(true);
            printMachine.isContinuity = true;
            string[] pages = dialogLocal.word.Split('/');
            foreach (var item in pages)
            {
                printMachine.wordList.Add(item);
            }
        }
        else
        {
            enterPanel.SetActive(true);
        }
    }

    public void ClearData()
    {
        // Also deletes Sound, so sound falls back to on the next time it is read.
        PlayerPrefs.DeleteAll();
        first = 0;
        contioneObject.SetActive(false);
        enterPanel.SetActive(false);
    }

    public void NoClearData()
    {
        enterPanel.SetActive(false);
    }

    public void StartGame()
    {
        levelName = "MainLevel";
        SceneManager.LoadScene("Loading");
    }

    public void MoreGame()
    {
        adsManager.OnPlayPlacement();
    }

    private void SetSound(bool isOn)
    {
        if (isOn)
        {
            AudioListener.volume = 1;
            isSound = true;
        }
        else
        {
            AudioListener.volume = 0;
            isSound = false;
        }

        save = isOn ? 0 : 1;
        PlayerPrefs.SetInt("Sound", save);
    }
}
