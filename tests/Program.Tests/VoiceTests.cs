/*
 * Runs the voice path end to end against a local HTTP service. A download is fetched and played,
 * and its end is reported. A microphone recording is uploaded and comes back with an id and a
 * length. Error replies reach the error callback with a separate code for upload and download. The
 * WAV writer's bytes are checked field by field. Wav builds a mono 16-bit PCM file in memory that
 * the service returns as the download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// C4: voice messages downloaded, played and reported at their end; the WAV writer.
public class VoiceTests
{
    /// <summary>
    /// Writes the 44-byte header and then the samples, little-endian. The RIFF size is 36 plus the
    /// data bytes. The byte rate is the frequency times 2 and the block align is 2, since each mono
    /// sample takes two bytes. For example, 8000 samples give 16000 data bytes and a 16044-byte
    /// file.
    /// </summary>
    internal static byte[] Wav(short[] samples, int frequency)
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

    // A voice service on a free port that answers every request with the reply given and keeps what it was asked.
    private static IDisposable VoiceService(byte[] reply, List<string> asked, out string url)
    {
        Run.DataFolder("{}");
        int port = Run.FreePort();
        url = "http://127.0.0.1:" + port + "/sy_voice/";
        // Every request's path and query is recorded in order, so a test can check exactly how
        // many calls were made and with what parameters.
        return Run.Serve(port, pathAndQuery =>
        {
            asked.Add(pathAndQuery);
            return reply;
        });
    }

    [Fact]
    public void C4_ADownloadedVoicePlaysAndReportsItsEndAfterItsSecondsPlusOne()
    {
        List<string> asked = new List<string>();
        using (VoiceService(Wav(new short[8000], 8000), asked, out string url))
        {
            VoicePhpManager.url_voice_download = url + "downVoice.php";
            float ended = -1f;
            // The completion callback stores the time it ran; -1 means it has not run yet.
            UnityVoiceManager.instance.SetPlayComplete(() => ended = Time.time);

            AudioSource source = RuntimeVoiceManager.instance.GetComponent<AudioSource>();
            float started = -1f;
            // The clip is one second long (8000 samples at 8000 Hz). The 3.2 passed here is what
            // sets the wait, and the end is expected about four seconds after playback starts.
            UnityVoiceManager.instance.DownVoice("abc", 3.2f);

            // started is taken on the first frame the source plays, so the measured span leaves
            // out the download time.
            Assert.True(EngineLoop.RunUntil(() =>
            {
                if (started < 0f && source.isPlaying)
                {
                    started = Time.time;
                }
                return ended >= 0f;
            }, 20f));
            Assert.Equal(new[] { "/sy_voice/downVoice.php?" + UnityVoiceManager.instance.CreateDownUrlParam("abc") }, asked);
            // The query carries voiceId and a sign, the MD5 of the same parameter text with a
            // fixed key string appended.
            Assert.Equal("voiceId=abc&sign=" + MD5Utility.StringMd5("voiceId=abcYOUR_SIGN_KEY"), UnityVoiceManager.instance.CreateDownUrlParam("abc"));
            Assert.Equal(8000, source.clip.samples);
            Assert.InRange(ended - started, 3.95f, 4.05f);
        }
    }

    [Fact]
    public void C4_ASecondRecordedFromTheMicrophoneIsUploadedAndReportedWithItsLength()
    {
        List<string> asked = new List<string>();
        using (VoiceService(System.Text.Encoding.UTF8.GetBytes("{\"code\":1,\"voiceId\":\"v7\"}"), asked, out string url))
        {
            VoicePhpManager.url_voice = url + "upVoice.php";
            UnityVoiceManager.VoiceItem uploaded = null;
            UnityVoiceManager.instance.SetHold(item => uploaded = item);

            UnityVoiceManager.instance.StartRecord();
            // Sixty frames of recording are expected to give a clip of one second, which is
            // checked to two decimal places against the reported length.
            EngineLoop.RunFrames(60);
            Assert.True(UnityVoiceManager.instance.StopRecord(true));

            Assert.True(EngineLoop.RunUntil(() => uploaded != null));
            // The upload is a single request whose query begins with osCode=0.
            Assert.StartsWith("/sy_voice/upVoice.php?osCode=0&", Assert.Single(asked));
            Assert.Equal("v7", uploaded.fid);
            Assert.Equal(1f, uploaded.second, 2);
        }
    }

    [Fact]
    public void C4_AnUploadOrDownloadTheServiceAnswersWithAnErrorIsReportedAsFailed()
    {
        List<string> asked = new List<string>();
        // A null reply makes every request fail, so both the upload and the download end in the
        // error callback.
        using (VoiceService(null, asked, out string url))
        {
            VoicePhpManager.url_voice = url + "upVoice.php";
            VoicePhpManager.url_voice_download = url + "downVoice.php";
            string failed = "";
            UnityVoiceManager.instance.SetErrHold(code => failed += code + ";");

            UnityVoiceManager.instance.StartRecord();
            EngineLoop.RunFrames(10);
            Assert.True(UnityVoiceManager.instance.StopRecord(true));
            Assert.True(EngineLoop.RunUntil(() => failed != "", 5f));
            UnityVoiceManager.instance.DownVoice("abc", 1f);
            // A length over 4 means a second code has arrived, since the first is "100;".
            Assert.True(EngineLoop.RunUntil(() => failed.Length > 4, 5f));

            // Upload failure reports 100 and download failure 102. The download starts only after
            // the upload error has come in, so the order is fixed.
            Assert.Equal("100;102;", failed);
            Assert.Equal(2, asked.Count);
        }
    }

    [Fact]
    public void C4_TheWavWriterWritesSixteenBitPcmAfterTheRiffHeader()
    {
        Run.DataFolder("{}");
        AudioClip clip = AudioClip.Create("voice", 4, 1, 8000, false);
        // The samples 0, 0.5, -0.5 and 1 are scaled by 32767 and truncated to 0, 16383, -16383 and
        // 32767, which are the little-endian byte pairs checked below.
        clip.SetData(new[] { 0f, 0.5f, -0.5f, 1f }, 0);
        string path = Path.Combine(Application.persistentDataPath, "recording.wav");

        RuntimeRecordManager.Instance.SaveToWav(clip, path, -1);

        byte[] wav = File.ReadAllBytes(path);
        // Four 16-bit samples make 8 data bytes after the 44-byte header. The RIFF size field
        // holds 36 + 8 = 44, and the data size field holds 8.
        Assert.Equal(52, wav.Length);
        Assert.Equal(44, BitConverter.ToInt32(wav, 4));
        Assert.Equal(8000, BitConverter.ToInt32(wav, 24));
        Assert.Equal(8, BitConverter.ToInt32(wav, 40));
        Assert.Equal(new byte[] { 0x00, 0x00, 0xFF, 0x3F, 0x01, 0xC0, 0xFF, 0x7F }, wav[44..]);
    }
}

