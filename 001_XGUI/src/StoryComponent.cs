/*
 * Loads a story prefab, either from the asset cache or through an asynchronous loader, and
 * instantiates it under this persistent object. Every path ends with onComplete, and a failure
 * sets error first. A successful instance is prepared while still inactive: audio mixer groups are
 * routed, story cameras are configured and effect quality is applied. It stays hidden until
 * ActiveStoryGameObject is called. Disabling the component clears callbacks and bloom settings,
 * detaches the local entity and releases the instance.
 */
using System.IO;
using System.Collections;
using AssetManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Audio;
using PelviZa;

public class StoryComponent : MonoBehaviour
{
    string m_AssetName;
    GameObject m_GameObject;

    public GameObject curObj => m_GameObject;

    /// <summary>
    /// Invoked on success and on failure alike, so listeners must check error to tell the two
    /// apart.
    /// </summary>
    public UnityAction onComplete;
    public UnityAction<float> onProgress;
    /// <summary>
    /// 剧情资源加载时的bloom参数
    /// </summary>
    public BloomParams bloomParams;

    /// <summary>
    /// 错误信息
    /// </summary>
    public string error { get; private set; }

    /// <summary>
    /// 加载器
    /// </summary>
    public AssetInternalLoader assetLoader { get; private set; }

