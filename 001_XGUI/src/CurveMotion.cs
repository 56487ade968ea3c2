/// <summary>
/// Moves a transform along a path built from animation curves, from a start point to a target over
/// a total time, optionally reversed, with extra curves for scale and Euler rotation. Play records
/// the start, can derive the duration from speed, and applies the first pose. After that, Update
/// (or SimulationUpdate in simulation mode) calls UpdateInternal, which turns elapsed time into a
/// 0–1 progress value and feeds it to either the offset-based path (Normal) or the 3D curve path
/// (D3). CurveMotionData and CurveMotionUlitity repeat the same position math statelessly.
/// CurveObjs builds integer-valued curves from flat number lists, XAvatarAnimationMessageAgent
/// routes mapped string messages to entities, and XCullingBehaviour reports a bounding sphere to a
/// culling group and tints by distance level.
/// </summary>
public class CurveMotion : UnityEngine.MonoBehaviour
{
	public enum CurveType
	{
		Normal = 0,
		D3 = 1
	}
	public enum UpdateMode
	{
		Update = 0,
		Simulation = 1
	}
	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 m_StartPos = UnityEngine.Vector3.zero;
	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 m_TargetPos = UnityEngine.Vector3.zero;
	/// <summary>
	/// Per-axis multiplier applied to curve offsets; a -1 component flips that side. In the Normal
	/// path only x (right offset) and y (up offset) matter, while the D3 path scales the whole
	/// curve point before it is placed in the world.
	/// </summary>
	public UnityEngine.Vector3 mirror = UnityEngine.Vector3.one;
	public bool drawGizmos = true;
	private UnityEngine.Transform m_CacheTransform;
	/// <summary>
	/// When set, positions go to this callback instead of being written to the transform's
	/// localPosition; onRotateSet works the same way for Euler angles.
	/// </summary>
	public System.Action<UnityEngine.Vector3> onPositionSet;
	public System.Action<UnityEngine.Vector3> onRotateSet;
	[UnityEngine.SerializeField]
	private CurveMotion.UpdateMode m_UpdateMode;
	[UnityEngine.SerializeField]
	private float m_CurrentTime;
	[UnityEngine.SerializeField]
	private float m_TotalTime;
	[UnityEngine.SerializeField]
	private float m_Speed;
	[UnityEngine.SerializeField]
	private UnityEngine.Transform m_Target;
	private bool m_IsMotioning;
	[UnityEngine.SerializeField]
	private bool m_EnableRotate;
	public int sportId;
	public bool useCurveScale;
	/// <summary>
	/// When true, progress runs from 1 down to 0 as time grows, so the path is traced from its end
	/// back to its start.
	/// </summary>
	private bool m_IsBack;
	private bool m_IsResetPosWhenDisable;
	[UnityEngine.SerializeField]
	private CurveMotion.CurveType m_CurveType;
	public UnityEngine.AnimationCurve curveForward;
	public UnityEngine.AnimationCurve curveRight;
	public UnityEngine.AnimationCurve curveUp;
	public UnityEngine.AnimationCurve curveScaleX;
	public UnityEngine.AnimationCurve curveScaleY;
	public UnityEngine.AnimationCurve curveScaleZ;
	public UnityEngine.AnimationCurve curve3DPosX;
	public UnityEngine.AnimationCurve curve3DPosY;
	public UnityEngine.AnimationCurve curve3DPosZ;
	public UnityEngine.AnimationCurve curveRotateX;
	public UnityEngine.AnimationCurve curveRotateY;
	public UnityEngine.AnimationCurve curveRotateZ;
	/// <summary>
	/// If either limit is non-zero, Play checks both, so a minimum of 2 with a maximum of 0 rejects
	/// every distance above 0.
	/// </summary>
	public float minMotionDistance;
	public float maxMotionDistance;
	public UnityEngine.Transform cacheTransform
	{
		get
		{
			// Re-fetches the transform when the cached reference is missing or compares equal to
			// null.
			if (this.m_CacheTransform == null || this.m_CacheTransform.Equals(null))
			{
				this.m_CacheTransform = base.transform;
			}
			return this.m_CacheTransform;
		}
	}
	public CurveMotion.UpdateMode updateMode
	{
		get
		{
			return this.m_UpdateMode;
		}
		set
		{
			this.m_UpdateMode = value;
		}
	}
	public float currentTime
	{
		get
		{
			return this.m_CurrentTime;
		}
		set
		{
			this.m_CurrentTime = value;
		}
	}
	public float totalTime
	{
		get
		{
			return this.m_TotalTime;
		}
		set
		{
			this.m_TotalTime = value;
		}
	}
	public float speed
	{
		get
		{
			return this.m_Speed;
		}
		set
		{
			this.m_Speed = value;
		}
	}
	public UnityEngine.Vector3 startPos
	{
		get
		{
			return this.m_StartPos;
		}
		set
		{
			this.m_StartPos = value;
		}
	}
	public UnityEngine.Vector3 targetPos
	{
		get
		{
			return this.m_TargetPos;
		}
		set
		{
			this.m_TargetPos = value;
		}
	}
	public UnityEngine.Transform target
	{
		get
		{
			return this.m_Target;
		}
		set
		{
			this.m_Target = value;
		}
	}
	public bool isMotioning
	{
		get
		{
			return this.m_IsMotioning;
		}
		private set
		{
			this.m_IsMotioning = value;
		}
	}
	public bool enableRotate
	{
		get
		{
			return this.m_EnableRotate;
		}
		set
		{
			this.m_EnableRotate = value;
		}
	}
	public bool isBack
	{
		get
		{
			return this.m_IsBack;
		}
		set
		{
			this.m_IsBack = value;
		}
	}
	public bool isResetPosWhenDisable
	{
		get
		{
			return this.m_IsResetPosWhenDisable;
		}
		set
		{
			this.m_IsResetPosWhenDisable = value;
		}
	}
	public CurveMotion.CurveType curveType
	{
		get
		{
			return this.m_CurveType;
		}
		set
		{
			this.m_CurveType = value;
		}
	}
	private void Update()
	{
		// Frame-driven stepping happens only in Update mode and only while a motion started by
		// Play has not yet reached totalTime.
		if (this.updateMode == CurveMotion.UpdateMode.Update)
		{
			float deltaTime = UnityEngine.Time.deltaTime;
			if (this.isMotioning)
			{
				this.UpdateInternal(deltaTime);
			}
		}
	}
	private void UpdateInternal(float deltaTime)
	{
		// Elapsed time only grows; Play resets it to 0, and a deltaTime of 0 re-applies the pose
		// for the current time.
		this.m_CurrentTime += deltaTime;
		float v = 0f;
		// InverseLerp clamps to 0–1; with totalTime 2 and currentTime 0.5, forward progress is
		// 0.25 and reversed progress is 0.75. With totalTime 0, both forms give 0.
		if (this.isBack)
		{
			v = UnityEngine.Mathf.InverseLerp(this.totalTime, 0f, this.currentTime);
		}
		else
		{
			v = UnityEngine.Mathf.InverseLerp(0f, this.totalTime, this.currentTime);
		}
		if (this.curveType == CurveMotion.CurveType.Normal)
		{
			this.SetTransformValue(this.GetMotionPos(v));
		}
		else if (this.curveType == CurveMotion.CurveType.D3)
		{
			UnityEngine.Vector3 localScale;
			UnityEngine.Vector3 pos;
			this.GetMotionPos3DCurve(v, out pos, out localScale);
			this.SetTransformValue(pos);
			// Scale is written straight to the transform; onPositionSet does not intercept it.
			this.cacheTransform.localScale = localScale;
		}
		if (this.enableRotate)
		{
			this.SetTransformRotate(this.GetRotateByCurve(v));
		}
		// The final pose at progress 1 (or 0 when reversed) is applied before the motion is marked
		// finished, and a totalTime of 0 or less ends the motion on the first call.
		if (this.m_CurrentTime >= this.totalTime)
		{
			this.isMotioning = false;
		}
	}
	private void SetTransformValue(UnityEngine.Vector3 pos)
	{
		if (this.onPositionSet == null)
		{
			this.cacheTransform.localPosition = pos;
		}
		else
		{
			this.onPositionSet(pos);
		}
	}
	private void SetTransformRotate(UnityEngine.Vector3 rotate)
	{
		if (this.onRotateSet == null)
		{
			this.cacheTransform.localEulerAngles = rotate;
		}
		else
		{
			this.onRotateSet(rotate);
		}
	}
	private UnityEngine.Vector3 GetMotionPos(float v)
	{
		// A target transform, if assigned, overrides targetPos and is read by its world position
		// on every evaluation.
		UnityEngine.Vector3 result = this.targetPos;
		if (this.m_Target != null)
		{
			result = this.m_Target.position;
		}
		UnityEngine.Vector3 result2 = UnityEngine.Vector3.zero;
		if (this.curveForward != null && this.curveForward.length > 0)
		{
			// The forward curve's value is the fraction of the way from start to target; the lerp
			// is unclamped, so values above 1 overshoot. With start (0,0,0), target (0,0,10) and a
			// curve value of 0.5, the base point is (0,0,5). Without this curve, the offsets below
			// are added to the origin.
			result2 = UnityEngine.Vector3.LerpUnclamped(this.startPos, result, this.curveForward.Evaluate(v));
		}
		if (this.curveRight != null && this.curveRight.length > 0)
		{
			UnityEngine.Vector3 right = UnityEngine.Vector3.right;
			right.Scale(this.mirror);
			// Adds a sideways offset along the right axis of a rotation that faces from start
			// toward target, scaled by the right curve's value.
			result2 += UnityEngine.Quaternion.LookRotation((result - this.startPos).normalized) * right * this.curveRight.Evaluate(v);
		}
		if (this.curveUp != null && this.curveUp.length > 0)
		{
			UnityEngine.Vector3 up = UnityEngine.Vector3.up;
			up.Scale(this.mirror);
			// The vertical offset uses the world up axis rather than one relative to the travel
			// direction.
			result2 += up * this.curveUp.Evaluate(v);
		}
		return result2;
	}
	private void GetMotionPos3DCurve(float v, out UnityEngine.Vector3 resultPos, out UnityEngine.Vector3 resultScale)
	{
		resultPos = UnityEngine.Vector3.zero;
		resultScale = UnityEngine.Vector3.one;
		// All three position curves are required; otherwise the pose is the zero position with
		// unit scale.
		if (this.curve3DPosX == null || this.curve3DPosX.length < 1 || this.curve3DPosY == null || this.curve3DPosY.length < 1 || this.curve3DPosZ == null || this.curve3DPosZ.length < 1)
		{
			return;
		}
		UnityEngine.Vector3 vector = UnityEngine.Vector3.zero;
		// The last key of each curve gives the curve's end point in curve space, used below to
		// compare the curve's length with the real distance.
		vector.x = this.curve3DPosX.keys[this.curve3DPosX.keys.Length - 1].value;
		vector.y = this.curve3DPosY.keys[this.curve3DPosY.keys.Length - 1].value;
		vector.z = this.curve3DPosZ.keys[this.curve3DPosZ.keys.Length - 1].value;
		// Curve space is placed with its origin at startPos and its z axis facing targetPos, so a
		// curve's z values run toward the target. The m_Target transform is not used here.
		UnityEngine.Matrix4x4 lhs = UnityEngine.Matrix4x4.LookAt(this.startPos, this.targetPos, UnityEngine.Vector3.up);
		float num = 0f;
		if (this.useCurveScale)
		{
			// Ratio of the real distance to the curve end point's distance, minus 1. A distance of
			// 10 against an end-point magnitude of 5 gives 1; a distance of 2.5 gives -0.5.
			num = (this.targetPos - this.startPos).magnitude / vector.magnitude - 1f;
		}
		resultPos.x = this.curve3DPosX.Evaluate(v);
		resultPos.y = this.curve3DPosY.Evaluate(v);
		resultPos.z = this.curve3DPosZ.Evaluate(v);
		// Scale comes from the curves only when all three exist; otherwise it stays (1,1,1).
		if (this.curveScaleX != null && this.curveScaleX.length > 0 && this.curveScaleY != null && this.curveScaleY.length > 0 && this.curveScaleZ != null && this.curveScaleZ.length > 0)
		{
			resultScale.x = this.curveScaleX.Evaluate(v);
			resultScale.y = this.curveScaleY.Evaluate(v);
			resultScale.z = this.curveScaleZ.Evaluate(v);
		}
		if (this.useCurveScale && !float.IsInfinity(num))
		{
			if (num < 0f)
			{
				// When the real distance is shorter than the curve's, the whole shape shrinks
				// evenly; -0.5 scales every axis by 0.5.
				resultPos.Scale(new UnityEngine.Vector3(1f + num, 1f + num, 1f + num));
			}
			else
			{
				// When the real distance is longer, only the forward axis is stretched; 1 gives a
				// factor of (1,1,2), which keeps the side and height of the arc.
				resultPos.Scale(UnityEngine.Vector3.forward * num + UnityEngine.Vector3.one);
			}
		}
		resultPos.Scale(this.mirror);
		// Mirroring happens in curve space, before the point is moved into place by the look-at
		// matrix.
		resultPos = lhs.MultiplyPoint(resultPos);
	}
	private UnityEngine.Vector3 GetRotateByCurve(float v)
	{
		UnityEngine.Vector3 result = UnityEngine.Vector3.zero;
		// All three rotation curves are required; otherwise the rotation is zero Euler angles.
		if (this.curveRotateX == null || this.curveRotateX.length < 1 || this.curveRotateY == null || this.curveRotateY.length < 1 || this.curveRotateZ == null || this.curveRotateZ.length < 1)
		{
			return result;
		}
		result.x = this.curveRotateX.Evaluate(v);
		result.y = this.curveRotateY.Evaluate(v);
		result.z = this.curveRotateZ.Evaluate(v);
		return result;
	}
	public void SimulationUpdate()
	{
		// This call does not check isMotioning, so it applies the pose for the current time even
		// after the motion has finished.
		if (this.updateMode == CurveMotion.UpdateMode.Simulation)
		{
			this.UpdateInternal(0f);
		}
	}
	public void Play()
	{
		// The distance check uses the startPos stored before this call, because the current
		// position is recorded only afterwards.
		if (this.minMotionDistance != 0f || this.maxMotionDistance != 0f)
		{
			float f = UnityEngine.Vector3.Distance(this.startPos, this.targetPos);
			if (f < this.minMotionDistance || f > this.maxMotionDistance)
			{
				return;
			}
		}
		this.m_CurrentTime = 0f;
		this.m_IsMotioning = true;
		// The motion always starts from where the object is now, so startPos set earlier is
		// overwritten.
		this.m_StartPos = this.cacheTransform.localPosition;
		if (this.enableRotate)
		{
			// With rotation enabled, start and target coincide, so the forward lerp stays in place
			// and the motion becomes a turn with curve offsets.
			this.m_TargetPos = this.m_StartPos;
		}
		// A speed of 0 or less keeps the current totalTime, so the duration must then be set
		// directly.
		if ((double)this.speed > 0.0)
		{
			this.ReCalcTime();
		}
		// Applying progress 0 at once places the object at the path start in the same frame.
		this.UpdateInternal(0f);
	}
	public void ReCalcTime()
	{
		// Duration equals distance divided by speed; a distance of 10 at speed 5 gives 2. The
		// result is not positive or finite unless speed is positive.
		this.m_TotalTime = UnityEngine.Vector3.Distance(this.targetPos, this.startPos) / this.speed;
	}
	/// <summary>
	/// Stops the motion and clears the speed, the distance limits, rotation and all curve
	/// references; positions, times and the update mode stay as they are.
	/// </summary>
	public void Resert()
	{
		this.m_IsMotioning = false;
		this.speed = 0f;
		this.minMotionDistance = 0f;
		this.maxMotionDistance = 0f;
		this.enableRotate = false;
		this.curveForward = null;
		this.curveRight = null;
		this.curveUp = null;
		this.curveScaleX = null;
		this.curveScaleY = null;
		this.curveScaleZ = null;
		this.curve3DPosX = null;
		this.curve3DPosY = null;
		this.curve3DPosZ = null;
		this.curveRotateX = null;
		this.curveRotateY = null;
		this.curveRotateZ = null;
	}
	/// <summary>
	/// Loads the curve set for an id into this component without starting it, so Play must follow.
	/// On a missing library or curve it logs and leaves the current curves unchanged.
	/// </summary>
	public void SetSportData(int curveId)
	{
		SportLibrary curvelibrary = SportLibrary.GetCurvelibrary();
		if (curvelibrary == null)
		{
			XLogger.ERROR_Format("CurveMotion.PlaySport 曲线运动库不存在！ curveId={0}", new object[]
			{
				curveId
			});
			return;
		}
		SportLibrary.SportCurveObject curve = curvelibrary.GetCurve(curveId);
		if (curve == null)
		{
			XLogger.ERROR_Format("CurveMotion.PlaySport 曲线数据不存在！ curveId={0}", new object[]
			{
				curveId
			});
			return;
		}
		// The component refers to the library's curve objects, since AnimationCurve is a reference
		// type, so editing them here also affects other users of the same entry.
		this.curveForward = curve.sportCurve.curveFoward;
		this.curveRight = curve.sportCurve.curveRight;
		this.curveUp = curve.sportCurve.curveUp;
		this.curve3DPosX = curve.sportCurve.curve3DPosX;
		this.curve3DPosY = curve.sportCurve.curve3DPosY;
		this.curve3DPosZ = curve.sportCurve.curve3DPosZ;
		this.curveScaleX = curve.sportCurve.curveScaleX;
		this.curveScaleY = curve.sportCurve.curveScaleY;
		this.curveScaleZ = curve.sportCurve.curveScaleZ;
		this.curveRotateX = curve.sportCurve.curveRotateX;
		this.curveRotateY = curve.sportCurve.curveRotateY;
		this.curveRotateZ = curve.sportCurve.curveRotateZ;
	}
	private void OnDisable()
	{
		if (this.isResetPosWhenDisable)
		{
			// Writes the transform directly and does not go through onPositionSet.
			base.transform.localPosition = this.startPos;
		}
	}
	private void OnDrawGizmos()
	{
		if (!this.drawGizmos)
		{
			return;
		}
		// Draws the path as short segments with a 0.1 sphere at each segment's end, sampling
		// progress in steps of 0.033 for about 31 steps. The last segment ends just past 1, where
		// the curves' wrap modes decide the value.
		float num = 0.033f;
		float num2 = 0f;
		while (num2 < 1f)
		{
			if (this.curveType == CurveMotion.CurveType.Normal)
			{
				UnityEngine.Vector3 motionPos = this.GetMotionPos(num2);
				num2 += num;
				UnityEngine.Vector3 motionPos2 = this.GetMotionPos(num2);
				UnityEngine.Gizmos.DrawLine(motionPos, motionPos2);
				UnityEngine.Gizmos.DrawWireSphere(motionPos2, 0.1f);
			}
			else if (this.curveType == CurveMotion.CurveType.D3)
			{
				UnityEngine.Vector3 from;
				UnityEngine.Vector3 to;
				UnityEngine.Vector3 vector;
				this.GetMotionPos3DCurve(num2, out from, out vector);
				num2 += num;
				this.GetMotionPos3DCurve(num2, out to, out vector);
				UnityEngine.Gizmos.DrawLine(from, to);
				UnityEngine.Gizmos.DrawWireSphere(to, 0.1f);
			}
		}
	}
}
/// <summary>
/// Plain holder for the same inputs as CurveMotion but with no transform, timing or rotation.
/// GetSportData fills only the curves, so startPos and targetPos must be set by the caller.
/// </summary>
public class CurveMotionData
{
	private UnityEngine.Vector3 m_StartPos = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_TargetPos = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 mirror = UnityEngine.Vector3.one;
	public bool useCurveScale;
	public UnityEngine.AnimationCurve curveForward;
	public UnityEngine.AnimationCurve curveRight;
	public UnityEngine.AnimationCurve curveUp;
	public UnityEngine.AnimationCurve curveScaleX;
	public UnityEngine.AnimationCurve curveScaleY;
	public UnityEngine.AnimationCurve curveScaleZ;
	public UnityEngine.AnimationCurve curve3DPosX;
	public UnityEngine.AnimationCurve curve3DPosY;
	public UnityEngine.AnimationCurve curve3DPosZ;
	public UnityEngine.Vector3 startPos
	{
		get
		{
			return this.m_StartPos;
		}
		set
		{
			this.m_StartPos = value;
		}
	}
	public UnityEngine.Vector3 targetPos
	{
		get
		{
			return this.m_TargetPos;
		}
		set
		{
			this.m_TargetPos = value;
		}
	}
}
/// <summary>
/// Stateless versions of the two position calculations. Unlike CurveMotion, there is no target
/// transform, no scale output, and the 3D version ignores useCurveScale.
/// </summary>
public class CurveMotionUlitity
{
	public static UnityEngine.Vector3 GetMotionPos(CurveMotionData curveMotionData, float progress)
	{
		UnityEngine.Vector3 zero = UnityEngine.Vector3.zero;
		if (curveMotionData.curveForward != null && curveMotionData.curveForward.length > 0)
		{
			// Same math as CurveMotion.GetMotionPos but always aimed at targetPos; a forward curve
			// value of 0.25 from (0,0,0) to (0,0,8) gives (0,0,2).
			zero = UnityEngine.Vector3.LerpUnclamped(curveMotionData.startPos, curveMotionData.targetPos, curveMotionData.curveForward.Evaluate(progress));
		}
		if (curveMotionData.curveRight != null && curveMotionData.curveRight.length > 0)
		{
			UnityEngine.Vector3 right = UnityEngine.Vector3.right;
			right.Scale(curveMotionData.mirror);
			zero += UnityEngine.Quaternion.LookRotation((curveMotionData.targetPos - curveMotionData.startPos).normalized) * right * curveMotionData.curveRight.Evaluate(progress);
		}
		if (curveMotionData.curveUp != null && curveMotionData.curveUp.length > 0)
		{
			UnityEngine.Vector3 up = UnityEngine.Vector3.up;
			up.Scale(curveMotionData.mirror);
			zero += up * curveMotionData.curveUp.Evaluate(progress);
		}
		return zero;
	}
	public static UnityEngine.Vector3 GetMotionPos3DCurve(CurveMotionData curveMotionData, float progress)
	{
		UnityEngine.Vector3 zero = UnityEngine.Vector3.zero;
		if (curveMotionData.curve3DPosX == null || curveMotionData.curve3DPosX.length < 1 || curveMotionData.curve3DPosY == null || curveMotionData.curve3DPosY.length < 1 || curveMotionData.curve3DPosZ == null || curveMotionData.curve3DPosZ.length < 1)
		{
			return zero;
		}
		UnityEngine.Vector3 vector = UnityEngine.Vector3.zero;
		vector.x = curveMotionData.curve3DPosX.keys[curveMotionData.curve3DPosX.keys.Length - 1].value;
		vector.y = curveMotionData.curve3DPosY.keys[curveMotionData.curve3DPosY.keys.Length - 1].value;
		vector.z = curveMotionData.curve3DPosZ.keys[curveMotionData.curve3DPosZ.keys.Length - 1].value;
		// Curve space has its origin at startPos and its z axis facing targetPos, as in
		// CurveMotion; the curve point is mirrored and then moved into world space.
		UnityEngine.Matrix4x4 lhs = UnityEngine.Matrix4x4.LookAt(curveMotionData.startPos, curveMotionData.targetPos, UnityEngine.Vector3.up);
		zero.x = curveMotionData.curve3DPosX.Evaluate(progress);
		zero.y = curveMotionData.curve3DPosY.Evaluate(progress);
		zero.z = curveMotionData.curve3DPosZ.Evaluate(progress);
		zero.Scale(curveMotionData.mirror);
		zero = lhs.MultiplyPoint(zero);
		return zero;
	}
	/// <summary>
	/// Returns null, after logging, when the library or the curve id is missing, so callers must
	/// check the result.
	/// </summary>
	public static CurveMotionData GetSportData(int curveId)
	{
		SportLibrary curvelibrary = SportLibrary.GetCurvelibrary();
		if (curvelibrary == null)
		{
			XLogger.ERROR_Format("CurveMotion.PlaySport 曲线运动库不存在！ curveId={0}", new object[]
			{
				curveId
			});
			return null;
		}
		SportLibrary.SportCurveObject curve = curvelibrary.GetCurve(curveId);
		if (curve == null)
		{
			XLogger.ERROR_Format("CurveMotion.PlaySport 曲线数据不存在！ curveId={0}", new object[]
			{
				curveId
			});
			return null;
		}
		return new CurveMotionData
		{
			curveForward = curve.sportCurve.curveFoward,
			curveRight = curve.sportCurve.curveRight,
			curveUp = curve.sportCurve.curveUp,
			curve3DPosX = curve.sportCurve.curve3DPosX,
			curve3DPosY = curve.sportCurve.curve3DPosY,
			curve3DPosZ = curve.sportCurve.curve3DPosZ,
			curveScaleX = curve.sportCurve.curveScaleX,
			curveScaleY = curve.sportCurve.curveScaleY,
			curveScaleZ = curve.sportCurve.curveScaleZ
		};
	}
}
/// <summary>
/// Lazily created single instance that collects raw integers per id, then turns them into
/// AnimationCurves that can be looked up and evaluated as whole numbers.
/// </summary>
public class CurveObjs
{
	private static CurveObjs instance;
	private System.Collections.Generic.Dictionary<int, UnityEngine.AnimationCurve> curveDic = new System.Collections.Generic.Dictionary<int, UnityEngine.AnimationCurve>();
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> curveInfos = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
	public static CurveObjs GetInstance()
	{
		if (CurveObjs.instance == null)
		{
			CurveObjs.instance = new CurveObjs();
		}
		return CurveObjs.instance;
	}
	/// <summary>
	/// The key is id and the stored entry is value. Each call appends one number
	/// to the list for that key.
	/// </summary>
	public void InitCurvesValue(int id, int value)
	{
		if (!this.curveInfos.ContainsKey(id))
		{
			this.curveInfos[id] = new System.Collections.Generic.List<int>();
		}
		this.curveInfos[id].Add(value);
	}
	/// <summary>
	/// Requires at least one InitCurvesValue call first; otherwise it logs and builds nothing.
	/// </summary>
	public void CreateCurves()
	{
		if (this.curveInfos.Count == 0)
		{
			UnityEngine.Debug.Log("请先初始化curves数据");
			return;
		}
		int num = 0;
		using (System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>.Enumerator enumerator = this.curveInfos.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<int>> current = enumerator.Current;
				// An id that already has a curve is skipped, so the first built curve wins and any
				// newer data for it is thrown away by the Clear below.
				if (!this.curveDic.ContainsKey(current.Key))
				{
					// Every six numbers form one keyframe: time, value, in tangent, out tangent,
					// in weight, out weight. Integer division drops the remainder, so a 14-entry
					// list yields 2 keyframes from entries 0–11.
					num = current.Value.Count / 6;
					UnityEngine.Keyframe[] array = new UnityEngine.Keyframe[num];
					for (int i = 0; i < num; i++)
					{
						array[i] = new UnityEngine.Keyframe((float)current.Value[6 * i], (float)current.Value[6 * i + 1], (float)current.Value[6 * i + 2], (float)current.Value[6 * i + 3], (float)current.Value[6 * i + 4], (float)current.Value[6 * i + 5]);
					}
					this.curveDic[current.Key] = new UnityEngine.AnimationCurve(array);
					// The last two entries of the list are read as the pre- and post-wrap modes;
					// with 14 entries these are entries 12 and 13.
					this.curveDic[current.Key].preWrapMode = (UnityEngine.WrapMode)System.Enum.ToObject(typeof(UnityEngine.WrapMode), current.Value[current.Value.Count - 2]);
					this.curveDic[current.Key].postWrapMode = (UnityEngine.WrapMode)System.Enum.ToObject(typeof(UnityEngine.WrapMode), current.Value[current.Value.Count - 1]);
				}
			}
		}
		// Pending data is cleared after each build, so later InitCurvesValue calls start fresh
		// lists.
		this.curveInfos.Clear();
	}
	public int GetCurveValue(int id, float time)
	{
		if (this.curveDic.ContainsKey(id))
		{
			// The evaluated result is truncated to an int.
			return (int)this.curveDic[id].Evaluate(time);
		}
		// An unknown id gives 0, which looks the same as a curve that evaluates to 0.
		return 0;
	}
}
/// <summary>
/// Adds nothing to CurveMotion; it behaves the same as the base class.
/// </summary>
public class GMEntityMotion : CurveMotion
{
}
/// <summary>
/// Maps incoming message keys to strings of the form "entity_number_text" and forwards each match
/// to an entity in PelviZa.GMEntityManager.entityMap.
/// </summary>
public class XAvatarAnimationMessageAgent : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.Dictionary<string, string> eventMap = new System.Collections.Generic.Dictionary<string, string>();
	public void AddEvent(string key, string value)
	{
		// An existing key is overwritten rather than duplicated.
		this.eventMap[key] = value;
	}
	public void RemoveEvent(string overrideClipName)
	{
		if (!this.eventMap.ContainsKey(overrideClipName))
		{
			return;
		}
		this.eventMap.Remove(overrideClipName);
	}
	public void ClearEvent()
	{
		this.eventMap.Clear();
	}
	/// <summary>
	/// Empty arguments, unmapped keys and empty mapped values are ignored without logging.
	/// </summary>
	public void OnAnimationClipMessage(string arg)
	{
		if (string.IsNullOrEmpty(arg))
		{
			return;
		}
		string text = string.Empty;
		if (!this.eventMap.TryGetValue(arg, out text))
		{
			return;
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string[] array = text.Split(new char[]
		{
			'_'
		});
		if (array.Length < 1)
		{
			return;
		}
		int num = -1;
		try
		{
			// For a mapped value "12_3_hit", 12 is the entity key, 3 is passed as the number and
			// "hit" as the text; any parts after the third are ignored.
			num = int.Parse(array[0]);
			PelviZa.GMEntity gMEntity;
			if (!PelviZa.GMEntityManager.entityMap.TryGetValue(num, out gMEntity))
			{
				// A missing entity ends the call silently.
				return;
			}
			gMEntity.Anim_CallAnimationClipEvent(int.Parse(array[1]), array[2]);
		}
		catch (System.Exception ex)
		{
			// A non-numeric part or fewer than three parts throws, and the exception is only
			// logged as a warning, so the message is dropped.
			UnityEngine.Debug.LogWarning(ex.ToString());
		}
	}
}
/// <summary>
/// Registers itself with the group assigned before Start, sends its world position and radius to
/// that group every frame, and removes itself when destroyed.
/// </summary>
public class XCullingBehaviour : UnityEngine.MonoBehaviour, XCullingGroup.ICulling
{
	public float radius = 1f;
	public XCullingGroup group;
	public XCullingGroup cullingGroup
	{
		get;
		set;
	}
	/// <summary>
	/// Registration happens only if group is already set when Start runs.
	/// </summary>
	private void Start()
	{
		if (this.group != null)
		{
			this.group.AddCullingObject(this);
		}
	}
	private void OnDestroy()
	{
		if (this.group != null)
		{
			this.group.RemoveCullingObject(this);
		}
	}
	private void Update()
	{
		if (this.group != null)
		{
			this.group.UpdateBoundingSphere(this, base.transform.position, this.radius);
		}
	}
	public void OnXCullingVisible(bool visible)
	{
	}
	/// <summary>
	/// Tints the renderer from green at level 0 to red at lodMax - 1; with lodMax 5 and level 2, t
	/// is 0.5, giving the midpoint. With lodMax 1, t is 0, so the tint stays green.
	/// </summary>
	public void OnXCullingDistance(int lod, int lodMax)
	{
		float t = UnityEngine.Mathf.InverseLerp(0f, (float)(lodMax - 1), (float)lod);
		UnityEngine.Renderer component = base.GetComponent<UnityEngine.Renderer>();
		if (component)
		{
			UnityEngine.Color green = UnityEngine.Color.green;
			UnityEngine.Color red = UnityEngine.Color.red;
			UnityEngine.Color color = UnityEngine.Color.Lerp(green, red, t);
			// A property block sets the color on this renderer only, leaving the shared material
			// unchanged; a new block is built on each call.
			UnityEngine.MaterialPropertyBlock materialPropertyBlock = new UnityEngine.MaterialPropertyBlock();
			materialPropertyBlock.SetColor("_Color", color);
			component.SetPropertyBlock(materialPropertyBlock);
		}
	}
	public void OnXCullingDistance_Detail()
	{
	}
	public void OnXCullingDistance_DetailEx()
	{
	}
	public void OnXCullingDistance_DetailDx()
	{
	}
}
