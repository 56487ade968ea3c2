/*
 * Loads three text tables from the built-in and streaming asset folders when the component wakes,
 * and answers lookups from them: source path to converted path, a modify stamp per asset, and a
 * name remap for streaming assets. Access goes through Instance, which creates a hidden GameObject
 * that persists across scene loads on first use. Adding the component runs Awake, which fills all
 * three dictionaries before Instance returns. Each lookup falls back to a default (an empty
 * string, zero, or the name itself) when the key or the table is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// One row of convert.txt: the path before conversion (t_path, also the dictionary key), the
    /// path after conversion, and a hash field kept as read.
    /// </summary>
    public class ConvertStruct
    {
        public string c_path; //转化后的路径
        public string t_path;
        public string md5;
    }

    public class AssetConvertManager : MonoBehaviour
    {
        private static AssetConvertManager m_Instance;
        private Dictionary<string, ConvertStruct> convertFiles; //转化字典
        private Dictionary<string, long> assetmodifyRecord;
        private Dictionary<string, string> streamingAssetsRecord;

        public static AssetConvertManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject("AssetConver");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    m_Instance = go.AddComponent<AssetConvertManager>();
                }

                return m_Instance;
            }
        }

        void Awake()
        {
            // Awake also runs for a component added some other way, so the most recently woken
            // instance becomes the one Instance returns.
            m_Instance = this;
            InitConvertInfo();
        }
        public string GetConvertPath(string tpath)
        {
            if (convertFiles != null)
            {
                ConvertStruct value = null;
                if (convertFiles.TryGetValue(tpath, out value))
                {
                    return value.c_path;
                }
            }

            // An empty string means no conversion entry, including when convertFiles was never
            // loaded.
            return string.Empty;
        }

        public long GetAssetmodifyRecord(string tpath)
        {
            long value;
            if (assetmodifyRecord != null && assetmodifyRecord.TryGetValue(tpath, out value))
            {
                return value;
            }

            return 0;
        }

        public string GetStreamingAssetsRecord(string name)
        {
            string value;
            if (streamingAssetsRecord != null && streamingAssetsRecord.TryGetValue(name, out value))
            {
                return value;
            }
            // Unmapped names pass through unchanged, so callers can use the result as a file name
            // either way.
            return name;
        }

        /// <summary>
        /// 初始化转化信息
        /// </summary>
        public void InitConvertInfo()
        {
            // Each loader builds a new dictionary before reading, so calling this again rebuilds
            // all three tables, and a failed read leaves an empty table rather than null.
            ReadCOnvert();
            AssetModifyRecord();
            StreamingAssetsRecord();
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="c_buildConvert"></param>
        public void ReadCOnvert(string c_buildConvert = "convert.txt")
        {
            string error = string.Empty;
            string convertData = XFileUtility.ReadStreamingFile(Path.Combine(AssetDefine.BuildinAssetPath, c_buildConvert), out error);
            convertFiles = new Dictionary<string, ConvertStruct>();
            if (string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(convertData))
            {
                string[] convertList = convertData.Split('\n');
                if (convertList != null && convertList.Length > 0)
                {
                    foreach (var line in convertList)
                    {
                        var fs = line.Split('|');
                        // Lines with fewer than three '|'-separated fields, such as a trailing
                        // empty line, are skipped. A repeated first field makes Add throw.
                        if (fs.Length >= 3)
                        {
                            var c = new ConvertStruct();
                            c.t_path = fs[0];
                            c.c_path = fs[1];
                            c.md5 = fs[2];
                            convertFiles.Add(c.t_path, c);
                        }
                    }
                }
            }
        }

        public void AssetModifyRecord(string recordpath = "assetmodify.txt")
        {
            string error = string.Empty;
            string recordData = XFileUtility.ReadStreamingFile(Path.Combine(AssetDefine.BuildinAssetPath, recordpath), out error);
            assetmodifyRecord = new Dictionary<string, long>();
            if (string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(recordData))
            {
                string[] recordList = recordData.Split('\n');
                if (recordList != null && recordList.Length > 0)
                {
                    long lasttime = 0;
                    long temptime;
                    foreach (var line in recordList)
                    {
                        // Reading stops at the first empty line instead of skipping it, so rows
                        // after a blank line are ignored.
                        if (string.IsNullOrEmpty(line.Replace("\r", "")))
                        {
                            break;
                        }
                        var fs = line.Split('|');

                        // When parsing fails, TryParse sets lasttime to 0, so the key is still
                        // recorded with 0. A trailing '\r' still parses because the default
                        // integer style allows trailing white space.
                        if (!long.TryParse(fs[1], out lasttime))
                        {
                            Debug.LogError(fs[0] + "KEY Error");
                        }

                        // For a duplicate key the first value is kept and the duplicate is only
                        // logged.
                        if (!assetmodifyRecord.TryGetValue(fs[0], out temptime))
                        {
                            assetmodifyRecord.Add(fs[0], lasttime);
                        }
                        else
                        {
                            Debug.LogError(fs[0] + "KEY Error  2222");
                        }

                    }

                    // modifyKey takes the stamp of the last row read. For example, rows "a|5" and
                    // "b|9" give 9.
                    ABStream.modifyKey = lasttime;
                }
            }
        }
        public void StreamingAssetsRecord(string recordpath = "streamingAssetsMap.txt")
        {
            string error = string.Empty;
            // Unlike the other two tables, this map is read from the streaming assets path.
            string recordData = XFileUtility.ReadStreamingFile(Path.Combine(AssetDefine.streamingAssetsPath, recordpath), out error);
            streamingAssetsRecord = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(recordData))
            {
                string[] recordList = recordData.Split('\n');
                if (recordList != null && recordList.Length > 0)
                {
                    foreach (var line in recordList)
                    {
                        if (string.IsNullOrEmpty(line.Replace("\r", "")))
                        {
                            break;
                        }
                        var fs = line.Split(',');

                        // '\r' is stripped from the value so CRLF files map cleanly. A repeated
                        // name makes Add throw.
                        streamingAssetsRecord.Add(fs[0], fs[1].Replace("\r", ""));

                    }
                }
            }
        }
    }
}
