/*
 * Image component that loads a picture file from StreamingAssets or the persistent data folder at
 * runtime and shows it as its sprite. The async field chooses between a WWW coroutine and a
 * synchronous read. Both paths end in CreateSprite, which builds a DXT5-compressed texture and
 * sprite, destroys the previously loaded pair and makes the image visible. Start hides the image,
 * so it draws no geometry until a load succeeds.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    public class XImageFile : Image
    {
        [SerializeField] public bool async = true;
        private bool m_Visible = true;
        private Texture2D m_LoadedTexture;
        private Sprite m_LoadedSprite;

        protected override void Start()
        {
            base.Start();
            // Keeps whatever sprite is assigned from being drawn until CreateSprite turns
            // visibility back on.
            m_Visible = false;
        }

        public bool visible
        {
            set
            {
                if (m_Visible == value)
                {
                    return;
                }

                m_Visible = value;
                // Marks the graphic dirty so OnPopulateMesh rebuilds the mesh with the new
                // visibility.
                SetAllDirty();
            }
            get { return m_Visible; }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (m_Visible)
            {
                base.OnPopulateMesh(vh);
            }
            else
            {
                // Emitting no vertices hides the image but keeps it enabled and in the layout.
                vh.Clear();
            }
        }

        /// <summary>
        /// 从StreamingAssets下的指定路径加载一张图
        /// </summary>
        public void LoadStreamingPath(string path)
        {
            // The result is a plain path, and LoadAsyncCoroutine turns it into a URL when needed.
            string urlpath = Path.Combine(Application.streamingAssetsPath, path);
            if (async)
            {
                StartCoroutine(LoadAsyncCoroutine(urlpath));
            }
            else
            {
                LoadSync(urlpath);
            }
        }

        public void LoadPersistentPath(string path)
        {
            string urlpath = Path.Combine(Application.persistentDataPath, path);
            if (async)
            {
                StartCoroutine(LoadAsyncCoroutine(urlpath));
            }
            else
            {
                LoadSync(urlpath);
            }
        }

        IEnumerator LoadAsyncCoroutine(string path)
        {
            // WWW needs a file URL to read a local path; a path that already has a scheme, such as
            // a jar or web streaming path, is passed unchanged.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                path = "file:///" + path;
            }
            else if (!path.Contains("://"))
            {
                path = (path.StartsWith("/") ? "file://" : "file:///") + path;
            }

            WWW www = new WWW(path);
            // Resumes once the request finishes. An error is only logged, and the current sprite
            // stays.
            yield return www;
            if (!String.IsNullOrEmpty(www.error))
            {
                XLogger.INFO("XImageFile::LoadAsyncCoroutine . " + www.error);
                yield break;
            }
            CreateSprite(www.bytes);
            www.Dispose();
        }

        private void LoadSync(string path, bool isStreaming = false)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer && isStreaming)
            {
                WWW www = new WWW(path);

                // Wait until download is done...
                while (!www.isDone)
                {
                    System.Threading.Thread.Sleep(10);
                }

                if (!String.IsNullOrEmpty(www.error))
                {
                    XLogger.INFO("XImageFile::LoadSync . " + www.error);
                }
                else
                {
                    CreateSprite(www.bytes);
                    www.Dispose();
                }
            }
            else
            {
                // A missing file is ignored, leaving the current sprite and visibility unchanged.
                if (File.Exists(path))
                {
                    var data = File.ReadAllBytes(path);
                    CreateSprite(data);
                }
            }
        }

        private void CreateSprite(byte[] bytes)
        {
            //实例化Texture2D纹理图
            Texture2D texture2D = new Texture2D(4, 4, TextureFormat.DXT5, false);
            //加载图片
            texture2D.LoadImage(bytes);
            //DXT5格式压缩图片
            texture2D.Compress(true);
            //把Sprite赋值给当前组件的sprite
            this.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            // The new sprite is assigned before the old pair is destroyed, so the Image never
            // holds a destroyed sprite.
            if (m_LoadedSprite != null)
            {
                Destroy(m_LoadedSprite);
            }
            if (m_LoadedTexture != null)
            {
                Destroy(m_LoadedTexture);
            }
            // Only objects created here are tracked, so a sprite assigned in the editor is never
            // destroyed by a later load.
            m_LoadedSprite = this.sprite;
            m_LoadedTexture = texture2D;
            visible = true;
        }
    }
}
