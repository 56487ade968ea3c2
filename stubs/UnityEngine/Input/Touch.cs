// Stand-in for UnityEngine (the Unity engine, not available here): Touch and TouchPhase, the finger contacts that Input reports.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        // In screen pixels from the bottom-left corner.
        public Vector2 position { get; set; }

        // Moved since the last frame.
        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }
}
