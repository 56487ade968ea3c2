/*
 * Swaps an avatar part's SkinnedMeshRenderer shared material for an asynchronously loaded instance
 * and keeps the original so it can be restored. SetupGameObject and SetMaterial can be called in
 * either order. An instance loaded before setup is applied during setup; one loaded afterwards is
 * applied when it arrives. ClearMaterial restores the original and destroys the instance, and
 * ClearAll also forgets the renderer.
 */
using UnityEngine;
using AssetManagement;
using SelneRo;

public class XAvatarPartMaterial
{
    string m_MatAssetName;
    SkinnedMeshRenderer m_Renderer;
    AssetInternalLoader m_Loader;
    Material m_MaterialOriginal;
    Material m_MaterialNew;

    public void SetupGameObject(GameObject go)
    {
        m_Renderer = go.GetComponentInChildren<SkinnedMeshRenderer>();
        // The GameObject needs a SkinnedMeshRenderer on itself or a child; its material is
        // recorded before any replacement.
        m_MaterialOriginal = m_Renderer.sharedMaterial;
        if (m_MaterialNew)
        {
            m_Renderer.sharedMaterial = m_MaterialNew;
        }
    }

    public void SetMaterial(string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            ClearMaterial();
            return;
        }
        // Asking again for the name already loading or loaded starts no new load.
        if (assetName == m_MatAssetName)
            return;
        m_MatAssetName = assetName;
        LoadMaterial();
    }

    void LoadMaterial()
    {
        // Drops any pending load, so only the latest requested name gets applied.
        ClearLoader();
        m_Loader = AssetUtility.LoadAsset<Material>(m_MatAssetName);
        m_Loader.onComplete += OnLoadComplete;
    }

    void OnLoadComplete(AssetInternalLoader loader)
    {
        this.ClearLoader();
        if (!string.IsNullOrEmpty(loader.Error))
            return;

        // An instantiated copy is used; the previous copy is destroyed before it is replaced.
        var mat = loader.Instantiate<Material>();
        if (mat)
        {
            if (m_MaterialNew)
                AssetUtility.DestroyAsset(m_MaterialNew);
            m_MaterialNew = mat;
            if (m_Renderer)
            m_Renderer.sharedMaterial = m_MaterialNew;
        }
    }

    void ClearLoader()
    {
        if (m_Loader != null)
        {           
            m_Loader.onComplete -= OnLoadComplete;
            m_Loader = null;
        }
    }

    public void ClearMaterial()
    {
        this.ClearLoader();
        // Resetting the name lets the same asset be requested again later.
        m_MatAssetName = string.Empty;
        if (m_MaterialNew)
        {
            if (m_Renderer && m_MaterialOriginal)
                m_Renderer.sharedMaterial = m_MaterialOriginal;
            AssetUtility.DestroyAsset(m_MaterialNew);
            m_MaterialNew = null;
        }
    }

    public void ClearAll()
    {
        this.ClearLoader();
        // ClearMaterial restores the original only when an instance exists; the next lines restore
        // it in every case.
        this.ClearMaterial();
        if (m_Renderer && m_MaterialOriginal)
            m_Renderer.sharedMaterial = m_MaterialOriginal;

        m_Renderer = null;
        m_MaterialOriginal = null;
    }
}
