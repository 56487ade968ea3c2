// Stand-in for UnityEngine.UI (Unity's UI package, not available here): RectMask2D, which lets raycasts through only inside
// its rect (nothing is clipped visually), the clippable interface, and MaskUtilities.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IClippable
    {
        GameObject gameObject { get; }

        RectTransform rectTransform { get; }
    }

    public class RectMask2D : UIBehaviour, ICanvasRaycastFilter
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    public class MaskUtilities
    {
        public static bool IsDescendantOrSelf(Transform father, Transform child)
        {
            return father != null && child != null && child.IsChildOf(father);
        }
    }
}
