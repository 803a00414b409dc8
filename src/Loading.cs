/*
 * Loads the scene named in StartManager.levelName asynchronously as soon as this scene starts, and
 * shows the load progress each frame as a whole percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{

    private AsyncOperation async;
    private int progress;

    public enum RotateDriection
    {
        Forward,
        Back,
    }

    public RotateDriection rotateDriection;
    public Text progress_Lab;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        StartCoroutine(loadScene());
    }

    IEnumerator loadScene()
    {
        async = SceneManager.LoadSceneAsync(StartManager.levelName);
        yield return async;
    }

    void Update()
    {
        // Truncated to an integer, so a progress of 0.456 shows "45%".
        progress = (int)(async.progress * 100);
        progress_Lab.text = progress + "%";
    }
}
