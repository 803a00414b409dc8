/*
 * Drives a Light's intensity like a candle. It first ramps up from zero at startSpeed per second
 * until it reaches maxIntensity. It then flickers by moving toward a random target that is redrawn
 * every minFrequency to maxFrequency seconds.
 */
using UnityEngine;

public class LightCandle : MonoBehaviour
{
    public bool isTrigger;
    public float speed = 10;
    private float intensity = 0.0f;
    public float maxIntensity = 1.0f;

    private float frequency = 0.1f;
    public float minIntensity = 0.0f;
    public float maxFrequency = 2;
    public float minFrequency = 0.5f;
    public float startSpace = 2;

    public float startSpeed = 0.5f;
    private float intensityBound = 0.0f;
    private float lastFlashTime = 0.0f;

    private Light m_Light;

    void Start()
    {
        m_Light = GetComponent<Light>();
        intensityBound = Random.Range(minIntensity, maxIntensity);

    }

    void Update()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (!isTrigger)
        {
            // With startSpeed 0.5 and maxIntensity 1, the ramp takes two seconds.
            intensity += Time.deltaTime * startSpeed;
            if (intensity >= maxIntensity)
            {
                isTrigger = true;
                lastFlashTime = Time.time;
            }
        }
        else
        {
            if (lastFlashTime + frequency <= Time.time)
            {
                lastFlashTime = Time.time;
                intensityBound = Random.Range(minIntensity, maxIntensity);
                frequency = Random.Range(minFrequency, maxFrequency);
            }
            // Intensity steps toward the target by speed × deltaTime and is not clamped, so it
            // overshoots and jitters around the target. At speed 10 and 60 fps each step is about
            // 0.17.
            if (intensity > intensityBound)
            {
                intensity -= Time.deltaTime * speed;

            }
            else
            {
                intensity += Time.deltaTime * speed;
            }
        }

        m_Light.intensity = this.intensity;
    }

}
