/*
 * Runs a draggable download monitor panel. A button shows live totals that RefreshCoroutine
 * updates every second, and clicking it shows or hides the details. selectIndex picks the details
 * tab. Tabs 0 and 5 draw active downloads, or asset and bundle loaders, with immediate-mode GUI in
 * OnGUI, placed over listTs through the rect that Update recomputes each frame. Tabs 1 to 3 fill
 * detailsList from a key snapshot taken in OnSelectChange, and tab 4 fills downGroupList with
 * background download groups. Update also shows unload counts and a state color, and a toggle
 * switches loader test settings.
 */
using AssetManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XGUI;
using XLua;


public class XProfilerDownloadDetails : MonoBehaviour
{
    public Button button;
    public Text btnLabel;
    public Text btnLabel2;
    public RectTransform root;
    public XProfilerDragButton drag;
    public RectTransform listTs;
    public CanvasGroup toggleGroup;
    public CanvasGroup listGroup;

    public XListView detailsList;
    public XListView downGroupList;
    public Toggle[] toggles;
    public Toggle testLoadToggle;

    public Image unState;
    public Text unNum;


    /// <summary>
    /// Current details tab, 0 to 5, set by OnSelectChange; OnGUI, the list renderers and Refresh
    /// all branch on it.
    /// </summary>
    private int selectIndex = 0;
    private Color backColor = new Color(0, 0, 0, 0.3f);
    private Rect listRect;
    /// <summary>
    /// Keys for tabs 1 to 3, copied once per tab switch. The periodic Refresh does not update them,
    /// so detailsList shows the state from when the tab was chosen.
    /// </summary>
    private List<string> resultKeys = new List<string>();
    /// <summary>
    /// True only on tabs 0 and 5, the tabs drawn by OnGUI.
    /// </summary>
    private bool guiEnabled = true;
    /// <summary>
    /// Starts true so that Start's SetDetailsVisible(false) passes its equality guard and actually
    /// hides the details.
    /// </summary>
    private bool isShowList = true;

    /// <summary>
    /// Lazily built style whose white texture is also passed as the image of the progress labels.
    /// </summary>
    public GUIStyle backgroundStyle
    {
        get
        {
            if (m_BackgroundStyle == null)
            {
                m_BackgroundStyle = new GUIStyle();
                m_BackgroundStyle.normal.background = Texture2D.whiteTexture;
            }
            return m_BackgroundStyle;
        }
    }
    GUIStyle m_BackgroundStyle;
    public GUIStyle labelStyle
    {
        get
        {
            if (m_LabelStyle == null)
            {
                m_LabelStyle = new GUIStyle(GUI.skin.label);
                // The font scales with screen height against a 720 base: at 1080 pixels, 15 * 1.5
                // = 22.5, truncated to 22. The style is built on first use, which happens inside
                // OnGUI, where GUI.skin can be read.
                m_LabelStyle.fontSize = (int)(15 * (Screen.height / 720.0f));
            }
            return m_LabelStyle;
        }
    }
    GUIStyle m_LabelStyle;

    void Start()
    {
        detailsList.onUpdateRenderer.AddListener(onUpdateRenderer);
        downGroupList.onUpdateRenderer.AddListener(onDwonlaodGroupUpdateRenderer);

        SetDetailsVisible(false);
        drag.onDrag += onDrag;
        // A click on the drag handle toggles the details; dragging the handle moves the panel
        // through onDrag.
        drag.onClick.AddListener(() => { SetDetailsVisible(!isShowList); });

        StartCoroutine(RefreshCoroutine());

        for (int i = 0; i < toggles.Length; ++i)
        {
            // Copies the loop index so each listener keeps its own tab number instead of the
            // shared loop variable.
            int idx = i;
            if (toggles[i])
            {
                toggles[i].onValueChanged.AddListener((v) =>
                {
                    // Only a toggle turning on switches tabs, so a toggle turning off causes no
                    // switch.
                    if (v)
                        OnSelectChange(idx);
                });
            }
        }
        OnSelectChange(selectIndex);

        if (testLoadToggle)
        {
            testLoadToggle.onValueChanged.AddListener(OnTestLoad);
        }
    }

