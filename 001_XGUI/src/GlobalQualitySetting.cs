/*
 * Keeps a static table that maps an integer id to five values, one for each quality level from
 * SLow to Shigh. AddQuality only inserts new ids, while SetQualityValue overwrites an existing
 * entry or falls back to AddQuality. The GetQuality overloads look up the value for an explicit
 * level, an integer cast to a level, or QualityManager.currentLevel. A lookup returns -1 when the
 * id is unknown or the level is none of the five.
 */
using System.Collections.Generic;
using UnityEngine;
using SelneRo;

public class GlobalQualitySetting
{
    public class Quality
    {
        public int slow;
        public int low;
        public int mid;
        public int high;
        public int shigh;
    };

    static Dictionary<int, Quality> s_QualityMap = new Dictionary<int, Quality>();

    public static void AddQuality(int id, int slow, int low, int mid, int high, int shigh)
    {
        if (s_QualityMap.ContainsKey(id))
        {
            // A duplicate id is logged and ignored, so the first registered values stay in place.
            XLogger.ERROR_Format("GlobalQualitySetting.AddQuality 重复的数据 id={0}", id);
            return;
        }
        Quality info = new Quality();
        info.slow = slow;
        info.low = low;
        info.mid = mid;
        info.high = high;
        info.shigh = shigh;
        s_QualityMap.Add(id, info);
    }

    public static int GetQuality(int id, QualityManager.QualityLevel level)
    {
        // -1 is the result for an unknown id or a level outside the five handled below.
        int realValue = -1;

        if (s_QualityMap.ContainsKey(id))
        {
            if (level == QualityManager.QualityLevel.SLow)
            {
                realValue = s_QualityMap[id].slow;
            }
            else if (level == QualityManager.QualityLevel.Low)
            {
                realValue = s_QualityMap[id].low;
            }
            else if (level == QualityManager.QualityLevel.Middle)
            {
                realValue = s_QualityMap[id].mid;
            }
            else if (level == QualityManager.QualityLevel.High)
            {
                realValue = s_QualityMap[id].high;
            }
            else if (level == QualityManager.QualityLevel.Shigh)
            {
                realValue = s_QualityMap[id].shigh;
            }
        }

        return realValue;
    }

    //提供外部用于狡猾的取值系统
    public static void SetQualityValue(int id, int slow, int low, int mid, int high, int shigh)
    {
        Quality info;
        if (!s_QualityMap.TryGetValue(id, out info))
        {
            AddQuality(id, slow, low, mid, high, shigh);
            return;
        }
        // Quality is a class, so changing the stored instance updates the map entry without
        // reinserting it.
        info.slow = slow;
        info.low = low;
        info.mid = mid;
        info.high = high;
        info.shigh = shigh;
    }

    public static int GetQuality(int id)
    {
        return GetQuality(id, QualityManager.currentLevel);
    }

    public static int GetQuality(int id, int level)
    {
        // The cast is not range-checked; for example, an int matching no declared level returns
        // -1.
        return GetQuality(id, (QualityManager.QualityLevel)level);
    }


}
