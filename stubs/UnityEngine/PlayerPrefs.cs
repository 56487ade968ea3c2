// Stand-in for UnityEngine (the Unity engine, not available here): PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        // Each value is stored with its type: "i:", "f:" or "s:"; a read of another type gives the default.
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Load()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        private static string Get(string key, string type)
        {
            return Load().TryGetValue(key, out string value) && value.StartsWith(type) ? value.Substring(2) : null;
        }

        /// <summary>
        /// Every Set rereads the file and writes it back at once, and every read loads it again
        /// from disk. Unity works differently: it keeps PlayerPrefs in memory and writes them out
        /// on PlayerPrefs.Save or on quit, to a per-platform store such as the Windows registry
        /// rather than a file under persistentDataPath.
        /// </summary>
        private static void Set(string key, string type, string value)
        {
            Dictionary<string, string> values = Load();
            values[key] = type + value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            string value = Get(key, "i:");
            return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:", value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            string value = Get(key, "f:");
            return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:", value);
        }
    }
}
