using System;
using System.IO;
using UnityEngine;
using Xunit;

// C4: voice messages downloaded, played and reported at their end; the WAV writer.
public class VoiceTests
{
    private static byte[] Wav(short[] samples, int frequency)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(new[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' });
        writer.Write(36 + samples.Length * 2);
        writer.Write(new[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E', (byte)'f', (byte)'m', (byte)'t', (byte)' ' });
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(frequency);
        writer.Write(frequency * 2);
        writer.Write((short)2);
        writer.Write((short)16);
        writer.Write(new[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' });
        writer.Write(samples.Length * 2);
        foreach (short sample in samples)
        {
            writer.Write(sample);
        }
        return stream.ToArray();
    }

    [Fact]
    public void C4_ADownloadedVoicePlaysAndReportsItsEndAfterItsSecondsPlusOne()
    {
        Run.DataFolder("{}");
        int port = Run.FreePort();
        string requested = null;
        using (Run.Serve(port, pathAndQuery =>
        {
            requested = pathAndQuery;
            return Wav(new short[8000], 8000);
        }))
        {
            VoicePhpManager.url_voice_download = "http://127.0.0.1:" + port + "/sy_voice/downVoice.php";
            float ended = -1f;
            UnityVoiceManager.instance.SetPlayComplete(() => ended = Time.time);

            AudioSource source = RuntimeVoiceManager.instance.GetComponent<AudioSource>();
            float started = -1f;
            UnityVoiceManager.instance.DownVoice("abc", 3.2f);

            Assert.True(EngineLoop.RunUntil(() =>
            {
                if (started < 0f && source.isPlaying)
                {
                    started = Time.time;
                }
                return ended >= 0f;
            }, 20f));
            Assert.Equal("/sy_voice/downVoice.php?" + UnityVoiceManager.instance.CreateDownUrlParam("abc"), requested);
            Assert.Equal("voiceId=abc&sign=" + MD5Utility.StringMd5("voiceId=abcYOUR_SIGN_KEY"), UnityVoiceManager.instance.CreateDownUrlParam("abc"));
            Assert.Equal(8000, source.clip.samples);
            Assert.InRange(ended - started, 3.95f, 4.05f);
        }
    }

    [Fact]
    public void C4_TheWavWriterWritesSixteenBitPcmAfterTheRiffHeader()
    {
        Run.DataFolder("{}");
        AudioClip clip = AudioClip.Create("voice", 4, 1, 8000, false);
        clip.SetData(new[] { 0f, 0.5f, -0.5f, 1f }, 0);
        string path = Path.Combine(Application.persistentDataPath, "recording.wav");

        RuntimeRecordManager.Instance.SaveToWav(clip, path, -1);

        byte[] wav = File.ReadAllBytes(path);
        Assert.Equal(52, wav.Length);
        Assert.Equal(44, BitConverter.ToInt32(wav, 4));
        Assert.Equal(8000, BitConverter.ToInt32(wav, 24));
        Assert.Equal(8, BitConverter.ToInt32(wav, 40));
        Assert.Equal(new byte[] { 0x00, 0x00, 0xFF, 0x3F, 0x01, 0xC0, 0xFF, 0x7F }, wav[44..]);
    }
}

// C3: the mixer volumes and the group playback, as Lua drives them.
public class AudioTests
{
    [Fact]
    public void C3_ATweenedVolumeEndsAtTheNewValueAndARandomCycleGroupPlaysOneOfItsNames()
    {
        Run.Lua("game/main.lua", "return { main = function() end }");
        File.WriteAllBytes(Path.Combine(Application.dataPath, "wind.wav"), new byte[0]);
        File.WriteAllBytes(Path.Combine(Application.dataPath, "rain.wav"), new byte[0]);
        // The mixer as its load leaves it in the asset cache.
        Run.Cached("SelneRoAudioMixer.mixer", new UnityEngine.Audio.AudioMixer("SelneRoAudioMixer", "Master", "Master/Music"));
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

        Assert.Equal(1, Run.Global<int>("COUNT"));
        Assert.Contains(Run.Global<string>("PLAYING"), new[] { "wind.wav", "rain.wav" });
        EngineLoop.RunFrames(40);
        Assert.InRange(AudioManager.GetVolume("Music"), -19f, -11f);
        EngineLoop.RunFrames(60);
        Assert.Equal(-20f, AudioManager.GetVolume("Music"));
        Assert.Equal(-20f, AudioManager.GetSaveVolume("Music"));
    }
}
