/*
 * Shows two live tables of AssetCache contents: raw assets with reference count, type and owner,
 * and instantiated objects with name and instance ID. Refresh snapshots both static maps into
 * reusable lists, sorts each by the column chosen in its own head toggles and pushes the counts to
 * the two XListViews. The views then call the row renderers by index. Update calls Refresh again
 * every few seconds, so the rows follow the cache without events.
 */
using UnityEngine;
using UnityEngine.UI;
using XGUI;
using System.Collections.Generic;
using AssetManagement;
using System;
using SelneRo;

public class XProfilerAssetCachePage : MonoBehaviour
{

    private XListView m_RawObjectList = null;
    private XListView m_InstanceObjectList = null;

    /// <summary>
    /// Snapshots of AssetCache.AllRawObjectNameMap and AllInstanceObjectMap; the row renderers read
    /// them by index, and they are refilled in place after creation.
    /// </summary>
    private List<KeyValuePair<string, AssetCache.RawObjectInfo>> m_RawObjectListDatas = null;
    private List<KeyValuePair<int, AssetCache.InstanceObjectInfo>> m_InstanceObjectListDatas = null;

    private Text m_TotalText = null;

    private DateTime m_LastTime = DateTime.Now;

    /// <summary>
    /// Column indexes chosen by the head toggles and read by the sort comparers.
    /// </summary>
    private int m_RawObjectSortIdx = 0;
    private int m_InstanceObjectSortIdx = 0;

    // Use this for initialization
    private void Start()
    {
        Transform rootTrans = transform;
        Transform dirListTrans = rootTrans.Find("Horizontal Layout/ListView");
        m_RawObjectList = dirListTrans.GetComponent<XListView>();
        m_RawObjectList.onUpdateRenderer.AddListener(RawObjectRenderer);
        Transform tagListTrans = rootTrans.Find("Horizontal Layout/ListView_2");
        m_InstanceObjectList = tagListTrans.GetComponent<XListView>();
        m_InstanceObjectList.onUpdateRenderer.AddListener(OnInstanceObjectRenderer);

        InitHeadButtons();

        Refresh();
    }

    /// <summary>
    /// Toggle order maps to sort indexes. For the first list, 0 is name, 1 is count, 2 is type and
    /// 3 is owner; for the second, 0 is name and 1 is instance ID. Each lambda captures its own
    /// tempIdx copy, since a captured loop variable would be shared by all handlers. Only a toggle
    /// turning on triggers a re-sort.
    /// </summary>
    void InitHeadButtons()
    {
        var rootTrans = transform;
        Toggle[] toggleNames = new Toggle[]
        {
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_name").GetComponent<Toggle>(),
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_num").GetComponent<Toggle>(),
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_type").GetComponent<Toggle>(),
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_owner").GetComponent<Toggle>(),
        };

        Toggle[] toggleNames2 = new Toggle[]
        {
            rootTrans.Find("Horizontal Layout/ListView_2/Head/Button_name").GetComponent<Toggle>(),
            rootTrans.Find("Horizontal Layout/ListView_2/Head/Button_id").GetComponent<Toggle>(),
        };

        for (int i = 0; i < toggleNames.Length; i++)
        {
            int tempIdx = i;
            toggleNames[i].onValueChanged.AddListener((bool value) =>
            {
                if (value)
                {
                    m_RawObjectSortIdx = tempIdx;
                    Refresh();
                }
            });
        }

        for (int i = 0; i < toggleNames2.Length; i++)
        {
            int tempIdx = i;
            toggleNames2[i].onValueChanged.AddListener((bool value) =>
            {
                if (value)
                {
                    m_InstanceObjectSortIdx = tempIdx;
                    Refresh();
                }
            });
        }
    }

    void OnInstanceObjectRenderer(XListView.ListItemRenderer renderer)
    {
        AssetCache.InstanceObjectInfo instanceInfo = m_InstanceObjectListDatas[renderer.index].Value;
        UnityEngine.Object obj = m_InstanceObjectListDatas[renderer.index].Value.m_InstanceObject;
        // Equals(null) is true for a destroyed Unity object, so such a row keeps its previous
        // text.
        if (obj.Equals(null))
            return;
        Transform root = renderer.transform;
        root.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = obj.name;
        root.Find("Horizontal Layout/Text_id").GetComponent<Text>().text = obj.GetInstanceID().ToString();

        //RadioButtonList获取当前的选项这里需要注意的是后面点击发生事件变化
        var listener = renderer.gameObject.GetComponent<Toggle>();
        // Rows are reused for different indexes, so old handlers are removed before a new one is
        // added.
        listener.onValueChanged.RemoveAllListeners();
        listener.onValueChanged.AddListener((v) =>
        {
        });
    }

