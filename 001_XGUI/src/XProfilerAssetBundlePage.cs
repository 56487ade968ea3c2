/*
 * Lists AssetBundleManager's loaded bundles with reference counts and destroy times in an
 * XListView. Refresh copies the manager's map into a reusable list, sorts it by the column picked
 * in the head toggles and tells the view how many rows to draw. The view then calls
 * AssetBundleRenderer for each visible row. Update repeats Refresh every few seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using XGUI;
using System.Collections.Generic;
using AssetManagement;
using System;

public class XProfilerAssetBundlePage : MonoBehaviour
{
    private XListView m_AssetBundleList = null;
    private List<KeyValuePair<string, XAssetBundle>> m_AssetBundleListDatas = null;

    private DateTime m_LastTime = DateTime.Now;

    private int m_AssetBundleSortIdx = 0;
    private int m_InstanceObjectSortIdx = 0;

    // Use this for initialization
    private void Start()
    {
        Transform rootTrans = transform;
        Transform dirListTrans = rootTrans.Find("Horizontal Layout/ListView");
        m_AssetBundleList = dirListTrans.GetComponent<XListView>();
        m_AssetBundleList.onUpdateRenderer.AddListener(AssetBundleRenderer);

        InitHeadButtons();

        Refresh();
    }

    /// <summary>
    /// Called by the list for each visible row; renderer.index indexes the sorted snapshot, so it
    /// stays within the count set in Refresh.
    /// </summary>
    void AssetBundleRenderer(XListView.ListItemRenderer renderer)
    {
        XAssetBundle assetBundle = m_AssetBundleListDatas[renderer.index].Value;
        Transform root = renderer.transform;
        root.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = assetBundle.BundleName;
        root.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = string.Format("{0} / {1}", assetBundle.ReferenceCount, assetBundle.RawReferenceCount);
        root.Find("Horizontal Layout/Text_time").GetComponent<Text>().text = string.Format("{0} / {1}", assetBundle.BeginDestoryTime, assetBundle.DestoryTime);
    }

    void InitHeadButtons()
    {
        var rootTrans = transform;
        Toggle[] toggleNames = new Toggle[]
        {
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_name").GetComponent<Toggle>(),
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_num").GetComponent<Toggle>(),
            rootTrans.Find("Horizontal Layout/ListView/Head/Button_time").GetComponent<Toggle>(),
        };

        // Toggle order sets the sort index: 0 is name, 1 is reference count and 2 is begin-destroy
        // time. tempIdx is a fresh copy on each pass, because the lambda would otherwise capture
        // the shared loop variable and every handler would see its final value.
        for (int i = 0; i < toggleNames.Length; i++)
        {
            int tempIdx = i;
            toggleNames[i].onValueChanged.AddListener((bool value) =>
            {
                if (value)
                {
                    m_AssetBundleSortIdx = tempIdx;
                    Refresh();
                }
            });
        }

    }

    void Update()
    {
        DateTime now = DateTime.Now;
        // Seconds is the whole-second part of the elapsed time, so a refresh happens once six
        // seconds have passed.
        if ((now - m_LastTime).Seconds > 5)
        {
            Refresh();
            m_LastTime = now;
        }
    }

    void Refresh()
    {
        // Nothing is shown until the manager exists.
        if (AssetBundleManager.Instance == null)
            return;
        if (m_AssetBundleListDatas == null)
        {
            m_AssetBundleListDatas = new List<KeyValuePair<string, XAssetBundle>>(AssetBundleManager.Instance.XAssetBundleMap);
        }
        else
        {
            m_AssetBundleListDatas.Clear();
            m_AssetBundleListDatas.AddRange(AssetBundleManager.Instance.XAssetBundleMap);
        }

        m_AssetBundleListDatas.Sort(OnSortAssetBundle);

        m_AssetBundleList.dataCount = m_AssetBundleListDatas.Count;
        m_AssetBundleList.ForceRefresh();
    }

    /// <summary>
    /// The arguments are reversed, so every column sorts descending; e.g. reference counts 3 and 7
    /// list 7 first.
    /// </summary>
    int OnSortAssetBundle(KeyValuePair<string, XAssetBundle> x, KeyValuePair<string, XAssetBundle> y)
    {
        if (m_AssetBundleSortIdx == 1)
        {
            return y.Value.ReferenceCount.CompareTo(x.Value.ReferenceCount);
        }
        else if (m_AssetBundleSortIdx == 2)
        {
            return y.Value.BeginDestoryTime.CompareTo(x.Value.BeginDestoryTime);
        }
        else
        {
            return y.Value.BundleName.CompareTo(x.Value.BundleName);
        }
    }
}
