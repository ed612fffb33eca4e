/*
 * Implements ILoadSave directly over Unity's PlayerPrefs. It adds object storage by saving objects
 * as XML strings through SerializeToString.
 */
using UnityEngine;

namespace WelbeVel.Utility
{
    public class PlayerPrefsLoadSave : ILoadSave
    {
        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public void ClearAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public void Clear(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public void Save()
        {
            // Forces PlayerPrefs to write pending changes to disk.
            PlayerPrefs.Save();
        }

        public void SetObject(string key, object Value)
        {
            // If XML serialization fails, the stored string is empty, and GetObject later reads
            // that back as null.
            PlayerPrefs.SetString(key, WelbeVel.Serialize.SerializeToString.XmlSerializeToString(Value));
        }

        public T GetObject<T>(string key) where T : class
        {
            // A missing key reads as an empty string, which fails to parse. As a result, absent
            // and unreadable objects both return null.
            return WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<T>(PlayerPrefs.GetString(key, string.Empty));
        }
    }
}
