/*
 * Routes login, payment, reporting and window commands between the game and several PC launchers
 * and Steam, from a single MonoBehaviour kept alive across scenes on "SDKGameObject". A login
 * starts in ReqLogin, IsInitCj360SDK or OnLogin and goes through GameLogin or SteamSDKLogin to the
 * ReqPhpLogin coroutine. That coroutine collects platform-specific parameters into a Hashtable,
 * and SendPhpLogin posts them, retrying through NextTimeLogin. Login results live in the static
 * sdkLoginInfo and the instance field phpLoginInfo, while native handles live in GameSdkData and
 * are read by the payment and reporting helpers. Launcher exports are resolved by name on each
 * call and cached in delegate fields, so initACXunleiSDK must succeed first.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;
using SelneRo;
using UnityWebSocket;
using System.Text;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using System.Text.RegularExpressions;

public class GameSdkProxy : MonoBehaviour
{
    #region 成员变量

    #region PC大厅

    /// <summary>
    /// Returns the handle of a module already loaded into this process without loading it, so
    /// initACXunleiSDK tries it before LoadLibrary.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern IntPtr GetModuleHandle(string lpModuleName);

    /// <summary>
    /// LPWStr marshals each string as a UTF-16 wide string, which matches the W-suffixed export
    /// this delegate is bound to at runtime.
    /// </summary>
    private delegate int XL_UserAuthenticWDelegate(
        IntPtr hwnd,
        [MarshalAs(UnmanagedType.LPWStr)] string gameid,
        [MarshalAs(UnmanagedType.LPWStr)] string uid);

    /// <summary>
    /// Null until ACXL_UserAuthentic first resolves the export, then reused on later calls; the
    /// other XL_ delegate fields below follow the same lazy pattern.
    /// </summary>
    private XL_UserAuthenticWDelegate XL_UserAuthenticW;

    private delegate void XL_OpenPayUrlWDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string url,
        [MarshalAs(UnmanagedType.LPWStr)] string uid);

    private XL_OpenPayUrlWDelegate XL_OpenPayUrlW;

    private delegate int XL_HeartbeatWDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string gameid,
        [MarshalAs(UnmanagedType.LPWStr)] string uid
    );

    private XL_HeartbeatWDelegate XL_HeartbeatW;


    private delegate int XL_PlayGameWDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string gameid,
        [MarshalAs(UnmanagedType.LPWStr)] string serverid,
        [MarshalAs(UnmanagedType.LPWStr)] string uid
    );

    private XL_PlayGameWDelegate XL_PlayGameW;

    /// <summary>
    /// actionType and paramsStr are passed through unchanged from ACXL_Report.
    /// </summary>
    private delegate int XL_ReportWDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string gameid,
        [MarshalAs(UnmanagedType.LPWStr)] string uid,
        int actionType,
        [MarshalAs(UnmanagedType.LPWStr)] string paramsStr
    );
    private XL_ReportWDelegate XL_ReportW;

    /// <summary>
    /// Loads the DLL through the normal search path when it is not yet in the process; a zero
    /// result means the load failed.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPWStr)] string lpFileName);

    /// <summary>
    /// With no CharSet given the name is marshalled as ANSI, which is the form GetProcAddress
    /// expects; a zero result means the export was not found.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

    #endregion

    #region QQ

    /// <summary>
    /// When false, AddLog returns at once and nothing is appended to log.
    /// </summary>
    public bool logMessage = true;
    /// <summary>
    /// Rolling socket log written by AddLog, trimmed to its last 22528 characters.
    /// </summary>
    public string log = "";
    /// <summary>
    /// Base URL without port; InitWebSorket appends the port and path and stores the result in
    /// address, replacing the default below.
    /// </summary>
    string Address = "ws://127.0.0.1";
    public string address = "ws://127.0.0.1:8080";
    public WebSocket socket;
    /// <summary>
    /// AddLog sets y to int.MaxValue each time an entry is appended.
    /// </summary>
    public Vector2 scrollPos;
    /// <summary>
    /// Counts every received message, text or binary, after its handling finishes.
    /// </summary>
    public int receiveCount;

    /// <summary>
    /// Shape of the JSON text messages read by Socket_OnMessage: cmd selects the action, and show
    /// decides hide (0) or show (anything else) for "boss_key".
    /// </summary>
    [Serializable]
    public class QQ2CInfo
    {
        public string cmd;
        public int show;
    }

    public const string CLOSEKEY = "QQWindowsLauncherClose";

    #endregion

    #region Steam

    /// <summary>
    /// Receives the app id, order id and authorized flag from each MicroTxnAuthorizationResponse_t.
    /// </summary>
    public UnityAction<uint, ulong, byte> onSteamPayEvent = null;

    #endregion

    public string partnerId = "none";

    public string gameId;
    public string uid;
    public string token;
    #region 回调函数

    /// <summary>
    /// Each callback is null until assigned and checked before it is invoked; OnDestroy resets
    /// every one of them to null.
    /// </summary>
    public UnityAction<bool> onInitSdkEvent = null;
    /// <summary>
    /// Receives the php user_id and the SDK authorize_code (or an empty string) after a successful
    /// php login.
    /// </summary>
    public System.Action<string, string> onLoginEvent = null;
    public UnityAction<string> onLogoutEvent = null;
    public UnityAction<string> onBuyEvent = null;
    public UnityAction<string> onPlayerInfoEvent = null;
    /// <summary>
    /// Invoked with true when a login request starts, and with false once the php reply is handled
    /// or the retries run out.
    /// </summary>
    public UnityAction<bool> onLoginFullEvent = null;
    public UnityAction<string> onCaptureEvent = null;
    public UnityAction<string> onAdapterEvent = null;
    public UnityAction<string> onOpenTakePhotos = null;
    public UnityAction<string> onGetSDKInfoEvent = null;
    public UnityAction<string> onFailureSDKInfoEvent = null;
    public UnityAction onAppEixtEvent = null;


    #endregion

    /// <summary>
    /// Static, so it outlives any one instance; set from the JSON passed to OnLogin and read by the
    /// getters and by the default branch of ReqPhpLogin.
    /// </summary>
    public static System.Collections.Hashtable sdkLoginInfo;
    private static System.Collections.Hashtable sdkDeviceInfo;
    /// <summary>
    /// The "data" object from a php login reply whose code is 1000.
    /// </summary>
    private System.Collections.Hashtable phpLoginInfo;
    private System.Collections.Hashtable phpLoginInfoEx;

    public static string unityActive = "com.unity3d.player.UnityPlayer";
    private const string ClassName = "com.sdk.HmlMainActivity";

    /// <summary>
    /// Compared against int.Parse(XConfig.defaultConfig.resourceCode), so a resourceCode that is
    /// not an integer makes OnLogin and OnLogout throw FormatException.
    /// </summary>
    public static int RESOURCE_MUMU_CODE = 400008;
    public static int RESOURCE_DALAN_CODE = 100146;
    public static int RESOURCE_FEIQU_CODE = 100151;

    /// <summary>
    /// Read in the RESOURCE_MUMU_CODE branches of OnLogin and OnLogout to tell a real login
    /// callback from one that follows a logout; ReqLoginEX resets it to LoginNormalFlag.
    /// </summary>
    public enum ELoginSucceedFlag
    {
        LoginNormalFlag = 1,
        LoginLogoutFlag = 2,
        LoginSucceedFlag = 3,
        LoginSwitchFlag = 4
    }

    /// <summary>
    /// Filled by GetNetworkIp after passing through SdkPhpUtil.PickIPAddress.
    /// </summary>
    private string webIp = string.Empty;

    public ELoginSucceedFlag onLoginSucceedFlag = ELoginSucceedFlag.LoginNormalFlag;

    /// <summary>
    /// Lazy accessor: the first read runs Initialize, and so does any read after the component has
    /// been destroyed, because Unity's == null is true for destroyed objects.
    /// </summary>
    public static GameSdkProxy instance
    {
        get
        {
            if (m_instance == null)
            {
                Initialize();
            }
            return m_instance;
        }
    }
    #endregion

    #region PC逻辑

    /// <summary>
    /// Input.GetKey stays true on every frame while Escape is held, so the one-second check on
    /// realtimeSinceStartup lets ReqExit run at most once per second; lastTime starts at 0, so the
    /// first press is accepted only after one second of runtime.
    /// </summary>
    private void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Debug.Log("点击退出游戏按钮！");
            if (Time.realtimeSinceStartup - lastTime > 1)
            {
                lastTime = Time.realtimeSinceStartup;
                Debug.Log("请求SDK退出游戏！");
                ReqExit();
            }
        }
    }

    float lastTime = 0;

    #endregion

    #region Sdk对象
    private static GameSdkProxy m_instance;
    /// <summary>
    /// Reuses an existing object named "SDKGameObject" if there is one, so repeated calls never
    /// create a second one. DontDestroyOnLoad keeps it alive across scene loads. m_instance holds
    /// whatever go.TryGetComponent&lt;GameSdkProxy&gt;() returns, and if that is null the next
    /// instance read runs this again.
    /// </summary>
    private static void Initialize()
    {
        if (m_instance != null)
        {
            return;
        }
        var go = GameObject.Find("SDKGameObject");
        if (go == null)
        {
            go = new GameObject("SDKGameObject");
        }
        DontDestroyOnLoad(go);
        m_instance = go.TryGetComponent<GameSdkProxy>();
    }
    #endregion


    #region 360创建

    /// <summary>
    /// Acts only when resourceCode is "600002": it initialises the native engine with the process
    /// window and keeps the interface pointer in GameSdkData.cj360NativeObject. ShowIapPayWnd,
    /// ShowMiniPayWnd, SetPayWndSize and GetCj360GameValue all depend on that pointer. On success
    /// the platform state becomes CJ360 and, in SDK pattern, login starts at once.
    /// </summary>
    public static void IsInitCj360SDK()
    {
        IntPtr hNative = IntPtr.Zero;
        bool bInit = false;

        if (XConfig.defaultConfig.resourceCode == "600002")
        {
            bInit = false;
            if (GameEngine360.GameEngine_Init_f("YOUR_360_GAME_KEY", 2, WindowsAPI.GetProcessWnd()))
            {
                hNative = GameEngine360.GameEngine_GetInterface_f();
                if (hNative != IntPtr.Zero)
                {
                    bInit = true;
                    GameSdkData.cj360NativeObject = hNative;
                }
            }
            Debug.Log("初始化" + (bInit ? "成功" : "失败"));
        }

        if (bInit)
        {
            GameSdkData.PfState = PfGameState.CJ360;
            StringBuilder builder = null;

            // Two-call sizing: the first call with a null builder and length 0 returns the needed
            // length, and the second fills a builder of that capacity.
            int nLen = GameEngine360.IGetGameParam_f(hNative, builder, 0);
            builder = new StringBuilder(nLen);
            GameEngine360.IGetGameParam_f(hNative, builder, nLen);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            string str = builder.ToString();
            if (!string.IsNullOrEmpty(str))
            {
                // Splits "k=v&k=v" pairs into the local dictionary; Dictionary.Add throws
                // ArgumentException if the same key appears twice.
                string[] kvs = str.Split('&');
                foreach (var v in kvs)
                {
                    string[] strs = v.Split('=');
                    dictionary.Add(strs[0], strs[1]);
                }
            }
        }

        // Checks the platform state instead of bInit, so a CJ360 state set elsewhere also starts
        // login here when isSDKPattern is on.
        if (GameSdkData.IsPfState(PfGameState.CJ360) && XConfig.defaultConfig.isSDKPattern)
        {
            Debug.Log("launcer cj360 start login");
            instance.GameLogin("Cj360Game");
        }
    }

    public void StartInitSDK()
    {
        Debug.Log("Start Init Android Sdk");
    }

    /// <summary>
    /// Returns an empty string when nothing is known, while GetUID and GetPhpUID return null in the
    /// same case.
    /// </summary>
    public string GetUserName()
    {
        if (phpLoginInfo == null || phpLoginInfo.ContainsKey("user_name") == false)
            return string.Empty;

        return phpLoginInfo["user_name"].ToString();
    }

    /// <summary>
    /// Reads the SDK-side user id from sdkLoginInfo, while GetPhpUID reads the id the php login
    /// returned.
    /// </summary>
    public string GetUID()
    {
        if (sdkLoginInfo == null || !sdkLoginInfo.ContainsKey("user_id"))
            return null;
        return sdkLoginInfo["user_id"].ToString();
    }

    //php 的uid
    public string GetPhpUID()
    {
        if (phpLoginInfo == null || !phpLoginInfo.ContainsKey("user_id"))
            return null;
        return phpLoginInfo["user_id"].ToString();
    }

    /// <summary>
    /// Values from the SDK login take precedence, and the XConfig value is the fallback.
    /// </summary>
    public string GetChannelID()
    {
        if (sdkLoginInfo != null && sdkLoginInfo.ContainsKey("channel"))
            return (string)sdkLoginInfo["channel"];
        return XConfig.defaultConfig.channelId;
    }
    
    public string GetGameChannelID()
    {
        if (sdkLoginInfo != null && sdkLoginInfo.ContainsKey("xx_game_id"))
            return (string)sdkLoginInfo["xx_game_id"];
        return XConfig.defaultConfig.xxgameId;
    }

    public string GetGameSecret()
    {
        if (sdkLoginInfo != null && sdkLoginInfo.ContainsKey("xx_game_secret"))
            return (string)sdkLoginInfo["xx_game_secret"];
        return null;
    }


    public string GetIdfa()
    {
        return "";
    }

    /// <summary>
    /// Uses imei only when it is exactly 15 digits and otherwise uses oaid. For example,
    /// "123456789012345" is used as is, while "12345" or a missing imei falls through to oaid. With
    /// no sdkLoginInfo the result is "".
    /// </summary>
    public string GetDeviceId()
    {
        string deviceid = "";
        if (sdkLoginInfo != null)
        {
            string imei = sdkLoginInfo.ContainsKey("imei") ? sdkLoginInfo["imei"].ToString() : "";
            if (isNumber(imei) && imei.Length == 15)
            {
                deviceid = imei;
            }
            else
            {
                deviceid = sdkLoginInfo.ContainsKey("oaid") ? sdkLoginInfo["oaid"].ToString() : "";
            }
        }
        return deviceid;
    }

    /// <summary>
    /// The pattern needs at least one digit, so "" gives false. .NET's \d also matches non-ASCII
    /// decimal digits, and a null str makes Regex.IsMatch throw ArgumentNullException.
    /// </summary>
    public static bool isNumber(string str)
    {
        string pattern = @"^\d+$";
        return Regex.IsMatch(str, pattern);
    }

    /// <summary>
    /// Runs ReqLoginEX as a coroutine on this component, so StopAllCoroutines in GameLogin can end
    /// it.
    /// </summary>
    public void ReqLogin()
    {
        StartCoroutine(ReqLoginEX());
    }

    /// <summary>
    /// Branches are tested in order and the first matching platform state wins; a state with no
    /// branch here, such as CJ360 or ACWebGL, starts no login.
    /// </summary>
    IEnumerator ReqLoginEX()
    {
        Debug.Log("sdk req login");
        onLoginSucceedFlag = ELoginSucceedFlag.LoginNormalFlag;
        if (GameSdkData.IsPfState(PfGameState.QQ))
        {
            GameLogin("QQGame");

        }
        else if (GameSdkData.IsPfState(PfGameState.ACFlash))
        {
            GameLogin("AcFlash");
        }
        else if (GameSdkData.IsPfState(PfGameState.Steam))
        {
            SteamSDKLogin();
        }
        else if (GameSdkData.IsPfState(PfGameState.ACXunleiGame))
        {
            GameLogin("ACXunleiGame");
        }
        else if (GameSdkData.IsPfState(PfGameState.ACPC))
        {
            GameLogin("ACPC");
        }
        else if (GameSdkData.IsPfState(PfGameState.ACYY))
        {
            GameLogin("ACYY");
        }
        else if (GameSdkData.IsPfState(PfGameState.ACHuYa))
        {
            GameLogin("ACHuYa");
        }
        else if (GameSdkData.IsPfState(PfGameState.ACLieBao))
        {
            GameLogin("ACLieBao");
        }
        yield return null;
    }

    public void ReqLogout()
    {
    }


    public void InitUserInfo(string accessToken, string uid, string userName)
    {

    }

    public void ReqExit()
    {

    }

    public void ReqUploadUserData(int action, string serverId, string serverName, string roleId, string roleName, string roleLevel,
        string vipLevel, float balance, string partyName,
        long createTime, long updateTime, string serverCreateTime, long power)
    {
    }

    public void WebReqUploadUserData(int action, string serverId, string serverName, string roleId, string roleName, string roleLevel,
        string vipLevel, float balance, string partyName,
        long createTime, long updateTime, string serverCreateTime, long power)
    {
        // Any action that matches none of the four EMSG_ACTION cases leaves msgAction at -1.
        int msgAction = -1;    // 0进入游戏；1创建角色；2升级；3退出游戏
        if (action == (int)EMSG_ACTION.ACTION_ENTER_GAME)
        {
            msgAction = 0;
        }
        else if (action == (int)EMSG_ACTION.ACTION_CREATE_ROLE)
        {
            msgAction = 1;
        }
        else if (action == (int)EMSG_ACTION.ACTION_UPGRADE)
        {
            msgAction = 2;
        }
        else if (action == (int)EMSG_ACTION.ACTION_EXIT_GAME)
        {
            msgAction = 3;
        }


    }

    /// <summary>
    /// Acts only in SDK pattern, and only the ACFlash and ACPC states reach AcPay, each with the
    /// uid from its own platform data; every other state returns without doing anything.
    /// </summary>
    public void Pay(string gorder, string serverId, string serverName, string roleId, string accessToken,
                    string roleLevel, string roleVipLevel, string roleName, int money, int rate, string productDesc,
                    string productId, string productName, string productNumber, string notifyUrl)
    {


        if (XConfig.defaultConfig.isSDKPattern)
        {
            Debug.Log("UserId +=" + GetUID());
            if (GameSdkData.IsPfState(PfGameState.ACFlash))
            {
                string acUserId = GameSdkData.GetAcFlashGameValue("uid");
                SYGAME.SYGAMEHelper.Instance.AcPay(serverId, acUserId, productId, money, gorder);
            }
            else if (GameSdkData.IsPfState(PfGameState.ACPC))
            {
                string acUserId = GameSdkData.GetACPCGameValue("uid");
                SYGAME.SYGAMEHelper.Instance.AcPay(serverId, acUserId, productId, money, gorder);
            }
        }


    }


    public void ingotConsumption(int type, string roleId, string roleName, string serverId, string serverName, int TradeCount,
                                     int RemainCount, string itemName, int itemCount, string tradeDesc, string tradeTime)
    {

    }

    public void setScreenImage(string name)
    {

    }

    public void StartScreenCapturer(string name)
    {
        StartCoroutine(CutImage(name));
    }

    /// <summary>
    /// The texture is created before the yield, and ReadPixels runs after WaitForEndOfFrame because
    /// it copies the current render target, which is complete only once the frame has finished
    /// rendering. The PNG goes to persistentDataPath/name, and File.WriteAllBytes overwrites any
    /// file already there. Destroy releases the texture, since it is not garbage collected.
    /// </summary>
    IEnumerator CutImage(string name)
    {
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        yield return new WaitForEndOfFrame();
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        string path = Path.Combine(Application.persistentDataPath, name);
        File.WriteAllBytes(path, bytes);
        Debug.Log("path: " + path);
        Destroy(tex);
    }

    public void UpdateCapturer(string name)
    {

    }

    public bool IsScreenAdapt()
    {

        return false;
    }

    public void StartScreenAdaptation()
    {

    }

    public void OpenTakePhotos()
    {
    }

    public void OnSaveImagePhoto(string filePath)
    {

    }

    public void iOSSaveImagePhoto(string filePath)
    {

    }

    public void IOSNotificationsRegister(string jsondata)
    {

    }

    public void IOSCancelAllNotifications(string jsondata)
    {

    }

    //角色切换
    public void SwitchAccount()
    {
        Debug.Log("role switchAccount");
    }

    public bool WXGameIstTest()
    {
        return false;
    }
    public string GetUrlInfo()
    {
        return string.Empty;

    }

    public void CurrentPageOpenUrl(string url)
    {

    }

    public void OpenUrl(string url)
    {
    }

    /// <summary>
    /// Opens a confirm alert whose click handler ignores btnResult and passes a fixed URL to
    /// CurrentPageOpenUrl; ReqPhpLogin calls this when the WebGL login data has no "params".
    /// </summary>
    public void ACLoginFailed()
    {
        DefaultAlertGUI.Open(CSharpLuaInterface.GetLanguage(11301), "二验失败，即将跳转指定页面！", "跳转", "", DefaultAlertGUI.ButtonOpt.Sure).onClick += (int btnResult) =>
        {
            instance.CurrentPageOpenUrl("https://www.baidu.com");
        };
    }

    public void IqiyiSdk(string data)
    {

    }

    public void OpenPayUrl(string url)
    {
    }

    public void OpenMiniPayUrl(string url)
    {

    }

    /// <summary>
    /// Needs the interface pointer stored by IsInitCj360SDK; without it the method logs and returns
    /// false and no window opens.
    /// </summary>
    public bool ShowIapPayWnd(string userid, string skey, string amount)
    {
        if (GameSdkData.cj360NativeObject != IntPtr.Zero)
        {
            Debug.Log(string.Format("userid:{0} skey:{1} amount:{2}", userid, skey, amount));
            return GameEngine360.BShowIapPayWnd_f(GameSdkData.cj360NativeObject, userid, skey, amount);
        }
        else
        {
            Debug.Log("ShowIapPayWnd cj360NativeObject is null");
            return false;
        }
    }

    public bool ShowMiniPayWnd(string userid, string skey, string amount, string rid, string pid, string extscp)
    {
        if (GameSdkData.cj360NativeObject != IntPtr.Zero)
        {
            Debug.Log(string.Format("userid:{0} skey:{1} amount:{2} rid:{3} pid:{4} extscp:{5}", userid, skey, amount, rid, pid, extscp));
            return GameEngine360.BShowMiniPayWnd_f(GameSdkData.cj360NativeObject, userid, skey, amount, rid, pid, extscp, "YOUR_360_PAY_KEY");
        }
        else
        {
            Debug.Log("ShowMiniPayWnd cj360NativeObject is null");
            return false;
        }
    }

    public bool SetPayWndSize(int w, int h)
    {
        if (GameSdkData.cj360NativeObject != IntPtr.Zero)
        {
            return GameEngine360.BSetPayWndSize_f(GameSdkData.cj360NativeObject, w, h);
        }
        else
        {
            Debug.Log("SetPayWndSize cj360NativeObject is null");
            return false;
        }
    }

    /// <summary>
    /// Uses the same two-call sizing as IsInitCj360SDK, this time for one key, and returns "" when
    /// the native interface is not set.
    /// </summary>
    public string GetCj360GameValue(string key)
    {
        IntPtr hNative = GameSdkData.cj360NativeObject;
        if (hNative != IntPtr.Zero)
        {
            StringBuilder builder = null;
            int nLen = GameEngine360.IGetGameParamByKey_f(hNative, key, builder, 0);
            builder = new StringBuilder(nLen);
            GameEngine360.IGetGameParamByKey_f(hNative, key, builder, nLen);

            return builder.ToString();
        }
        else
        {
            return string.Empty;
        }
    }


    #endregion

    #region AC 星会掌机

    /// <summary>
    /// Tries the handle of an already loaded module first (result type 1), then loads the DLL (type
    /// 2). If both return zero, or a P/Invoke call throws, the method falls through to the final
    /// error log and acXunleiIntPtr stays unchanged.
    /// </summary>
    public void initACXunleiSDK()
    {
        try
        {
            IntPtr hModule = GetModuleHandle("XLGameLauncher.dll");
            if (hModule != IntPtr.Zero) {
                initACXunleiSDKSuccess(hModule,1);
                return;
            }

            hModule = LoadLibrary("XLGameLauncher.dll");
            if (hModule != IntPtr.Zero)
            {
                initACXunleiSDKSuccess(hModule, 2);
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Debug.LogError("AC Xunlei SDK Init LoadLibrary Fail");
        }

        Debug.LogError("AC Xunlei SDK Init Fail");
    }


    /// <summary>
    /// Every ACXL_ method reads the handle stored here, so none of them can resolve an export
    /// before this has run.
    /// </summary>
    public void initACXunleiSDKSuccess(IntPtr hModule, int type) {
        GameSdkData.acXunleiIntPtr = hModule;
        Debug.Log(string.Format("AC Xunlei SDK Init Success : {0}", type));
    }

    /// <summary>
    /// Returns 0 when the module is not initialised or the export is missing, and otherwise returns
    /// the export's own result. The address is looked up on every call, but the delegate is built
    /// only once.
    /// </summary>
    public int ACXL_UserAuthentic()
    {
        if (GameSdkData.acXunleiIntPtr == IntPtr.Zero)
        {
            Debug.LogError("UserAuthentic: AC Xunlei SDK Not Init");
            return 0;
        }
        IntPtr ip = GetProcAddress(GameSdkData.acXunleiIntPtr, "XL_UserAuthenticW");
        if (ip == IntPtr.Zero)
        {
            Debug.LogError("UserAuthentic: AC Xunlei SDK Not XL_UserAuthenticW");
            return 0;
        }
        if (XL_UserAuthenticW == null) {
            XL_UserAuthenticW = Marshal.GetDelegateForFunctionPointer<XL_UserAuthenticWDelegate>(ip);
        }

        // The uid passed is the "userId" value from GameSdkData's launcher data, the same value
        // the other ACXL_ calls pass.
        return XL_UserAuthenticW(WindowsAPI.GetProcessWnd(), "YOUR_XUNLEI_GAME_ID", GameSdkData.GetACXunleiGameValue("userId"));
    }

    public void ACXL_OpenPayUrl(string url) {
        if (GameSdkData.acXunleiIntPtr == IntPtr.Zero){
            Debug.LogError("OpenPayUrl: AC Xunlei SDK Not Init");
        }
        IntPtr ip = GetProcAddress(GameSdkData.acXunleiIntPtr, "XL_OpenPayUrlW");
        if (ip == IntPtr.Zero)
        {
            Debug.LogError("OpenPayUrl: AC Xunlei SDK Not XL_OpenPayUrlW");
            return;
        }
        if (XL_OpenPayUrlW == null)
        {
            XL_OpenPayUrlW = Marshal.GetDelegateForFunctionPointer<XL_OpenPayUrlWDelegate>(ip);
        }

        XL_OpenPayUrlW(url, GameSdkData.GetACXunleiGameValue("userId"));
    }

    public void ACXL_Heartbeat()
    {
        if (GameSdkData.acXunleiIntPtr == IntPtr.Zero)
        {
            Debug.LogError("HeartbeatW: AC Xunlei SDK Not Init");
        }
        IntPtr ip = GetProcAddress(GameSdkData.acXunleiIntPtr, "XL_HeartbeatW");
        if (ip == IntPtr.Zero)
        {
            Debug.LogError("HeartbeatW: AC Xunlei SDK Not XL_HeartbeatW");
            return;
        }
        if (XL_HeartbeatW == null)
        {
            XL_HeartbeatW = Marshal.GetDelegateForFunctionPointer<XL_HeartbeatWDelegate>(ip);
        }
        int result = XL_HeartbeatW("YOUR_XUNLEI_GAME_ID", GameSdkData.GetACXunleiGameValue("userId"));
        Debug.Log("HeartbeatW: " + result);
    }

    public void ACXL_PlayGame()
    {

        if (GameSdkData.acXunleiIntPtr == IntPtr.Zero)
        {
            Debug.LogError("PlayGameW: AC Xunlei SDK Not Init");
            return;
        }
        IntPtr ip = GetProcAddress(GameSdkData.acXunleiIntPtr, "XL_PlayGameW");
        if (ip == IntPtr.Zero)
        {
            Debug.LogError("PlayGameW: AC Xunlei SDK Not XL_PlayGameW");
            return;
        }
        if (XL_PlayGameW == null)
        {
            XL_PlayGameW = Marshal.GetDelegateForFunctionPointer<XL_PlayGameWDelegate>(ip);
        }
        // The server id argument is always an empty string.
        int result = XL_PlayGameW("YOUR_XUNLEI_GAME_ID", "", GameSdkData.GetACXunleiGameValue("userId"));
        Debug.Log("PlayGameW: " + result);
    }

    public void ACXL_Report(int actionType, string paramsStr)
    {
        if (GameSdkData.acXunleiIntPtr == IntPtr.Zero)
        {
            Debug.LogError("ReportW: AC Xunlei SDK Not Init");
            return;
        }
        IntPtr ip = GetProcAddress(GameSdkData.acXunleiIntPtr, "XL_ReportW");
        if (ip == IntPtr.Zero)
        {
            Debug.LogError("ReportW: AC Xunlei SDK Not XL_ReportW");
            return;
        }
        if (XL_ReportW == null)
        {
            XL_ReportW = Marshal.GetDelegateForFunctionPointer<XL_ReportWDelegate>(ip);
        }
        Debug.Log(String.Format("AC Xunlei ReportW: actionType = {0} , params = {1}",actionType,paramsStr));
        int result = XL_ReportW("YOUR_XUNLEI_GAME_ID", GameSdkData.GetACXunleiGameValue("userId"),actionType, paramsStr);
        Debug.Log("ReportW: " + result);
    }
    #endregion


    #region QQ

    /// <summary>
    /// Needs a socket created by InitWebSorket. The logged length counts UTF-8 bytes, not
    /// characters, so "abc" logs 3 and each non-ASCII character adds two or more.
    /// </summary>
    public void ReqQQGame(string sendStr)
    {
        var bytes = Encoding.UTF8.GetBytes(sendStr);
        socket.SendAsync(bytes);
        AddLog(string.Format("Send Bytes ({1}): {0}", sendStr, bytes.Length));
    }

    public void InitWebSorket(int post, string openid)
    {
        address = string.Format("{0}:{1}/websocket/{2}", Address, post, openid);
        socket = new WebSocket(address);
        socket.OnOpen += Socket_OnOpen;
        socket.OnMessage += Socket_OnMessage;
        socket.OnClose += Socket_OnClose;
        socket.OnError += Socket_OnError;
        AddLog(string.Format("Connecting..."));
        socket.ConnectAsync();
    }

    /// <summary>
    /// Reconnects the socket field as it is, so InitWebSorket must have created it first.
    /// </summary>
    public void ConnectSorket()
    {
        AddLog(string.Format("Connecting..."));
        socket.ConnectAsync();
    }

    /// <summary>
    /// Does nothing when there is no socket or it is already Closed.
    /// </summary>
    public void CloseSorket()
    {
        AddLog(string.Format("Closing..."));
        if (socket != null && (socket.ReadyState != WebSocketState.Closed))
        {
            socket.CloseAsync();
        }
    }
    /// <summary>
    /// Reports Closed when no socket has been created.
    /// </summary>
    public WebSocketState GetSorketState()
    {
        if (socket != null)
        {
            return socket.ReadyState;
        }
        return WebSocketState.Closed;
    }

    /// <summary>
    /// Each entry is cut to 100 characters plus "...", and the whole log keeps only its last 22528
    /// characters. For example, a 150-character entry adds 104 characters including the newline. If
    /// log then reaches 22600, Substring(72, 22528) drops the oldest 72.
    /// </summary>
    private void AddLog(string str)
    {
        if (!logMessage)
            return;
        if (str.Length > 100)
        {
            str = str.Substring(0, 100) + "...";
        }
        log += str + "\n";
        if (log.Length > 1024 * 22)
        {
            log = log.Substring(log.Length - 1024 * 22, 1024 * 22);
        }
        scrollPos.y = int.MaxValue;
    }

    private void Socket_OnOpen(object sender, OpenEventArgs e)
    {
        AddLog(string.Format("Connected: {0}", address));
    }

    /// <summary>
    /// Binary frames are only logged. Text frames are parsed as QQ2CInfo and acted on when cmd is
    /// "boss_key" or "bring_to_top", while other cmds are ignored. If JsonUtility.FromJson throws
    /// on malformed text, receiveCount is not incremented for that frame.
    /// </summary>
    private void Socket_OnMessage(object sender, MessageEventArgs e)
    {
        if (e.IsBinary)
        {
            AddLog(string.Format("Receive Bytes ({1}): {0}", e.Data, e.RawData.Length));
        }
        else if (e.IsText)
        {
            AddLog(string.Format("Receive: {0}", e.Data));
            var info = JsonUtility.FromJson<QQ2CInfo>(e.Data);
            if (info.cmd == "boss_key")
            {
                if (info.show == 0)
                {
                    WindowsAPI.SetShowWindow(0);// SW_HIDE 隐藏窗口并激活其他窗口

                }
                else
                {
                    WindowsAPI.SetShowWindow(5);//SW_SHOW 激活窗口并将其显示
                }
            }
            else if (info.cmd == "bring_to_top")
            {
                WindowsAPI.ForegroundWindow();//将窗口从任务栏还原到激活状态
            }
        }
        receiveCount++;
    }

    private void Socket_OnClose(object sender, CloseEventArgs e)
    {
        AddLog(string.Format("Closed: StatusCode: {0}, Reason: {1}", e.StatusCode, e.Reason));
    }

    private void Socket_OnError(object sender, UnityWebSocket.ErrorEventArgs e)
    {
        AddLog(string.Format("Error: {0}", e.Message));
    }


    #endregion

    #region Steam

    /// <summary>
    /// Registers the handler for micro-transaction authorization responses;
    /// OnGetTicketForWebApiResponse calls this after every ticket response.
    /// </summary>
    public void RegisterPayCallBack()
    {
        Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
    }

    //Steam回掉函数
    void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t pCallback)
    {
        Debug.Log(string.Format("OnMicroTxnAuthorizationResponse: m_unAppID:{0}, m_ulOrderID:{1}, m_bAuthorized:{2}",
                            pCallback.m_unAppID,
                            pCallback.m_ulOrderID,
                            pCallback.m_bAuthorized));

        if (onSteamPayEvent != null)
            onSteamPayEvent(pCallback.m_unAppID, pCallback.m_ulOrderID, pCallback.m_bAuthorized);
    }

    /// <summary>
    /// Returns the language Steam reports for the current game.
    /// </summary>
    public string SteamGetCurrentGameLanguage()
    {
        return SteamApps.GetCurrentGameLanguage();
    }

    //得到Steam的标识
    public string SteamGetID()
    {
        return SteamUser.GetSteamID().ToString();
    }

    /// <summary>
    /// Registers the ticket callback before requesting the ticket so the response is not missed.
    /// The SteamID string is used as the identity, and the same value is stored later as "identity"
    /// for the php login.
    /// </summary>
    public void SteamSDKLogin()
    {
        Callback<GetTicketForWebApiResponse_t>.Create(OnGetTicketForWebApiResponse);
        SteamUser.GetAuthTicketForWebApi(SteamGetID());
    }

    //Steam回掉函数
    void OnGetTicketForWebApiResponse(GetTicketForWebApiResponse_t pCallback)
    {
        Debug.LogFormat("Steam GetTicketForWebApiResponse_t Result: {0}", pCallback.m_eResult.ToInt());
        if (pCallback.m_eResult.ToInt() == 1)
        {
            string ticket = BitConverter.ToString(pCallback.m_rgubTicket).Replace("-", "");
            GameSdkData.SetSteamGameInfo(new Dictionary<string, string>
                {
                    {"identity", GameSdkProxy.instance.SteamGetID()},
                    {"ticket", ticket}
                });

            GameLogin("SteamGame");
        }
        GameSdkProxy.instance.RegisterPayCallBack();
    }

    #endregion

    /// <summary>
    /// Splits on '&amp;' and then at the first '=', so a value may contain '='. For example,
    /// "a=1&amp;b=x=y&amp;&amp;c" gives a→"1" and b→"x=y", while the empty piece and "c" are
    /// skipped. Hashtable.Add throws on a repeated key, and a null parameter throws
    /// NullReferenceException.
    /// </summary>
    public static System.Collections.Hashtable ToHashTable(string parameter)
    {
        string[] keyValuePairs = parameter.Split('&');
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();

        for (int index = 0; index < keyValuePairs.Length; index++)
        {
            var keyValuePair = keyValuePairs[index];
            if (!string.IsNullOrEmpty(keyValuePair))
            {
                var pos = keyValuePair.IndexOf("=");
                if (pos != -1)
                {
                    string key = keyValuePair.Substring(0, pos);
                    string val = keyValuePair.Substring(pos + 1);

                    hashtable.Add(key, val);
                }
            }
        }
        return hashtable;
    }

    #region AndroidCallBack

    /// <summary>
    /// Only the exact string "true" counts as success and sets SDKInitOk to 1; any other message
    /// sets 0. InitBugly runs only when NewSDKVerify is true.
    /// </summary>
    void OnInitSdk(string message)
    {
        GameSdkData.SDKInitOk = (message == "true") ? 1 : 0;
        Debug.Log("Unity OnInitSdk: " + message + " " + GameSdkData.SDKInitOk + " " + XConfig.defaultConfig.isSDKPattern);
        if (XConfig.defaultConfig.NewSDKVerify == true)
        {
            PlugManager.Instance.InitBugly();
        }

        if (onInitSdkEvent != null){
            onInitSdkEvent.Invoke(message == "true");
        }
    }

    /// <summary>
    /// Parses resourceCode twice and only logs for codes 400003 and 100124; no retry is started
    /// here.
    /// </summary>
    void OnLoginFailure(string message)
    {
        string resouceCode = XConfig.defaultConfig.resourceCode;
        int MUMU_CODE = 400003;
        int DALAN_CODE = 100124;
        if (int.Parse(resouceCode) == MUMU_CODE || int.Parse(resouceCode) == DALAN_CODE)
        {
            Debug.Log("HuaWei OnLoginFailure -> ReqLogin");
        }
    }

    /// <summary>
    /// For RESOURCE_MUMU_CODE, a login callback that arrives while the flag is LoginLogoutFlag is
    /// treated as the end of a logout. The flag resets, onLogoutEvent or ReqLogin runs, and the
    /// message is not stored. Otherwise the flag becomes LoginSucceedFlag. The literal "failed"
    /// marks an SDK failure, and any other message starts the php login.
    /// </summary>
    void OnLogin(string message)
    {
        string resouceCode = XConfig.defaultConfig.resourceCode;
        if (int.Parse(resouceCode) == RESOURCE_MUMU_CODE)
        {
            if (ELoginSucceedFlag.LoginLogoutFlag == onLoginSucceedFlag)
            {
                onLoginSucceedFlag = ELoginSucceedFlag.LoginNormalFlag;
                if (onLogoutEvent != null)
                {
                    onLogoutEvent.Invoke(message);

                }
                else
                {
                    ReqLogin();
                }

                return;
            }
            else
            {
                onLoginSucceedFlag = ELoginSucceedFlag.LoginSucceedFlag;
            }

        }

        Debug.Log("OnLogin:" + message);
        GameSdkData.sdkLoginStr = message;
        // Stored even when the message is "failed", so the getters read whatever hashtableFromJson
        // returned for it.
        sdkLoginInfo = MiniJsonExtensions.hashtableFromJson(message);
        if (message != "failed")
        {
            if (onLoginFullEvent != null)
            {
                onLoginFullEvent.Invoke(true);
            }
            // StopAllCoroutines ends every coroutine on this component, including pending
            // NextTimeLogin retries and any CutImage still running, so only the new php login
            // chain continues.
            this.StopAllCoroutines();
            StartCoroutine(ReqPhpLogin(message));
        }
        else
        {
            // A failed SDK login re-requests login unless the resource code is DALAN or FEIQU,
            // and always when the Android login type is not in use.
            if ((int.Parse(resouceCode) != RESOURCE_DALAN_CODE && int.Parse(resouceCode) != RESOURCE_FEIQU_CODE)
                || !GameSdkData.IsAndoridLoginType())
            {
                ReqLogin();
            }
        }
    }

    /// <summary>
    /// For RESOURCE_MUMU_CODE, the flag becomes LoginLogoutFlag unless a login has succeeded or a
    /// switch is in progress, so the next OnLogin is redirected as described there. Without an
    /// onLogoutEvent handler, login is requested again at once.
    /// </summary>
    void OnLogout(string message)
    {
        string resouceCode = XConfig.defaultConfig.resourceCode;
        Debug.Log("OnLogout:" + message + " Resouce Code: " + resouceCode);

        if (int.Parse(resouceCode) == RESOURCE_MUMU_CODE)
        {
            if (onLoginSucceedFlag != ELoginSucceedFlag.LoginSucceedFlag && onLoginSucceedFlag !=
                    ELoginSucceedFlag.LoginSwitchFlag)
            {
                onLoginSucceedFlag = ELoginSucceedFlag.LoginLogoutFlag;
            }
        }


        if (onLogoutEvent != null)
        {
            onLogoutEvent.Invoke(message);
        }
        else
        {
            ReqLogin();
        }
    }

    /// <summary>
    /// Signals the start of login, cancels any running php login chain, and starts ReqPhpLogin with
    /// the game tag, which this method only logs.
    /// </summary>
    public void GameLogin(string game)
    {
        Debug.Log("GameLogin： " + game);
        if (onLoginFullEvent != null)
        {
            onLoginFullEvent.Invoke(true);
        }
        this.StopAllCoroutines();
        StartCoroutine(ReqPhpLogin(game));
    }


    /// <summary>
    /// First waits for the network behind a modal alert, polling once per frame. Then it fills the
    /// request: platform and phone_type always, plus the fields of the first matching platform
    /// state. The default branch reads sdkLoginInfo, where Hashtable's indexer gives null for
    /// absent keys.
    /// </summary>
    IEnumerator ReqPhpLogin(string msg)
    {
        if (XUtility.IsNetworkValid() == false)
        {
            DefaultAlertGUI.Open(CSharpLuaInterface.GetLanguage(11301), CSharpLuaInterface.GetLanguage(11302), "", "", DefaultAlertGUI.ButtonOpt.None);
            while (XUtility.IsNetworkValid() == false)
            {
                yield return 0;
            }
            DefaultAlertGUI.Close();
        }

        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        hashtable.Add("platform", GameSdkData.GetPlatform());
        hashtable.Add("phone_type", SystemInfo.deviceModel);

        if (GameSdkData.IsPfState(PfGameState.QQ))
        {
            hashtable.Add("openid", GameSdkData.GetQQGameValue("openid"));
            hashtable.Add("openkey", GameSdkData.GetQQGameValue("openkey"));
            hashtable.Add("pf", GameSdkData.GetQQGameValue("pf"));
        }
        else if (GameSdkData.IsPfState(PfGameState.CJ360))
        {
            hashtable.Add("channel", XConfig.defaultConfig.channelId);
            hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
            hashtable.Add("gkey", instance.GetCj360GameValue("gkey"));
            hashtable.Add("pkey", instance.GetCj360GameValue("pkey"));
            hashtable.Add("uid", instance.GetCj360GameValue("uid"));
            hashtable.Add("server_id", instance.GetCj360GameValue("skey"));
            hashtable.Add("sdk_platform", instance.GetCj360GameValue("platform"));
            hashtable.Add("is_adult", instance.GetCj360GameValue("is_adult"));
            hashtable.Add("time", instance.GetCj360GameValue("time"));
            hashtable.Add("client", instance.GetCj360GameValue("client"));
            hashtable.Add("expand", instance.GetCj360GameValue("expand"));
            hashtable.Add("sdk_sign", instance.GetCj360GameValue("sign"));
        }
        else if (GameSdkData.IsPfState(PfGameState.ACFlash))
        {
            hashtable.Add("channel", GameSdkData.GetAcFlashGameValue("channel"));
            hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
            hashtable.Add("device_id", GetDeviceId());
            hashtable.Add("ext_info", GameSdkData.GetAcFlashGameValue("ext_info"));
            hashtable.Add("uid", GameSdkData.GetAcFlashGameValue("uid"));
            hashtable.Add("auth_key", GameSdkData.GetAcFlashGameValue("auth_key"));
            hashtable.Add("server_id", GameSdkData.GetAcFlashGameValue("sid"));
            hashtable.Add("is_adult", GameSdkData.GetAcFlashGameValue("is_adult"));
            hashtable.Add("sdk_sign", GameSdkData.GetAcFlashGameValue("sdk_sign"));
        }
        else if (GameSdkData.IsPfState(PfGameState.Steam))
        {
            hashtable.Add("ticket", GameSdkData.GetSteamGameValue("ticket"));
            hashtable.Add("identity", GameSdkData.GetSteamGameValue("identity"));
            hashtable.Add("timestamp", UpdateUtility.GetTimeTicks());
            hashtable.Add("channel", XConfig.defaultConfig.channelId);
            hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
        }
        else if (GameSdkData.IsPfState(PfGameState.ACXunleiGame))
        {
            hashtable.Add("channel", XConfig.defaultConfig.channelId);
            hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
            hashtable.Add("device_id", GetDeviceId());
            hashtable.Add("ext_info", GameSdkData.GetACXunleiGameValue("ext"));
            hashtable.Add("uid", GameSdkData.GetACXunleiGameValue("userId"));
            hashtable.Add("auth_key", GameSdkData.GetACXunleiGameValue("authKey"));
            hashtable.Add("xlData", GameSdkData.GetACXunleiGameValue("xlData"));
        }
        else if (GameSdkData.IsPfState(PfGameState.ACPC))
        {
            hashtable.Add("channel", GameSdkData.GetACPCGameValue("channel"));
            hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
            hashtable.Add("device_id", GetDeviceId());
            hashtable.Add("ext_info", GameSdkData.GetACPCGameValue("ext_info"));
            hashtable.Add("uid", GameSdkData.GetACPCGameValue("uid"));
            hashtable.Add("auth_key", GameSdkData.GetACPCGameValue("auth_key"));
            hashtable.Add("server_id", GameSdkData.GetACPCGameValue("sid"));
            hashtable.Add("is_adult", GameSdkData.GetACPCGameValue("is_adult"));
            hashtable.Add("sdk_sign", GameSdkData.GetACPCGameValue("sdk_sign"));
        }
        else if (GameSdkData.IsPfState(PfGameState.ACYY) || GameSdkData.IsPfState(PfGameState.ACHuYa) || GameSdkData.IsPfState(PfGameState.ACLieBao))
        {
            hashtable.Add("channel", GameSdkData.GetACYYGameValue("channel"));
            hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
            hashtable.Add("device_id", GetDeviceId());
            hashtable.Add("server_id", GameSdkData.GetACYYGameValue("server"));
            if (GameSdkData.IsPfState(PfGameState.ACYY))
            {
                hashtable.Add("loginext", GameSdkData.GetACYYGameValue("loginext"));
            }
            else {
                string loginext = UnityWebRequest.UnEscapeURL(GameSdkData.GetACYYGameValue("loginext"));
                string extra = GameSdkData.GetACYYGameValue("extra");
                string newLoginext = loginext.Replace(extra, "");

                Debug.Log(String.Format("loginext: {0}", loginext));
                Debug.Log(String.Format("extra: {0}", extra));
                Debug.Log(String.Format("newLoginext: {0}", newLoginext));
                hashtable.Add("loginext", newLoginext);
            }
        }
        else if (GameSdkData.IsPfState(PfGameState.ACWebGL))
        {
            // Requires sdkLoginInfo to hold a nested Hashtable under "params"; each missing field
            // inside it is sent as an empty string.
            if (sdkLoginInfo.ContainsKey("params"))
            {
                Hashtable paramHashtable = sdkLoginInfo["params"] as Hashtable;
                string gkey = paramHashtable.ContainsKey("gkey") ? (string)paramHashtable["gkey"] : string.Empty;
                string uid = paramHashtable.ContainsKey("uid") ? (string)paramHashtable["uid"] : string.Empty;
                string server_id = paramHashtable.ContainsKey("server_id") ? (string)paramHashtable["server_id"] : string.Empty;
                string is_adult = paramHashtable.ContainsKey("is_adult") ? (string)paramHashtable["is_adult"] : string.Empty;
                string time = paramHashtable.ContainsKey("time") ? (string)paramHashtable["time"] : string.Empty;
                string client = paramHashtable.ContainsKey("client") ? (string)paramHashtable["client"] : string.Empty;
                string expand = paramHashtable.ContainsKey("expand") ? (string)paramHashtable["expand"] : string.Empty;
                string sdk_sign = paramHashtable.ContainsKey("sign") ? (string)paramHashtable["sign"] : string.Empty;

                hashtable.Add("channel", XConfig.defaultConfig.channelId);
                hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
                // authorize_code is the top-level "session_id" of sdkLoginInfo, not a field inside
                // "params".
                hashtable.Add("authorize_code", sdkLoginInfo["session_id"]); //二次验证特有参数
                hashtable.Add("gkey", gkey);
                hashtable.Add("uid", uid);
                hashtable.Add("server_id", server_id);
                hashtable.Add("is_adult", is_adult);
                hashtable.Add("time", time);
                hashtable.Add("client", client);
                hashtable.Add("expand", expand);
                hashtable.Add("sdk_sign", sdk_sign);
            }
            else
            {
                ACLoginFailed();
            }

        }
        else if (GameSdkData.IsPfState(PfGameState.ACIqiyiWebGl))
        {
            if (sdkLoginInfo.ContainsKey("params"))
            {
                Hashtable paramHashtable = sdkLoginInfo["params"] as Hashtable;
                string iqiyiID = paramHashtable.ContainsKey("user_id") ? (string)paramHashtable["user_id"] : string.Empty;
                string agent = paramHashtable.ContainsKey("agent") ? (string)paramHashtable["agent"] : string.Empty;
                string is_adult = paramHashtable.ContainsKey("is_adult") ? (string)paramHashtable["is_adult"] : string.Empty;
                string time = paramHashtable.ContainsKey("time") ? (string)paramHashtable["time"] : string.Empty;
                string server_id = paramHashtable.ContainsKey("server_id") ? (string)paramHashtable["server_id"] : string.Empty;
                string sdk_sign = paramHashtable.ContainsKey("sign") ? (string)paramHashtable["sign"] : string.Empty;
                string client = paramHashtable.ContainsKey("is_client") ? (string)paramHashtable["is_client"] : string.Empty;

                hashtable.Add("channel", XConfig.defaultConfig.channelId);
                hashtable.Add("xx_game_id", XConfig.defaultConfig.xxgameId);
                hashtable.Add("uid", iqiyiID);
                hashtable.Add("agent", agent);
                hashtable.Add("is_adult", is_adult);
                hashtable.Add("time", time);
                hashtable.Add("server_id", server_id);
                hashtable.Add("client", client);
                hashtable.Add("sdk_sign", sdk_sign);
            }
            else
            {
                ACLoginFailed();
            }
        }
        else
        {
            hashtable.Add("ext_info", sdkLoginInfo["ext_info"]);
            hashtable.Add("channel", sdkLoginInfo["channel"]);
            hashtable.Add("xx_game_id", sdkLoginInfo["xx_game_id"]);
            hashtable.Add("user_id", sdkLoginInfo["user_id"]);
            hashtable.Add("device_id", GetDeviceId());
            hashtable.Add("authorize_code", sdkLoginInfo["authorize_code"]);
        }

        SendPhpLogin(hashtable);
    }
    /// <summary>
    /// Sends the table through WebSCRequest.NGet with a timeout argument of 8000. A reply counts as
    /// success only when its code is 1000, and a reply without "code" is read as 0 and takes the
    /// failure path. After any reply, success or failure, onLoginFullEvent(false) fires. A
    /// transport error schedules NextTimeLogin with the same hashtable, so its retry counter
    /// carries over.
    /// </summary>
    public void SendPhpLogin(System.Collections.Hashtable hashtable)
    {
        bool bSecure = false;
        Debug.Log("请求Php登录！！！！" + XConfig.defaultConfig.channelName);
        WebSCRequest.NGet(hashtable, "login", GameSdkData.GetLoginApi(),
            (string msg) =>
            {
                Debug.Log("Php请求登录响应： " + msg);
                Hashtable result = MiniJsonExtensions.hashtableFromJson(msg);
                int retCode = result.Contains("code") ? System.Convert.ToInt32(result["code"]) : 0;
                if (retCode == 1000)
                {
                    Debug.Log("req php login success!");
                    phpLoginInfo = result["data"] as System.Collections.Hashtable;
                    GameSdkData.phpLoginStr = msg;
                    Debug.Log("user_id: " + phpLoginInfo["user_id"]);

                    if (onLoginEvent != null)
                    {
                        var uid = phpLoginInfo["user_id"].ToString();
                        // sdkLoginInfo may be null for platforms that reach GameLogin without an
                        // OnLogin call, in which case the token is "".
                        object authorize_code = sdkLoginInfo != null ? sdkLoginInfo["authorize_code"] : null;
                        var token = authorize_code != null ? authorize_code.ToString() : string.Empty;
                        Debug.Log("call lua login " + uid);
                        onLoginEvent(uid, token);
                    }

                    PhpLoginSuccess(phpLoginInfo);
                }
                else
                {
                    Debug.Log("登录请求PHP返回: 结果失败！" + retCode);
                    // Only the CJ360 state shows the quit dialog on a failed reply; other states
                    // just log.
                    if (GameSdkData.IsPfState(PfGameState.CJ360))
                    {
                        DefaultAlertGUI.Open(CSharpLuaInterface.GetLanguage(11301), "二验失败，即将退出游戏！", "退出游戏", "", DefaultAlertGUI.ButtonOpt.Sure).onClick += (int btnResult) =>
                        {
                            Application.Quit();
                        };

                    }
                }

                if (onLoginFullEvent != null)
                {
                    onLoginFullEvent.Invoke(false);
                }
            },
            (WebSCRequest.ErrorType etype, UnityWebRequest uwr) =>
            {
                Debug.LogError("登录请求PHP失败！,1秒后重试   " + uwr.error);
                StartCoroutine(NextTimeLogin(hashtable));
            },
            8000,
            bSecure
            );

    }

    /// <summary>
    /// Uses 'as string', so any field that is not a string, such as a numeric user_id, becomes null
    /// instead of throwing. For channel "73" the ext_info access_token and unique_id replace the
    /// top-level token and user name.
    /// </summary>
    void PhpLoginSuccess(System.Collections.Hashtable phpLoginInfo)
    {
        string access_token = phpLoginInfo["access_token"] as string;
        string uid = phpLoginInfo["user_id"] as string;
        string userName = phpLoginInfo["user_name"] as string;

        System.Collections.Hashtable extInfoHashtable = phpLoginInfo["ext_info"] as System.Collections.Hashtable;
        string extra_access_token = string.Empty;
        string extra_unique_id = string.Empty;
        if (extInfoHashtable != null)
        {
            extra_access_token = extInfoHashtable["access_token"] as string;
            extra_unique_id = extInfoHashtable["unique_id"] as string;
        }

        string channelId = GetChannelID();

        Debug.Log("InitUserInfo    uid: " + uid + "userName: " + userName);
        Debug.Log("ext_info    ext_uniqueId: " + extra_unique_id + "channelId: " + channelId);


        string sendName = userName;
        if (channelId != null && channelId == "73")
        {
            access_token = extra_access_token;
            sendName = extra_unique_id;
        }

        InitUserInfo(access_token, uid, sendName);
    }

    /// <summary>
    /// The counter is kept under "reconnect" in the same hashtable sent to SendPhpLogin. The first
    /// error sets it to 1 and resends, and so on, until the fourth error makes it 4, which is above
    /// 3. That ends the retries after four requests in total and fires onLoginFullEvent(false).
    /// </summary>
    IEnumerator NextTimeLogin(System.Collections.Hashtable hashtable)
    {
        yield return new WaitForSeconds(1.0f);

        if (XUtility.IsNetworkValid() == false)
        {
            DefaultAlertGUI.Open(CSharpLuaInterface.GetLanguage(11301), CSharpLuaInterface.GetLanguage(11302), "", "", DefaultAlertGUI.ButtonOpt.None);
            while (XUtility.IsNetworkValid() == false)
            {
                yield return 0;
            }
            DefaultAlertGUI.Close();
        }

        int re_connect = hashtable.ContainsKey("reconnect") == true ? (int)hashtable["reconnect"] : 0;
        hashtable["reconnect"] = re_connect += 1;

        if (re_connect > 3)
        {
            if (onLoginFullEvent != null)
            {
                onLoginFullEvent.Invoke(false);
            }
        }
        else
        {
            SendPhpLogin(hashtable);
        }
    }

    /// <summary>
    /// Polls once per frame until the request reports an error, finishes, or 2 seconds of Time.time
    /// pass. Time.time is scaled, so a timeScale of 0 stops the timeout from advancing. On error or
    /// timeout the local address from SdkPhpUtil.GetAddressIP is used instead, and both sources go
    /// through PickIPAddress.
    /// </summary>
    IEnumerator GetNetworkIp()
    {
        UnityWebRequest wip = UnityWebRequest.Get("m.icanhazip.com");
        float wathTime = Time.time;
        string error = string.Empty;
        while (true)
        {
            if (string.IsNullOrEmpty(wip.error) == false)
            {
                error = wip.error;
                Debug.Log("wifi ip 获取错误" + wip.error);
                break;
            }
            else if ((Time.time - wathTime) > 2)
            {
                error = "get time out!";
                break;
            }

            if (wip.isDone)
                break;

            yield return new WaitForEndOfFrame();
        }

        if (string.IsNullOrEmpty(error) == false)
        {
            webIp = SdkPhpUtil.GetAddressIP();
        }
        else
        {
            webIp = wip.downloadHandler.text;
        }

        webIp = SdkPhpUtil.PickIPAddress(webIp);
    }

    /// <summary>
    /// Forwards the raw purchase message to onBuyEvent; with no handler the message is only logged.
    /// </summary>
    void OnBuy(string message)
    {
        Debug.Log("OnBuy:" + message);
        if (onBuyEvent != null)
        {
            onBuyEvent.Invoke(message);
        }
    }

    void OnPlayerInfo(string message)
    {
        Debug.Log("OnPlayerInfo:" + message);
        if (onPlayerInfoEvent != null)
        {
            onPlayerInfoEvent.Invoke(message);
        }
    }

    /// <summary>
    /// Only logs the message; no callback is invoked.
    /// </summary>
    void OnPhotographyCache(string message)
    {
        Debug.Log("OnPlayerInfo:" + message);
    }

    void OnScreenAdaptation(string message)
    {
        Debug.Log("OnScreenAdaptation:" + message);
        if (onAdapterEvent != null)
        {
            onAdapterEvent.Invoke(message);
        }
    }

    //接收拍照后的角色照片
    void OnTakePhotosMessage(string imgPath)
    {
        Debug.Log("OnTakePhotosMessage :" + imgPath);
        if (onOpenTakePhotos != null)
        {
            onOpenTakePhotos.Invoke(imgPath);
        }
    }
    //设备信息返回
    void OnSDKInfoMessage(string message)
    {
        Debug.Log("OnSDKInfoMessage :" + message);
        GameSdkData.sdkDeviceStr = message;
        sdkDeviceInfo = MiniJsonExtensions.hashtableFromJson(message);
        if (message != "failed")
        {
            if (onGetSDKInfoEvent != null)
            {
                onGetSDKInfoEvent.Invoke(message);
            }           
        }
        else
        {
            if (onFailureSDKInfoEvent != null)
            {
                onFailureSDKInfoEvent.Invoke(message);
            }
        }

    }

    #endregion

    /// <summary>
    /// Clears the static sdkLoginInfo and every callback so that handlers from destroyed owners are
    /// not kept. m_instance is left as it is, and the instance getter still rebuilds it because a
    /// destroyed object compares equal to null.
    /// </summary>
    private void OnDestroy()
    {
        sdkLoginInfo = null;

        onInitSdkEvent = null;
        onLoginEvent = null;
        onLogoutEvent = null;
        onBuyEvent = null;
        onPlayerInfoEvent = null;
        onLoginFullEvent = null;
        onCaptureEvent = null;
        onAdapterEvent = null;
        onOpenTakePhotos = null;
        onGetSDKInfoEvent = null;
        onFailureSDKInfoEvent = null;
        onAppEixtEvent = null;
    }
}
