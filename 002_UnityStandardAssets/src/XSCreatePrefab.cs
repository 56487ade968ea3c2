/*
 * Spawns a copy of m_RawGameObject under this object on Awake. If this object's name starts with
 * "camera" or contains "sxj", it adjusts every camera inside the copy: culling mask, bloom
 * quality, far plane and audio listeners. When m_EffectIgnoreTimeScale is set, the first particle
 * system found is advanced by unscaled time each frame. The copy is destroyed along with this
 * component.
 */
using UnityEngine;
using XImageEffects;

public class XSCreatePrefab : MonoBehaviour
{

    ///<展示预制体>
    public GameObject m_RawGameObject = null;

    private GameObject m_Inatance; //实例对象
    private ParticleSystem m_ParticleSystem; //关键ParticleSystem
    [SerializeField]
    private LayerMask m_CameraLayerMask = 0; //没有填进去0
    [SerializeField]
    private bool m_EffectIgnoreTimeScale = false; //UIEffect特效使用UnscaledDeltaTime驱动

    private void Awake()
    {
        //instance
        if (m_RawGameObject != null)
        {

            m_Inatance = Instantiate(m_RawGameObject, this.gameObject.transform);
            m_Inatance.SetActive(true);

            // The true argument includes cameras on inactive children.
            Camera[] EffectCamereArray = m_Inatance.GetComponentsInChildren<Camera>(true);
            if (name.StartsWith("camera") || name.Contains("sxj"))
            {
                foreach (var camera in EffectCamereArray)
                {
                    if (XSInterface.gameInterface != null)
                    {
                        // A non-zero serialized mask replaces the camera's mask outright; with 0
                        // the camera keeps its own mask minus the listed layers.
                        if (m_CameraLayerMask != 0)
                        {
                            camera.cullingMask = m_CameraLayerMask;
                        }
                        else
                        {
                            // 底层剔除
                            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("EtTrigger"));
                            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("ShadowsCast"));
                            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Entity"));
                            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
                            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("GMEntityLayer"));
                        }

                        // 处理特效相机没有Bloom
                        if (camera.GetComponent<Bloom>() != null)
                        {
                            XSInterface.gameInterface.SetBloomQuality(camera.gameObject, true);
                        }
                    }

                    // The far plane and listener removal apply even without the host interface.
                    camera.farClipPlane = 10000f;

                    foreach (var comp in camera.GetComponents<Component>())
                    {
                        if (comp is AudioListener)
                        {
                            // Removing the listeners means the spawned copy brings no
                            // AudioListener of its own.
                            Destroy(comp);
                        }
                    }
                }
            }

            if (m_EffectIgnoreTimeScale)
            {
                m_ParticleSystem = m_Inatance.GetComponentInChildren<ParticleSystem>();
            }
        }
    }

    ///<scale influenced>
    private void Update()
    {
        if (m_EffectIgnoreTimeScale && m_ParticleSystem)
        {
            // withChildren true, restart false: the system and its children advance by the real
            // frame time, so they keep moving when Time.timeScale is 0 or small.
            m_ParticleSystem.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }

    ///<destory>
    private void OnDestroy()
    {
        if (m_Inatance != null)
        {
            Destroy(m_Inatance);
        }
    }
}
