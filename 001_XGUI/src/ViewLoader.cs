/*
 * Shows one prefab from the asset system as a child of this object. Setting assetName first calls
 * Clear, which unhooks any pending load and destroys the current view. It then starts a new load
 * and handles it at once when the loader is already done, or else through the loader's onComplete.
 * OnLoaded instantiates the prefab under this transform and raises onComplete, and m_Loader names
 * the one load still wanted. OnDestroy clears the view and removes every listener.
 */
using AssetManagement;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Puts a view (a UI prefab from the asset system) under its object: setting assetName loads it
/// and instantiates it as a child, replacing the view shown before; onComplete follows. Clear
/// removes the view.
/// </summary>
public class ViewLoader : MonoBehaviour
{
    private string m_AssetName;
    private AssetInternalLoader m_Loader;
    private GameObject m_View;
    private UnityEvent m_OnComplete = new UnityEvent();

    public UnityEvent onComplete
    {
        get { return m_OnComplete; }
    }

    public GameObject view
    {
        get { return m_View; }
    }

    public string assetName
    {
        get { return m_AssetName; }
        set
        {
            // The same name is skipped only while a view is shown or its load is pending; after a
            // failed or cleared load, setting the same name loads it again.
            if (m_AssetName == value && (m_View != null || m_Loader != null))
            {
                return;
            }
            Clear();
            m_AssetName = value;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            m_Loader = AssetUtility.LoadAsset<GameObject>(value);
            if (m_Loader == null)
            {
                return;
            }
            if (m_Loader.IsDone())
            {
                OnLoaded(m_Loader);
            }
            else
            {
                m_Loader.onComplete += OnLoaded;
            }
        }
    }

    public void Clear()
    {
        if (m_Loader != null)
        {
            m_Loader.onComplete -= OnLoaded;
            m_Loader = null;
        }
        if (m_View != null)
        {
            AssetUtility.DestroyAsset(m_View);
            m_View = null;
        }
    }

    private void OnLoaded(AssetInternalLoader loader)
    {
        loader.onComplete -= OnLoaded;
        // A loader other than m_Loader belongs to a request that was replaced or cleared, so its
        // result is dropped.
        if (loader != m_Loader)
        {
            return;
        }
        m_Loader = null;
        if (!string.IsNullOrEmpty(loader.Error))
        {
            // On an error no view is made and onComplete is not raised.
            XLogger.ERROR("ViewLoader: " + loader.Error);
            return;
        }
        m_View = loader.Instantiate<GameObject>(transform);
        if (m_View == null)
        {
            return;
        }
        m_View.transform.SetParentOEx(transform);
        m_OnComplete.Invoke();
    }

    private void OnDestroy()
    {
        Clear();
        m_OnComplete.RemoveAllListeners();
    }
}
