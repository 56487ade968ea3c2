/*
 * Drives a shader-based move or fade effect on UI graphics. Start calls InitMaterial:
 * CheckMaterial gives this Graphic, and optionally its children, a material built from the
 * SimpleTween shader, and UpdateTweenMaterial writes the serialized speeds, offsets and frequency
 * into it. Components with the same GroupName share one material through the static s_Materials,
 * so a value set on one changes every graphic in that group. Before Start runs, the setters only
 * store their field; Start applies the values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelneRo;

namespace XGUI
{
    /// <summary>
    /// 简单动画 仅仅前提供水平或者垂直移动 
    /// </summary>
    public class XSimpleTween : MonoBehaviour
    {
        /// <summary>
        /// Shared with every component in the same group through s_Materials, not owned by this
        /// component; null until CheckMaterial succeeds.
        /// </summary>
        private Material material;

        [SerializeField]
        private string m_GroupName;

        public string GroupName
        {
            get { return m_GroupName; }
            set 
            {
                m_GroupName = value;
            }
        }

        public enum TweenType
        {
            //水平移动 垂直居中
            MoveX = 0,
            //垂直移动 水平居中
            MoveY = 1,
            //默认颜色渐变
            Fade = 2,
        }
        //简单动画类型
        [SerializeField]
        private TweenType m_TweenType = TweenType.MoveX;

        [SerializeField]
        private Graphic m_Graphic;

        /// <summary>
        /// Looks the Graphic up again through UnityExtension.TryGetComponent on every read and
        /// overwrites m_Graphic with the result.
        /// </summary>
        public Graphic graphic
        {
            get
            {
                m_Graphic = UnityExtension.TryGetComponent<Graphic>(gameObject);
                return m_Graphic;
            }
        }

        /// <summary>
        /// 是否包含子集
        /// </summary>
        [SerializeField]
        private bool m_IncludeChild = true;

        //动画类型
        public TweenType tweenType
        {
            // Does not store m_TweenType; it only zeroes the other channel's speed through its
            // setter, so the change reaches the material: Fade sets speedMove to 0, while MoveX
            // and MoveY set speedFade to 0.
            set
            {
                switch (value)
                {
                    case TweenType.Fade:
                        speedMove = 0;
                        break;
                    case TweenType.MoveX:
                        speedFade = 0;
                        break;
                    case TweenType.MoveY:
                        speedFade = 0;
                        break;
                }
            }
        }

        [SerializeField]
        private float m_OffsetX;

        public float offsetX
        {
            set {
                m_OffsetX = value;
                if (material != null)
                { 
                    material.SetFloat("_ArangeX", m_OffsetX);
                }
            }
        }

        [SerializeField]
        private float m_OffsetY;

        public float offsetY
        {
            set
            {
                m_OffsetY = value;
                if (material != null)
                {
                    material.SetFloat("_ArangeY", m_OffsetY);
                }
            }
        }

        /// <summary>
        /// 移动速度
        /// </summary>
        [SerializeField]
        private float m_SpeedMove;

        public float speedMove
        {
            set {
                m_SpeedMove = value;
                if (material != null)
                {
                    material.SetFloat("_SpeedMove", m_SpeedMove);
                }
            }
        }
        //透明速度
        [SerializeField]
        private float m_SpeedFade;

        public float speedFade
        {
            set {
                m_SpeedFade = value;
                if (material != null)
                {
                    material.SetFloat("_SpeedFade", m_SpeedFade);
                }
            }
        }

        [SerializeField]
        private float m_Frequency;

        /// <summary>
        /// 频率
        /// </summary>
        public float frequency{
            set
            {
                m_Frequency=value;
                if(material!=null){
                    material.SetFloat("_Frequency",m_Frequency);
                }
             }
        }


        void Start()
        {
            InitMaterial();
        }

        /// <summary>
        /// 给相关图片的shader材质参数生成同一个材质,以免引起DrawCall增加
        /// </summary>
        /// <returns></returns>
        Material GenNewMaterial()
        {
            Material sharedMaterial = null;
            // A cached material that Unity has destroyed, or that IsNull reports gone, is dropped
            // so a fresh one is built under the same key.
            if (s_Materials.TryGetValue(m_GroupName, out sharedMaterial))
            {
                if (sharedMaterial == null || sharedMaterial.IsNull())
                {
                    s_Materials.Remove(m_GroupName);
                }
            }

            // If the shader is not found, null is returned and nothing is cached, so a later call
            // will try again.
            if (sharedMaterial == null)
            {
                var shader = XShader.GetShader("X_Shader/G_GUI/SimpleTween");

                if(shader != null)
                {
                    sharedMaterial = new Material(shader);
                    sharedMaterial.name = m_GroupName;
                    // Adding cannot hit a duplicate key, because a valid cached entry returns
                    // above and a stale one was removed.
                    s_Materials.Add(m_GroupName, sharedMaterial);
                }
            }

            return sharedMaterial;
        }

        /// <summary>
        /// 检查材料是否都正常
        /// </summary>
        void CheckMaterial()
        {
            // An empty name would leave nothing to key the shared dictionary on (a null key would
            // throw in TryGetValue), so the component gets no material and its setters only store
            // fields.
            if (string.IsNullOrEmpty(m_GroupName))
            {
                Debug.LogError("XImageSequence::CheckMaterial m_GroupName IsNullOrEmpty");
                return;
            }
            //存储共享材料对象
            if (material == null)
            {
                // Runs only while this component has no material, so the lookup and assignment
                // happen once per component unless creation failed.
                material = GenNewMaterial();
                //材料赋值给具体的图片
                graphic.material = material;
                if (m_IncludeChild)
                {
                    // The search includes inactive children and the Graphic on this object itself.
                    Graphic[] childs = gameObject.GetComponentsInChildren<Graphic>(true);
                    foreach (var child in childs)
                    {
                        child.material = material;
                    }
                }
            }
        }

        void InitMaterial()
        {
            CheckMaterial();
            UpdateTweenMaterial();
        }

        /// <summary>
        /// Pushes all five values at once, because setters called before the material existed only
        /// stored their fields.
        /// </summary>
        void UpdateTweenMaterial()
        {
            if (material == null)
                return;
            //移动速度
            material.SetFloat("_SpeedMove", m_SpeedMove);
            //透明速度
            material.SetFloat("_SpeedFade", m_SpeedFade);
            material.SetFloat("_ArangeX", m_OffsetX);
            material.SetFloat("_ArangeY", m_OffsetY);
            material.SetFloat("_Frequency", m_Frequency);
        }

        /// <summary>
        /// 通过组名相同的图片共享材质
        /// </summary>
        static Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();
    }
}
