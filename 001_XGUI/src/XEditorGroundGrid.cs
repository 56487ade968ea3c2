/*
 * Draws a square ground grid centred on this object's origin in its local XZ plane with GL lines
 * after scene rendering, in color, then a red line along the X axis and a blue line along the Z
 * axis, using a lazily built alpha-blended material.
 */
using UnityEngine;

public class XEditorGroundGrid : MonoBehaviour {
    public Color color = Color.black;
    public int size;
    public Material lineMaterial;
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
        GL.Color(color);

        // half uses integer division; the loop places rows and columns at -half through -half +
        // size - 1, so size 10 gives offsets -5 to 4, each line spanning -5 to 5.
        int half = size / 2;
        for (int i = 0; i < size; i++) {
            // for ln
            GL.Vertex3(-half, 0, -half + i);
            GL.Vertex3(half, 0, -half + i);

            // for col
            GL.Vertex3(-half + i, 0, -half);
            GL.Vertex3(-half + i, 0, half);
        }

        GL.Color(Color.red);
        GL.Vertex3(-half, 0, 0);
        GL.Vertex3(half, 0, 0);

        GL.Color(Color.blue);
        GL.Vertex3(0, 0, -half);
        GL.Vertex3(0, 0, half);

        //结束连接线
        GL.End();
        GL.PopMatrix();
    }
}
