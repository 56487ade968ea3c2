/*
 * Runs a persistent on-screen monitor. It shows a temperature reading pushed in as a string, FPS
 * averaged over short intervals, Mono, Lua and Unity allocator memory, and asset cache counts.
 * Peak values are kept in static fields on every GUI pass, whether or not the panel is shown.
 * Every 120th frame, a one-line memory snapshot overwrites a log file, and Awake reads the
 * previous run's snapshot from that file so the panel can show it beside the current figures.
 */
using AssetManagement;
using System.IO;
using UnityEngine;
using UnityEngine.Profiling;
using XLua;

/// <summary>
/// 描述： 温度相关的管理类
/// </summary>
public class TemperatureManager : MonoBehaviour
{

    private string className = "com.manager.SensorTemperatureManager";
    public delegate void TemperatureBroadcastFunc(int temperature);
    /// <summary>
    /// Receives each parsed temperature from TemperatureBroadcast; cleared in OnDestroy.
    /// </summary>
    public TemperatureBroadcastFunc temperatureFunc;
    public delegate void TemperatureException();
    private bool firstEnable = true;

    public bool isShowTemperature;
    public float firstTemperature;
    public int temperatureInt;


    /// <summary>
    /// Seconds over which Update averages the frame rate before refreshing fps.
    /// </summary>
    public float updateInterval = 0.1f;

    // internal stuffs
    private float accum;            // FPS accumulated over the interval
    private int frames;             // Frames drawn over the interval
    private float timeleft;         // Left time for current interval
    public float fps;


