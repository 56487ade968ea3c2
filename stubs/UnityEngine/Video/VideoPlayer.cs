// Stand-in for UnityEngine (the Unity engine, not available here): VideoPlayer, plain: nothing is decoded or shown.
// Prepare reports the video ready on the next frame; Play plays it for its clip's length (a URL video has none), after
// which the end is reported as loopPointReached.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2
    }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private int m_PlayId;

        public event EventHandler prepareCompleted;

        public event EventHandler loopPointReached;

        public event ErrorEventHandler errorReceived;

        public string url { get; set; }

        public VideoClip clip { get; set; }

        public VideoSource source { get; set; }

        public VideoRenderMode renderMode { get; set; }

        public RenderTexture targetTexture { get; set; }

        public bool skipOnDrop { get; set; }

        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            EngineLoop.Post(() => prepareCompleted?.Invoke(this));
        }

        public void Play()
        {
            int id = ++m_PlayId;
            isPlaying = true;
            float end = Time.time + (clip == null ? 0f : (float)clip.length);
            WaitForEnd(id, end);
        }

        public void Stop()
        {
            m_PlayId++;
            isPlaying = false;
        }

        private void WaitForEnd(int id, float end)
        {
            EngineLoop.Post(() =>
            {
                if (id != m_PlayId || m_Destroyed)
                {
                    return;
                }
                if (Time.time < end)
                {
                    WaitForEnd(id, end);
                    return;
                }
                isPlaying = false;
                loopPointReached?.Invoke(this);
            });
        }
    }
}
