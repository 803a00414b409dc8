/*
 * Flickers a Light with a looping sound while a condition holds. A Normal light flickers from
 * Start on. GhostTrigger and PlayerTrigger lights flicker only between a collider tagged Ghost or
 * Player entering this trigger and leaving it. Update sets a random intensity every frequency
 * seconds and starts or stops the added AudioSource to match isTrigger.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightTwinkle : MonoBehaviour
{
    public enum LightType
    {
        Normal,
        GhostTrigger,
        PlayerTrigger
    }

    public LightType lightType;
    public bool isTrigger;
    public float frequency = 0.1f;
    public float lastFlashTime = 0.0f;
    public float minIntensity = 0.0f;
    public float maxIntensity = 1.0f;

    private AudioSource audioSource;
    public AudioClip twinkleClip;
    private Light m_Light;
    // Use this for initialization
    void Start()
    {
        // The AudioSource is added at runtime with twinkleClip, looping and not playing on awake,
        // so only Update controls playback.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = twinkleClip;
        audioSource.playOnAwake = false;
        audioSource.loop = true;

        this.m_Light = GetComponent<Light>();
        if (lightType == LightType.Normal)
        {
            isTrigger = true;
        }
    }

    void Update()
    {
        if (isTrigger)
        {
            // The looping twinkle sound plays while the light flickers.
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
            // With frequency 0.1 the intensity jumps to a new random value between minIntensity
            // and maxIntensity about ten times a second and holds in between.
            if (lastFlashTime + frequency <= Time.time)
            {
                lastFlashTime = Time.time;
                float intensity = Random.Range(minIntensity, maxIntensity);
                this.m_Light.intensity = intensity;
            }
        }
        else if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Normal lights ignore trigger contacts, because their flag is set once in Start.
        switch (lightType)
        {
            case LightType.GhostTrigger:
                if (other.tag == "Ghost")
                {
                    isTrigger = true;
                }
                break;
            case LightType.PlayerTrigger:
                if (other.tag == "Player")
                {
                    isTrigger = true;
                }
                break;
        }
    }

    void OnTriggerExit(Collider other)
    {
        switch (lightType)
        {
            case LightType.GhostTrigger:
                if (other.tag == "Ghost")
                {
                    isTrigger = false;
                }
                break;
            case LightType.PlayerTrigger:
                if (other.tag == "Player")
                {
                    isTrigger = false;
                }
                break;
        }
    }
}
