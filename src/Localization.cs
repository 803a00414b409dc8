/*
 * Picks one of three textList entries by language, writing it into a Text component on the same
 * object or, without one, into word for other scripts. Index 1 is used for Chinese, 2 for Japanese
 * and 0 for every other language; with the test flag on, LaugageSetting.language decides,
 * otherwise Application.systemLanguage does. It runs in Awake, so on an object active at load,
 * word is ready before Start methods such as GameManager's read it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localization : MonoBehaviour
{
    /// <summary>
    /// Must hold at least three entries, since indices up to 2 are read.
    /// </summary>
    public string[] textList = new string[3];
    /// <summary>
    /// Set only when the object has no Text component.
    /// </summary>
    public string word;

    private void Awake()
    {
        //test
        if (LaugageSetting.isTestLocation)
        {
            if (LaugageSetting.language == Language.Chinese)
            {
                if (GetComponent<Text>())
                {
                    GetComponent<Text>().text = textList[1];
                }
                else
                {
                    word = textList[1];
                }
            }
            else if (LaugageSetting.language == Language.Japnese)
            {
                if (GetComponent<Text>())
                {
                    GetComponent<Text>().text = textList[2];
                }
                else
                {
                    word = textList[2];
                }
            }
            else
            {
                if (GetComponent<Text>())
                {
                    GetComponent<Text>().text = textList[0];
                }
                else
                {
                    word = textList[0];
                }
            }
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            if (GetComponent<Text>())
            {
                GetComponent<Text>().text = textList[1];
            }
            else
            {
                word = textList[1];
            }
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            if (GetComponent<Text>())
            {
                GetComponent<Text>().text = textList[2];
            }
            else
            {
                word = textList[2];
            }
        }
        else
        {
            if (GetComponent<Text>())
            {
                GetComponent<Text>().text = textList[0];
            }
            else
            {
                word = textList[0];
            }
        }
    }
}
