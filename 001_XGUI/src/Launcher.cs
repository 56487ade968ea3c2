using AssetManagement;
using System.IO;
using UnityEngine;

// The game's boot, which every platform launcher hands over to on its own GameObject, kept for the whole game: it reads
// the settings if its launcher did not, readies the shared shaders, gives the story system its game interface, then
// starts the Lua environment and the game's Lua main.
public class Launcher : MonoBehaviour
{
    // Lua code and assets come from bundles when true, from the Lua folder and files when false (the assetBundleMode
    // setting).
    public static bool assetBundleMode = false;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        if (XConfig.readPath != Path.Combine(Application.streamingAssetsPath, XConfig.FileName))
        {
            XConfig.ReadConfigAtFile();
        }
        assetBundleMode = XConfig.defaultConfig.assetBundleMode;
        XLogger.INFO("Launcher::Start. RemoteDownloadUrl = " + AssetDefine.RemoteDownloadUrl);
        XShader.Init();
        XSInterface.gameInterface = new XSInterfaceImpl();
        if (!string.IsNullOrEmpty(XConfig.defaultConfig.luaPath))
        {
            LuaLoader.LuaPath = Path.Combine(Application.dataPath, XConfig.defaultConfig.luaPath) + "/";
        }
        gameObject.AddComponent<LuaEnvironment>().LuaMain();
    }
}
