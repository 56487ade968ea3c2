/*
 * Marks a one-way jump spot on the navmesh and, every frame, fires the trigger-enter callback of
 * the local entity or of auto-task robot entities once each time their position comes inside its
 * collider bounds. Awake registers the component in the shared static map by config code, sets up
 * the required OffMeshLink, tag and layer, and loads curves from the sport library when a curve id
 * is set; OnEnable reloads them. CurveMove and the gizmo drawing share the curve fields and map a
 * normalized time to a world position, either from forward, right and up curves (Normal) or from
 * three per-axis curves placed in the jump's frame (D3). Resert clears all six curves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(OffMeshLink))]
    [ExecuteInEditMode]
    public class AutoJumpPoint : MonoBehaviour
    {
        public enum CurveType
        {
            Normal,
            D3
        }
        /// <summary>
        /// Shared by every instance and keyed by config code; entries are added in Awake and
        /// removed in OnDestroy.
        /// </summary>
        public static Dictionary<int, AutoJumpPoint> JumpPoints = new Dictionary<int, AutoJumpPoint>();
        private OffMeshLink nvOffLink;
        [SerializeField] private int m_ConfigCode;
        [SerializeField] private bool m_IsUseCurve;

        [SerializeField] private Vector3 m_StartPos = Vector3.zero;
        [SerializeField] private Vector3 m_TargetPos = Vector3.zero;
        [SerializeField] private CurveType m_CurveType;
        [SerializeField] private bool m_IsRecordCurve;
        [SerializeField]
        private int m_CurveId = -1;

        public int configCode
        {
            get { return m_ConfigCode; }
            set { m_ConfigCode = value; }
        }

        public bool isUseCurve
        {
            get { return m_IsUseCurve; }
            set { m_IsUseCurve = value; }
        }
        public Vector3 startPos
        {
            get { return m_StartPos; }
            set { m_StartPos = value; }
        }
        public Vector3 targetPos
        {
            get { return m_TargetPos; }
            set { m_TargetPos = value; }
        }

        public CurveType curveType
        {
            get { return m_CurveType; }
            set { m_CurveType = value; }
        }

        public bool isRecordCurve
        {
            get { return m_IsRecordCurve; }
            set { m_IsRecordCurve = value; }
        }

        public int curveId
        {
            get { return m_CurveId; }
            set { m_CurveId = value; }
        }
        
        /// <summary>
        /// Per-axis scale on the right and up offsets in Normal mode and on the whole local
        /// position in D3 mode; for example (-1,1,1) flips a sideways arc to the other side.
        /// </summary>
        public Vector3 mirror = Vector3.one;
        public bool drawGizmos = true;

        private bool isPlayerEnter;
        /// <summary>
        /// Ids of entities whose position was inside the bounds on the last check; a key's presence
        /// is what matters, and it stops the enter callback from firing again every frame while the
        /// entity stays inside.
        /// </summary>
        private Dictionary<int, bool> isPlayerEnterDic = new Dictionary<int, bool>();
        void Awake()
        {
            // Keyed by the config code at Awake; a second point with the same code replaces the
            // first, and changing configCode later makes OnDestroy remove the wrong key.
            JumpPoints[configCode] = this;
            nvOffLink = gameObject.GetComponent<OffMeshLink>();
            if (nvOffLink != null)
            {
                // Walkable area and one direction only, so agents may take the link from its start
                // to its end but not back; UpdatePositions refreshes the link's endpoints.
                nvOffLink.area = NavMesh.GetAreaFromName("Walkable");
                nvOffLink.biDirectional = false;
                nvOffLink.UpdatePositions();
            }
            gameObject.tag = "SkipGate";
            gameObject.layer = LayerMask.NameToLayer("JumpPoint");
            
            if (m_CurveId != -1)
            {
                SetSportData(m_CurveId);
            }
            enabled = true;
            // DetectionInAABB reads this collider, so per-frame detection needs Awake to have run
            // first.
            m_collider = GetComponent<Collider>();
        }

        /// <summary>
        /// Awake and OnEnable both load the curves, so on first activation the library is read
        /// twice; re-enabling picks up the library entry again, for example after Resert.
        /// </summary>
        private void OnEnable()
        {
            if (m_CurveId != -1)
            {
                SetSportData(m_CurveId);
            }
        }

        private void Update()
        {
            // A null local entity is ignored in DetectionInAABB; if it is also a robot it is
            // checked twice, and the id map makes the second check a no-op.
            var localPlayer = PelviZa.GMEntityManager.localEntity;
            DetectionInAABB(localPlayer);
            foreach (var entity in PelviZa.GMEntityManager.entityMap.Values)
            {
                if (entity.IsAutoTaskRobot())
                {
                    DetectionInAABB(entity);
                }
            }
        }

        /// <summary>
        /// Only the entity's transform position is tested, as a point against the axis-aligned
        /// bounds; leaving just forgets the id without any exit callback, so re-entering fires the
        /// enter callback again.
        /// </summary>
        private void DetectionInAABB(PelviZa.GMEntity gMEntity)
        {
            if (gMEntity == null)
                return;
            if (!isPlayerEnterDic.ContainsKey(gMEntity.entityId))
            {
                if (m_collider.bounds.Contains(gMEntity.transform.position))
                {
                    isPlayerEnterDic[gMEntity.entityId] = true;
                    gMEntity.entityMonoBehaviour.onControllerColliderTriggerEnter.Invoke(m_collider);
                }
            }
            else
            {
                if (!m_collider.bounds.Contains(gMEntity.transform.position))
                {
                    isPlayerEnterDic.Remove(gMEntity.entityId);
                }
            }
        }

        /// <summary>
        /// The forward curve value is the unclamped fraction from startPos to targetPos, the right
        /// curve offsets along the horizontal right of that direction, and the up curve offsets
        /// along world up. Example: start (0,0,0), target (0,0,10), forward 0.5, up 2 gives
        /// (0,2,5). Without a forward curve the result is based at the world origin, not at
        /// startPos.
        /// </summary>
        Vector3 GetMotionPos(float v)
        {
            Vector3 resultPos = Vector3.zero;
            if (curveForward != null && curveForward.length > 0)
            {
                resultPos = Vector3.LerpUnclamped(startPos, targetPos, curveForward.Evaluate(v));
            }
            if (curveRight != null && curveRight.length > 0)
            {
                Vector3 right = Vector3.right;
                right.Scale(mirror);
                resultPos += (Quaternion.LookRotation((targetPos - startPos).normalized) * right) *
                             curveRight.Evaluate(v);
            }
            if (curveUp != null && curveUp.length > 0)
            {
                Vector3 yAxis = Vector3.up;
                yAxis.Scale(mirror);
                resultPos += yAxis * curveUp.Evaluate(v);
            }
            return resultPos;
        }
        /// <summary>
        /// Returns the zero vector if any axis curve is null or empty. Example: start (0,0,0),
        /// target (10,0,0), curve values (0,1,2): the frame's z points to +x and its x to -z, so
        /// the result is (2,1,0).
        /// </summary>
        void GetMotionPos3DCurve(float v, out Vector3 resultPos)
        {
            resultPos = Vector3.zero;
            if (curve3DPosX == null || curve3DPosX.length < 1 || curve3DPosY == null || curve3DPosY.length < 1 || curve3DPosZ == null || curve3DPosZ.length < 1)
            {
                return;
            }
            var endPos = Vector3.zero;
            endPos.x = curve3DPosX.keys[curve3DPosX.keys.Length - 1].value;
            endPos.y = curve3DPosY.keys[curve3DPosY.keys.Length - 1].value;
            endPos.z = curve3DPosZ.keys[curve3DPosZ.keys.Length - 1].value;
            Matrix4x4 targetMatrix = Matrix4x4.LookAt(startPos, targetPos, Vector3.up);
            resultPos.x = curve3DPosX.Evaluate(v);
            resultPos.y = curve3DPosY.Evaluate(v);
            resultPos.z = curve3DPosZ.Evaluate(v);
            // The 3D curves give the position in the jump's own frame (origin startPos, +z toward
            // targetPos), as CurveMotion reads them; the mirror scales each axis first.
            resultPos.Scale(mirror);
            resultPos = targetMatrix.MultiplyPoint(resultPos);
        }

        /// <summary>
        /// After this, CurveMove returns the zero vector in both modes until SetSportData runs
        /// again.
        /// </summary>
        public void Resert()
        {
            curveForward = null;
            curveRight = null;
            curveUp = null;
            curve3DPosX = null;
            curve3DPosY = null;
            curve3DPosZ = null;
        }
        public AnimationCurve curveForward;
        public AnimationCurve curveRight;
        public AnimationCurve curveUp;
        public AnimationCurve curve3DPosX = null;
        public AnimationCurve curve3DPosY = null;
        public AnimationCurve curve3DPosZ = null;
        private Collider m_collider;

        /// <summary>
        /// Does not check isUseCurve; time is the same normalized parameter the gizmo samples over
        /// roughly 0 to 1.
        /// </summary>
        public Vector3 CurveMove(float time)
        {
            Vector3 resultPos = Vector3.zero;
            if (curveType == CurveType.Normal)
            {
                resultPos = GetMotionPos(time);
            }
            else if (curveType == CurveType.D3)
            {
                 GetMotionPos3DCurve(time, out resultPos);
            }
            return resultPos;
        }

        /// <summary>
        /// Steps of 0.033 while time is below 1 give about 31 segments, and the last endpoint, near
        /// 1.023, lies just past the curve's end.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!isUseCurve || !drawGizmos)
                return;

            float time = 0;
            float offset= 0.033f;
            while (time < 1.0f)
            {
                if (curveType == CurveType.Normal)
                {
                    var startContent = GetMotionPos(time);
                    time += offset;
                    var endContent = GetMotionPos(time);
                    Gizmos.DrawLine(startContent, endContent);
                    Gizmos.DrawWireSphere(endContent, 0.1f);
                }
                else if (curveType == CurveType.D3)
                {
                    Vector3 startContent;
                    GetMotionPos3DCurve(time, out startContent);
                    time += offset;
                    Vector3 endContent;
                    GetMotionPos3DCurve(time, out endContent);
                    Gizmos.DrawLine(startContent, endContent);
                    Gizmos.DrawWireSphere(endContent, 0.1f);
                }
            }
        }

        /// <summary>
        /// On a missing library or curve entry it logs an error and keeps whatever curves were
        /// already assigned; otherwise it assigns all six curves from the entry.
        /// </summary>
        void SetSportData(int curveId)
        {
            var curCurveLibrary = SportLibrary.GetCurvelibrary();
            if (curCurveLibrary == null)
            {
                XLogger.ERROR_Format("CurveMotion.PlaySport 曲线运动库不存在！ curveId={0}", curveId);
                return;
            }
            
            var curve = curCurveLibrary.GetCurve(curveId);
            if (curve == null)
            {
                XLogger.ERROR_Format("CurveMotion.PlaySport 曲线数据不存在！ curveId={0}", curveId);
                return;
            }

            this.curveForward = curve.sportCurve.curveFoward;
            this.curveRight = curve.sportCurve.curveRight;
            this.curveUp = curve.sportCurve.curveUp;
            this.curve3DPosX = curve.sportCurve.curve3DPosX;
            this.curve3DPosY = curve.sportCurve.curve3DPosY;
            this.curve3DPosZ = curve.sportCurve.curve3DPosZ;
        }

        /// <summary>
        /// The key is removed even when another point with the same code has since replaced this
        /// one in the map.
        /// </summary>
        void OnDestroy()
        {
            JumpPoints.Remove(m_ConfigCode);
        }
    }
