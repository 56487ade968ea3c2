// Stand-in for UnityEngine.UI (Unity's UI package, not available here): GraphicRaycaster, the raycaster of a canvas. It hits
// the enabled raycast-target graphics of its canvas (not those of nested canvases) whose rect contains the screen point, that
// the filters above them let through (Graphic.Raycast) and that face the viewer; the topmost (last drawn) first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's GraphicRaycaster, this stub has no blocking-object checks against 2D or 3D
    /// physics, no multi-display handling and no skipping of culled renderers, and it takes depth
    /// from its own hierarchy walk instead of each CanvasRenderer's absolute depth.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private struct Candidate
        {
            public Graphic graphic;
            public int depth;
        }

        [SerializeField]
        private bool m_IgnoreReversedGraphics = true;

        private Canvas canvas
        {
            get { return GetComponent<Canvas>(); }
        }

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                return c == null ? null : c.EventCamera;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                Canvas c = canvas;
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.EffectiveSortingOrder : int.MinValue;
            }
        }

        internal override Object root
        {
            get
            {
                Canvas c = canvas;
                return c == null ? this : (Object)c.rootCanvas;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas own = canvas;
            if (own == null || !own.isActiveAndEnabled)
            {
                return;
            }
            Canvas top = own.rootCanvas;
            top.PlaceOnScreen();
            Camera camera = eventCamera;
            Vector2 position = eventData.position;
            if (camera != null && !camera.pixelRect.Contains(position))
            {
                return;
            }
            List<Candidate> hits = new List<Candidate>();
            int depth = 0;
            Collect(top.transform, top, own, ref depth, position, camera, hits);
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            Ray ray = RectTransformUtility.ScreenPointToRay(camera, position);
            foreach (Candidate hit in hits)
            {
                Transform t = hit.graphic.transform;
                Vector3 facing = t.rotation * Vector3.forward;
                if (m_IgnoreReversedGraphics)
                {
                    Vector3 view = camera == null ? Vector3.forward : camera.transform.rotation * Vector3.forward;
                    if (Vector3.Dot(view, facing) <= 0f)
                    {
                        continue;
                    }
                }
                float distance = 0f;
                if (camera != null)
                {
                    distance = Vector3.Dot(facing, t.position - ray.origin) / Vector3.Dot(facing, ray.direction);
                    if (distance < 0f)
                    {
                        continue;
                    }
                }
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.graphic.gameObject,
                    module = this,
                    distance = distance,
                    index = resultAppendList.Count,
                    depth = hit.depth,
                    sortingOrder = own.EffectiveSortingOrder
                });
            }
        }

        // Walks the root canvas's active hierarchy in drawing order, numbering its graphics; keeps the hits of this canvas.
        private static void Collect(Transform t, Canvas owner, Canvas target, ref int depth, Vector2 position, Camera camera, List<Candidate> hits)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            Canvas here = t.GetComponent<Canvas>();
            if (here != null && here.enabled)
            {
                owner = here;
            }
            foreach (Graphic graphic in t.GetComponents<Graphic>())
            {
                if (!graphic.isActiveAndEnabled)
                {
                    continue;
                }
                // Every enabled graphic under the root takes a number, even one in a nested canvas
                // or one that is not a raycast target, so depth follows hierarchy order: a parent
                // graphic and its two child graphics get 0, 1 and 2.
                int d = depth++;
                if (owner != target || !graphic.raycastTarget || graphic.rectTransform == null)
                {
                    continue;
                }
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, position, camera))
                {
                    continue;
                }
                if (camera != null && camera.WorldToScreenPoint(t.position).z > camera.farClipPlane)
                {
                    continue;
                }
                if (graphic.Raycast(position, camera))
                {
                    hits.Add(new Candidate { graphic = graphic, depth = d });
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), owner, target, ref depth, position, camera, hits);
            }
        }
    }
}
