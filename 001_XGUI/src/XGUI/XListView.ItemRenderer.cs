/*
 * Adds a public flag to the list view's item renderer, false by default.
 */
using UnityEngine;

namespace XGUI
{
    public class GiftItemRenderer : XListView.ListItemRenderer
    {
        public bool isAnimationStart = false;
    }
}
