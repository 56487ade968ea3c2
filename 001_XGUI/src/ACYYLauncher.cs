/*
 * Parses the YY, Huya or Liebao launch arguments chosen by yyPlatform, pulls the login URL out of
 * them, and spreads that URL's query pairs into the parameter dictionary. The result, with the
 * config channel and the restart arguments, goes to GameSdkData.SetACYYGameInfo. Huya and Liebao
 * may also start a companion program named by "--mcmate=". Without a login URL it returns before
 * Launcher is added, so nothing further starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Networking;
using ZenFulcrum.EmbeddedBrowser;

public class ACYYLauncher : MonoBehaviour {

    /// <summary>
    /// Set in the Inspector. It decides how each argument is parsed and which platform GameSdkData
    /// is told about.
    /// </summary>
    public YYPlatform yyPlatform = YYPlatform.YY;

    void Start()
    {
        string token = string.Empty, uid = string.Empty, uin = string.Empty,extraInfo = string.Empty;
        string clientRestart = string.Empty;
        string clientArgument = string.Empty;
        string[] arguments = Environment.GetCommandLineArgs();
        int length = arguments.Length;

        Dictionary<string, string> gameParams = new Dictionary<string, string>();
        for (int i = 0; i < length; i++)
        {
            string args = arguments[i];
            // Only the first argument containing ".exe" becomes the restart path. Every later
            // argument, even one with ".exe", joins the argument string.
            if (string.IsNullOrEmpty(clientRestart) )
            {
                if(args.Contains(".exe"))
                {
                    clientRestart = args;
                }
                else
                {
                    clientArgument = clientArgument + args + " ";
                }
            }
            else
            {
                clientArgument = clientArgument + args + " ";
            }

            if (yyPlatform == YYPlatform.YY)
            {
                UnityEngine.Debug.Log("YY Launcher");
                if (args.Contains("http"))
                {
                    gameParams.Add("loginext", args);
                }
                else
                {
                    // Unrecognised arguments are kept under their position, e.g. the third
                    // argument becomes "arg2".
                    gameParams.Add(string.Format("arg{0}", i), args);
                }
            }
            else if (yyPlatform == YYPlatform.Huya || yyPlatform == YYPlatform.Liebao)
            {
                UnityEngine.Debug.Log( string.Format("{0} Launcher",yyPlatform.ToString()));
                if (args.Contains("--mcgame="))
                {
                    gameParams.Add("loginext", args.Replace("--mcgame=", ""));
                }
                else if (args.Contains("--mcmate="))
                {
                    gameParams.Add("mcmate", args.Replace("--mcmate=", ""));
                }
                else if (args.Contains("--mcextra="))
                {
                    gameParams.Add("mcextra", args.Replace("--mcextra=", ""));
                }
                else
                {
                    gameParams.Add(string.Format("arg{0}", i), args);
                }
            }
            else
            {
                UnityEngine.Debug.Log("报错，没有这个平台");
            }
        }

        string login_ext = string.Empty;
        // A missing key leaves login_ext null, which the empty check below treats like an empty
        // value.
        gameParams.TryGetValue("loginext", out login_ext);
        if (string.IsNullOrEmpty(login_ext))
        {
            UnityEngine.Debug.Log("登录参数为空");
            return;
        }
        string queryString = new Uri(login_ext).Query;
        string[] imParams = queryString.TrimStart('?').Split('&');
        foreach (string param in imParams)
        {
            var splitIndex = param.Split('=');
            if (splitIndex.Length == 2)
            {
                gameParams[splitIndex[0]] = UnityWebRequest.UnEscapeURL(splitIndex[1]);
            }
            else if (splitIndex.Length == 1)
            {
                gameParams[splitIndex[0]] = "";
            }
        }

        XConfig.ReadConfigAtFile();
        gameParams.Add("channel", XConfig.defaultConfig.channelId);
        GameSdkData.restartParams = new string[] { clientRestart.Trim(), clientArgument.Trim() };
        if (yyPlatform == YYPlatform.YY || yyPlatform == YYPlatform.Huya || yyPlatform == YYPlatform.Liebao)
        {
            GameSdkData.SetACYYGameInfo(gameParams, yyPlatform);
        }
        else
        {
            UnityEngine.Debug.Log("报错，没有这个平台");
        }
        // 如果是虎牙或者猎豹平台需要判断是否是第一次打开，如果是第一次打开则拉起虎牙或者猎豹客户端
        if (yyPlatform == YYPlatform.Huya || yyPlatform == YYPlatform.Liebao)
        {
            var mcmate = string.Empty;           
            gameParams.TryGetValue("mcmate", out mcmate);
            // The companion program gets the same argument string as this client, untrimmed.
            if (!string.IsNullOrEmpty(mcmate))
            {
                ProcessStartInfo processinfo = new ProcessStartInfo();
                processinfo.FileName = mcmate;
                processinfo.Arguments = clientArgument;
                Process processes = new Process();
                processes.StartInfo = processinfo;
                processes.Start();
                UnityEngine.Debug.Log("Launch Mcmate");
            }
        }
        if (XConfig.defaultConfig.isSDKPattern)
        {
            // In SDK mode the embedded browser keeps its profile under
            // AssetDefine.ExternalSDCardsPath.
            BrowserNative.ProfilePath = AssetManagement.AssetDefine.ExternalSDCardsPath;
        }
        this.gameObject.AddComponent<Launcher>();
    }
}
