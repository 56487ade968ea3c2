/*
 * Widens letter spacing of a UI Text by moving its mesh vertices. ModifyMesh splits the text on
 * newlines and builds a Line per row, giving that row's range in the six-vertex-per-character
 * triangle stream. It then shifts each character after the first in a row by _textSpacing times
 * its index, and writes the moved vertices back into the VertexHelper's quad layout. The Text
 * component is cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// 行类      


public class Line
{
    private int _startVertexIndex;
    private int _endVertexIndex;
    private int _vertexCount;

    public int StartVertexIndex
    {
        get { return _startVertexIndex; }
    }

    public int EndVertexIndex
    {
        get { return _endVertexIndex; }
    }

    public int VertexCount
    {
        get { return _vertexCount; }
    }

    /// <summary>
    /// Each character covers 6 stream vertices, i.e. two triangles. For example, start 0 and length
    /// 4 give EndVertexIndex 23 and VertexCount 24.
    /// </summary>
    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }
} 
[AddComponentMenu("UI/Effects/TextSpacing")]      
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1.0f;

    private Text text;

    protected override void Awake()
    {
        text = GetComponent<Text>();
    }

    // 重载顶点处理方法
    public override void ModifyMesh(VertexHelper vh)      
    {
        if (!IsActive() || vh.currentVertCount == 0)      
        {
            return;
        }
        if (text == null)
        {
            Debug.LogWarning("Missing Text component");      
            return;
        }

        // 生成顶点流
        List<UIVertex> vertexs = new List<UIVertex>();      
        vh.GetUIVertexStream(vertexs);

        // 按行划分顶点范围
        string[] arr1 = text.text.Split('\n');
        Line[] arr2 = new Line[arr1.Length];
        for (int i = 0; i < arr2.Length; i++)
        {
            // Every row except the last adds one to its length for its '\n', which also occupies
            // six stream vertices. A single-row text takes this first branch, so it gets the extra
            // one too.
            if (i == 0)
            {
                arr2[i] = new Line(0, arr1[i].Length + 1);
            }      
            else if (i > 0 && i < arr2.Length - 1)     
            {
                arr2[i] = new Line(arr2[i - 1].EndVertexIndex + 1, arr1[i].Length + 1);
            }
            else
            {
                arr2[i] = new Line(arr2[i - 1].EndVertexIndex + 1, arr1[i].Length);
            }
        }

        UIVertex vertex;
        for (int i = 0; i < arr2.Length; i++) 
        {
            // The loop starts six vertices in, so the first character of each row stays put. With
            // spacing 2, the third character (index 2) moves 4 units right.
            for (int j = arr2[i].StartVertexIndex + 1 * 6; j <= arr2[i].EndVertexIndex; j++) 
            {
                // Row ranges come from the string length rather than the mesh, so indices beyond
                // the generated stream are skipped.
                if (j >= 0 && j < vertexs.Count)
                {
                    vertex = vertexs[j];
                    vertex.position += new Vector3(_textSpacing * ((j - arr2[i].StartVertexIndex) / 6), 0, 0);
                    vertexs[j] = vertex;
                    // A quad's stream order is 0,1,2,2,3,0. Stream slots 0-2 therefore map to quad
                    // vertices 0-2 and slot 4 maps to quad vertex 3. Slots 3 and 5 are duplicates
                    // and are not written.
                    if ((j % 6) <= 2)
                        vh.SetUIVertex(vertex, (j / 6) * 4 + j % 6);
                    if ((j % 6) == 4)
                        vh.SetUIVertex(vertex, (j / 6) * 4 + j % 6 - 1);
                }
            }       
        }
    }
}
