/*
 * Wraps PlayerPrefs with typed getters and setters; a null or empty key makes a getter return its
 * default and a setter do nothing. Bools are stored as ints and any other object as a JsonUtility
 * string, and pending changes are written to disk when the application quits.
 */
using UnityEngine;

public class LocalData : MonoBehaviour
{
    //
    // MonoBehaviour functions
    //

    private void OnApplicationQuit()
    {
        PlayerPrefs.Save();
    }

    //
    // Getters
    //

    public bool GetBool(string key, bool defaultValue = false)
    {
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        // Stored as 1 or 0; any nonzero int reads as true, and for a missing key the default is
        // mapped to 1 or 0 before the lookup.
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public float GetFloat(string key, float defaultValue = 0f)
    {
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public string GetString(string key, string defaultValue = null)
    {
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        return PlayerPrefs.GetString(key, defaultValue);
    }

    public T Get<T>(string key, T defaultValue = default)
    {
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        // A missing or empty string returns the default without parsing; otherwise JsonUtility
        // parses the JSON into T.
        var value = GetString(key);

        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        return JsonUtility.FromJson<T>(value);
    }

    //
    // Setters
    //

    public void SetBool(string key, bool value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        SetInt(key, value ? 1 : 0);
    }

    public void SetInt(string key, int value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        PlayerPrefs.SetInt(key, value);
    }

    public void SetFloat(string key, float value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        PlayerPrefs.SetFloat(key, value);
    }

    public void SetString(string key, string value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        PlayerPrefs.SetString(key, value);
    }

    public void Set(string key, object value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        // Serialized with JsonUtility so Get<T> can read it back under the same key.
        var json = JsonUtility.ToJson(value);
        SetString(key, json);
    }
}
