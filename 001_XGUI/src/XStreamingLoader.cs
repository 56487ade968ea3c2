/*
 * Streams a scene's renderer meshes and materials and its prefabs from asset bundles after the
 * scene is open, then releases those bundles once nothing needs them. Load checks the active
 * scene, raises the load id and starts Load_Coroutine. Load_Coroutine builds a
 * XStreamingRendererHandleLoader for each renderer handle, loads the numbered mesh groups and then
 * the material groups in batches, and finally loads prefabs one at a time, nearest to the
 * reference point first. Each completed group is passed to every renderer loader waiting on it,
 * and that loader swaps in the streamed mesh or materials once all its groups of that type are
 * present. A per-bundle count in dependenceMap is raised before loading and lowered as each group,
 * prefab or renderer is served; bundles that reach zero are unloaded. With DelayExtractInVisiables
 * set, renderers that are off-screen are held back, and Update restores them in small steps,
 * unloading everything once the held list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using AssetManagement;
using UnityEngine.Events;

/// <summary>
/// Load and Stop start and stop coroutines on s_instance, so the instance property must have
/// created it before they are called.
/// </summary>
public class XStreamingLoader : MonoBehaviour
{
    /// <summary>
    /// Incremented on every Load and Stop. Completion callbacks capture the value current when they
    /// were queued and ignore themselves if a newer Load has started or Stop has run since.
    /// </summary>
    public static int m_loadUID = -1;
    public static int LoadUID
    {
        get { return m_loadUID; }
        private set { m_loadUID = value; }
    }

    /// <summary>
    /// Inclusive upper bound of the group indices that PreloadReferenceGroup probes.
    /// </summary>
    public static int MAX_GROUP_INDEX = 1000;
    /// <summary>
    /// Capacity passed to LoaderGroup. Because LoaderGroup.Add refuses a loader once the batch
    /// would reach this size, at most 31 group loaders are in flight at a time.
    /// </summary>
    public static int PARALLEXL_LOADER_COUNT = 32;
    /// <summary>
    /// Maps a prefab asset name to the transform of the first handle that asked for it; the loaded
    /// prefab is instantiated under that transform.
    /// </summary>
    private Dictionary<string, Transform> assetName2NestParent = new Dictionary<string, Transform>();
    /// <summary>
    /// Every instance created by LoadPrefabs_LoadDone, kept so DestroyPrefabInstantiates can remove
    /// them on Stop.
    /// </summary>
    private List<GameObject> prefabInstantiateCache = new List<GameObject>();
    /// <summary>
    /// Reference count per asset bundle name, covering each requested asset's own bundle and its
    /// dependencies. A bundle is unloaded when its count returns to zero in
    /// CheckAndUnloadDependenceCount.
    /// </summary>
    private DictionaryExt<string, int> dependenceMap = new DictionaryExt<string, int>();
    public List<AssetInternalLoader> prefabLoaders = new List<AssetInternalLoader>();
    protected static XStreamingLoader s_instance = null;
    private static GameObject s_attachingGamgeObject = null;
    public static XStreamingLoader instance
    {
        get
        {
            if (s_instance == null)
            {
                // Reuses the host object from an earlier access if it still exists, otherwise
                // creates one. DontDestroyOnLoad keeps the loader, its coroutines and its caches
                // alive across scene changes.
                GameObject host = s_attachingGamgeObject == null ? new GameObject("XSTREAMING_PREFAB_LOADER") : s_attachingGamgeObject;
                DontDestroyOnLoad(host);
                // A component already on the host is reused, so repeated access never adds a
                // second loader.
                s_instance = host.GetComponent<XStreamingLoader>();
                if (!s_instance)
                {
                    s_instance = host.AddComponent<XStreamingLoader>();
                }
                s_attachingGamgeObject = host;
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Global switch for delayed mode. When it is set, renderers that are off-screen when their
    /// groups arrive don't get their mesh and materials until they become visible or a forced batch
    /// in Update reaches them.
    /// </summary>
    public static bool DelayExtractInVisiables = false;

    public Vector3 fadeinAnimaCenter = Vector3.zero;
    public bool loadingPrefab;
    public bool waitGroupLoadDone;
    public bool loadingReferenceGroup = false;
    /// <summary>
    /// Highest mesh referenceGroupId seen during InitReferenceGroupLoadingInfo. A value of -1 means
    /// no mesh group is needed, so the load loop for that type runs zero times.
    /// </summary>
    public int mesh_group_max_index = -1;
    public int material_group_max_index = -1;
    public UnityAction onPrefabLoadDone;
    private XStreamingPrefabHandle[] prefabHandles;
    private XStreamingRendererHandle[] rendererHandles;
    private Coroutine loadPrefabCoroutine;
    private Coroutine loadReferenceGroupCoroutine;
    public float interval;
    public int step;
    public Dictionary<GROUP_TYPE, List<AssetInternalLoader>> groupType2loaders = new Dictionary<GROUP_TYPE, List<AssetInternalLoader>>();
    public Dictionary<GROUP_TYPE, List<XStreamingRefGroup>> groupType2groups = new Dictionary<GROUP_TYPE, List<XStreamingRefGroup>>();
    public Dictionary<GROUP_TYPE, int> groupType2groupMaxIndex = new Dictionary<GROUP_TYPE, int>();
    public Dictionary<GROUP_TYPE, System.Type> groupType2CSGroupType = new Dictionary<GROUP_TYPE, System.Type>(){
        {GROUP_TYPE.mesh,typeof(XStreamingMeshRefGroup)},
        {GROUP_TYPE.material,typeof(XStreamingMaterialRefGroup)}
    };
    /// <summary>
    /// Name patterns for group assets, filled with the scene name and the group index. For scene
    /// name Forest and index 3, the mesh group is Forest_Mesh_3.asset.
    /// </summary>
    public Dictionary<GROUP_TYPE, string> groupType2groupNamePattern = new Dictionary<GROUP_TYPE, string>(){
        {GROUP_TYPE.mesh,"{0}_Mesh_{1}.asset"},
        {GROUP_TYPE.material,"{0}_Material_{1}.asset"}
    };
    /// <summary>
    /// Loaded groups keyed by the asset's own id. Renderer loaders look them up by
    /// referenceGroupId, so the two values must match.
    /// </summary>
    public Dictionary<int, XStreamingMeshRefGroup> meshRefGroups = new Dictionary<int, XStreamingMeshRefGroup>();
    public Dictionary<int, XStreamingMaterialRefGroup> materialRefGroups = new Dictionary<int, XStreamingMaterialRefGroup>();
    /// <summary>
    /// Renderer loaders still waiting on at least one group type; each entry leaves the list as it
    /// finishes.
    /// </summary>
    public List<XStreamingRendererHandleLoader> rendererHandleLoaders = new List<XStreamingRendererHandleLoader>();
    /// <summary>
    /// In delayed mode, finished renderers that were off-screen when a group arrived. The list is
    /// kept sorted nearest first and drained by DisplayInVisiables, then set to null once it is
    /// empty.
    /// </summary>
    public List<XStreamingRendererHandleLoader> inVisiableRendererHandleLoaders = new List<XStreamingRendererHandleLoader>();
    public Dictionary<string, int> inVisiableRendererDependedABCount = new Dictionary<string, int>();
    /// <summary>
    /// Number of visible held renderers restored per frame by Update. The break comes only after
    /// the count exceeds this value, so 6 allows up to 7.
    /// </summary>
    public int extractStep = 6;
    /// <summary>
    /// Seconds of unscaled time between forced batches in Update.
    /// </summary>
    public float autoExtractInVisiableInterial = 0.0677f;
    /// <summary>
    /// Size of each forced batch; by the same break rule, up to 126 renderers are restored whatever
    /// their visibility.
    /// </summary>
    public int autoExtractStep = 125;


    /// <summary>
    /// Settings for one Load. Load overwrites the reference point and fade-in values every time,
    /// but fills sceneName and streamingScene only when the active scene qualifies.
    /// </summary>
    public class LoadGroupParams
    {
        public float fadeinAnimaDelay;
        public XStreamingScene streamingScene;
        public float interval = 0.033f;
        public int step = 100;
        public Vector3 referencePoint = Vector3.zero;
        public float fadeinAnimaRadius = 750f;
        public float fadeinAnimaDuration = 10f;
        public string sceneName = string.Empty;
    }

    /// <summary>
    /// Null between loads once ClearLoadReferenceGroupCache has run.
    /// XStreamingRendererHandleLoader.Init, DoFadeinAnimation and CheckHandleLoaderProgress read
    /// it, and they are reached from Load_Coroutine after Load has set it.
    /// </summary>
    public LoadGroupParams rendererLoadGroupParams;
    public XStreamingRendererHandle[] handles;
    public string realSceneName;

    /// <summary>
    /// Orders components by straight-line distance from targetPos, nearest first. Equal distances
    /// compare as equal, so List.Sort leaves their relative order unfixed.
    /// </summary>
    public class EntityDistanceComparer<T> : IComparer<Component>
    where T : Component
    {
        public Vector3 targetPos;

        public EntityDistanceComparer(Vector3 targetPos)
        {
            this.targetPos = targetPos;
        }

        public int Compare(Component x, Component y)
        {
            var posX = x.transform.position;
            var posY = y.transform.position;
            var distX = Vector3.Distance(posX, targetPos);
            var distY = Vector3.Distance(posY, targetPos);

            if (distX == distY)
                return 0;
            if (distX < distY)
                return -1;
            return 1;
        }
    }


    /// <summary>
    /// Returns a new array with null or destroyed entries dropped and the rest sorted nearest to
    /// center first. Because T is constrained to Component, the == check uses Unity's object
    /// comparison, which also treats destroyed objects as null.
    /// </summary>
    public static T[] Streaming_SortRendererHandlesByPos<T>(T[] streamingRendererHandles, Vector3 center)
    where T : Component
    {
        List<T> tmp = streamingRendererHandles.ToList();

        for (var i = 0; i < tmp.Count; ++i)
        {
            if (tmp[i] == null)
            {
                tmp.RemoveAt(i);
                // Stepping i back after RemoveAt keeps the loop from skipping the element that
                // moves into slot i.
                i--;
            }
        }

        tmp.Sort(new EntityDistanceComparer<T>(center));

        return tmp.ToArray();
    }

    /// <summary>
    /// Loads prefabs strictly one at a time in prefabHandles order, which InitPrefabLoadingInfo
    /// sorted nearest first. Names unknown to AssetUtility are skipped here and were not counted
    /// there either, so adds and releases match.
    /// </summary>
    public IEnumerator LoadPrefabs_Coroutine()
    {
        for (int i = 0; i < prefabHandles.Length; i++)
        {
            if (prefabHandles[i] == null)
                continue;
            var item_go = prefabHandles[i].gameObject;
            var asset_name = item_go.name + ".prefab";
            if (!AssetUtility.Contains(asset_name))
                continue;

            // Only the first handle with a given name becomes the parent. A later handle with the
            // same name still loads the asset, but its instance goes under the first handle's
            // transform.
            if (!assetName2NestParent.ContainsKey(asset_name))
            {
                assetName2NestParent[asset_name] = item_go.transform;
            }

            var loader = AssetUtility.LoadAsset<GameObject>(asset_name);
            prefabLoaders.Add(loader);
            yield return loader;
            // The instance is created before the count is lowered, so the prefab's bundle is still
            // counted while it is instantiated. Example: prefabs A and B share one dependency,
            // giving A=1, B=1, shared=2; after A loads, A's bundle falls to 0 and is unloaded
            // while shared stays at 1 until B is done.
            LoadPrefabs_LoadDone(loader);
            ReduceDependenceCountByAssetName(loader.assetName);
            CheckAndUnloadDependenceCount();
        }
        // onPrefabLoadDone fires after the loop even when every handle was skipped.
        if (onPrefabLoadDone != null)
            onPrefabLoadDone.Invoke();
        yield return 0;
    }

    /// <summary>
    /// Unloads the bundle of every prefab requested during this load without touching dependencies;
    /// UnloadAllDependence handles those.
    /// </summary>
    void ClearPrefabAssetBundle()
    {
        if (prefabLoaders == null || prefabLoaders.Count <= 0)
            return;
        foreach (var loader in prefabLoaders)
        {
            if (loader == null)
                continue;
            var prefab_ab_name = AssetManager.Instance.GetAssetBundleName(loader.assetName);
            if (string.IsNullOrEmpty(prefab_ab_name))
                continue;
            AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(prefab_ab_name);
        }
    }


    /// <summary>
    /// Does nothing for an asset that has no recorded parent.
    /// </summary>
    void LoadPrefabs_LoadDone(AssetInternalLoader loader)
    {
        Transform nest_parent = null;
        if (!assetName2NestParent.TryGetValue(loader.assetName, out nest_parent))
            return;

        var go = loader.Instantiate<GameObject>(nest_parent);
        prefabInstantiateCache.Add(go);
        UnityExtension.SetParentOEx(go.transform, nest_parent);
    }

    /// <summary>
    /// Immediately destroys every prefab instance from the last load, then empties the list.
    /// </summary>
    public void DestroyPrefabInstantiates()
    {
        if (prefabInstantiateCache == null || prefabInstantiateCache.Count < 0)
            return;
        for (int i = 0; i < prefabInstantiateCache.Count; i++)
        {
            DestroyImmediate(prefabInstantiateCache[i] as Object);
        }
        prefabInstantiateCache.Clear();
    }

    /// <summary>
    /// Starts a fresh load for the active scene. The fade-in settings are stored first. The call
    /// then returns quietly unless the scene's file name contains _streaming and an object named
    /// XScene carries a XStreamingScene. Otherwise it stops any running load, resets the dependency
    /// counts and raises LoadUID, so callbacks from the older load ignore themselves.
    /// </summary>
    public void Load(Vector3 referenceCenter, float fadeinAnimaRadius = 750f, float fadeinAnimaDuration = 10f, float fadeinAnimaDelay = 0f)
    {
        if (rendererLoadGroupParams == null)
            rendererLoadGroupParams = new LoadGroupParams();
        rendererLoadGroupParams.referencePoint = referenceCenter;
        rendererLoadGroupParams.fadeinAnimaDuration = fadeinAnimaDuration;
        rendererLoadGroupParams.fadeinAnimaDelay = fadeinAnimaDelay;
        rendererLoadGroupParams.fadeinAnimaRadius = fadeinAnimaRadius;

        Scene scene = SceneManager.GetActiveScene();
        var scene_name = Path.GetFileNameWithoutExtension(scene.name);
        if (scene_name.IndexOf("_streaming") < 0)
            return;
        var root = GameObject.Find("XScene");
        if (root == null)
            return;
        XStreamingScene xscene = root.GetComponent<XStreamingScene>();
        if (!xscene)
            return;
        // For Forest_streaming this gives Forest, the prefix of every group asset name.
        rendererLoadGroupParams.sceneName = scene_name.Replace("_streaming", "");
        rendererLoadGroupParams.streamingScene = xscene;

        if (loadCoroutine != null)
        {
            s_instance.StopCoroutine(loadCoroutine);
            loadCoroutine = null;
        }
        dependenceMap.Clear();
        LoadUID++;
        loading = true;
        loadCoroutine = s_instance.StartCoroutine("Load_Coroutine");
    }

    public bool loading = false;
    private Coroutine loadCoroutine = null;
    /// <summary>
    /// Runs group loading, then prefab loading, then either keeps the bundles for delayed
    /// restoration or releases everything. Both Init calls run up front, so all counts for groups
    /// and prefabs are in place before any completion lowers them.
    /// </summary>
    public IEnumerator Load_Coroutine()
    {
        var hasRefGroup = InitReferenceGroupLoadingInfo();
        var anyStreamingPrefab = InitPrefabLoadingInfo();

        if (hasRefGroup)
        {
            yield return LoadReferenceGroups_Coroutine_OneByOne();
        }

        if (anyStreamingPrefab)
        {
            yield return LoadPrefabs_Coroutine();
        }

        // When held renderers remain, bundles and caches are kept until CheckInVisiablesList finds
        // the held list empty.
        if (DelayExtractInVisiables && inVisiableRendererHandleLoaders != null && inVisiableRendererHandleLoaders.Count > 0)
        {
            //剩余的不可见物体按距离升序排序
            inVisiableRendererHandleLoaders.Sort(new DistanceComparer(rendererLoadGroupParams.referencePoint));
        }
        else
        {
            //否则直接卸载资源
            ClearAssetBundle();
            ClearLoadReferenceGroupCache();
        }

        // Clearing loading here lets CheckInVisiablesList and ReduceGroupDependences start
        // unloading; until now both hold back.
        loading = false;
        yield return 0;
    }

    /// <summary>
    /// In delayed mode, each frame restores visible held renderers, and a timer forces a larger
    /// batch regardless of visibility, so renderers that are never seen still get restored.
    /// </summary>
    void Update()
    {
        //提取不可见对象列表中物体的ab包数据
        if (DelayExtractInVisiables)
        {
            DisplayInVisiables(extractStep);
            
            // Unscaled time keeps the forced batches running even when timeScale is zero.
            autoExtractInVisiableCount += Time.unscaledDeltaTime;
            if (autoExtractInVisiableCount>autoExtractInVisiableInterial)
            {
                DisplayInVisiables(autoExtractStep, true); //分批强制提取剩余的渲染对象
                autoExtractInVisiableCount = 0;
            }
            CheckInVisiablesList();
        }
    }

    /// <summary>
    /// Seconds accumulated since the last forced batch; reset to zero after each one.
    /// </summary>
    public float autoExtractInVisiableCount;
    //提取不可见列表中可见的物体引用
    public void DisplayInVisiables(int extractStep, bool force = false, bool inverseOrder = false)
    {
        // Walks the held list nearest first and restores each renderer that is visible, or any
        // renderer when force is set. Restoring extracts the mesh and then the materials with
        // force passed through, releases the renderer's group counts and starts its dither
        // fade-in. Restored entries and entries whose renderer is gone are removed in place, and i
        // steps back so no entry is skipped.
        if (DelayExtractInVisiables && inVisiableRendererHandleLoaders != null && inVisiableRendererHandleLoaders.Count > 0)
        {
            float extractCount = 0f;
            var maxIndex = inVisiableRendererHandleLoaders.Count - 1;
            for (int i = 0; i < inVisiableRendererHandleLoaders.Count; i++)
            {
                i = inverseOrder ? maxIndex - i : i;
                var item_loader = inVisiableRendererHandleLoaders[i];
                if (item_loader == null || item_loader.renderer == null)
                {
                    inVisiableRendererHandleLoaders.RemoveAt(i--);
                    continue;
                }
                bool visiable = item_loader.renderer.isVisible;
                if (force)
                    visiable = true;
                if (visiable)
                {
                    extractCount++;

                    //还原网格引用
                    item_loader.ExtractReference(GROUP_TYPE.mesh,force);
                    //还原材质球引用
                    item_loader.ExtractReference(GROUP_TYPE.material,force);

                    // Counts are released only after extraction, so each group's bundle stays
                    // counted until the renderer holds its mesh and materials.
                    item_loader.ReduceGroupDependences(GROUP_TYPE.mesh);
                    item_loader.ReduceGroupDependences(GROUP_TYPE.material);

                    //执行揭示动画
                    item_loader.DoFadeInDitherAnim();

                    //可见过则从不可见列表中移除
                    inVisiableRendererHandleLoaders.RemoveAt(i--);
                    if (extractCount > extractStep)
                        break;
                }
            }
        }
    }

    //检测消耗光不可见对象列表则延迟卸载ab资源
    public void CheckInVisiablesList()
    {
        // Waits until Load_Coroutine has finished, because the held list can be empty while groups
        // are still arriving.
        if (DelayExtractInVisiables && inVisiableRendererHandleLoaders!=null && !loading)
        {
            if (inVisiableRendererHandleLoaders.Count <= 0)
            {
                Debug.Log("[All Renderer Visiable Once!]");
                ClearAssetBundle();
                ClearLoadReferenceGroupCache();
                // Nulling the list makes this block run once per load; the next
                // InitReferenceGroupLoadingInfo creates a new list.
                inVisiableRendererHandleLoaders = null;
            }
        }
    }



    /// <summary>
    /// Same distance ordering as EntityDistanceComparer, applied to a renderer loader's handle; a
    /// null entry compares equal to anything.
    /// </summary>
    public class DistanceComparer : IComparer<XStreamingRendererHandleLoader>
    {
        public Vector3 targetPos;

        public DistanceComparer(Vector3 targetPos)
        {
            this.targetPos = targetPos;
        }

        public int Compare(XStreamingRendererHandleLoader x, XStreamingRendererHandleLoader y)
        {
            if (x == null || y == null)
                return 0;
            var posX = x.handle.transform.position;
            var posY = y.handle.transform.position;
            var distX = Vector3.Distance(posX, targetPos);
            var distY = Vector3.Distance(posY, targetPos);

            if (distX == distY)
                return 0;
            if (distX < distY)
                return -1;
            return 1;
        }
    }

    /// <summary>
    /// Creates a XStreamingRendererHandleLoader for every non-null handle and records the highest
    /// group index each type needs. Returns false when there are no handles, which skips group
    /// loading entirely.
    /// </summary>
    public bool InitReferenceGroupLoadingInfo()
    {
        var streamingScene = rendererLoadGroupParams.streamingScene;

        // Uses the handles listed on the scene when there are any; otherwise it collects all
        // active XStreamingRendererHandle objects.
        handles = streamingScene.streamingRendererHandles != null ? streamingScene.streamingRendererHandles : 
            FindObjectsOfType<XStreamingRendererHandle>();
        if (handles == null || handles.Length == 0)
            return false;

        mesh_group_max_index = -1;
        material_group_max_index = -1;
        rendererHandleLoaders = new List<XStreamingRendererHandleLoader>();
        inVisiableRendererHandleLoaders = new List<XStreamingRendererHandleLoader>();

        for (int i = 0; i < handles.Length; i++)
        {
            var item = handles[i];
            if (item == null)
                continue;
            // Each loader reads the scene name from rendererLoadGroupParams and, in delayed mode,
            // registers its own group counts in its constructor.
            rendererHandleLoaders.Add(new XStreamingRendererHandleLoader(item));

            var meshId = item.meshId;
            if (meshId != null)
            {
                // Only the maximum is kept, and every index from 0 up to it is requested later.
                // Handles using mesh groups 0, 2 and 5 therefore lead to requests for groups 0
                // through 5.
                if (meshId.referenceGroupId > mesh_group_max_index)
                {
                    mesh_group_max_index = meshId.referenceGroupId;
                }
            }

            if (item.materialIds != null)
            {
                for (int j = 0; j < item.materialIds.Length; j++)
                {
                    var materialId = item.materialIds[j];
                    if (materialId != null)
                    {
                        if (materialId.referenceGroupId > material_group_max_index)
                        {
                            material_group_max_index = materialId.referenceGroupId;
                        }
                    }
                }
            }
        }

        realSceneName = rendererLoadGroupParams.sceneName;
        groupType2loaders[GROUP_TYPE.mesh] = new List<AssetInternalLoader>();
        groupType2loaders[GROUP_TYPE.material] = new List<AssetInternalLoader>();
        groupType2groupMaxIndex[GROUP_TYPE.mesh] = mesh_group_max_index;
        groupType2groupMaxIndex[GROUP_TYPE.material] = material_group_max_index;

        meshRefGroups.Clear();
        materialRefGroups.Clear();

        // Outside delayed mode, each group asset is counted once here and released once when it
        // completes. In delayed mode, counting is done per renderer in AddGroupDependences
        // instead.
        if (DelayExtractInVisiables == false)
        {
            // Starts at 1 and stops below GROUP_TYPE.end, so it visits mesh and then material.
            for (int i = 1; i < (int)GROUP_TYPE.end; i++)
            {
                var item_group_type = (GROUP_TYPE)i;
                var item_group_name_pattern = groupType2groupNamePattern[item_group_type];
                var item_group_max_index = groupType2groupMaxIndex[item_group_type];
                for (int j = 0; j <= item_group_max_index; j++)
                {
                    var item_group_name = string.Format(item_group_name_pattern, realSceneName, j);
                    if (!string.IsNullOrEmpty(item_group_name))
                    {
                        AddDependenceCountByAssetName(item_group_name, "");
                    }
                }
            }
        }

        return true;
    }




    /// <summary>
    /// Sorts prefab handles nearest to the reference point first, clears the prefab state of any
    /// earlier load and counts dependencies for each handle whose asset exists. Returns true
    /// whenever the scene lists any prefab handle, even if none of their assets exist.
    /// </summary>
    public bool InitPrefabLoadingInfo()
    {
        var streamingScene = rendererLoadGroupParams.streamingScene;
        prefabHandles = streamingScene.streamingPrefabHandles;
        if (prefabHandles == null || prefabHandles.Length == 0)
            return false;

        //按相机中心位置排序，优先加载靠近中心位置的预制体
        prefabHandles = Streaming_SortRendererHandlesByPos(prefabHandles, rendererLoadGroupParams.referencePoint);
        prefabLoaders.Clear();
        prefabInstantiateCache.Clear();
        assetName2NestParent.Clear();

        for (int i = 0; i < prefabHandles.Length; i++)
        {
            if (prefabHandles[i] == null)
                continue;
            var item_go = prefabHandles[i].gameObject;
            var asset_name = item_go.name + ".prefab";
            if (!AssetUtility.Contains(asset_name))
                continue;

            AddDependenceCountByAssetName(asset_name, "");
        }

        return true;
    }

    /// <summary>
    /// Creates the entry at zero when it is missing, then adds one.
    /// </summary>
    public void AddDependenceCount(string assetBundleName,string prefix="")
    {
        if (!dependenceMap.ContainsKey(assetBundleName))
            dependenceMap[assetBundleName] = 0;
        dependenceMap[assetBundleName]++;
    }

    /// <summary>
    /// Unknown names are ignored and a count never drops below zero, so a release without a
    /// matching add changes nothing.
    /// </summary>
    public void ReduceDependenceCount(string assetBundleName)
    {
        if (!dependenceMap.ContainsKey(assetBundleName))
        {
            return;
        }
        if (dependenceMap[assetBundleName] > 0)
            dependenceMap[assetBundleName]--;
    }

    /// <summary>
    /// Unloads and forgets every bundle whose count is exactly zero. Bundles are unloaded without
    /// their dependencies because each dependency has its own entry and count. Stepping i back
    /// after each removal keeps the next key from being skipped.
    /// </summary>
    public void CheckAndUnloadDependenceCount()
    {
        for (int i = 0; i < dependenceMap.mList.Count; i++)
        {
            var item_key = dependenceMap.mList[i];
            if (dependenceMap[item_key] == 0)
            {
                dependenceMap.RemoveAt(i--);
                AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(item_key);
            }
        }
    }

    /// <summary>
    /// Unloads every bundle still in the map, whatever its count, then empties it.
    /// </summary>
    public void UnloadAllDependence()
    {
        foreach (var kv in dependenceMap)
        {
            AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(kv.Key);
        }
        dependenceMap.Clear();
    }

    /// <summary>
    /// Returns null when the asset has no bundle name; callers treat that as having no
    /// dependencies.
    /// </summary>
    public string[] GetDependencesByAssetName(string assetName)
    {
        var assetBundleName = AssetManager.Instance.GetAssetBundleName(assetName);
        if (string.IsNullOrEmpty(assetBundleName))
            return null;
        return AssetBundleManager.Instance.GetDependence(assetBundleName);
    }

    /// <summary>
    /// Adds one to the asset's own bundle and one to each of its dependencies. An asset with no
    /// bundle name adds nothing.
    /// </summary>
    public void AddDependenceCountByAssetName(string assetName, string prefix= "aloneasset")
    {
        var assetBundleName = AssetManager.Instance.GetAssetBundleName(assetName);
        if (!string.IsNullOrEmpty(assetBundleName))
        {
            AddDependenceCount(assetBundleName, prefix);
        }
        var dependences = GetDependencesByAssetName(assetName);
        if (dependences == null || dependences.Length == 0)
            return;
        for (int i = 0; i < dependences.Length; i++)
        {
            AddDependenceCount(dependences[i], prefix);
        }
    }

    /// <summary>
    /// Lowers by one the same set of bundles that AddDependenceCountByAssetName raised.
    /// </summary>
    public void ReduceDependenceCountByAssetName(string assetName)
    {
        var assetBundleName = AssetManager.Instance.GetAssetBundleName(assetName);
        if (!string.IsNullOrEmpty(assetBundleName))
        {
            ReduceDependenceCount(assetBundleName);
        }
        var dependences = GetDependencesByAssetName(assetName);
        if (dependences == null || dependences.Length == 0)
            return;
        for (int i = 0; i < dependences.Length; i++)
        {
            ReduceDependenceCount(dependences[i]);
        }
    }

    public void UnloadAssetBundleByAssetName(string assetName)
    {
        var assetBundleName = AssetManager.Instance.GetAssetBundleName(assetName);
        if (string.IsNullOrEmpty(assetBundleName))
            return;
        AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(assetBundleName);
    }

    /// <summary>
    /// Unloads the bundle of every group asset requested during this load, mesh then material; a
    /// type with no loader list is skipped.
    /// </summary>
    public void ClearGroupAssetBundle()
    {
        for (int i = 1; i < (int)GROUP_TYPE.end; i++)
        {
            var item_group_type = (GROUP_TYPE)i;
            List<AssetInternalLoader> item_loader_list = null;
            if (!groupType2loaders.TryGetValue(item_group_type, out item_loader_list))
                continue;
            foreach (var item_loader in item_loader_list)
            {
                if (item_loader == null)
                    continue;
                var item_asset_name = item_loader.assetName;
                var item_ab_name = AssetManager.Instance.GetAssetBundleName(item_asset_name);
                if (string.IsNullOrEmpty(item_ab_name))
                    continue;
                AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(item_ab_name);
            }
        }
    }

    /// <summary>
    /// Full release for a load: group bundles, then prefab bundles, then whatever the dependency
    /// map still holds. The per-load caches are cleared separately by ClearLoadReferenceGroupCache.
    /// </summary>
    public void ClearAssetBundle()
    {
        ClearGroupAssetBundle();
        ClearPrefabAssetBundle();
        UnloadAllDependence();
    }

    /// <summary>
    /// Unloads each dependency of the given bundle whose name contains prefix, and returns at once
    /// when either string is empty.
    /// </summary>
    public void UnloadSpecialPrefixDependences(string assetBundleName, string prefix = "")
    {
        if (string.IsNullOrEmpty(assetBundleName))
        {
            return;
        }
        if (string.IsNullOrEmpty(prefix))
            return;
        var dependenceABNameList = AssetBundleManager.Instance.GetDependence(assetBundleName);
        foreach (var item_ab_name in dependenceABNameList)
        {
            if (!string.IsNullOrEmpty(prefix))
            {
                if (item_ab_name.IndexOf(prefix) >= 0)
                {
                    AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(item_ab_name);
                }
            }
            else
            {
                AssetBundleManager.Instance.UnloadAssetBundleWithoutDependence(item_ab_name);
            }
        }
    }




    /// <summary>
    /// Drops all per-load state but the prefab instances, which stay listed for
    /// DestroyPrefabInstantiates. After this, rendererLoadGroupParams is null until the next Load.
    /// </summary>
    public void ClearLoadReferenceGroupCache()
    {
        rendererLoadGroupParams = null;

        groupType2loaders.Clear();
        groupType2groupMaxIndex.Clear();
        meshRefGroups.Clear();
        materialRefGroups.Clear();
        dependenceMap.Clear();
    }

    /// <summary>
    /// Stores a loaded group under its own id, keeping the first asset seen for that id, and
    /// returns the id so renderer loaders can match it. Any other group type returns -1.
    /// </summary>
    int CacheLoadReferenceGroup(GROUP_TYPE groupType, AssetInternalLoader loader)
    {
        if (groupType == GROUP_TYPE.mesh)
        {
            var asset = loader.GetRawObject<XStreamingMeshRefGroup>();
            if (!meshRefGroups.ContainsKey(asset.id))
            {
                meshRefGroups[asset.id] = asset;
            }
            return asset.id;
        }
        else if (groupType == GROUP_TYPE.material)
        {
            var asset = loader.GetRawObject<XStreamingMaterialRefGroup>();
            if (!materialRefGroups.ContainsKey(asset.id))
            {
                materialRefGroups[asset.id] = asset;
            }
            return asset.id;
        }
        return -1;
    }

    //单线程，串行依次加载材质球组和网格资源
    IEnumerator LoadReferenceGroups_Coroutine_OneByOne()
    {
        // Requests every group index of each type in batches of up to 31 loaders. A full batch is
        // waited on before the next loader is added, and each type's remainder is waited on before
        // the next type starts, so all mesh groups finish before any material group is requested.
        // With mesh groups 0 to 70, the batches are 31, 31 and 9.
        List<AssetInternalLoader> loaderList = new List<AssetInternalLoader>();
        var group = new LoaderGroup(PARALLEXL_LOADER_COUNT);

        //执行揭示效果
        DoFadeinAnimation();

        for (int i = 1; i < (int)GROUP_TYPE.end; i++)
        {
            var item_group_type = (GROUP_TYPE)i;
            var item_group_name_pattern = groupType2groupNamePattern[item_group_type];
            var item_group_max_index = groupType2groupMaxIndex[item_group_type];
            for (int j = 0; j <= item_group_max_index; j++)
            {
                var item_group_name = string.Format(item_group_name_pattern, realSceneName, j);
                var loader = AssetUtility.LoadAsset(item_group_name, groupType2CSGroupType[item_group_type]);
                // A null loader is neither tracked nor waited on.
                if (loader == null)
                    continue;
                if (!groupType2loaders[item_group_type].Contains(loader))
                {
                    groupType2loaders[item_group_type].Add(loader);
                }

                //异步回调进度
                var cur_load_uid = LoadUID;

                //监听当前组任务进度
                if (loader.IsDone())
                {
                    // An asset that has already loaded is applied at once. Otherwise onComplete
                    // applies it later using the load id captured now, so a completion that
                    // arrives after Stop or a newer Load is dropped.
                    CheckHandleLoaderProgress(cur_load_uid, item_group_type, loader);
                }
                else
                {
                    loader.onComplete = (_loader) => { CheckHandleLoaderProgress(cur_load_uid, item_group_type, _loader); };
                }

                // LoaderGroup is yielded as a nested coroutine whose MoveNext stays true until
                // every loader in it is done, so this waits for the whole batch.
                if (!group.Add(loader))
                {
                    yield return group;
                    group.Clear();
                    group.Add(loader);
                }
            }
            yield return group;
            group.Clear();
        }
        yield return group;
        group.Clear();
        yield return 0;
    }

    /// <summary>
    /// Applies one completed group to the renderer loaders. The loaded asset is cached first. Each
    /// loader for which this group was the last pending one of its type then gets that type's
    /// references swapped in. Outside delayed mode, the group's bundle count is then released and
    /// zero-count bundles are unloaded.
    /// </summary>
    public void CheckHandleLoaderProgress(int loadGUI, GROUP_TYPE groupType, AssetInternalLoader loader)
    {
        // loadGUI is the LoadUID captured when the request was made; any Load or Stop since then
        // turns this call into a no-op.
        if (LoadUID != loadGUI)
            return;

        //异步操作，缓存加载的组信息
        var groupId = CacheLoadReferenceGroup(groupType, loader);
        if (groupId < 0)
            return;

        Debug.Log($"[Group LoadDone] {loader.assetName}");

        //执行部分进度
        for (int i = 0; i < rendererHandleLoaders.Count; i++)
        {
            var item_org_loader = rendererHandleLoaders[i];
            if (item_org_loader == null)
                continue;

            // True only when this group was the loader's last pending group of this type, so
            // materials are applied once, after all of the renderer's material groups have
            // arrived.
            var checkVal = item_org_loader.CheckProgress(groupType, groupId);
            if (checkVal == false)
                continue; //未加载完成

            item_org_loader.ExtractReference(groupType);

            // Finished renderers leave the working list. In delayed mode the ones with a group held
            // back while off-screen move to the invisible list.
            if (item_org_loader.isDone)
            {
                rendererHandleLoaders.RemoveAt(i--);

                if (DelayExtractInVisiables)
                {
                    if (item_org_loader.waitingVisiable)
                        inVisiableRendererHandleLoaders.Add(item_org_loader);
                }
            }

        }
        //按距离排序，排在最后的就是最远的
        inVisiableRendererHandleLoaders.Sort(new DistanceComparer(rendererLoadGroupParams.referencePoint));

        // In delayed mode, counts are released per renderer through ReduceGroupDependences
        // instead.
        if (DelayExtractInVisiables)
            return;

        ReduceDependenceCountByAssetName(loader.assetName);
        CheckAndUnloadDependenceCount();
    }

    public bool is_all_group_load_done = false;

    /// <summary>
    /// Starts the scene-wide fade-in from the reference point, using the radius, duration and delay
    /// that Load stored. It reads rendererLoadGroupParams, so it must run before
    /// ClearLoadReferenceGroupCache.
    /// </summary>
    public void DoFadeinAnimation()
    {
        XScene.Streaming_SetDitherInfo("BayerDither8x8", 4f);
        var center = rendererLoadGroupParams.referencePoint;
        XScene.Streaming_PlayFadeinAnimation(center.x, center.y, center.z, rendererLoadGroupParams.fadeinAnimaRadius, rendererLoadGroupParams.fadeinAnimaDuration, rendererLoadGroupParams.fadeinAnimaDelay);
    }

    /// <summary>
    /// Per-renderer state for one load: the mesh and material groups the renderer still waits for,
    /// the components to patch and, in delayed mode, the group assets it holds counts on.
    /// </summary>
    public class XStreamingRendererHandleLoader
    {
        /// <summary>
        /// Renderers on this layer receive their mesh and materials but are not re-enabled by
        /// ExtractReference. NameToLayer returns -1 when no layer has this name.
        /// </summary>
        public static int layer_floor = LayerMask.NameToLayer("floor");

        /// <summary>
        /// Pending group counts: the mesh count is at most 1, and the material count is the number
        /// of distinct material groups.
        /// </summary>
        public int MeshLoadingCount;
        public int MaterialLoadingCount;

        /// <summary>
        /// Pending group keys encoded as type times 1000 plus group index, so mesh group 3 is 1003
        /// and material group 3 is 2003.
        /// </summary>
        public List<int> GroupIdList = new List<int>();
        public bool m_isDone;
        /// <summary>
        /// Becomes true once both pending counts reach zero and then stays true; a renderer with no
        /// mesh or material ids is done from the start.
        /// </summary>
        public bool isDone
        {
            get
            {
                if (m_isDone == true)
                    return m_isDone;
                if (MeshLoadingCount <= 0 && MaterialLoadingCount <= 0)
                {
                    m_isDone = true;
                }
                return m_isDone;
            }
        }

        private MeshFilter meshFilter;
        private MeshRenderer meshRenderer;
        private SkinnedMeshRenderer skinnedMeshRenderer;
        public Renderer renderer;
        public bool waitingVisiable; //等待可见

        public bool needCheckVisiable =true;
        /// <summary>
        /// Resets the counts, finds the components to patch and registers every group this renderer
        /// needs. Objects whose lower-cased name contains terrain, dixing or water skip the
        /// visibility check in delayed mode.
        /// </summary>
        void Init()
        {
            if (handle == null)
                return;
            needCheckVisiable = true;
            var goName = handle.gameObject.name.ToLower();
            if (goName.IndexOf("terrain")>=0)
            {
                needCheckVisiable = false;
            }
            if (goName.IndexOf("dixing") >= 0)
            {
                needCheckVisiable = false;
            }
            if (goName.IndexOf("water") >= 0)
            {
                needCheckVisiable = false;
            }
            

            if (GroupIdList == null)
            {
                GroupIdList = new List<int>();
            }
            GroupIdList.Clear();
            MeshLoadingCount = 0;
            MaterialLoadingCount = 0;

            var comps = handle.gameObject.GetComponents<Component>();
            foreach (var item_c in comps)
            {
                if (item_c == null)
                    continue;
                if (item_c is MeshFilter)
                    meshFilter = item_c as MeshFilter;
                if (item_c is MeshRenderer)
                    meshRenderer = item_c as MeshRenderer;
                if (item_c is SkinnedMeshRenderer)
                    skinnedMeshRenderer = item_c as SkinnedMeshRenderer;
            }
            // When an object has both a MeshRenderer and a SkinnedMeshRenderer, renderer ends up
            // as the skinned one because it is assigned last.
            if (meshRenderer != null)
            {
                renderer = meshRenderer;
            }
            if (skinnedMeshRenderer != null)
            {
                renderer = skinnedMeshRenderer;
            }

            // Reads the scene name through s_instance, so a loader can only be built while
            // rendererLoadGroupParams is set.
            var sceneName = XStreamingLoader.s_instance.rendererLoadGroupParams.sceneName;

            if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(handle.meshId))
            {
                var groupIndex = handle.meshId.referenceGroupId;
                var id = (int)GROUP_TYPE.mesh * 1000 + groupIndex;
                var meshGroupName = string.Format(XStreamingLoader.s_instance.groupType2groupNamePattern[XStreamingLoader.GROUP_TYPE.mesh], sceneName, groupIndex);
                AddGroupDependences(GROUP_TYPE.mesh, meshGroupName);

                if (!GroupIdList.Contains(id))
                    GroupIdList.Add(id);
                MeshLoadingCount++;
            }

            if (handle.materialIds != null)
            {
                var materialGroupNamePattern = XStreamingLoader.s_instance.groupType2groupNamePattern[XStreamingLoader.GROUP_TYPE.material];
                for (int i = 0; i < handle.materialIds.Length; i++)
                {
                    var materialId = handle.materialIds[i];
                    if (XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(materialId))
                        continue;
                    var id = (int)GROUP_TYPE.material * 1000 + materialId.referenceGroupId;
                    var item_group_name = string.Format(materialGroupNamePattern, sceneName, materialId.referenceGroupId);
                    AddGroupDependences(GROUP_TYPE.material, item_group_name);

                    // A material group shared by several slots is pending only once, so a single
                    // completion clears it. AddGroupDependences above still runs for each slot,
                    // which matches ReduceGroupDependences releasing every listed name.
                    if (!GroupIdList.Contains(id))
                    {
                        GroupIdList.Add(id);
                        MaterialLoadingCount++;
                    }
                }
            }
        }

        public XStreamingRendererHandle handle;
        public XStreamingRendererHandleLoader(XStreamingRendererHandle handle)
        {
            this.handle = handle;
            Init();
        }

        public string mesh_group_asset_name = string.Empty;
        public List<string> material_group_asset_names = new List<string>();
        /// <summary>
        /// Only in delayed mode: counts the group's bundles for this renderer and records the asset
        /// name, so ReduceGroupDependences releases exactly the same names.
        /// </summary>
        public void AddGroupDependences(GROUP_TYPE groupType, string asset_name)
        {
            if (!DelayExtractInVisiables)
                return;

            XStreamingLoader.s_instance.AddDependenceCountByAssetName(asset_name, "");

            if (groupType == GROUP_TYPE.mesh)
            {
                mesh_group_asset_name = asset_name;
            }
            if (groupType == GROUP_TYPE.material)
            {
                material_group_asset_names.Add(asset_name);
            }
        }

        /// <summary>
        /// Releases what AddGroupDependences counted for one type, then unloads zero-count bundles
        /// unless a load is still running.
        /// </summary>
        public void ReduceGroupDependences(GROUP_TYPE groupType)
        {
            if (!DelayExtractInVisiables)
                return;

            if (groupType == GROUP_TYPE.mesh)
            {
                XStreamingLoader.s_instance.ReduceDependenceCountByAssetName(mesh_group_asset_name);
            }
            if (groupType == GROUP_TYPE.material)
            {
                foreach (var item_asset_name in material_group_asset_names)
                {
                    XStreamingLoader.s_instance.ReduceDependenceCountByAssetName(item_asset_name);
                }
            }
            if (!XStreamingLoader.s_instance.loading)
                XStreamingLoader.s_instance.CheckAndUnloadDependenceCount();
        }

        /// <summary>
        /// Unknown types report false.
        /// </summary>
        bool GroupTypeLoadDone(GROUP_TYPE groupType)
        {
            if (groupType == GROUP_TYPE.mesh)
                return MeshLoadingCount <= 0;
            else if (groupType == GROUP_TYPE.material)
                return MaterialLoadingCount <= 0;
            return false;
        }

        void ReduceGroupTypeLoadingCount(GROUP_TYPE groupType)
        {
            if (groupType == GROUP_TYPE.mesh)
            {
                MeshLoadingCount--;
            }
            if (groupType == GROUP_TYPE.material)
            {
                MaterialLoadingCount--;
            }
        }

        /// <summary>
        /// Records that group groupId of groupType has arrived for this renderer, and returns true
        /// only when it was the last pending group of that type. Returns false for a renderer that
        /// is already done, a type that is already complete or a group the renderer never asked
        /// for.
        /// </summary>
        public bool CheckProgress(GROUP_TYPE groupType, int groupId)
        {
            if (handle == null)
                return false;
            if (XStreamingLoader.s_instance == null)
                return false;
            if (isDone)
                return false;
            if (GroupTypeLoadDone(groupType))
                return false;
            // Same key encoding as in Init: a material group with id 4 gives 2004.
            var id = (int)groupType * 1000 + groupId;
            var meshRefGroups = XStreamingLoader.s_instance.meshRefGroups;
            var materialRefGroups = XStreamingLoader.s_instance.materialRefGroups;
            if (meshRefGroups == null || materialRefGroups == null)
                return GroupTypeLoadDone(groupType);
            var id_index = GroupIdList.IndexOf(id);
            if (id_index < 0)
                return false;
            GroupIdList.RemoveAt(id_index);
            ReduceGroupTypeLoadingCount(groupType);

            return GroupTypeLoadDone(groupType);
        }

        /// <summary>
        /// Swaps the streamed mesh or materials of one type into the renderer's components and
        /// re-enables the renderer unless it is on the floor layer. Lookups use referenceGroupId to
        /// pick the loaded group and referenceIndex to pick an entry in that group's array.
        /// </summary>
        public void ExtractReference(GROUP_TYPE groupType, bool force = false)
        {
            if (handle == null)
                return;
            if (XStreamingLoader.s_instance == null)
                return;
            
            if (renderer == null)
                return;

            // In delayed mode, an off-screen renderer is marked as waiting and left untouched,
            // unless it is exempt or forced. The mark stays when a later group is extracted, so the
            // held-back group is restored from the invisible list.
            if (DelayExtractInVisiables && needCheckVisiable && !renderer.isVisible && !force)
            {
                //延迟提取的情况下，只提取原始对象列表中可见的引用
                waitingVisiable = true;
                return;
            }


            var meshRefGroups = XStreamingLoader.s_instance.meshRefGroups;
            var materialRefGroups = XStreamingLoader.s_instance.materialRefGroups;

            if (groupType == GROUP_TYPE.mesh)
            {
                if (meshRefGroups == null)
                    return;
                var meshId = handle.meshId;
                if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(meshId) && meshFilter)
                {
                    XStreamingMeshRefGroup group = meshRefGroups[meshId.referenceGroupId];
                    try
                    {
                        if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(meshId))
                            meshFilter.sharedMesh = group.meshes[(int)meshId.referenceIndex];
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
                // The MeshRenderer is enabled here only if it already has a material; otherwise
                // the material pass enables it.
                if (meshRenderer != null && meshRenderer.sharedMaterial != null && meshRenderer.gameObject.layer != layer_floor)
                {
                    meshRenderer.enabled = true;
                }
                // The skinned mesh is set only when material ids also exist. If the lookup fails,
                // the error is logged against the object and the method returns before enabling
                // the renderer.
                if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(meshId) && skinnedMeshRenderer && handle.materialIds != null)
                {
                    XStreamingMeshRefGroup group = meshRefGroups[meshId.referenceGroupId];
                    try
                    {
                        if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(meshId))
                            skinnedMeshRenderer.sharedMesh = group.meshes[(int)meshId.referenceIndex];
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e.ToString(), handle.gameObject);
                        return;
                    }

                    if (skinnedMeshRenderer.sharedMaterial != null && skinnedMeshRenderer.gameObject.layer != layer_floor)
                    {
                        skinnedMeshRenderer.enabled = true;
                    }
                }
            }

            if (groupType == GROUP_TYPE.material)
            {
                if (materialRefGroups == null)
                    return;
                if (meshRenderer && handle.materialIds != null)
                {
                    // The new array has one slot per material id and keeps the renderer's current
                    // material wherever an id is empty. A slot whose lookup throws is logged and
                    // left out of the array.
                    List<Material> materials = new List<Material>();
                    for (int i = 0; i < handle.materialIds.Length; i++)
                    {
                        var materialId = handle.materialIds[i];
                        // Indexing sharedMaterials by material id position requires the renderer
                        // to have at least as many material slots as there are ids.
                        Material newMaterial = meshRenderer.sharedMaterials[i];
                        if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(materialId))
                        {
                            try
                            {
                                newMaterial = materialRefGroups[materialId.referenceGroupId].materials[(int)materialId.referenceIndex];
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogError(e.ToString());
                                continue;
                            }
                        }
                        materials.Add(newMaterial);
                    }
                    if (materials.Count > 0)
                    {
                        meshRenderer.sharedMaterials = materials.ToArray();
                        if (meshRenderer.gameObject.layer != layer_floor)
                        {
                            meshRenderer.enabled = true;
                        }
                    }
                }
                if (skinnedMeshRenderer && handle.materialIds != null)
                {
                    List<Material> materials = new List<Material>();
                    for (int i = 0; i < handle.materialIds.Length; i++)
                    {
                        var materialId = handle.materialIds[i];
                        Material newMaterial = skinnedMeshRenderer.sharedMaterials[i];
                        if (!XStreamingRendererHandle.ReferenceInfo.IsNullOrEmpty(materialId))
                        {
                            newMaterial = materialRefGroups[materialId.referenceGroupId].materials[(int)materialId.referenceIndex];
                        }
                        materials.Add(newMaterial);
                    }
                    if (materials.Count > 0)
                    {
                        skinnedMeshRenderer.sharedMaterials = materials.ToArray();
                        if (skinnedMeshRenderer.gameObject.layer != layer_floor)
                        {
                            skinnedMeshRenderer.enabled = true;
                        }
                    }
                }
            }


        }
        /// <summary>
        /// Shader property id resolved once and shared by all loaders.
        /// </summary>
        public static int _DitherFadeAnimaParams_ID = Shader.PropertyToID("_DitherFadeAnimaParams");
        public static Vector4 s_temp_v4 = Vector4.zero;
        public static float FadeInDitherAnim_Duration = 1f;
        public static float FadeInDitherAnim_Delay = 0f;
        /// <summary>
        /// Starts a per-renderer dither fade-in through a property block, reading the existing
        /// block first so its other values are kept. The vector holds start time, end time, 1 and
        /// 0; with realtimeSinceStartup at 12.5 it becomes (12.5, 13.5, 1, 0).
        /// </summary>
        public void DoFadeInDitherAnim()
        {
            if (renderer == null)
                return;
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(mpb);
            float duration = 1f;
            float delay = 0f;
            s_temp_v4.x = Time.realtimeSinceStartup + delay;
            s_temp_v4.y = s_temp_v4.x + duration;
            s_temp_v4.z = 1f;
            s_temp_v4.w = 0f;
            mpb.SetVector(_DitherFadeAnimaParams_ID, s_temp_v4);
            renderer.SetPropertyBlock(mpb);
        }
    }

    /// <summary>
    /// Values start at 1 and end serves as the loop bound, so loops from 1 below end visit mesh and
    /// material.
    /// </summary>
    public enum GROUP_TYPE
    {
        mesh = 1,
        material = 2,
        end
    }

    /// <summary>
    /// A batch of loaders that a coroutine can yield. Run as a nested IEnumerator, its MoveNext
    /// stays true while any loader is unfinished and Current is null, so the caller waits frame by
    /// frame.
    /// </summary>
    public class LoaderGroup : IEnumerator
    {
        public List<AssetInternalLoader> queue = new List<AssetInternalLoader>();
        public int stepLength = 10;

        public LoaderGroup(int stepLength)
        {
            this.stepLength = stepLength;
        }

        public bool Add(AssetInternalLoader loader)
        {
            // Refuses a loader once the batch would reach stepLength, so a batch holds at most
            // stepLength minus one loaders; with 32 that is 31.
            if (queue.Count + 1 >= stepLength)
                return false;
            queue.Add(loader);
            return true;
        }

        public bool IsDone()
        {
            // An empty batch counts as done, so yielding it resumes without waiting.
            if (queue.Count <= 0)
                return true;
            return queue.All(item => item.IsDone());
        }

        public void Clear()
        {
            queue.Clear();
        }

        public object Current
        {
            get { return null; }
        }

        public void Reset()
        {
            Clear();
        }

        public bool MoveNext()
        {
            return !IsDone();
        }
    }

    /// <summary>
    /// Requests group assets 0, 1, 2 and onward for one type and scene, stopping at the first index
    /// with no bundle name or after MAX_GROUP_INDEX, so a gap in the numbering ends the preload
    /// there. These loaders are neither tracked nor counted.
    /// </summary>
    public void PreloadReferenceGroup(GROUP_TYPE groupType, string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName))
            return;

        for (int i = 0; i <= MAX_GROUP_INDEX; i++)
        {
            var item_group_name = string.Format(groupType2groupNamePattern[groupType], sceneName, i);
            if (string.IsNullOrEmpty(AssetManager.Instance.GetAssetBundleName(item_group_name)))
                break;
            AssetUtility.LoadAsset(item_group_name, groupType2CSGroupType[groupType]);
        }
    }

    public void OnStreamingSceneDestroy()
    {

    }

    /// <summary>
    /// Cancels any running load and drops its state. The raised LoadUID makes pending group
    /// callbacks ignore themselves; every bundle this loader tracked is unloaded, prefab instances
    /// are destroyed and the caches are cleared.
    /// </summary>
    public void Stop()
    {
        if (loadCoroutine != null)
        {
            s_instance.StopCoroutine(loadCoroutine);
            loadCoroutine = null;
        }
        LoadUID++;
        loading = false;
        // Nulling these lists also stops Update from extracting, because DisplayInVisiables and
        // CheckInVisiablesList both check for null.
        rendererHandleLoaders = null;
        inVisiableRendererHandleLoaders = null;
        ClearAssetBundle();
        DestroyPrefabInstantiates();
        ClearLoadReferenceGroupCache();
        prefabHandles = null;
        assetName2NestParent.Clear();
    }
}
