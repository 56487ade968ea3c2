/*
 * Captures the screen into a texture, writes it or other textures as PNG or JPG files into a
 * shared photograph folder, and loads images by file name through a queue of UnityWebRequest
 * downloads that hand out textures and sprites. A lazily created singleton component owns all of
 * these coroutines. After ApplyScreenCapturer finishes, it fires onCaptureEvent, and only then do
 * GetScreenCapturer, CacheScreenCapturer and SetCompressTexture2D have a texture in curCapturer to
 * work on. Image loads go through StartLoadQuaueImage, which checks a by-name cache, builds a file
 * URL from the folder and pushes LoadQuaueImage entries onto a queue that QueueLoadImage
 * coroutines drain one download at a time.
 */
using AssetManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// 描述：系统图片截图管理类（截屏回去后使用相关API进行转换即可解决Ios黑屏问题  如果对截图有正常需求 可以通过最后调用Gabge进行GC）
/// </summary>
public class ImageExtensionUtil : MonoBehaviour
{
    /// <summary>
    /// One image download keyed by name. OnDownLoad fetches url as a texture. On error it reports
    /// null to onComplete; on success it stores the texture and reports it to onComplete and, as a
    /// sprite with a centred pivot, to CSharpCallLua.
    /// </summary>
    public class LoadQuaueImage
    {
        public string url { get; set; }
       public Action<string, Texture2D> onComplete { get; private set; }
       public Texture2D texture2D { get; set; }
        public string name { get; private set; }
       public Action<string, Sprite> CSharpCallLua { get; private set; }
        public LoadQuaueImage(string url, string name, Action<string,Sprite> csharpCallLua = null, Action<string, Texture2D> onComplete = null)
        {
            this.url = url;
            this.onComplete = onComplete;
            this.name = name;
            this.CSharpCallLua = csharpCallLua;
        }
        
        public void OnBeginLoadImg()
        {
           
        }

