/*
 * Holds the callback for a photo capture or pick, loads an image file from a path into a texture
 * and an optional UI Image, and lowers JPG quality step by step until an encoded texture fits a
 * byte limit. The four Open methods only store the LoadComplete delegate that LoadImage later
 * calls, so one of them must run before a load for the result to reach the caller. The compression
 * result goes out through the CompressFunc event as the final quality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

/// <summary>
/// 描述： 安卓拍照调用拍照的相关功能 【ios编辑器下dll的搜索有问题 始终搜索不到C# 无法nativebride java】
/// 所以编辑器模式下前端区完整调用会报错，最好真机测试避免潜在问题 ( lua为空判断有问题 。原因：ios发送时走的webgl分支  android 走安卓分支) 
/// </summary>
public class UploadPhoto : MonoBehaviour
{
    #region 不会被重定向  所有photo全部在外层使用 可以在insitumeaseement中建一个管理文件特色文件夹

    private string className = "com.manager.PhotoManager";
    public string pictureName;

    public delegate void LoadComplete(Texture2D tex);
    public delegate void SpriteException();

    /// <summary>
    /// Always returns 0.
    /// </summary>
    public int RequestPermissions()
    {
        return 0;
    }

    LoadComplete loadComplete;

    public void OpenCamera(LoadComplete func, SpriteException exception)
    {
        try
        {
            // Stores func, replacing any earlier callback. The catch runs exception and rethrows
            // only if this assignment throws; the three methods below follow the same pattern.
            loadComplete = func;
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
            if (exception != null)
            {
                exception();
            }
            throw;
        }
    }//拍照

    public void OpenCameraEditor(LoadComplete func, SpriteException exception)
    {
        try
        {
            loadComplete = func;
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
            if (exception != null)
            {
                exception();
            }
            throw;
        }
    }//打开相册

    public void OpenAlbum(LoadComplete func, SpriteException exception)
    {
        try
        {
            loadComplete = func;
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
            if (exception != null)
            {
                exception();
            }
            throw;
        }
    }//拍照 打开相册
    public void OpenAlbumEditor(LoadComplete func, SpriteException exception)
    {
        try
        {
            loadComplete = func;
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
            if (exception != null)
            {
                exception();
            }
            throw;
        }
    }//拍照 打开相册

    /// <summary>
    /// ======= 原生到 C#与Lua 通信的侧面 ==================
    /// </summary>
    /// <param name="imagePath">传进来的</param>
    public void GetImagePath(string imagePath)
    {
        // A null path and the literal no-permission string both log and return.
        if (imagePath == null)
        {
            Debug.Log("地址为空");
            return;
        }
        else if (imagePath == "没权限")
        {
            Debug.Log("没权限");
            return;
        }
    }

    // Base64编码后的图片字符串 变为 Texture2D
    Texture2D Base64ToTexter2d(string Base64STR)
    {
        // The 200x200 size is only a starting size, since LoadImage resizes the texture to the
        // decoded image. Invalid Base64 makes FromBase64String throw.
        Texture2D texture2D = new Texture2D(200, 200);
        byte[] pngData = Convert.FromBase64String(Base64STR);
        texture2D.LoadImage(pngData);
        return texture2D;
    }


    /// <summary>
    /// ======= 图片加载相关的方法 ==================
    /// </summary>
    /// <param name="imagePath">传进来的图片路径</param>
    /// <returns></returns>
    /// 
    //赋值给sprite
    public Image img;
    IEnumerator LoadImage(string imagePath)
    {
        imagePath = string.Format("file://{0}", imagePath);
        Debug.Log("imagePath:" + imagePath);
        Debug.Log("www开始加载");
        WWW www = new WWW(imagePath);
        yield return www;
        Debug.Log("www加载完成");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {

            Texture2D tex = www.texture;
            if (loadComplete != null)
            {
                // The callback receives the texture before it is compressed below.
                loadComplete(tex);
            }
            if (img != null)
            {
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                img.sprite = sprite;
            }
            // Compresses in place after the sprite is made; the sprite shares this texture, so it
            // displays the compressed result.
            tex.Compress(true);


        }
        else
        {
            Debug.Log(www.error);
        }

        www.Dispose();

    }

    //image 示例等级压缩图片 对应JPG的0--100
    public void CompressTexture(Texture2D texture, int limitI)
    {
        StartCoroutine(compressJPG(texture, limitI));
    }

    //质量压缩 不会大于给定的值 isResize ，小于给定的值
    IEnumerator compressJPG(Texture2D texture, int limitI)
    {
        //循环jqp压缩的像素
        byte[] byteArry = texture.EncodeToJPG();
        // The step-down starts from 75, the quality the first, default EncodeToJPG call uses.
        int qulity = 75;
        // limitI is compared with the encoded byte count. Quality drops by 5 on each pass, one
        // pass per frame, until the bytes fit or quality reaches 0. For example, if 70 is the
        // first quality that fits, CompressFunc gets 70; if the first encoding already fits, it
        // gets 75.
        while (byteArry.Length > limitI)
        {
            qulity -= 5;
            byteArry = texture.EncodeToJPG(qulity);

            if (qulity <= 0)
                break;
            yield return new WaitForEndOfFrame();
        }
        if (CompressFunc != null)
            CompressFunc.Invoke(qulity);
    }

    public void StopCompress()
    {
        // Stops every coroutine on this component, including a running LoadImage, not only
        // compression.
        StopAllCoroutines();
    }
    public class CompressEventLua : UnityEvent<int> { }
    public CompressEventLua CompressFunc = new CompressEventLua();

    #endregion
    
    void OnDestroy()
    {
        loadComplete = null;
        
       // Listeners are removed before the event is cleared, so handlers added from outside are
       // dropped with it.
       CompressFunc.RemoveAllListeners();
        CompressFunc = null;
    }
    
}
