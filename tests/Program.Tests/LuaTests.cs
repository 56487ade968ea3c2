/*
 * Runs Lua through the same start path as the game, with script sources written by each test.
 * Run.Lua writes the named files and boots, which runs the main function. Each test then reads Lua
 * globals back, sometimes after stepping the engine loop so that timers, scene loads and
 * coroutines can finish. One test boots from a data folder whose scripts come from a code bundle
 * instead of loose files.
 */
using System.Collections.Generic;
using System.IO;
using AssetManagement;
using UnityEngine;
using Xunit;

// L1-L5: Lua as the start joins it, Launcher -> LuaEnvironment -> LuaMain, with the tests' own game scripts.
public class LuaTests
{
    [Fact]
    public void L1_TheVmBootsWithTheClassHelperLivesAcrossASceneLoadAndShutsDownWithItsGameObject()
    {
        List<string> log = Run.CaptureLog();
        GameObject boot = Run.Lua("game/main.lua", @"
            local A = class('A')
            function A:ctor(x) self.x = x end
            local B = class(A, 'B')
            return { main = function()
                RESULT = B(3).x .. ' ' .. B.__className .. ' ' .. tostring(B.base == A)
                print_info('info from Lua')
                CS.UnityEngine.SceneManagement.SceneManager.LoadScene('Next')
                CS.TimerManager.AddTimer(function() LOADED = CS.UnityEngine.SceneManagement.SceneManager.GetActiveScene().name end, 0.2, 1)
            end }");

        // B(3).x gives 3 through A's constructor, B.__className is the name given to class, and
        // B.base is the class it derives from.
        Assert.Equal("3 B true", Run.Global<string>("RESULT"));
        // print_info lines reach the Unity log with a "[Lua]: " prefix.
        Assert.Contains("[Lua]: info from Lua", log);
        EngineLoop.RunFrames(20);
        // The timer fires 0.2 s after the scene load, so its reading shows the VM outlived the
        // load.
        Assert.Equal("Next", Run.Global<string>("LOADED"));

        Object.Destroy(boot);
        EngineLoop.Step();
        // Destroying the boot object shuts down the VM after one more step.
        Assert.Null(LuaEnvironment.Instance.LuaEnv);
    }

    [Fact]
    public void L2_RequireReadsTheLuaFolderAndABundleWithoutModifyRecord()
    {
        Run.Lua("game/main.lua", "local m = require 'game.util.mod' return { main = function() FROM_FOLDER = m.v end }",
            "game/util/mod.lua", "return { v = 7 }");
        // The dotted module name is read from game/util/mod.lua in the Lua folder.
        Assert.Equal(7, Run.Global<int>("FROM_FOLDER"));

        // The code bundle in the built-in assets, "UnityFS" then a zip of the scripts; bundle mode from the settings.
        try
        {
            string data = Run.DataFolder("{\"noPcStrup\":true,\"testDownloadUrls\":[\"http://127.0.0.1:1/a/Android/\"],\"assetBundleMode\":true}");
            Run.Bundle(Path.Combine(data, "StreamingAssets", AssetDefine.RuntimePlatformPath, LuaLoader.s_LuaAssetBundleName),
                "game.config.zh_cn.bytes", "return {}",
                "game.require.bytes", "local M = {progress = 1, progressText = ''} function M.start() end return M",
                "game.main.bytes", "return { main = function() FROM_BUNDLE = require('game.bundled').v end }",
                "game.bundled.bytes", "return { v = 'bundled' }");
            Program.Boot(data, Application.persistentDataPath);
            Assert.True(Run.LuaReady());
            Assert.Equal("bundled", Run.Global<string>("FROM_BUNDLE"));
        }
        finally
        {
            // assetBundleMode is static, so it is reset here or later tests would also read
            // scripts from the bundle.
            Launcher.assetBundleMode = false;
        }
    }

    [Fact]
    public void L3_LuaMainRunsTheGameMainAfterTheRequireModuleIsReady()
    {
        Run.Lua("game/main.lua", "return { main = function() MAIN_RAN = 'main' end, main_editor = function() MAIN_RAN = 'editor' end }");

        // The game main runs; main_editor is not chosen.
        Assert.Equal("main", Run.Global<string>("MAIN_RAN"));
        Assert.Equal(10f, LuaEnvironment.Instance.initProgress);
        Assert.Equal("ready", LuaEnvironment.Instance.initProgressText);
    }

    [Fact]
    public void L4_LuaCallsWrappedAndReflectedTypesAndHandsOverFunctionsAsDelegates()
    {
        List<string> log = Run.CaptureLog();
        Run.Lua("game/main.lua", @"return { main = function()
            local motion = CS.SelneRo.Fight.BaseMotion(CS.UnityEngine.GameObject('motion').transform)
            motion.mEnable = true
            motion:Stop()
            STOPPED = motion.mEnable
            BYTES = CS.XUtility.FormatBytes(1536)
            CS.TimerManager.AddTimer(function() FIRED = CS.UnityEngine.Time.time end, 0.5, 1)
            CS.TimerManager.AddTimer(function() error('boom in a timer') end, 0.2, 1)
        end }");

        Assert.False(Run.Global<bool>("STOPPED"));
        // 1536 bytes divided by 1024 is 1.5, written with two decimals and a KB unit.
        Assert.Equal("1.50 KB", Run.Global<string>("BYTES"));
        EngineLoop.RunFrames(40);
        // The 0.5 s timer still fires after the 0.2 s timer raised a Lua error, so one failing
        // timer does not stop the others.
        Assert.InRange(Run.Global<float>("FIRED"), 0.5f, 0.6f);
        // The Lua error is logged, not thrown out of the loop.
        Assert.Contains(log, line => line.Contains("boom in a timer"));
    }

    [Fact]
    public void L4_AWrappedOverloadSendsAnyLuaNumberToTheVolumeAsXLuaWould()
    {
        Run.Lua("game/main.lua", "return { main = function() end }");
        // The clip file is empty, yet PlayAudio still creates a source and gives back an id.
        File.WriteAllBytes(Path.Combine(Application.dataPath, "hit.wav"), new byte[0]);
        LuaEnvironment.Instance.LuaEnv.DoString(@"
            local group = CS.UnityEngine.GameObject('sfx'):AddComponent(typeof(CS.XAudioGroup))
            BY_VOLUME = group:PlayAudio('hit.wav', 1)
            VOLUME = group.transform:GetChild(0):GetComponent(typeof(CS.UnityEngine.AudioSource)).volume
            BY_VOLUME_AND_DELAY = group:PlayAudio('hit.wav', 1, 0.25)");

        // An integer is a volume, not the cguid of PlayAudio(string, int, ...) that would answer -1.
        Assert.True(Run.Global<int>("BY_VOLUME") > 0);
        Assert.True(Run.Global<int>("BY_VOLUME_AND_DELAY") > 0);
        // The integer 1 became the source's volume.
        Assert.Equal(1f, Run.Global<float>("VOLUME"));
    }

    [Fact]
    public void L5_LocalisedTextComesFromLuaAndLuaCoroutineCallsBackAfterTheWait()
    {
        // get_lan is defined as a global by the language config file, and GetLanguage calls it.
        Run.Lua("game/config/zh_cn.lua", "function get_lan(id) return 'L' .. id end return {}",
            "game/main.lua", @"return { main = function()
                local runner = CS.UnityEngine.GameObject('runner'):AddComponent(typeof(CS.LuaCoroutine))
                runner:YieldAndCallback(CS.UnityEngine.WaitForSeconds(1), function() WAITED = CS.UnityEngine.Time.time end)
            end }");

        // 'L' .. 5 gives "L5".
        Assert.Equal("L5", CSharpLuaInterface.GetLanguage(5));
        // The wait has not ended yet right after boot.
        Assert.Null(Run.Global<object>("WAITED"));
        // 70 frames pass the one-second wait, and the callback runs within 0.2 s of it.
        EngineLoop.RunFrames(70);
        Assert.InRange(Run.Global<float>("WAITED"), 1f, 1.2f);
    }

    [Fact]
    public void L5_TheStorySystemsGameInterfaceCallsTheLocalPlayerAndDispatchesActionsToLua()
    {
        Run.Lua("game/main.lua", @"return { main = function()
            FightRoleData = { localPlayer = { hit = function(self, a, b) GOT = tostring(self == FightRoleData.localPlayer) .. ' ' .. a .. ' ' .. b end } }
            EventDefine = { OPEN = 12 }
            Dispatcher = { dispatchEvent = function(e, t) LAST = e .. ' ' .. tostring(t.isCSCall) .. ' ' .. t.actionCode end }
        end }");

        // The named method is called on FightRoleData.localPlayer with that player as self,
        // followed by the array's items, which gives "true 1 a".
        XSInterface.gameInterface.CallEntityFunction("hit", new object[] { 1, "a" });
        // "OPEN" is looked up in EventDefine, giving event 12. The action code arrives in a table
        // flagged isCSCall.
        XSInterface.gameInterface.DoLuaAction(3.5, "OPEN");

        Assert.Equal("true 1 a", Run.Global<string>("GOT"));
        Assert.Equal("12 true 3.5", Run.Global<string>("LAST"));
    }
}
