/*
 * While the game is in Play or Dialog and the enemy is patrolling, tries every space seconds to
 * start the audio source and leaves it alone if it is still playing, so with 20 a clip starts at
 * most once per 20 seconds.
 */
using UnityEngine;

public class MusicControl : MonoBehaviour
{
    public float space = 20.0f;

    public AudioSource audioSource;

    private float lastTime;

    private void Update()
    {
        if (GameManager.instance.gameStatus == GameStatus.Play || GameManager.instance.gameStatus == GameStatus.Dialog)
        {
            if (GameManager.instance.enemyAi.actualState == AIState.Patrol)
            {
                if (lastTime + space < Time.time)
                {
                    lastTime = Time.time;
                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }
                }
            }
        }
    }
}
