/*
 * Loads an image file from a local path with a WWW coroutine, turns the texture into a full-size
 * sprite on loadImage, and passes the texture to the loadComplete callback if one is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class XLoadExImage : MonoBehaviour
{
    public delegate void LoadComplete(Texture2D tex);

    private LoadComplete loadComplete;

    public Image loadImage;

    void Start()
    {
    }

    public void StartLoadImage(string imagePath)
    {
        if (imagePath == null)
        {
            Debug.Log("地址为空");
            return;
        }
        StartCoroutine(LoadImage(imagePath));
    }

    IEnumerator LoadImage(string imagePath)
    {
        imagePath = string.Format("file://{0}", imagePath);
        Debug.Log("imagePath:" + imagePath);
        Debug.Log("www开始加载");
        WWW www = new WWW(imagePath);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            if (loadComplete != null) loadComplete(tex);
            if (loadImage != null)
            {
                Sprite sp= Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f));
                loadImage.sprite = sp;
            }
            // Compressed after the sprite and callback already hold the texture, so they see the
            // compressed data.
            tex.Compress(true);//适用于网络下载到本地的图片 加载后压缩图片
        }
        else
        {
            Debug.Log(www.error);
        }
        www.Dispose();
        Debug.Log("www加载完成");
    }
    private void OnDestroy()
    {
        // Stops a pending load so it cannot touch the Image after this object is gone.
        StopAllCoroutines();
    }
}
