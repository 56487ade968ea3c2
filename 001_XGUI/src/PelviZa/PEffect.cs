/*
 * Manages one visual effect instance: it loads an effect asset as a child of a root GameObject,
 * then moves and drives that child every frame until a lifetime, arrival or tween condition sets
 * isEnd. Callers set identity with SetBaseData and configure positioning, following, line, tween
 * and quality options, then call Init, which does nothing beyond recording the start time unless
 * isCullingVisible is true. Each Update first checks lifetime, then positions the root by exactly
 * one of bone, follow or location mode, then applies line and tween logic. Every region reads the
 * loaded child m_Loader_assetObject and does nothing while it is null, so behaviour starts only
 * once loading finishes. ReleaseCache resets state but keeps the loaded child for pooled reuse,
 * Release also destroys the child, and Dispose destroys the root as well.
 */
namespace PelviZa
{
	using System;
	using System.Collections.Generic;
	using AssetManagement;
	using UnityEngine;

	/// <summary>
	/// Members are grouped by name prefix into regions; most regions have matching _ReleaseCache
	/// and _Release methods that the Base region calls together.
	/// </summary>
	public class PEffect : IDisposable
	{
		#region Base
		public int effectId { get; private set; }
		public int entityId { get; private set; }
		public string boneName { get; private set; }
		public string assetName { get; private set; }
		public bool isBoneEffect { get; private set; }
		public bool isFollowEffect { get; private set; }
		public bool isLineEffect { get; private set; }
		public Transform ownerTarget { get; private set; }
		private Animator m_AnimatorParticle;
		
		/// <summary>
		/// True until the one-shot "stateInt" Animator parameter has been sent; ReStart,
		/// ReleaseCache and Release set it back to true.
		/// </summary>
		private bool isNeedInteger = true;
		
        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        /// <summary>
        /// Time.time recorded by Init, ReStart or DelayDestroy; lifeTime and integerTime are both
        /// measured from it.
        /// </summary>
        public float stime { get; private set; }
        /// <summary>
        /// Seconds after stime at which isEnd is set; zero or negative means no time limit, and the
        /// reset value is -1.
        /// </summary>
        public float lifeTime { get; set; }
        public float integerTime { get; set; }
        /// <summary>
        /// Set by lifetime expiry, arrival at a follow target, hide-when-no-target, or tween
        /// completion; this class sets it but never reads it.
        /// </summary>
        public bool isEnd { get; private set; }
        /// <summary>
        /// Stored in destroyTime: -1 reads as true and writing false stores 1, so any other value,
        /// for example 0, reads as false.
        /// </summary>
        public bool isDontDestroy {
			get {
				return destroyTime == -1;
			}
			set {
				destroyTime = value ? -1 : 1;
			}
		}

        public int destroyTime { get; set; }
        /// <summary>
        /// Gates Init and Loader_Init; while false no asset is requested and the root is not
        /// activated.
        /// </summary>
        public bool isCullingVisible { get; set; }

        /// <summary>
        /// Zero means children are moved to FightParticleLayer in Quality_OnIterChild; any other
        /// value is used as that layer.
        /// </summary>
        public int layer { get; set; }

        public MeshRendererOutline m_MeshRendererOutline { get; private set; }

		/// <summary>
		/// go is stored only when it is a live Unity object, so a null or destroyed go keeps the
		/// previous gameObject and transform.
		/// </summary>
		public void SetBaseData(int effectId, int entityid, string assetName, GameObject go)
		{
			this.effectId = effectId;
			this.entityId = entityid;
			this.assetName = assetName;

			if (go)
			{
				this.gameObject = go;
				this.transform = go.transform;
			}
		}
		/// <summary>
		/// The root is placed before the asset is requested; if the pool or cache supplies the
		/// asset it is attached within this call, otherwise it arrives later through
		/// Loader_OnLoadComplete.
		/// </summary>
		public void Init()
		{
			stime = Time.time;
			
			if (!isCullingVisible)
			{
				return;
			}

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			Location_Init();
			Loader_Init();
			Tween_Init();
		}

		/// <summary>
		/// The lifetime check runs first and skips all other work once it expires; bone mode takes
		/// priority over follow mode, and Tween_Update runs last, so an armed tween overrides the
		/// position set earlier in the frame.
		/// </summary>
		public void Update(float deltaTime)
		{
			if (UpdateLiftTime()) {
                return;
            }

            UpdateIntegerTime();

			if (isBoneEffect)
			{
				Bone_Update(deltaTime);
			}
			else if (isFollowEffect)
			{
				Following_Update(deltaTime);
			}
			else
			{
				Location_Update(deltaTime);
			}

			if (isLineEffect)
			{
				Line_Update(deltaTime);
			}

			Tween_Update(deltaTime);
		}

        /// <summary>
        /// Returns true once lifeTime is positive and elapsed time reaches it, for example stime 10
        /// and lifeTime 2 gives true from Time.time 12; with lifeTime &lt;= 0 it returns false even
        /// if isEnd was set elsewhere.
        /// </summary>
        bool UpdateLiftTime()
        {
            if (lifeTime <= 0) {
                return false;
            }

			if (Time.time - stime >= lifeTime)
			{
				isEnd = true;
			}
            return isEnd;
        }

        /// <summary>
        /// Sends "stateInt" once: 0 at once when integerTime &lt;= 0, otherwise 1 when elapsed time
        /// reaches integerTime, for example stime 10 and integerTime 1.5 sends 1 at 11.5.
        /// </summary>
        bool UpdateIntegerTime()
        {
            if (!isNeedInteger)
            {
                return false;
            }

            if (integerTime <= 0) {
	            ParticleAnimation_SetInteger("stateInt", 0);
                isNeedInteger = false;
            }
            
            else if (Time.time - stime >= integerTime)
            {
                ParticleAnimation_SetInteger("stateInt", 1);
                isNeedInteger = false;
            }
            return true;
        }
		
		/// <summary>
		/// Marks location dirty only when the name actually changes, so the next Location_Update
		/// re-anchors to the new bone.
		/// </summary>
		public void SetBoneName(string boneName)
		{
			if (boneName != this.boneName)
			{
				this.boneName = boneName;
				Location_Dirt();
			}
		}

		public void SetIsBoneEffectSign(bool value)
		{
			this.isBoneEffect = value;
		}

		public void SetIsFollowEffectSign(bool value)
		{
			this.isFollowEffect = value;
		}

		/// <summary>
		/// Works only after the asset has loaded; the outline component is looked up once and
		/// cached until ReleaseCache, and the three-argument Color gets alpha 1.
		/// </summary>
		public void SetOutLine(bool enabled, float colorR = 0f, float colorG = 0f, float colorB = 0f)
		{
			if (transform != null && m_Loader_assetObject != null)
			{
				if (m_MeshRendererOutline == null)
				{
					m_MeshRendererOutline = transform.TryGetComponent<MeshRendererOutline>();
				}

				Color color = new Color(colorR, colorG, colorB);

				m_MeshRendererOutline.outlineColor = color;
				m_MeshRendererOutline.isOn = enabled;
			}
		}
		
