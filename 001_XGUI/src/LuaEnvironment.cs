/*
 * Hosts the one xLua environment as a MonoBehaviour. Awake sets the static instance, creates the
 * shared LuaEnv once, runs the inline bootstrap and the launcher script, then registers a
 * LuaLoader as a require loader. LuaMain waits on the loader's progress, requires the startup
 * modules, polls the Lua-side progress and calls the main entry. Update ticks the environment and
 * tunes the GC step multiplier from memory growth. OnDestroy unregisters the interfaces and
 * disposes the environment.
 */
using UnityEngine;
using XLua;
using System.Collections;
using System.Collections.Generic;
using lua_State = System.IntPtr;
using lua_CFunction = XLua.LuaDLL.lua_CSFunction;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class LuaEnvironment : MonoBehaviour
{
  /// <summary>
  /// LuaLoader.PreLoadScript invokes this with the module name each time a preloaded script is
  /// newly cached; OnDestroy clears it.
  /// </summary>
  public static Action<string> onSyncScriptLoad;

  private static LuaEnvironment m_Instance;
  /// <summary>
  /// Static and guarded in CreateLuaEnv, so later instances reuse the same environment; it becomes
  /// null only after Dispose succeeds.
  /// </summary>
  private static LuaEnv m_LuaEnv;
  private LuaLoader m_LuaLoader;

  public static LuaEnvironment Instance { get { return m_Instance; } }
  public LuaEnv LuaEnv { get { return m_LuaEnv; } }
  public LuaLoader LuaLoader { get { return m_LuaLoader; } }

  private void Awake()
  {
    // Must be set before InitLuaEnv, because the LuaLoader constructor starts its coroutine
    // through LuaEnvironment.Instance.
    m_Instance = this;
    InitLuaEnv();
  }

  public static void CreateLuaEnv()
  {
    if (m_LuaEnv == null)
    {
      m_LuaEnv = new LuaEnv();

      m_LuaEnv.DoString(m_init, "m_init");

      InitLuaLauncher();
    }
  }

  /// <summary>
  /// Routes print_info, print_err, print_war and reportException to XLogger with a [Lua] prefix. It
  /// also defines class(), which copies a base table's fields and any extra mixin tables into a new
  /// class table, or only records the name when given a string. Calling the class builds an
  /// instance whose metatable is the class and runs ctor when present.
  /// </summary>
  static string m_init = @"
    local logger = CS.XLogger
    _G.print_info = function(str)logger.INFO('[Lua]: '..str)end
    _G.print_err  = function(str)logger.ERROR('[Lua]: '..str)end
    _G.print_war  = function(str)logger.WARNING('[Lua]: '..str)end
    _G.reportException  = function(name,message,stackTrace)logger.ReportException(name,message,stackTrace)end

    function class( base ,className , ...)
            local c = {}
            if type(base) == 'table' then
                for k, v in pairs( base ) do
                    c[k] = v
                end
                c.base = base
                c.__className = className
                -- funcs
                if ... then
                    for _, v in ipairs({...}) do
                        for k, v in pairs( v ) do
                            print(k,v)
                            c[k] = v
                        end
                    end
                end
            elseif type(base) == 'string' then
                c.__className = base
            end 

            c.__index = c

            local mt = {}
            mt.__call = function( class_tbl , ... )
                local obj = {}
                setmetatable( obj, c ) 
                if obj.ctor then
                    obj:ctor(...)
                end
                return obj
            end 
            setmetatable( c, mt )
       return c
    end";

  /// <summary>
  /// In InitLuaEnv this runs before the LuaLoader is added, so the launcher is read directly here
  /// rather than through require.
  /// </summary>
  static void InitLuaLauncher()
  {
    byte[] launcherBytes = null;
    //launcher是总入口 必须加载
    string loadPath = "game.config.launcher";
    if (Launcher.assetBundleMode)
    {
      AssetBundle dASVAnimationAB = null;

      // Lookup order: the external path first, then the converted name under the built-in path, or
      // the plain bundle name there when no conversion is recorded.
      string abPath = AssetManagement.AssetDefine.ExternalSDCardsPath +
          LuaLoader.s_LuaAssetBundleName;

      if (File.Exists(abPath))
      {
        dASVAnimationAB = AssetBundle.LoadFromFile(abPath);
      }
      else
      {
        string abPath2 = AssetManagement.AssetConvertManager.Instance
          .GetConvertPath(LuaLoader.s_LuaAssetBundleName);

        if (string.IsNullOrEmpty(abPath2))
        {
          abPath = AssetManagement.AssetDefine.BuildinAssetPath +
            LuaLoader.s_LuaAssetBundleName;
        }
        else
        {
          abPath = AssetManagement.AssetDefine.BuildinAssetPath
            + abPath2;
        }

        long modifyRecord = AssetManagement.AssetConvertManager.Instance
          .GetAssetmodifyRecord(LuaLoader.s_LuaAssetBundleName);

        // A nonzero modify record means each byte is XORed with the record's low 8 bits and the
        // result is loaded from memory. If the bundle is still null, the launcher is skipped with
        // a debug log.
        if (modifyRecord != 0)
        {
          byte[] bytes = File.ReadAllBytes(abPath);

          byte[] assetBytes = new byte[bytes.Length];

          for (int i = 0; i < bytes.Length; i++)
          {
            assetBytes[i] = (byte)(bytes[i] ^ modifyRecord);
          }

          dASVAnimationAB = AssetBundle.LoadFromMemory(assetBytes);
        }
        else
        {
          dASVAnimationAB = AssetBundle.LoadFromFile(
            abPath);
        }
      }

      if (dASVAnimationAB == null)
      {
        XLogger.DEBUG(
          $"LuaEnvironment::InitLuaLauncher. not exist luaScript={abPath}");

        return;
      }

      TextAsset luaScript = dASVAnimationAB.LoadAsset<TextAsset>(
        loadPath);

      if (luaScript)
      {
        launcherBytes = luaScript.bytes;
      }

      dASVAnimationAB.Unload(true);
    }
    else
    {
      // Outside bundle mode, 'game.config.launcher' becomes LuaPath + 'game/config/launcher.lua';
      // a missing file leaves the launcher unrun.
      string filepath = LuaLoader.LuaPath +
          loadPath.Replace('.', '/') + ".lua";

      if (File.Exists(filepath))
      {
        launcherBytes = System.IO.File.ReadAllBytes(filepath);
      }
    }

    if (launcherBytes != null)
    {
      m_LuaEnv.DoString(launcherBytes, "launcher");
    }
  }

  private void InitLuaEnv()
  {
    CreateLuaEnv();
    m_LuaLoader = new LuaLoader();
    m_LuaEnv.AddLoader(m_LuaLoader);

    XLogger.DEBUG("LuaEnvironment::InitLuaEnv launcher .");
  }

  public System.Action onInitComplete;
  /// <summary>
  /// Scale: 0 to 1 while LuaLoader loads bundles, 1 to 2 while the Lua require module reports
  /// progress, and 10 once the main entry has been called.
  /// </summary>
  public float initProgress = 0;
  public string initProgressText = "";

  #region LuaMain

  /// <summary>
  /// Runs an optional external x.lua right away and hands the rest of startup to the coroutine,
  /// which runs the same file again after the main entry.
  /// </summary>
  public void LuaMain()
  {
    string xluaPath = AssetManagement.AssetDefine.ExternalSDCardsPath + "x.lua";

    Debug.Log(" -------------------" + AssetManagement.AssetDefine.ExternalSDCardsPath);

    if (File.Exists(xluaPath))
    {
      try
      {
        m_LuaEnv.DoString(File.ReadAllText(xluaPath), "launcher");
      }
      catch (System.Exception ex)
      {
        XLogger.ERROR(ex);
      }
    }

    StartCoroutine(WaitLuaReadyfinish());
  }

  IEnumerator WaitLuaReadyfinish()
  {
    // LuaLoader only sets its progress to 1 at the end of LoadLuaAssetBundle, so the requires
    // below wait for the script bundles.
    while (m_LuaLoader.initPrgoress < 1.0f)
    {
      initProgress = m_LuaLoader.initPrgoress;
      yield return null;
    }

    m_LuaEnv.DoString(@" 
require ""xlua.util""
 require ""game.config.zh_cn""
 ", "launcher require");
    yield return null;

    // game.require returns a table whose start function begins its loading; its progress and
    // progressText fields are then polled once per frame.
    LuaTable luaRequire = m_LuaEnv.DoString(@" return require 'game.require' ", "launcher require")[0] as LuaTable;
    luaRequire.GetInPath<LuaFunction>("start").Call();

    // 初始化所有CSharp与Lua的接口
    CSharpLuaInterface.InitAllInterface(m_LuaEnv);

    float luaRequireProgress = 0;
    string luaRequireProgressText = "";

    // Example: a Lua progress of 0.4 reports initProgress 1.4. The loop ends only once the Lua
    // side sets progress to 1 or more.
    while (luaRequireProgress < 1.0f)
    {
      luaRequireProgress = luaRequire.GetInPath<float>("progress");
      luaRequireProgressText = luaRequire.GetInPath<string>("progressText");
      initProgressText = luaRequireProgressText;
      initProgress = 1.0f + luaRequireProgress;
      yield return null;
    }

    if (XConfig.defaultConfig.isEditorModel)
    {
      m_LuaEnv.DoString(@" local launcher = require 'game.main' launcher.main_editor()", "launcher");
    }
    else
    {
      m_LuaEnv.DoString(@" local launcher = require 'game.main' launcher.main() ", "launcher");
    }

    initProgress = 10.0f;
    // 调用一次lua
    string xluaPath = AssetManagement.AssetDefine.ExternalSDCardsPath + "x.lua";
    XLogger.INFO_Format("Launcher_LuaMain()  xluaPath = {0}", xluaPath);
    XLogger.INFO_Format("Exists = {0}", File.Exists(xluaPath));
    if (File.Exists(xluaPath))
    {
      try
      {
        m_LuaEnv.DoString(File.ReadAllText(xluaPath), "launcher");
      }
      catch (Exception ex)
      {
        XLogger.ERROR(ex);
      }
    }
  }

  #endregion

  public void AddPreLoadScript(string path)
  {
    m_LuaLoader.AddPreLoadScript(path);
  }

  #region Tick
  private const int maxGcStepmul = 5000;

  //实际上lua有自己的一套内存管理 
  //当这个值很大的时候 xlua可能会报出 try get value of reserved key
  public void GC()
  {
  }

  /// <summary>
  /// Sets pause 100 and the maximum step multiplier, and records the current memory as baseMem. A
  /// baseMem above zero switches on the adjustment in Update.
  /// </summary>
  public void GCOptimize()
  {
    if (m_LuaEnv != null)
    {
      m_LuaEnv.GcPause = 100;
      m_LuaEnv.GcStepmul = maxGcStepmul;
      baseMem = m_LuaEnv.Memroy / 1000;
    }
  }

  public int baseMem;

  public int stepBaseMem = 200;

  void Update()
  {
    if (m_LuaEnv != null)
    {
      m_LuaEnv.Tick();

      // Every fifth frame, the step multiplier follows growth above baseMem in whole steps of 100.
      // With baseMem 50, memory 120 gives 200 + 0 = 200, and memory 160 gives 200 + 5000, clamped
      // to 5000. Memory at or below baseMem clamps to stepBaseMem.
      if (baseMem > 0 && Time.frameCount % 5 == 0)
      {
        int memroy = m_LuaEnv.Memroy / 1000;

        int stepmul = stepBaseMem + ((memroy - baseMem) / 100) *
          maxGcStepmul;

        stepmul = Mathf.Max(Mathf.Min(stepmul, maxGcStepmul),
          stepBaseMem);

        m_LuaEnv.GcStepmul = stepmul;
      }
    }
  }


  private void DisposeLuaEnv()
  {
    if (m_LuaEnv == null)
    {
      return;
    }

    // If Dispose throws, the environment stays assigned, and xlua.util's print_func_ref_by_csharp
    // prints the Lua functions still referenced from C# before the warning is logged.
    try
    {
      m_LuaEnv.Dispose();
      m_LuaEnv = null;
    }
    catch (System.Exception e)
    {
      m_LuaEnv.DoString(" local util = require 'xlua.util' util.print_func_ref_by_csharp()", "DisposeLuaEnv");
      XLogger.WARNING(e.ToString());
    }
  }

  #endregion

  //程序退出释放内存
  private void OnDestroy()
  {
    // The static callback is cleared and the C#–Lua interfaces are unregistered before the
    // environment is disposed.
    onSyncScriptLoad = null;
    CSharpLuaInterface.UnAllInterface();
    DisposeLuaEnv();
  }

  //编辑器内运行时调用
  private void OnEditorDestroy()
  { 
    DisposeLuaEnv();
  }
}
