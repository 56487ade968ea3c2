using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical colour gradient over a graphic: vertices at the top of the mesh take topColor, those
/// at the bottom bottomColor, multiplied with their own colour.
/// </summary>
public class GradientEffect : BaseMeshEffect
{
    [SerializeField]
    private Color m_TopColor = Color.white;

    [SerializeField]
    private Color m_BottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        List<UIVertex> stream = new List<UIVertex>();
        vh.GetUIVertexStream(stream);
        if (stream.Count == 0)
        {
            return;
        }
        float bottom = float.MaxValue;
        float top = float.MinValue;
        foreach (UIVertex v in stream)
        {
            bottom = Mathf.Min(bottom, v.position.y);
            top = Mathf.Max(top, v.position.y);
        }
        float height = top - bottom;
        for (int i = 0; i < stream.Count; i++)
        {
            UIVertex v = stream[i];
            float t = height > 0f ? (v.position.y - bottom) / height : 1f;
            v.color = (Color32)((Color)v.color * Color.Lerp(m_BottomColor, m_TopColor, t));
            stream[i] = v;
        }
        vh.Clear();
        vh.AddUIVertexTriangleStream(stream);
    }
}
