/*
 * Loads the config, marks the platform state as Steam, calls Application.Quit if the Steam manager
 * failed to initialise, then adds Launcher.
 */
using UnityEngine;

public class SteamLauncher : MonoBehaviour
{
    void Start()
    {
        XConfig.ReadConfigAtFile();
        GameSdkData.PfState = PfGameState.Steam;
        if (SteamManager.Initialized == false)
        {
            Debug.Log("Steam Init Fail");
            Application.Quit();
        }
        this.gameObject.AddComponent<Launcher>();
    }
}
