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
                string text = body(context.Request.Url.AbsolutePath);
                context.Response.StatusCode = text == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }
}
