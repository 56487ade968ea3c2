/*
 * Lets a pointer drag pan a root transform across its local X/Z plane, keeping it inside the
 * rectangle given by dragBound, and adds inertia and a smoothed scroll-to-position on top. The
 * drag handlers move the root directly, while LateUpdate runs the scroll-to animation, decays the
 * leftover velocity after a drag, and estimates that velocity during a drag from how far the root
 * moved since the previous frame. Every move goes through MoveCamera, which recomputes the frustum
 * planes of the assigned camera and raises onCameraMove. _prevPosition and velocity are shared by
 * all these paths, and a camera must be assigned before any move happens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace XGUI
{
    /// <summary>
    /// 相机滚动组件(只能旋转Y轴)
    /// </summary>
    public class XCameraScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        /// <summary>
        /// 旋转的根节点
        /// </summary>
        private Transform _cameraRoot;
        private Camera _camera;
        /// <summary>
        /// Holds the six frustum planes of _camera and is replaced on each camera change or move,
        /// so callers reading cameraPlane get the planes for the current position.
        /// </summary>
        private Plane[] _cameraplane = new Plane[6];
        /// <summary>
        /// 是否开启滑动
        /// </summary>
        [Header("开启滑动")]
        public bool enableDrag = true;
        /// <summary>
        /// 是否激活惯性
        /// </summary>
        [Header("滑动惯性")]
        public bool inertia = true;
        /// <summary>
        /// 惯性阻尼
        /// </summary>
        [Header("惯性参数")]
        public float decelerationRate = 0.135f;
        /// <summary>
        /// 滑动灵敏度
        /// </summary>
        [Header("滑动灵敏度")]
        public float scrollSensitivity = 1.0f;
        /// <summary>
        /// 滚动的时间差
        /// </summary>
        private float _smoothTime = 0f;
        /// <summary>
        /// 是否要跳转
        /// </summary>
        private bool _scrollToing = false;
        /// <summary>
        /// 跳转位置
        /// </summary>
        private Vector2 _scrollTo = Vector2.zero;

        /// <summary>
        /// Speed of the root in local units per second: x follows local X and y follows local Z. It
        /// is also the state that SmoothDamp updates during a scroll-to.
        /// </summary>
        public Vector2 velocity;

        /// <summary>
        /// GetClosestPoint reads x and y as the X range and z and w as the Z range, so for example
        /// (-10, 10, -5, 5) keeps X in -10..10 and Z in -5..5.
        /// </summary>
        [Header("相机移动范围 (左右下上)")]
        public Vector4 dragBound;
        UnityEvent _onCameraMove = new UnityEvent();
        UnityEvent _onBeginDrag = new UnityEvent();
        UnityEvent _onEndDrag = new UnityEvent();

        [Header("扇形半径 (hud用)")]
        public float radius = 0;
        [Header("扇形角度 0~180 (hud用)")]
        public float angle = 0;

        public Camera camera
        {
            get { return _camera; }
            set
            {
                _camera = value;
                // Refreshes the planes at once so they match the new camera, before any listener
                // reads them.
                _cameraplane = GeometryUtility.CalculateFrustumPlanes(_camera);
                if (_onCameraMove != null)
                {
                    _onCameraMove.Invoke();
                }
            }
        }
        public Transform cameraRoot
        {
            get { return _cameraRoot; }
            set { _cameraRoot = value; }
        }
        public Plane[] cameraPlane
        {
            get { return _cameraplane; }
        }
        public UnityEvent onBeginDrag
        {
            get { return _onBeginDrag; }
        }
        public UnityEvent onEndDrag
        {
            get { return _onEndDrag; }
        }
        public UnityEvent onCameraMove
        {
            get { return _onCameraMove; }
        }

        private bool _dragging = false;
        public bool dragging { get { return _dragging; } }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (cameraRoot != null && enableDrag)
            {
                if (onBeginDrag != null)
                    onBeginDrag.Invoke();
                velocity = Vector2.zero;
                // Resets the reference position so the first velocity estimate of this drag
                // measures only movement made by the drag.
                _prevPosition = cameraRoot.localPosition;
            }
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (cameraRoot != null && enableDrag)
            {
                // Screen Y maps to local Z. With sensitivity 1, a 20 pixel drag moves the root 2
                // units before clamping.
                Vector2 localPoint = eventData.delta / 10f * scrollSensitivity;
                // Shrinks the step so the root lands on the nearest in-bounds point instead of
                // leaving dragBound.
                Vector2 offsetPosition = CalculateOffset(localPoint);
                MoveCamera(offsetPosition);

                _dragging = true;
            }
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
            if (onEndDrag != null)
                onEndDrag.Invoke();
        }

        public void ScrollToPosition(Vector2 value,float smoothTime = 0.1f)
        {
            if(cameraRoot != null)
            {
                _smoothTime = smoothTime;
                _scrollToing = true;
                // The target is clamped to dragBound first, so a target outside the bounds scrolls
                // to the nearest edge point instead.
                _scrollTo = GetClosestPoint(dragBound.x, dragBound.y, dragBound.z, dragBound.w, value.x, value.y);
            }
        }
        private void MoveCamera(Vector2 offSet)
        {
            Vector3 offv3 = new Vector3(offSet.x, 0, offSet.y);
            cameraRoot.localPosition += offv3;
            // MoveCamera is the only shown code that moves the root, so frustum planes and
            // onCameraMove listeners stay in step with every move.
            _cameraplane = GeometryUtility.CalculateFrustumPlanes(_camera);
            if (_onCameraMove != null)
            {
                _onCameraMove.Invoke();
            }
        }

        private Vector3 _prevPosition = Vector3.zero;

        private void LateUpdate()
        {
            if (!cameraRoot)
            {
                return;
            }

            if (!enableDrag)
            {
                velocity = Vector2.zero;
                _prevPosition = cameraRoot.localPosition;
                return;
            }

            if (_scrollToing)
            {
                // Unscaled time keeps the scroll and inertia running when Time.timeScale is 0.
                float deltaTime = Time.unscaledDeltaTime;
                Vector2 currvAntVector = new Vector2(cameraRoot.localPosition.x, cameraRoot.localPosition.z);
                // The same velocity field carries SmoothDamp state between frames. smoothTime is
                // roughly how long the approach takes.
                Vector2 nextValue = Vector2.SmoothDamp(currvAntVector, _scrollTo, ref velocity, _smoothTime, float.PositiveInfinity, deltaTime);

                MoveCamera(nextValue - currvAntVector);

                // The scroll ends once the root is within 0.1 units of the target. Velocity is then
                // zeroed so inertia does not carry on past the target.
                if((_scrollTo - nextValue).magnitude < 0.1f)
                {
                    velocity = Vector2.zero;
                    _prevPosition = cameraRoot.localPosition;
                    _scrollToing = false;
                }
                // While a scroll-to is active, drag inertia and velocity estimation are skipped
                // for the frame.
                return;
            }

            // With a zero delta this is non-zero only when the root sits outside dragBound, which
            // starts the pull-back below even when velocity is zero.
            Vector2 offset = CalculateOffset(Vector2.zero);
            float deltaTimeMove = Time.unscaledDeltaTime;

            if (!_dragging)
            {
                if (offset != Vector2.zero || velocity != Vector2.zero)
                {
                    Vector2 currAntVector = new Vector2(cameraRoot.localPosition.x, cameraRoot.localPosition.z);
                    Vector2 toAntVector = new Vector2(cameraRoot.localPosition.x, cameraRoot.localPosition.z);
                    for (int axis = 0; axis < 2; axis++)
                    {

                        if (inertia)
                        {
                            // The decay is scaled by frame time, so velocity shrinks to
                            // decelerationRate times its value per second on any frame rate. With
                            // 0.135 at 1/60 s, each frame multiplies it by about 0.967.
                            velocity[axis] *= (Mathf.Pow(decelerationRate, deltaTimeMove));
                            // Below 2 units per second the axis stops outright, so the drift ends
                            // instead of shrinking forever.
                            if (Mathf.Abs(velocity[axis]) < 2)
                            {
                                velocity[axis] = 0;
                            }
                            toAntVector[axis] += (velocity[axis] * deltaTimeMove);
                        }
                        else
                        {
                            velocity[axis] = 0;
                        }
                    }

                    // The inertia step is clamped like a drag step, so drift stops at the bounds.
                    offset = CalculateOffset(toAntVector - currAntVector);
                    MoveCamera(offset);
                }
            }

            //是否激活了惯性
            if (_dragging && inertia)
            {
                Vector3 newVelocity = (cameraRoot.localPosition - _prevPosition);
                // Turns this frame's displacement into units per second and blends it in with
                // weight 2 × deltaTime, smoothing jitter between drag events. The root's X and Z
                // go into velocity.x and velocity.y.
                velocity = Vector3.Lerp(velocity, new Vector3(newVelocity.x, newVelocity.z, 0) / deltaTimeMove, deltaTimeMove * 2.0f);
            }

            if (cameraRoot != null && cameraRoot.localPosition != _prevPosition)
            {
                // Keeping the previous position current each frame means the next estimate
                // measures only one frame of movement.
                _prevPosition = cameraRoot.localPosition;
            }

        }

        /// <summary>
        /// Returns the offset that moves the root to its current position plus delta, or to the
        /// nearest in-bounds point when that lands outside dragBound.
        /// </summary>
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            //计算移动x y
            float x = cameraRoot.localPosition.x + delta.x;
            float z = cameraRoot.localPosition.z + delta.y;

            if (IsInRect(dragBound.x, dragBound.w, dragBound.y, dragBound.w, dragBound.x, dragBound.z, dragBound.y, dragBound.z, x, z))
            {
                offset.x = x - cameraRoot.localPosition.x;
                offset.y = z - cameraRoot.localPosition.z;

            }
            else
            {
                Vector2 closestPoint = GetClosestPoint(dragBound.x, dragBound.y, dragBound.z, dragBound.w, x, z);
                offset.x = closestPoint.x - cameraRoot.localPosition.x;
                offset.y = closestPoint.y - cameraRoot.localPosition.z;
            }
            return offset;
        }

        private float GetCross(float x0, float y0, float x1, float y1, float x2, float y2)
        {
            // Sign of the 2D cross product: it tells which side of the line from (x0, y0) to (x1,
            // y1) the point (x2, y2) lies on, and is 0 on the line.
            return (x2 - x0) * (y1 - y0) - (x1 - x0) * (y2 - y0);
        }

        //判断一个点是否在矩形内部
        //E(x4,y4)      C(x3,y3)
        //   ┃‾‾‾‾‾‾‾┃
        //   ┃    ·P(x,y)   ┃
        //   ┃_______┃
        //A(x1,y1)     B(x2,y2)
        private bool IsInRect(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float x, float y)
        {
            // The point counts as inside only when all four edge tests are non-negative, so points
            // on an edge count as inside.
            return GetCross(x1, y1, x2, y2, x, y) >= 0 &&
                GetCross(x4, y4, x3, y3, x, y) >= 0 &&
                GetCross(x3, y3, x1, y1, x, y) >= 0 &&
                GetCross(x2, y2, x4, y4, x, y) >= 0;
        }

        /// <summary>
        /// 获取边缘点坐标
        /// </summary>
        /// <param name="minX"></param>
        /// <param name="maxX"></param>
        /// <param name="minY"></param>
        /// <param name="maxY"></param>
        /// <param name="x">需要计算的x</param>
        /// <param name="y">需要计算的y</param>
        /// <returns></returns>
        private Vector2 GetClosestPoint(float minX, float maxX, float minY, float maxY, float x, float y)
        {
            // Clamps each axis on its own. For bounds (-10, 10, -5, 5), the point (12, -7) becomes
            // (10, -5). If a minimum exceeds its maximum, the maximum wins.
            if (x < minX)
            {
                x = minX;
            }
            if (x > maxX)
            {
                x = maxX;
            }
            if (y < minY)
            {
                y = minY;
            }
            if (y > maxY)
            {
                y = maxY;
            }
            return new Vector2(x, y);
        }
        /// <summary>
        /// After this call the event properties return null. The Invoke sites in this class check
        /// for null and skip, but outside code adding listeners would hit a null event.
        /// </summary>
        public void ClearEvent()
        {
            if(_onBeginDrag != null)
            {
                _onBeginDrag.RemoveAllListeners();
                _onBeginDrag = null;
            }
            if (_onEndDrag != null)
            {
                _onEndDrag.RemoveAllListeners();
                _onEndDrag = null;
            }
            if(_onCameraMove != null)
            {
                _onCameraMove.RemoveAllListeners();
                _onCameraMove = null;
            }
        }
    }
}
