// Stand-in for UnityEngine.UI (Unity's UI package, not available here): Image and RawImage; a rebuild gives one quad over
// the rect with the sprite's or texture's UVs. An image's preferred size is its sprite's size in pixels.
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Image has a type and fillAmount acts only on filled images; this stub has no type,
    /// so fillAmount is kept but the quad always covers the whole rect.
    /// </summary>
    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        // Clamped to 0..1.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped)
                {
                    return;
                }
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }

        public virtual float minWidth
        {
            get { return 0f; }
        }

        /// <summary>
        /// Unity divides this by the image's pixelsPerUnit; here it is raw sprite pixels.
        /// </summary>
        public virtual float preferredWidth
        {
            get { return m_Sprite == null ? 0f : m_Sprite.rect.width; }
        }

        public virtual float flexibleWidth
        {
            get { return -1f; }
        }

        public virtual float minHeight
        {
            get { return 0f; }
        }

        public virtual float preferredHeight
        {
            get { return m_Sprite == null ? 0f : m_Sprite.rect.height; }
        }

        public virtual float flexibleHeight
        {
            get { return -1f; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (m_Sprite == null)
            {
                base.OnPopulateMesh(vh);
                return;
            }
            vh.Clear();
            AddQuad(vh, rectTransform.rect, color, DataUtility.GetOuterUV(m_Sprite));
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                {
                    return;
                }
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }
}
