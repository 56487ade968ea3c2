/*
 * Finds the RectMask2D that should clip a clippable: the nearest active one on an ancestor,
 * skipping any mask on the clippable's own object.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace XGUI
{
    public class XMaskUtilities
    {
        public static RectMask2D GetRectMaskForClippable(IClippable clippable, bool IgnoreAttachingCanvas = false)
        {
            List<RectMask2D> ToAppendRectMasks = ListPool<RectMask2D>.Get();
            List<Canvas> rootCanvasList = ListPool<Canvas>.Get();
            RectMask2D androidMask = null;
            // Results run from the clippable's own object upward, so the first mask kept is the
            // nearest one.
            clippable.gameObject.GetComponentsInParent(false, ToAppendRectMasks);
            if (ToAppendRectMasks.Count > 0)
            {
                for (int i = 0; i < ToAppendRectMasks.Count; ++i)
                {
                    androidMask = ToAppendRectMasks[i];

                    if (androidMask.gameObject == clippable.gameObject)
                    {
                        androidMask = null;
                        continue;
                    }

                    if (androidMask.isActiveAndEnabled == false)
                    {
                        androidMask = null;
                        continue;
                    }

                    clippable.gameObject.GetComponentsInParent(false, rootCanvasList);
                    for (int j = rootCanvasList.Count - 1; j >= 0; j--)
                    {
                        // The result becomes null when a parent canvas overrides sorting and its
                        // hierarchy does not contain the mask, unless IgnoreAttachingCanvas is
                        // set.
                        if (!MaskUtilities.IsDescendantOrSelf(rootCanvasList[j].transform, androidMask.transform) && rootCanvasList[j].overrideSorting && !IgnoreAttachingCanvas)
                        {
                            androidMask = null;
                            break;
                        }
                    }

                    // Only the nearest usable mask is tested. If it is rejected, no mask further
                    // up is tried.
                    break;
                }
            }
            // Both pooled lists go back to their pools.
            ListPool<RectMask2D>.Release(ToAppendRectMasks);
            ListPool<Canvas>.Release(rootCanvasList);
            return androidMask;
        }
    }
}
