using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using XLua;

public class LoadTakePhotosImages : MonoBehaviour
{
    /// <summary>
    /// One queued download: fetches url as a texture and reports the result to onComplete under
    /// photosName.
    /// </summary>
    public class TakePhotosImage
    {
        public string url { get; set; }
        public Action<string, Texture2D> onComplete { get; private set; }
        public string photosName { get; private set; }


        public TakePhotosImage(string url, string photosName, Action<string, Texture2D> onComplete = null)
        {
            this.url = url;
            this.onComplete = onComplete;
            this.photosName = photosName;
        }

        public void OnBeginLoadImg()
        {

        }

        /// <summary>
        /// onComplete gets a null texture here, which OnLoadComplete ignores, so a failed photo is
        /// never cached.
        /// </summary>
        public void OnDownLoadError(UnityWebRequest webRequest)
        {
            if (onComplete != null)
                onComplete(photosName, null);
            Debug.LogError(string.Format("DownLoadError error +={0}", webRequest.error));
        }

        public void OnDownLoadFinish(UnityWebRequest webRequest)
        {
            var texture = (webRequest.downloadHandler as DownloadHandlerTexture).texture;
            if (onComplete != null)
                onComplete(photosName, texture);
        }

        /// <summary>
        /// 下载图片回调
        /// </summary>
        public IEnumerator OnDownLoad()
        {
            OnBeginLoadImg();
            // An empty url ends the job without calling onComplete.
            if (string.IsNullOrEmpty(url))
                yield break;
            using (UnityWebRequest webRequest = new UnityWebRequest(url))
            {
                DownloadHandlerTexture downloadHandlerTexture = new DownloadHandlerTexture();
                webRequest.downloadHandler = downloadHandlerTexture;
                yield return webRequest.SendWebRequest();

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

    private bool m_loadTakeImgFlag = false;
    /// <summary>
    /// 加载加载拿手机上次拍摄的图片
    /// </summary>
    public void StartLoadTakePhotImages(LuaTable tab)
    {
        // The flag is set and never cleared, so only the first call on a component instance queues
        // anything; later calls return at once.
        if (m_loadTakeImgFlag)
            return;
        m_loadTakeImgFlag = true;
        Hashtable hashTab = new Hashtable();
        // Copies the Lua table into a Hashtable; keys are only checked for being non-empty, and
        // the values serve as photo names and cache keys.
        tab.ForEach<string, string>((key, value) =>
        {
            hashTab.Add(key, value);
        });

        foreach (string key in hashTab.Keys)
        {
            if (string.IsNullOrEmpty(key))
                continue;
            string photosName = hashTab[key] as string;
            if (string.IsNullOrEmpty(photosName))
                continue;
            if (m_CacheTextDict2Type.ContainsKey(photosName))
                continue;
            // Names with no existing file path are skipped without any callback.
            string uri = ImageExtensionUtil.instance.GetExsitImagePath(photosName);
            if (string.IsNullOrEmpty(uri))
                continue;
            TakePhotosImage takePhotosImage = new TakePhotosImage("file://" + uri, photosName, (string name, Texture2D texture) =>
            {
                OnLoadComplete(name, texture);
            });
            m_LoadImgQueue.Enqueue(takePhotosImage);
        }

        if (m_LoadImgQueue.Count > 0)
        {
            // StopAllCoroutines also stops a running gallery load started by onOpenTakePhotos
            // before the queue loop restarts.
            StopAllCoroutines();
            StartCoroutine(OnWebDownloadTask());
        }
    }

    /// <summary>
    /// 获取已经加载好的图片
    /// </summary>
    public Sprite GetTextureByPhotoName(string photosName)
    {
        if (string.IsNullOrEmpty(photosName))
            return null;
        if (m_CacheTextDict2Type.TryGetValue(photosName, out Texture2D texture))
        {
            // A new Sprite is created on every call; the texture itself is shared from the cache.
            return Create(texture);
        }
        return null;
    }

    /// <summary>
    /// 依次下载
    /// </summary>
    IEnumerator OnWebDownloadTask()
    {
        while (m_LoadImgQueue.Count > 0)
        {
            TakePhotosImage takePhotosImage = m_LoadImgQueue.Dequeue();
            // Yielding the nested enumerator makes Unity run that download to completion before
            // the next job is dequeued, so loads are strictly sequential.
            yield return takePhotosImage.OnDownLoad();
        }
    }

    /// <summary>
    /// 设置缓存
    /// </summary>
    void OnLoadComplete(string takePhotosName, Texture2D texture)
    {
        // For a duplicate name, the first stored texture is kept.
        if (null != texture && !m_CacheTextDict2Type.ContainsKey(takePhotosName))
        {
            m_CacheTextDict2Type.Add(takePhotosName, texture);
        }
    }

    private void Start()
    {
    }

    private Queue<TakePhotosImage> m_LoadImgQueue = new Queue<TakePhotosImage>();

    private Dictionary<string, Texture2D> m_CacheTextDict2Type = new Dictionary<string, Texture2D>();

    private Coroutine m_TakePhotosCoroutine;

    /// <summary>
    /// 加载本地相册 
    /// </summary>
    void onOpenTakePhotos(string imgPath)
    {
        if (!string.IsNullOrEmpty(imgPath))
        {
            if (!m_CacheUri2KeyTypeDict.ContainsKey(imgPath))
            {
                // Only a previous gallery load is stopped; the queued download loop keeps running.
                if (m_TakePhotosCoroutine != null)
                    StopCoroutine(m_TakePhotosCoroutine);
                m_TakePhotosCoroutine = StartCoroutine(OnLoadTakePhotosCode(imgPath));
            }
            else
            {
                // On a cache hit the sprite is delivered only if a listener is set; nothing is
                // reloaded.
                if (onTakePhotosComplete != null)
                {
                    Sprite sp = null;
                    if (m_CacheUri2KeyTypeDict.TryGetValue(imgPath, out sp))
                        onTakePhotosComplete(sp);
                }
            }
        }
    }

    IEnumerator OnLoadTakePhotosCode(string uri)
    {
        UnityWebRequest unityWebReq = UnityWebRequestTexture.GetTexture("file://" + uri);
        yield return unityWebReq.SendWebRequest();
        if (unityWebReq.isNetworkError || unityWebReq.isHttpError)
        {
            Debug.LogError("LoadImage>>> 打开相册资源失败 +=" + unityWebReq.error);
        }
        else
        {
            var texture = (unityWebReq.downloadHandler as DownloadHandlerTexture).texture;
            if (null == texture)
            {
                Debug.LogError("Load Texture 失败 +=" + uri);
            }
            else
            {
                var sprite = Create(texture);
                //显示图片到UI小面板
                if (onTakePhotosComplete != null)
                {
                    // The sprite is cached only when a listener is present; without one, the
                    // loaded texture is neither cached nor delivered.
                    if (!m_CacheUri2KeyTypeDict.ContainsKey(uri))
                        m_CacheUri2KeyTypeDict.Add(uri, sprite);
                    onTakePhotosComplete(sprite);
                }
            }
        }
    }

    private Dictionary<string, Sprite> m_CacheUri2KeyTypeDict = new Dictionary<string, Sprite>();
    Sprite Create(Texture2D texture)
    {
        // Uses the whole texture with a centered pivot; a 256x128 texture gives the rect (0, 0,
        // 256, 128) and pivot (0.5, 0.5).
        Rect rect = new Rect(0, 0, texture.width, texture.height);
        return Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
    }

    public UnityAction<Sprite> onTakePhotosComplete;
}
