/*
 * Reads the process command line into key/value pairs, checks the platform login values, runs a
 * real-name check and hands everything to GameSdkData before adding the Launcher component.
 * Arguments shaped "key:value" become entries. The last argument containing ".exe" and all the
 * other arguments, joined, are kept for restarting the client. SYIsparameter gets 1 only when uid,
 * extraInfo and auth_key are all present and uid and auth_key are non-empty; otherwise it gets 0.
 */
using SYGAME;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ACFlashLauncher : MonoBehaviour
{
    /// <summary>
    /// Fixed value added under "channel" whether or not the login values were found.
    /// </summary>
    private const string channel = "141";

    // Use this for initialization
    void Start ()
    {
        string token = string.Empty, uid = string.Empty, uin = string.Empty, extraInfo = string.Empty;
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
            // "uid:42" gives key "uid" and value "42"; an argument without ':' is passed over.
            if (array.Length > 1) gameParams.Add(array[0], array[1]);
        }

        // If any of these keys is missing, 0 is reported and the launch still goes on. An empty
        // uid or token below returns early, and then no Launcher is added.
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
                // Only the text before the first comma is kept, e.g. "abc,def" gives sdk_sign
                // "abc".
                gameParams.Add("sdk_sign", extra[0]);
                Debug.Log("extraInfo：" + extraInfo);
            }

            SYGAMEHelper.Instance.SYIsparameter(1);
            IntPtr hwnd = Win32API.GetProcessWnd();
            int adult = SYGAMEHelper.Instance.SyUserAuthentic(hwnd, uid);
            Debug.Log("实名认证 信息" + adult);
            gameParams.Add("is_adult", adult.ToString());
        }
        else
        {
            SYGAMEHelper.Instance.SYIsparameter(0);
        }


        gameParams.Add("channel", channel);
        GameSdkData.restartParams = new string[] { clientRestart.Trim(), clientArgument.Trim() };
        GameSdkData.SetAcFlashGameInfo(gameParams);
        this.gameObject.AddComponent<Launcher>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
