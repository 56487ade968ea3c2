using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// Orders an object relative to the canvas it sits in: sortingOrder is added to that canvas's
    /// order. A UI object (isUI) gets its own override-sorting Canvas with that order; otherwise
    /// the renderers under it (effects, models) take it.
    /// </summary>
    public class XSortingOrder : MonoBehaviour
    {
        [SerializeField]
        private bool m_IsUI = true;

        [SerializeField]
        private int m_SortingOrder;

        public bool isUI
        {
            get { return m_IsUI; }
            set { m_IsUI = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        private void Start()
        {
            UpdateSortingOrder();
        }

        public void UpdateSortingOrder()
        {
            Canvas parentCanvas = transform.parent != null ? transform.parent.GetComponentInParent<Canvas>() : null;
            int order = (parentCanvas != null ? parentCanvas.sortingOrder : 0) + m_SortingOrder;
            if (m_IsUI)
            {
                Canvas canvas = gameObject.TryGetComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = order;
                return;
            }
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
            {
                renderer.sortingOrder = order;
            }
        }
    }
}
