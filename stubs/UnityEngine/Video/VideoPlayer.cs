// Stand-in for UnityEngine (the Unity engine, not available here): VideoPlayer; it keeps its settings and plays nothing.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        public string url { get; set; }
    }
}
