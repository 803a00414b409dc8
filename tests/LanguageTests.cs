/*
 * Checks which entry of a Localization component's three-entry text list gets shown. Six cases
 * vary the test switch, the chosen language, the UI culture and whether the object carries a Text.
 * Each case sets that global state and builds the scene through an Engine callback. It then runs
 * one frame, reads the result, and puts the culture and switch back.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LanguageTests
{
    /// <summary>
    /// With the switch off, the UI culture decides: zh-CN picks the second entry, ja-JP the third,
    /// and fr-FR falls back to the first. With it on, the language field decides whatever the
    /// culture is.
    /// </summary>
    [Theory]
    [InlineData(false, Language.English, "zh-CN", true, "中文")]
    [InlineData(false, Language.English, "ja-JP", false, "日本語")]
    [InlineData(false, Language.Chinese, "fr-FR", true, "English")]
    [InlineData(true, Language.Japnese, "zh-CN", false, "日本語")]
    [InlineData(true, Language.Chinese, "ja-JP", true, "中文")]
    [InlineData(true, Language.English, "zh-CN", false, "English")]
    public void TextIsPickedByTheTestSwitchOrElseTheSystemLanguage(bool testSwitch, Language language, string culture, bool onText, string expected)
    {
        var before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        LaugageSetting.isTestLocation = testSwitch;
        LaugageSetting.language = language;
        try
        {
            Engine.Reset();
            Localization local = null;
            Engine.RegisterScene("Start", () =>
            {
                var go = onText ? new GameObject("Label", typeof(RectTransform), typeof(Text)) : new GameObject("Words");
                local = go.AddComponent<Localization>();
                local.textList = new[] { "English", "中文", "日本語" };
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
            Engine.Frame();
            // Without a Text component, the picked string is read from the component's word field
            // instead.
            Assert.Equal(expected, onText ? local.GetComponent<Text>().text : local.word);
        }
        finally
        {
            // The culture and switch are static, so they are restored even when the assertion
            // throws; the assembly attribute keeps tests from running in parallel against this
            // shared state.
            CultureInfo.CurrentUICulture = before;
            LaugageSetting.isTestLocation = false;
        }
    }
}
