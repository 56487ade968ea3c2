/*
 * Reads the QQ game port, openid, openkey and pfkey from the command line, adds the fixed pf and
 * appid values, and stores them in GameSdkData. It then calls GameSdkProxy.InitWebSorket with the
 * port and openid before adding Launcher. If the command line is empty, or no port or openid was
 * found, it saves QQWindowsLauncherClose as 1 and returns without starting the game.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class QQGameLauncher : MonoBehaviour
{
    private const string AppId = "YOUR_QQGAME_APP_ID";
    private const string pf = "qqgame";
    /// <summary>
    /// Copied into GameSdkProxy.instance.logMessage before InitWebSorket is called.
    /// </summary>
    public bool logMessage = true;
    void Start ()
    {
        InitTempCamera();

        if (string.IsNullOrEmpty(Environment.CommandLine))
        {
            LocalCacheUtility.SaveInt("QQWindowsLauncherClose", 1);
            return;
        }
        int port = 0;
        string openId = string.Empty,
                openKey = string.Empty,
                pfKey = string.Empty;
        string clientRestart = string.Empty;
        string clientArgument = string.Empty;
        string[] arguments = Environment.GetCommandLineArgs();
        Dictionary<string, string> gameParams = new Dictionary<string, string>();
        foreach (string param in arguments)
        {
            // Arguments containing "key=" are left out of the log, so openkey and pfkey values are
            // not written.
            if (!param.Contains("key="))
            {
                UnityEngine.Debug.Log(param);
            }
            if (param.Contains(".exe"))
            {
                clientRestart = param;
            }
            else
            {
                clientArgument = clientArgument + param + " ";
            }
            // This is checked before "id=" and "key=", so any argument containing "port=" is read
            // as the port. All non-digits are stripped, e.g. "port=8080" gives 8080.
            if (param.Contains("port="))
            {
                string port_string = System.Text.RegularExpressions.Regex.Replace(param, "[^0-9]+", "");
                int parsedPort;
                if (int.TryParse(port_string, out parsedPort))
                {
                    // The indexer lets a repeated port argument overwrite the earlier one, while
                    // the other keys use Add.
                    gameParams["port"] = port_string;
                    port = parsedPort;
                }
            }
            else if (param.Contains("id="))
            {
                // Every occurrence of "id=" is removed from the argument, and the rest is kept as
                // the openid.
                string openid_string = System.Text.RegularExpressions.Regex.Replace(param, "id=", "");
                gameParams.Add("openid", openid_string);
                openId = openid_string;
            }
            else if (param.Contains("key="))
            {
                // "pfkey=" also contains "key=", so it must be tested inside this branch before
                // the plain openkey case.
                if (param.Contains("pfkey="))
                {
                    string pfkey_string = System.Text.RegularExpressions.Regex.Replace(param, "pfkey=", "");
                    gameParams.Add("pfkey", pfkey_string);
                    pfKey = pfkey_string;
                }
                else
                {
                    string openkey_string = System.Text.RegularExpressions.Regex.Replace(param, "key=", "");
                    gameParams.Add("openkey", openkey_string);
                    openKey = openkey_string;
                }
            }
        }

        Debug.Log(string.Format("Port={0}, Openid={1}", port, openId));

        // Port 0 means no parsable port was seen. openkey and pfkey are not required here.
        if (port == 0 || openId == "")
        {
            LocalCacheUtility.SaveInt("QQWindowsLauncherClose", 1);
            Debug.Log("未检查到openid和端口号! 请检查游戏是否配置了websocket启动");
            return;
        }
        gameParams.Add("pf", pf);
        gameParams.Add("appid", AppId.ToString());

        GameSdkData.restartParams = new string[] { clientRestart.Trim(), clientArgument.Trim() };
        GameSdkData.SetQQGameInfo(gameParams);
        GameSdkProxy.instance.logMessage = logMessage;
        // GameSdkData must be filled before this call, and Launcher is added only after it
        // returns.
        GameSdkProxy.instance.InitWebSorket(port, openId);

        this.gameObject.AddComponent<Launcher>();
    }

    private void InitTempCamera()
    {
    }

}
