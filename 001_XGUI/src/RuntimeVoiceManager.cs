/*
 * Records microphone audio, turns it into an MP3 and uploads it with a signed query string, and
 * downloads voice messages by id and plays them. UnityVoiceManager is the entry point. loginSdk
 * stores the player and server fields that go into the upload signature; until it runs, they are
 * empty strings. StopRecord saves the clip through RuntimeRecordManager, encodes it with
 * VoiceUtils.WaveToMP3 and hands the bytes to VoicePhpManager, whose coroutines run on
 * TimerManager and answer through callbacks. Results reach callers only through m_OnUploadFinish
 * and m_OnUploadFailed, which carry string codes such as "100", "101" and "102".
 * RuntimeVoiceManager is a lazily created, persistent MonoBehaviour that owns the AudioSource and
 * the play-complete timer.
 */
using UnityEngine;
using UnityEngine.Events;
using NAudio.Lame;
using NAudio.Wave;
using System.IO;
using System.Collections;
using System;
using SelneRo;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 播放语音类
/// </summary>
public class RuntimeVoiceManager : MonoBehaviour
{
    private static RuntimeVoiceManager _instance;
    /// <summary>
    /// Lazy singleton: the first access builds a GameObject and keeps it across scene loads. Awake
    /// runs inside AddComponent, so m_AudioSource already exists when the getter returns.
    /// </summary>
    public static RuntimeVoiceManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("RuntimeVoiceManager");
                _instance = go.AddComponent<RuntimeVoiceManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Scale factor passed to PlayOneShot. PlayVoice clamps it to the range 1 to 5 before each use,
    /// so values set outside that range are corrected only at play time.
    /// </summary>
    private float m_Volume = 1f;

    private AudioSource m_AudioSource;
    private AudioClip m_AudioClip;

    /// <summary>
    /// Fired by a timer that PlayVoice starts, not by the clip actually ending.
    /// </summary>
    private UnityAction m_OnPlayComplete;

    private void Awake()
    {
        m_AudioSource = gameObject.AddComponent<AudioSource>();
    }

    public void SetPlayComplete(UnityAction action)
    {
        m_OnPlayComplete = action;
    }
    /// <summary>
    /// Starts the clip as a one-shot at the scale m_Volume and schedules the completion callback.
    /// The delay is worked out from the caller's voiceSec, not from the clip's own length, which is
    /// only logged.
    /// </summary>
    public void PlayVoice(AudioClip clip, float voiceSec)
    {
        Debug.Log("PlayVoice");
        if (m_AudioSource == null)
        {
            return;
        }
        // The previous sound is stopped only when a clip is still held, that is, after a PlayVoice
        // that StopVoice has not cleared.
        if (m_AudioClip != null)
        {
            m_AudioSource.Stop();
            m_AudioClip = null;
        }
        m_AudioClip = clip;
        m_AudioSource.clip = m_AudioClip;
        // Example: after SetAudioVolume(0.5) the scale used is 1; after SetAudioVolume(7) it is 5.
        if (m_Volume < 1.0f)
        {
            // 设置最低音量
            m_Volume = 1.0f;
        }
        if (m_Volume > 5.0f)
        {
            // 设置最高音量
            m_Volume = 5.0f;
        }
        m_AudioSource.PlayOneShot(m_AudioClip, m_Volume);
        // Whole seconds plus one, kept between 2 and 8. Example: voiceSec 3.4 gives 4, 0.5 gives 1
        // and is raised to 2, and 12 gives 13 and is lowered to 8.
        int sec = (int)voiceSec + 1;
        Debug.Log("m_AudioClip.length = " + m_AudioClip.length);
        sec = Mathf.Clamp(sec, 2, 8);
        // Invoke looks up the method by its string name, so renaming OnPlayCommplete silently
        // stops the callback. StopVoice cancels this timer.
        Invoke("OnPlayCommplete", sec);
        Debug.Log("sec = " + sec);
    }

