using AssetManagement;
using UnityEngine;

// The game's boot, which every platform launcher hands over to on its own GameObject.
public class Launcher : MonoBehaviour
{
    // Lua code and assets come from bundles when true, from the Lua folder and files when false.
    public static bool assetBundleMode = false;

    void Start()
    {
        XLogger.INFO("Launcher::Start. RemoteDownloadUrl = " + AssetDefine.RemoteDownloadUrl);
    }
}