    void Awake()
    {
        // Keeps the story host alive across scene loads; it goes away through Destory.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 加载剧情所需的资源
    /// </summary>
    /// <param name="assetName"></param>
    public void LoadAsset(string assetName){
        this.m_AssetName = assetName;

        if (string.IsNullOrEmpty(m_AssetName))
        {
            error = string.Format("m_AssetName is null {0}", m_AssetName);
			onComplete?.Invoke();
			return;
		}
        StartCoroutine(LoadCoroutine(assetName));
    }

    IEnumerator LoadCoroutine(string assetName){
        if (AssetCache.ContainsRawObject(assetName))
        {
            Debug.Log("剧情已经被预加载了assetName" + assetName);
            m_GameObject = AssetCache.InstantiateObject<GameObject>(assetName, transform);
            // The path is reduced to a bare name, e.g. "Story/intro_01.prefab" becomes "intro_01".
            m_GameObject.name = Path.GetFileNameWithoutExtension(assetName);
			if (m_GameObject)
			{
				InitStoryGameObject(m_GameObject);
			}
			onProgress?.Invoke(1f); //进度回调。
			onComplete?.Invoke();
			yield break;
        }

        var loader = AssetUtility.LoadAsset<GameObject>(assetName);
        assetLoader = loader;
        if (loader == null)
        {
            error = string.Format("asset is null {0}", assetName);
			onComplete?.Invoke();
			yield break;
        }

        // Reports the loader's progress once per frame until it finishes; yield return 0 waits a
        // single frame.
        while (!loader.IsDone())
        {
            onProgress?.Invoke(loader.GetProgress());
            yield return 0;
        }

        if (!string.IsNullOrEmpty(loader.Error))
        {
            error = loader.Error;
			onComplete?.Invoke();
			yield break;
        }
        m_GameObject = loader.Instantiate<GameObject>(transform);
        m_GameObject.name = Path.GetFileNameWithoutExtension(assetName);
        if (m_GameObject)
        {
            InitStoryGameObject(m_GameObject);
        }
		onProgress?.Invoke(1f); //进度回调。
		onComplete?.Invoke();
    }

    /// <summary>
    /// 修改角色的位置
    /// </summary>
    /// <param name="relative"></param>
    public void SetAttachTarget(string relative)
    {
        if (m_GameObject)
        {
            // An empty path, or one Find cannot resolve, passes null to the local entity's attach
            // target.
            Transform relativeTarget = string.IsNullOrEmpty(relative)?null: m_GameObject.transform.Find(relative);
            if (GMEntityManager.localEntity != null)
            {
                GMEntityManager.localEntity.Move_SetAttachTarget(relativeTarget);
            }
        }
    }

    void InitStoryGameObject(GameObject go)
    {
        // Kept inactive so nothing plays or renders before ActiveStoryGameObject.
        go.SetActive(false);
        // Passing true includes sources on inactive children; sources that already have a mixer
        // group are left alone.
        AudioSource[] list = go.GetComponentsInChildren<AudioSource>(true);
        foreach (AudioSource audioSource in list)
        {
            if (audioSource.outputAudioMixerGroup == null)
            {
                // The text before the first underscore picks the group, e.g. "Voice_npc01" looks
                // up "Voice". If that group is missing, or the name starts with '_', the source
                // falls back to "CGEffect".
                string[] split = audioSource.name.Split('_');
                if (!string.IsNullOrEmpty(split[0]))
                {
                    AudioMixerGroup inst = AudioManager.GetMixerGroup(split[0]);
                    if (inst)
                    {
                        audioSource.outputAudioMixerGroup = inst;
                        continue;
                    }
                }
                AudioMixerGroup cgGroup = AudioManager.GetMixerGroup("CGEffect");
                if (cgGroup)
                {
                    audioSource.outputAudioMixerGroup = cgGroup;
                }
            }
        }

        //假设第一个摄像机
        XStoryAvatarSimpleControl m_SimpleControl = go.GetComponentInChildren<XStoryAvatarSimpleControl>(true);
        // Only the first XStoryAvatarSimpleControl found is used, and each of its cameras is
        // handled.
        if (m_SimpleControl && m_SimpleControl.m_camera != null && m_SimpleControl.m_camera.Length > 0)
        {  
            foreach (Camera m_camera in m_SimpleControl.m_camera)            
            {
                UnityExtension.CloseMask(m_camera, "GUI3DX");
                StoryCameraEnv env = m_camera.TryGetComponent<StoryCameraEnv>();
                // Bloom is applied only if SetParameter or the field was set before loading
                // finished; values set later do not reach these cameras.
                if(bloomParams!= null)
                {
                    env.SetBloomParameter(bloomParams);
                }
            }
        }

        //材质全屏特效质量更改
        QualityCtrlUtilty.EffectQualityHandle(go, QualityManager.currentLevelInt);
    }

    /// <summary>
    /// 激活剧情根节点
    /// </summary>
    public void ActiveStoryGameObject()
    {
        if (m_GameObject)
        {
            m_GameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 保存剧情用的bloom参数
    /// </summary>
    /// <param name="threshold"></param>
    /// <param name="intensity"></param>
    /// <param name="blursize"></param>
    /// <param name="tonemapping"></param>
    public void SetParameter(float threshold, float intensity, float blursize, Vector3 tonemapping)
    {
        // Replaces any earlier settings; it affects only instances initialised after this call.
        bloomParams = new BloomParams() { threshold= threshold, intensity= intensity, blursize= blursize, tonemapping= tonemapping };
    }

    /// <summary>
    /// 删除剧情根节点
    /// </summary>
	public void Destory()
	{
        // Destroys the whole host object, which runs the OnDisable cleanup.
        Destroy(gameObject);
    }

    void OnDisable()
    {
        // Disabling the component is enough to release everything, so re-enabling it needs a fresh
        // LoadAsset.
        m_AssetName = null;
		onProgress = null;
		onComplete = null;
        bloomParams = null;
        if (GMEntityManager.localEntity != null)
        {
            GMEntityManager.localEntity.Move_SetAttachTarget(null);
        }

        if (m_GameObject != null)
        {
            // Instances the cache tracks are released through AssetUtility.DestroyAsset; any other
            // instance is destroyed immediately.
            if (AssetCache.ContainsInstanceObject(m_GameObject))
            {
                AssetUtility.DestroyAsset(m_GameObject);
            }
            else
            {
                DestroyImmediate(m_GameObject);
            }
            m_GameObject = null;
        }
    }
}
