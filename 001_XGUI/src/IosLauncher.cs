/*
 * Instantiates the iOSLauncher prefab as a view, then asks the server's client/get_version call
 * for version data before entering the game. Entering the game means either loading the mini-game
 * scene or adding Launcher. The request waits for a network connection and retries one second
 * after each failure. From the sixth failure on, it waits for the user to confirm an alert before
 * retrying. m_previewMini with a scene name skips the request and loads that scene at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Collections.Generic;
using SelneRo;

public class IosLauncher : MonoBehaviour
{
    public bool m_previewMini = false;
    public string m_minigameScene = "Main";
    private string m_ViewPath = "iOSLauncher";
    private GameObject m_ViewGameObject;
    // Use this for initialization
    void Start()
    {
        GameObject prefab = (GameObject)Resources.Load(m_ViewPath);
        m_ViewGameObject = GameObject.Instantiate(prefab, this.transform) as GameObject;

        XConfig.ReadConfigAtFile();
        if (m_previewMini && !string.IsNullOrEmpty(m_minigameScene))
        {
            SceneManager.LoadScene(m_minigameScene);
        }
        else
        {
            GetUrlByPHP();
        }
    }

    void GetUrlByPHP()
    {
        StartCoroutine(DoGetPHP());
    }
    /// <summary>
    /// Counts failures for this component's whole lifetime and is never reset, so once past 5 every
    /// further failure shows the alert.
    /// </summary>
    int getReaptNum = 0;
    //php取数据；
    System.Collections.IEnumerator DoGetPHP()
    {
        if (!XUtility.IsNetworkValid())
        {
            DefaultAlertGUI.Open(CSharpLuaInterface.GetLanguage(11301), CSharpLuaInterface.GetLanguage(11302), "", "", DefaultAlertGUI.ButtonOpt.None);
            // Polls once per frame while the alert stays open, so nothing is sent until the
            // network is back.
            while (!XUtility.IsNetworkValid())
            {
                yield return 0;
            }
            DefaultAlertGUI.Close();
        }
        #region 添加SDK参数
        Hashtable ht = new Hashtable();
        ht.Add("app_ver", Application.version);
        ht.Add("code_ver", XConfig.defaultConfig.codeVer);
        ht.Add("img_sub", "1");      //当前使用的图标名称版式 1是原来 2是版号释放画面图片
        // Platform code sent to the server: 1 for iOS, 2 for Android and 3 for anything else.
        string os_code = "3";
        if (Application.platform == RuntimePlatform.Android)
        {
            os_code = "2";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            os_code = "1";
        }
       
        ht.Add("os_code", os_code);
        string channel_id = XConfig.defaultConfig.resourceCode;
        ht.Add("channel_id", channel_id);
        #endregion

        WebSCRequest.NGet(ht, "client", "get_version", msg =>
        {
            Debug.Log("php返回  get_version " + msg);
            Hashtable data = MiniJsonExtensions.hashtableFromJson(msg);
            int status = 0;
            // A reply without "code" leaves status at 0 and counts as a failure. Only code 1000
            // stores the raw reply and its "data" table.
            if (data.Contains("code"))
            {
                status = System.Convert.ToInt32(data["code"]);
            }
            if (status == 1000)
            {
                GameSdkData.versionStr = msg;
                GameSdkData.SetVersionData(data["data"] as Hashtable);
                EnterGame();
            }
            else
            {
                XLogger.INFO("PHP get_version 失败 code " + status + "立即重试!");
                this.GetPHPFaild();
            }
        }
        , (etype, uwr) =>
        {
            XLogger.INFO("PHP get_version 连接失败立即重试! " + uwr.error);
            this.GetPHPFaild();
        }
        , 3000, false);
    }

    void GetPHPFaild()
    {
        getReaptNum++;
        if (getReaptNum > 5)
        {
            StartCoroutine(ShowAlert());
        }
        else
        {
            StartCoroutine(NextFrameCall());
        }
    }
    IEnumerator NextFrameCall()
    {
        yield return new WaitForSeconds(1);
        GetUrlByPHP();
    }

    IEnumerator ShowAlert()
    {
        DefaultAlertGUI alert = DefaultAlertGUI.Open(CSharpLuaInterface.GetLanguage(11301), CSharpLuaInterface.GetLanguage(11307), CSharpLuaInterface.GetLanguage(11305), "", DefaultAlertGUI.ButtonOpt.Sure);
        yield return alert.Wait();
        GetUrlByPHP();
    }

    //最后进入游戏；
    void EnterGame()
    {
        Clear();
        // When GameSdkData reports verify mode, the mini-game scene is loaded instead of Launcher.
        // In that mode an empty scene name does neither.
        if (GameSdkData.IsIosVerify())
        {
            if (!string.IsNullOrEmpty(m_minigameScene))
            {
                SceneManager.LoadScene(m_minigameScene);
            }
        }
        else
        {
            this.gameObject.AddComponent<Launcher>();
        }
        // Destroy(this) removes only this component, so a Launcher added above on the same
        // GameObject stays.
        Destroy(this);
    }

    void Clear()
    {
        Destroy(m_ViewGameObject);
    }

}