    /// <summary>
    /// On: sets AssetBundleLoader.delayTest to 5 and MAX_ABLOADER_NUM to 1. Off: restores 0 and -1.
    /// </summary>
    private void OnTestLoad(bool bol)
    {
        if (bol)
        {
            AssetBundleLoader.delayTest = 5;
            GameLoaderOptions.MAX_ABLOADER_NUM = 1;
        }
        else
        {
            AssetBundleLoader.delayTest = 0;
            GameLoaderOptions.MAX_ABLOADER_NUM = -1;
        }
    }

    void onDrag(PointerEventData e)
    {
        // Moves the whole panel by the pointer's movement since the last drag event.
        root.Translate(e.delta);
    }

    void Update()
    {
        // Recomputed every frame so OnGUI follows listTs when the panel is dragged.
        listRect = RectTsToGUIRect(listTs);
        if (AssetManager.Instance)
        {
            unNum.text = string.Format("{0}/{1} - {2}", AssetManager.Instance.unloadResCount, AssetManager.Instance.unloadBundleCount, AssetManager.unloadBundleCountGC);
            // Gray when the unload coroutine has not started, green while it runs, red while it is
            // unloading unused assets.
            if (AssetManager.Instance.isStartUnloadUnusedCoroutine)
            {
                unState.color = Color.green;
                if (AssetManager.Instance.isUnloadUnusedAssetsing)
                {
                    unState.color = Color.red;
                }
            }
            else
            {
                unState.color = Color.gray;
            }
        }
    }

    void OnGUI()
    {
        if (!guiEnabled)
        {
            return;
        }

        if (AssetDownloadManager.Instance == null)
        {
            return;
        }

        if (isShowList)
        {
            var c = GUI.backgroundColor;
            GUI.backgroundColor = backColor;
            if (this.selectIndex == 0)
            {
                GUILayout.BeginArea(listRect);
                // A key without an entry in Downloading draws no row, and the content color is
                // reset either way.
                foreach (var key in AssetDownloadManager.Instance.DownloadingKeys)
                {
                    var labelColor = GUI.contentColor;
                    AssetDownloader downloader;
                    if (AssetDownloadManager.Instance.Downloading.TryGetValue(key, out downloader))
                    {
                        // Later checks override earlier ones: timeout red beats the isBack cyan,
                        // which beats the state color; other states keep the incoming color.
                        if (downloader.state == AssetDownloader.State.Processing)
                            GUI.contentColor = Color.green;
                        else if (downloader.state == AssetDownloader.State.Pause)
                            GUI.contentColor = Color.yellow;


                        if (downloader.isBack) GUI.contentColor = Color.cyan;
                        if (downloader.isTimeout) GUI.contentColor = Color.red;

                        // Bytes received over total bytes go in the fixed 150-wide first column,
                        // followed by the URL.
                        var lll = string.Format("{0}/{1} ",
                                XUtility.FormatBytes((long)downloader.bytesReceived),
                                XUtility.FormatBytes(downloader.totalByteSize));
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(new GUIContent(lll, backgroundStyle.normal.background), labelStyle, GUILayout.Width(150));
                        GUILayout.Label(downloader.WebUrl, labelStyle);

                        GUILayout.EndHorizontal();
                    }
                    GUI.contentColor = labelColor;
                }
                GUILayout.EndArea();
            }
            else if (this.selectIndex == 5)
            {
                // Tab 5 splits the area. The top half lists AssetManager loaders with their async
                // progress, or 0 when none is pending.
                var rectTop = this.listRect;
                rectTop.height = this.listRect.height * 0.5f;
                GUILayout.BeginArea(rectTop);
                foreach (var key in AssetManager.Instance.assetLoader.mList)
                {
                    var assetLoader = AssetManager.Instance.assetLoader[key];
                    var labelColor = GUI.contentColor;
                    if (assetLoader.asyncOperation != null)
                    {
                        GUI.contentColor = Color.green;
                    }
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(new GUIContent(string.Format("{0:N2}", assetLoader.asyncOperation != null ? assetLoader.asyncOperation.progress : 0),
                        backgroundStyle.normal.background), labelStyle, GUILayout.Width(150));
                    GUILayout.Label(key, labelStyle);

                    GUILayout.EndHorizontal();
                    GUI.contentColor = labelColor;
                }
                GUILayout.EndArea();

                // The bottom half starts with a 1-pixel white divider, and the bundle loaders fill
                // the rest.
                var rectBot = this.listRect;
                rectBot.y = rectTop.y + rectTop.height;
                rectBot.height = this.listRect.height - rectTop.height;
                {
                    var rectLine = rectBot;
                    rectLine.height = 1;
                    GUI.DrawTexture(rectLine, Texture2D.whiteTexture);

                    rectBot.y += rectLine.height;
                    rectBot.height -= rectLine.height;

                    GUILayout.BeginArea(rectBot);
                    foreach (var key in AssetBundleManager.Instance.AssetLoading.mList)
                    {
                        var labelColor = GUI.contentColor;
                        var assetLoader = AssetBundleManager.Instance.AssetLoading[key];
                        // Green marks bundle loaders still loading; the first column shows
                        // GetProgress to two decimals.
                        if (assetLoader.isLoading)
                        {
                            GUI.contentColor = Color.green;
                        }
                        var percent = string.Format("{0:N2}", assetLoader.GetProgress());

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(new GUIContent(percent, backgroundStyle.normal.background), labelStyle, GUILayout.Width(150));
                        GUILayout.Label(key, labelStyle);

                        GUILayout.EndHorizontal();
                        GUI.contentColor = labelColor;
                    }

                    GUILayout.EndArea();
                }
            }
            GUI.backgroundColor = c;
        }
    }

