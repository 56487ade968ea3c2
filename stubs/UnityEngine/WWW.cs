// Stand-in for UnityEngine (the Unity engine, not available here): WWW, the older download object, over UnityWebRequest.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Sends a GET request for the URL as soon as the object is made, and reads its state, error,
    /// bytes, text and texture from that request; a coroutine that yields it waits until the
    /// request is done.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !m_Request.isDone; }
        }

        public bool isDone
        {
            get { return m_Request.isDone; }
        }

        public string error
        {
            get
            {
                if (!m_Request.isDone)
                {
                    return null;
                }
                return m_Request.isHttpError ? m_Request.error.Replace("HTTP/1.1 ", "") : m_Request.error;
            }
        }

        public byte[] bytes
        {
            get { return m_Request.isDone ? m_Request.downloadHandler.data : new byte[0]; }
        }

        public string text
        {
            get { return m_Request.isDone ? m_Request.downloadHandler.text : ""; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public void Dispose()
        {
            m_Request.Dispose();
        }
    }
}
