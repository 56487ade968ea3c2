/*
 * Records from the first microphone through a lazily created singleton, plays voice files back,
 * and writes clips as 16-bit PCM WAV files. StartRecord opens a non-looping clip of up to
 * maxLength seconds at Frequency Hz. StopRecord reads the sample position reached and ends the
 * device, and SaveToWav takes that position to trim the clip. Playback by path loads the file in a
 * coroutine run by TimerManager and hands the decoded clip to RuntimeVoiceManager.
 */
using UnityEngine;
using System;
using System.Collections;

using System.IO;
using System.Text;

public static class ExtendUtility
{
    public static void CopyTo(this Stream input, Stream output)
    {
        // Copies in 16 KB chunks until Read returns 0, which marks the end of input; each write
        // uses only the bytes actually read.
        byte[] buffer = new byte[16 * 1024];
        int bytesRead;
 
        while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, bytesRead);
        }
    }
}

public class RuntimeRecordManager
{
    static RuntimeRecordManager _instance;

    string deviceName;
    public bool IsRecording = false;
    /// <summary>
    /// Size of the canonical WAV header: reserved as zero bytes before the samples and overwritten
    /// once the data length is known.
    /// </summary>
    const int HEADS = 44; 

    /// <summary>
    /// Recording length cap in seconds; with looping off, the clip holds at most maxLength ×
    /// Frequency samples, e.g. 10 × 8000 = 80000.
    /// </summary>
    int maxLength = 10;
    int Frequency = 8000;
    AudioClip audioClip = null;
    string m_LastRecordName = "";

    static RuntimeRecordManager() {}
    private RuntimeRecordManager()
    {
        Start_Game();
    }

