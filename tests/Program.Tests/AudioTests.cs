/*
 * Drives the audio manager through Lua, the way the game would. Each test boots a main script that
 * does nothing, writes the mixer file and short silent clips into the data folder, and runs Lua
 * that initialises the manager and adds groups. It then steps the engine loop until the Lua has
 * set its globals. Last, it checks those globals, the mixer's volumes and the audio sources that
 * each group creates as its children.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using XGUI;
using Xunit;

// C3: the mixer, its groups and volumes (set and tweened), and clips that play for the length of their files.
public class AudioTests
{
    [Fact]
    public void C3_TheMixerFileGivesGroupsAndVolumesAndClipsPlayForTheirFilesLength()
    {
        Run.Lua("game/main.lua", "return { main = function() end }");
        Run.WriteFiles(Application.dataPath, "SelneRoAudioMixer.mixer", Run.Mixer);
        // 4000 silent samples at 8000 a second make a half-second clip, which is what the 0.5 to
        // 0.6 s range below expects.
        File.WriteAllBytes(Path.Combine(Application.dataPath, "long.wav"), VoiceTests.Wav(new short[4000], 8000));
        // 2400 samples at 8000 a second give the 0.3 s length checked below.
        File.WriteAllBytes(Path.Combine(Application.dataPath, "click.wav"), VoiceTests.Wav(new short[2400], 8000));
        LuaEnvironment.Instance.LuaEnv.DoString(@"
            local AudioManager = CS.AudioManager
            local runner = CS.UnityEngine.GameObject('audio'):AddComponent(typeof(CS.LuaCoroutine))
            runner:YieldAndCallback(AudioManager.Init(), function()
                MUSIC = AudioManager.AddGroup('music', 'Music', typeof(CS.XAudioGroup))
                GUI = AudioManager.AddGroup('Effect_GUIOther', 'Effect_GUIOther', typeof(CS.XAudioGroup))
                AudioManager.SetVolume('Music', -10)
                MUSIC.onAudioFinish = function(name) ENDED = CS.UnityEngine.Time.unscaledTime end
                STARTED = CS.UnityEngine.Time.unscaledTime
                MUSIC:PlayAudio('long.wav', 0.8, 0)
            end)");

        // ENDED is set only by the music group's finish callback, so this waits for the whole clip
        // to play. RunUntil gives false if that never happens.
        Assert.True(EngineLoop.RunUntil(() => Run.Global<object>("ENDED") != null));
        Assert.True(AudioManager.isInitSuccessful);
        Assert.Equal(-10f, AudioManager.GetVolume("Music"));
        // The measured gap includes up to one frame step on each side, which is why the range
        // reaches past the 0.5 s of the file.
        Assert.InRange(Run.Global<float>("ENDED") - Run.Global<float>("STARTED"), 0.5f, 0.6f);

        // A click on the button plays its sound in the GUI group.
        RectTransform canvas = Ui.Canvas(false);
        // The button plays its clip through its own XButtonMusic; normalMusicName names the clip
        // file in the data folder.
        Ui.Child(canvas, "Button", new Vector2(200, 100), typeof(Image), typeof(Button), typeof(XButtonMusic)).GetComponent<XButtonMusic>().normalMusicName = "click.wav";
        Ui.Click(new Vector2(640, 360), new Vector2(640, 360));
        XAudioGroup gui = Run.Global<XAudioGroup>("GUI");
        // The source is created after the click, so this waits until one exists under the GUI
        // group and is playing.
        Assert.True(EngineLoop.RunUntil(() => gui.GetComponentInChildren<AudioSource>() != null && gui.GetComponentInChildren<AudioSource>().isPlaying));
        AudioSource click = gui.GetComponentInChildren<AudioSource>();
        // The clip is named after its file without the extension.
        Assert.Equal("click", click.clip.name);
        Assert.Equal(0.3f, click.clip.length, 3);
        Assert.Same(AudioManager.GetMixerGroup("Effect_GUIOther"), click.outputAudioMixerGroup);
    }

    [Fact]
    public void C3_ATweenedVolumeEndsAtTheNewValueAndARandomCycleGroupPlaysOneOfItsNames()
    {
        Run.Lua("game/main.lua", "return { main = function() end }");
        Run.WriteFiles(Application.dataPath, "SelneRoAudioMixer.mixer", Run.Mixer);
        // Each clip is 8000 samples at 8000 a second, one second long.
        File.WriteAllBytes(Path.Combine(Application.dataPath, "wind.wav"), VoiceTests.Wav(new short[8000], 8000));
        File.WriteAllBytes(Path.Combine(Application.dataPath, "rain.wav"), VoiceTests.Wav(new short[8000], 8000));
        LuaEnvironment.Instance.LuaEnv.DoString(@"
            CS.TimerManager.AddCoroutine(CS.AudioManager.Init())
            CS.TimerManager.AddTimer(function()
                CS.AudioManager.SetVolume('Music', -10)
                CS.AudioManager.SetTweenVolume('Music', -20, 1)
            end, 0.1, 1)
            local group = CS.UnityEngine.GameObject('ambient'):AddComponent(typeof(CS.XAudioRandomCycleGroup))
            local names = CS.System.Array.CreateInstance(typeof(CS.System.String), 2)
            names:SetValue('wind.wav', 0)
            names:SetValue('rain.wav', 1)
            group:PlayAudio(names)
            COUNT = group.AudioCount
            PLAYING = group.transform:GetChild(0).name");

        // Only one of the two names plays at a time, and which one is random, so the child's name
        // may be either.
        Assert.Equal(1, Run.Global<int>("COUNT"));
        Assert.Contains(Run.Global<string>("PLAYING"), new[] { "wind.wav", "rain.wav" });
        // After 40 frames the tween, which starts 0.1 s in and lasts 1 s, is partway done, so the
        // volume lies strictly between the two ends.
        EngineLoop.RunFrames(40);
        Assert.InRange(AudioManager.GetVolume("Music"), -19f, -11f);
        EngineLoop.RunFrames(60);
        // By 100 frames the tween has ended, and it lands exactly on -20.
        Assert.Equal(-20f, AudioManager.GetVolume("Music"));
        // The tweened value is also the saved volume, not only the live one.
        Assert.Equal(-20f, AudioManager.GetSaveVolume("Music"));
    }
}
