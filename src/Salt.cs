/*
 * Loads the saved salt count and tip flag, and shows the display when the count is positive or the
 * tip flag is nonzero. It registers SaveData to write both values back under the same keys.
 */
using UnityEngine.UI;
using UnityEngine;

public class Salt : MonoBehaviour
{
    public int saltNumber;
    public Text saltNumberText;
    public Animator animator;
    public GameObject display;

    public Localization tips;
    public int tipsSave;

    private void Start()
    {
        saltNumber = PlayerPrefs.GetInt("SaltNumber");
        tipsSave = PlayerPrefs.GetInt("SlatTips");
        if (saltNumber>0)
        {
            display.SetActive(true);
            // The text is refreshed only for a positive count; otherwise it keeps its scene value.
            saltNumberText.text = saltNumber.ToString();
        }
        else if(tipsSave == 0)
        {
            display.SetActive(false);
        }
        else
        {
            display.SetActive(true);
        }

        GameManager.instance.saveDataDele += SaveData;
    }

    private void SaveData()
    {
        PlayerPrefs.SetInt("SaltNumber", saltNumber);
        PlayerPrefs.SetInt("SlatTips", tipsSave);
    }
}
