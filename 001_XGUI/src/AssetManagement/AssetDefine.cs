using UnityEngine;

namespace AssetManagement
{
    // Where assets come from and go: the download server, the writable download root and the built-in bundles.
    public static class AssetDefine
    {
        private static string s_RemoteDownloadUrl;

        // The asset server; until a launcher picks one, the first configured test download URL.
        public static string RemoteDownloadUrl
        {
            get
            {
                if (string.IsNullOrEmpty(s_RemoteDownloadUrl) && XConfig.defaultConfig.testDownloadUrls.Length > 0)
                {
                    return XConfig.defaultConfig.testDownloadUrls[0];
                }
                return s_RemoteDownloadUrl;
            }
            set { s_RemoteDownloadUrl = value; }
        }

        // The platform folder of the asset server and of the built-in bundles.
        public static string RuntimePlatformPath
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return "Android";
                    case RuntimePlatform.IPhonePlayer:
                        return "iOS";
                    case RuntimePlatform.OSXPlayer:
                        return "OSX";
                    case RuntimePlatform.WebGLPlayer:
                        return "WebGL";
                    default:
                        return "Windows";
                }
            }
        }

        public static string dataPath
        {
            get { return Application.dataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Application.streamingAssetsPath; }
        }

        public static string ExternalSDCardsPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        public static string BuildinAssetPath
        {
            get { return Application.streamingAssetsPath + "/" + RuntimePlatformPath + "/"; }
        }
    }
}