    void RawObjectRenderer(XListView.ListItemRenderer renderer)
    {
        var keyvalue = m_RawObjectListDatas[renderer.index];
        AssetCache.RawObjectInfo rawObjectInfo = keyvalue.Value;
        Transform root = renderer.transform;
        root.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = rawObjectInfo.m_AssetName;
        root.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = rawObjectInfo.m_ReferenceCount.ToString();
        root.Find("Horizontal Layout/Text_type").GetComponent<Text>().text = rawObjectInfo.m_Object.GetType().Name;
        // A raw asset with no owner is labeled Local; any other is labeled AssetBundle.
        root.Find("Horizontal Layout/Text_owner").GetComponent<Text>().text = rawObjectInfo.m_Owner == null ? "Local" : "AssetBundle";

        //RadioButtonList获取当前的选项这里需要注意的是后面点击发生事件变化
        var listener = renderer.gameObject.GetComponent<Toggle>();
        // Same reuse rule as the instance rows: earlier handlers are dropped first.
        listener.onValueChanged.RemoveAllListeners();
        listener.onValueChanged.AddListener((v) =>
        {
        });
    }

    void Update()
    {
        DateTime now = DateTime.Now;
        // Seconds is the whole-second part of the elapsed span, so this fires once six seconds
        // have passed.
        if ((now - m_LastTime).Seconds > 5)
        {
            Refresh();
            m_LastTime = now;
        }
    }

    void Refresh()
    {
        if (m_RawObjectListDatas == null)
        {
            m_RawObjectListDatas = new List<KeyValuePair<string, AssetCache.RawObjectInfo>>(AssetCache.AllRawObjectNameMap);
        }
        else
        {
            m_RawObjectListDatas.Clear();
            m_RawObjectListDatas.AddRange(AssetCache.AllRawObjectNameMap);
        }

        if (m_InstanceObjectListDatas == null)
        {
            m_InstanceObjectListDatas = new List<KeyValuePair<int, AssetCache.InstanceObjectInfo>>(AssetCache.AllInstanceObjectMap);
        }
        else
        {
            m_InstanceObjectListDatas.Clear();
            m_InstanceObjectListDatas.AddRange(AssetCache.AllInstanceObjectMap);
        }

        m_RawObjectListDatas.Sort(OnSortRawObject);
        m_InstanceObjectListDatas.Sort(OnSortInstanceObject);

        // Each list view is updated only if Start has bound it; the data snapshots are refreshed
        // either way.
        if (m_RawObjectList != null)
        {
            m_RawObjectList.dataCount = m_RawObjectListDatas.Count;
            m_RawObjectList.ForceRefresh();
        }

        if (m_InstanceObjectList != null)
        {
            m_InstanceObjectList.dataCount = m_InstanceObjectListDatas.Count;
            m_InstanceObjectList.ForceRefresh();
        }
    }

    /// <summary>
    /// Sorts descending by instance ID at index 1 and descending by object name otherwise. Any pair
    /// with a missing value, missing object or empty name compares equal, so those items get no
    /// defined place in the unstable List.Sort.
    /// </summary>
    int OnSortInstanceObject(KeyValuePair<int, AssetCache.InstanceObjectInfo> x, KeyValuePair<int, AssetCache.InstanceObjectInfo> y)
    {
        if (x.Key.Equals(null) || y.Key.Equals(null))
        {
            return 0;
        }
        if (y.Value == null || x.Value == null)
        {
            return 0;
        }
        if (y.Value.m_InstanceObject == null || x.Value.m_InstanceObject == null)
        {
            return 0;
        }
        if (m_InstanceObjectSortIdx == 1)
        {
            return y.Key.CompareTo(x.Key);
        }
        else
        {
            if (string.IsNullOrEmpty(y.Value.m_InstanceObject.name) || string.IsNullOrEmpty(x.Value.m_InstanceObject.name))
            {
                return 0;
            }
            return y.Value.m_InstanceObject.name.CompareTo(x.Value.m_InstanceObject.name);
        }
    }

    /// <summary>
    /// The reversed arguments make each column sort descending, and pairs missing a value or object
    /// compare equal.
    /// </summary>
    int OnSortRawObject(KeyValuePair<string, AssetCache.RawObjectInfo> x, KeyValuePair<string, AssetCache.RawObjectInfo> y)
    {
        if (x.Equals(null) || y.Equals(null))
        {
            return 0;
        }
        if (x.Key.Equals(null) || y.Key.Equals(null))
        {
            return 0;
        }
        if (x.Value == null || y.Value == null)
        {
            return 0;
        }
        if (x.Value.m_Object == null || y.Value.m_Object == null)
        {
            return 0;
        }
        if (x.Value.m_Object.GetType() == null || y.Value.m_Object.GetType() == null)
        {
            return 0;
        }
        if (m_RawObjectSortIdx == 1)
        {
            return y.Value.m_ReferenceCount.CompareTo(x.Value.m_ReferenceCount);
        }
        else if (m_RawObjectSortIdx == 2)
        {
            return y.Value.m_Object.GetType().Name.CompareTo(x.Value.m_Object.GetType().Name);
        }
        else if (m_RawObjectSortIdx == 3)
        {
            var y_Owner = y.Value.m_Owner == null ? "Local" : "AssetBundle";
            var x_Owner = x.Value.m_Owner == null ? "Local" : "AssetBundle";
            // Compares the owner labels: Local against AssetBundle gives a positive result, so
            // Local rows come first.
            return y_Owner.CompareTo(x_Owner);
        }
        else
        {
            // The default index 0 sorts by asset name descending, e.g. b before a.
            return y.Value.m_AssetName.CompareTo(x.Value.m_AssetName);
        }
    }
}
