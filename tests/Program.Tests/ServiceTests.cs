/*
 * Drives several shared services through the engine loop: the signed web GET, unloading of
 * dependent asset bundles, the list and GameObject pools, and timers. Each test starts with
 * EngineLoop.Reset so that timers, coroutines and singletons left by an earlier test do not leak
 * in. The asynchronous work only moves forward while the test steps the loop with RunUntil or
 * RunFrames.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// Jobs that the game's shared helpers carry: N3's web requests run as TimerManager coroutines, A3's pools; and the
// timer rule the countdown controls rest on.
public class ServiceTests
{
    [Fact]
    public void N3_NGetSignsTheSortedQueryAndHandsBackTheInflatedBody()
    {
        EngineLoop.Reset();
        int port = Run.FreePort();
        string requested = null;
        // The server records the path and query it receives and replies with "ok%20go"
        // zlib-compressed, so the callback's "ok go" shows that the body was both inflated and
        // URL-decoded.
        using (Run.Serve(port, pathAndQuery =>
        {
            requested = pathAndQuery;
            MemoryStream zipped = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(zipped, CompressionLevel.Optimal))
            {
                zlib.Write(Encoding.UTF8.GetBytes("ok%20go"));
            }
            return zipped.ToArray();
        }))
        {
            XConfig.defaultConfig.centerUrl = "http://127.0.0.1:" + port;
            string response = null;
            // The parameters are given out of order (b before a) so the expected query below shows
            // they are sorted by key.
            WebSCRequest.NGet(new Hashtable { { "b", "2" }, { "a", "1" } }, "user", "login", data => response = data, null);

            Assert.True(EngineLoop.RunUntil(() => response != null));
            // The signature is the MD5 of the sorted query "a=1&b=2" with the sign key text
            // appended directly, and it is sent as the last parameter.
            Assert.Equal("/user/login?a=1&b=2&sign=" + MD5Utility.StringMd5("a=1&b=2YOUR_SIGN_KEY"), requested);
            Assert.Equal("ok go", response);
        }
    }

    [Fact]
    public void A2_TheLastReleaseOfABundlesAssetUnloadsItsDependenciesAsDeepAsTheyWereLoaded()
    {
        EngineLoop.Reset();
        string folder = Run.TempFolder();
        Application.dataPath = folder;
        Application.persistentDataPath = folder;
        // Each manifest line splits on '|' into a bundle name, a second field, its dependency and
        // its assets, giving the chain b_top to b_mid to b_low; only b_top lists top.prefab.
        Run.WriteFiles(folder, AssetManagement.AssetManager.ManifestName, "b_top|0|b_mid|top.prefab\nb_mid|0|b_low|\nb_low|0||");
        foreach (string bundle in new[] { "b_top", "b_mid", "b_low" })
        {
            MemoryStream zipped = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(zipped, ZipArchiveMode.Create))
            using (StreamWriter entry = new StreamWriter(zip.CreateEntry(bundle.Substring(2) + ".prefab").Open()))
            {
                entry.Write(bundle);
            }
            // Each file is "UnityFS" followed by a zip holding one prefab named after the bundle
            // without its "b_" prefix, so b_mid holds mid.prefab.
            File.WriteAllBytes(Path.Combine(folder, bundle), Encoding.ASCII.GetBytes("UnityFS").Concat(zipped.ToArray()).ToArray());
        }
        Launcher.assetBundleMode = true;
        try
        {
            AssetManagement.AssetInternalLoader loader = AssetManagement.AssetUtility.LoadAsset<GameObject>("top.prefab");
            Assert.True(EngineLoop.RunUntil(() => loader.IsDone()));
            Dictionary<string, AssetManagement.XAssetBundle> bundles = AssetManagement.AssetBundleManager.Instance.XAssetBundleMap;
            Assert.Equal(3, bundles.Count);

            AssetManagement.AssetUtility.DestroyAsset(loader.GetRawObject<GameObject>());
            // Destroying the only instance releases top.prefab, and that last release takes the
            // whole chain with it, down to b_low.
            Assert.Empty(bundles);
        }
        finally
        {
            Launcher.assetBundleMode = false;
        }
    }

    [Fact]
    public void A3_PoolsHandBackWhatWasReleased()
    {
        EngineLoop.Reset();
        List<int> list = ListPool<int>.Get();
        list.Add(1);
        ListPool<int>.Release(list);
        List<int> again = ListPool<int>.Get();
        Assert.Same(list, again);
        Assert.Empty(again);
        Assert.Contains(ObjectPoolStatic.s_AllObjectPool, pool => pool.objectType == typeof(List<int>));

        // The effect pool keys released objects by asset path: Release deactivates the object, a
        // Get for a different path finds nothing, and a Get for the same path reactivates it and
        // takes it out of the pool.
        GameObjectPool effects = GopManager.Instance.TryGet(GopManager.Effect);
        GameObject fx = new GameObject("fx");
        effects.Release(fx, "fx/a.prefab");
        Assert.False(fx.activeSelf);
        Assert.Null(effects.Get("fx/b.prefab"));
        Assert.Same(fx, effects.Get("fx/a.prefab", false));
        Assert.True(fx.activeSelf);
        Assert.Null(effects.Get("fx/a.prefab", false));

        // With none pooled, true asks for a new empty holder of that name.
        GameObject holder = effects.Get("effect_empty", true);
        Assert.Equal("effect_empty", holder.name);
        Assert.Equal(0, holder.transform.childCount);
    }

    [Fact]
    public void TimersFireAfterDelayAndIntervalForTheirRepeatCount()
    {
        EngineLoop.Reset();
        List<float> fired = new List<float>();
        // The expected times show that 0.5 is the interval and 0.25 the delay: the first call
        // comes at 0.25 + 0.5 = 0.75 s, the second one interval later at 1.25 s, and the count of
        // 2 stops it there.
        TimerManager.AddTimer(() => fired.Add(Time.time), 0.5f, 2, 0.25f);
        int stopped = TimerManager.AddTimer(() => fired.Add(-1f), 0.5f, -1);
        TimerManager.DelTimer(0);
        TimerManager.DelTimer(stopped);

        // 120 frames cover two seconds, and the upper bounds allow about one frame of lag past
        // each firing time.
        EngineLoop.RunFrames(120);

        Assert.Equal(2, fired.Count);
        Assert.InRange(fired[0], 0.75f, 0.77f);
        Assert.InRange(fired[1], 1.25f, 1.27f);
    }
}
