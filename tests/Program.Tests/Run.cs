using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helpers: a fresh engine with its own data and persistent folders, and a small local HTTP server.
public static class Run
{
    public static readonly string RepoRoot = FindRepoRoot();

    // The audio mixer file with the groups the code names; the asset cache keeps the first one loaded for later tests.
    public const string Mixer = "Master\nMaster/Music\nMaster/Voice\nMaster/CGEffect\nMaster/Effect\nMaster/Effect/Effect_GUIOther\n";

    private static string FindRepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Program.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    // A data folder holding the shipped Resources and the given XConfig.json; returns its path.
    public static string DataFolder(string configJson)
    {
        EngineLoop.Reset();
        string data = TempFolder();
        CopyFolder(Path.Combine(RepoRoot, "001_XGUI", "Resources"), Path.Combine(data, "Resources"));
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        File.WriteAllText(Path.Combine(data, "StreamingAssets", XConfig.FileName), configJson);
        Application.persistentDataPath = Path.Combine(data, "persistent");
        return data;
    }

    // Boots the start with the given Lua scripts (path -> source) in the data folder's Lua folder, as the settings name it,
    // and steps the loop until Lua main has run.
    public static GameObject Lua(params string[] pathsAndSources)
    {
        GameObject boot = Program.Boot(LuaData(pathsAndSources), Application.persistentDataPath);
        Assert.True(LuaReady());
        return boot;
    }

    // A data folder whose Lua folder holds the modules the boot requires and the given scripts; returns its path.
    public static string LuaData(params string[] pathsAndSources)
    {
        string data = DataFolder("{\"noPcStrup\":true,\"testDownloadUrls\":[\"http://127.0.0.1:1/a/Android/\"],\"luaPath\":\"Lua\"}");
        WriteFiles(Path.Combine(data, "Lua"), "game/config/zh_cn.lua", "return {}", "game/require.lua",
            "local M = {progress = 0, progressText = ''} function M.start() M.progress = 1 M.progressText = 'ready' end return M");
        WriteFiles(Path.Combine(data, "Lua"), pathsAndSources);
        return data;
    }

    // Every message logged from now on.
    public static List<string> CaptureLog()
    {
        List<string> log = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
        return log;
    }

    // A new folder's path under the temp folder (not yet created).
    public static string TempFolder()
    {
        return Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
    }

    // A raw object that an earlier load left in the asset cache.
    public static void Cached(string name, UnityEngine.Object asset)
    {
        AssetManagement.AssetCache.AllRawObjectNameMap[name] = new AssetManagement.AssetCache.RawObjectInfo { m_AssetName = name, m_Object = asset, m_ReferenceCount = 1 };
        AssetManagement.AssetCache.AllRawObjectMap[asset] = AssetManagement.AssetCache.AllRawObjectNameMap[name];
    }

    // Writes each file (path under root -> text), with its folders.
    public static void WriteFiles(string root, params string[] pathsAndTexts)
    {
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            string path = Path.Combine(root, pathsAndTexts[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, pathsAndTexts[i + 1]);
        }
    }

    // Writes an asset bundle as the stand-in reads it: "UnityFS", then a zip of the named assets (name -> text).
    public static void Bundle(string path, params string[] namesAndTexts)
    {
        MemoryStream zipped = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(zipped, ZipArchiveMode.Create))
        {
            for (int i = 0; i < namesAndTexts.Length; i += 2)
            {
                using (Stream entry = zip.CreateEntry(namesAndTexts[i]).Open())
                {
                    entry.Write(Encoding.UTF8.GetBytes(namesAndTexts[i + 1]));
                }
            }
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, Encoding.ASCII.GetBytes("UnityFS").Concat(zipped.ToArray()).ToArray());
    }

    // Steps the loop until Launcher's Lua environment has run Lua main.
    public static bool LuaReady()
    {
        return EngineLoop.RunUntil(() => LuaEnvironment.Instance != null && LuaEnvironment.Instance.initProgress >= 10f);
    }

    public static T Global<T>(string name)
    {
        return LuaEnvironment.Instance.LuaEnv.Global.Get<T>(name);
    }

    private static void CopyFolder(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Serves every GET with the body the function returns for its path (null: 404) until disposed.
    public static IDisposable Serve(int port, Func<string, string> body)
    {
        return Serve(port, pathAndQuery =>
        {
            string text = body(pathAndQuery.Split('?')[0]);
            return text == null ? null : Encoding.UTF8.GetBytes(text);
        });
    }

    // Serves every request with the bytes the function returns for its path and query (null: 404) until disposed.
    public static IDisposable Serve(int port, Func<string, byte[]> body)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                // A client that went away, or the listener closed under a reply, ends that reply only.
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] bytes = body(context.Request.Url.PathAndQuery);
                    context.Response.StatusCode = bytes == null ? 404 : 200;
                    context.Response.OutputStream.Write(bytes ?? new byte[0], 0, bytes == null ? 0 : bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }
}
