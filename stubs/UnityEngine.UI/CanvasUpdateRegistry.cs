// Stand-in for UnityEngine.UI (Unity's UI package, not available here): the queue of layout and graphic rebuilds, run from
// Canvas.willRenderCanvases: at the start of the frame after something was marked dirty (EngineLoop.Post), in every
// EventSystem update, and in Canvas.ForceUpdateCanvases. Layouts go first (roots nearest the top first), then graphics; a
// graphic marked dirty while the graphics rebuild waits for the next run.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    internal static class CanvasUpdateRegistry
    {
        private const int k_MaxLayoutPasses = 8;

        private static readonly List<RectTransform> s_LayoutQueue = new List<RectTransform>();
        private static readonly List<Graphic> s_GraphicQueue = new List<Graphic>();

        static CanvasUpdateRegistry()
        {
            Canvas.willRenderCanvases += PerformUpdate;
        }

        public static void RegisterLayout(RectTransform layoutRoot)
        {
            if (!s_LayoutQueue.Contains(layoutRoot))
            {
                s_LayoutQueue.Add(layoutRoot);
            }
            Canvas.RequestUpdate(layoutRoot);
        }

        public static void RegisterGraphic(Graphic graphic)
        {
            if (!s_GraphicQueue.Contains(graphic))
            {
                s_GraphicQueue.Add(graphic);
            }
            Canvas.RequestUpdate(graphic);
        }

        private static void PerformUpdate()
        {
            LayoutGroup.MarkChangedGroups();
            for (int pass = 0; pass < k_MaxLayoutPasses && s_LayoutQueue.Count > 0; pass++)
            {
                List<RectTransform> roots = new List<RectTransform>(s_LayoutQueue);
                s_LayoutQueue.Clear();
                roots.RemoveAll(r => r == null);
                roots.Sort((a, b) => ParentCount(a).CompareTo(ParentCount(b)));
                foreach (RectTransform root in roots)
                {
                    if (root != null && root.gameObject.activeInHierarchy)
                    {
                        EngineLoop.Call(() => LayoutRebuilder.Rebuild(root));
                    }
                }
            }
            Graphic[] graphics = s_GraphicQueue.ToArray();
            s_GraphicQueue.Clear();
            foreach (Graphic graphic in graphics)
            {
                if (graphic != null && graphic.IsActive())
                {
                    EngineLoop.Call(graphic.RebuildNow);
                }
            }
        }

        private static int ParentCount(Transform t)
        {
            int count = 0;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                count++;
            }
            return count;
        }
    }
}