    static TemperatureManager m_Instance;
    /// <summary>
    /// On first access, creates a GameObject named Temperature carrying this component and keeps it
    /// across scene loads.
    /// </summary>
    public static TemperatureManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                var prefab = new GameObject("Temperature");
                m_Instance = prefab.AddComponent<TemperatureManager>();
                DontDestroyOnLoad(prefab);
            }
            return m_Instance;
        }

    }
    

  
    public bool writelog = true;
    string logpath = "logs/mem.log";
    string lastMemInfo;

    static int maxLuaMem = 0;
    static int maxMonoMem = 0;
    static int maxAllocated = 0;
    static int curLuaMem = 0;
    static int curMonoMem = 0;
    static int curAllocated = 0;


    void Awake()
    {
        // The log lives under AssetDefine.ExternalSDCardsPath, and its folder is created if
        // missing.
        logpath = Path.Combine(AssetDefine.ExternalSDCardsPath , logpath);
        var dir = Path.GetDirectoryName(logpath);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        if (File.Exists(logpath))
        {
            lastMemInfo = File.ReadAllText(logpath);
        }
        if (!string.IsNullOrEmpty(lastMemInfo))
        {
            // The last snapshot WariteMemeInfo wrote in an earlier run, prefixed so the panel
            // marks it as old.
            lastMemInfo = "last:-> " + lastMemInfo;
        }

    }
    void Start()
    {
        timeleft = updateInterval;

        StartGetTemperature();
    }



    //保证在IOS 与Android双平台的顺同步调用接口
    public void StartGetTemperature(TemperatureException exception = null)
    {
        

    }

    public void StopGetTemperature(TemperatureException exception)
    {
       
    }


    // 用于C++与Android 与 Unity通信的中转
    public void TemperatureBroadcast(string temperature)
    {
        // int.Parse throws on a non-numeric string, in which case the callback does not run.
        // Readings are in tenths of a degree: "365" is shown by OnGUI as 36.5℃.
        temperatureInt = int.Parse(temperature);

        if (firstEnable)
        {
            firstEnable = false;
            // The first reading is kept as a baseline, shown before the current one.
            firstTemperature = temperatureInt;
        }

        //回调
        if (temperatureFunc != null)
            temperatureFunc(temperatureInt);
    }


    void OnGUI()
    {
        if (isShowTemperature)
        {
            string des = "";
            des = string.Format(" 温度：{0}℃ -> {1}℃", firstTemperature / 10f, temperatureInt / 10f);

            var mono = Profiler.GetMonoUsedSizeLong();
            var monoheap = Profiler.GetMonoHeapSizeLong();
            curMonoMem = (int)mono;
            maxMonoMem = Mathf.Max(maxMonoMem, curMonoMem);
            var monomem = $"\nMono: {XUtility.FormatBytes(mono)}/{XUtility.FormatBytes(monoheap)} ";

            string luamen = "";
            if (LuaEnvironment.Instance != null)
            {
                var luaMem = LuaEnvironment.Instance.LuaEnv.Memroy * 1024;
                curLuaMem = luaMem;
                luamen = $" Lua: {XUtility.FormatBytes(luaMem)}/{XUtility.FormatBytes(maxLuaMem)} ";
                // The peak is updated after the label text is built, so the label shows the peak
                // from before this pass.
                maxLuaMem = Mathf.Max(maxLuaMem, luaMem);
            }
            var alloc = Profiler.GetTotalAllocatedMemoryLong();
            var alloc2 = Profiler.GetTotalReservedMemoryLong();
            var alloc3 = Profiler.GetTotalUnusedReservedMemoryLong();
            var assetmem = $"\nAllocated：{XUtility.FormatBytes(alloc)}/{XUtility.FormatBytes(alloc2)}/{XUtility.FormatBytes(alloc3)}";
            curAllocated = (int)alloc;
            maxAllocated = Mathf.Max(curAllocated, maxAllocated);
            string fpsStr = $"  FPS:{fps:F2} ";
            var abinfo = "";
            if (AssetBundleManager.Instance)
            { abinfo = $"\nab:{AssetBundleManager.Instance.XAssetBundleMap.Count}  raw:{AssetCache.AllRawObjectMap.Count}  newgo:{AssetCache.AllInstanceObjectMap.Count}"; }
            // Rich-text label that shows the earlier run's snapshot first, then Mono, Lua, FPS,
            // allocator and asset figures, then both temperatures.
            GUI.Label(new Rect(Screen.width * 0.4f, 10, 1000, 80), $"<color=#00ff00><size=16>{lastMemInfo}{monomem}{luamen}{fpsStr}{assetmem}{abinfo}{des}</size></color>");
        }
        else
        {
            var mono = Profiler.GetMonoUsedSizeLong();
            // While the panel is hidden, only the peaks are updated; the cur values written to the
            // log keep their last shown values.
            maxMonoMem = (int)System.Math.Max(maxMonoMem, mono);
            if (LuaEnvironment.Instance != null)
            {
                var luaMem = LuaEnvironment.Instance.LuaEnv.Memroy * 1024;
                maxLuaMem = Mathf.Max(maxLuaMem, luaMem);
            }
            maxAllocated = (int)System.Math.Max(Profiler.GetTotalAllocatedMemoryLong(), maxAllocated);
        }

        // OnGUI can run more than once in a frame, so on every 120th frame the log may be written
        // more than once.
        if (Time.frameCount % 120 == 0)
        {
            WariteMemeInfo();
        }
    }

    void WariteMemeInfo()
    {
        // WriteAllText replaces the file, so it only ever holds the latest snapshot.
        File.WriteAllText(logpath, $"asset:{XUtility.FormatBytes(curAllocated)}/{XUtility.FormatBytes(maxAllocated)} mono:{XUtility.FormatBytes(curMonoMem)}/{XUtility.FormatBytes(maxMonoMem)} lua:{XUtility.FormatBytes(curLuaMem)}/{XUtility.FormatBytes(maxLuaMem)} ab:{AssetBundleManager.Instance.XAssetBundleMap.Count}/{AssetCache.AllRawObjectMap.Count}/{AssetCache.AllInstanceObjectMap.Count}");
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale. At timeScale 1 and 60 frames per second,
        // each frame adds 60, and six such frames averaged give fps 60. With timeScale 0, fps
        // reads 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            fps = accum / frames;

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;

        }
    }

    public void OnDestroy()
    {
        temperatureFunc = null;
    }
}
