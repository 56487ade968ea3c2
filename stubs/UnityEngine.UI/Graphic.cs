// Stand-in for UnityEngine.UI (Unity's UI package, not available here): Graphic and MaskableGraphic. A graphic keeps its
// colour, material and raycast target; marking its vertices dirty queues a rebuild (see CanvasUpdateRegistry) that fills a
// VertexHelper through OnPopulateMesh, passes it to the enabled mesh effects on the object (BaseMeshEffect.ModifyMesh) in
// component order and hands the result to the CanvasRenderer. Nothing is drawn, so materials go nowhere.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Most of Unity's canvas bookkeeping is left out of this stub: graphics are never registered
    /// with a GraphicRegistry, meshes are built from the raw rect without pixel snapping, and
    /// MaskableGraphic does no masking or clipping.
    /// </summary>
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        private RectTransform m_RectTransform;
        private CanvasRenderer m_CanvasRenderer;
        private Mesh m_Mesh;
        private bool m_VertsDirty;
        private Coroutine m_AlphaFade;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        // The graphic's own material, else the default UI material.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = transform as RectTransform;
                }
                return m_RectTransform;
            }
        }

        // The nearest enabled canvas among the object and its parents.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }

        public virtual void SetVerticesDirty()
        {
            if (IsActive())
            {
                m_VertsDirty = true;
                CanvasUpdateRegistry.RegisterGraphic(this);
            }
        }

        // Called when the material changes; there is nothing to update, as nothing is drawn.
        public virtual void SetMaterialDirty()
        {
        }

        internal void RebuildNow()
        {
            if (m_VertsDirty)
            {
                m_VertsDirty = false;
                UpdateGeometry();
            }
        }

        private void UpdateGeometry()
        {
            VertexHelper vh = new VertexHelper();
            if (rectTransform != null && rectTransform.rect.width >= 0f && rectTransform.rect.height >= 0f)
            {
                OnPopulateMesh(vh);
            }
            foreach (Component c in GetComponents<Component>())
            {
                if (c is IMeshModifier modifier && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    modifier.ModifyMesh(vh);
                }
            }
            if (m_Mesh == null)
            {
                m_Mesh = new Mesh();
                m_Mesh.name = "Shared UI Mesh";
            }
            vh.FillMesh(m_Mesh);
            canvasRenderer.SetMesh(m_Mesh);
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            // Unity's Graphic builds this quad over GetPixelAdjustedRect(), which can snap to
            // whole pixels; here the unsnapped rect is always used.
            AddQuad(vh, rectTransform.rect, color, new Vector4(0f, 0f, 1f, 1f));
        }

        internal static void AddQuad(VertexHelper vh, Rect r, Color32 color, Vector4 uv)
        {
            int start = vh.currentVertCount;
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(uv.z, uv.y));
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }

        // Fades the CanvasRenderer's alpha (not the colour) to alpha over duration seconds, one step a frame.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (m_AlphaFade != null)
            {
                StopCoroutine(m_AlphaFade);
                m_AlphaFade = null;
            }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            m_AlphaFade = StartCoroutine(FadeAlpha(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        private IEnumerator FadeAlpha(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                yield return null;
            }
            canvasRenderer.SetAlpha(to);
            m_AlphaFade = null;
        }

        // Whether a raycast at sp is let through by the filters (canvas groups, rect masks ...) on the object and its parents;
        // the groups above one with ignoreParentGroups, and everything above a canvas with override sorting, do not count.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            bool ignoreParentGroups = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is Canvas nested && nested.overrideSorting)
                    {
                        stop = true;
                    }
                    if (!(c is ICanvasRaycastFilter filter) || (c is Behaviour b && !b.enabled))
                    {
                        continue;
                    }
                    if (c is CanvasGroup group)
                    {
                        if (ignoreParentGroups)
                        {
                            continue;
                        }
                        ignoreParentGroups = group.ignoreParentGroups;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        /// <summary>
        /// Unity's Graphic.OnDisable also removes the graphic from its canvas's GraphicRegistry and
        /// from the pending rebuild queue; this stub only clears the renderer and marks the layout,
        /// and leaves m_VertsDirty as it was.
        /// </summary>
        protected override void OnDisable()
        {
            CanvasRenderer renderer = GetComponent<CanvasRenderer>();
            if (renderer != null)
            {
                renderer.Clear();
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }

    public abstract class MaskableGraphic : Graphic, IClippable
    {
        [SerializeField]
        private bool m_Maskable = true;

        // Whether a mask above the graphic clips it.
        public bool maskable
        {
            get { return m_Maskable; }
            set
            {
                if (m_Maskable == value)
                {
                    return;
                }
                m_Maskable = value;
                // In this stub nothing reads maskable and SetMaterialDirty is empty, so the flag
                // changes nothing; in Unity the change makes the graphic recompute its stencil
                // material, which decides whether masks above it clip it.
                SetMaterialDirty();
            }
        }
    }
}
