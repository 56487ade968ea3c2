/*
 * Draws a faint cross-hatch of GL lines in this object's local XZ plane after scene rendering,
 * using a lazily created alpha-blended material. Each of the size rows along X and size columns
 * along Z runs from 0 to size and is split at half into two segments whose alpha is zero at the
 * ends and peaks at the split, higher for rows nearer the middle.
 */
using UnityEngine;

public class XEditorGridAssistLine : MonoBehaviour {
    public Color color = Color.white;
    public Material lineMaterial;
    public Transform focusTs;
    public Vector3 focusPos;
    public int size;

    void Awake() {

    }

    /// <summary>
    /// Builds a material only when none is assigned: the built-in Hidden/Internal-Colored shader
    /// with alpha blending, no culling and no depth writes, hidden and never saved.
    /// </summary>
    private void CreateLineMaterial() {
        if (!lineMaterial) {
            var shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;

            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

            lineMaterial.SetInt("_Cull", 0);
            lineMaterial.SetInt("_ZWrite", 0);
        }
    }

    //添加这个方法，它将在渲染完所有物体之后被调用
    public void OnRenderObject() {
        CreateLineMaterial();
        lineMaterial.SetPass(0);

        GL.PushMatrix();
        //开始连接线
        GL.MultMatrix(transform.localToWorldMatrix);
        GL.Begin(GL.LINES);
        int half = size / 2;

        Color col = color;

        for (int i = 0; i < size; i++) {
            col.a = 0;
            GL.Color(col);
            GL.Vertex3(0, 0, i);
            // The color's own alpha is replaced; with size 10 (half 5), rows 2, 5 and 8 peak at
            // 0.2, 0.5 and 0.2.
            col.a = i > half ? Mathf.InverseLerp(size, 0, i) : Mathf.InverseLerp(0, size, i);
            GL.Color(col);
            GL.Vertex3(half, 0, i);

            GL.Color(col);
            GL.Vertex3(half, 0, i);
            col.a = 0;
            GL.Color(col);
            GL.Vertex3(size, 0, i);
        }

        for (int i = 0; i < size; i++) {
            col.a = 0;
            GL.Color(col);
            GL.Vertex3(i, 0, 0);
            col.a = i > half ? Mathf.InverseLerp(size, 0, i) : Mathf.InverseLerp(0, size, i);
            GL.Color(col);
            GL.Vertex3(i, 0, half);

            GL.Color(col);
            GL.Vertex3(i, 0, half);
            col.a = 0;
            GL.Color(col);
            GL.Vertex3(i, 0, size);
        }

        //结束连接线
        GL.End();
        GL.PopMatrix();
    }
}
