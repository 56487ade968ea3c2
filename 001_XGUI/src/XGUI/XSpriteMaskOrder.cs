/*
 * Sets the SpriteMask's custom sorting range from the sorting order of the nearest ancestor
 * Canvas, so sprites in that order window are masked. Start applies it once; call
 * UpdateSortingOrder again if the canvas order changes.
 */
using UnityEngine;

namespace XGUI
{
    public class XSpriteMaskOrder : SelneRo.FXBehaviour
    {
        private SpriteMask m_spriteMask = null;

        private SpriteMask spriteMask
        {
            get
            {
                if (m_spriteMask == null)
                {
                    m_spriteMask = GetComponent<SpriteMask>();
                }

                return m_spriteMask;
            }
        }

        void Start()
        {
            UpdateSortingOrder();
        }

        public void UpdateSortingOrder()
        {
            Canvas rootCanvas = GetRootCanvas();
            int sortingOrder = 0;
            if (null != rootCanvas)
            {
                sortingOrder = rootCanvas.sortingOrder;
            }
            spriteMask.isCustomRangeActive = true;
            // Canvas order 100 gives a masked range of 99 to 150; with no canvas found, the range
            // is -1 to 50.
            spriteMask.frontSortingOrder = sortingOrder + 50;
            spriteMask.backSortingOrder = sortingOrder - 1;
        }

        public Canvas GetRootCanvas()
        {
            // The search starts at the parent, so a Canvas on this object itself is ignored; the
            // first Canvas found going upward is returned.
            Transform parent = CacheTransform.parent;
            Canvas rootCanvas = null;

            while (parent)
            {
                rootCanvas = parent.GetComponent<Canvas>();
                if (null != rootCanvas)
                {
                    return rootCanvas;
                }
                parent = parent.parent;
            }

            return null;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