    void OnPlayCommplete()
    {
        Debug.Log("OnPlayCommplete");
        if (m_OnPlayComplete != null)
        {
            m_OnPlayComplete();
        }
    }

    public void StopVoice()
    {
        // CancelInvoke removes every pending Invoke on this component, so a stopped voice never
        // reports completion.
        CancelInvoke();
        if (m_AudioSource != null)
        {
            m_AudioSource.Stop();
            m_AudioClip = null;
        }
    }
    //设置播放音量
    public void SetAudioVolume(float vol)
    {

        // The AudioSource volume stays pinned at 1, and the requested value only becomes the
        // PlayOneShot scale on the next PlayVoice. Nothing is stored while there is no
        // AudioSource.
        if (m_AudioSource != null)
        {
            m_AudioSource.volume = 1.0f;
            m_Volume = vol;
        }
    }

    void OnDestroy()
    {
        // Reading UnityVoiceManager.instance creates that singleton if it does not exist yet.
        // Clearing both callbacks stops upload results from reaching listeners after this object
        // is gone.
        if (UnityVoiceManager.instance.m_OnUploadFailed != null)
        {
            UnityVoiceManager.instance.m_OnUploadFailed = null;
        }

        if (UnityVoiceManager.instance.m_OnUploadFinish != null)
        {
            UnityVoiceManager.instance.m_OnUploadFinish = null;
        }
    }
}

/// <summary>
/// Plain-class singleton, not a MonoBehaviour, so its coroutines go through TimerManager and audio
/// goes through RuntimeRecordManager or RuntimeVoiceManager.
/// </summary>
public class UnityVoiceManager
{
    /// <summary>
    /// Passed to m_OnUploadFinish. fid holds the server's voiceId, and second holds the recorded
    /// length in seconds.
    /// </summary>
    public class VoiceItem
    {
        public string content;
        public string fid;
        public float second;
    }

    private static UnityVoiceManager _instance;

    /// <summary>
    /// 目前只更新这两个回调
    /// </summary>
    public UnityAction<VoiceItem> m_OnUploadFinish;
    public UnityAction<string> m_OnUploadFailed;

    /// <summary>
    /// Fixed paths under persistentDataPath. Each new recording or download overwrites the same
    /// files.
    /// </summary>
    private string m_LocalRecordPath = Application.persistentDataPath + "/recording.wav";
    private string m_LocalMp3Path = Application.persistentDataPath + "/recording.mp3";
    private string m_DownFilePath = Application.persistentDataPath + "/download.mp3";

    private string m_strPlayerId = string.Empty;
    private string m_strPlayerName = string.Empty;
    private string m_strServerId = string.Empty;
    /// <summary>
    /// Compared with the requested fileId in DownVoice, together with m_CurrentTime, to reject a
    /// repeated request for the same id.
    /// </summary>
    public string m_CurrentVoiceId = string.Empty;

    private int AudioUserAuthorization = 0;

    /// <summary>
    /// Query template with its keys in alphabetical order. CreateUpUrlParam fills it, and the
    /// filled string, before "&amp;sign=", is exactly what gets hashed.
    /// </summary>
    public static string sf = "osCode={0}&platform={1}&playerId={2}&playerName={3}&project={4}&serverId={5}&time={6}";

    private float m_CurrentTime;
    /// <summary>
    /// Holds the pending permission coroutine so that a repeated request replaces it instead of
    /// stacking.
    /// </summary>
    Coroutine m_reqCoroutine;