		/// <summary>
		/// The -1 default leaves timing untouched; any larger value restarts the clock, so
		/// DelayDestroy(3) ends the effect 3 seconds after the call.
		/// </summary>
		public void DelayDestroy(float time = -1f)
		{
			if (time > -1)
			{
				this.stime = Time.time;
				this.lifeTime = time;
			}
		}

		/// <summary>
		/// Deactivating and reactivating the root re-runs OnEnable on its components; isEnd and
		/// lifeTime are not reset here.
		/// </summary>
		public void ReStart()
		{
			this.stime = Time.time;
			this.isNeedInteger = true;
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}
		public void SetOwnerTarget(Transform ownerTarget)
		{
			this.ownerTarget = ownerTarget;
		}

		/// <summary>
		/// -1 is the no-entity sentinel written by ReleaseCache and Release.
		/// </summary>
		public GMEntity GetGMEntity()
		{
			if (entityId == -1)
			{
				return null;
			}

			return GMEntityManager.GetEntity(entityId);
		}

		/// <summary>
		/// Keeps the loaded asset, assetName and boneName for pooled reuse; Property_ReleaseCache
		/// replays particles and restores simulation speed on that kept asset, and
		/// Line_ReleaseCache deactivates the root.
		/// </summary>
		public void ReleaseCache()
		{
			Tween_ReleaseCache();
			Location_ReleaseCache();
			Loader_ReleaseCache();
			Property_ReleaseCache();
			Bone_ReleaseCache();
			Line_ReleaseCache();
			Following_ReleaseCache();
			
			this.isCullingVisible = false;
			this.isDontDestroy = false;
			this.ownerTarget = null;
			effectId = -1;
			entityId = -1;
			isBoneEffect = false;
			isFollowEffect = false;
			isLineEffect = false;
			isEnd = false;
			this.stime = 0;
			this.lifeTime = -1;
			this.integerTime = -1;
			this.isNeedInteger = true;
			this.layer = 0;

			// The outline is switched off before the reference is dropped, because the component
			// stays on the kept asset.
			if (m_MeshRendererOutline != null)
			{
				m_MeshRendererOutline.isOn = false;
				m_MeshRendererOutline = null;
			}
		}

		/// <summary>
		/// Unlike ReleaseCache, this destroys the loaded child through AssetUtility and clears the
		/// asset and bone names; the root object survives, deactivated by Line_Release.
		/// </summary>
		public void Release()
		{
			Tween_Release();
			Location_Release();
			Loader_Release();
			Property_Release();
			Bone_Release();
			Line_Release();
			Following_Release();

			this.isCullingVisible = false;
			this.isDontDestroy = false;
			this.ownerTarget = null;
			effectId = -1;
			entityId = -1;
			isEnd = false;
			this.stime = 0;
			this.lifeTime = -1;
			this.integerTime = -1;
			this.isNeedInteger = true;
			assetName = null;
			boneName = null;
			isBoneEffect = false;
			isLineEffect = false;
			layer = 0;
		}
		
		/// <summary>
		/// Release runs first so the loaded child is returned through AssetUtility before the root
		/// is destroyed.
		/// </summary>
		public void Dispose()
		{
			Release();
			if (gameObject)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			gameObject = null;
			transform = null;
		}
		#endregion

		#region ParticleAnimation

		/// <summary>
		/// Looks only on the loaded asset's root object, not its children, and returns null until
		/// the asset has loaded.
		/// </summary>
		public Animator ParticleAnimation_GetAnimator()
		{
			if (!m_AnimatorParticle && m_Loader_assetObject)
			{
				m_AnimatorParticle = m_Loader_assetObject.GetComponent<Animator>();
			}

			return m_AnimatorParticle;
		}

		/// <summary>
		/// Playing and delaying are independent, so a positive delayDestroyTime restarts the
		/// lifetime clock even when no Animator exists.
		/// </summary>
		public void ParticleAnimation_PlayAnimation(string animName, float delayDestroyTime = -1f)
		{
			Animator animator = this.ParticleAnimation_GetAnimator();

			if (animator)
			{
				animator.Play(animName);
			}

			if (delayDestroyTime > 0)
			{
				DelayDestroy(delayDestroyTime);
			}
		}
		
		/// <summary>
		/// Does nothing before the asset has loaded or when the asset root has no Animator.
		/// </summary>
		public void ParticleAnimation_SetInteger(string name, int value, int tag = -1)
		{
			Animator animator = ParticleAnimation_GetAnimator();

			if (animator)
			{
				animator.SetInteger(name, value);
			}
		}
		
		public void ParticleAnimation_ReleaseCache()
		{
		}

		public void ParticleAnimation_Release()
		{
			m_AnimatorParticle = null;
		}

		#endregion

		#region Bone

		/// <summary>
		/// Maps a bone name, taken from a child's name with "_boneeff" removed, to that child,
		/// which is snapped onto the bone each update.
		/// </summary>
		Dictionary<string, Transform> m_BoneEffectDic;
		/// <summary>
		/// Static and shared by every instance; it is the part argument for bone lookups in both
		/// the Bone and Location regions.
		/// </summary>
		public static int defaultBonePart = XAvatar.bodyType;
		/// <summary>
		/// Captured once in Bone_Init and not refreshed afterwards.
		/// </summary>
		private GMEntity boneOwnerEntity;
		/// <summary>
		/// Reached from Loader_InitEffectTramsform when isBoneEffect is set; only active direct
		/// children are used and the first child wins on duplicate keys, so "hand_boneeff" gives
		/// key "hand" and a child named "_boneeff" gives the empty key, which maps to the entity
		/// root.
		/// </summary>
		private void Bone_Init()
		{
			if (m_BoneEffectDic == null)
			{
				m_BoneEffectDic = new Dictionary<string, Transform>();
			}
			
			if (m_Loader_assetObject != null)
			{
				for (int i = 0; i < m_Loader_assetObject.childCount; i++)
				{
					Transform child = m_Loader_assetObject.GetChild(i);
					if (!child.gameObject.activeSelf)
					{
						continue;
					}
					string boneEffect = child.gameObject.name.Replace("_boneeff", "");
					if (!m_BoneEffectDic.ContainsKey(boneEffect))
					{
						m_BoneEffectDic.Add(boneEffect, child);
					}
				}
			}

			boneOwnerEntity = GetGMEntity();
			
			Bone_Update_Position();
		}
		
		/// <summary>
		/// With an owner entity each key resolves to the entity root (empty key) or a bone; without
		/// one every entry uses ownerTarget; world position and rotation are copied but not scale.
		/// A destroyed child entry is removed and the method returns at once, because the
		/// dictionary was modified during enumeration.
		/// </summary>
		public void Bone_Update_Position()
		{
			Transform target = null;
			if (m_BoneEffectDic == null)
			{
				return;
			}

			foreach (KeyValuePair<string,Transform> keyValuePair in m_BoneEffectDic)
			{
				if (boneOwnerEntity != null)
				{
					target = string.IsNullOrEmpty(keyValuePair.Key) ? boneOwnerEntity.transform : boneOwnerEntity.Utility_GetBoneByPart(defaultBonePart, keyValuePair.Key);
				}
				else if (ownerTarget)
				{
					target = ownerTarget;
				}
				
				if(m_BoneEffectDic.ContainsKey(keyValuePair.Key) && target)
				{
					if (m_BoneEffectDic[keyValuePair.Key] == null)
					{
						m_BoneEffectDic.Remove(keyValuePair.Key);
						return;
					}
					m_BoneEffectDic[keyValuePair.Key].position = target.position;
					m_BoneEffectDic[keyValuePair.Key].rotation = target.rotation;
				}
			}
		}
		
