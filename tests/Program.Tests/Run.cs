using System;
using System.IO;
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
        string data = Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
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
        string data = DataFolder("{\"noPcStrup\":true,\"testDownloadUrls\":[\"http://127.0.0.1:1/a/Android/\"],\"luaPath\":\"Lua\"}");
        string[] files = { "game/config/zh_cn.lua", "return {}", "game/require.lua",
            "local M = {progress = 0, progressText = ''} function M.start() M.progress = 1 M.progressText = 'ready' end return M" };
        for (int i = 0; i < files.Length + pathsAndSources.Length; i += 2)
        {
            string[] list = i < files.Length ? files : pathsAndSources;
            int j = i < files.Length ? i : i - files.Length;
            string path = Path.Combine(data, "Lua", list[j]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, list[j + 1]);
        }
        GameObject boot = Program.Boot(data, Application.persistentDataPath);
        Assert.True(EngineLoop.RunUntil(() => LuaEnvironment.Instance != null && LuaEnvironment.Instance.initProgress >= 10f));
        return boot;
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
        return Serve(port, (Func<string, byte[]>)(pathAndQuery =>
        {
            string text = body(pathAndQuery.Split('?')[0]);
            return text == null ? null : Encoding.UTF8.GetBytes(text);
        }));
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
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] bytes = body(context.Request.Url.PathAndQuery);
                context.Response.StatusCode = bytes == null ? 404 : 200;
                context.Response.OutputStream.Write(bytes ?? new byte[0], 0, bytes == null ? 0 : bytes.Length);
                context.Response.Close();
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }
}
