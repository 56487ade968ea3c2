using System;
using System.IO;
using UnityEngine;

// The client's settings, read by every launcher from <StreamingAssets>/XConfig.json.
[Serializable]
public class XConfig
{
    public const string FileName = "XConfig.json";

    public static XConfig defaultConfig = new XConfig();

    public bool noPcStrup;
    public bool isEditorModel;
    public string[] testDownloadUrls = new string[0];
    public string centerUrl;
    public string centerUrlTest;
    public string monitorAppUrl;
    public string channelId;
    public string channelName;
    public string xxgameId;
    public string resourceCode;
    public string codeVer;
    public bool isSDKPattern;
    public bool NewSDKVerify;
    public string[] buglyAppIDs = new string[0];
    // The folder of the game's Lua scripts, relative to Application.dataPath, for the non-bundle mode.
    public string luaPath;
    // Launcher.assetBundleMode: Lua code and assets from bundles.
    public bool assetBundleMode;

    // The file the settings were last read from.
    public static string readPath;

    public static void ReadConfigAtFile()
    {
        string path = Path.Combine(Application.streamingAssetsPath, FileName);
        if (!File.Exists(path))
        {
            XLogger.ERROR("XConfig::ReadConfigAtFile. not exist " + path);
            return;
        }
        defaultConfig = JsonUtility.FromJson<XConfig>(File.ReadAllText(path));
        readPath = path;
    }
}
