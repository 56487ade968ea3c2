// Stand-in for UnityEngine (the Unity engine, not available here): the download handlers and requests for textures,
// audio clips and asset bundles. A texture is read with ImageConversion.LoadImage, a bundle with AssetBundle; an audio
// clip takes its length from a WAV header and is otherwise empty, since nothing is heard.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        public DownloadHandlerTexture()
        {
        }

        /// <summary>
        /// The readable flag is ignored in this stub, while in Unity it decides whether the
        /// downloaded texture keeps its pixel data readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && isDone)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(data);
                }
                return m_Texture;
            }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string m_Name;
        private AudioClip m_Clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            m_Name = Path.GetFileNameWithoutExtension(url);
        }

        public AudioClip audioClip
        {
            get
            {
                if (m_Clip == null && isDone && data.Length > 0)
                {
                    byte[] wav = data;
                    bool isWav = wav.Length >= 44 && wav[0] == 'R' && wav[1] == 'I' && wav[8] == 'W';
                    int channels = isWav ? BitConverter.ToInt16(wav, 22) : 1;
                    int frequency = isWav ? BitConverter.ToInt32(wav, 24) : 44100;
                    int bits = isWav ? BitConverter.ToInt16(wav, 34) : 16;
                    int samples = isWav && channels > 0 && bits > 0 ? (wav.Length - 44) / (channels * bits / 8) : 1;
                    // The clip gets only a length and format from a WAV header, and no samples are
                    // set, while Unity decodes the downloaded audio of the given type into the
                    // clip.
                    m_Clip = AudioClip.Create(m_Name, samples, Math.Max(1, channels), frequency, false);
                }
                return m_Clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle m_Bundle;

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && isDone)
                {
                    m_Bundle = AssetBundle.LoadFromMemory(data);
                }
                return m_Bundle;
            }
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// The cached bundle's name and hash are ignored, so every call downloads afresh, while
        /// Unity first looks the bundle up in its cache.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(), null);
        }
    }

    // A handler that gets the data as it arrives, through its overrides.
    public abstract class DownloadHandlerScript : DownloadHandler
    {
        protected DownloadHandlerScript()
        {
        }

        protected DownloadHandlerScript(byte[] preallocatedBuffer)
        {
        }
    }
}

namespace UnityEngine
{
    public struct Hash128
    {
        private readonly string m_Hex;

        private Hash128(string hex)
        {
            m_Hex = hex;
        }

        public static Hash128 Parse(string hashString)
        {
            return new Hash128(hashString ?? "");
        }

        public override string ToString()
        {
            return m_Hex ?? "";
        }
    }

    // The name and version of a bundle in Unity's bundle cache; the stand-in keeps no cache.
    public struct CachedAssetBundle
    {
        public CachedAssetBundle(string name, Hash128 hash)
        {
            this.name = name;
            this.hash = hash;
        }

        public string name { get; set; }

        public Hash128 hash { get; set; }
    }
}
