/*
 * Asset storing string, int, float and bool settings as lists of key/value pairs, one list per
 * type, searched linearly by key. Getters return the stored value, or for a missing key they store
 * and return the default. Setters insert a new pair or overwrite an existing value, then set
 * isChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class XStreamingEditorCache : ScriptableObject
{
    /// <summary>
    /// This is a class rather than a struct, so the Set methods can change Value in place through
    /// the list indexer.
    /// </summary>
    [Serializable]
    public class KeyValuePair<T,U>
    {
        public T Key;
        public U Value;
        public KeyValuePair(T key, U value)
        {
            Key = key;
            Value = value;
        }
    }


    /// <summary>
    /// The flag is not serialized, so it is false after the asset reloads; this class only ever
    /// sets it to true, from the Set methods.
    /// </summary>
    [NonSerialized]
    private bool m_isChanged;
    public bool isChanged
    {
        get { return m_isChanged; }
        set
        {
            if (value == m_isChanged)
                return;
            m_isChanged = value;
            
        }
    }

    public List<KeyValuePair<string, string>> strings = new List<KeyValuePair<string, string>>();
    public string GetString(string key, string defaultValue)
    {
        // A null or empty key returns the default without storing anything.
        if (string.IsNullOrEmpty(key))
            return defaultValue;
        if (strings == null)
            strings = new List<KeyValuePair<string, string>>();
        // If a key appears more than once, FindIndex returns the first match.
        var idx = strings.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            // Reading a missing key stores it with the default, so later reads return that value
            // even if a different default is passed; this does not set isChanged.
            strings.Add(new KeyValuePair<string,string>(key, defaultValue));
            return defaultValue;
        }
        return strings[idx].Value;
    }

    public void SetString(string key, string value)
    {
        // A list left null by deserialization is recreated before use.
        if (strings == null)
            strings = new List<KeyValuePair<string, string>>();
        // Unlike GetString, there is no empty-key check here, so an empty key can be stored.
        var idx = strings.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            strings.Add(new KeyValuePair<string, string>(key, value));
        }
        else
        {
            strings[idx].Value = value;
        }
        isChanged = true;
    }

    public List<KeyValuePair<string, int>> intgers = new List<KeyValuePair<string, int>>();
    public int GetInt(string key, int defaultValue)
    {
        if (string.IsNullOrEmpty(key))
            return defaultValue;
        if (intgers == null)
            intgers = new List<KeyValuePair<string, int>>();
        // Same lookup as GetString, including storing the default when the key is missing.
        var idx = intgers.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            intgers.Add(new KeyValuePair<string, int>(key, defaultValue));
            return defaultValue;
        }
        return intgers[idx].Value;
    }

    public void SetInt(string key, int value)
    {
        if (intgers == null)
            intgers = new List<KeyValuePair<string, int>>();
        var idx = intgers.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            intgers.Add(new KeyValuePair<string, int>(key, value));
        }
        else
        {
            intgers[idx].Value = value;
        }
        isChanged = true;
    }

    public List<KeyValuePair<string, float>> floats = new List<KeyValuePair<string, float>>();
    public float GetFloat(string key, float defaultValue)
    {
        if (string.IsNullOrEmpty(key))
            return defaultValue;
        if (floats == null)
            floats = new List<KeyValuePair<string, float>>();
        // Same lookup as GetString, including storing the default when the key is missing.
        var idx = floats.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            floats.Add(new KeyValuePair<string, float>(key, defaultValue));
            return defaultValue;
        }
        return floats[idx].Value;
    }

    public void SetFloat(string key, float value)
    {
        if (floats == null)
            floats = new List<KeyValuePair<string, float>>();
        var idx = floats.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            floats.Add(new KeyValuePair<string, float>(key, value));
        }
        else
        {
            floats[idx].Value = value;
        }
        isChanged = true;
    }

    public List<KeyValuePair<string, bool>> booleans = new List<KeyValuePair<string, bool>>();
    public bool GetBool(string key, bool defaultValue)
    {
        if (string.IsNullOrEmpty(key))
            return defaultValue;
        if (booleans == null)
            booleans = new List<KeyValuePair<string, bool>>();
        // Same lookup as GetString, including storing the default when the key is missing.
        var idx = booleans.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            booleans.Add(new KeyValuePair<string, bool>(key, defaultValue));
            return defaultValue;
        }
        return booleans[idx].Value;
    }

    public void SetBool(string key, bool value)
    {
        if (booleans == null)
            booleans = new List<KeyValuePair<string, bool>>();
        var idx = booleans.FindIndex(x => x.Key == key);
        if (idx < 0)
        {
            booleans.Add(new KeyValuePair<string, bool>(key, value));
        }
        else
        {
            booleans[idx].Value = value;
        }
        isChanged = true;
    }
}
