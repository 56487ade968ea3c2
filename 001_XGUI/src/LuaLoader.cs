/*
 * Supplies Lua source bytes to xLua's require through an implicit conversion to CustomLoader. The
 * constructor starts a coroutine on LuaEnvironment's instance that loads the script bundle (dev,
 * external or built-in) and an optional embedded tempcode bundle, reporting progress from 0 to 1.
 * PreLoadScript drains a queue of names asynchronously into a cache that GetLuaScript and LoadData
 * consume once per entry. Other lookups read the bundles synchronously or fall back to loose files
 * under LuaPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using System.IO;

/// <summary>
///  lua loader , free when game exit
/// </summary>
public class LuaLoader
{
  // tempcode 该资源可热更新
  const string c_Tempcode = "tempcode";
  // UnityFS
  const string c_UnityFS = "UnityFS";

  /// <summary>
  /// When true, the bundles are bypassed for both preload and require, and scripts come from the
  /// cache or LuaPath files.
  /// </summary>
  public static bool assetBundleModeLocalCode { get; set; }
  /// <summary>
  /// LuaEnvironment waits for this to reach 1 before requiring its startup modules.
  /// </summary>
  public float initPrgoress { get; set; }

  /// <summary>
  /// Falls back to A_Scripts/Lua beside the data folder whenever it is unset or set to empty.
  /// </summary>
  public static string LuaPath
  {
    get
    {
      if (string.IsNullOrEmpty(s_LuaPath))
      {
        s_LuaPath = Application.dataPath + "/../A_Scripts/Lua/";
      }
      return s_LuaPath;
    }
    set
    {
      s_LuaPath = value;
    }
  }

  private static string s_LuaPath;

  private static string s_LogFilePath = Path.Combine(AssetManagement.AssetDefine.ExternalSDCardsPath, "require.log");

  /// <summary>
  /// LuaEnvironment.Instance must already be set, since the bundle load runs as a coroutine on it.
  /// The require log is only deleted when recording is on.
  /// </summary>
  public LuaLoader()
  {
    m_WaitLoadCodeNames = new List<string>();
    m_Scripts = new Dictionary<string, byte[]>();

    if (LuaLoader.recordRequire && File.Exists(s_LogFilePath))
      File.Delete(s_LogFilePath);

    LuaEnvironment.Instance.StartCoroutine(LoadLuaAssetBundle());
  }

  #region LoadAssetBundle

  public static string s_LuaAssetBundleName = "00/00000000000000000000000000000000.asset";

  /// <summary>
  /// Lowercase asset names of the main bundle without extensions; GetLuaScript sends names missing
  /// from here to the tempcode bundle.
  /// </summary>
  private HashSet<string> m_ParentCode;

  /// <summary>
  /// Preloaded script bytes keyed by module name; each entry is removed when read, so it serves a
  /// single load.
  /// </summary>
  private Dictionary<string, byte[]> m_Scripts;

  private List<string> m_WaitLoadCodeNames;

  private AssetBundle m_ScriptsAssetBundle;
  private AssetBundle m_TempcodeAssetBundle;


  public IEnumerator LoadLuaAssetBundle()
  {
    AssetBundle modelAb = null;

    // A devscript.lua file in the external folder is opened as an asset bundle, filling progress 0
    // to 0.75, and takes precedence in any mode.
    string luaScript = Path.Combine(AssetManagement.AssetDefine.ExternalSDCardsPath, "devscript.lua");

    if (System.IO.File.Exists(luaScript))
    {
      XLogger.DEBUG(string.Format("LuaLoader::LoadLuaAssetBundle.  luaScript={0}", luaScript));
      XLogger.INFO_Format("loading code");
      AssetBundleCreateRequest assetabc = AssetBundle.LoadFromFileAsync(luaScript);
      while (!assetabc.isDone)
      {
        this.initPrgoress = 0.75f * assetabc.progress;
        yield return null;
      }

      this.initPrgoress = 0.75f;
      modelAb = assetabc.assetBundle;
    }
    else
    {
      // Without the dev file and outside bundle mode, no bundle is loaded and the method falls
      // through to finish at progress 1.
      if (Launcher.assetBundleMode)
      {
        luaScript = AssetManagement.AssetDefine.ExternalSDCardsPath +
          s_LuaAssetBundleName;

        if (!File.Exists(luaScript))
        {
          string abPath = AssetManagement.AssetConvertManager.Instance
            .GetConvertPath(s_LuaAssetBundleName);

          if (string.IsNullOrEmpty(abPath))
          {
            luaScript = AssetManagement.AssetDefine.BuildinAssetPath +
              s_LuaAssetBundleName;
          }
          else
          {
            luaScript = AssetManagement.AssetDefine.BuildinAssetPath
              + abPath;
          }

          long modifyRecord = AssetManagement.AssetConvertManager.Instance
            .GetAssetmodifyRecord(s_LuaAssetBundleName);

          // A nonzero modify record makes each byte be XORed with the record's low 8 bits before
          // loading from memory. A null bundle ends the coroutine with progress left at 0.75.
          if (modifyRecord != 0)
          {
            byte[] bytes = File.ReadAllBytes(luaScript);

            byte[] assetBytes = new byte[bytes.Length];

            for (int i = 0; i < bytes.Length; i++)
            {
              assetBytes[i] = (byte)(bytes[i] ^ modifyRecord);
            }
            modelAb = AssetBundle.LoadFromMemory(assetBytes);
          }
          else
          {
            modelAb = AssetBundle.LoadFromFile(
              luaScript);
          }
        }
        else
        {
          modelAb = AssetBundle.LoadFromFile(
            luaScript);
        }

        XLogger.DEBUG(string.Format("LuaLoader::LoadLuaAssetBundle.  luaScript={0}", luaScript));
        XLogger.INFO_Format("loading code");
        this.initPrgoress = 0.75f;
        XLogger.INFO_Format("loading code finish");

        if (modelAb == null)
        {
          XLogger.DEBUG(string.Format("LuaLoader::LoadLuaAssetBundle. not exist luaScript={0}", luaScript));
          yield break;
        }
      }
    }

    m_ScriptsAssetBundle = modelAb;

    if (m_ScriptsAssetBundle)
    {
      // 需要确定 tempcode.assetbundle 文件是否存在
      const string Tempcode = c_Tempcode;
      string[] texts = m_ScriptsAssetBundle.GetAllAssetNames();
      m_ParentCode = new HashSet<string>();
      foreach (string code in texts)
      {
        m_ParentCode.Add(Path.GetFileNameWithoutExtension(code));
      }

      // 热更新资源存在
      if (m_ParentCode.Contains(Tempcode))
      {
        // The tempcode text asset inside the main bundle is itself loaded as a second bundle.
        XLogger.INFO_Format("loading tempcode");
        AssetBundleRequest abr = m_ScriptsAssetBundle.LoadAssetAsync<TextAsset>(c_Tempcode);
        while (!abr.isDone)
        {
          yield return null;
        }

        byte[] bytes = (abr.asset as TextAsset).bytes;

        // The first seven bytes are overwritten with the characters of c_UnityFS before the data
        // is loaded as a bundle.
        for (int i = 0; i < c_UnityFS.Length; i++)
        {
          bytes[i] = (byte)c_UnityFS[i];
        }

        yield return null;

        AssetBundleCreateRequest tempcodeRequest = AssetBundle.LoadFromMemoryAsync(bytes);

        while (!tempcodeRequest.isDone)
        {
          // Example: half done gives 0.5 * 0.24 + 0.75 = 0.87.
          this.initPrgoress = tempcodeRequest.progress * 0.24f + 0.75f;
          yield return null;
        }

        m_TempcodeAssetBundle = tempcodeRequest.assetBundle;

        abr = null;
        bytes = null;
        tempcodeRequest = null;
      }
    }

    InitSerializedObject();
    this.initPrgoress = 1;
    XLogger.INFO_Format("code ready finish!");
  }

  void InitSerializedObject()
  {
    // The tempcode bundle wins when present; SportLibrary and SensitiveLibrary go into their
    // static sl fields.
    AssetBundle ab = m_TempcodeAssetBundle ? m_TempcodeAssetBundle : m_ScriptsAssetBundle;
    if (!ab) return;
    SportLibrary.sl = ab.LoadAsset<SportLibrary>("SportLibrary");
    SensitiveLibrary.sl = ab.LoadAsset<SensitiveLibrary>("SensitiveLibrary");
  }
  #endregion

  public static bool recordRequire = false;

  /// <summary>
  /// Queues a name and starts the drain coroutine only if none is running; names added meanwhile
  /// join the same queue.
  /// </summary>
  public void AddPreLoadScript(string name)
  {
    m_WaitLoadCodeNames.Add(name);

    if (m_WaitLoadCoroutine == null)
    {
      m_WaitLoadCoroutine = LuaEnvironment.Instance.StartCoroutine(PreLoadScript());
    }
  }

  UnityEngine.Coroutine m_WaitLoadCoroutine;
  public IEnumerator PreLoadScript()
  {
    LuaTable loaded = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<LuaTable>("package.loaded");
    while (m_WaitLoadCodeNames.Count > 0)
    {
      // Yields before each item, so at most one script is taken per frame. package.loaded is read
      // once, and names already required are skipped.
      yield return null;

      string name = m_WaitLoadCodeNames[0];
      string name2 = name;
      m_WaitLoadCodeNames.RemoveAt(0);

      if (string.IsNullOrEmpty(name))
        continue;

      if (loaded.ContainsKey(name))
        continue;

      // 开始加载
      byte[] bytes;

      if (!assetBundleModeLocalCode && m_ScriptsAssetBundle != null)
      {
        AssetBundleRequest abr = m_ScriptsAssetBundle.LoadAssetAsync<TextAsset>(name);
        yield return abr;

        TextAsset textAs = abr.asset as TextAsset;

        if (!textAs)
        {
          XLogger.ERROR_Format("LuaLoader.PreLoadScript 不存在 {0}", name);
          continue;
        }

        bytes = textAs.bytes;
        Resources.UnloadAsset(textAs);

        // Checked again after the async wait, since a require may have loaded the module
        // meanwhile.
        if (loaded.ContainsKey(name))
          continue;
      }
      else
      {
        // name2 takes the file path that LoadData writes back through ref, keeping name as the
        // cache key.
        bytes = LoadData(ref name2);
      }

      // A name already cached is dropped, and the callback fires only for newly cached scripts.
      // Its exceptions are logged so the queue keeps draining.
      if (bytes != null && !m_Scripts.ContainsKey(name))
      {
        m_Scripts.Add(name, bytes);

        if (LuaEnvironment.onSyncScriptLoad != null)
        {
          try
          {
            LuaEnvironment.onSyncScriptLoad(name);
          }
          catch (Exception e)
          {
            XLogger.ERROR(e.ToString());
          }
        }
      }
    }

    m_WaitLoadCoroutine = null;
  }

  /// <summary>
  /// 异步请求过的脚本
  /// </summary>
  /// <param name="codeName"></param>
  /// <returns></returns>
  private byte[] GetLuaScript(string codeName)
  {
    // A cached preload wins and is consumed. Otherwise the name is lowercased, and names the main
    // bundle lacks come from tempcode when it exists.
    if (m_Scripts != null && m_Scripts.ContainsKey(codeName))
    {
      byte[] scriptBytes = m_Scripts[codeName];
      m_Scripts.Remove(codeName);
      return scriptBytes;
    }

    if (m_ScriptsAssetBundle)
    {
      codeName = codeName.ToLower();
      TextAsset textAsset = null;

      if (m_TempcodeAssetBundle && !m_ParentCode.Contains(codeName))
      {
        textAsset = m_TempcodeAssetBundle.LoadAsset<TextAsset>(codeName);
      }
      else
      {
        textAsset = m_ScriptsAssetBundle.LoadAsset<TextAsset>(codeName);
      }

      if (LuaLoader.recordRequire)
      {
        XLogger.RecordLog(s_LogFilePath, codeName, "LOG ");
      }

      byte[] bytes = null;

      if (textAsset != null)
      {
        bytes = textAsset.bytes;
        Resources.UnloadAsset(textAsset);
      }

      // Null when the asset is missing, which lets LoadData fall back to the loose file path.
      return bytes;
    }
    return null;
  }

  private byte[] LoadData(ref string filepath)
  {
    if (!assetBundleModeLocalCode && m_ScriptsAssetBundle != null)
    {
      byte[] bytes = GetLuaScript(filepath);
      if (bytes != null)
      {
        return bytes;
      }
    }

    if (LuaLoader.recordRequire)
    {
      XLogger.RecordLog(s_LogFilePath, filepath, "LOG ");
    }

    string name = filepath;
    // Example: 'game.require' becomes LuaPath + 'game/require.lua'; the caller receives this path
    // through ref.
    filepath = LuaLoader.LuaPath + filepath.Replace('.', '/') + ".lua";

    // 已经预加载了
    if (m_Scripts != null && m_Scripts.ContainsKey(name))
    {
      byte[] scriptBytes = m_Scripts[name];
      m_Scripts.Remove(name);
      return scriptBytes;
    }

    if (System.IO.File.Exists(filepath))
    {
      return System.IO.File.ReadAllBytes(filepath);
    }
    // Null lets xLua try its other loaders.
    return null;
  }

  /// <summary>
  /// 将 loader 强转为 XLua.CustomLoader 委托。
  /// 允许你将 LuaLoader.LoadData(ref string filepath) 函数作为 XLua.CustomLoader 委托传递
  /// 比如 LuaEnv 中的 AddLoader(CustomLoader loader) 函数的定义。
  /// </summary>
  /// <param name="loader"></param>
  public static implicit operator XLua.LuaEnv.CustomLoader(LuaLoader loader)
  {
    return new XLua.LuaEnv.CustomLoader(loader.LoadData);
  }
}
