using TMPro;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// The game's TextMesh Pro label: a TextMeshProUGUI that can take a top-to-bottom gradient.
    /// </summary>
    public class XTextMeshProUGUI : TextMeshProUGUI
    {
        /// <summary>
        /// The top colour on the two top corners, the bottom colour on the two bottom ones; shown
        /// while enableVertexGradient is on.
        /// </summary>
        public void SetGradientColor(Color top, Color bottom)
        {
            colorGradient = new VertexGradient(top, top, bottom, bottom);
        }
    }
}
