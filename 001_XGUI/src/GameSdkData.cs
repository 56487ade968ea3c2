/*
 * Holds process-wide login, platform and SDK settings in static fields that any code can read.
 * SetVersionData copies selected keys from a version hashtable into those fields, and the getters
 * read them back, falling back to defaults when no data has been set. Each Set...GameInfo method
 * stores one platform's launch arguments and also records which platform is active in PfState, so
 * the last setter called decides it. The per-platform getters look up single argument values from
 * those stored dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using XLua;
using SelneRo;

public class GameSdkData {
    public static string  platform = "mivelix1";
    public static string htPlatform;
    public static string  loginApi =  "mivelix";
    public static bool VerifyApp = false;//是否是审核状态，true为是
    /// <summary>
    /// Stays -1 until something assigns a status; IsSdkInitEnd treats every other value as
    /// finished.
    /// </summary>
    public static int SDKInitOk = -1;    //SDK初始化状态
    public static string versionStr = string.Empty;
    public static string phpLoginStr = string.Empty;
    public static string sdkLoginStr = string.Empty;
    public static string sdkDeviceStr = string.Empty;
    public static string qqgameStr = string.Empty;   //qq游戏数据
    public static string cj360GameStr = string.Empty;   //360游戏数据

    public static Hashtable versionData;   //版本数据
    public static LuaTable customerInfo;
    public static LuaTable zfinfo;
    public static string[] restartParams;
    public static string hx;

    public static string loginType = string.Empty;
    public static bool CanCharge = false;
    public static bool sdCardPermission = false;
    public static bool isLuaLogin = false;

    /// <summary>
    /// Shared by every Set...GameInfo method, so calling a second setter overwrites the platform
    /// chosen by the first.
    /// </summary>
    public static PfGameState PfState = PfGameState.None;
    public static bool isMiniGame = false;
    
    //QQ游戏参数
    public static Dictionary<string, string> qqgameArgs;
    //360游戏参数
    public static Dictionary<string, string> cj360GameArgs;
    public static Dictionary<string, string> acFlashArgs;
    public static Dictionary<string, string> steamArgs;
    public static Dictionary<string, string> acXunleiArgs;
    public static Dictionary<string, string> acPCArgs;
    public static Dictionary<string, string> acYYArgs;

    public static IntPtr cj360NativeObject = IntPtr.Zero;
    public static IntPtr acXunleiIntPtr = IntPtr.Zero;
    
    /// <summary>
    /// Throws if hashtable is null or if a present key holds a null value, because ToString is
    /// called on it. A missing key sets its field to empty or false, which replaces the field's
    /// initial value. verify_app "1" or "yes" gives VerifyApp true, while "0" or a missing key
    /// gives false. close_trade must be exactly "0" for CanCharge to be true, so a missing key also
    /// blocks charging. The cached customerInfo and zfinfo tables are not cleared here, so a second
    /// call keeps the earlier tables.
    /// </summary>
    public static void SetVersionData(Hashtable hashtable) {
        versionData = hashtable;
        platform = hashtable.ContainsKey("platform")? hashtable["platform"].ToString(): String.Empty;
        htPlatform = hashtable.ContainsKey("ht_platform") ? hashtable["ht_platform"].ToString() : String.Empty;
        var verifyApp = hashtable.ContainsKey("verify_app") ?  hashtable["verify_app"].ToString():String.Empty;
        VerifyApp = !string.IsNullOrEmpty(verifyApp)?verifyApp != "0" : false;
        CanCharge = hashtable.ContainsKey("close_trade")? hashtable["close_trade"].ToString() == "0" : false;
        loginApi = hashtable.ContainsKey("login_api")?hashtable["login_api"].ToString() :String.Empty;
        
        hx = hashtable.ContainsKey("hx")?hashtable["hx"].ToString() :String.Empty;
        loginType = hashtable.ContainsKey("login_type")?hashtable["login_type"].ToString() : String.Empty;
    }

    public static Hashtable GetVersionData() {
        return versionData;
    } 

    /// <summary>
    /// Builds the Lua table on the first call that finds the entry and reuses it on later calls. A
    /// missing key gives null from the Hashtable indexer, which leaves the cache empty so the next
    /// call tries again. A value that is not a Hashtable makes the cast throw.
    /// </summary>
    public static LuaTable GetCustomerInfo() {
        if (versionData == null) {
            return null;
        }
        if (customerInfo == null) {
            Hashtable tableInfo = (Hashtable)versionData["customerInfo"];
            if (tableInfo != null) {
                customerInfo = XBaseUtility.ToLuaTable(tableInfo);
            }
        }
        return customerInfo;
    }

    /// <summary>
    /// Follows the same lazy caching rules as GetCustomerInfo, but reads the "zfinfo" entry.
    /// </summary>
    public static LuaTable GetZfinfo() {
        if (versionData == null) {
            return null;
        }
        if (zfinfo == null) {
            Hashtable tableInfo = (Hashtable)versionData["zfinfo"];
            if (tableInfo != null) {
                zfinfo = XBaseUtility.ToLuaTable(tableInfo);
            }
        }
        return zfinfo;
    }

    /// <summary>
    /// ht_platform takes priority. With ht_platform "a" and platform "b" this returns "a", and with
    /// ht_platform empty it returns "b".
    /// </summary>
    public static string GetLoginPlatform() {
       if(!string.IsNullOrEmpty(htPlatform))
        {
            return htPlatform;
        }
      return platform;
    }
    public static string GetLoginApi() {
        return loginApi;
    }
    /// <summary>
    /// Before SetVersionData runs, this returns the configured channel name rather than the field's
    /// initial value. After it runs, it returns platform, even when that is empty.
    /// </summary>
    public static string GetPlatform() {
        if (versionData == null) {
            return XConfig.defaultConfig.channelName;
        }
        return platform;
    }
    /// <summary>
    /// 是否是审核状态
    /// </summary>
    /// <returns></returns>
    public static bool IsIosVerify() {
        return false;
    }
    public static bool IsAndoridVerify()
    {
        return false;
    }
    public static bool IsAndoridHX() {
        return false;
    }
    public static bool IsAndoridLoginType() {
       return false;
    }
    /// <summary>
    /// 查看是否Sdk初始化成功
    /// </summary>
    /// <returns></returns>
    public static bool IsSdkInitEnd() {
        // Only checks whether a status has been recorded, not whether that status means success.
        return SDKInitOk != -1;
    }

    public static string GetIp() {
        if (versionData != null&&versionData.ContainsKey("ip")) {
           return  versionData["ip"].ToString();
        }
        // This fixed address is returned when no version data has been set or the data has no "ip"
        // key.
        return "127.1.1.0";
    }

    public static bool IsIntPfState(int pfType)
    {
        // Compares the integer form of the active platform state, so callers can pass a plain
        // number instead of the enum.
        int nType = PfState.ToInt();
        
        if( nType == pfType )
            return true;
        
        return false;
    }

    public static bool IsPfState(PfGameState pfState)
    {
        return PfState == pfState;
    }
    #region QQGameArgsDo
    /// <summary>
    /// 设置QQ游戏参数(安卓)
    /// </summary>
    /// <param name="info"></param>
    public static void SetQQGameInfo(Dictionary<string, string> info) {
        PfState = PfGameState.QQ;
        qqgameArgs = info;
        // The JSON string is built once, here, so later changes to the dictionary are not
        // reflected in it. The dictionary is stored by reference, not copied.
        qqgameStr = SelneRo.MiniJsonExtensions.toJson(info);
    }
    /// <summary>
    /// 获取QQ游戏参数
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetQQGameValue(string key) {
        // Returns null, not an empty string, when no arguments were set or the key is absent.
        if(qqgameArgs != null && qqgameArgs.ContainsKey(key)) {
            return qqgameArgs[key];
        }
        return null;
    }
#endregion

#region 360GameArgsDo
    /// <summary>
    /// 设置360游戏参数(安卓)
    /// </summary>
    /// <param name="info"></param>
    public static void SetCj360GameInfo(Dictionary<string, string> info) {
        PfState = PfGameState.CJ360;
        cj360GameArgs = info;
        // The JSON snapshot is taken at set time, as in SetQQGameInfo.
        cj360GameStr = SelneRo.MiniJsonExtensions.toJson(info);
    }
    /// <summary>
    /// 获取360游戏参数
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetCj360GameValue(string key) {
        if(cj360GameArgs != null && cj360GameArgs.ContainsKey(key)) {
            return cj360GameArgs[key];
        }
        return null;
    }
#endregion

#region 闪电
    /// <summary>
    /// 获取闪电游戏参数(安卓)
    /// </summary>
    /// <param name="key">Key.</param>
    public static string GetAcFlashGameValue(string key)
    {
        // Throws if SetAcFlashGameInfo was never called, because acFlashArgs is still null. An
        // absent key returns an empty string.
        if (acFlashArgs.ContainsKey(key))
        {
            string val = "";
            acFlashArgs.TryGetValue(key, out val);
            return val;
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// 设置闪电游戏参数
    /// </summary>
    /// <param name="dicInfo"></param>
    public static void SetAcFlashGameInfo(Dictionary<string, string> dicInfo)
    {
        PfState = PfGameState.ACFlash;
        acFlashArgs = dicInfo;
    }
#endregion

#region Steam
    /// <summary>
    /// 设置Steam游戏参数(安卓)
    /// </summary>
    /// <param name="info"></param>
    public static void SetSteamGameInfo(Dictionary<string, string> info)
    {
        PfState = PfGameState.Steam;
        steamArgs = info;
    }

    /// <summary>
    /// 获取Steam游戏参数(安卓)
    /// </summary>
    /// <param name="key">Key.</param>
    public static string GetSteamGameValue(string key)
    {
        // Throws when steamArgs is null, that is, before SetSteamGameInfo is called. An absent key
        // returns an empty string.
        if (steamArgs.ContainsKey(key))
        {
            string val = "";
            steamArgs.TryGetValue(key, out val);
            return val;
        }
        else
        {
            return "";
        }
    }
#endregion

#region Xunlei
    /// <summary>
    /// 设置迅雷游戏参数
    /// </summary>
    /// <param name="info"></param>
    public static void SetACXunleiGameInfo(Dictionary<string, string> info)
    {
        PfState = PfGameState.ACXunleiGame;
        acXunleiArgs = info;
    }

    /// <summary>
    /// 获取迅雷游戏参数
    /// </summary>
    /// <param name="key">Key.</param>
    public static string GetACXunleiGameValue(string key)
    {
        // Throws when acXunleiArgs is null, that is, before SetACXunleiGameInfo is called.
        if (acXunleiArgs.ContainsKey(key))
        {
            string val = "";
            acXunleiArgs.TryGetValue(key, out val);
            return val;
        }
        else
        {
            return "";
        }
    }
#endregion

#region Acler平台
    /// <summary>
    /// 设置A客平台参数
    /// </summary>
    /// <param name="dicInfo"></param>
    public static void SetACPCGameInfo(Dictionary<string, string> dicInfo)
    {
        PfState = PfGameState.ACPC;
        acPCArgs = dicInfo;
    }

    /// <summary>
    /// 获取 Acler 参数
    /// </summary>
    /// <param name="key">Key.</param>
    public static string GetACPCGameValue(string key)
    {
        // Throws when acPCArgs is null, that is, before SetACPCGameInfo is called. An absent key
        // returns an empty string.
        if (acPCArgs.ContainsKey(key))
        {
            string val = "";
            acPCArgs.TryGetValue(key, out val);
            return val;
        }
        else
        {
            return "";
        }
    }
#endregion

#region Acler平台YY
    /// <summary>
    /// 设置A客平台参数
    /// </summary>
    /// <param name="dicInfo"></param>
    public static void SetACYYGameInfo(Dictionary<string, string> dicInfo, YYPlatform yyPlatform)
    {
        // Any YYPlatform value other than the three checked leaves PfState as it was, but the
        // arguments are still stored.
        if (yyPlatform == YYPlatform.YY)
        {
            PfState = PfGameState.ACYY;
        }
        else if (yyPlatform == YYPlatform.Huya)
        {
            PfState = PfGameState.ACHuYa;
        }
        else if (yyPlatform == YYPlatform.Liebao)
        {
            PfState = PfGameState.ACLieBao;
        }
        acYYArgs = dicInfo;
    }

    /// <summary>
    /// 获取YY参数
    /// </summary>
    /// <param name="key">Key.</param>
    public static string GetACYYGameValue(string key)
    {
        // Unlike the other empty-string getters, this one checks for null, so it returns "" even
        // before any arguments are set.
        if (acYYArgs != null && acYYArgs.ContainsKey(key))
        {
             string val = "";
             acYYArgs.TryGetValue(key, out val);
             return val;
        }
        return "";
    }
#endregion  
}
