/*
 * Builds an outline for a mesh as a child GameObject, named Outline_ plus this object's name. The
 * child takes the mesh's world placement, reuses or clones its mesh and renders it with a material
 * made from shaderName. Start finds the MeshFilter on this object or a child. Update calls
 * GenOutlineObject each frame, which builds the child once and then just returns true, and toggles
 * the child with isOn. The color, size and threshold setters build it if needed and write into the
 * material. errerFlag latches failures until GenOutlineObject(true), and Clear releases the child,
 * the cloned mesh and the coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;
using System.Collections;

public class MeshRendererOutline : MonoBehaviour
{
    public enum ErrerFlag
    {
        None,
        FindNotMeshFilter,
        FindNotShader,
        FailToGenMaterial,
    }
    public enum ToggleFlag
    {
        Off,
        On,
    }
    #region Public Params
    /// <summary>
    /// Any value other than None makes GenOutlineObject return false until it is called with
    /// regeneral true.
    /// </summary>
    public ErrerFlag errerFlag = ErrerFlag.None;
    public bool isOn = true;
    public string shaderName = "X_Shader/A_Default/Color-Outline";
    public bool alphaTestOn = true;
    public ToggleFlag ZWrite = ToggleFlag.On;
    public CullMode CullMode = CullMode.Front;

    private Color m_OutlineColor = Color.green;
    /// <summary>
    /// Setting a property while meshFilter is still null, as before Start runs, sets
    /// FindNotMeshFilter, which then blocks later builds until GenOutlineObject(true).
    /// </summary>
    public Color outlineColor
    {
        get { return m_OutlineColor; }
        set
        {
            m_OutlineColor = value;
            if (!GenOutlineObject())
                return;
            material.SetColor("_Color", m_OutlineColor);
        }
    }
    public bool asyncAverageNormal = true;
    public int renderQueueOffset = 1;
    private float m_OutlineSize = 0.1f;
    public float outlineSize
    {
        get { return m_OutlineSize; }
        set
        {
            m_OutlineSize = value;
            if (!GenOutlineObject())
                return;
            material.SetFloat("_VertexOffsetAlongNormal", m_OutlineSize);
        }
    }
    private float m_AlphaThreshold = 0.5f;
    public float alphaThreshold
    {
        get { return m_AlphaThreshold; }
        set
        {
            m_AlphaThreshold = value;
            // With alphaTestOn false the material is left as is; the stored value still reaches it
            // on the next rebuild, which sets _AlphaThreshold unconditionally.
            if (!GenOutlineObject() || !alphaTestOn)
                return;
            material.SetFloat("_AlphaThreshold", m_AlphaThreshold);
        }
    }
    public float OffsetFactor = 0;
    public float OffsetUnits = 0;
    public bool averageNormal = false;
    #endregion

    #region Priv Local Params
    [HideInInspector]
    public MeshFilter meshFilter;
    [HideInInspector]
    public MeshRenderer meshRenderer;
    [HideInInspector]
    public MeshFilter outlineMeshFilter;
    [HideInInspector]
    public MeshRenderer outlineMeshRenderer;
    [HideInInspector]
    public GameObject outlineObject = null;
    [HideInInspector]
    public Material material = null;
    private Mesh mesh = null;
    private Coroutine coroutine = null;

    #endregion

    #region MonoBehaviour
    private void Start()
    {
        errerFlag = ErrerFlag.None;
        meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null)
        {//if this object's component doesn't contain meshfilter.try its children
            meshFilter = GetComponentInChildren<MeshFilter>();
        }
        if (!IsValid())
        {
            errerFlag = ErrerFlag.FindNotMeshFilter;
            return;
        }
        // meshRenderer is read from the GameObject holding the found MeshFilter, which may be a
        // child, and its transform is what the outline copies.
        meshRenderer = meshFilter.GetComponent<MeshRenderer>();
    }

    public bool IsValid()
    {
        return meshFilter != null;
    }
    #endregion

    #region Update
    private void Update()
    {
        if (!IsValid())
        {
            return;
        }
        if (!GenOutlineObject())
        {
            // A false result after the child was created, such as a missing shader, leaves a child
            // without the outline material; it is destroyed here.
            if (outlineObject != null)
            {
                DestroyImmediate(outlineObject);
                outlineObject = null;
            }
            return;
        }
        else
        {
            outlineObject.SetActive(isOn);
        }
    }
    #endregion

    #region obj Create
    public bool GenOutlineObject(bool regeneral = false)
    {
        if (errerFlag != ErrerFlag.None && !regeneral)
            return false;

        if (!IsValid())
        {
            errerFlag = ErrerFlag.FindNotMeshFilter;
            return false;
        }

        if (outlineObject != null)
        {
            // A rebuild destroys the old child before Clear; without regeneral, an existing child
            // means the outline is already built.
            if (regeneral)
                DestroyImmediate(outlineObject);
            else
                return true;
        }

        Clear();

        string goName = "Outline_" + gameObject.name;
        outlineObject = new GameObject();
        outlineObject.name = goName;
        outlineObject.layer = gameObject.layer;
        outlineObject.tag = gameObject.tag;
        outlineObject.transform.SetParent(gameObject.transform, false);

        // These values place the child so it matches the mesh renderer's world transform while
        // parented to this object.
        Matrix4x4 worldToLocal = gameObject.transform.worldToLocalMatrix;
        Quaternion invertRotForward = Quaternion.Inverse(gameObject.transform.rotation);
        Vector3 meshWorldPos = meshRenderer.transform.position;
        Quaternion meshWorldRot = meshRenderer.transform.rotation;
        Vector3 meshWorldScale = meshRenderer.transform.lossyScale;

        Vector4 meshWorldPosPoint = new Vector4(meshWorldPos.x, meshWorldPos.y, meshWorldPos.z, 1);
        Vector3 selfWorldScale = gameObject.transform.lossyScale;
        // Scale is divided per axis, so rotation does not swap or negate axes. This object at
        // scale 2 and the mesh at lossyScale 2 give a local scale of 1.
        Vector3 outlineObjWorldScale = new Vector3(meshWorldScale.x / selfWorldScale.x, meshWorldScale.y / selfWorldScale.y, meshWorldScale.z / selfWorldScale.z);

        // w = 1 makes the matrix apply translation; with this object at world (1, 0, 0), unrotated
        // and unscaled, a mesh at (1, 2, 0) gives local position (0, 2, 0).
        Vector3 selfNewPos = worldToLocal * meshWorldPosPoint;
        Quaternion selfNewRot = invertRotForward * meshWorldRot;
        Vector3 selfNewScale = outlineObjWorldScale;

        outlineObject.transform.localPosition = selfNewPos;
        outlineObject.transform.localRotation = selfNewRot;
        outlineObject.transform.localScale = selfNewScale;

        outlineMeshFilter = outlineObject.TryGetComponent<MeshFilter>();
        if (!averageNormal)
        {
            outlineMeshFilter.mesh = meshFilter.sharedMesh;
        }
        else
        {
            // Averaging edits a clone so the shared source mesh is untouched; the clone is kept in
            // mesh so Clear destroys it.
            mesh = Instantiate(meshFilter.sharedMesh);
            outlineMeshFilter.mesh = mesh;
            // StartCoroutine runs AverageNormal_Coroutine up to its first yield at once, so the
            // normals are averaged inside this call either way.
            if (asyncAverageNormal)
                coroutine = StartCoroutine("AverageNormal_Coroutine");
            else
                AverageNormal();
        }
        outlineMeshRenderer = outlineObject.TryGetComponent<MeshRenderer>();
        Shader shader = XShader.GetShader(shaderName);
        if (shader == null)
            shader = Shader.Find(shaderName);

        if (shader == null)
        {
            errerFlag = ErrerFlag.FindNotShader;
            return false;
        }
        material = new Material(shader);
        if (material == null)
        {
            errerFlag = ErrerFlag.FailToGenMaterial;
            return false;
        }
        Texture _mainTM = null;
        // With alpha testing off, or no source material, _MainTex is set to null.
        if (alphaTestOn && meshRenderer && meshRenderer.material)
            _mainTM = meshRenderer.material.GetTexture("_MainTex");
        material.SetTexture("_MainTex", _mainTM);
        material.SetFloat("_AlphaThreshold", m_AlphaThreshold);
        material.SetColor("_Color", outlineColor);
        // ZWrite casts Off to 0 and On to 1; _Cull takes the UnityEngine.Rendering.CullMode value,
        // Front by default.
        material.SetInt("ZWrite", (int)ZWrite);
        material.SetInt("_Cull", (int)CullMode);
        material.SetFloat("_OffsetFactor", OffsetFactor);
        material.SetFloat("_OffsetUnits", OffsetUnits);
        material.SetFloat("_VertexOffsetAlongNormal", outlineSize);
        // Starts from the outline renderer's own material queue if it has one, else 2000; with the
        // default offset of 1 the outline uses queue 2001.
        int renderQueue = 2000;
        if (outlineMeshRenderer.material)
            renderQueue = outlineMeshRenderer.material.renderQueue;
        material.renderQueue = renderQueue + renderQueueOffset;
        outlineMeshRenderer.materials = new Material[] { material };

        errerFlag = ErrerFlag.None;
        return true;
    }
    #endregion

    #region average the normal
    public IEnumerator AverageNormal_Coroutine()
    {
        AverageNormal();
        yield return 0;
    }
    public void AverageNormal()
    {
        // Groups vertex indices that share a position, compared with Vector3 ==, so split vertices
        // along seams all receive one common normal.
        Vector3[] verts = mesh.vertices;
        Dictionary<Vector3, List<int>> similarVertices = new Dictionary<Vector3, List<int>>();
        int i, j;
        // Every ordered pair is checked, so the cost grows with the square of the vertex count.
        for (i = 0; i < verts.Length; i++)
        {
            for (j = 0; j < verts.Length; j++)
            {
                if (i != j)
                {
                    Vector3 posA = verts[i];
                    Vector3 posB = verts[j];
                    if (posA != posB)
                        continue;
                    List<int> currentIndex;
                    if (!similarVertices.TryGetValue(posA, out currentIndex))
                    {
                        currentIndex = new List<int>();
                        similarVertices[posA] = currentIndex;
                        // The first index i is added when a group is created, then each matching j
                        // once; e.g. vertices 0, 3 and 7 at one spot form the group [0, 3, 7].
                        currentIndex.Add(i);
                    }
                    if (!currentIndex.Contains(j))
                    {
                        currentIndex.Add(j);
                    }
                }
            }
        }
        // average
        Vector3[] normals = mesh.normals;
        // mesh.normals returns a new array on each read, so the sums use the original normals
        // while newNormals receives the results.
        Vector3[] newNormals = mesh.normals;
        foreach (var kvp in similarVertices)
        {
            List<int> currentIndexList = kvp.Value;
            if (currentIndexList.Count > 1)
            {
                Vector3 avaNormal = Vector3.zero;
                for (int k = 0; k < currentIndexList.Count; k++)
                {
                    avaNormal += normals[currentIndexList[k]];
                }
                // Dividing by the count does not change the direction before Normalize; normals
                // that cancel out give a zero vector.
                avaNormal = avaNormal / currentIndexList.Count;
                avaNormal.Normalize();
                for (int l = 0; l < currentIndexList.Count; l++)
                {
                    newNormals[currentIndexList[l]] = avaNormal;
                }
            }
        }
        mesh.normals = newNormals;
    }
    #endregion

    /// <summary>
    /// Destroys what this component created for the outline: the cloned mesh, the child object and
    /// the averaging coroutine.
    /// </summary>
    public void Clear()
    {
        if (mesh != null)
        {
            DestroyImmediate(mesh);
            mesh = null;
        }
        if (outlineObject != null)
        {
            DestroyImmediate(outlineObject);
            outlineObject = null;
        }
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
    void OnDestroy()
    {
        Clear();
    }
}
