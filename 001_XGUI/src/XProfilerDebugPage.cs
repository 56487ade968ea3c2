/*
 * Drives a debug page of buttons. Start looks up child controls by path, restores the saved inject
 * address from PlayerPrefs and binds the handlers, then InitResolution wires the resolution
 * controls. The handlers start or save a Lua profiler in the shared Lua environment, download and
 * run a Lua script from a typed host, dump asset cache data to a timestamped file, spawn a runtime
 * hierarchy and open other profiler views. The resolution controls share m_Res_CurResolution and
 * all end in UpdateResolutionText, which applies the size to the screen.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using XLua;

public class XProfilerDebugPage : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which OnClickInjectBtn stores the last non-empty address, so Start can
    /// refill the field.
    /// </summary>
    private const string InjectCacheKey = "XProfilerDebugPage.INjectCacheKey";

    private Button m_InjectBtn;
    private InputField m_InjectText;
    private Button m_ProfilerBtn;
    private Text m_ProfilerBtnText;
    /// <summary>
    /// Tracks which Lua profiler call the next click makes; it flips only while a Lua environment
    /// exists.
    /// </summary>
    private bool m_IsStartProfiler;
    private Button m_AssetCacheBtn;
    private Button m_Res_AddButton;
    private XProfilerLongClick m_Res_AddXProfilerLongClick;
    private Button m_Res_SubButton;
    private XProfilerLongClick m_Res_SubXProfilerLongClick;
    private Text m_Res_SrcText;
    private InputField m_Res_InputField;
    /// <summary>
    /// Working resolution: only x is edited directly, and y is recomputed from it by
    /// UpdateResolutionText.
    /// </summary>
    private Vector2 m_Res_CurResolution;
    private Button m_HierarchyButton;

    private void Start()
    {
        m_InjectBtn = transform.Find("InjectBtn").GetComponent<Button>();
        m_InjectText = transform.Find("InjectBtn/InputField").GetComponent<InputField>();
        var injectCache = PlayerPrefs.GetString(InjectCacheKey, "");
        if (!string.IsNullOrEmpty(injectCache))
        {
            m_InjectText.text = injectCache;
        }

        m_ProfilerBtn = transform.Find("SProfiler").GetComponent<Button>();
        m_ProfilerBtnText = transform.Find("SProfiler/Text").GetComponent<Text>();
        m_AssetCacheBtn = transform.Find("AssetProfiler").GetComponent<Button>();
        m_HierarchyButton = transform.Find("Hierarchy").GetComponent<Button>();

        m_InjectBtn.onClick.AddListener(OnClickInjectBtn);
        m_ProfilerBtn.onClick.AddListener(OnClickProfilerBtn);
        m_AssetCacheBtn.onClick.AddListener(OnClickAssetCache);
        m_HierarchyButton.onClick.AddListener(OnHierarchy);

        // These three buttons are optional: the Find check leaves them unbound when the child is
        // absent. The buttons above are not checked, so their GetComponent calls assume the
        // children exist.
        var luaDebugBtn = transform.Find("LuaDebugBtn") ? transform.Find("LuaDebugBtn").GetComponent<Button>() : null;
        if(luaDebugBtn)
            luaDebugBtn.onClick.AddListener(OnLuaDebugClick);

        var timerBtn = transform.Find("TimerProfiler") ? transform.Find("TimerProfiler").GetComponent<Button>() : null;
        if(timerBtn)
            timerBtn.onClick.AddListener(OnTimerProfilerClick);

        var eventBtn = transform.Find("EventProfiler") ? transform.Find("EventProfiler").GetComponent<Button>() : null;
        if(eventBtn)
            eventBtn.onClick.AddListener(OnEventProfilerClick);

        InitResolution();
    }

    private void OnClickAssetCache()
    {
        string dir = Path.Combine(Application.persistentDataPath, "AssetCacheProfiler");
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        // Fourteen-digit year-to-second stamp, so each dump gets its own file name unless two
        // dumps land in the same second.
        string fileName = string.Format("{0:yyyyMMddHHmmss}", System.DateTime.Now);
        var path = Path.Combine(dir, string.Format("{0}.assetcache", fileName));
        UnityEngine.Debug.LogFormat("sava path: {0}", path);
        AssetProfilerDetail.Serialize(path);
    }

    private void OnClickProfilerBtn()
    {
        if (LuaEnvironment.Instance.LuaEnv == null)
        {
            return;
        }
        // The first click starts profiling and relabels the button StopSave; the next click runs
        // profiler.save and restores the LuaProfiler label.
        m_IsStartProfiler = !m_IsStartProfiler;
        var text = m_IsStartProfiler ? "StopSave" : "LuaProfiler";
        m_ProfilerBtnText.text = text;
        if (m_IsStartProfiler)
        {
            LuaEnvironment.Instance.LuaEnv.DoString(@"local profiler = require('perf.profiler') profiler.start()");
        }
        else
        {
            LuaEnvironment.Instance.LuaEnv.DoString(@"local profiler = require('perf.profiler') profiler.save()");
        }
    }

    private void OnClickInjectBtn()
    {
        var url = m_InjectText.text;
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        PlayerPrefs.SetString(InjectCacheKey, url);
        // The field holds only the host part of the address. The current millisecond goes into the
        // t query value so repeated requests differ.
        url = string.Format("http://{0}/res/Inject/LuaMain.lua?t={1}", url, System.DateTime.Now.Millisecond);
        StartCoroutine(InjectCo(url));
    }

    private IEnumerator InjectCo(string url)
    {
        // The using block disposes the request after the script runs or after the coroutine exits
        // early.
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();
            // Transport and HTTP errors are logged and stop here; a missing Lua environment or an
            // empty body stops silently.
            if (!string.IsNullOrEmpty(uwr.error) ||
                uwr.isHttpError || uwr.isNetworkError)
            {
                XLogger.ERROR(uwr.error);
                yield break;
            }
            if (LuaEnvironment.Instance.LuaEnv == null ||
                string.IsNullOrEmpty(uwr.downloadHandler.text))
            {
                yield break;
            }

            var luaContent = uwr.downloadHandler.text;
            // Runs the downloaded text as a chunk named Inject in the shared Lua environment.
            LuaEnvironment.Instance.LuaEnv.DoString(luaContent, "Inject");
        }

    }

    private void InitResolution()
    {
        m_Res_CurResolution = XProfiler.resolution;
        m_Res_AddButton = transform.Find("Resolution/AddButton").GetComponent<Button>();
        m_Res_AddXProfilerLongClick = transform.Find("Resolution/AddButton").GetComponent<XProfilerLongClick>();
        m_Res_SubButton = transform.Find("Resolution/AddButton_2").GetComponent<Button>();
        m_Res_SubXProfilerLongClick = transform.Find("Resolution/AddButton_2").GetComponent<XProfilerLongClick>();
        m_Res_SrcText = transform.Find("Resolution/Text").GetComponent<Text>();
        m_Res_InputField = transform.Find("Resolution/InputField").GetComponent<InputField>();
        m_Res_SrcText.text = string.Format("{0} x {1}", XProfiler.resolution.x, XProfiler.resolution.y);
        // Empty input falls back to the current width; text that does not parse as an integer is
        // ignored.
        m_Res_InputField.onEndEdit.AddListener((value) =>
        {
            value = string.IsNullOrEmpty(value) ? m_Res_CurResolution.x.ToString() : value;
            int width;
            if (int.TryParse(value, out width))
            {
                m_Res_CurResolution.x = width;
                UpdateResolutionText();
            }
        });
        m_Res_AddButton.onClick.AddListener(() =>
        {
            m_Res_CurResolution.x++;
            UpdateResolutionText();
        });
        // Called repeatedly while the button is held. More than 3 seconds after the passed time,
        // the width steps by 10 per call; before that it steps by 1.
        m_Res_AddXProfilerLongClick.onLongFrameTrigger = (time) =>
        {
            m_Res_CurResolution.x = (Time.time - time) > 3 ? m_Res_CurResolution.x + 10 : m_Res_CurResolution.x + 1;
            UpdateResolutionText();
        };
        
        m_Res_SubButton.onClick.AddListener(() =>
        {
            m_Res_CurResolution.x--;
            UpdateResolutionText();
        });
        m_Res_SubXProfilerLongClick.onLongFrameTrigger = (time) =>
        {
            m_Res_CurResolution.x = (Time.time - time) > 3 ? m_Res_CurResolution.x - 10 : m_Res_CurResolution.x - 1;
            UpdateResolutionText();
        };
        UpdateResolutionText();

    }

    private void UpdateResolutionText()
    {
        // Height keeps the base aspect ratio: with a base of 1920x1080 and a width of 960, p is
        // 0.5 and y becomes 540. The size is then shown in the field and applied, fullscreen only
        // on mobile platforms.
        float p = m_Res_CurResolution.x / XProfiler.resolution.x;
        m_Res_CurResolution.y = (int)(XProfiler.resolution.y * p);
        m_Res_InputField.text = string.Format("{0} x {1}", m_Res_CurResolution.x, m_Res_CurResolution.y);
        Screen.SetResolution((int)m_Res_CurResolution.x, (int)m_Res_CurResolution.y, Application.isMobilePlatform);
    }

    private void OnHierarchy()
    {
        // Each click loads and spawns another copy of the prefab, kept alive across scene loads.
        DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>("RuntimeHierarchyRoot")));
    }

    private void OnLuaDebugClick()
    {
        var url = transform.Find("LuaDebugBtn/InputField").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(url)) return;
        // Passes the typed address to the global Lua function g_start_assertions.
        if(LuaEnvironment.Instance)
            LuaEnvironment.Instance.LuaEnv.Global.GetInPath<LuaFunction>("g_start_assertions").Call(url);
    }

    private void OnTimerProfilerClick()
    {
        // Hands the view name to XProfilerModuleAllView.OpenCloseView.
        XProfilerModuleAllView.OpenCloseView("XeditorTimerProfilerView");
    }

    private void OnEventProfilerClick()
    {
        XProfilerModuleAllView.OpenCloseView("XeditorEventProfilerView");
    }
}