    public static RuntimeRecordManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RuntimeRecordManager();
            }
            return _instance;
        }
    }
    
    void Start_Game()
    {
        deviceName = GetDevice();
        Debug.Log("deviceName:" + deviceName);
    }

    public void SetRecordFrequency(int frequency)
    {
        this.Frequency = frequency;
    }

    public int GetRecordFrequency()
    {
        return this.Frequency;
    }

    string GetDevice()
    {
        string[] devices = Microphone.devices;      //获得设备列表  
        if (devices.Length > 0)   
            return devices[0];
        return "";
    }
    
    public AudioClip StartRecord()
    {
        Debug.Log("StartRecord:" + deviceName + " " + Time.time);

        if (string.IsNullOrEmpty(deviceName))
            deviceName = GetDevice();
        if(IsRecording || string.IsNullOrEmpty(deviceName))
        {
            Debug.Log("IsRecording now or deviceName is null");
            return audioClip;
        }
        Microphone.End(null);
        audioClip = Microphone.Start(deviceName, false, maxLength, Frequency); /*开始录音*/
        IsRecording = true;
        return audioClip;
    }

    public int StopRecord(out AudioClip clip)
    {
        Debug.Log("StopRecord" + Time.time.ToString());
        clip = null;
        if(!IsRecording || string.IsNullOrEmpty(deviceName))
        {
            Debug.Log("no audio recording now");
            return 0;
        }
        // Position is read before End so it reflects the samples captured so far; a zero result
        // means nothing was recorded and no clip is returned.
        int pos = Microphone.GetPosition(deviceName);
        Microphone.End(deviceName);
        Debug.Log("StopRecord pos=" + pos);
        IsRecording = false;
        if (pos == 0)
        { 
            clip = null; 
            return 0;
        }
        clip = audioClip;
        return pos;
    }
    
    public IEnumerator ReadAudioClip(string path, float voiceSec)
    {
        Debug.Log("ReadWav=" + path);
        string filepath = "file:///" + path;
        if (!File.Exists(path))
        {
            Debug.LogError("path not found:" + path);
            yield break;
        }
        Debug.Log("filepath:"+ filepath);
        UnityEngine.Networking.UnityWebRequest web = UnityEngine.Networking.UnityWebRequestMultimedia.GetAudioClip(filepath, AudioType.MPEG);
        // The coroutine suspends until the local file request completes, then decodes its content
        // as an MPEG clip.
        yield return web.SendWebRequest();
        AudioClip clip = UnityEngine.Networking.DownloadHandlerAudioClip.GetContent(web);
        if (clip != null)
        {
            PlayRecord(clip, voiceSec);
        }
        else
        {
            Debug.Log("playclip null");
        }
    }

    Coroutine voiceCoroutine;
    public void PlayRecord(string name, float voiceSec)
    {
        Debug.Log("WriteWav:" + name);
        // Cancels the previous load, so only the most recent request reaches playback.
        if (voiceCoroutine != null)
            TimerManager.DelCoroutine(voiceCoroutine);
        voiceCoroutine = TimerManager.AddCoroutine(ReadAudioClip(name, voiceSec));
    }

    public void PlayRecord(AudioClip clip, float voiceSec)
    {
        RuntimeVoiceManager.instance.PlayVoice(clip, voiceSec);
    }

    public void SetPlayCompelete(UnityEngine.Events.UnityAction action)
    {
        RuntimeVoiceManager.instance.SetPlayComplete(action);
    }
    
    /// <summary>
    /// format 16bit PCM wav
    /// </summary>
    public void SaveToWav(AudioClip clip, string path, int samplePosition)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        // CreateNew fails on an existing file, which is why any old file is deleted first;
        // WriteData closes the stream.
        FileStream stream = new FileStream(path, FileMode.CreateNew);
        WriteData(stream, clip, samplePosition);
    }

    void WriteData(FileStream stream, AudioClip clip, int samplePosition = -1)
    {
        byte emptyByte = new byte();

        // Placeholder header so sample data starts at byte 44; the real header is written over it
        // after the samples.
        for (int i = 0; i < HEADS; i++)
        {
            stream.WriteByte(emptyByte);
        }
        float[] samples = null;
        // -1 means the whole clip; otherwise only the first samplePosition values are read, as
        // returned by StopRecord.
        if (samplePosition == -1)
        {
            samples = new float[clip.samples];
        }
        else
        {
            samples = new float[samplePosition];
        }
        clip.GetData(samples, 0);
        Byte[] outData = new byte[samples.Length * 2];
        int rescaleFactor = 32767;

        for (int i = 0; i < samples.Length; i++)
        {
            // Scales each float sample to a signed 16-bit value and stores its two bytes in order,
            // e.g. 0.5 gives (short)16383.5 = 16383.
            byte[] temshort = System.BitConverter.GetBytes((short)(samples[i] * rescaleFactor));
            outData[i * 2] = temshort[0];
            outData[i * 2 + 1] = temshort[1];
        }
        stream.Write(outData, 0, outData.Length);

        int frequency=clip.frequency;
        int channels = clip.channels;
        int samples_count = 0;
        if (samplePosition == -1)
        {
            samples_count = clip.samples;
        }
        else
        {
            samples_count = samplePosition;
        }

        stream.Seek(0, SeekOrigin.Begin);
        Byte[] bytes = Encoding.ASCII.GetBytes("RIFF");
        stream.Write(bytes, 0, 4);
        // The RIFF size counts everything after its first eight bytes; only the first four bytes
        // of this long are written.
        bytes = BitConverter.GetBytes(stream.Length - 8);
        stream.Write(bytes, 0, 4);
        bytes = new byte[1];
        bytes = System.Text.Encoding.ASCII.GetBytes("WAVE");
        stream.Write(bytes, 0, 4);
        bytes = System.Text.Encoding.ASCII.GetBytes("fmt ");
        stream.Write(bytes, 0, 4);
        bytes = BitConverter.GetBytes(16);
        stream.Write(bytes, 0, 4);
        bytes = BitConverter.GetBytes((ushort)1);
        stream.Write(bytes, 0, 2);
        bytes = BitConverter.GetBytes(Convert.ToUInt16(channels));
        stream.Write(bytes, 0, 2);
        bytes = BitConverter.GetBytes(frequency);
        stream.Write(bytes, 0, 4);
        // Byte rate and block align follow from 2 bytes per sample, e.g. 8000 Hz mono gives 16000
        // bytes per second and block align 2; 8000 samples then give a data size of 16000 and a
        // RIFF size of 16036.
        bytes = BitConverter.GetBytes(frequency * channels*2);
        stream.Write(bytes, 0, 4);
        bytes = BitConverter.GetBytes((ushort)(channels*2));
        stream.Write(bytes, 0, 2);
        bytes = BitConverter.GetBytes(16);
        stream.Write(bytes, 0, 2);
        bytes = System.Text.Encoding.ASCII.GetBytes("data");
        stream.Write(bytes, 0, 4);
        bytes = BitConverter.GetBytes(samples_count * 2*channels);
        stream.Write(bytes, 0, 4);

        stream.Close();
        Debug.Log(" OK ");
    }
    
}
