// Stand-in for UnityEngine.UI (Unity's UI package, not available here): BaseMeshEffect, the base of the components that
// rewrite a graphic's vertices when it rebuilds, and the Shadow and Outline effects, which add offset copies in effectColor.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                {
                    m_Graphic = GetComponent<Graphic>();
                }
                return m_Graphic;
            }
        }

        // Turning an effect on or off rebuilds the graphic.
        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnDisable()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
            base.OnDisable();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                if (graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            List<UIVertex> output = new List<UIVertex>();
            foreach (Vector2 offset in Offsets(m_EffectDistance))
            {
                foreach (UIVertex source in stream)
                {
                    UIVertex copy = source;
                    copy.position += new Vector3(offset.x, offset.y, 0f);
                    Color32 tint = m_EffectColor;
                    tint.a = (byte)(tint.a * source.color.a / 255);
                    copy.color = tint;
                    output.Add(copy);
                }
            }
            output.AddRange(stream);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }

        // The copies drawn under the graphic: one for a shadow.
        internal virtual Vector2[] Offsets(Vector2 distance)
        {
            return new[] { distance };
        }
    }

    // Four copies, one to each diagonal.
    public class Outline : Shadow
    {
        internal override Vector2[] Offsets(Vector2 d)
        {
            return new[] { d, new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), new Vector2(-d.x, -d.y) };
        }
    }
}
