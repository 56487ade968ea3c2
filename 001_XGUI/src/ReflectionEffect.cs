/*
 * Adds a mirrored, fading copy of a UI graphic's mesh about a horizontal axis. ModifyMesh appends
 * a reflected vertex for each vertex in the triangle stream. GetReflectVert flips that vertex's y
 * about the axis and fades its alpha with distance, while GetAxisPos places the axis in this
 * object's local space. SetChildrenReflected creates the axis object, and AddReflection attaches
 * and configures the effect on every Graphic in a hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReflectionEffect : BaseMeshEffect
{
    public Transform axisTransform;
    public float fadeDistance = 200;

    public override void ModifyMesh(VertexHelper vh)
    {
        List<int> indexList = new List<int>();
        List<UIVertex> uiVertexList = new List<UIVertex>();
        List<UIVertex> vertList = new List<UIVertex>();
        vh.GetUIVertexStream(vertList);
        // The stream is doubled. Indices below vertList.Count keep the originals, and the rest are
        // reflected copies in the same order, so each triangle gets one mirrored triangle. The
        // indices are simply 0..2n-1.
        for (int i = 0; i < vertList.Count * 2; i++)
        {
            indexList.Add(i);
            UIVertex vert = i < vertList.Count ? vertList[i] : GetReflectVert(vertList[i - vertList.Count]);
            uiVertexList.Add(vert);
        }
        vh.Clear();
        vh.AddUIVertexStream(uiVertexList, indexList);
    }

    private UIVertex GetReflectVert(UIVertex vert)
    {
        var axisPos = GetAxisPos();
        // Starting from simpleVert means only position, uv0 and color come from the source vertex.
        UIVertex vertex = UIVertex.simpleVert;
        Vector3 pos = vert.position;
        float disY = pos.y - axisPos.y;
        pos.y = axisPos.y - disY;
        vertex.position = pos;

        vertex.uv0 = vert.uv0;
        Color32 color = vert.color;
        // This alpha replaces the original one. With fadeDistance 200, a vertex 50 above the axis
        // gets (1-0.25)*255 = 191, and one 200 or more above gets 0. Vertices below the axis have
        // a negative disY and clamp to 255.
        float alpha = Mathf.Clamp01(1 - disY / fadeDistance) * 255;
        color.a = (byte)alpha;
        vertex.color = color;
        return vertex;
    }

    private Vector3 GetAxisPos()
    {
        Vector3 localPos = axisTransform.localPosition;
        Vector3 pos = transform.TransformPoint(localPos);
        // The two transform calls cancel, so d1 starts as the axis localPosition minus this
        // object's localPosition. The loop then subtracts each ancestor's localPosition up to the
        // axis parent, using translations only.
        Vector3 d1 = transform.InverseTransformPoint(pos) - transform.localPosition;
        Transform parent = transform.parent;
        while (parent != axisTransform.parent)
        {
            d1 -= parent.localPosition;
            parent = parent.parent;
        }
        return d1;
    }

    public static void SetChildrenReflected(Transform transform, Vector3 axis, float fadeDistance)
    {
        GameObject axisObj = new GameObject("Axis");
        // The axis is a sibling of transform, so for the root the loop in GetAxisPos runs zero
        // times. For a direct child, that loop also subtracts the root's localPosition.
        axisObj.transform.SetParent(transform.parent);
        axisObj.transform.localPosition = axis;
        AddReflection(transform, axisObj.transform, fadeDistance);
    }

    public static void AddReflection(Transform trans, Transform axisTrans, float fadeDistance)
    {
        var refComp = trans.GetComponent<ReflectionEffect>();
        // An existing ReflectionEffect is reconfigured, while a new one is added only where a
        // Graphic exists. Recursion continues into every child either way.
        if (refComp == null && IsUi(trans))
        {
            refComp = trans.gameObject.AddComponent<ReflectionEffect>();
        }
        if (refComp != null)
        {
            refComp.axisTransform = axisTrans;
            refComp.fadeDistance = fadeDistance;
        }
        for (int i = 0; i < trans.childCount; i++)
        {
            AddReflection(trans.GetChild(i), axisTrans, fadeDistance);
        }
    }

    public static bool IsUi(Transform trans)
    {
        if (trans.GetComponent<Graphic>() != null)
        {
            return true;
        }
        return false;
    }
}
