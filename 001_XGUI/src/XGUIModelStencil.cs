/*
 * Marks a UI Graphic as a stencil mask and makes the 3D renderers under this GameObject draw
 * against it. On enable, Refresh assigns the sibling Graphic through the graphic setter, which
 * calls UpdateGraphicMaterial while m_Graphic still holds the previous Graphic. That call resets
 * the previous Graphic and restores its saved material. It then gives the new Graphic the
 * mask-shader material with _Stencil set to stencilRef and an Equal comparison. Finally it writes
 * _Stencil, _StencilComp and a render queue into every child Renderer's materials.
 * ModelStencilMaterial is a separate static cache of stencil-configured material copies, keyed by
 * base material, id and comparison and reference counted through Add and Remove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering;

[System.Serializable()]
[RequireComponent(typeof(Image))]
public class XGUIModelStencil : UIBehaviour ,IModelStencil
{
    [Tooltip("模板测试参考值")]
    public int stencilRef = 2;//模板
    [HideInInspector]
    public RenderQueue queueSet = RenderQueue.Transparent;
    [HideInInspector]
    public int queue = (int)RenderQueue.Transparent;

    private List<MatEntry> m_List = new List<MatEntry>();
    public bool includeUI;
    public bool changeQueueRnender;//是否修改队列
    private Graphic m_Graphic;
    private Material graphicMaterialBackUp;
    public int StencilRef { get { return stencilRef; } }

    /// <summary>
    /// The setter runs UpdateGraphicMaterial before overwriting m_Graphic, so the old Graphic can
    /// still be reset and restored. The backup is only filled here if UpdateGraphicMaterial left it
    /// null.
    /// </summary>
    public Graphic graphic {
        get { return m_Graphic; }
        private set
        {
            UpdateGraphicMaterial(value);
            m_Graphic = value;
            if (m_Graphic && graphicMaterialBackUp == null)
            {
                graphicMaterialBackUp = m_Graphic.material;
            }
        }
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void OnDisable()
    {
        Dispose();
    }

    public void UpdateGraphicMaterial(Graphic newGraphic)
    {
        // The current material gets _StencilComp 0 and the Geometry queue before the saved
        // material is put back.
        if (m_Graphic)
        {
            //把判定全部还ui给原来的graphic
            m_Graphic.material.SetInt("_Stencil", stencilRef);
            m_Graphic.material.SetInt("_StencilComp", 0);
            m_Graphic.material.renderQueue = (int)RenderQueue.Geometry;
            m_Graphic.material = graphicMaterialBackUp;
        }
        // Captured before any swap to the mask material, so a later restore returns the Graphic's
        // own material.
        graphicMaterialBackUp = newGraphic == null ? null : newGraphic.material;
        //过去有新的判定n
        if (newGraphic)
        {
            Material matTemp = null;
            // The mask material is fetched only when the Graphic has no material or a different
            // shader. If XShader returns null, the existing material is kept.
            if (!newGraphic.material || newGraphic.material.shader.name != "X_Shader/G_GUI/ModelStenil")
            {
                matTemp = XShader.GetMaterial("ModelStencilMat");
                newGraphic.material = matTemp ? matTemp : newGraphic.material;
            }
            // The properties are set whenever the Graphic ends up with the mask shader; otherwise
            // the warning is logged.
            if (newGraphic.material && newGraphic.material.shader.name == "X_Shader/G_GUI/ModelStenil")
            {
                newGraphic.material.SetInt("_Stencil", stencilRef);
                newGraphic.material.SetInt("_StencilComp", (int)CompareFunction.Equal);
                // AlphaTest (2450) is lower than the renderers' GeometryLast + 1 (2501), so the
                // mask Graphic is queued ahead of the models.
                newGraphic.material.renderQueue = (int)RenderQueue.AlphaTest;
            }
            else
            {
                Debug.LogWarning("没有找到模型蒙版shader: X_Shader/G_GUI/ModelStenil");
            }

       
        }

        // Renderers receive the integer value of StencilOp.Replace as _StencilComp, or
        // StencilOp.Zero when there is no Graphic.
        TryGetRendererNdoProcess(gameObject, newGraphic ? (int)StencilOp.Replace : (int)StencilOp.Zero);
    }

    private Material GetMat(Material baseMat)
    {
        for (int i = 0; i < m_List.Count; i++)
        {
            MatEntry ent = m_List[i];
            if (ent.baseMat == baseMat)
            {
                ent.count++;
                return ent.customMat;
            }
        }

        return null;
    }

    public void AddRendererToStencil(Renderer renderer, int stencilComp)
    {
        // Renderer.materials yields per-renderer instances, so shared material assets are not
        // edited by these writes.
        for (int j = 0; j < renderer.materials.Length; j++)
        {
            Material mat = renderer.materials[j];
            mat.SetInt("_Stencil", stencilRef);
            mat.SetInt("_StencilComp", stencilComp);
            mat.renderQueue = (int)RenderQueue.GeometryLast + 1;
        }
    }

    public void TryGetRendererNdoProcess(GameObject gobj, int stencilComp)
    {
        Renderer[] renderers = gobj.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            AddRendererToStencil(renderers[i], stencilComp);
        }
    }

    /// <summary>
    /// Same stencil write as for renderers, but the queue stays Transparent so UI keeps normal
    /// ordering.
    /// </summary>
    public void AddGraphicToStencil(Graphic renderer, int stencilCompOp)
    {
        Material mat = renderer.material;
        mat.SetInt("_Stencil", stencilRef);
        mat.SetInt("_StencilComp", stencilCompOp);
        mat.renderQueue = (int)RenderQueue.Transparent;
    }

    public void TryGetGraphicNdoProcess(GameObject gobj, int stencilCompOp)
    {
        Graphic[] renderers = gobj.GetComponentsInChildren<Graphic>();
        for (int i = 0; i < renderers.Length; i++)
        {
            AddGraphicToStencil(renderers[i], stencilCompOp);
        }
    }

    private class MatEntry
    {
        public Material baseMat;
        public Material customMat;
        public int count;
    }

    public void Refresh()
    {
        graphic = GetComponent<Graphic>();
    }

    public void Dispose()
    {
    }
}

public static class ModelStencilMaterial
{
    static List<MatEntry> m_List = new List<MatEntry>();

    private class MatEntry
    {
        public Material baseMat;
        public Material customMat;
        public int count;
        public int stencilId;
        public StencilOp operation = StencilOp.Keep;
        public CompareFunction compareFunction = CompareFunction.Always;
    }

    /// <summary>
    /// Returns baseMat untouched for a null material or an id of zero or below. Repeated requests
    /// with the same base, id and comparison share one copy. For example, two Add(mat, 2, Equal)
    /// calls give one copy with count 2.
    /// </summary>
    public static Material Add(Material baseMat, int stencilID, CompareFunction compareFunction)
    {
        if (stencilID <= 0 || baseMat == null) return baseMat;

        for (int i = 0; i < m_List.Count; i++)
        {
            MatEntry ent = m_List[i];
            if (ent.baseMat == baseMat && ent.stencilId == stencilID && ent.compareFunction == compareFunction)
            {
                ent.count++;
                return ent.customMat;
            }
        }

        MatEntry newEntry = new MatEntry();
        newEntry.count = 1;
        newEntry.baseMat = baseMat;
        newEntry.customMat = new Material(baseMat);
        // HideAndDontSave keeps the runtime copy out of the hierarchy and out of saved scenes.
        newEntry.customMat.hideFlags = HideFlags.HideAndDontSave;
        newEntry.stencilId = stencilID;
        newEntry.compareFunction = compareFunction;
        newEntry.customMat.name = string.Format("Model Stencil Id:{0} Comp:{1} ({2})", stencilID, compareFunction, baseMat.name);
        newEntry.customMat.SetInt("_Stencil", stencilID);
        newEntry.customMat.SetInt("_StencilComp", (int)compareFunction);

        m_List.Add(newEntry);

        return newEntry.customMat;
    }

    /// <summary>
    /// Returns the base material so the caller can reassign it, or null if customMat was never
    /// issued by Add. The copy is destroyed only when its count reaches zero, e.g. on the second of
    /// two Remove calls.
    /// </summary>
    public static Material Remove(Material customMat)
    {
        if (customMat == null) return null;

        for (int i = 0; i < m_List.Count; i++)
        {
            MatEntry ent = m_List[i];
            if (ent.customMat != customMat) continue;

            Material ret = ent.baseMat;
            if (--ent.count == 0)
            {
                if (ent.customMat != null)
                {
                    // DestroyImmediate is used in the editor because Destroy cannot run outside
                    // play mode.
                    if (Application.isEditor) Object.DestroyImmediate(ent.customMat);
                    else Object.Destroy(ent.customMat);
                }
                ent.baseMat = null;
                m_List.RemoveAt(i);
            }
            return ret;
        }
        return null;
    }

    /// <summary>
    /// Destroys every cached copy regardless of its count, so materials still returned by Add
    /// become invalid.
    /// </summary>
    public static void ClearAll()
    {
        for (int i = 0; i < m_List.Count; i++)
        {
            MatEntry ent = m_List[i];
            if (ent.customMat != null)
            {
                if (Application.isEditor) Object.DestroyImmediate(ent.customMat);
                else Object.Destroy(ent.customMat);
            }
            ent.baseMat = null;
        }
        m_List.Clear();
    }
}
