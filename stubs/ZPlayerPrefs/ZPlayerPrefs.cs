// Stand-in for the encrypted-prefs script (ZPlayerPrefs): its entries live in PlayerPrefs under hashed keys with encoded values, apart from plain PlayerPrefs.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    public static bool HasKey(string key) => PlayerPrefs.HasKey(Hash(key));

    public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Hash(key));

    public static void Save() => PlayerPrefs.Save();

    public static void SetInt(string key, int value) => Put(key, 'i', value.ToString(CultureInfo.InvariantCulture));

    public static void SetFloat(string key, float value) => Put(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));

    public static void SetString(string key, string value) => Put(key, 's', value ?? "");

    public static int GetInt(string key, int defaultValue = 0)
        => int.TryParse(Take(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

    public static float GetFloat(string key, float defaultValue = 0f)
        => float.TryParse(Take(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

    public static string GetString(string key, string defaultValue = "") => Take(key, 's') ?? defaultValue;

    static string Hash(string key)
    {
        byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return "z:" + Convert.ToHexString(h).ToLowerInvariant();
    }

    static void Put(string key, char type, string value)
        => PlayerPrefs.SetString(Hash(key), Convert.ToBase64String(Encoding.UTF8.GetBytes(type + ":" + value)));

    // The stored text when the key holds a value of this type, else null.
    static string Take(string key, char type)
    {
        string h = Hash(key);
        if (!PlayerPrefs.HasKey(h)) return null;
        string s;
        try { s = Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(h, ""))); }
        catch (FormatException) { return null; }
        return s.Length >= 2 && s[0] == type && s[1] == ':' ? s.Substring(2) : null;
    }
}