    /// <summary>
    /// Fills one detailsList row from resultKeys. Tab 1 shows the error text stored for the key,
    /// tab 2 the aborting downloader's URL and tab 3 the key itself. Tab 2 shows empty text once
    /// the key has left Aborting.
    /// </summary>
    void onUpdateRenderer(XGUI.XListView.ListItemRenderer renderer)
    {
        var text = UnityExtension.FindComponent(renderer.transform, typeof(Text), "Text") as Text;
        string mess = string.Empty;
        var k = resultKeys[renderer.index];
        if (this.selectIndex == 1)
        {
            AssetDownloadManager.Instance.AllError.TryGetValue(k, out mess);
        }
        else if (this.selectIndex == 2)
        {
            AssetDownloader downloader;
            if (AssetDownloadManager.Instance.Aborting.TryGetValue(k, out downloader))
                mess = downloader.WebUrl;
        }
        else if (this.selectIndex == 3)
        {
            mess = k;
        }
        text.text = mess;
    }

    /// <summary>
    /// Shows one background download group: its tag and file counts, its byte totals and a slider
    /// fraction. For example, 256 MB of 1024 MB gives 0.25, and zero downloaded bytes gives 0
    /// without dividing.
    /// </summary>
    void onDwonlaodGroupUpdateRenderer(XGUI.XListView.ListItemRenderer item)
    {
        var group = BackgroundDownloadMultiQueue.Instance.allGroups[item.index];
        (UnityExtension.FindComponent(item.transform, typeof(Text), "Text") as Text).text =
            $"分组:{ group.donwloadtag} {group.donwloadedFileCount}/{group.totalFileCount}";
        (UnityExtension.FindComponent(item.transform, typeof(Text), "Textsize") as Text).text =
            $"{XUtility.FormatBytes(group.donwloadedBtyes)} / {XUtility.FormatBytes(group.totalBytes)}";
        (UnityExtension.FindComponent(item.transform, typeof(Slider), "Slider") as Slider).value =
            group.donwloadedBtyes == 0 ? 0 : (float)((double)group.donwloadedBtyes / group.totalBytes);
        // The group whose tag matches the queue's current item is green and shows that item's
        // path; other groups are gray with --.
        var current = BackgroundDownloadMultiQueue.Instance.currentFS;
        (UnityExtension.FindComponent(item.transform, typeof(Image), "Imagestate") as Image).color = (current != null && current.tag == group.donwloadtag) ? Color.green : Color.gray;
        (UnityExtension.FindComponent(item.transform, typeof(Text), "Textcurr") as Text).text = (current != null && current.tag == group.donwloadtag) ? BackgroundDownloadMultiQueue.Instance.currentFS.path : "--";
    }