		private void Bone_Update(float deltaTime)
		{
			Bone_Update_Position();
		}
		
		public void Bone_ReleaseCache()
		{
			m_BoneEffectDic = null;
			isBoneEffect = false;
		}

		public void Bone_Release()
		{
			m_BoneEffectDic = null;
			isBoneEffect = false;
		}
		#endregion
		
		#region Following
		private int m_CurveId = -1;
		public enum CurveType
		{
			Normal,
			D3,
		}
		
		/// <summary>
		/// m_StartPos is captured in SetFollowTarget; m_FollowPos equal to Vector3.zero means no
		/// target, so a target exactly at the world origin counts as none.
		/// </summary>
		private Vector3 m_StartPos = Vector3.zero;
		private Vector3 m_FollowPos = Vector3.zero;
		/// <summary>
		/// Seconds since following began; Following_Update divides it by totalTime to get curve
		/// progress.
		/// </summary>
		private float m_CurveMoveTimer = 0.0f;
		private bool m_IsAllowThroughTarget = false;
		private Vector3 m_MoveDir = new Vector3();
		private CurveType m_CurveType = CurveType.Normal;
		private float totalTime = 0;
		private bool m_isHideWhenNoTarget = false;

		private AnimationCurve m_CurveForward;
		private AnimationCurve m_CurveRight;
		private AnimationCurve m_CurveUp;
		
		private AnimationCurve m_CurveScaleX;
		private AnimationCurve m_CurveScaleY;
		private AnimationCurve m_CurveScaleZ;
		
		private AnimationCurve m_Curve3DPosX;
		private AnimationCurve m_Curve3DPosY;
		private AnimationCurve m_Curve3DPosZ;
		
		/// <summary>
		/// time is normalized progress from 0 to 1. Without a target the effect either ends, when
		/// hide-when-no-target is set, or drifts by m_MoveDir once per call, which is not scaled by
		/// frame time.
		/// </summary>
		public void Following_Update_Position(float time)
		{
			if (m_FollowPos == Vector3.zero)
			{
				if (m_isHideWhenNoTarget)
				{
					isEnd = true;
					return;
				}
				
				transform.position += m_MoveDir;
				return;
			}

			if (m_CurveType == CurveType.Normal)
			{
				transform.position = GetMotionPos(time);
			}
			else
			{
				Vector3 resultScale = Vector3.one;
				transform.position = GetMotionPos3DCurve(time, ref resultScale);
				transform.localScale = resultScale;
			}

			float x, y, z;
			// Angles are computed from the new position, so the effect faces the remaining path;
			// on reaching the target the direction is zero and the angles become zero.
			GetTargetEulerAngles(m_FollowPos.x, m_FollowPos.y, m_FollowPos.z, out x, out y, out z);
			transform.localEulerAngles = new Vector3(x, y, z);

			// Arrival means within 0.1 world units of the target.
			if (!m_IsAllowThroughTarget && Vector3.Distance(transform.position, m_FollowPos) < 0.1f)
			{
				isEnd = true;
			}
		}
		
		/// <summary>
		/// InverseLerp clamps to 0..1: totalTime 2 and a timer of 0.5 give 0.25; with totalTime 0
		/// it returns 0, so progress stays at the curve start.
		/// </summary>
		private void Following_Update(float deltaTime)
		{
			m_CurveMoveTimer += deltaTime;
			float v = Mathf.InverseLerp(0f, totalTime, m_CurveMoveTimer);

			Following_Update_Position(v);
		}

		public void Following_ReleaseCache()
		{
			m_CurveMoveTimer = 0.0f;
			m_CurveId = -1;
			m_FollowPos = Vector3.zero;
			m_isHideWhenNoTarget = false;
			m_StartPos = Vector3.zero;
		}

		public void Following_Release()
		{
		}
		
		/// <summary>
		/// Gives the Euler angles that look from the current root position toward the point;
		/// coincident points return zero because LookRotation needs a non-zero direction.
		/// </summary>
		public void GetTargetEulerAngles(float tx, float ty, float tz, out float x, out float y, out float z)
		{
			var startPosVector3 = new Vector3(tx, ty, tz);
			var direction = (startPosVector3 - transform.position).normalized;
			if (direction == Vector3.zero)
			{
				x = 0.0f;
				y = 0.0f;
				z = 0.0f;
				return;
			}
			Quaternion lookRotation = Quaternion.LookRotation(direction);
			var eulerAngles = lookRotation.eulerAngles;
			x = eulerAngles.x;
			y = eulerAngles.y;
			z = eulerAngles.z;
		}

		/// <summary>
		/// The forward curve is an unclamped fraction of the start-to-target path, the right curve
		/// offsets along the path's right side, and the up curve offsets along world up. Example:
		/// start (0,0,0), target (0,0,10), forward 0.5, right 1, up 2 gives (1,2,5). Without a
		/// forward curve the offsets are added to the world origin.
		/// </summary>
		private Vector3 GetMotionPos(float v)
		{
			if (m_FollowPos == Vector3.zero)
			{
				return m_StartPos;
			}

			Vector3 curvePos = Vector3.zero;

			if (m_CurveForward != null && m_CurveForward.length > 0)
			{
				curvePos = Vector3.LerpUnclamped(m_StartPos, m_FollowPos, m_CurveForward.Evaluate(v));
			}

			if (m_CurveRight != null && m_CurveRight.length > 0)
			{
				Vector3 vector;
				{
					vector = Vector3.right;
				}

				curvePos += (Quaternion.LookRotation((m_FollowPos - m_StartPos).normalized) * vector) * m_CurveRight.Evaluate(v);
			}

			if (m_CurveUp != null && m_CurveUp.length > 0)
			{
				Vector3 vector;
				{
					vector = Vector3.up;
				}

				curvePos += vector * m_CurveUp.Evaluate(v);
			}

			return curvePos;
		}
		
