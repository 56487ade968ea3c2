/*
 * Plays a VideoClip into a RawImage through a render texture and passes player events on to public
 * UnityAction callbacks. Awake connects the texture, subscribes to the player's prepare, end and
 * error events, starts Prepare, and loads assetName if no clip is already assigned. A load runs as
 * a coroutine through AssetUtility, and onComplete fires after every attempt, failed or not. Treat
 * it as a "finished" signal, not as proof of success. Release frees the clip only when AssetCache
 * tracks it, and OnDestroy also drops the callbacks and destroys the render texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;
using AssetManagement;

namespace XGUI
{
    /// <summary>
    /// 视频助手
    /// </summary>
    public class XVideoHelper : MonoBehaviour
    {
        public VideoPlayer videoPlayer;
        public RawImage rawImage;

        public UnityAction videoCompleted;
        public UnityAction videoPrepared;
        public UnityAction onComplete;
        public UnityAction onVideoError;

        private RenderTexture renderTexture;
        public AssetInternalLoader assetLoader { get; private set; }
        public string assetName;

        void Awake()
        {
            var width = Mathf.Ceil(rawImage.rectTransform.rect.size.x);
            var height = Mathf.Ceil(rawImage.rectTransform.rect.size.y);
            // A fixed 1280x720 target with a 16-bit depth buffer: the player draws into it and the
            // RawImage shows it.
            renderTexture = RenderTexture.GetTemporary(1280, 720, 16);
            renderTexture.name = "XVideoHelper1";
            if (renderTexture)
            {
                videoPlayer.targetTexture = renderTexture;
                rawImage.texture = renderTexture;
            }
            // Subscribed before Prepare, so the completion is not missed.
            videoPlayer.prepareCompleted += OnPrepared;
            videoPlayer.Prepare();
            videoPlayer.skipOnDrop = true;
            videoPlayer.loopPointReached += OnCompleted;
            if (!string.IsNullOrEmpty(assetName))
            {
                // A clip already assigned to the player takes precedence over assetName.
                if(videoPlayer.clip==null)
                    LoadAsset(assetName);
            }
            videoPlayer.errorReceived += ErrorEventHandler;

            Debug.Log("XVideoHelper   视频加载！！！！");
        }
        private void ErrorEventHandler(VideoPlayer source, string message)
        {
            Debug.LogError("VideoPlayerView::ErrorEventHandler:" + message);
            // Only errors from this helper's own player reach onVideoError.
            if (videoPlayer == source)
            {
                onVideoError?.Invoke();
                Debug.LogError("VideoPlayerView::ErrorEventHandler - message:" + message);
            }
        }

        public void LoadAsset(string _assetName)
        {

            assetName = _assetName;
            // An empty name still fires onComplete, so code waiting on the load can carry on.
            if (string.IsNullOrEmpty(assetName))
            {
                Debug.Log($"asset is null {assetName}");
                onComplete?.Invoke();
                return;
            }
          
            StartCoroutine(LoadCoroutine(assetName));
        }
        System.Collections.IEnumerator LoadCoroutine(string assetName)
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<VideoClip>(assetName);
            // Stored before the null check, so assetLoader can be null after a failed start.
            assetLoader = loader;
            if (loader == null)
            {
                Debug.Log($"asset is null {assetName}");
                onComplete?.Invoke();
                yield break;
            }
            while (!loader.IsDone())
            {
                // Waits one frame per check until the loader reports done.
                yield return 0;
            }
            // A non-empty Error leaves the current clip untouched, but onComplete still fires.
            if (!string.IsNullOrEmpty(loader.Error))
            {
                Debug.Log(loader.Error);
                onComplete?.Invoke();
                yield break;
            }

            VideoClip obj = loader.GetRawObject<VideoClip>();
            // Assigning the clip does not start playback; callers must call Play.
            videoPlayer.clip = obj;
            onComplete?.Invoke();
            Debug.Log("VideoPlayer   加载完成！！！！！");
        }

        private void OnPrepared(VideoPlayer vPlayer)
        {
            videoPrepared?.Invoke();
        }

        public void Play()
        {
            videoPlayer.Play();
        }

        public void Stop()
        {
            videoPlayer.Stop();
        }
        private void OnCompleted(VideoPlayer vPlayer)
        {
            videoCompleted?.Invoke();
        }

        public void Release()
        {
            // Only clips that AssetCache tracks are destroyed; any other clip is just detached.
            bool containsRawObject = videoPlayer.clip != null && AssetCache.ContainsRawObject(videoPlayer.clip);
            if (containsRawObject)
            {
                AssetUtility.DestroyAsset(videoPlayer.clip, 0f);
            }
            assetName = null;
            videoPlayer.clip = null;
        }

        void OnDestroy()
        {
            Release();
            // Release fires no callbacks, so clearing them afterwards loses nothing.
            videoPrepared = null;
            videoCompleted = null;
            onComplete = null;
            onVideoError = null;


            if (renderTexture)
            {
                Destroy(renderTexture);
                renderTexture = null;
            }
           
        }
    }
}
