/*
 * A flashlight with a battery stock. Power drains by one unit per second of game time while the
 * light is on. When the charge runs out, the light consumes a battery, or switches off if none are
 * left. CheckLight is the switch toggle's handler. Start reads ownership, charge and battery count
 * from PlayerPrefs, and they are written back when GameManager raises its save delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Flashlight : MonoBehaviour
{
    public GameObject flashLight;

    public float power;
    public float maxPower = 100;
    public int batteryNubmer;

    public Image progressSlider;
    public Text batteryNumberText;
    public Toggle switchToggle;

    public Animator flashLightAnimator;
    public Animator batteryAnimator;
    public GameObject lightDisplay;
    public GameObject batteyDisplay;

    public AudioClip openClip;

    public int save;

    private void Start()
    {
        save = PlayerPrefs.GetInt("FlashLight");
        power = PlayerPrefs.GetFloat("FlashLightPower");
        batteryNubmer = PlayerPrefs.GetInt("FlashLightBattery");

        switchToggle.onValueChanged.AddListener(CheckLight);

        if (save == 1)
        {
            lightDisplay.SetActive(true);
            batteyDisplay.SetActive(true);

            batteryNumberText.text = batteryNubmer + string.Empty;

            // The bar shows the charge as a fraction; for example, 50 of 100 fills it halfway.
            progressSlider.fillAmount = power / maxPower;
        }

        GameManager.instance.saveDataDele += SaveData;
    }

    private void Update()
    {
        if (!flashLight)
        {
            return;
        }

        if (!flashLight.activeSelf)
        {
            return;
        }

        if (flashLight.activeSelf)
        {
            power -= Time.deltaTime;

            // With the default maxPower of 100, each battery lasts 100 seconds of lit time. Any
            // overshoot below zero is dropped when the charge refills.
            if (power <= 0)
            {
                if (batteryNubmer == 0)
                {
                    power = 0;
                    flashLight.SetActive(false);
                    // Turning the toggle off runs CheckLight(false) through its listener, which
                    // also plays the click sound.
                    switchToggle.isOn = false;
                }
                else
                {
                    batteryNubmer--;
                    power = maxPower;
                    batteryNumberText.text = batteryNubmer + string.Empty;
                }
            }

            progressSlider.fillAmount = power / maxPower;
        }
    }


    public void CheckLight(bool isOn)
    {
        AudioSource.PlayClipAtPoint(openClip, Camera.main.transform.position);


        if (isOn)
        {
            if (power > 0)
            {
                flashLight.SetActive(true);
                switchToggle.isOn = true;
            }
            else if (save == 1 && batteryNubmer <= 0 && power <= 0)
            {
                GameManager.instance.ShowStorePanel();
            }
        }
        else
        {
            flashLight.SetActive(false);
            switchToggle.isOn = false;
        }
    }

    void SaveData()
    {
        PlayerPrefs.SetInt("FlashLight", save);
        PlayerPrefs.SetFloat("FlashLightPower", power);
        PlayerPrefs.SetInt("FlashLightBattery", batteryNubmer);
    }

}
