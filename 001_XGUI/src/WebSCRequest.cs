/*
 * Wraps UnityWebRequest for the client. Each public entry point builds a URL, and sometimes a
 * body, from XConfig base URLs or XWebUtility helpers. It then hands a private coroutine to
 * TimerManager.AddCoroutine and returns at once. Every coroutine follows the same pattern: start a
 * Stopwatch when a timeout is given, send the request, then either poll each frame or yield the
 * operation. On an error string it calls errAction, otherwise it decodes the result for response,
 * and it disposes the request on every exit. Text replies from the data coroutines are
 * URL-unescaped and then Regex-unescaped before delivery. MultiFilePost and PostMultiFileCoroutine
 * share two static lists that the coroutine fills and clears.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using XLua;
using UnityEngine;
using UnityEngine.Networking;
using System.Text.RegularExpressions;

public class WebSCRequest
{   
    //请求响应类型
    public delegate void ResponseAction(string data);
    /// <summary>
    /// TimeOut is reported when the Stopwatch passes the timeout before the request finishes;
    /// Request is reported when the finished request has a non-empty error string.
    /// </summary>
    public enum ErrorType     
    {
        Request,
        TimeOut,
    }
    public delegate void ResponseImagAction(byte[] byteArray);
    /// <summary>
    /// The handler receives the request object itself, and every coroutine disposes it right after
    /// the callback returns, so handlers must read status or error text during the call.
    /// </summary>
    public delegate void ErrorAction(ErrorType etype, UnityWebRequest uwr);

    //网络请求
    public static void NGet(Hashtable param, string portType, string portName, ResponseAction response, ErrorAction errAction, int timeout = -1, bool isVerify = false)
    {
        //上传统计数据请求Get
        string urlParam = XWebUtility.GenUrlParam(param);
        // The base URL depends on the pair: with portType "client", portName "report_step" uses
        // centerUrlTest, "step_record" uses monitorAppUrl, and anything else uses centerUrl.
        string center = string.Empty;
        if (portName == "report_step" && portType == "client")//上报步骤数据到test服
        {
            center = XConfig.defaultConfig.centerUrlTest;
        }
        else if (portName == "step_record" && portType == "client")//渠道用户统计数据请求
        {
            center = XConfig.defaultConfig.monitorAppUrl; 
        }
        else
        {
            center = XConfig.defaultConfig.centerUrl;
        }
        StringBuilder sb = new StringBuilder();
        // For example, base C, portType "client", portName "login" and urlParam "a=1" give
        // "C/client/login?a=1".
        sb.AppendFormat("{0}/{1}/{2}?{3}", center, portType, portName,urlParam);
        // The sign is the MD5 of the exact urlParam text followed by a fixed string. It is
        // appended as the last query parameter, so urlParam must not change after hashing.
        string sign = string.Format("&sign={0}",MD5Utility.StringMd5(urlParam + "YOUR_SIGN_KEY")) ; 
        sb.Append(sign);
        XLogger.DEBUG(string.Format("WebSCRequest::GenSCParameters. {0}", sb));
        // notDecompress is passed as false, so the reply bytes go through XWebUtility.Decompress
        // before unescaping.
        TimerManager.AddCoroutine(DefaultRequestCoroutine(sb.ToString(), response, errAction, timeout, false, null, isVerify));
    }

    /// <summary>
    /// 请求
    /// </summary>
    /// <param name="param"></param>
    /// <param name="response"></param>
    public static void Get(Hashtable param, string portType, string portName, ResponseAction response, ErrorAction errAction, int timeout = -1,bool isVerify = false)
    {
        // GenSCParameters receives portType and portName and returns the part appended to the
        // base. Unlike NGet, this method adds no sign itself and has no separate base for
        // "step_record".
        string url = XWebUtility.GenSCParameters(param, portType, portName);

        string center = string.Empty;

        
        if (portName == "report_step" && portType == "client")
        {
            center = XConfig.defaultConfig.centerUrlTest + url;
        }
        else
        {
            center = XConfig.defaultConfig.centerUrl + url;
        }

        TimerManager.AddCoroutine(DefaultRequestCoroutine(center, response, errAction, timeout, false, null, isVerify));
    }
    /// <summary>
    /// Same URL rule as Get but reads a LuaTable. A non-null sendImage makes
    /// DefaultRequestCoroutine send a POST of those raw bytes instead of a GET.
    /// </summary>
    public static void LGet(LuaTable param, string portType, string portName, ResponseAction response, ErrorAction errAction, int timeout = -1, byte[] sendImage = null, bool isVerify = false)
    {
        string url = XWebUtility.GenSCParameters(param, portType, portName);
        string center = string.Empty;
        if (portType == "client" && portName == "report_step")
        {
            center = XConfig.defaultConfig.centerUrlTest + url;
        }
        else
        {
            center = XConfig.defaultConfig.centerUrl + url;
        }
        
        TimerManager.AddCoroutine(DefaultRequestCoroutine(center, response, errAction, timeout, false, sendImage, isVerify));
    }

    /// <summary>
    /// 获取平台数据
    /// </summary>
    /// <param name="content"></param>
    /// <param name="url"></param>
    /// <param name="response"></param>
    public static void LCPDataGet(string content, string url, ResponseAction response, ErrorAction errAction = null, int timeout = -1)
    {
        // Sends a POST: content is UTF-8 encoded as a JSON body, and DefaultSendCoroutine reads
        // the reply without decompression.
        byte[] bodyData = System.Text.Encoding.UTF8.GetBytes(content);

        UnityWebRequest uwr = new UnityWebRequest(url, "POST");
        uwr.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyData);
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Content-Type", "application/json");

        TimerManager.AddCoroutine(DefaultSendCoroutine(uwr, response, errAction, timeout));
    }

    public static void LCPDataPCPost(string content, string url, string secretKey, ResponseAction response, ErrorAction errAction = null, int timeout = -1)
    {
        byte[] bodyData = System.Text.Encoding.UTF8.GetBytes(content);

        UnityWebRequest uwr = new UnityWebRequest(url, "POST");
        uwr.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyData);
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Content-Type", "application/json");
        // The signature header is the MD5 of the body text followed by secretKey, computed from
        // the same string that is encoded and sent.
        uwr.SetRequestHeader("signature", MD5Utility.StringMd5(content + secretKey));
        uwr.SetRequestHeader("version", "1.0");

        TimerManager.AddCoroutine(DefaultSendCoroutine(uwr, response, errAction, timeout));
    }

    public static void LC2UrlGet(LuaTable param, string url, ResponseAction response, ErrorAction errAction = null, int timeout = -1)
    {
        // Only the table is passed, so the result is used purely as a query string. notDecompress
        // is true, so the reply is read as text.
        string urlParam = XWebUtility.GenSCParameters(param);
        url = string.Format("{0}?{1}", url, urlParam);
        XLogger.DEBUG(string.Format("LC2UrlGet WebSCRequest::GenSCParameters. {0}", url));

        TimerManager.AddCoroutine(DefaultRequestCoroutine(url, response, errAction, timeout, true));
    }

    /// <summary>
    /// Takes an already formatted query string. An empty param still yields a trailing "?".
    /// </summary>
    public static void LC2UrlGet(string url, string param, ResponseAction response, ErrorAction errAction = null, int timeout = -1)
    {
        url = string.Format("{0}?{1}", url, param);
        XLogger.DEBUG(string.Format("LC2UrlGet WebSCRequest::GenSCParameters. {0}", url));

        TimerManager.AddCoroutine(DefaultRequestCoroutine(url, response, errAction, timeout, true));
    }

    /// <summary>
    /// Opens the address in the external handler via Application.OpenURL; there is no callback.
    /// With nonuseParam true the url is opened unchanged and param is ignored.
    /// </summary>
    public static void LC2OpenUrl(LuaTable param, string url, bool nonuseParam = false)
    {
        if (!nonuseParam)
        {
            string urlParam = XWebUtility.GenSCParameters(param);
            url = string.Format("{0}?{1}", url, urlParam);
        }
        XLogger.DEBUG(string.Format("LC2OpenUrl WebSCRequest::GenSCParameters. {0}", url));

        Application.OpenURL(url);
    }

    /// <summary>
    /// "?param" is added only when param is non-empty, so the url is opened as given otherwise.
    /// </summary>
    public static void LC2OpenUrl(string url, string param = "")
    {
        if (!string.IsNullOrEmpty(param))
        {
            url = string.Format("{0}?{1}", url, param);
        }
        XLogger.DEBUG(string.Format("LC2OpenUrl WebSCRequest::GenSCParameters. {0}", url));

        Application.OpenURL(url);
    }

    /// <summary>
    /// Runs requests built by the caller. timeout is in milliseconds, and any value of zero or
    /// below waits without limit by yielding the async operation.
    /// </summary>
    private static IEnumerator DefaultSendCoroutine(UnityWebRequest uwr, ResponseAction response, ErrorAction errAction = null, int timeout = -1)
    {
        Stopwatch sw = null;
        if (timeout > 0)
        {
            sw = Stopwatch.StartNew();
        }
        var async = uwr.SendWebRequest();
        if (sw != null)
        {
            // The check runs once per frame, so the real wait can exceed the timeout by up to a
            // frame. With timeout 5000, the first frame seen after 5000 ms reports TimeOut and
            // disposes the request.
            while (!async.isDone)
            {
                if (sw.ElapsedMilliseconds > timeout)
                {
                    sw.Stop();
                    if (null != errAction)
                    {
                        errAction(ErrorType.TimeOut, uwr);
                    }
                    uwr.Dispose();
                    yield break;
                }
                yield return 0;
            }
        }
        else
        {
            yield return async;
        }

        // A non-empty error string after completion is treated as failure, and response is never
        // called in that case.
        if (!string.IsNullOrEmpty(uwr.error))
        {
            UnityEngine.Debug.Log(uwr.error);
            if (null != errAction)
            {
                errAction(ErrorType.Request, uwr);
            }
            uwr.Dispose();
            yield break;
        }
        
        if (response != null)
        {
            if (uwr.downloadHandler.data != null)
            {
                string rs = Encoding.Default.GetString(uwr.downloadHandler.data);
                UnityEngine.Debug.Log(rs);
                rs = UnityWebRequest.UnEscapeURL(rs);
                rs = Regex.Unescape(rs);
                response(rs);
            }
            else
            {
                // With no downloaded data, response still receives a string, the empty one.
                response("");
            }
        }

   
        uwr.Dispose();
    }

    /// <summary>
    /// Shared static buffers: MultiFilePost clears both and fills tempfileBytelist, and
    /// PostMultiFileCoroutine adds to formData and clears both at each exit.
    /// </summary>
    public static List<byte[]> tempfileBytelist = new List<byte[]>();
    public static List<IMultipartFormSection> formData = new List<IMultipartFormSection>();

    public static void MultiFilePost(LuaTable param, string portType, string portName, LuaTable fileTable, ResponseAction response, ErrorAction errAction, int timeout = -1)
    {
        tempfileBytelist.Clear();
        formData.Clear();
        string urlParam = XWebUtility.GenImageParameters(param, true);
        string url = string.Format("{0}/{1}/{2}?{3}", XConfig.defaultConfig.centerUrl, portType, portName, urlParam);
        // Only the byte arrays are kept and the table keys are dropped. The coroutine later names
        // the sections by their position in this list.
        fileTable.ForEach<string, byte[]>((key, value) => { tempfileBytelist.Add(value); });
        TimerManager.AddCoroutine(PostMultiFileCoroutine(url, response, errAction, tempfileBytelist, timeout));
    }

    public static void GetImage(LuaTable param, ResponseImagAction response, ErrorAction errAction, int timeout = -1)
    {
        string urlParam = XWebUtility.GenImageParameters(param);
        // The URL is s_UploadImageUrl directly followed by "downImage.php?", so the base must
        // already end with a separator.
        TimerManager.AddCoroutine(GetImageCoroutine(string.Format("{0}downImage.php?{1}", XWebUtility.s_UploadImageUrl, urlParam), response, errAction, timeout));
    }

    public static void PostImage(LuaTable param, byte[] byteArray, ResponseAction response, ErrorAction errAction, int timeout = -1)
    {
        string urlParam = XWebUtility.GenImageParameters(param);
        TimerManager.AddCoroutine(PostImageCoroutine(string.Format("{0}upImage.php?{1}", XWebUtility.s_UploadImageUrl, urlParam), byteArray, response, errAction, timeout));
    }

    //请求数据公共接口
    private static IEnumerator DefaultRequestCoroutine(string url, ResponseAction response, ErrorAction errAction, int timeout  = -1, bool notDecompress = false, byte [] sendImage = null,bool isVerify = false)
    {
        if (isVerify)
        {  
            if(!url.Contains("https"))
            {
                url = url.Replace("http", "https");
            }
        }

        UnityWebRequest uwr = null;
        // A null sendImage gives a plain GET. Otherwise the bytes are posted as they are, with a
        // multipart content type on both the handler and the header.
        if (sendImage == null)
        {
            uwr = UnityWebRequest.Get(url);
        }
        else {
            uwr = new UnityWebRequest(url, "POST");
            uwr.uploadHandler = (UploadHandler)new UploadHandlerRaw(sendImage);
            uwr.uploadHandler.contentType = "multipart/form-data";
            uwr.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();
            uwr.SetRequestHeader("Content-Type", "multipart/form-data");
        }

        Stopwatch sw = null;
        if (timeout > 0)
        {
            sw = Stopwatch.StartNew();
        }

        var async = uwr.SendWebRequest();

        if (sw != null)
        {
            while (!async.isDone)
            {
                if (sw.ElapsedMilliseconds > timeout)
                {
                    sw.Stop();
                    if (null != errAction)
                    {
                        errAction(ErrorType.TimeOut, uwr);
                    }
                    uwr.Dispose();
                    yield break;
                }
                yield return 0;
            }
        }
        else
        {
            // Without a timeout the coroutine resumes only when the operation is done, however
            // long that takes.
            yield return async;
        }

        if (!string.IsNullOrEmpty(uwr.error))
        {
            if (null != errAction)
            {
                errAction(ErrorType.Request, uwr);
            }
            uwr.Dispose();
            yield break;
        }
        if (response != null)
        {
            string rs = "";
            // LC2UrlGet passes true and the text is taken directly; NGet, Get and LGet pass false,
            // so the raw bytes are decompressed first.
            if (notDecompress)
            {
                rs = uwr.downloadHandler.text;
            }
            else
            {
                rs = XWebUtility.Decompress(uwr.downloadHandler.data);
            }
            rs = UnityWebRequest.UnEscapeURL(rs);
            rs = Regex.Unescape(rs);
            response(rs);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// Reuses GetImageCoroutine, so response receives the raw downloaded bytes of any file.
    /// </summary>
    public static void DownloadFile(LuaTable param, string url, ResponseImagAction response, ErrorAction errAction, int timeout = -1)
    {
        string urlParam = XWebUtility.GenImageParameters(param);
        TimerManager.AddCoroutine(GetImageCoroutine(url + "?" + urlParam, response, errAction, timeout));
    }

    //上传图片公共接口
    private static IEnumerator PostImageCoroutine(string url, byte[] byteArray, ResponseAction response, ErrorAction errAction, int timeout = -1)
    {
        // The reply text is handed to response as it is, without the unescaping done by the data
        // coroutines.
        UnityWebRequest uwr = new UnityWebRequest(url, "POST");
        uwr.uploadHandler = (UploadHandler)new UploadHandlerRaw(byteArray);
        uwr.uploadHandler.contentType = "multipart/form-data";
        uwr.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Content-Type", "multipart/form-data");

        Stopwatch sw = null;
        if (timeout > 0)
        {
            sw = Stopwatch.StartNew();
        }

        var async = uwr.SendWebRequest();
        if (sw != null)
        {
            while (!async.isDone)
            {
                if (sw.ElapsedMilliseconds > timeout)
                {
                    sw.Stop();
                    if (null != errAction)
                    {
                        errAction(ErrorType.TimeOut, uwr);
                    }
                    uwr.Dispose();
                    yield break;
                }
                yield return 0;
            }
        }
        else
        {
            yield return async;
        }

        if (!string.IsNullOrEmpty(uwr.error))
        {
            if (null != errAction)
            {
                errAction(ErrorType.Request, uwr);
            }
            uwr.Dispose();
            yield break;
        }
        if (response != null)
        {
            response(uwr.downloadHandler.text);
        }
        uwr.Dispose();
    }

    //上传多文件公共接口
    private static IEnumerator PostMultiFileCoroutine(string url, ResponseAction response, ErrorAction errAction, List<byte[]> byteArrays = null, int timeout = -1, bool notDecompress = false)
    {
        UnityEngine.Debug.Log("url:" + url);

        UnityWebRequest uwr;
        // A null or empty list falls back to a GET of the same url.
        if (byteArrays == null || byteArrays.Count <= 0)
        {
            uwr = UnityWebRequest.Get(url);
        }
        else
        {
            for (int i = 0; i < byteArrays.Count; ++i)
            {
                // Sections are named "0", "1" and so on, in list order.
                formData.Add(new MultipartFormDataSection(i.ToString(), byteArrays[i]));
            }
            // UnityWebRequest.Post with a section list builds a multipart form body.
            uwr = UnityWebRequest.Post(url, formData);
        }


        Stopwatch sw = null;
        if (timeout > 0)
        {
            sw = Stopwatch.StartNew();
        }

        var async = uwr.SendWebRequest();
        if (sw != null)
        {
            while (!async.isDone)
            {
                if (sw.ElapsedMilliseconds > timeout)
                {
                    sw.Stop();
                    if (null != errAction)
                    {
                        errAction(ErrorType.TimeOut, uwr);
                    }
                    // Both shared lists are cleared on every exit path, so the next MultiFilePost
                    // starts from empty lists.
                    tempfileBytelist.Clear();
                    formData.Clear();
                    uwr.Dispose();
                    yield break;
                }
                yield return 0;
            }
        }
        else
        {
            yield return async;
        }

        if (!string.IsNullOrEmpty(uwr.error))
        {
            if (null != errAction)
            {
                errAction(ErrorType.Request, uwr);
            }
            tempfileBytelist.Clear();
            formData.Clear();
            uwr.Dispose();
            yield break;
        }
        if (response != null)
        {
            string rs = "";
            if (notDecompress)
            {
                rs = uwr.downloadHandler.text;
            }
            else
            {
                rs = XWebUtility.Decompress(uwr.downloadHandler.data);
            }
            rs = UnityWebRequest.UnEscapeURL(rs);
            rs = Regex.Unescape(rs);
            response(rs);
        }
        formData.Clear();
        tempfileBytelist.Clear();
        uwr.Dispose();
    }

    //请求数据公共接口
    private static IEnumerator GetImageCoroutine(string url, ResponseImagAction response, ErrorAction errAction, int timeout = -1)
    {
        // Image and file downloads are a GET, and the reply is passed on as bytes with no text
        // decoding.
        UnityWebRequest uwr = UnityWebRequest.Get(url);
        UnityWebRequestAsyncOperation async = null;

        Stopwatch sw = null;
        if (timeout > 0)
        {
            sw = Stopwatch.StartNew();
        }
        
        async = uwr.SendWebRequest();

        if (sw != null)
        {
            while (!async.isDone)
            {
                if (sw.ElapsedMilliseconds > timeout)
                {
                    sw.Stop();
                    if (null != errAction)
                    {
                        errAction(ErrorType.TimeOut, uwr);
                    }
                    uwr.Dispose();
                    yield break;
                }
                yield return 0;
            }
        }
        else
        {
            yield return async;
        }

        if (!string.IsNullOrEmpty(uwr.error))
        {
            if (null != errAction)
            {
                errAction(ErrorType.Request, uwr);
            }
            uwr.Dispose();
            yield break;
        }
        UnityEngine.Debug.Log(uwr.downloadHandler.data);
        UnityEngine.Debug.Log(uwr.downloadHandler.text);
        
        if (response != null)
        {
            // response gets the byte array as downloaded, or null when the handler holds no data.
            response(uwr.downloadHandler.data);
        }
        uwr.Dispose();
    }

}
