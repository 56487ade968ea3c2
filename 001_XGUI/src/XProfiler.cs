/*
 * Debug overlay that opens with Escape or, on touch devices, after several taps on a floating
 * button. ActivedProfiler finds or creates one persistent XProfiler and calls EnabledProfiler,
 * which creates the tap button and switches the logger page on or off. ShowView toggles the
 * profiler panel and creates the download-details view. Both are built lazily from Resources
 * prefabs and survive scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using SelneRo;
using XGUI;

public class XProfiler : MonoBehaviour
{
    private GameObject m_UIGameObject = null;
    private GameObject m_DownloadDetailsGO = null;
    private GameObject m_TouchGameObject = null;
    private bool m_IsEnabled = true;

    private bool m_IsShow = false;
    private int m_ShowViewCount = 5;
    private int m_ClickTouchCount = 0;

    /// <summary>
    /// Captured once when the class is first initialized, so later screen size changes are not
    /// reflected.
    /// </summary>
    public static Vector2 resolution = new Vector2(Screen.width, Screen.height);

    void Awake()
    {
        XProfilerLoggerPage.EnableLogger();
    }

    private void Update()
    {
        // Escape is ignored after EnabledProfiler(false).
        if (m_IsEnabled && Input.GetKeyDown(KeyCode.Escape))
        {
            ShowView();
        }
    }

    void ShowView()
    {
        Show();
        ShowDownloadDetails();
    }

    /// <summary>
    /// Each call flips visibility, so the close button closes the panel by calling Show again and
    /// then brings the tap button back.
    /// </summary>
    void Show()
    {
        if (m_UIGameObject == null)
        {
            GameObject gameobject = Resources.Load<GameObject>("XProfiler");
            m_UIGameObject = Instantiate(gameobject);
            DontDestroyOnLoad(m_UIGameObject);

            //透视按钮事件注册
            m_UIGameObject.transform.Find("Canvas/Root/ListView/closeBtn").GetComponent<XButton>().AddClickEvent(() =>
            {
                Show();
                if (m_TouchGameObject)
                {
                    m_TouchGameObject.SetActive(true);
                }
                
            });
            m_UIGameObject.transform.Find("Canvas/Root/ListView/ExportBtn").GetComponent<XButton>().AddClickEvent(() =>
            {
            });
            m_UIGameObject.transform.Find("Canvas/Root/ListView/SingleExportBtn").GetComponent<XButton>().AddClickEvent(() =>
            {
            });
        }
        m_IsShow = !m_IsShow;
        m_UIGameObject.SetActive(m_IsShow);
    }

    private void OnSingleExportNetworkExcel()
    {
    }

    private void OnExportNetworkExcel()
    {
    }

    /// <summary>
    /// Created once and kept alive across scenes; nothing here hides it again.
    /// </summary>
    void ShowDownloadDetails()
    {
        if (m_DownloadDetailsGO == null)
        {
            GameObject gameobject = Resources.Load<GameObject>("DownloadDetails");
            m_DownloadDetailsGO = Instantiate(gameobject);
            DontDestroyOnLoad(m_DownloadDetailsGO);
        }
    }

    /// <summary>
    /// The logger is disabled on false but enabled only on a false-to-true change, because Awake
    /// already enabled it while m_IsEnabled starts true.
    /// </summary>
    void EnabledProfiler(bool value)
    {
        bool wasEnabled = m_IsEnabled;
        m_IsEnabled = value;
        if (m_TouchGameObject == null && value)
        {
            GameObject gameobject = Resources.Load<GameObject>("MobileTouch");
            m_TouchGameObject = Instantiate(gameobject);
            ((Button)m_TouchGameObject.transform.FindComponent(typeof(Button), "Canvas/Root/Button")).onClick.AddListener(() =>
            {
                // Taps count only while the panel is hidden. With m_ShowViewCount at 5, the fifth
                // tap opens the panel, resets the count and hides the button until closeBtn
                // reactivates it.
                if (!m_IsShow)
                {
                    m_ClickTouchCount++;
                }
                if (m_ClickTouchCount >= m_ShowViewCount)
                {
                    ShowView();
                    m_ClickTouchCount = 0;
                    m_TouchGameObject.SetActive(false);
                }
            });
            DontDestroyOnLoad(m_TouchGameObject);
        }

        if (m_TouchGameObject)
        {
            m_TouchGameObject.SetActive(value);
        }

        if (!value)
        {
            XProfilerLoggerPage.DisabledLogger();
        }
        else if (!wasEnabled)
        {
            XProfilerLoggerPage.EnableLogger();
        }
    }

    /// <summary>
    /// Reuses any XProfiler in the scene; otherwise it creates one on a new object that survives
    /// scene loads.
    /// </summary>
    public static void ActivedProfiler(bool value)
    {
        XProfiler profiler = FindObjectOfType<XProfiler>();
        if (profiler == null)
        {
            GameObject obj = new GameObject("XProfiler");
            profiler = obj.AddComponent<XProfiler>();
            DontDestroyOnLoad(obj);
        }
        profiler.EnabledProfiler(value);
    }

    public static void ActivedUwa()
    {
        GameObject go = new GameObject("uwa");
        go.AddComponent<UWA_Launcher>();
    }

    public static void ActivedUwaUploader()
    {
    }
}
