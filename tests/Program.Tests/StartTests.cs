/*
 * Boots the program from a prepared data folder and checks which launcher component ends up on the
 * boot object and which download URL it hands over. With noPcStrup set, the boot goes straight to
 * Launcher and keeps the first test URL. With it cleared, the WindowsLauncher view reads a
 * server's folder listing into a dropdown, and on Enter it rewrites the URL for the chosen
 * version, stores the choice and gives way to Launcher.
 */
using AssetManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// S1 and S2: the PC start, through the host's boot and the player loop running WindowsLauncher.
public class StartTests
{
    [Fact]
    public void S1_WithNoPcStrupTheStartHandsOverToLauncherWithTheFirstTestUrl()
    {
        // The config lists two different test URLs and sets isEditorModel, so the assertions below
        // show the first URL copied over both entries and the flag turned off.
        string data = Run.DataFolder("{\"noPcStrup\":true,\"isEditorModel\":true,\"testDownloadUrls\":[\"http://127.0.0.1:1/a/Android/\",\"http://127.0.0.1:1/b/Android/\"]}");
        // RemoteDownloadUrl is static, so it is cleared first and the assertion only sees the
        // value this boot sets.
        AssetDefine.RemoteDownloadUrl = null;

        GameObject boot = Program.Boot(data, Application.persistentDataPath);
        EngineLoop.RunFrames(2);

        Assert.NotNull(boot.GetComponent<Launcher>());
        Assert.Null(boot.GetComponent<WindowsLauncher>());
        Assert.Equal(new[] { "http://127.0.0.1:1/a/Android/", "http://127.0.0.1:1/a/Android/" }, XConfig.defaultConfig.testDownloadUrls);
        Assert.Equal("http://127.0.0.1:1/a/Android/", AssetDefine.RemoteDownloadUrl);
        Assert.False(XConfig.defaultConfig.isEditorModel);

        // A flag given twice on the command line still starts the game.
        System.Reflection.FieldInfo commandLine = typeof(System.Environment).GetField("s_commandLineArgs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        string[] saved = (string[])commandLine.GetValue(null);
        try
        {
            data = Run.DataFolder("{\"noPcStrup\":true,\"testDownloadUrls\":[\"http://127.0.0.1:1/a/Android/\"]}");
            boot = Program.Boot(data, Application.persistentDataPath, "WindowsLauncher", new[] { "-logFile", "a.log", "-logFile", "b.log" });
            EngineLoop.RunFrames(2);
            Assert.NotNull(boot.GetComponent<Launcher>());
        }
        finally
        {
            commandLine.SetValue(null, saved);
        }
    }

    [Fact]
    public void S2_TheViewListsTheServerVersionsRemembersTheLastChoiceAndEnterHandsOver()
    {
        int port = Run.FreePort();
        // Besides the two assetbundles_ folders, the listing has a parent link and a plain file;
        // the dropdown is expected to show only the two folders.
        string listing = "<a href=\"../\">up</a><a href=\"assetbundles_1.0.4/\">1.0.4</a><a href=\"assetbundles_1.0.5/\">1.0.5</a><a href=\"notes.txt\">n</a>";
        using (Run.Serve(port, path => path.TrimEnd('/') == "/tg2" ? listing : null))
        {
            // The listing is requested from /tg2, the part of this URL above the version folder,
            // which is the only path the server answers.
            string url = "http://127.0.0.1:" + port + "/tg2/assetbundles_1.0.5/Android/";
            string data = Run.DataFolder("{\"noPcStrup\":false,\"testDownloadUrls\":[\"" + url + "\",\"" + url + "\"]}");
            AssetDefine.RemoteDownloadUrl = null;
            // The remembered choice makes the view select the second entry, index 1.
            PlayerPrefs.SetString("last_selected_data", "assetbundles_1.0.5");

            GameObject boot = Program.Boot(data, Application.persistentDataPath);
            EngineLoop.Step();
            Transform view = boot.transform.Find("WindowsLauncher(Clone)");
            Dropdown dropdown = view.Find("Canvas/Dropdown").GetComponent<Dropdown>();
            Assert.True(EngineLoop.RunUntil(() => dropdown.options.Count > 0));

            Assert.Equal(new[] { "assetbundles_1.0.4", "assetbundles_1.0.5" }, dropdown.options.ConvertAll(o => o.text));
            Assert.Equal(1, dropdown.value);

            // A mouse click at the Enter button's place on the screen, through the view's input module.
            Vector2 enter = RectTransformUtility.WorldToScreenPoint(null, view.Find("Canvas/Dropdown/Button").position);
            Ui.Click(enter, enter);
            EngineLoop.RunFrames(2);

            // The chosen version keeps its folder, but Android is replaced by Windows as the
            // platform folder.
            string chosen = "http://127.0.0.1:" + port + "/tg2/assetbundles_1.0.5/Windows/";
            Assert.Equal(chosen, AssetDefine.RemoteDownloadUrl);
            Assert.Equal(new[] { chosen, chosen }, XConfig.defaultConfig.testDownloadUrls);
            Assert.NotNull(boot.GetComponent<Launcher>());
            Assert.Null(boot.GetComponent<WindowsLauncher>());
            Assert.Null(boot.transform.Find("WindowsLauncher(Clone)"));
            Assert.Equal("assetbundles_1.0.5", PlayerPrefs.GetString("last_selected_data"));
        }
    }
}
