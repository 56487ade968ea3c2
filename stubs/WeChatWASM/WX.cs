// Stand-in for WeChatWASM (the WeChat mini-game SDK, not available here): WX and WXBase; plain. GetSystemInfo answers with
// the system info the stand-in holds (WX.systemInfo, settable by a run; no status bar and no safe-area inset by default):
// success, then complete. The file calls are not answered, so their callbacks are never called.
using System;

namespace WeChatWASM
{
    public class WXBase
    {
        private static readonly WXFileSystemManager s_FileSystemManager = new WXFileSystemManager();

        public static WXEnv env { get; } = new WXEnv();

        public static WXFileSystemManager GetFileSystemManager()
        {
            return s_FileSystemManager;
        }
    }

    public class WX : WXBase
    {
        public static SystemInfo systemInfo = new SystemInfo { safeArea = new SafeArea() };

        public static void GetSystemInfo(GetSystemInfoOption option)
        {
            option.success?.Invoke(systemInfo);
            option.complete?.Invoke(new GeneralCallbackResult { errMsg = "getSystemInfo:ok" });
        }
    }

    public class WXEnv
    {
        // The root of the mini-game's user files.
        public string USER_DATA_PATH = "wxfile://usr";
    }

    public class WXFileSystemManager
    {
        public void UnlinkSync(string filePath)
        {
        }

        public void WriteFile(WriteFileStringParam param)
        {
        }

        public void Access(AccessParam param)
        {
        }
    }

    public class GeneralCallbackResult
    {
        public string errMsg;
    }

    public class SafeArea
    {
        public double left;
        public double right;
        public double top;
        public double width;
        public double height;
    }

    public class SystemInfo
    {
        public double statusBarHeight;
        public SafeArea safeArea;
    }

    public class GetSystemInfoOption
    {
        public Action<SystemInfo> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class FileError
    {
        public int errCode;
    }

    public class AccessParam
    {
        public string path;
        public Action<FileError> complete;
    }

    public class WriteFileStringParam
    {
        public string filePath;
        public string data;
        public Action<GeneralCallbackResult> success;
        public Action<FileError> fail;
    }
}
