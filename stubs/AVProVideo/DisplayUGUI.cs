// Stand-in for AVPro Video (RenderHeads' video plug-in, not available here): DisplayUGUI, the UI image that shows a video.
// Plain: it holds the texture to show while no frame is available; nothing is drawn.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class DisplayUGUI : MonoBehaviour
    {
        public Texture _defaultTexture;
        public bool _noDefaultDisplay = true;
    }
}