    private UnityVoiceManager() { }
    public static UnityVoiceManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnityVoiceManager();
            }
            return _instance;
        }
    }
    /// <summary>
    /// 设置语音音量
    /// </summary>
    /// <param name="vol"></param>
    public void SetMicVolume(float vol)
    {
        Debug.Log("Set Audio Volume");
        RuntimeVoiceManager.instance.SetAudioVolume(vol);
    }

    /// <summary>
    /// 登录SDK获得个人信息
    /// </summary>
    /// <param name="jsonStr"></param>
    /// <param name="frequency"></param>
    public void loginSdk(string jsonStr, int frequency)
    {
        // Missing keys become empty strings. The frequency goes to RuntimeRecordManager and later
        // turns a sample count into seconds in StopRecord.
        Hashtable jsonData = MiniJsonExtensions.hashtableFromJson(jsonStr);
        m_strPlayerId = jsonData.ContainsKey("player_id") ? jsonData["player_id"].ToString() : "";
        m_strPlayerName = jsonData.ContainsKey("player_name") ? jsonData["player_name"].ToString() : "";
        m_strServerId = jsonData.ContainsKey("server_id") ? jsonData["server_id"].ToString() : "";
        RuntimeRecordManager.Instance.SetRecordFrequency(frequency);
    }

    /// <summary>
    /// 请求语音权限
    /// </summary>
    public int RequestPermissions()
    {
        return RequestAppPermissions();
    }

    /// <summary>
    /// Returns 0 when microphone permission is already granted. Otherwise it starts a request
    /// coroutine, after removing any earlier one, and returns -1; the user's answer is only logged.
    /// </summary>
    public int RequestAppPermissions()
    {
        if (!Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            Debug.Log("init RequestUserAuthorization");
            if (m_reqCoroutine != null)
            {
                TimerManager.DelCoroutine(m_reqCoroutine);
            }
            m_reqCoroutine = TimerManager.AddCoroutine(VoiceCoroutines());
            return -1;
        }
        return 0;
    }
    IEnumerator VoiceCoroutines()
    {
        // Waits for the platform permission prompt to finish before logging the resulting state.
        yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
        Debug.Log("Microphone Authorization State " + Application.HasUserAuthorization(UserAuthorization.Microphone));
    }

    /// <summary>
    /// 设置上传完成回调
    /// </summary>
    /// <param name="func"></param>
    public void SetHold(UnityAction<VoiceItem> func)
    {
        m_OnUploadFinish = func;
    }
    /// <summary>
    /// 设置上传错误回调
    /// </summary>
    /// <param name="func"></param>
    public void SetErrHold(UnityAction<string> func)
    {
        m_OnUploadFailed = func;
    }
    /// <summary>
    /// 播放结束回调
    /// </summary>
    public void SetPlayComplete(UnityAction onPlayComplete)
    {
        RuntimeRecordManager.Instance.SetPlayCompelete(onPlayComplete);
    }
    /// <summary>
    /// 开始录制语音
    /// </summary>
    public void StartRecord()
    {
        // The request runs in a coroutine, so the second check still sees the state at the time of
        // this call. Recording starts only on a later call, once permission has been granted.
        if (!Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            RequestPermissions();
        }
        if (!Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            return;
        }
        RuntimeRecordManager.Instance.StartRecord();
    }

    /// <summary>
    /// 结束录制语音，如果isUpload等于true，会自动上传到服务器
    /// </summary>
    /// <param name="isUpload"></param>
    public bool StopRecord(bool isUpload)
    {
        AudioClip clip = null;
        // Recording stops even when isUpload is false. pos is the recorded sample position, used
        // both to trim the WAV and to compute the duration.
        int pos = RuntimeRecordManager.Instance.StopRecord(out clip);
        if (!isUpload)
        {
            return false;
        }
        if (clip == null)
        {
            // A missing clip reports the same code "100" as a failed upload request.
            if (m_OnUploadFailed != null)
                m_OnUploadFailed("100");
            return false;
        }
        // The signature carries the current time, so it is created once per upload.
        string urlparam = CreateUpUrlParam();
        try
        {
            // The WAV is written first and then encoded to MP3. A failure in either step is only
            // logged: false is returned and no failure callback runs.
            RuntimeRecordManager.Instance.SaveToWav(clip, m_LocalRecordPath, pos);
            VoiceUtils.WaveToMP3(m_LocalRecordPath, m_LocalMp3Path);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            Debug.LogError(e.StackTrace);
            return false;
        }
        // The finished MP3 file is read back and becomes the raw request body.
        var bytes = File.ReadAllBytes(m_LocalMp3Path);
        UnityAction<string> response = (string str) =>
        {
            // PostVoice passes null only when the web request reported an error.
            if (str == null)
            {
                // The upload request failed.
                if (m_OnUploadFailed != null)
                    m_OnUploadFailed("100");
                return;
            }
            try
            {
                Hashtable jsonData = MiniJsonExtensions.hashtableFromJson(str);
                // The server signals success with code "1". Example: pos 48000 at a record
                // frequency of 16000 gives second = 3.
                if (jsonData["code"].ToString() == "1")
                {
                    VoiceItem item = new VoiceItem();
                    item.content = "This is Voice";
                    item.fid = jsonData["voiceId"].ToString();
                    item.second = pos / (float)RuntimeRecordManager.Instance.GetRecordFrequency();
                    m_OnUploadFinish(item);
                }
                else
                {
                    // Any other code is handed to the failure callback as it stands.
                    if (m_OnUploadFailed != null)
                    {
                        m_OnUploadFailed(jsonData["code"].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Malformed JSON or a missing key is only logged, and neither callback runs.
                Debug.LogError("UpLoadVoice Exception : " + e.Message);
            }

        };
        UpLoadVoice(urlparam, response, bytes);
        // True means the upload was started, not that it succeeded; the outcome arrives later
        // through the callbacks.
        return true;
    }

    /// <summary>
    /// 暂停播放
    /// </summary>
    public void StopVoice()
    {
        RuntimeVoiceManager.instance.StopVoice();
    }

    /// <summary>
    /// 下载语音
    /// </summary>
    /// <param name="fileId"></param>
    public void DownVoice(string fileId, float voiceSec)
    {
        // Rejects a request for the same id within one second of m_CurrentTime and reports code
        // "101".
        if (Time.time - m_CurrentTime <= 1.0f
            && m_CurrentVoiceId == fileId)
        {
            Debug.Log("only down one voice in 1s");
            if (m_OnUploadFailed != null)
            {
                m_OnUploadFailed("101");
            }
            return;
        }
        string p1 = CreateDownUrlParam(fileId);
        UnityAction<byte[]> response = (bytes) =>
        {
            // A null here means a network error or an empty body in VoicePhpManager.DownVoice, and
            // it is reported as "102".
            if (bytes == null)
            {
                Debug.LogError("down voice failed : " + fileId);
                if (m_OnUploadFailed != null)
                {
                    m_OnUploadFailed("102");
                }
                return;
            }
            // The bytes replace the single download file, which is then played with the caller's
            // duration.
            string path = m_DownFilePath;
            string directory = Path.GetDirectoryName(path);
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
            if (File.Exists(path)) File.Delete(path);
            Stream fs = File.Create(path);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
            fs.Dispose();
            PlayVoice( voiceSec);
        };
        DownLoadVoice(p1, response);
    }

    public void PlayVoice( float voiceSec)
    {
        // Always plays the shared download path, so it plays whatever was downloaded last.
        RuntimeRecordManager.Instance.PlayRecord(m_DownFilePath, voiceSec);
    }

    /// <summary>
    /// autoKey 为上传服务器时多赋予的签名字符串，作用未知
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string CreateDownUrlParam(string id)
    {
        // The sign is the MD5 of "voiceId=" plus the id, followed by the fixed signing suffix.
        string autoKey = MD5Utility.StringMd5("voiceId=" + id + "YOUR_SIGN_KEY");
        return string.Format("voiceId={0}&sign={1}", id, autoKey);
    }

    public string CreateUpUrlParam()
    {
        string osCode = "0";
        string platform = GameSdkData.platform;
        string playerId = m_strPlayerId;
        string playerName = m_strPlayerName;
        string project = "shouyou";
        string serverId = m_strServerId;
        // ToFileTime converts the local time to a UTC file time: a count of 100-nanosecond
        // intervals, written as decimal digits.
        string timeNow = DateTime.Now.ToFileTime().ToString();

        string paramStr = string.Format(sf, osCode, platform, playerId, playerName, project, serverId, timeNow);
        // The receiving side has to rebuild the exact same parameter string to check this hash, so
        // key order and formatting matter.
        string md5 = MD5Utility.StringMd5(paramStr + "YOUR_SIGN_KEY");
        return paramStr + "&sign=" + md5;
    }

    /// <summary>
    /// 上传语音数据Hash和 Param
    /// </summary>
    /// <param name="param"></param>
    /// <param name="response"></param>
    /// <param name="bytes"></param>
    public static void UpLoadVoiceJson(string param, UnityAction<string> response, byte[] bytes)
    {
        // The Json variants parse a JSON object and build a sorted, signed query through
        // GenServiceMessageVoice. The plain string variants send the string unchanged.
        Hashtable p = MiniJsonExtensions.hashtableFromJson(param);
        VoicePhpManager.SendVoice(p, response, bytes);
    }

    public static void UpLoadVoice(string paramStr, UnityAction<string> response, byte[] bytes)
    {
        VoicePhpManager.SendVoice(paramStr, response, bytes);
    }

    public static void DownLoadVoiceJson(string param, UnityAction<byte[]> response)
    {
        Hashtable p = MiniJsonExtensions.hashtableFromJson(param);
        VoicePhpManager.DownLoadVoice(p, response);
    }

    public static void DownLoadVoice(string paramStr, UnityAction<byte[]> response)
    {
        VoicePhpManager.DownLoadVoice(paramStr, response);
    }


    public void OnApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// 在有权限情况下调用一次即可
    /// </summary>
    /// <param name="vol"></param>
    public void SetSpeakerVolume(int vol)
    {
    }
    /// <summary>
    /// 设置录制语音最大时间 在有权限情况下调用一次即可
    /// </summary>
    /// <param name="time"></param>
    public void SetMaxMessageLength(int time)
    {

    }

}

public class VoicePhpManager
{
    public static string url_voice = "http://voice.example/sy_voice/upVoice.php";
    public static string url_voice_download = "http://voice.example/sy_voice/downVoice.php";

    /// <summary>
    /// Both overloads only queue the request coroutine on TimerManager, and the response arrives
    /// later through the callback.
    /// </summary>
    public static void SendVoice(Hashtable param, UnityAction<string> response, byte[] bytes)
    {
        string paramStr = VoiceUtils.GenServiceMessageVoice(param);
        TimerManager.AddCoroutine(PostVoice(paramStr, response, bytes));
    }

    public static void SendVoice(string paramStr, UnityAction<string> response, byte[] bytes)
    {
        TimerManager.AddCoroutine(PostVoice(paramStr, response, bytes));
    }

    public static void DownLoadVoice(Hashtable param, UnityAction<byte[]> response)
    {
        string paramStr = VoiceUtils.GenServiceMessageVoice(param);
        TimerManager.AddCoroutine(DownVoice(paramStr, response));
    }

    public static void DownLoadVoice(string paramStr, UnityAction<byte[]> response)
    {
        TimerManager.AddCoroutine(DownVoice(paramStr, response));
    }



    /// <summary>
    /// Parameters travel in the URL query and the audio travels as a raw octet-stream body.
    /// </summary>
    static System.Collections.IEnumerator PostVoice(string param, UnityAction<string> response, byte[] bytes)
    {
        string url = url_voice;
        UnityEngine.Debug.Log("PostVoice:" + url + "?" + param);
        UnityEngine.Networking.UnityWebRequest webRequest = new UnityEngine.Networking.UnityWebRequest(url + "?" + param, "POST");
        webRequest.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(bytes);
        webRequest.uploadHandler.contentType = "application/octet-stream";
        webRequest.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
        webRequest.SetRequestHeader("Content-Type", "application/octet-stream");
        yield return webRequest.SendWebRequest();
        // On a transport error the callback gets null. On a 404 only the text is logged and the
        // callback does not run. Otherwise the callback runs only when the body text is not empty.
        if (webRequest.error != null)
        {
            UnityEngine.Debug.Log("error" + webRequest.error);
            if (response != null)
                response(null);
        }
        else if (webRequest.responseCode == 404)
        {
            UnityEngine.Debug.Log("error 404 :\n" + webRequest.downloadHandler.text);
        }
        else if (response != null)
        {
            UnityEngine.Debug.Log("PostVoice response text \n " + webRequest.downloadHandler.text);
            if (!string.IsNullOrEmpty(webRequest.downloadHandler.text))
                response(webRequest.downloadHandler.text);
        }
    }

    /// <summary>
    /// Shared across calls: a new download aborts and disposes the request still in flight before
    /// starting its own.
    /// </summary>
    static UnityEngine.Networking.UnityWebRequest downVoice = null;
    static System.Collections.IEnumerator DownVoice(string param, UnityAction<byte[]> response)
    {
        if (downVoice != null)
        {
            downVoice.Abort();
            downVoice.Dispose();
            downVoice = null;
        }

        string url = url_voice_download;
        UnityEngine.Debug.Log(url + "?" + param);
        downVoice = UnityEngine.Networking.UnityWebRequest.Get(url + "?" + param);
        // The header is set on a GET that has no body.
        downVoice.SetRequestHeader(
       "Content-Type", "application/octet-stream");
        yield return downVoice.SendWebRequest();

        if (downVoice.error != null)
        {
            UnityEngine.Debug.Log("error" + downVoice.error);
            if (response != null)
                response(null);
        }
        else if (downVoice.responseCode == 404)
        {
            UnityEngine.Debug.Log("error 404 :\n" + downVoice.downloadHandler.text);
        }
        else if (response != null)
        {
            byte[] download = downVoice.downloadHandler.data;
            bool finish = downVoice.downloadHandler.isDone;
            UnityEngine.Debug.Log("下载语音结果：" + finish + "          字节长度：" + download.Length);
            // The callback gets the bytes only when the download is done and has data; every other
            // case hands it null.
            if (finish && download != null && download.Length > 0)
            {
                response(download);
            }
            else
            {
                UnityEngine.Debug.LogError("DownVoice isDone : " + finish);
                UnityEngine.Debug.LogError("DownVoice data : " + download);
                UnityEngine.Debug.LogError("DownVoice text : " + downVoice.downloadHandler.text);
                response(null);
            }
        }
    }

}
public static class VoiceUtils
{
    /// <summary>
    /// Escapes every value and drops entries whose escaped value is empty. It then sorts the keys
    /// with ArrayList's default comparer and joins them as "k=v&amp;k=v". The MD5 of that same
    /// string plus the signing suffix is added as parameter "99". Example: {b:"x y", a:"1"} gives
    /// "a=1&amp;b=xy&amp;99=" followed by the hash. Keys that are not strings throw an
    /// InvalidCastException in the foreach.
    /// </summary>
    public static string GenServiceMessageVoice(Hashtable hashTab)
    {
        //通用参数
        Hashtable paramValues = new Hashtable();
        ArrayList keys = new ArrayList();
        foreach (string key in hashTab.Keys)
        {
            string value = EscapeURLExt(hashTab[key].ToString());
            if (!string.IsNullOrEmpty(value))
            {
                paramValues.Add(key, value);
                keys.Add(key);
            }
        }
        keys.Sort();
        string ParamValuesStr = "";
        string md5Str = "";
        for (int index = 0; index < keys.Count; index++)
        {
            if (index == keys.Count - 1)
            {
                ParamValuesStr += keys[index] + "=" + paramValues[keys[index]];
            }
            else
            {
                ParamValuesStr += keys[index] + "=" + paramValues[keys[index]] + "&";
            }
            // md5Str holds the same text as ParamValuesStr, built with the separator on the other
            // side.
            if (index == 0)
            {
                md5Str += keys[index] + "=" + paramValues[keys[index]];
            }
            else
            {
                md5Str += "&" + keys[index] + "=" + paramValues[keys[index]];
            }
        }
        md5Str += "YOUR_SIGN_KEY";
        ParamValuesStr += "&99=" + MD5Utility.StringMd5(md5Str);
        return ParamValuesStr;
    }

    /// <summary>
    /// 对url进行连接
    /// </summary>
    public static string EscapeURLExt(string text)
    {
        // First strips special sequences, then keeps ASCII letters and digits as they are and
        // percent-encodes every other character in uppercase. Example: "é" becomes "%C3%A9", and
        // "a.b" stays "a.b".
        text = ReplaceSpecialCharExt(text);
        string str = "";
        for (int i = 0; i < text.Length; i++)
        {
            if (isNumberChar(text[i]))
            {
                str += text[i].ToString();
            }
            else
            {
                str += UrlEncode(text[i].ToString()).ToUpper();
            }
        }
        return str;
    }

    /// <summary>
    /// 清除url中的特殊字符
    /// </summary>
    public static string ReplaceSpecialCharExt(string str)
    {
        // Removes each entry in turn, including the literal text "%3D", "%3A" and "%2F". Example:
        // "a=b c" becomes "abc".
        string[] oldValue = new string[] { "<", ">", " ", "=", "*", "%3D", "%3A", "%2F", "\n" };
        for (int i = 0; i < oldValue.Length; i++)
        {
            str = str.Replace(oldValue[i], string.Empty);
        }
        return str;
    }

    /// <summary>
    /// 是否是字母或数字
    /// </summary>
    public static bool isNumberChar(char text)
    {
        // True only for ASCII letters and digits; the name's "Number" covers letters as well.
        if ((text >= 'a' && text <= 'z') || (text >= 'A' && text <= 'Z') || (text >= '0' && text <= '9'))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// php的urlencode方法
    /// </summary>
    public static string UrlEncode(string str)
    {
        // ".", "-" and "_" pass through unchanged. Any other character becomes "%" plus the
        // lowercase hex of each of its UTF-8 bytes, without zero padding; EscapeURLExt uppercases
        // the result afterwards. Example: "+" gives "%2b".
        if (!PHPSpecialChar(str))
        {
            StringBuilder sb = new StringBuilder();
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                sb.Append(@"%" + Convert.ToString(byStr[i], 16));
            }
            return sb.ToString();
        }
        return str;
    }

    /// <summary>
    /// php的特殊符号，这些符号不需要转换16进制
    /// </summary>
    public static bool PHPSpecialChar(string str)
    {
        string[] CS = new string[] { ".", "-", "_" };
        for (int i = 0; i < CS.Length; i++)
        {
            if (str == CS[i])
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Scales by 32767 and clamps. Examples: 0.5 gives 16383, 1.2 gives 39320 and is clamped to
    /// 32767, and -1.0 gives -32767. output must be at least as long as input, or an
    /// ArgumentException is thrown.
    /// </summary>
    public static void ToShortArray(this float[] input, short[] output)
    {
        if (output.Length < input.Length)
        {
            throw new ArgumentException("in: " + input.Length + ", out: " + output.Length);
        }

        for (var index = 0; index < input.Length; index++)
        {
            var value = (int)(input[index] * short.MaxValue);

            if (value < short.MinValue)
            {
                output[index] = short.MinValue;
            }
            else if (value > short.MaxValue)
            {
                output[index] = short.MaxValue;
            }
            else
            {
                output[index] = (short)value;
            }
        }
    }
    /// <summary>
    /// Converts only the first length samples, dividing by 32767, so -32768 maps slightly below
    /// -1.0. Both arrays must hold at least length items.
    /// </summary>
    public static void ToFloatArray(this short[] input, float[] output, int length)
    {
        if (output.Length < length || input.Length < length)
        {
            throw new ArgumentException();
        }

        for (var index = 0; index < length; index++)
        {
            output[index] = input[index] / (float)0x7FFF;
        }
    }


    /// <summary>
    /// Compresses with BZip2. Closing the BZip2 stream flushes it first, and MemoryStream.ToArray
    /// still works after Close.
    /// </summary>
    public static byte[] CompressByteToByte(byte[] inputBytes)
    {
        MemoryStream outStream = new MemoryStream();
        Stream gzipStream = new ICSharpCode.SharpZipLib.BZip2.BZip2OutputStream(outStream);
        try
        {
            gzipStream.Write(inputBytes, 0, inputBytes.Length);
        }
        finally
        {
            gzipStream.Close();
            outStream.Close();
        }
        return outStream.ToArray(); ;
    }

    /// <summary>
    /// Reads the BZip2 data in chunks into a memory stream until Read returns 0, then returns the
    /// collected bytes.
    /// </summary>
    public static byte[] DecompressByteToByte(byte[] inputBytes)
    {
        MemoryStream inputStream = new MemoryStream(inputBytes);
        Stream gzip = new ICSharpCode.SharpZipLib.BZip2.BZip2InputStream(inputStream);
        byte[] buffer = new byte[gzip.Length];
        int dgzipCount = 0;
        MemoryStream ms = new MemoryStream();
        while ((dgzipCount = gzip.Read(buffer, 0, buffer.Length)) != 0)
            ms.Write(buffer, 0, dgzipCount);
        gzip.Close();
        inputStream.Close();
        return ms.ToArray();
    }


    /// <summary>
    /// Reads the WAV format from the file header and encodes it with LAME, using the ABR_32 preset
    /// by default. The using blocks finish and close the MP3 before StopRecord reads it back.
    /// </summary>
    public static void WaveToMP3(string waveFileName, string mp3FileName, LAMEPreset bitRate = LAMEPreset.ABR_32)
    {
        using (var reader = new WaveFileReader(waveFileName))
        using (var writer = new LameMP3FileWriter(mp3FileName, reader.WaveFormat, bitRate))
            reader.CopyTo(writer);
    }

    /// <summary>
    /// Same conversion with the WAV taken from memory. The MemoryStream wraps the given array and
    /// is not disposed here.
    /// </summary>
    public static void WaveToMP3(byte[] bytes, string mp3FileName, LAMEPreset bitRate = LAMEPreset.ABR_32)
    {
        MemoryStream ms = new MemoryStream(bytes);
        using (var reader = new WaveFileReader(ms))
        using (var writer = new LameMP3FileWriter(mp3FileName, reader.WaveFormat, bitRate))
            reader.CopyTo(writer);
    }
}

public class AndroidPermission : MonoBehaviour
{
    static Action<bool> SDWriteCsharpCallLua;
    void Start()
    {

    }
    void onRequestPermissionsResult(string args)
    {

    }

    /// <summary>
    /// The argument is compared, as text, with the request codes 100, 200 and 300; only code 100
    /// leads to a call, to RequestPermissions.
    /// </summary>
    void onActivityResult(string args)
    {
        int GranteSystemSettingRequestCode = 100;
        int JumpToAppDetailsSettingRequestCode = 200;
        int JumpToSystemShareRequestCode = 300;
        Debug.Log("Adnroid.onActivityResult +=" + args);

        if (args == GranteSystemSettingRequestCode.ToString())
        {
            RequestPermissions();
        }
        else if (args == JumpToAppDetailsSettingRequestCode.ToString())
        {

        }
        else if (args == JumpToSystemShareRequestCode.ToString())
        {

        }
    }

    public static void RequestPermissions()
    {

    }
    public static int RequestPhonePermission()
    {
        return -1;
    }
}
