/*
 * GetIpAssress derives a platform code, 2 on Android and 1 otherwise, and a URL parameter string
 * from the Lua table, then returns an empty string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class IPAddessUtility : MonoBehaviour
{
    public static string GetIpAssress(XLua.LuaTable param)
    {
        int platform = GetPlatform();
        string dic = XWebUtility.GenUrlParam(param);
        string ip = "";
        return ip;
    }
    private static int GetPlatform()
    {
        int platform = 1;
        if (Application.platform == RuntimePlatform.Android)
        {
            platform = 2;
        }
        return platform;
    }
    
}
