/*
 * Follows the same launch path as the Flash launcher: it turns "key:value" command-line arguments
 * into a dictionary, requires uid, extraInfo and auth_key, and runs the real-name check. The
 * result goes to GameSdkData.SetACPCGameInfo, and then Launcher is added. The channel comes from
 * the config file instead of a constant, so XConfig.ReadConfigAtFile must run before defaultConfig
 * is read.
 */
using SYGAME;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ACPCLauncher : MonoBehaviour {

    void Start()
    {
        string token = string.Empty, uid = string.Empty, uin = string.Empty, extraInfo ="";
        string clientRestart = string.Empty;
        string clientArgument = string.Empty;
        string[] arguments = Environment.GetCommandLineArgs();
        Dictionary<string, string> gameParams = new Dictionary<string, string>();

        foreach (string param in arguments)
        {
            if (param.Contains(".exe"))
            {
                clientRestart = param;
            }
            else
            {
                clientArgument = clientArgument + param + " ";
            }
            string[] array = param.Split(':');
            // The argument is split on every ':' but only the first two pieces are used, so
            // "a:b:c" stores key "a" with value "b".
            if (array.Length > 1) gameParams.Add(array[0], array[1]);
        }

        if (gameParams.TryGetValue("uid", out uid) && gameParams.TryGetValue("extraInfo", out extraInfo) && gameParams.TryGetValue("auth_key", out token))
        {
            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(token))
            {
                Debug.Log("ACPC SDK参数不全");
                SYGAMEHelper.Instance.SYIsparameter(0);
                return;
            }

            if (!string.IsNullOrEmpty(extraInfo))
            {
                string[] extra = extraInfo.Split(',');
                gameParams.Add("sdk_sign", extra[0]);
                Debug.Log("extraInfo：" + extraInfo);
            }
            
            SYGAMEHelper.Instance.SYIsparameter(1);
            IntPtr hwnd = Win32API.GetProcessWnd();
            // The window handle found for this process goes with uid to the check. Its integer
            // result is stored as text under "is_adult".
            int adult = SYGAMEHelper.Instance.SyUserAuthentic(hwnd, uid);            
            Debug.Log("实名认证 信息" + adult);            
            gameParams.Add("is_adult", adult.ToString());
        }
        else
        {
            SYGAMEHelper.Instance.SYIsparameter(0);
        }
        XConfig.ReadConfigAtFile();
        gameParams.Add("channel", XConfig.defaultConfig.channelId);
        GameSdkData.restartParams = new string[] { clientRestart.Trim(), clientArgument.Trim() };
        GameSdkData.SetACPCGameInfo(gameParams);
        this.gameObject.AddComponent<Launcher>();
    }
}
