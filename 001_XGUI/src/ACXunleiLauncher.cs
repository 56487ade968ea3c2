/*
 * Collects the Xunlei login values from "name=value" command-line arguments and stores them and
 * the restart arguments in GameSdkData. It then calls initACXunleiSDK, ACXL_Report and
 * ACXL_PlayGame on GameSdkProxy before adding Launcher. These SDK calls run only after
 * SetACXunleiGameInfo has stored the parsed values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ACXunleiLauncher : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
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

            // The checks run in order and the first match wins. Replace removes the name wherever
            // it occurs, e.g. "authKey=xyz" gives "xyz".
            if (param.Contains("authKey="))
            {
                string authKey = param.Replace("authKey=", "");
                gameParams.Add("authKey", authKey);
            }
            else if (param.Contains("userId="))
            {
                string userId = param.Replace("userId=", "");
                gameParams.Add("userId", userId);
            }
            else if (param.Contains("ext="))
            {
                string ext = param.Replace("ext=", "");
                gameParams.Add("ext", ext);
            }
            else if (param.Contains("xlData="))
            {
                string xlData = param.Replace("xlData=", "");
                gameParams.Add("xlData", xlData);
            }
            else if (param.Contains("dlldir"))
            {
                // This test has no '=', so an argument that merely contains "dlldir" matches. If
                // it lacks "dlldir=", it is stored unchanged.
                string dlldir = param.Replace("dlldir=", "");
                gameParams.Add("dlldir", dlldir);
            }
        }
        GameSdkData.restartParams = new string[] { clientRestart.Trim(), clientArgument.Trim() };
        GameSdkData.SetACXunleiGameInfo(gameParams);

        GameSdkProxy.instance.initACXunleiSDK();

        GameSdkProxy.instance.ACXL_Report(4, "");
        GameSdkProxy.instance.ACXL_PlayGame();

        this.gameObject.AddComponent<Launcher>();
    }
	
	
}
