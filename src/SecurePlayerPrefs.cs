/*
 * Reads int, float and string settings from ZPlayerPrefs. When ZPlayerPrefs lacks the key, it
 * reads Unity's PlayerPrefs instead and copies the value found there into ZPlayerPrefs before
 * returning it. The setters write to ZPlayerPrefs only, so this class reads PlayerPrefs but never
 * writes to it.
 */
using UnityEngine;

public static class SecurePlayerPrefs
{
    public static float GetFloat(string key, float defaultValue = 0)
    {
        if (ZPlayerPrefs.HasKey(key))
        {
            return ZPlayerPrefs.GetFloat(key);
        }
        else
        {
            // When neither store has the key, the default value is what gets copied:
            // GetFloat("volume", 0.8f) stores 0.8 in ZPlayerPrefs and returns it.
            float playerPrefsValue = PlayerPrefs.GetFloat(key, defaultValue);

            ZPlayerPrefs.SetFloat(key, playerPrefsValue);

            return playerPrefsValue;
        }
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        if (ZPlayerPrefs.HasKey(key))
        {
            return ZPlayerPrefs.GetInt(key);
        }
        else
        {
            int playerPrefsValue = PlayerPrefs.GetInt(key, defaultValue);

            ZPlayerPrefs.SetInt(key, playerPrefsValue);

            return playerPrefsValue;
        }
    }

    public static string GetString(string key, string defaultValue = "")
    {
        if (ZPlayerPrefs.HasKey(key))
        {
            return ZPlayerPrefs.GetString(key);
        }
        else
        {
            string playerPrefsValue = PlayerPrefs.GetString(key, defaultValue);

            ZPlayerPrefs.SetString(key, playerPrefsValue);

            return playerPrefsValue;
        }
    }

    public static void SetFloat(string key, float value)
    {
        ZPlayerPrefs.SetFloat(key, value);
    }

    public static void SetInt(string key, int value)
    {
        ZPlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value)
    {
        ZPlayerPrefs.SetString(key, value);
    }
}
