/*
 * Holds one global quality level and a table of named per-feature overrides, both kept through
 * LocalCacheUtility and reloaded when the class is first used. Changing the global level or any
 * override raises onChange and onChangeEx with the previous and current global levels. The
 * override table is written back only when SaveCustomQuality is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class QualityManager
{
    /// <summary>
    /// Numeric values are Invalid -1, None 0, SLow 1, Low 2, Middle 3, High 4 and Shigh 5. The int
    /// overloads and the cached integer depend on these values.
    /// </summary>
    public enum QualityLevel { Invalid = -1, None = 0, SLow, Low, Middle, High, Shigh };
    public const string CACHEKEY = "QualityManager.currentLevel";
    public const string CACHEKEY_CUSTOM = "QualityManager.customLevels";

    public static UnityAction<QualityLevel, QualityLevel> onChange;
    public static Action<int, int> onChangeEx;

    public static Dictionary<string, QualityLevel> qualityMap { get; private set; }
    public static QualityLevel lastLevel { get; private set; }
    public static QualityLevel currentLevel { get; private set; }

    public static int currentLevelInt { get { return (int)currentLevel; } }
    public static int lastLevelInt { get { return (int)lastLevel; } }

    /// <summary>
    /// The static constructor ensures the saved level and overrides are loaded before any member is
    /// read.
    /// </summary>
    static QualityManager()
    {
        LoadSaveQuality();
    }

    public static void LoadSaveQuality()
    {
        // A stored 0 maps to None, which is then replaced by Low. Any other integer is cast
        // without a range check.
        currentLevel = (QualityLevel)LocalCacheUtility.GetInt(CACHEKEY);
        if(currentLevel == 0)
        {
            currentLevel = QualityLevel.Low;
        }

        if(!LocalCacheUtility.HasKey(CACHEKEY_CUSTOM)) return;
        string cache = LocalCacheUtility.GetString(CACHEKEY_CUSTOM);
        if(string.IsNullOrEmpty(cache)) return;

        // Overrides are replayed through SetCustomQuality without raising events. Malformed JSON
        // is logged rather than thrown.
        try
        {
            CustomSerializeList myDemo = JsonUtility.FromJson<CustomSerializeList>(cache);
            foreach(var item in myDemo.list)
            {
                SetCustomQuality(item.name, item.level, false);
            }
        }
        catch(Exception e)
        {
            XLogger.ERROR_Format("QualityManager::LoadSaveQuality {0}", e.ToString());
        }
    }

    [Serializable]
    class CustomSerializeData
    {
        public string name;
        public QualityLevel level;
    }

    [Serializable]
    class CustomSerializeList
    {
        public List<CustomSerializeData> list = new List<CustomSerializeData>();
    }

    public static void SaveCustomQuality()
    {
        // Does nothing until at least one override exists, because qualityMap is created lazily.
        if(qualityMap == null) return;

        CustomSerializeList myDemo = new CustomSerializeList();
        foreach(var item in qualityMap)
        {
            myDemo.list.Add(new CustomSerializeData() { name = item.Key, level = item.Value });
        }

        string cache = JsonUtility.ToJson(myDemo);
        LocalCacheUtility.SaveString(CACHEKEY_CUSTOM, cache);
    }

    public static void SetQuality(QualityLevel level, bool isSendEvent = true, bool isSave = true)
    {
        // When the level is unchanged it returns early, so lastLevel keeps its old value and no
        // event or save happens. Changing from Low to High sets lastLevel to Low, and the
        // callbacks receive (Low, High) or (2, 4).
        if(currentLevel == level) return;

        lastLevel = currentLevel;
        currentLevel = level;

        if(isSendEvent && onChange != null)
            onChange(lastLevel, currentLevel);
        if(isSendEvent && onChangeEx != null)
            onChangeEx(lastLevel.ToInt(), currentLevel.ToInt());

        if(isSave)
        {
            LocalCacheUtility.SaveInt(CACHEKEY, (int)currentLevel);
        }
    }

    public static void SetQuality(int level, bool isSendEvent = true, bool isSave = true)
    {
        // Enum.ToObject does not reject out-of-range values, so 9 passes through as an unnamed
        // level.
        SetQuality((QualityLevel)Enum.ToObject(typeof(QualityLevel), level), isSendEvent, isSave);
    }

    public static QualityLevel GetCustomQuality(string qualityName, QualityLevel level = QualityLevel.Invalid)
    {
        // Returns the given fallback, Invalid by default, when no override exists for the name.
        if(qualityMap == null || !qualityMap.ContainsKey(qualityName)) return level;
        return qualityMap[qualityName];
    }

    public static void SetCustomQuality(string qualityName, int level, bool isSendEvent = true)
    {
        SetCustomQuality(qualityName, (QualityLevel)level, isSendEvent);
    }

    public static void SetCustomQuality(string qualityName, QualityLevel level, bool isSendEvent = true)
    {
        if(qualityMap == null)
            qualityMap = new Dictionary<string, QualityLevel>();

        // A new name always notifies; an existing name notifies only when its level changes. The
        // callbacks receive the unchanged global levels, not the override level.
        bool notify = false;
        if(!qualityMap.ContainsKey(qualityName))
        {
            qualityMap.Add(qualityName, level);
            notify = true;
        }
        else
        {
            notify = qualityMap[qualityName] != level;
            qualityMap[qualityName] = level;
        }

        if(notify)
        {
            if(isSendEvent && onChange != null)
                onChange(lastLevel, currentLevel);
            if(isSendEvent && onChangeEx != null)
                onChangeEx(lastLevel.ToInt(), currentLevel.ToInt());
        }
    }
}