        public void OnDownLoadError(UnityWebRequest webRequest)
        {
            if (onComplete != null)
                onComplete(name, null);
            Debug.LogError(string.Format("DownLoadError error +={0}", webRequest.error));
        }
        public void OnDownLoadFinish(UnityWebRequest webRequest)
        {
            // The DownloadHandlerTexture(true) set in OnDownLoad makes this texture readable.
            // Storing it on the entry lets StartLoadQuaueImage serve later requests for the same
            // name from memory.
            var texture = ((DownloadHandlerTexture)webRequest.downloadHandler).texture;

            this.texture2D = texture;
            if (onComplete != null)
                onComplete(name, texture);
            if (null != CSharpCallLua) {
                if (null != this.texture2D) {
                    var rtr = new Rect(0, 0, this.texture2D.width, this.texture2D.height);
                    Sprite sprite = Sprite.Create(this.texture2D, rtr, new Vector2(0.5f, 0.5f));
                    this.CSharpCallLua(name,sprite);
                }
            }
        }
        public IEnumerator OnDownLoad()
        {
            OnBeginLoadImg();
            // An empty url returns before any request is made, so neither callback runs for it.
            if (string.IsNullOrEmpty(url))
                yield break;
            Debug.Log( "请求加载的URL +=" + url);
            //1 使用UnityWebRequestTexture 方式
            using (UnityWebRequest webRequest = new UnityWebRequest(url))
            {
                webRequest.downloadHandler = new DownloadHandlerTexture(true);
                yield return webRequest.SendWebRequest();

                // Network failures and HTTP error codes both go to OnDownLoadError, which passes a
                // null texture to onComplete; CSharpCallLua is not called on failure.
                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    OnDownLoadError(webRequest);
                }
                else
                {
                    OnDownLoadFinish(webRequest);
                }
            }
        }   
    }

     public static string PhotographFolder = "/PhotographFolder/";
    /// <summary>
    /// Computed once when the type is initialised, so assigning PhotographFolder later does not
    /// move this path. The folder is resolved against the parent of AssetDefine.dataPath.
    /// </summary>
    public static string PhotographsPath = Path.Combine(AssetDefine.dataPath, "../" + PhotographFolder); //压缩后保存的文件夹

    /// <summary>
    /// Holds the most recent capture. It stays null until the first capture completes; until then
    /// GetScreenCapturer returns null and CacheScreenCapturer writes nothing.
    /// </summary>
    public Texture2D curCapturer;
    /// <summary>
    /// Called with the capture name once curCapturer holds the new texture.
    /// </summary>
    public UnityAction<string> onCaptureEvent;
  
    #region 实例初始化操作
    private static ImageExtensionUtil m_instance;
    public static ImageExtensionUtil instance
    {
        get
        {
            // Initialize reuses an object named ImageExtensionUtil already in the scene before
            // creating one, and marks it to survive scene loads.
            if (m_instance == null)
            {
                Initialize();
            }
            return m_instance;
        }
    }

    private static void Initialize()
    {
        if (m_instance != null) return;
        GameObject ge = GameObject.Find("ImageExtensionUtil");
        if (ge == null)
        {
            ge = new GameObject("ImageExtensionUtil");
        }
        DontDestroyOnLoad(ge);
        m_instance = ge.TryGetComponent<ImageExtensionUtil>();
    }
    #endregion

    //要截屏调用的方法
    public void ApplyScreenCapturer(string name)
    {
        StartCoroutine(ApplyCapturerImage(name));
    }

    //截屏的方法
    IEnumerator ApplyCapturerImage(string name)
    {
        Debug.Log("截屏开始：" + name);

        Texture2D tex = new Texture2D(Screen.width, Screen.height,TextureFormat.RGB24,true);   
        // Reading the screen has to wait for the end of the frame, when rendering is complete;
        // reading earlier would capture an unfinished frame.
        yield return new WaitForEndOfFrame();     
        // The last argument recalculates mipmaps from the pixels just read, and Apply then uploads
        // the result to the GPU copy.
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0,true);
        tex.Apply();
        curCapturer = tex;
        Debug.Log("截屏完成：" + (onCaptureEvent != null));
        if (onCaptureEvent != null)
            onCaptureEvent(name);
    }

    //获取Texture2D截屏  目前只有图片一个中转  若其它UI图片有需求 可增加Texture2D 为 其它的
    public Sprite GetScreenCapturer()
    {
        Debug.Log("GetScreenCapturer: " + curCapturer);
        if (curCapturer == null)
            return null;
        // Each call builds a new sprite over the shared texture, with a centred pivot.
        return Sprite.Create(curCapturer, new Rect(0, 0, curCapturer.width, curCapturer.height), new Vector2(0.5f, 0.5f));
    }

    //将图片写到本地
    //已经在构建中设置 Read/Write Enable 为真了
    public void CacheScreenCapturer(string name)
    {
        Debug.Log("CacheScreenCapturer: " + curCapturer);
        if (curCapturer == null)
            return;

        //判断没有image文件写入 不存在先创建
        if (!Directory.Exists(PhotographsPath))
        {
            Directory.CreateDirectory(PhotographsPath);
        }
        var path = Path.Combine(PhotographsPath, name);
         // Screen captures are written as PNG, while CacheCompressTexture2D writes JPG. The file
         // name is used as given, so its extension does not choose the format.
         StartCoroutine(WriteImgBytes(path, curCapturer, true));
    }

    //将图片写到本地 非当前截屏
    public void CacheCompressTexture2D(string fileName, Texture2D texture2D)
    {
        if (null == texture2D)
            return;
        //判断没有image文件写入 不存在先创建
        if (!Directory.Exists(PhotographsPath))
        {
            Debug.Log("构建文件夹" + PhotographsPath);
            Directory.CreateDirectory(PhotographsPath);
        }

        var path = Path.Combine(PhotographsPath, fileName);
     StartCoroutine(WriteImgBytes(path, texture2D));
    }

    IEnumerator WriteImgBytes(string path, Texture2D texture2D,bool isPNG = false)
    {
        // Encoding and the synchronous file write happen one end-of-frame wait after the call that
        // started this coroutine.
        yield return new WaitForEndOfFrame();
        Debug.Log("path: " +  path);
        byte[] bytes = null;
        if (isPNG)bytes = texture2D.EncodeToPNG();
        else bytes = texture2D.EncodeToJPG() ;
        File.WriteAllBytes(path, bytes);
        Debug.Log("写入完成 +="  + path);
    }

    //剪切图片
    public static Texture2D CutTexture2D(Texture2D tex, float ratio = 0.5f)
    {
        if (tex == null)
            return null;

        // A zero or negative ratio returns the same texture object, not a copy.
        if (ratio <= 0)
            return tex;

        // The new size is the source size scaled by ratio and truncated; for example, ratio 0.5 on
        // 1920x1080 gives 960x540.
        var width = (int)(tex.width * ratio);
        var height = (int)(tex.height * ratio);
        Texture2D newTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

        for (int i = 0; i < newTexture.height; ++i)
        {
            for (int j = 0; j < newTexture.width; ++j)
            {
                // Nearest-pixel sampling: each target pixel reads the source at its own
                // coordinates divided by ratio, so with ratio 0.5 target (10, 7) reads source (20,
                // 14). A ratio above 1 enlarges the image by repeating pixels.
                Color newColor = tex.GetPixel((int)(j * (1f / ratio)), (int)(i * (1f / ratio)));
                newTexture.SetPixel(j, i, newColor);
            }
        }
        return newTexture;
    }

    //清除图片
    public void DestroyCapturer()
    {
        Debug.Log("Destroy Succese!");
        // Destroys the texture but keeps the reference. Unity makes a destroyed object compare
        // equal to null, so the null checks elsewhere then treat the capture as missing.
        Destroy(curCapturer);
    }

    public void ClearCapturer()
    {
        // Drops the references without destroying the texture.
        curCapturer = null;
        onCaptureEvent = null;
    }

    //获取图片的路径
    public string GetImagePath(string name)
    {
        return Path.Combine(PhotographsPath, name);
    }

    //获取文件存在才返回 文件存在才返回 
    public string GetExsitImagePath(string name)
    {
        var imgPath = GetImagePath(name);
        if (!File.Exists(imgPath))
        {
            // An empty string, not null, marks a missing file; StartLoadQuaueImage tests the
            // result with IsNullOrEmpty.
            return "";
        }
        return imgPath;
    }

    //设置截屏目标大小
    public void SetCompressTexture2D(string fileName)
    {
        //压缩图片大小 及保存质量
        var tex = CutTexture2D(curCapturer);
        // CutTexture2D runs with its default ratio of 0.5, so the saved JPG has half the width and
        // height of the capture. A null capture yields null, and nothing is written.
        CacheCompressTexture2D(fileName, tex);
    }

    //请求权限
  
    public int RequestPermission()
    {
        // Always returns -1.
        return -1;
    }

    private Coroutine m_SaveImageCoroutine;
    /// <summary>
    /// IOS机型 提供给C#调用
    /// </summary>
    public void OnLoadSaveImage(Texture2D image, string fileName)
    {
        // This stops only a previous save that is still running; captures, writes and queued image
        // loads continue.
        if (m_SaveImageCoroutine != null)
            StopCoroutine(m_SaveImageCoroutine);
        m_SaveImageCoroutine = StartCoroutine(SaveImage(image, fileName));
    }
    /// <summary>
    /// Writes a JPG into persistentDataPath synchronously, before the first yield, then passes the
    /// full path to OnSavePngAndUpdate.
    /// </summary>
    IEnumerator iOSSaveImage(Texture2D texture2D, string fileName)
    {
        var persistentDataPath = Application.persistentDataPath;
        var filePath = string.Format("{0}/{1}", persistentDataPath, fileName);
        File.WriteAllBytes(filePath, texture2D.EncodeToJPG());
        var path = Path.GetFullPath(filePath);
       
      OnSavePngAndUpdate(path);
        yield return new WaitForEndOfFrame();
    }
    IEnumerator SaveImage(Texture2D texture2D, string fileName)
    {
        var cachePath = Application.persistentDataPath;
        if (!Directory.Exists(cachePath))
        {
            Directory.CreateDirectory(cachePath);
        }
        var savePath = string.Format("{0}/{1}", cachePath, fileName);
        // Encoded as JPG at Unity's default quality, whatever extension fileName carries.
        File.WriteAllBytes(savePath, texture2D.EncodeToJPG());
        Debug.Log(string.Format("缓存到相册资源路径 +={0}", savePath));

        OnSavePngAndUpdate(savePath);
        yield return new WaitForEndOfFrame();
    }

    // 编辑器测试使用
    private void OnSavePngAndUpdate(string savePath)
    {
    }

    private void OnDestroy()
    {
        curCapturer = null;
        onCaptureEvent = null;
    }



    #region  分批 下载图片到本地
    /// <summary>
    /// Pending downloads shared by every running QueueLoadImage coroutine; entries leave the queue
    /// as they are dequeued.
    /// </summary>
    Queue<LoadQuaueImage> m_LoadImgQueue = new Queue<LoadQuaueImage>();
    /// <summary>
    /// Name-to-entry cache. Only entries whose file existed when first requested are added, and no
    /// member here removes them.
    /// </summary>
    Dictionary<string, LoadQuaueImage> m_CacheLoadQuaue2Dict = new Dictionary<string, LoadQuaueImage>();
    //开始加载队列里边的图片
    /// <summary>
    /// 迭代 Sprite拿到后 递归展示给Image控件
    /// </summary>
    public void StartLoadQuaueImage(string name , Action<string, Sprite> action = null)
    {
        // Names act as cache keys. A repeat request only gets a callback once its texture has
        // loaded; a request made while loading is queued to load again with its own callback.
        if (m_CacheLoadQuaue2Dict.ContainsKey(name))
        {
            LoadQuaueImage cacheQuaueImage = m_CacheLoadQuaue2Dict[name];
            // A cached entry's onComplete is the logging lambda set below, so this branch
            // effectively depends on the texture having loaded and on the caller passing an
            // action.
            if (null != cacheQuaueImage.texture2D && null != cacheQuaueImage.onComplete &&  action != null)
            {
                var rtr = new Rect(0, 0, cacheQuaueImage.texture2D.width, cacheQuaueImage.texture2D.height);
                Sprite sprite = Sprite.Create(cacheQuaueImage.texture2D, rtr, new Vector2(0.5f, 0.5f));
                action(name, sprite);
            }
            else if (null == cacheQuaueImage.texture2D && action != null)
            {
                // The new entry reuses the cached url and onComplete but is not stored in the
                // cache, so the cached entry still gets its texture from its own download.
                m_LoadImgQueue.Enqueue(new LoadQuaueImage(cacheQuaueImage.url, name, action, cacheQuaueImage.onComplete));
                StartCoroutine(QueueLoadImage());
            }
            return;
        }
        // 本地拿性能个更好
        string loadImgUrl = instance.GetExsitImagePath(name);
        bool isExsit = !string.IsNullOrEmpty(loadImgUrl);

        loadImgUrl = string.Format("file://{0}", loadImgUrl);//本地情况下要 +=

        LoadQuaueImage loadQuaueImage = new LoadQuaueImage(loadImgUrl, name, action, (string n, Texture2D t) =>
        {
            Debug.Log("加载完成+=" + loadImgUrl);
        }
        ) ;
        // A missing file is not cached, so a request made once it exists loads it.
        if (isExsit && !m_CacheLoadQuaue2Dict.ContainsKey(name))
        {
            m_CacheLoadQuaue2Dict.Add(name, loadQuaueImage);
        }
        
        m_LoadImgQueue.Enqueue(loadQuaueImage);
        // The count is at least one after Enqueue, so every call starts another QueueLoadImage
        // coroutine. Several can drain the shared queue together, which lets downloads overlap.
        if (m_LoadImgQueue.Count > 0)
        {
            StartCoroutine(QueueLoadImage());
        }
        
    }
    IEnumerator QueueLoadImage()
    {
        //开始加载队列的图片
        while (m_LoadImgQueue.Count > 0)
        {
            // There is no yield between the Count check and Dequeue, so coroutines running on the
            // main thread cannot dequeue from an empty queue.
            LoadQuaueImage loadQuaueImage = m_LoadImgQueue.Dequeue();
            // Yielding the nested enumerator waits for this download to finish before the loop
            // takes the next entry.
            yield return loadQuaueImage.OnDownLoad();
        }
    }
    #endregion
}
