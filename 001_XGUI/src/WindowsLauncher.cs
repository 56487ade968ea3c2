/*
 * Shows a startup window where the user picks which remote asset-bundle folder to run, then hands
 * over to Launcher. Start parses command-line flags and loads config. It then either skips
 * straight to EnterGame2, or builds the view from a Resources prefab, derives the project and root
 * URLs from AssetDefine.RemoteDownloadUrl and starts RefreshSrvList. That coroutine fills
 * m_VersionsList from an HTML directory listing or, failing that, from a JSON file-list API, and
 * RefreshDropdown shows the list and restores the last choice from PlayerPrefs. The buttons call
 * EnterGame, which rewrites the download URLs for the chosen folder, destroys the view and
 * replaces this component with Launcher.
 */
using AssetManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Video;
using SelneRo;

public class WindowsLauncher : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which EnterGame stores the chosen folder name and RefreshDropdown
    /// reads it back.
    /// </summary>
    const string CACHE_KEY = "last_selected_data";

    private string m_ViewPath = "WindowsLauncher";
    private GameObject m_ViewGameObject = null;
    private VideoPlayer m_VideoPlayer = null;
    private string m_rootUrl = null;
    /// <summary>
    /// Folder two levels above RemoteDownloadUrl, lowercased; its listing holds the selectable
    /// folders, and EnterGame builds the final download URL under it.
    /// </summary>
    private string m_Projecturl = null;
    private UnityEngine.UI.Text m_TipText;
    private UnityEngine.UI.Dropdown m_Dropdown;
    private UnityEngine.UI.Button m_EnterBtn;
    
    private List<string> m_VersionsList = null;
    /// <summary>
    /// Name picked in the dropdown; EnterGame ignores a click while it is null or empty, e.g. when
    /// no folders were found.
    /// </summary>
    private string m_CurSelectedVer = null;

    //启动命令参数
    private Dictionary<string, string> m_CommandArgs;

    /// <summary>
    /// Pairs each -flag with the next non-flag argument. Keys keep their dash, a flag with no value
    /// is not stored, and a repeated flag or a second value overwrites the earlier one. Example:
    /// [game.exe, -mode, fast, -x] gives {-mode: fast}; game.exe is dropped because no flag
    /// precedes it.
    /// </summary>
    static Dictionary<string, string> GetInputCommand(string[] args)
    {
        Dictionary<string, string> cmdArgs = new Dictionary<string, string>();

        string tKey = string.Empty;
        foreach (var arg in args)
        {
            //-flagName
            if (arg.StartsWith("-"))
            {
                tKey = arg.Trim();
            }
            else
            {
                if (!string.IsNullOrEmpty(arg) && !string.IsNullOrEmpty(tKey))
                {
                    cmdArgs[tKey] = arg.Trim();
                }
            }
        }
        return cmdArgs;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_CommandArgs = GetInputCommand(Environment.GetCommandLineArgs());
        foreach (var item in m_CommandArgs)
        {
            Debug.LogFormat("{0}:{1}", item.Key, item.Value);
        }

        Debug.developerConsoleVisible = false;

        XConfig.ReadConfigAtFile();

        // With noPcStrup set, no window is built and the game starts on the first configured test
        // URL.
        if (XConfig.defaultConfig.noPcStrup)
        {
            EnterGame2(false);
            return;
        }

        GameObject viewPrefab = Resources.Load<GameObject>(m_ViewPath);
        m_ViewGameObject = Instantiate(viewPrefab, this.transform);
        m_VideoPlayer = m_ViewGameObject.transform.Find("Video Player").GetComponent<UnityEngine.Video.VideoPlayer>();
        m_TipText = m_ViewGameObject.transform.Find("Canvas/Text").GetComponent<UnityEngine.UI.Text>();
        m_Dropdown = m_ViewGameObject.transform.Find("Canvas/Dropdown").GetComponent<UnityEngine.UI.Dropdown>();
        m_Dropdown.ClearOptions();
        m_Dropdown.onValueChanged.AddListener(OnSelectChange);
        m_EnterBtn = m_ViewGameObject.transform.Find("Canvas/Dropdown/Button").GetComponent<UnityEngine.UI.Button>();
        m_EnterBtn.onClick.AddListener(() =>
        {
            EnterGame(m_CurSelectedVer);
        });
        m_ViewGameObject.transform.Find("Canvas/Dropdown/Button_editor").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            EnterGame(m_CurSelectedVer, true);
        });

        var remoteUrl = AssetManagement.AssetDefine.RemoteDownloadUrl;
        var tempPath = remoteUrl.ToLower().Replace("android", "").Replace("http://", "file://");
        m_Projecturl = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(tempPath)).Replace("\\", "/").Replace("file:/", "http://");
        m_rootUrl = remoteUrl.Substring(0, remoteUrl.Replace("http://", "").IndexOf("/") + 7);
        var videoUrl = System.IO.Path.Combine(m_rootUrl, "welcome.mp4");
        m_VideoPlayer.url = videoUrl;
        // The tip text is cleared once the video is ready to play.
        m_VideoPlayer.prepareCompleted += (UnityEngine.Video.VideoPlayer source) =>
        {
            ShowTipText("");
        };
        StartCoroutine(RefreshSrvList());
    }

    void ShowTipText(string cotnent)
    {
        m_TipText.text = cotnent;
    }

    /// <summary>
    /// Rebuilds m_VersionsList and then the dropdown. It first scans the project folder's HTML
    /// listing, and only if that yields nothing does it ask the server's file-list API under /tg2.
    /// A failed listing shows the error text, and a failed API call returns without touching the
    /// dropdown.
    /// </summary>
    IEnumerator RefreshSrvList()
    {
        if (m_VersionsList == null)
        {
            m_VersionsList = new List<string>();
        }
        else
        {
            m_VersionsList.Clear();
        }
        var www = new WWW(m_Projecturl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            ShowTipText(www.error);
            yield break;
        }
        // Takes every href value; e.g. <a href="assetbundles_3/"> yields assetbundles_3/, which
        // passes the filter below and is stored as assetbundles_3.
        MatchCollection matches = new Regex("(?<=href=\").*?(?=\")").Matches(www.text);
        foreach (Match match in matches)
        {
            if (match.Value.EndsWith("/") && match.Value.StartsWith("assetbundles_"))
            {
                m_VersionsList.Add(match.Value.Replace("/",""));
            }
        }

        if(m_VersionsList.Count <= 0)
        {
            //一层资源链接
            var path = XWebUtility.EscapeURL("/tg2");
            var url = string.Format("{0}/~/api/get_file_list?uri={1}", m_rootUrl, path);
            var uwr = UnityEngine.Networking.UnityWebRequest.Get(url);
            var async = uwr.SendWebRequest();
            while (!async.isDone)
            {
                yield return 0;
            }
            if (!string.IsNullOrEmpty(uwr.error) || uwr.isHttpError || uwr.isNetworkError)
            {
                yield break;
            }
            // Expects a JSON object whose list array holds objects carrying the name in field n;
            // entries without n are skipped.
            Hashtable data = SelneRo.MiniJsonExtensions.hashtableFromJson(uwr.downloadHandler.text);
            if (data.ContainsKey("list") == true)
            {
                var items = data["list"] as ArrayList;
                for (int i = 0; i < items.Count; i++)
                {
                    var nt = items[i] as Hashtable;
                    if (nt.ContainsKey("n") == true)
                    {
                        var name = (string)nt["n"];
                        m_VersionsList.Add(name.Replace("/", ""));
                    }
                }
            }
        }

        RefreshDropdown();
    }

    /// <summary>
    /// Shows the list, selects the first entry, then prefers the cached name if it is still listed.
    /// Setting m_Dropdown.value fires onValueChanged, which updates m_CurSelectedVer. Index 0 is
    /// set by a direct call because the value is already 0, so no event would fire.
    /// </summary>
    void RefreshDropdown()
    {
        m_Dropdown.ClearOptions();
        m_Dropdown.AddOptions(m_VersionsList);
        if (m_VersionsList.Count > 0)
        {
            OnSelectChange(0);
        }
        string verName = PlayerPrefs.GetString(CACHE_KEY, "");
        if (!string.IsNullOrEmpty(verName))
        {
            var cacheIdx = m_VersionsList.IndexOf(verName);
            if(cacheIdx == 0)
            {
                OnSelectChange(0);
            }
            else if (cacheIdx != -1)
            {
                m_Dropdown.value = cacheIdx;
            }
        }
    }

    private void OnSelectChange(int idx)
    {
        m_CurSelectedVer = m_VersionsList[idx];
    }

    /// <summary>
    /// Drops the view references and destroys the instantiated view; both EnterGame methods call it
    /// before handing over to Launcher.
    /// </summary>
    void Clear()
    {
        m_VideoPlayer = null;
        m_TipText = null;
        m_Dropdown = null;
        m_EnterBtn = null;
        if (m_VersionsList != null)
        {
            m_VersionsList.Clear();
        }
        GameObject.Destroy(m_ViewGameObject);
    }

    /// <summary>
    /// Saves the choice for the next start and points every test URL and RemoteDownloadUrl at
    /// project/folder/platform path/, e.g. .../proj/assetbundles_3/ followed by
    /// AssetDefine.RuntimePlatformPath. Launcher is added before this component is destroyed, and
    /// Unity destroys it at the end of the frame, so the title call still runs.
    /// </summary>
    private void EnterGame(string verName, bool isEditor = false)
    {
        if (string.IsNullOrEmpty(verName))
        {
            return;
        }

        XConfig.defaultConfig.isEditorModel = isEditor;
        Clear();
        PlayerPrefs.SetString(CACHE_KEY, verName);
        var downloadUrl = string.Format("{0}/{1}/" + AssetDefine.RuntimePlatformPath + "/", m_Projecturl, verName);
        for (int i = 0; i < XConfig.defaultConfig.testDownloadUrls.Length; i++)
        {
            XConfig.defaultConfig.testDownloadUrls[i] = downloadUrl;
        }
        AssetDefine.RemoteDownloadUrl = downloadUrl;
        gameObject.AddComponent<Launcher>();
        GameObject.Destroy(this);

        WindowsAPI.SetWindowTextUnity(verName);
    }
    private void EnterGame2(bool isEditor = false)
    {
        XConfig.defaultConfig.isEditorModel = isEditor;
        Clear();
        // Requires at least one entry in testDownloadUrls; the first entry is copied into every
        // slot and becomes RemoteDownloadUrl.
        var downloadUrl = XConfig.defaultConfig.testDownloadUrls[0];
        for (int i = 0; i < XConfig.defaultConfig.testDownloadUrls.Length; i++)
        {
            XConfig.defaultConfig.testDownloadUrls[i] = downloadUrl;
        }
        AssetDefine.RemoteDownloadUrl = downloadUrl;
        gameObject.AddComponent<Launcher>();
        GameObject.Destroy(this);

        WindowsAPI.SetWindowTextUnity(Application.productName);
    }
}