		/// <summary>
		/// Needs all three position curves, otherwise returns the origin. The curves are local
		/// coordinates in a frame at m_StartPos whose z axis points at m_FollowPos, so curve values
		/// (0,0,10) with a target 10 units away land on the target.
		/// </summary>
		private Vector3 GetMotionPos3DCurve(float v, ref Vector3 resultScale)
		{
			Vector3 curvePos = Vector3.zero;
			if (m_Curve3DPosX == null || m_Curve3DPosX.length < 1 ||
			    m_Curve3DPosY == null || m_Curve3DPosY.length < 1 ||
				m_Curve3DPosZ == null || m_Curve3DPosZ.length < 1)
			{
				return curvePos;
			}

			{
				Vector3 dis = Vector3.zero;
				dis.x = m_Curve3DPosX.keys[m_Curve3DPosX.keys.Length - 1].value;
				dis.y = m_Curve3DPosY.keys[m_Curve3DPosY.keys.Length - 1].value;
				dis.z = m_Curve3DPosZ.keys[m_Curve3DPosZ.keys.Length - 1].value;
				
				Matrix4x4 localToWorldMatrix = Matrix4x4.LookAt(m_StartPos, m_FollowPos, Vector3.up);
				curvePos.x = m_Curve3DPosX.Evaluate(v);
				curvePos.y = m_Curve3DPosY.Evaluate(v);
				curvePos.z = m_Curve3DPosZ.Evaluate(v);
				// Scale is written only when all three scale curves exist; otherwise the caller's
				// Vector3.one is kept.
				if (m_CurveScaleX != null && m_CurveScaleX.length > 0 && 
				    m_CurveScaleY != null && m_CurveScaleY.length > 0 && 
				    m_CurveScaleZ != null && m_CurveScaleZ.length > 0)
				{
					resultScale.x = m_CurveScaleX.Evaluate(v);
					resultScale.y = m_CurveScaleY.Evaluate(v);
					resultScale.z = m_CurveScaleZ.Evaluate(v);
				}
				
				curvePos = localToWorldMatrix.MultiplyPoint(curvePos);
			}

			return curvePos;
		}
		
		/// <summary>
		/// When the library or curve id is missing it logs an error and keeps the previously
		/// assigned curves.
		/// </summary>
		public void SetSportData(int curveId)
		{
			m_CurveId = curveId;

			SportLibrary library = SportLibrary.GetCurvelibrary();
			if (library == null)
			{
				XLogger.ERROR_Format("PEffect.PlaySport 曲线运动库不存在！ curveId={0}", curveId);
				return;
			}

			SportLibrary.SportCurveObject so = library.GetCurve(curveId);
			if (so == null)
			{
				XLogger.ERROR_Format("PEffect.PlaySport 曲线数据不存在！ curveId={0}", curveId);
				return;
			}

			m_CurveForward = so.sportCurve.curveFoward;
			m_CurveRight = so.sportCurve.curveRight;
			m_CurveUp = so.sportCurve.curveUp;
			m_Curve3DPosX = so.sportCurve.curve3DPosX;
			m_Curve3DPosY = so.sportCurve.curve3DPosY;
			m_Curve3DPosZ = so.sportCurve.curve3DPosZ;

			m_CurveScaleX = so.sportCurve.curveScaleX;
			m_CurveScaleY = so.sportCurve.curveScaleY;
			m_CurveScaleZ = so.sportCurve.curveScaleZ;
		}

		/// <summary>
		/// The root is re-anchored first so the captured start position is its current anchor point
		/// rather than a stale one.
		/// </summary>
		public void SetFollowTarget(Vector3 targetPos)
		{
			m_FollowPos = targetPos;
			Location_Update_Position();
			m_StartPos = transform.position;
		}
		
		/// <summary>
		/// Seconds over which curve progress runs from 0 to 1.
		/// </summary>
		public void SetFollowingMoveTime(float time)
		{
			totalTime = time;
		}
		
		/// <summary>
		/// Displacement applied once per update while there is no follow target.
		/// </summary>
		public void SetFollowingMoveDirWhenNoTarget(float x, float y, float z)
		{
			m_MoveDir.Set(x, y, z);
		}

		public void SetIsHideWhenNoTarget(bool sign)
		{
			m_isHideWhenNoTarget = sign;
		}
		#endregion

		#region LineRender
		private int startEnitiy { get; set; }
		private int tagertEnitiy  { get; set; }
		private string startBoneName  { get; set; }
		private string targetBoneName  { get; set; }
		private float originalL  { get; set; }
		private bool alphaTween  { get; set; }

		private List<LineRenderer> lineEff;

		private Transform startEff;
		private Transform targetEff;

		/// <summary>
		/// Hides the root until Line_Update has positioned both ends and reactivates it.
		/// </summary>
		public void SetLineRenderData(int Enitiy1, int Enitiy2, string BoneName1, string BoneName2, float originalL = 5, bool alpha = false)     //目标点1 目标点2  原始长度 是否启动透明度
		{
			gameObject.SetActive(false);

			isLineEffect = true;
			startEnitiy = Enitiy1;
			tagertEnitiy = Enitiy2;
			startBoneName = BoneName1;
			targetBoneName =BoneName2;
			this.originalL = originalL;
			this.alphaTween = alpha;
			
			if(lineEff == null)
			{
				lineEff = new List<LineRenderer>();
			}
		}
		