    /// <summary>
    /// Refreshes once a second for as long as the coroutine runs; Unity stops it when this object
    /// is deactivated.
    /// </summary>
    IEnumerator RefreshCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            Refresh();
        }
    }

    void Refresh()
    {
        if (AssetDownloadManager.Instance == null)
        {
            return;
        }
        // The first label shows active downloads over MaxDownLoaderCount, plus secondByte
        // formatted per second. The second shows downloadTotalCount and totalByteSize.
        int num = AssetDownloadManager.Instance.DownloadingKeys.Count;
        int num2 = AssetDownloadManager.Instance.MaxDownLoaderCount;
        int num3 = AssetDownloadManager.Instance.secondByte;
        var num4 = AssetDownloadManager.Instance.totalByteSize;
        var num5 = AssetDownloadManager.Instance.downloadTotalCount;
        btnLabel.text = string.Format("{0}/{1}  {2}/s", num, num2, XUtility.FormatBytes(num3));
        btnLabel2.text = string.Format("{0}/{1}", num5, XUtility.FormatBytes(num4));

        // Group rows are recounted and redrawn only while tab 4 is shown.
        if (BackgroundDownloadMultiQueue.Instance.allGroups != null && selectIndex == 4)
        {
            downGroupList.dataCount = BackgroundDownloadMultiQueue.Instance.allGroups.Count;
            downGroupList.ForceRefresh();
        }
    }


    /// <summary>
    /// Does nothing when already in the requested state. Otherwise it flips isShowList and sets
    /// alpha, interaction and raycast blocking on both canvas groups together, hiding the details
    /// without deactivating them.
    /// </summary>
    void SetDetailsVisible(bool v)
    {
        if (isShowList == v)
            return;
        this.isShowList = !this.isShowList;
        toggleGroup.alpha = this.listGroup.alpha = v ? 1 : 0;
        toggleGroup.interactable = this.listGroup.interactable = v;
        toggleGroup.blocksRaycasts = this.listGroup.blocksRaycasts = v;
    }

    void OnSelectChange(int idx)
    {
        this.selectIndex = idx;
        // detailsList is active for tabs 1 to 3 and downGroupList for tab 4; tabs 0 and 5 hide
        // both and draw through OnGUI.
        UnityExtension.SetActive(detailsList, idx != 0 && idx != 4 && idx != 5);
        UnityExtension.SetActive(downGroupList, idx == 4);

        guiEnabled = idx == 0 || idx == 5;
        if (this.selectIndex == 1)
        {
            // Each list tab rebuilds resultKeys from scratch, in the source collection's
            // enumeration order.
            resultKeys.Clear();
            foreach (var kv in AssetDownloadManager.Instance.AllError)
            {
                resultKeys.Add(kv.Key);
            }
        }
        else if (this.selectIndex == 2)
        {
            resultKeys.Clear();
            foreach (var kv in AssetDownloadManager.Instance.Aborting)
            {
                resultKeys.Add(kv.Key);
            }
        }
        else if (this.selectIndex == 3)
        {
            resultKeys.Clear();
            foreach (var k in AssetDownloadManager.Instance.alreadyDownlaod)
            {
                resultKeys.Add(k);
            }
        }
        else if (this.selectIndex == 4)
        {
            // Tab 4 sets its count only when allGroups exists; Refresh keeps it current
            // afterwards.
            if(BackgroundDownloadMultiQueue.Instance.allGroups !=null)
                downGroupList.dataCount = BackgroundDownloadMultiQueue.Instance.allGroups.Count;
        }

        if (this.selectIndex != 0 && this.selectIndex != 4 && this.selectIndex != 5)
        {
            detailsList.dataCount = resultKeys.Count;
        }
    }

    /// <summary>
    /// Buffer reused for GetWorldCorners, which fills it in bottom-left, top-left, top-right,
    /// bottom-right order.
    /// </summary>
    Vector3[] corners = new Vector3[4];
    /// <summary>
    /// Converts the transform's corners to a GUI rect with a top-left origin by flipping y against
    /// Screen.height. With a height of 720, a top-left y of 600 becomes 120 and a bottom-left y of
    /// 400 becomes 320, giving a rect 200 high at y 120.
    /// </summary>
    Rect RectTsToGUIRect(RectTransform ts)
    {
        ts.GetWorldCorners(corners);
        corners[1].y = Screen.height - corners[1].y;
        corners[0].y = Screen.height - corners[0].y;
        Rect rect = new Rect();
        rect.x = corners[1].x;
        rect.y = corners[1].y;
        rect.width = corners[2].x - corners[1].x;
        rect.height = corners[0].y - corners[1].y;
        return rect;
    }
}
