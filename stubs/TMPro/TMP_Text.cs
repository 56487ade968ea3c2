// Stand-in for TextMeshPro (the TMPro package, not available here): TMP_Text, TextMeshProUGUI and TMP_SubMeshUI, holding the
// text and its settings; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// This stub names only these nine alignments, while TextMeshPro defines more, such as
    /// justified and baseline ones.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        Left = 513,
        Center = 514,
        Right = 516,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028
    }

    // The colours of a character's four corners.
    [System.Serializable]
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;

        public VertexGradient(Color color)
        {
            topLeft = color;
            topRight = color;
            bottomLeft = color;
            bottomRight = color;
        }

        public VertexGradient(Color color0, Color color1, Color color2, Color color3)
        {
            topLeft = color0;
            topRight = color1;
            bottomLeft = color2;
            bottomRight = color3;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        [SerializeField]
        protected bool m_enableVertexGradient;

        [SerializeField]
        protected VertexGradient m_fontColorGradient = new VertexGradient(Color.white);

        [SerializeField]
        protected bool m_tintAllSprites;

        [SerializeField]
        protected TMP_SpriteAsset m_spriteAsset;

        [SerializeField]
        protected Material m_fontMaterial;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                string next = value ?? string.Empty;
                if (m_text == next)
                {
                    return;
                }
                m_text = next;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                if (m_fontSize == value)
                {
                    return;
                }
                m_fontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set
            {
                m_textAlignment = value;
                SetVerticesDirty();
            }
        }

        // The alpha of the text's colour.
        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public bool enableVertexGradient
        {
            get { return m_enableVertexGradient; }
            set
            {
                m_enableVertexGradient = value;
                SetVerticesDirty();
            }
        }

        public VertexGradient colorGradient
        {
            get { return m_fontColorGradient; }
            set
            {
                m_fontColorGradient = value;
                SetVerticesDirty();
            }
        }

        // Whether the text's colour also tints its inline sprites.
        public bool tintAllSprites
        {
            get { return m_tintAllSprites; }
            set
            {
                m_tintAllSprites = value;
                SetVerticesDirty();
            }
        }

        public TMP_SpriteAsset spriteAsset
        {
            get { return m_spriteAsset; }
            set
            {
                m_spriteAsset = value;
                SetVerticesDirty();
            }
        }

        // The text's own material: made on the first read, as TextMeshPro makes an instance of the font's material.
        public virtual Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                {
                    // The material is new from the shader rather than a copy of the font asset's
                    // material, so it carries none of that material's textures or property values.
                    m_fontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                }
                return m_fontMaterial;
            }
            set
            {
                m_fontMaterial = value;
                SetMaterialDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // The mesh is left empty, so the text is never drawn, unlike TextMeshPro, which fills
            // it with the laid-out characters.
            vh.Clear();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // The extra meshes TextMeshPro adds under a text for other fonts and sprites.
    public class TMP_SubMeshUI : MaskableGraphic
    {
    }
}
