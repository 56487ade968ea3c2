/*
 * Wraps two WeChat mini-game calls. One reads system info to decide whether the screen has an
 * inset safe area and to offset UIAdpat by the status bar height; the other replaces a fixed file
 * in the user data folder with a JSON string. Both return before the platform answers, and the
 * results arrive in callbacks.
 */
using System;
using UnityEngine;
using WeChatWASM;
public class WebGLSdkUtiltity  {
    // Start is called before the first frame update
    void Awake()
    {

    }
    void Start()
    {

    }

    //项目启动时获取
    // 微信屏幕态势
    public static void GetWebGLScreenAdapt(Action<bool, int> callBackSystem)
    {
        WX.GetSystemInfo(new GetSystemInfoOption()
        {
            complete = (callbackResult) =>
            {
                // complete runs after success and failure alike, so this message is logged as an
                // error in both cases.
                Debug.LogError(callbackResult.errMsg);
            },
            success = (systemInfo) =>
            {
                Debug.Log(string.Format("GeneralCallbackResult Screen Adapt Success +={0}", systemInfo.statusBarHeight));
                bool isEdage = false;
                // 屏幕顶部适配
                var designSize = new Vector2(1280, 720);
                var screenSafeSize = systemInfo.safeArea;
                var left = screenSafeSize.left;
                var right = screenSafeSize.right; ;
                var top = screenSafeSize.top;
                var safeWidth = screenSafeSize.width > 0 ? screenSafeSize.width : Screen.width;
                // A zero safe-area size falls back to the screen size, which makes the size test
                // below false.
                var safeHeight = screenSafeSize.height > 0 ? screenSafeSize.height : Screen.height;
                var width = Screen.width;
                var height = Screen.height;
                if (left > 0 || top > 0)
                {
                    // Inset only when the safe area is offset and both of its sides differ from
                    // the screen. For example, a 1280x720 screen with safe area left 44, width
                    // 1192 and height 720 is not inset, because the height matches.
                    if (safeWidth != width && safeHeight != height)
                    {
                        isEdage = true;
                    }
                }
                if (null != callBackSystem)
                {
                    // The status bar height is truncated to int for the callback, which runs
                    // before UIAdpat is changed.
                    callBackSystem(isEdage, (int)systemInfo.statusBarHeight);
                }
                // Both offsets get the status bar height on x and 0 on y.
                UIAdpat.offsetMin = new Vector2((float)systemInfo.statusBarHeight,0);
                UIAdpat.offsetMax = new Vector2((float)systemInfo.statusBarHeight, 0);
            },
            fail = (callbackResult) =>
            {
                Debug.LogError(callbackResult.errMsg);
            }
        });
    }

    // 微信文件存储上报耗时
    public static void WebGLWriteFileSync(string json)
    {
        //ios -》打包报错优化文件字符长度过大  无法生成prefab 以至于影响打包
        var url = "viewLoadTime.text";
        string dataPath = WeChatWASM.WXBase.env.USER_DATA_PATH + "/" + url;
        var systemMsg = WXBase.GetFileSystemManager();
        var access = new AccessParam();
        access.path = dataPath;
        // The access call below runs this callback, which deletes any existing file and then
        // writes a new one.
        access.complete = (response) =>
        {
            // An errCode of zero or less is taken to mean the file exists, so it is removed
            // synchronously before the write.
            if (response.errCode <= 0)
            {
                systemMsg.UnlinkSync(dataPath);
            }

            {
                // The json argument is written as the file content.
                var paramRead = new WriteFileStringParam();
                paramRead.filePath = dataPath;
                paramRead.data = json;
                paramRead.success = (success) =>
                {
                    Debug.Log("viewLoadTime.text +=写入成功");
                };
                paramRead.fail = (fail) =>
                {
                    Debug.LogError("viewLoadTime.text +=写入失败");
                };
                // WriteFile is asynchronous, so the outer method has returned well before success
                // or failure is logged.
                systemMsg.WriteFile(paramRead);
            }
        };
        systemMsg.Access(access);
    }
}
