/*
 * Makes a world-space UI object follow a target through a ParentConstraint. TryConstraint
 * reparents the object under the given canvas transform, replaces every constraint source with the
 * target at full weight, and activates the constraint. It returns null when either transform is
 * missing or no ParentConstraint is found.
 */
using UnityEngine;
using UnityEngine.Animations;

[RequireComponent(typeof(RectTransform))]
public class UIParentConstraint3D : MonoBehaviour
{
    public Transform worldSpaceCanvasTrans;
    public Transform target;

    public ParentConstraint parentConstraint;
    /// <summary>
    /// 3d ui组件约束到目标组件
    /// </summary>
    public ParentConstraint TryConstraint(Transform _worldSpaceCanvasTrans, Transform _target)
    {
        // Fields are assigned before the null checks, so even a failed call overwrites them.
        worldSpaceCanvasTrans = _worldSpaceCanvasTrans;
        target = _target;
        if (worldSpaceCanvasTrans == null) return null;
        if (target == null) return null;

        if (parentConstraint == null)
        {
            // Looked up only when not already cached; no component is added if none exists.
            parentConstraint = gameObject.TryGetComponent<ParentConstraint>();
        }

        if (parentConstraint == null)
        {
            return null;
        }

        // SetParent's default keeps the world pose, so the object does not jump when moved under
        // the canvas.
        this.gameObject.transform.SetParent(worldSpaceCanvasTrans);

        // Clearing every source first leaves the target as the only driver, even on repeated
        // calls.
        while (parentConstraint.sourceCount > 0)
        {
            parentConstraint.RemoveSource(0);
        }

        ConstraintSource constraintSource = new ConstraintSource();
        constraintSource.sourceTransform = target;
        constraintSource.weight = 1;
        parentConstraint.AddSource(constraintSource);
        parentConstraint.constraintActive = true;

        return parentConstraint;
    }
}
