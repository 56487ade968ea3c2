/*
 * Caches the renderers under an object together with per-renderer material copies and their shared
 * originals, then edits the copies. The edits cover quality keywords, a custom light, per-channel
 * tint colours, hair colour, shader swaps and undoing those swaps. Initialize must run first: it
 * fills one MaterialInfo when a single renderer is found, or a list when there are several.
 * Keyword, light and shader methods use the single info when it exists and otherwise walk the
 * list, while the colour methods use only the single info. OnDestroy frees the copies and returns
 * the pooled renderer list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetManagement;
using UnityEngine.Rendering;
using UnityEngine.Profiling;

public class XMaterialComponent : MonoBehaviour
{
	/// <summary>
	/// InitMaterialInfo fills either the single pair or the array pair, never both, so callers test
	/// one pair and fall back to the other.
	/// </summary>
	public class MaterialInfo
	{
        public Renderer renderer;
        public Material sharedMaterial;
        public Material material;
        public Material[] sharedMaterials;
        public Material[] materials;
    }

    /// <summary>
    /// Static and lazily created, so every component shares one cache of hair materials, keyed by
    /// material name plus ".mat".
    /// </summary>
    public static Dictionary<string, Material> hairMaterialList
    {
        get
        {
            if (m_hairMaterialList == null)
                m_hairMaterialList = new Dictionary<string, Material>();
            return m_hairMaterialList;
        }
    }

    static int _EnabledCustomLight_ID = Shader.PropertyToID("_EnabledCustomLight");
    static int _LightColor_ID = Shader.PropertyToID("_LightColor");
    static int _LightDir_ID = Shader.PropertyToID("_LightDir");

    static int _clothesColor_ID = Shader.PropertyToID("_MultiColorR");
    static int _metalColor_ID = Shader.PropertyToID("_MultiColorG");
    static int _baldricColor_ID = Shader.PropertyToID("_MultiColorB");

    /// <summary>
    /// Indexed by the part argument: 0 is _MultiColorR, 1 is _MultiColorG, 2 is _MultiColorB. Any
    /// other part throws in motifyColor.
    /// </summary>
    static int[] _colorList = new int[]
    {
        _clothesColor_ID,
        _metalColor_ID,
        _baldricColor_ID
    };

    static private Dictionary<string, Material> m_hairMaterialList;

    bool m_UIShow = false;
    public bool uiShow
    {
        get{ return m_UIShow;}
        set{ m_UIShow = value;}
    }

    bool m_FoceLowQuality = false;
    /// <summary>
    /// Passed to MaterialKeyword as its auto-quality flag. When it is false and uiShow is false,
    /// materials get _QUALITY_LOW; when it is true, the keyword follows the global level.
    /// </summary>
    public bool foceLowQuality
    {
        get{return m_FoceLowQuality;}
        set{m_FoceLowQuality = value;}
    }
	    
    private MaterialInfo m_OptimizeMaterialInfo;
    private List<MaterialInfo> m_MaterialInfos;

    private bool m_WaitUpdate = false;

    private bool m_IsInitialize = false;
	public void Initialize()
	{
        // Guarded so the renderer scan runs only once; later calls keep the first result even if
        // the hierarchy has changed.
        if (m_IsInitialize) return;

        m_IsInitialize = true;

		skinReanders = transform.GetComponentsInChildren<SkinnedMeshRenderer> ();
		InitGetRenderers ();
	}

    private void InitMaterialInfo(Renderer renderer,MaterialInfo info)
    {
        info.renderer = renderer;
        // Renderers with several material slots fill the arrays, all others the single fields.
        // Reading materials or material gives Unity per-renderer copies for editing, while the
        // shared originals are kept for shader lookup and reset.
        if (renderer.sharedMaterials.Length > 1)
        {
            info.sharedMaterials = renderer.sharedMaterials;
            info.materials = renderer.materials;
        }
        else
        {
            info.sharedMaterial = renderer.sharedMaterial;
            info.material = renderer.material;
        }
    }

    private void InitGetRenderers()
    {
        // With children, GetComponentsInChildren also returns this object's own renderer. Without
        // children, only the object's own renderer is used and it is kept in _renderer.
        if (transform.childCount > 0)
        {
            // The pooled list is kept so SetXrayRendererQueue can reach every renderer, and it is
            // released in OnDestroy.
            renderers = ListPool<Renderer>.Get();
            transform.GetComponentsInChildren<Renderer>(renderers);
            if (renderers.Count > 0)
            {
                // With several renderers each one gets its own info, skipping particle renderers.
                // Example: three renderers, one of them a ParticleSystemRenderer, give two infos.
                if (renderers.Count > 1)
                {
                    if (m_MaterialInfos == null)
                        m_MaterialInfos = new List<MaterialInfo>(renderers.Count);

                    for (int i = 0; i < renderers.Count; i++)
                    {
                        if (renderers[i] is ParticleSystemRenderer) continue;

                        MaterialInfo info = new MaterialInfo();
                        InitMaterialInfo(renderers[i], info);
                        m_MaterialInfos.Add(info);
                    }
                }
                else
                {
                    if (m_OptimizeMaterialInfo == null)
                        m_OptimizeMaterialInfo = new MaterialInfo();

                    InitMaterialInfo(renderers[0], m_OptimizeMaterialInfo);
                }
            }
        }
        else
        {
            _renderer = transform.GetComponent<Renderer>();

            if (_renderer)
            {
                if (m_OptimizeMaterialInfo == null)
                    m_OptimizeMaterialInfo = new MaterialInfo();

                InitMaterialInfo(_renderer, m_OptimizeMaterialInfo);
            }
        }
    }

	public void UpdateMaterial()
	{
	}

    private IEnumerator UpdateMaterialCoroutine()
    {
        // Waits one frame, then runs the update and clears the pending flag.
        yield return 0;

        UpdateMaterialInternal();

        m_WaitUpdate = false;
    }

    private void UpdateMaterialInternal()
    {
       
    }

    public void UpdateMaterialKeyword()
    {
        // The single info is used only while its renderer still exists, by Unity's
        // destroyed-object test. Otherwise the list is walked.
        if (m_OptimizeMaterialInfo != null && m_OptimizeMaterialInfo.renderer)
        {
            if (m_OptimizeMaterialInfo.materials != null)
            {
                foreach (Material mat in m_OptimizeMaterialInfo.materials)
                {
                    UpdateMaterialKeywordInternal(mat);
                }
            }
            else if (m_OptimizeMaterialInfo.material)
            {
                UpdateMaterialKeywordInternal(m_OptimizeMaterialInfo.material);
            }
        }
        else if (m_MaterialInfos != null && m_MaterialInfos.Count > 0)
        {
            foreach (MaterialInfo info in m_MaterialInfos)
            {
                if (info.materials != null)
                {
                    foreach (Material mat in info.materials)
                    {
                        UpdateMaterialKeywordInternal(mat);
                    }
                }
                else if (info.material)
                {
                    UpdateMaterialKeywordInternal(info.material);
                }
            }
        }
    }  
    
    private void UpdateMaterialKeywordInternal(Material mat)
    {
        XAvatarPartMaterialQuality.MaterialKeyword(mat,uiShow,foceLowQuality);
    }

    public void UpdateMaterialLight(bool enabled, Vector3 dir, Color color)
    {
        if (m_OptimizeMaterialInfo != null && m_OptimizeMaterialInfo.renderer)
        {
            if (m_OptimizeMaterialInfo.materials != null)
            {
                foreach (Material mat in m_OptimizeMaterialInfo.materials)
                {
                    UpdateMaterialLightInternal(mat, enabled, dir, color);
                }
            }
            else if (m_OptimizeMaterialInfo.material)
            {
                UpdateMaterialLightInternal(m_OptimizeMaterialInfo.material, enabled, dir, color);
            }
        }
        else if (m_MaterialInfos != null && m_MaterialInfos.Count > 0)
        {
            foreach (MaterialInfo info in m_MaterialInfos)
            {
                if (info.materials != null)
                {
                    foreach (Material mat in info.materials)
                    {
                        UpdateMaterialLightInternal(mat, enabled, dir, color);
                    }
                }
                else if (info.material)
                {
                    UpdateMaterialLightInternal(info.material, enabled, dir, color);
                }
            }
        }
    }

    private void UpdateMaterialLightInternal(Material mat, bool enabled, Vector3 dir, Color color)
    {
        // Only materials that expose _EnabledCustomLight are touched; direction and colour are
        // each set only if the shader has them.
        if (mat.HasProperty(_EnabledCustomLight_ID))
        {
            mat.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);
            if(mat.HasProperty(_LightDir_ID))
                mat.SetVector(_LightDir_ID, dir);
            if (mat.HasProperty(_LightColor_ID))
                mat.SetColor(_LightColor_ID, color);
        }
    }

    public bool UpdateMaterialShader(string repShaderName, string extShaderName)
    {
        bool isChange = false;
        // With both names empty the call means undo, and every copy gets its original shader back.
        if (string.IsNullOrEmpty(repShaderName) && string.IsNullOrEmpty(extShaderName))
        {
            isChange = ResetSahder();
        }
        else if (m_OptimizeMaterialInfo != null)
        {
            isChange = RepMaterialSahder(m_OptimizeMaterialInfo, repShaderName, extShaderName);
        }
        else if(m_MaterialInfos != null && m_MaterialInfos.Count > 0)
        {
            foreach (MaterialInfo info in m_MaterialInfos)
            {
                bool temp = RepMaterialSahder(info, repShaderName, extShaderName);
                // Once any info reports a change the result stays true, but every info is still
                // processed.
                if (!isChange)
                {
                    isChange = temp;
                }
            }
        }
        return isChange;
    }

    private bool ResetSahder()
    {
        bool isChange = false;
        if (m_OptimizeMaterialInfo != null)
        {
            isChange = ResetMaterialSahderInfo(m_OptimizeMaterialInfo);
        }
        else if(m_MaterialInfos != null && m_MaterialInfos.Count > 0)
        {
            foreach(MaterialInfo info in m_MaterialInfos)
            {
                bool temp = ResetMaterialSahderInfo(info);
                if (!isChange)
                {
                    isChange = temp;
                }
            }
        }

        return isChange;
    }

    /// <summary>
    /// Copies the shader and render queue back from the shared original and returns true if any
    /// slot differed. Array infos are restored only when both arrays have the same length.
    /// </summary>
    private bool ResetMaterialSahderInfo(MaterialInfo info)
    {
        bool isChange = false;
        if (info.sharedMaterial && info.material)
        {
            if (info.sharedMaterial.shader != info.material.shader)
            {
                info.material.shader = info.sharedMaterial.shader;
                info.material.renderQueue = info.sharedMaterial.renderQueue;
                isChange = true;
            }
        }
        else if ((info.sharedMaterials != null) && (info.materials != null) && (info.sharedMaterials.Length == info.materials.Length))
        {
            for (int i = 0; i < info.materials.Length; i++)
            {
                Material iMaterial = info.materials[i];
                Material oMaterial = info.sharedMaterials[i];
                if (iMaterial && oMaterial && (oMaterial.shader != iMaterial.shader))
                {
                    iMaterial.shader = oMaterial.shader;
                    iMaterial.renderQueue = oMaterial.renderQueue;
                    isChange = true;
                }
            }
        }

        return isChange;
    }

    /// <summary>
    /// The target shader is always derived from the shared original's shader, so calling again with
    /// a suffix does not stack it onto an earlier swap.
    /// </summary>
    private bool RepMaterialSahder(MaterialInfo info, string repShaderName, string extShaderName)
    {
        bool isChange = false;
        if (info.sharedMaterial && info.material)
        {
            if (info.sharedMaterial.shader && info.material.shader)
            {
                Shader tShader;
                isChange = GetTargetShader(info.sharedMaterial.shader, repShaderName, extShaderName, out tShader);
                if (tShader)
                {
                    info.material.shader = tShader;
                    // The render queue is copied from the original first; for Xray,
                    // SetXrayRendererQueue may then override it, so this order matters.
                    info.material.renderQueue = info.sharedMaterial.renderQueue;
                }

                if (extShaderName == "Xray")
                {
                    SetXrayRendererQueue(info.sharedMaterial, info.material);
                }
            }
        }
        else if ((info.sharedMaterials != null) && (info.materials != null) && (info.sharedMaterials.Length == info.materials.Length))
        {
            // GetTargetShader resets its out value on each call, so a shader found for one slot
            // never carries over to the next.
            Shader tShader = null;
            for (int i = 0; i < info.materials.Length; i++)
            {
                Material iMaterial = info.materials[i];
                Material oMaterial = info.sharedMaterials[i];
                if (iMaterial && oMaterial && oMaterial.shader && iMaterial.shader)
                {
                    bool result = GetTargetShader(oMaterial.shader, repShaderName, extShaderName, out tShader);
                    if (tShader)
                    {
                        iMaterial.shader = tShader;
                        iMaterial.renderQueue = oMaterial.renderQueue;
                    }

                    if (extShaderName == "Xray")
                    {
                        SetXrayRendererQueue(oMaterial, iMaterial);
                    }

                    if (!isChange)
                    {
                        isChange = result;
                    }
                }
            }
        }

        return isChange;
    }

    /// <summary>
    /// Builds the target name and looks it up. Example: with the original shader "Role", an empty
    /// rep name and ext "Xray", the name is "RoleXray". With rep "Body" and no ext, it is just
    /// "Body".
    /// </summary>
    private bool GetTargetShader(Shader oShader, string repShaderName, string extShaderName, out Shader targetShader)
    {
        bool isChange = false;
        targetShader = null;

        string shaderName = string.Empty;

        if (!string.IsNullOrEmpty(repShaderName))
        {
            shaderName = !string.IsNullOrEmpty(extShaderName) ? repShaderName + extShaderName : repShaderName;
        }
        else
        {
            shaderName = !string.IsNullOrEmpty(extShaderName) ? oShader.name + extShaderName : oShader.name;
        }

        // If the built name equals the original, or XShader finds no shader with that name,
        // targetShader stays null and false is returned.
        if (oShader.name != shaderName)
        {
            Shader replaceShader = XShader.GetShader(shaderName);
            if (replaceShader)
            {
                targetShader = replaceShader;
                isChange = true;
            }
        }
        return isChange;
    }


    private void SetXrayRendererQueue(Material oMaterial, Material iMaterial)
    {
        //需要特殊处理 透明队列的使用 xray的特殊性
        if (oMaterial.renderQueue >= 2000 && iMaterial.shader.name.Contains("Xray"))
        {
            // Example: an original queue of 3000 becomes 1999, just before Unity's Geometry queue
            // (2000). Every cached renderer's sortingOrder is also set to 0.
            iMaterial.renderQueue = 1999;

            // This follows the branch InitGetRenderers took: the pooled list is filled only when
            // there are children, and _renderer only when there are none.
            if (transform.childCount > 0)
            {
                if (renderers != null && renderers.Count > 0)
                {
                    foreach (Renderer render in renderers)
                    {
                        render.sortingOrder = 0;
                    }
                }
            }
            else
            {
                if (_renderer != null)
                {
                    _renderer.sortingOrder = 0;
                }
            }

        }
    }

	/// <summary>
	/// Only the single info is coloured; part must be 0 to 2.
	/// </summary>
	public void UpdateMaterialColor(int part, uint color)
	{
        if (m_OptimizeMaterialInfo != null && m_OptimizeMaterialInfo.renderer)
        {
            if (m_OptimizeMaterialInfo.materials != null)
            {
                for (int i = 0; i < m_OptimizeMaterialInfo.materials.Length; i++)
                {
                    UpdateMaterialColorInternal(m_OptimizeMaterialInfo.materials[i], part, color);
                }
            }
            else
            {
                UpdateMaterialColorInternal(m_OptimizeMaterialInfo.material, part, color);
            }
        }
    }   
    
    public void UpdateHairColor(uint colorStr)
    {
        // A colour of 0 is ignored. With several slots only materials whose shader name ends in
        // "Hair" are tinted, while a single material is tinted whatever its shader.
        if (colorStr > 0 && m_OptimizeMaterialInfo != null && m_OptimizeMaterialInfo.renderer)
        {
            if (m_OptimizeMaterialInfo.materials != null)
            {
                for (int i = 0; i < m_OptimizeMaterialInfo.materials.Length; i++)
                {
                    if (m_OptimizeMaterialInfo.materials[i] && m_OptimizeMaterialInfo.materials[i].shader && m_OptimizeMaterialInfo.materials[i].shader.name.EndsWith("Hair"))
                    {
                        Color matColor = Color.white;
                        XUtility.UintToColor(colorStr, out matColor);
                        m_OptimizeMaterialInfo.materials[i].color = matColor;
                    }
                }
            }
            else
            {
                Color matColor = Color.white;
                XUtility.UintToColor(colorStr, out matColor);
                m_OptimizeMaterialInfo.material.color = matColor;
            }
        }
    } 

    private void ChangeHairMaterial(string name)
    {
        Material mat = null;
        // Cached entries whose material has since been destroyed are removed, and the material is
        // then loaded again.
        if (hairMaterialList.TryGetValue(name, out mat))
        {
            if (mat == null || UnityExtension.IsNull(mat))
            {
                hairMaterialList.Remove(name);
            }
        }

        if (mat == null)
        {
            // On a cache miss the material is loaded asynchronously and LoadDone applies it. Only
            // the latest loader is kept, for OnDestroy to detach.
            loader = AssetUtility.LoadAsset<Material>(name);
            loader.onComplete += LoadDone;
        }
        else
            UpdateMaterial(mat);
    }
    
    private void LoadDone(AssetInternalLoader load)
    {
        if (string.IsNullOrEmpty(load.Error))
        { 
            UpdateMaterial(load.GetRawObject<Material>());
        }
    }
    private void UpdateMaterial(Material mat)
    {
        if (m_OptimizeMaterialInfo != null && m_OptimizeMaterialInfo.renderer)
        {
            // Assigns the shared material directly, replacing the renderer's material rather than
            // editing the per-renderer copy.
            m_OptimizeMaterialInfo.renderer.sharedMaterial = mat;
            if(isUpdateOrder)
                UpdateOrder();
        }
        // The key adds ".mat" to the material's name, so a material named "HairA" is cached as
        // "HairA.mat", and a later ChangeHairMaterial("HairA.mat") finds it.
        if (!hairMaterialList.ContainsKey(mat.name + ".mat"))
        {
            hairMaterialList.Add(mat.name + ".mat", mat);
        }
    }

	public void UpdateMaterialColorInternal(Material mat, int part, uint color)
	{
      
		motifyColor(mat, color, part);
    }

	void motifyColor(Material mat, uint color, int part)
	{
		if (mat != null)
		{
			// A colour of 0 turns _MULTICOLOR off. Any other value turns it on and writes the tint
			// into the channel chosen by part, if the shader has that property.
			if (color > 0) 
			{
				Color matColor = Color.white;
				XUtility.UintToColor(color, out matColor);

				if (!mat.IsKeywordEnabled ("_MULTICOLOR")) 
				{
					mat.EnableKeyword ("_MULTICOLOR");
				}
                if (mat.HasProperty(_colorList[part]))
                {
                    mat.SetColor(_colorList[part], matColor);
                }
            } 
			else
			{
				if (mat.IsKeywordEnabled ("_MULTICOLOR")) 
				{
					mat.DisableKeyword ("_MULTICOLOR");
				}
			}
		}     
	}

	public bool isUpdateOrder;
	void UpdateOrder()
	{
        if (m_OptimizeMaterialInfo != null && m_OptimizeMaterialInfo.renderer)
        {
            // This writes to the shared material itself, so every renderer using it gets queue
            // 3001, one past Unity's Transparent queue (3000).
            m_OptimizeMaterialInfo.renderer.sharedMaterials[0].renderQueue = 3001;
        }
    }

    public void Reset()
    {
        // Restores the original shaders and stops any pending coroutine, such as a delayed
        // material update.
        ResetSahder();
        StopAllCoroutines();
    }

	void OnDestroy()
	{
        // The list came from ListPool in InitGetRenderers, so it is handed back to the pool here.
        if (renderers != null)
        {
            ListPool<Renderer>.Release(renderers);
        }
        skinReanders = null;
        // Only the per-renderer copies are destroyed; the shared originals belong to their assets
        // and are left alone.
        DestroyMaterialInfo(m_OptimizeMaterialInfo);
        if (m_MaterialInfos != null)
        {
            foreach (MaterialInfo info in m_MaterialInfos)
            {
                DestroyMaterialInfo(info);
            }
        }
        m_OptimizeMaterialInfo = null;
        m_MaterialInfos = null;

        if (loader != null){
			// Detaching stops a load that finishes after destruction from calling back into this
			// component.
			loader.onComplete -= LoadDone;
            loader = null;
		}
	}				
	
	private void DestroyMaterialInfo(MaterialInfo info)
	{
        // A null info is allowed, so this can be called when Initialize found no renderer.
        if (info == null) return;
        if (info.material) Destroy(info.material);
        if (info.materials != null)
        {
            foreach (Material mat in info.materials)
            {
                if (mat) Destroy(mat);
            }
        }
	}

	AssetInternalLoader loader;

    private List<Renderer> renderers;
    public SkinnedMeshRenderer [] skinReanders;
    private Renderer _renderer;
}
