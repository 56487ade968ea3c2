using TMPro;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// The game's TextMesh Pro label: a TextMeshProUGUI that can take a top-to-bottom gradient.
    /// </summary>
    public class XTextMeshProUGUI : TextMeshProUGUI
    {
        // The gradient that the text's inline sprites are tinted with, top to bottom, while m_UseSpriteGradient is on.
        public bool m_UseSpriteGradient;
        public Color m_SpriteTopColor = Color.white;
        public Color m_SpriteBottomColor = Color.white;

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
