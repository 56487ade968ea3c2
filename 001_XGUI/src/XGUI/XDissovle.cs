/*
 * A mesh effect that, when turned on, gives its Graphic a dissolve material built from a looked-up
 * shader and uses DOTween to drive the material's _DissolvePower from 0 to 1 over the duration.
 * The setters push the noise texture, colours and thresholds into that material once it exists.
 * ModifyMesh writes the sprite's outer UV rectangle into uv1 of the first four vertices, and Start
 * enables the canvas TexCoord1 channel so that uv1 reaches the shader.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;


namespace XGUI
{
    /// <summary>
    /// 材料消融特效脚本
    /// </summary>
    public class XDissovle : BaseMeshEffect
    {
        [SerializeField]
        private Sprite sprite;//消融噪声图
        public Sprite pSprite
        {
            // Before Start the value is only stored, and Start applies it later. Once the material
            // exists, a non-null sprite is needed because its texture is read here.
            set
            {
                sprite = value;
                if (material != null)
                {
                    material.SetTexture("_DissolveTex", sprite.texture);
                }
            }
        }
        [SerializeField] private float m_Duration = 1f;
        //消溶边界颜色
        [SerializeField]
        private Color DissolvEdgeColor;

        public Color pDissolvEdgeColor
        {
            set
            {
                DissolvEdgeColor = value;
                if (material != null)
                {
                    material.SetColor("_DissolvEdgeColor", DissolvEdgeColor);
                }
            }
        }

        //边界颜色
        [SerializeField]
        private Color EdgeColor;

        public Color pEdgeColor
        {
            set
            {
                EdgeColor = value;
                if (material != null)
                {
                    material.SetColor("_EdgeColor", EdgeColor);
                }
            }
        }



        /// <summary>
        /// A separate material for each instance, created in Start; it stays null until then, or
        /// when the shader is not found.
        /// </summary>
        private Material material;



        //消溶范围数值1（边界阈值）
        [SerializeField]
        private float DissolveFactor1;

        public float pDissolveFactor1
        {
            set
            {
                DissolveFactor1 = value;
                if (material != null)
                {
                    material.SetFloat("_DissolveFactor1", DissolveFactor1);
                }
            }
        }

        //消溶范围数值2（实体消融阈值）
        [SerializeField]
        private float DissolveFactor2;

        public float pDissolveFactor2
        {
            set
            {
                DissolveFactor2 = value;
                if (material != null)
                {
                    material.SetFloat("_DissolveFactor2", DissolveFactor2);
                }
            }
        }


        private Tween tween;

        [SerializeField]
        private bool m_IsOn;
        /// <summary>
        /// Each time this turns on, the tween restarts from 0.
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { m_IsOn = value; DissovleIsOn(); } }

        public float duration { get { return m_Duration; } set { m_Duration = value; } }

        protected override void Start()
        {
            if (graphic && graphic.canvas)
                graphic.canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1;

            Shader shader = XShader.GetShader("X_Shader/G_GUI/Dissovle");
            if (shader != null)
            {
                material = new Material(shader);
                // Parameters are pushed only when a sprite is set; otherwise the material keeps
                // the shader defaults until a setter runs.
                if (sprite != null)
                {
                    material.SetTexture("_DissolveTex", sprite.texture);
                    material.SetColor("_DissolvEdgeColor", DissolvEdgeColor);
                    material.SetColor("_EdgeColor", EdgeColor);
                    material.SetFloat("_DissolveFactor1", DissolveFactor1);
                    material.SetFloat("_DissolveFactor2", DissolveFactor2);
                }
                // Applies the serialized isOn state after the material exists.
                DissovleIsOn();
            }


        }

        void Update()
        {

        }

        private void DissovleIsOn()
        {
            // The previous tween is killed so that two tweens never write the power at once.
            if (tween != null)
                tween.Kill();
            // Turning off assigns null, which hands the Graphic back its default material.
            graphic.material = m_IsOn ? material : null;
            if (m_IsOn)
            {
                tween = DOVirtual.Float(0, 1, m_Duration, (x) =>
                {
                    // graphic.material is the dissolve material assigned just above, so x from 0
                    // to 1 drives the dissolve.
                    graphic.material.SetFloat("_DissolvePower", x);
                });
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            //未激活且graphic不为空，或者不是运行状态的时候返回。
            if (!IsActive() && graphic != null || !Application.isPlaying)
                return;
            // Because && binds tighter than ||, this returns when the component is inactive with a
            // graphic, or whenever the game is not playing.
            int vertexCount = vh.currentVertCount;
            // Create uiVertex # the VertexHelper's vertexCount   
            UIVertex vertex = new UIVertex();

            // Holds the sprite's (xMin, yMin, xMax, yMax) within its texture, or all zeros when
            // there is no sprite.
            Vector4 uvMask = sprite != null ? DataUtility.GetOuterUV(sprite) : Vector4.zero;

            // 循环顶点数组
            for (int i = 0; i < vertexCount; i++)
            {
                // 取 i 号顶点的信息到 UIVertex 中   
                vh.PopulateUIVertex(ref vertex, i);
                // 判断是四个顶点中哪一个的信息，因为Image是个四边形   
                // 左下角顶点   
                if (i == 0)
                {
                    // 对UIVertex的uv1赋值   
                    vertex.uv1.Set(uvMask.x, uvMask.y);
                }      // 左上角顶点   
                else if (i == 1)
                {
                    // With uvMask (0.25, 0.5, 0.5, 0.75), vertex 1 gets uv1 (0.25, 0.75). Vertices
                    // beyond index 3 are written back with the uv1 they already had.
                    vertex.uv1.Set(uvMask.x, uvMask.w);
                }      // 右上角顶点   
                else if (i == 2)
                {
                    vertex.uv1.Set(uvMask.z, uvMask.w);
                }      // 右下角顶点   
                else if (i == 3)
                {
                    vertex.uv1.Set(uvMask.z, uvMask.y);
                }
                // 设置 i 号顶点为刚才设置好的   
                vh.SetUIVertex(vertex,i);
            }
        }
        protected override void OnDestroy()
        {
            // The tween is killed so its callback no longer touches the graphic after destruction.
            if (tween != null)
                tween.Kill();
        }
    }
}
