/*
 * Visualizes area queries from PelviZaAreaUtility by running a rectangle, circle or fan query from
 * this object's position and yaw. It outlines the shape with a LineRenderer and marks each hit
 * entity with a flat unit-circle mesh. With simulate on, Update re-runs the query and redraws
 * every frame. With it off, the shape follows the utility's last stored query, and the hit
 * positions captured by Draw() fade out until the line is hidden. A static material and mesh are
 * shared by every instance, while each instance keeps its own MaterialPropertyBlock for marker
 * colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
    public class EntityTargetDraw : MonoBehaviour
    {
        /// <summary>
        /// Circle query radius; outside simulate, DrawCircle overwrites it with
        /// PelviZaAreaUtility.circleRadius.
        /// </summary>
        [Range(0, 100)]
        public float circleRadius = 1;

        /// <summary>
        /// rectWidth is centred across the facing direction and rectHeight runs forward from the
        /// origin point; DrawRectangle overwrites both from PelviZaAreaUtility outside simulate.
        /// </summary>
        [Space(20)]
        public float rectWidth = 1;

        public float rectHeight = 4;

        /// <summary>
        /// The fan's opening angle is split evenly either side of its facing direction; Drawfan
        /// overwrites radius, angle and offset from PelviZaAreaUtility outside simulate.
        /// </summary>
        [Space(20)]
        [Range(0, 100)]
        public float fanRadius = 1;

        [Range(0, 360)]
        public float fanAngle = 5;

        /// <summary>
        /// True re-queries and redraws in Update each frame from this component's fields; false
        /// makes the Draw methods use PelviZaAreaUtility's stored query and lets Update fade the
        /// last captured markers.
        /// </summary>
        public bool simulate;

        /// <summary>
        /// 绘制器
        /// </summary>
        private LineRenderer m_LineRenderer;

        /// <summary>
        /// 触发器坐标
        /// </summary>
        private Transform m_Transform;

        /// <summary>
        /// 区域类型
        /// </summary>
        public AreaType areaType = AreaType.Rect;

        /// <summary>
        /// Chooses both the PelviZaAreaUtility query and the Draw method used by Update and
        /// TestDraw, while Draw() chooses by PelviZaAreaUtility.areaType instead.
        /// </summary>
        public enum AreaType
        {
            Rect = 0,
            Circle = 1,
            Fan = 2
        }


        /// <summary>
        /// 目标
        /// </summary>
        public Transform target;

        /// <summary>
        /// 圆型攻击计算偏移距离
        /// </summary>
        [Range(0, 100)]
        public float circleOffsetDis;

        /// <summary>
        /// 圆形攻击计算偏移角度
        /// </summary>
        [Range(0, 360)]
        public float circleOffsetAngle;

        /// <summary>
        /// 矩形攻击计算偏移角度
        /// </summary>
        public float rectOffsetAngle;

        /// <summary>
        /// 扇形形攻击计算偏移角度
        /// </summary>
        [Range(0, 360)]
        public float fanOffsetAngle;

        /// <summary>
        /// Per-instance colour and cull values passed to every Graphics.DrawMesh call, so fading
        /// one component's markers leaves the shared material unchanged.
        /// </summary>
        private MaterialPropertyBlock m_MaterialPropertyBlock;

        /// <summary>
        /// Marker fade level: Draw() resets it to 0.5 and Update lowers it by 0.2 per second
        /// outside simulate, so markers vanish after 0.5 / 0.2 = 2.5 seconds.
        /// </summary>
        public float alpha = 0.5f;

        /// <summary>
        /// Created lazily on first access from the LineRenderer got through TryGetComponent on this
        /// object, then set to world space, 0.1 width, half-transparent red and the shared
        /// material; it reads m_Transform, so it must not be used before Awake.
        /// </summary>
        public LineRenderer lineRenderer
        {
            get
            {
                if (m_LineRenderer == null)
                {
                    m_LineRenderer = m_Transform.gameObject.TryGetComponent<LineRenderer>();
                    m_LineRenderer.startColor = m_LineRenderer.endColor = new Color(1f,0f,0f,0.5f);
                    m_LineRenderer.sharedMaterial = GetMaterial();
                    m_LineRenderer.useWorldSpace = true;
                    m_LineRenderer.startWidth = 0.1f;
                    m_LineRenderer.endWidth = 0.1f;
                }

                return m_LineRenderer;
            }
        }

        /// <summary>
        /// Caches the transform that lineRenderer depends on and gives the property block its
        /// starting half-transparent red.
        /// </summary>
        void Awake()
        {
            m_Transform = transform;
            //LineRenderer每个发射器之间单独显示
            m_MaterialPropertyBlock = new MaterialPropertyBlock();
            m_MaterialPropertyBlock.SetColor("_Color", new Color(1, 0, 0, 0.5f));
            m_MaterialPropertyBlock.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Back);
        }
        private static Material lineMaterial;
        /// <summary>
        /// Builds the shared material once from the built-in Hidden/Internal-Colored shader, with
        /// alpha blending (source alpha, one minus source alpha) and culling off; later calls
        /// return the cached instance.
        /// </summary>
        private static Material GetMaterial()
        {
            if (!lineMaterial)
            {
                lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
                lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
                lineMaterial.SetInt("_ZWrite", 1);
                lineMaterial.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Disabled);
            }
            return lineMaterial;
        }
        private static Mesh circleMesh;
        /// <summary>
        /// Builds once a circle of radius 1 in the XZ plane centred on the origin, so DrawMesh
        /// places it centred on each entity.
        /// </summary>
        private static Mesh GetCircleMesh()
        {
            if (!circleMesh)
            {
                List<Vector3> vertices = new List<Vector3>();
                int pieceNum = 20;
                float angle = 360F / pieceNum;
                Vector3 vec = Vector3.forward;
                // 21 points 18 degrees apart starting at forward; the last point repeats the first
                // at 360 degrees.
                for (int i = 0; i <= pieceNum; i++)
                {
                    Vector3 point = Quaternion.Euler(0, angle * i, 0) * vec * 1 + Vector3.zero;
                    vertices.Add(point);
                }
                Mesh mesh = new Mesh();
                // Triangles fan out from vertex 0 on the rim: 21 vertices give 19 triangles
                // (0,1,2), (0,2,3) ... (0,19,20), which cover the convex 20-sided polygon.
                int triangleNum = vertices.Count - 2;
                int[] triangles = new int[3 * (triangleNum)];
                for (int i = 0; i < triangleNum; i++)
                {
                    triangles[3 * i] = 0;
                    triangles[3 * i + 1] = i + 1;
                    triangles[3 * i + 2] = i + 2;
                }
                mesh.vertices = vertices.ToArray();
                mesh.triangles = triangles;

                circleMesh = mesh;
            }
            return circleMesh;
        }
        /// <summary>
        /// In simulate mode this queries, outlines and marks the current hits; otherwise it fades
        /// out the snapshot taken by Draw().
        /// </summary>
        void Update()
        {
            if (simulate)
            {
                // Re-enables the line and restores 0.5 alpha after an earlier fade hid it.
                if (!lineRenderer.enabled)
                {
                    m_MaterialPropertyBlock.SetColor("_Color", new Color(1, 0, 0, 0.5f));
                    lineRenderer.enabled = true;
                    lineRenderer.startColor = lineRenderer.endColor = new Color(1, 0, 0, 0.5f);
                }
                // The query runs before the marker loop so PelviZaAreaUtility.entityIds holds this
                // frame's hits; only the yaw is passed, so pitch and roll of the object do not
                // tilt the area.
                var point = transform.position;
                var targetAngle = transform.eulerAngles.y/*区域相对于自身的正前方偏移的角度*/;
                //计算方框内的实体
                if (areaType == AreaType.Rect)
                {
                    PelviZaAreaUtility.GetAreaRectEntitys(point.x, point.y, point.z, targetAngle, rectWidth, rectHeight, rectOffsetAngle);
                }
                //计算圆内的实体
                else if (areaType == AreaType.Circle)
                {
                    PelviZaAreaUtility.GetAreaCircleEntitys(point.x, point.y, point.z, targetAngle, circleRadius, circleOffsetDis,circleOffsetAngle);
                }
                //计算扇形的实体
                else if (areaType == AreaType.Fan)
                {
                    PelviZaAreaUtility.GetAreaFanEntitys(point.x, point.y, point.z, targetAngle, fanRadius, fanAngle, fanOffsetAngle);
                }


                // With simulate on, each Draw method uses this component's fields and transform,
                // or target when one is set, rather than the stored query.
                if (areaType == AreaType.Rect)
                {
                    DrawRectangle();
                }
                //绘制圆形
                else if (areaType == AreaType.Circle)
                {
                    DrawCircle();
                }
                //绘制扇形
                else if (areaType == AreaType.Fan)
                {
                    Drawfan();
                }
            }
            if (simulate)
            {
                // Graphics.DrawMesh renders only for the current frame, so markers are resubmitted
                // every frame; ids with no live entity are skipped.
                foreach (var item in PelviZaAreaUtility.entityIds)
                {
                    GMEntity gmEntity = GMEntityManager.GetEntity(item);
                    if (gmEntity != null)
                    {
                        Graphics.DrawMesh(GetCircleMesh(), gmEntity.transform.position, gmEntity.transform.rotation,GetMaterial(),0,null,0,m_MaterialPropertyBlock);
                    }
                }
            }
            else
            {
                // alpha and the line colour's alpha both drop by 0.2 per second but are tracked
                // separately; the line starts from whatever colour it had, 0.5 alpha after Draw().
                alpha -= Time.deltaTime*0.2f;
                var col = lineRenderer.startColor;
                col.a -= Time.deltaTime * 0.2f;
                lineRenderer.startColor = lineRenderer.endColor = col;
                // Markers stay at the positions captured by Draw(), so they do not follow entities
                // that moved afterwards, and all share the current alpha.
                foreach (var item in m_DrawEntityPos)
                {
                    var col1 = m_MaterialPropertyBlock.GetColor("_Color");
                    col1.a = alpha;
                    m_MaterialPropertyBlock.SetColor("_Color", col1);
                    Graphics.DrawMesh(GetCircleMesh(), item, Quaternion.identity, GetMaterial(), 0,null,0, m_MaterialPropertyBlock);
                }
                // Once faded, the snapshot is dropped and the line hidden; alpha keeps falling on
                // later frames and only Draw() sets it back.
                if(alpha <= 0.0f)
                {
                    m_DrawEntityPos.Clear();
                    lineRenderer.enabled = false;
                }
            }
        }

        /// <summary>
        /// Runs the query from this component's settings, then Draw() captures its hits. The shape
        /// is drawn twice: first from the local fields, then from PelviZaAreaUtility's.
        /// </summary>
        public void TestDraw()
        {
            var point = transform.position;
            var targetAngle = transform.eulerAngles.y/*区域相对于自身的正前方偏移的角度*/;
            //计算方框内的实体
            if (areaType == AreaType.Rect)
            {
                PelviZaAreaUtility.GetAreaRectEntitys(point.x, point.y, point.z, targetAngle, rectWidth, rectHeight, rectOffsetAngle);
            }
            //计算圆内的实体
            else if (areaType == AreaType.Circle)
            {
                PelviZaAreaUtility.GetAreaCircleEntitys(point.x, point.y, point.z, targetAngle, circleRadius, circleOffsetDis,circleOffsetAngle);
            }
            //计算扇形的实体
            else if (areaType == AreaType.Fan)
            {
                PelviZaAreaUtility.GetAreaFanEntitys(point.x, point.y, point.z, targetAngle, fanRadius, fanAngle, fanOffsetAngle);
            }


            if (areaType == AreaType.Rect)
            {
                DrawRectangle();
            }
            //绘制圆形
            else if (areaType == AreaType.Circle)
            {
                DrawCircle();
            }
            //绘制扇形
            else if (areaType == AreaType.Fan)
            {
                Drawfan();
            }

            Draw();
        }
        /// <summary>
        /// Snapshot of hit entity positions taken by Draw(); replaced on each Draw() and cleared
        /// when the fade in Update ends.
        /// </summary>
        private List<Vector3> m_DrawEntityPos = new List<Vector3>();
        /// <summary>
        /// Restarts the fade at 0.5 alpha, copies the positions of every live entity in
        /// PelviZaAreaUtility.entityIds, then outlines the shape named by
        /// PelviZaAreaUtility.areaType; it should follow a query that has filled the utility's
        /// results.
        /// </summary>
        public void Draw()
        {
            alpha = 0.5f;
            m_MaterialPropertyBlock.SetColor("_Color", new Color(1, 0, 0, 0.5f));
            lineRenderer.enabled = true;
            lineRenderer.startColor = lineRenderer.endColor = new Color(1, 0, 0, 0.5f);
            if (m_DrawEntityPos.Count > 0)
            {
                m_DrawEntityPos.Clear();
            }
            foreach (var item in PelviZaAreaUtility.entityIds)
            {
                GMEntity gmEntity = GMEntityManager.GetEntity(item);
                if (gmEntity != null)
                {
                    m_DrawEntityPos.Add(gmEntity.transform.position);
                }

            }
            //绘制矩形
            if (PelviZaAreaUtility.areaType == PelviZaAreaUtility.AreaType.Rect)
            {
                DrawRectangle();
            }
            //绘制圆形
            else if (PelviZaAreaUtility.areaType == PelviZaAreaUtility.AreaType.Circle)
            {
                DrawCircle();
            }
            //绘制扇形
            else if (PelviZaAreaUtility.areaType == PelviZaAreaUtility.AreaType.Fan)
            {
                Drawfan();
            }
        }
        /// <summary>
        /// Outlines a closed rectangle with 5 points, the fifth repeating the first, with the near
        /// edge centred on the origin and the far edge rectHeight ahead. For example, at the origin
        /// with yaw 0, width 1 and height 4, the corners are (-0.5,0,0), (-0.5,0,4), (0.5,0,4) and
        /// (0.5,0,0).
        /// </summary>
        public void DrawRectangle()
        {
            // In simulate mode the shape is anchored to target when one is assigned, otherwise to
            // this object; DrawCircle and Drawfan choose the same way.
            var pTransform = (target!=null) ? target : m_Transform;
            //矩形攻击计算偏移角度
            var y = pTransform.eulerAngles.y + rectOffsetAngle;
            var dirZ = Quaternion.AngleAxis(y, Vector3.up) * Vector3.forward;
            var dirX = Quaternion.AngleAxis(y, Vector3.up) * Vector3.right;
            var point = pTransform.position;
            // Outside simulate mode the shape follows the last query stored in PelviZaAreaUtility
            // and overwrites the inspector values with it.
            if (!simulate)
            {
                rectWidth = PelviZaAreaUtility.rectWidth;
                rectHeight = PelviZaAreaUtility.rectHeight;
                dirZ = Quaternion.AngleAxis(PelviZaAreaUtility.targetAngle+PelviZaAreaUtility.rectOffsetAngle, Vector3.up) * Vector3.forward;
                dirX = Quaternion.AngleAxis(PelviZaAreaUtility.targetAngle + PelviZaAreaUtility.rectOffsetAngle, Vector3.up) * Vector3.right;
                point = PelviZaAreaUtility.targetPoint;
            }
            lineRenderer.positionCount = 5;
            lineRenderer.SetPosition(0, point - dirX * rectWidth * 0.5f);
            lineRenderer.SetPosition(1, point - dirX * rectWidth * 0.5f + dirZ * rectHeight);
            lineRenderer.SetPosition(2, point + dirX * rectWidth * 0.5f + dirZ * rectHeight);
            lineRenderer.SetPosition(3, point + dirX * rectWidth * 0.5f);
            lineRenderer.SetPosition(4, point - dirX * rectWidth * 0.5f);
        }

        /// <summary>
        /// Outlines a circle with 21 points 18 degrees apart, the last closing the loop onto the
        /// first. In simulate mode the centre sits circleOffsetDis along yaw plus
        /// circleOffsetAngle, so yaw 0, offset 2 and angle 90 put it 2 units along +X.
        /// </summary>
        public void DrawCircle()
        {
            var pTransform = (target != null) ? target : m_Transform;
            //圆改偏移角度
            var y = pTransform.eulerAngles.y + circleOffsetAngle;
            //圆心
            Vector3 center = pTransform.position + Quaternion.AngleAxis(y, Vector3.up) * Vector3.forward * circleOffsetDis;
            // Outside simulate the stored targetPoint is used directly as the centre and
            // circleOffsetDis is not added.
            if (!simulate) 
            {
                center = PelviZaAreaUtility.targetPoint;
                circleRadius = PelviZaAreaUtility.circleRadius; 
                circleOffsetAngle = PelviZaAreaUtility.circleOffsetAngle; 
            }
            int pieceNum = 20;
            float angle = 360F / pieceNum;
            // The starting rim direction only moves where the points begin; outside simulate it
            // comes from the stored yaw plus circleOffsetAngle.
            Vector3 vec = pTransform.forward;
            if (!simulate)
            {
                vec = Quaternion.AngleAxis(circleOffsetAngle + PelviZaAreaUtility.targetAngle, Vector3.up) * Vector3.forward;
            }
            lineRenderer.positionCount = pieceNum + 1;
            for (int i = 0; i <= pieceNum; i++)
            {
                Vector3 point = Quaternion.Euler(0, angle * i, 0) * vec * circleRadius + center;
                lineRenderer.SetPosition(i, point);
            }
        }

        /// <summary>
        /// Outlines a fan as a closed path that runs from the centre along the arc and back to the
        /// centre.
        /// </summary>
        public void Drawfan()
        {
            // The inspector values are overwritten first, so the small-angle check below tests the
            // stored query's angle.
            if (!simulate)
            {
                fanAngle = PelviZaAreaUtility.fanAngle;
                fanRadius = PelviZaAreaUtility.fanRadius;
                fanOffsetAngle = PelviZaAreaUtility.fanOffsetAngle;
            }
            // Below 1 degree, pieceNum would be 0 and diffAngle would divide by zero, so
            // the fan is skipped.
            if (fanAngle < 1f)
            {
                return;
            }
            var pTransform = (target != null) ? target : m_Transform;
            //扇形起始形点
            Vector3 centor = pTransform.position;
            //扇形自己偏移角度
            var pcenterAngle = pTransform.eulerAngles.y;
            // Outside simulate the fan starts at the stored targetPoint with the stored yaw. The
            // arc gets one segment per whole degree, capped at 200, so a 5.5 degree fan gets 5
            // segments 1.1 degrees apart and a 300 degree fan gets 200 segments 1.5 degrees apart.
            if (!simulate)
            {
                centor = PelviZaAreaUtility.targetPoint;
                pcenterAngle = PelviZaAreaUtility.targetAngle;
            }
            //圆弧段数
            int pieceNum = Mathf.Min((int)fanAngle, 200);
            //圆弧平均落点角度
            float diffAngle = fanAngle / pieceNum;
            //扇形方向向量
            Vector3 vec = Quaternion.AngleAxis(pcenterAngle + fanOffsetAngle, Vector3.up) * Vector3.forward;
            //设置LineRenderer线渲染器数量
            lineRenderer.positionCount = pieceNum + 3;
            //设置线段的第一个点和最后一个点
            lineRenderer.SetPosition(0, centor);
            // The first and last points are both the centre. pieceNum + 1 arc points sit in
            // between, starting at -fanAngle/2 and spaced fanAngle/pieceNum apart. For example, a
            // 90 degree fan has 93 points, 91 of them on the arc, spanning -45 to +45 degrees.
            lineRenderer.SetPosition(pieceNum + 2, centor);
            for (int i = 1; i <= pieceNum + 1; i++)
            {
                //设置圆弧上点的坐标
                Vector3 point = Quaternion.Euler(0, -fanAngle / 2.0f + diffAngle * (i - 1), 0) * vec * fanRadius + centor;
                lineRenderer.SetPosition(i, point);
            }
        }
    }
}