		/// <summary>
		/// While the end markers are missing, each call only searches the asset for "start_eff",
		/// "target_eff" and "line_eff", and positioning starts on a later call. If either entity is
		/// gone, the whole effect is released.
		/// </summary>
		private void Line_Update(float deltaTime)
		{
			if (m_Loader_assetObject == null)
			{
				return;
			}
			
			var entity = GMEntityManager.GetEntity(startEnitiy);
			var targetEntity = GMEntityManager.GetEntity(tagertEnitiy);
			if (entity == null || targetEntity == null)
			{
				Release();
				return;
			}
			if (startEff == null || targetEff == null || lineEff == null)
			{
				startEff = m_Loader_assetObject.Find("start_eff");
				targetEff = m_Loader_assetObject.Find("target_eff");
				var lineObj = m_Loader_assetObject.Find("line_eff");
				if (lineObj != null)
				{
					lineObj.GetComponentsInChildren<LineRenderer>(lineEff);
				}
			}
			else
			{
				// An empty bone name leaves that end marker where it is; bones are looked up with
				// part 0 here, not defaultBonePart.
				if (!string.IsNullOrEmpty(startBoneName))
				{
					var bone = entity.Utility_GetBoneByPart(0, startBoneName);
					if (bone)
					{
						startEff.position = bone.position;
					}
				}

				if (!string.IsNullOrEmpty(targetBoneName))
				{
					var bone = targetEntity.Utility_GetBoneByPart(0, targetBoneName);
					if (bone)
					{
						targetEff.position = bone.position;
					}
				}

				foreach (var line in lineEff)
				{
					// Alpha is originalL divided by the current distance, clamped to 0..1:
					// originalL 5 at distance 10 gives 0.5, and at distance 4 it gives 1.
					if (alphaTween)
					{
						var start = startEff.position;
						var target = targetEff.position;
						int num = line.colorGradient.alphaKeys.Length;
						var currentDistance = Vector3.Distance(start, target);
						float aa = Mathf.Clamp01(originalL / currentDistance);
						
						for (int i = 0; i < num; i++)
						{
							line.startColor = new Color(1, 1, 1, aa);
							line.endColor = new Color(1, 1, 1, aa);
						}
					}

					if (line.positionCount != 2)
						line.positionCount = 2;
					// Line points take the markers' local positions, not their world positions.
					line.SetPosition(0, startEff.localPosition);
					line.SetPosition(1, targetEff.localPosition);
				}
				if (!gameObject.activeSelf)
					gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Deactivating the root here is what hides a cached effect between uses.
		/// </summary>
		public void Line_ReleaseCache()
		{
			gameObject.SetActive(false);
			startEnitiy = -1;
			tagertEnitiy = -1;
			originalL = 0;
			alphaTween = false;
			startEff = null;
			targetEff = null;
			startBoneName = null;
			targetBoneName = null;
			lineEff?.Clear();
			lineEff = null;
		}

		public void Line_Release()
		{
			gameObject.SetActive(false);
			startEnitiy = -1;
			tagertEnitiy = -1;
			startBoneName = null;
			targetBoneName = null;
			originalL = 0;
			alphaTween = false;
			startEff = null;
			targetEff = null;
			lineEff?.Clear();
			lineEff = null;
		}
		#endregion

		#region Loader
		/// <summary>
		/// When true, Loader_Init may swap assetName for a "_mid" or "_low" variant according to
		/// quality.
		/// </summary>
		public bool useSplitPrefab;
		private AssetInternalLoader m_Loader_assetLoader;
		private Transform m_Loader_assetObject;
		private string m_Loader_LoadAssetName;
		/// <summary>
		/// Quality level used for the last name choice; -1 forces a fresh choice on the next
		/// Loader_Init.
		/// </summary>
		private int m_Loader_QualityLevel;
		/// <summary>
		/// -1 means use QualityManager.currentLevelInt; the two culling fields below drive the
		/// downgrade in Quality_GetQualityValue.
		/// </summary>
		public int effectQualityIdx = -1;
		public int effectQualityCullingIndex = -1;
		public int effectQualityCullingQuality = 2;
		
		/// <summary>
		/// The name is re-chosen only when quality changed: 4 uses assetName, 3 turns
		/// "fx/hit.prefab" into "fx/hit_mid.prefab", 2 uses "_low", and a variant that AssetUtility
		/// lacks falls back to assetName. An existing asset only gets quality reapplied; otherwise
		/// the pool, then AssetCache, then an asynchronous load are tried in turn.
		/// </summary>
		void Loader_Init()
		{
			if (!isCullingVisible)
			{
				return;
			}

			if (useSplitPrefab)
			{
				int qualityLevel = Quality_GetQualityValue();
				if (qualityLevel != -1 && qualityLevel != m_Loader_QualityLevel)
				{
					if (qualityLevel == 4)
						m_Loader_LoadAssetName = this.assetName;
					else if (qualityLevel == 3)
						m_Loader_LoadAssetName = this.assetName.Replace(".prefab", "_mid.prefab");
					else if (qualityLevel == 2)
						m_Loader_LoadAssetName = this.assetName.Replace(".prefab", "_low.prefab");

					if (!AssetUtility.Contains(m_Loader_LoadAssetName))
					{
						m_Loader_LoadAssetName = this.assetName;
					}
					m_Loader_QualityLevel = qualityLevel;
				}
			}
			else
			{
				m_Loader_LoadAssetName = this.assetName;
			}

			if (m_Loader_assetObject)
			{
				Quality_InitGameObjects();
				return;
			}

			if (string.IsNullOrEmpty(m_Loader_LoadAssetName))
			{
				return;
			}

			var gop = GopManager.Instance.TryGet(GopManager.Effect);
			if (!gop)
			{
				return;
			}

			var go = gop.Get(m_Loader_LoadAssetName, false);
			if (!go && AssetCache.ContainsRawObject(m_Loader_LoadAssetName))
			{
				go = AssetCache.InstantiateObject<GameObject>(m_Loader_LoadAssetName);
			}
			if (go)
			{
				go.SetActive(true);
				m_Loader_assetObject = go.transform;
				Loader_InitEffectTramsform();
				return;
			}
			m_Loader_assetLoader = AssetUtility.LoadAsset<GameObject>(m_Loader_LoadAssetName);
			if (m_Loader_assetLoader != null)
			{
				m_Loader_assetLoader.onComplete += Loader_OnLoadComplete;
			}
		}

		/// <summary>
		/// A name mismatch means the requested name changed while loading, so the result is dropped
		/// and name and level are reset for a fresh choice. On error nothing is attached and a
		/// later Init requests the asset again.
		/// </summary>
		private void Loader_OnLoadComplete(AssetInternalLoader loader)
		{
			if (m_Loader_LoadAssetName != loader.assetName)
			{
				m_Loader_LoadAssetName = null;
				m_Loader_QualityLevel = -1;
				
				return;
			}
			if (string.IsNullOrEmpty(loader.Error))
			{
				var go = loader.Instantiate<GameObject>(transform);
				if (go)
				{
					m_Loader_assetObject = go.transform;
					Loader_InitEffectTramsform();
				}
			}
			m_Loader_assetLoader = null;
		}

		/// <summary>
		/// Parenting comes first because Bone_Init and Quality_InitGameObjects walk the attached
		/// children; the create event fires last with the effect id.
		/// </summary>
		private void Loader_InitEffectTramsform()
		{
			m_Loader_assetObject.SetParentOEx(transform);
			if (this.isBoneEffect)
			{
				this.Bone_Init();
			}
			Quality_InitGameObjects();
			PEffectManager.CallCreateEvent(effectId);
		}

		/// <summary>
		/// Only cancels a pending load; an already attached asset stays for reuse.
		/// </summary>
		public void Loader_ReleaseCache()
		{
			if (m_Loader_assetLoader != null)
			{
				m_Loader_assetLoader.onComplete -= Loader_OnLoadComplete;
				m_Loader_assetLoader = null;
				m_Loader_LoadAssetName = null;
				m_Loader_QualityLevel = -1;
			}
		}

		public void Loader_Release()
		{
			if (m_Loader_assetLoader != null)
			{
				m_Loader_assetLoader.onComplete -= Loader_OnLoadComplete;
				m_Loader_assetLoader = null;
			}
			if (m_Loader_assetObject)
			{
				AssetUtility.DestroyAsset(m_Loader_assetObject.gameObject);
				m_Loader_assetObject = null;
			}
			m_Loader_LoadAssetName = null;
			m_Loader_QualityLevel = -1;
		}
		/// <summary>
		/// True once an asset is attached and not destroyed, using Unity's object-to-bool
		/// conversion.
		/// </summary>
		public bool Loader_IsComplete()
		{
			return (bool)m_Loader_assetObject;
		}
		#endregion

		#region Location
		/// <summary>
		/// Position and rotation constraints keep re-anchoring those parts on every update; the
		/// scale constraint only makes Location_Update run.
		/// </summary>
		private bool m_Location_positionConstraint;
		private bool m_Location_rotationConstraint;
		private bool m_Location_scaleConstraint;
		/// <summary>
		/// When true, offset, angle and scale are used as absolute world values and the entity is
		/// ignored.
		/// </summary>
		private bool m_Location_WorldSpace;
		private Vector3 m_Location_offset = Vector3.zero;
		private Vector3 m_Location_angle = Vector3.zero;
		private Vector3 m_Location_scale = Vector3.one;
		/// <summary>
		/// Anchor position for the current update, snapped to floor height when touch-floor is on.
		/// </summary>
		private Vector3 m_targePosition = Vector3.one;
		private Matrix4x4 m_Location_Matrix4x4 = Matrix4x4.identity;
		private float m_Location_syncTargetVolumeRadius = 0;
		/// <summary>
		/// Set by every setter; it causes one refresh and a particle restart, then
		/// Location_Update_Position clears it.
		/// </summary>
		private bool m_Location_Dirt = false;
		/// <summary>
		/// First placement applies position and rotation even without constraints.
		/// </summary>
		private bool m_Location_Isfirst = false;
		private bool m_Location_TouchFloor = false;

		#region 接口
		void Location_Init()
		{
			m_Location_Dirt = true;
			m_Location_Isfirst = true;
			m_Location_TouchFloor = false;
			Location_Update_Position();
		}

		public void Location_SetRTS(float px, float py, float pz, float rx, float ry, float rz, float sx, float sy, float sz)
		{
			m_Location_offset.Set(px, py, pz);
			m_Location_angle.Set(rx, ry, rz);
			m_Location_scale.Set(sx, sy, sz);
			Location_Dirt();
		}

		public void Location_SetConstraint(bool pos, bool rotation, bool scale)
		{
			m_Location_positionConstraint = pos;
			m_Location_rotationConstraint = rotation;
			m_Location_scaleConstraint = scale;
			Location_Dirt();
		}

		public void Location_SetWorldSpace(bool value)
		{
			m_Location_WorldSpace = value;
			Location_Update_Position();
			Location_Dirt();
		}

		public void Location_SetPosition(float x, float y, float z)
		{
			m_Location_offset.Set(x, y, z);
			Location_Update_Position();
			Location_Dirt();
		}

		public void Location_SetScale(float x, float y, float z)
		{
			m_Location_scale.Set(x, y, z);
			Location_Dirt();
		}

		public void Location_SetAngle(float x, float y, float z)
		{
			m_Location_angle.Set(x, y, z);
			Location_Dirt();
		}

		public void Location_SetSyncTargetVolumeRadius(float value)
		{
			m_Location_syncTargetVolumeRadius = value;
			Location_Dirt();
		}

		/// <summary>
		/// Resets the first-placement flag so the next update re-places the effect using the new
		/// floor setting.
		/// </summary>
		public void Localtion_SetTouchFloor(bool value)
		{
			m_Location_Isfirst = true;
			m_Location_TouchFloor = value;
			Location_Dirt();
		}

		#endregion

		/// <summary>
		/// The anchor is the entity's bone via defaultBonePart, or its root for an empty boneName,
		/// else ownerTarget, and there is none in world space. Dirt alone refreshes scale and
		/// restarts particles; position and rotation follow the anchor only on first placement or
		/// when their constraint is on.
		/// </summary>
		public void Location_Update_Position()
		{
			GMEntity entity = GetGMEntity();
			Transform entityTransform = null;
			float volumeRadius = 1.0f;

			if (entity != null)
			{
				if (!m_Location_WorldSpace)
				{
					entityTransform = string.IsNullOrEmpty(boneName) ? entity.transform : entity.Utility_GetBoneByPart(defaultBonePart, boneName);
				}

				if (m_Location_syncTargetVolumeRadius > 0)
				{
					volumeRadius = entity.volumeRadius;
				}
			}
			else if (ownerTarget && !m_Location_WorldSpace)
			{
				entityTransform = ownerTarget;
			}

			if (entityTransform != null)
			{
				m_targePosition = entityTransform.position;
			}

			if (m_Location_TouchFloor && entityTransform != null)
			{
				float height;
				if (PelviZaUtility.GetFloorHeight(m_targePosition.x, m_targePosition.y, m_targePosition.z, out height))
				{
					m_targePosition.Set(m_targePosition.x, height, m_targePosition.z);
				}
			}

			// With an anchor the offset is in anchor space, so an unrotated anchor at (10,0,0)
			// with scale 1 and offset (0,2,0) gives (10,2,0); without one, offset, angle and scale
			// form the matrix directly.
			if (entityTransform != null)
			{
				m_Location_Matrix4x4.SetTRS(m_targePosition, entityTransform.rotation, entityTransform.lossyScale);
			}
			else
			{
				m_Location_Matrix4x4.SetTRS(m_Location_offset, Quaternion.Euler(m_Location_angle), m_Location_scale);
			}

			if (m_Location_WorldSpace)
			{
				transform.position = m_Location_offset;
				transform.rotation = Quaternion.Euler(m_Location_angle);
				transform.localScale = m_Location_scale;
			}
			else
			{
				if (m_Location_Isfirst || m_Location_positionConstraint)
				{
					transform.position = m_Location_Matrix4x4.MultiplyPoint3x4(m_Location_offset);
				}

				if (m_Location_Isfirst || m_Location_rotationConstraint)
				{
					// A zero angle copies the anchor rotation; otherwise the angle's forward axis
					// is carried into anchor space and LookRotation rebuilds the rotation, which
					// drops roll.
					transform.rotation = m_Location_angle == Vector3.zero
						? m_Location_Matrix4x4.rotation
						: Quaternion.LookRotation(m_Location_Matrix4x4.MultiplyVector(Quaternion.Euler(m_Location_angle) * Vector3.forward));
				}

				Vector3 scale = m_Location_scale;
				// The uniform scale is the entity radius times the multiplier, so radius 0.5 and
				// multiplier 2 give 1; with no entity the radius stays 1 and the scale equals the
				// multiplier.
				if (m_Location_syncTargetVolumeRadius > 0)
				{
					volumeRadius *= m_Location_syncTargetVolumeRadius;
					scale.Set(volumeRadius, volumeRadius, volumeRadius);
				}

				//去除父物体scale影响
				m_Location_Matrix4x4 = Matrix4x4.identity;

				Vector3 lossyScale = entityTransform ? entityTransform.lossyScale : transform.lossyScale;
				m_Location_Matrix4x4.m00 = lossyScale.x;
				m_Location_Matrix4x4.m11 = lossyScale.y;
				m_Location_Matrix4x4.m22 = lossyScale.z;

				// Multiplying by a diagonal matrix scales each axis by the anchor's lossyScale, or
				// the root's own when there is no anchor, so (1,1,1) under a lossyScale of (2,2,2)
				// becomes (2,2,2).
				scale = m_Location_Matrix4x4 * scale;

				// Particles are stopped and cleared before the scale change and replayed after it,
				// so they restart at the new size.
				if (m_Location_Dirt || m_Location_Isfirst)
				{
					ParticleProperty_Stop(true);
				}

				transform.localScale = scale;

				if (m_Location_Dirt || m_Location_Isfirst)
				{
					ParticleProperty_Play();
				}
			}

			m_Location_Isfirst = false;
			m_Location_Dirt = false;
		}

		/// <summary>
		/// Skips work when nothing is constrained, dirty or first.
		/// </summary>
		private void Location_Update(float deltaTime)
		{
			if (m_Location_positionConstraint || m_Location_rotationConstraint ||
				m_Location_scaleConstraint || m_Location_Dirt || m_Location_Isfirst)
			{
				Location_Update_Position();
			}
		}

		/// <summary>
		/// Puts the location region back to default values for reuse.
		/// </summary>
		public void Location_ReleaseCache()
		{
			m_Location_offset = Vector3.zero;
			m_Location_scale = Vector3.one;
			m_Location_angle = Vector3.zero;
			m_targePosition = Vector3.zero;
			m_Location_Dirt = false;
			m_Location_Isfirst = false;
			m_Location_TouchFloor = false;
			m_Location_positionConstraint = false;
			m_Location_rotationConstraint = false;
			m_Location_scaleConstraint = false;
			m_Location_WorldSpace = false;
			m_Location_syncTargetVolumeRadius = 0;
		}

		public void Location_Release()
		{
			Location_ReleaseCache();
		}

		public void Location_Dirt()
		{
			m_Location_Dirt = true;
		}
		#endregion

		#region Property
		/// <summary>
		/// Caches keyed by relative path, filled on demand by the lookups below.
		/// </summary>
		private Dictionary<string, ParticleSystem> m_Property_ParticleSystemMap;
		private Dictionary<string, Renderer> m_Property_RenderMap;
		private List<ParticleSystem> m_Property_ParticleSystemList;
		private List<Animation> m_Property_AnimationList;
		private bool m_Property_IsChangeSimulationSpeed = false;

		#region 接口
		/// <summary>
		/// Checks the cache first, then searches the loaded asset by relative path and caches a
		/// hit; before loading it returns null.
		/// </summary>
		ParticleSystem Property_GetParticleSystem(string relative)
		{
			ParticleSystem ps = null;
			if (m_Property_ParticleSystemMap != null)
			{
				m_Property_ParticleSystemMap.TryGetValue(relative, out ps);
			}
			if (!ps && m_Loader_assetObject)
			{
				ps = m_Loader_assetObject.FindComponent<ParticleSystem>(relative);
				if (ps && m_Property_ParticleSystemMap == null)
				{
					m_Property_ParticleSystemMap = new Dictionary<string, ParticleSystem>();
				}
				if (ps && !m_Property_ParticleSystemMap.ContainsKey(relative))
				{
					m_Property_ParticleSystemMap.Add(relative, ps);
				}
			}
			return ps;
		}

		/// <summary>
		/// Same lookup and caching as Property_GetParticleSystem, for renderers.
		/// </summary>
		Renderer Property_GetRender(string relative)
		{
			Renderer render = null;
			if (m_Property_RenderMap != null)
			{
				m_Property_RenderMap.TryGetValue(relative, out render);
			}
			if (!render && m_Loader_assetObject)
			{
				render = m_Loader_assetObject.FindComponent<Renderer>(relative);
				if (render && m_Property_RenderMap == null)
				{
					m_Property_RenderMap = new Dictionary<string, Renderer>();
				}
				if (render)
				{
					m_Property_RenderMap[relative] = render;
				}
			}
			return render;
		}

		/// <summary>
		/// Returns false before loading, which turns every stop, play and pause call into a no-op.
		/// Otherwise the pooled lists are filled once with components on active objects under the
		/// asset and kept until Property_Release.
		/// </summary>
		public bool CheckComponentListVaild()
		{
			if (!m_Loader_assetObject)
			{
				return false;
			}
			if (m_Property_ParticleSystemList != null && m_Property_AnimationList != null)
			{
				return true;
			}
			m_Property_ParticleSystemList = ListPool<ParticleSystem>.Get();
			m_Loader_assetObject.GetComponentsInChildren(m_Property_ParticleSystemList);
			m_Property_AnimationList = ListPool<Animation>.Get();
			m_Loader_assetObject.GetComponentsInChildren(m_Property_AnimationList);
			return true;
		}

		public void ParticleProperty_Pause()
		{
			if (!CheckComponentListVaild())
			{
				return;
			}
			foreach (ParticleSystem ps in m_Property_ParticleSystemList)
			{
				ps.Pause(true);
			}
		}

		/// <summary>
		/// Emission is disabled as well as stopped, and Play re-enables it; clear also removes
		/// particles already alive.
		/// </summary>
		public void ParticleProperty_Stop(bool clear = false)
		{
			if (!CheckComponentListVaild())
			{
				return;
			}
			foreach (ParticleSystem ps in m_Property_ParticleSystemList)
			{
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = false;
				ps.Stop(true);
				if (clear)
				{
					ps.Clear();
				}
			}
		}

		public void ParticleProperty_Play()
		{
			if (!CheckComponentListVaild())
			{
				return;
			}
			foreach (ParticleSystem ps in m_Property_ParticleSystemList)
			{
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = true;
				ps.Play(true);
			}
		}

		public void AnimationProperty_Stop()
		{
			if (!CheckComponentListVaild())
			{
				return;
			}
			foreach (Animation anim in m_Property_AnimationList)
			{
				anim.Stop();
				anim.enabled = false;
			}
		}

		public void AnimationProperty_Play()
		{
			if (!CheckComponentListVaild())
			{
				return;
			}
			foreach (Animation anim in m_Property_AnimationList)
			{
				anim.enabled = true;
				anim.Play();
			}
		}

		/// <summary>
		/// The flag makes Property_ReleaseCache reset speeds to 1; every system changed here is in
		/// the map because it was found through Property_GetParticleSystem.
		/// </summary>
		public void ParticleProperty_SetSimulationSpeed(string relative, float speed)
		{
			if (string.IsNullOrEmpty(relative))
			{
				return;
			}
			ParticleSystem ps = Property_GetParticleSystem(relative);
			if (ps)
			{
				ParticleSystem.MainModule main = ps.main;
				main.simulationSpeed = speed;
				m_Property_IsChangeSimulationSpeed = true;
			}
		}

		/// <summary>
		/// A new property block replaces any block already set on the renderer, so only
		/// "_ClipAngel" is carried in it.
		/// </summary>
		public void ParticleProperty_SetCilpAngel(string relative, float angel)
		{
			if (string.IsNullOrEmpty(relative))
			{
				return;
			}
			Renderer render = Property_GetRender(relative);
			if (render)
			{
				MaterialPropertyBlock mpb = new MaterialPropertyBlock();
				mpb.SetFloat("_ClipAngel", angel);
				render.SetPropertyBlock(mpb);
			}
		}
		#endregion

		/// <summary>
		/// Replays particles and animations and restores speed 1, so a pooled effect is not reused
		/// while paused, stopped or sped up.
		/// </summary>
		private void Property_ReleaseCache()
		{
			ParticleProperty_Play();
			AnimationProperty_Play();
			if (m_Property_IsChangeSimulationSpeed)
			{
				if (m_Property_ParticleSystemMap != null)
				{
					foreach (var item in m_Property_ParticleSystemMap)
					{
						ParticleSystem.MainModule main = item.Value.main;
						main.simulationSpeed = 1;
					}
				}
				m_Property_IsChangeSimulationSpeed = false;
			}
		}

		/// <summary>
		/// Drops the particle cache and returns both component lists to their pools.
		/// </summary>
		public void Property_Release()
		{
			if (m_Property_ParticleSystemMap != null)
			{
				m_Property_ParticleSystemMap.Clear();
				m_Property_ParticleSystemMap = null;
			}
			if (m_Property_ParticleSystemList != null)
			{
				ListPool<ParticleSystem>.Release(m_Property_ParticleSystemList);
				m_Property_ParticleSystemList = null;
			}
			if (m_Property_AnimationList != null)
			{
				ListPool<Animation>.Release(m_Property_AnimationList);
				m_Property_AnimationList = null;
			}
		}
		#endregion

		#region Quality
		/// <summary>
		/// Records a child's original layer, taken before it was changed, so quality changes can
		/// decide its visibility.
		/// </summary>
		class PEffectObjectLayerInfo
		{
			public GameObject gameObject;
			public int layer;
		}
		private List<PEffectObjectLayerInfo> m_QualityCtrlObjects;

		/// <summary>
		/// Children are collected once per list; later calls only reapply visibility.
		/// </summary>
		private void Quality_InitGameObjects()
		{
			if (m_Loader_assetObject && m_QualityCtrlObjects == null)
			{
				m_QualityCtrlObjects = ListPool<PEffectObjectLayerInfo>.Get();
				m_Loader_assetObject.IteratorChild(Quality_OnIterChild);
			}
			Quality_OnChange();
		}

		/// <summary>
		/// Every visited child is moved to the effect layer, but only those that started in the
		/// ParticleHighLayer..ParticleLowLayer band are recorded.
		/// </summary>
		private void Quality_OnIterChild(Transform ts)
		{
			int gameObjectLayer = ts.gameObject.layer;
			ts.gameObject.layer = (this.layer == 0 ? GMEntityDefine.FightParticleLayer : this.layer);
			if (gameObjectLayer >= GMEntityDefine.ParticleHighLayer && gameObjectLayer <= GMEntityDefine.ParticleLowLayer)
			{
				PEffectObjectLayerInfo info = Pool<PEffectObjectLayerInfo>.Get();
				info.gameObject = ts.gameObject;
				info.layer = gameObjectLayer;
				m_QualityCtrlObjects.Add(info);
			}
		}

		/// <summary>
		/// Starts from the override or the global level. If a culling config applies and the
		/// entity's cullingLod has reached its quality, the level drops to
		/// effectQualityCullingQuality, or to 0 when already 2. Example: global 4, config quality
		/// 3, entity lod 3 gives effectQualityCullingQuality.
		/// </summary>
		private int Quality_GetQualityValue()
		{
			int newQuality = effectQualityIdx != -1 ? effectQualityIdx : QualityManager.currentLevelInt;
			GMEntity entity = GetGMEntity();
			if (entity != null)
			{
				int cullingConfId = effectQualityCullingIndex != -1 ? effectQualityCullingIndex : entity.avatarEffectQualityCullingIndex;
				if (cullingConfId == -1)
				{
					return newQuality;
				}
				int specifyQuality = GlobalQualitySetting.GetQuality(cullingConfId);
				if (specifyQuality != -1 && entity.cullingLod >= specifyQuality && specifyQuality <= newQuality)
				{
					newQuality = newQuality != 2 ? effectQualityCullingQuality : 0;
				}
			}
			return newQuality;
		}

		/// <summary>
		/// Quality 2 keeps objects whose layer is at least ParticleLowLayer, 3 at least
		/// ParticleMidLayer, 4 at least ParticleHighLayer, and 0 hides all; any other value leaves
		/// objects untouched.
		/// </summary>
		public void Quality_OnChange()
		{
			int curQuality = Quality_GetQualityValue();
			if (curQuality == -1)
			{
				return;
			}

			if (m_QualityCtrlObjects != null)
			{
				for (int i = 0; i < m_QualityCtrlObjects.Count; i++)
				{
					if (curQuality == 2)
					{
						m_QualityCtrlObjects[i].gameObject.SetActive(m_QualityCtrlObjects[i].layer >= GMEntityDefine.ParticleLowLayer);
					}
					else if (curQuality == 3)
					{
						m_QualityCtrlObjects[i].gameObject.SetActive(m_QualityCtrlObjects[i].layer >= GMEntityDefine.ParticleMidLayer);
					}
					else if (curQuality == 4)
					{
						m_QualityCtrlObjects[i].gameObject.SetActive(m_QualityCtrlObjects[i].layer >= GMEntityDefine.ParticleHighLayer);
					}
					else if (curQuality == 0)
					{
						m_QualityCtrlObjects[i].gameObject.SetActive(false);
					}
				}
			}
		}

		public void Quality_ReleaseCache()
		{
			effectQualityIdx = -1;
			useSplitPrefab = false;
		}
		/// <summary>
		/// References are cleared before the records and the list go back to their pools.
		/// </summary>
		public void Quality_Release()
		{
			if (m_QualityCtrlObjects != null)
			{
				foreach (var item in m_QualityCtrlObjects)
				{
					item.gameObject = null;
					item.layer = 0;
					Pool<PEffectObjectLayerInfo>.Release(item);
				}
				ListPool<PEffectObjectLayerInfo>.Release(m_QualityCtrlObjects);
				m_QualityCtrlObjects = null;
			}
		}
		#endregion

		#region Tween

		public Vector3 m_Tween_Start_Pos = Vector3.zero;
		/// <summary>
		/// Progress per second toward the entity, so the tween lasts 1/speed seconds: 5 gives 0.2
		/// seconds.
		/// </summary>
		public float m_Tween_Speed = 5;
		public bool m_Tween_Dirt = false;
		private float m_Tween_StartTime = 0;

		public void Tween_SetSpeed(float sp)
		{
			this.m_Tween_Speed = sp;
			m_Tween_Dirt = true;
		}

		/// <summary>
		/// Moves the root at once and arms the tween.
		/// </summary>
		public void Tween_SetStartPos(float x, float y, float z)
		{
			this.m_Tween_Start_Pos = new Vector3(x, y, z);

			this.transform.position = m_Tween_Start_Pos;

			m_Tween_Dirt = true;
		}


		void Tween_Init()
		{
			this.m_Tween_StartTime = 0;
		}

		/// <summary>
		/// Progress advances by Time.deltaTime times speed, and Lerp clamps, so the root reaches
		/// the entity's current root position and isEnd is set at progress 1. Without an entity the
		/// tween pauses.
		/// </summary>
		private void Tween_Update(float deltaTime)
		{
			if(!m_Tween_Dirt)
			{
				return;
			}

			GMEntity entity = GetGMEntity();

			if (entity == null)
			{
				return;
			}

			Vector3 position = entity.transform.position;
			
			m_Tween_StartTime += Time.deltaTime * m_Tween_Speed;
			
			transform.position = Vector3.Lerp(m_Tween_Start_Pos, position, m_Tween_StartTime);
			
			if (m_Tween_StartTime >= 1)
			{
				this.isEnd = true;
			}
			
		}

		/// <summary>
		/// Disarms the tween and sets speed to 1.
		/// </summary>
		public void Tween_ReleaseCache()
		{
			m_Tween_Dirt = false;
			m_Tween_Start_Pos = Vector3.zero;
			m_Tween_Speed = 1;
		}

		public void Tween_Release()
		{
			Tween_ReleaseCache();
		}
		#endregion
	}
}
