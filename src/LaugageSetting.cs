/*
 * Global language settings read by Localization; language takes effect only when isTestLocation is
 * true, and otherwise the device language decides.
 */
using UnityEngine;

public class LaugageSetting : ScriptableObject
{
    public static Language language = Language.Chinese;

    public static bool isTestLocation = false;
}
