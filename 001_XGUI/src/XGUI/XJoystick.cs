/*
 * Turns pointer input on a UI stick into values for two named CrossPlatformInputManager virtual
 * axes. Pressing and dragging move the pivot graphic inside the background, clamped to
 * MovementRange, and pass the offset to the axes; releasing recentres the pivot and sets the axes
 * to zero. The same events detect taps: a press released within a second without dragging fires
 * the single-tap callback, and two such releases close together fire the double-tap callback.
 * Background and pivot opacity fade between an idle and a pressed level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;

namespace XGUI
{
    /// <summary>
    /// 摇杆
    /// </summary>
    public class XJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        /// <summary>
        /// Chooses which component of the pointer offset reaches the axes; the other is forced to
        /// 0.
        /// </summary>
        public enum AxisOption { Both, OnlyHorizontal, OnlyVertical }

        /// <summary>
        /// 按下 弹出摇杆
        /// </summary>
        public bool followDownPos; 

        //控制输出的轴
        public AxisOption axesToUse = AxisOption.Both;

        //移动范围
        public int MovementRange = 100;

        //常态化
        public bool isNormalized = true;

        //横轴
        public string horizontalAxisName = "Horizontal";
        //纵轴
        public string verticalAxisName = "Vertical";

        //闲置状态不透明度
        public float fadeUp = 0.7f;
        //tween时间
        public float tweenTime = 0.3f;

        /// <summary>
        /// When false, a drag still cancels the tap and fires onDrag but does not move the stick.
        /// </summary>
        public bool isCanDrag = true;

        /// <summary>
        /// Window after a first tap in which a second release counts as a double tap; Update drops
        /// the pending tap once it passes.
        /// </summary>
        private float  CLICKPRESS_TIME = 0.2f;

        /// <summary>
        /// Longest press, in seconds, that still fires onSingleCall on release.
        /// </summary>
        private float  CHECK_CLICK_TIME = 1;

        //单击事件
        public UnityAction onSingleCall;
        //双击
        public UnityAction onDoubleCall;

        public bool isShowBg;

        public bool isDown { get; private set; }  //点击中

        public UnityAction onDrag;

        private float firstClickTime = 0;
        private bool onceClick = false; //true 等待第二次点击

        /// <summary>
        /// Set on press only when onSingleCall is assigned and cleared by any drag; double taps are
        /// counted only while it is set.
        /// </summary>
        private bool callSingle;    //手指在摇杆上放下   后触发单击事件
        private float singleClickTime = 0;

        private Vector3 m_StartPos;      //下落时 起始点

        /// <summary>
        /// Registered with or looked up from CrossPlatformInputManager in OnEnable and removed in
        /// OnDisable.
        /// </summary>
        CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
        CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input

        private RectTransform m_Background;     //背景
        private RectTransform m_Transform;      //本身
        private RectTransform m_JoystickPivot;
        private RectTransform m_RotateBg;       //发光指向背景

        private RectTransform m_FreeBack;       //摇杆点击自由区域

        private Graphic       m_BackgroundGraphic;        //Background 图元
        private Graphic       m_JoystickPivotGraphic;

        void OnEnable()
        {
            // Runs before Start, so the axes exist before any pointer event arrives.
            CreateVirtualAxes();
        }

        void Start()
        {
            // Children are found by fixed paths; Background and Background/Pivot must exist
            // because their components are read right away. The background's starting position is
            // kept to return to after a follow-touch press.
            m_Transform = GetComponent<RectTransform>();
            m_JoystickPivot = m_Transform.Find("Background/Pivot") as RectTransform;
            m_Background = m_Transform.Find("Background") as RectTransform;
            m_FreeBack = m_Transform.Find("FreeBackground") as RectTransform;
            m_RotateBg = m_Transform.Find("Background/RotateBg") as RectTransform;
            m_StartPos = m_Background.localPosition;
            m_BackgroundGraphic = m_Background.GetComponent<Graphic>();
            m_JoystickPivotGraphic = m_JoystickPivot.GetComponent<Graphic>();

            SetFreeBack();
            PlayEffect(true);
        }

        void Update()
        {
            // Drops a pending first tap after CLICKPRESS_TIME so a later tap starts a new pair.
            if (onDoubleCall != null && onceClick && Time.time - firstClickTime > CLICKPRESS_TIME)
            {
                firstClickTime = 0.0f;
                onceClick = false;
            }
        }

        //摇杆点击
        public void OnPointerDown(PointerEventData data)
        {
            // With followDownPos the whole background jumps to the touch point. When a tap
            // callback is set the pivot is not moved on press, so a plain tap sends no axis input;
            // otherwise the stick responds at once.
            isDown = true;
            PlayEffect(false);
            bool isGet;
            if(followDownPos)
            {
                Vector2 localPosition;
                isGet = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Transform, data.position, data.pressEventCamera, out localPosition);
                if (isGet)
                    m_Background.localPosition = localPosition;
            }      

            if(onSingleCall != null)
            {
                callSingle = true;
                singleClickTime = Time.time;
            }
            else
            {
                UpdatePivotPosition(data);
            }
        }

        //手指抬起
        public void OnPointerUp(PointerEventData data)
        {
            // isDown is cleared before PlayEffect so it fades to the idle opacity, and the axes
            // are zeroed before any tap callback runs.
            isDown = false;

            PlayEffect(false);
            VirtualReset();   
            if(callSingle)
            {
                if(onSingleCall != null && Time.time - singleClickTime <= CHECK_CLICK_TIME)
                {
                    onSingleCall();
                }
                // The first qualifying release records its time; a second one before Update clears
                // onceClick (within 0.2 s) fires onDoubleCall and resets the toggle.
                if(onDoubleCall != null)
                {
                    //待点击
                    if(onceClick)
                    {
                        onDoubleCall();
                    }
                    else
                    {
                        firstClickTime = Time.time;
                    }
                    onceClick = !onceClick;                  
                }
            }
            callSingle = false;
            singleClickTime = 0;
            if (m_RotateBg)
                m_RotateBg.gameObject.SetActive(false);
        }

        //按下移动
        public void OnDrag(PointerEventData data)
        {
            // Any drag turns the press into stick input, so no tap fires on release.
            callSingle = false;
            singleClickTime = 0;
            if(onDrag != null)
            {
                onDrag();
            }
            if(isCanDrag)
            {
                UpdatePivotPosition(data);
                UpdateRotateBg();
            }        
        }

        public void UpdateVirtualAxes(Vector2 value)
        {
            var delta = value;
            // Divides the offset by MovementRange. When isNormalized is set, the result is scaled
            // to length 1: an offset of (50, 0) with range 100 gives (1, 0). A
            // zero vector stays zero.
            delta /= MovementRange;

            if (isNormalized)
                delta = delta.normalized;

            m_HorizontalVirtualAxis.Update(delta.x);
            m_VerticalVirtualAxis.Update(delta.y);
        }

        void CreateVirtualAxes()
        {
            // set axes to use
            // create new axes based on axes to use
            // if virtual axes have already been created - they may need to be updated
            if(!CrossPlatformInputManager.AxisExists(horizontalAxisName))
            {
                // create new horizontal virtual axis
                m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
            }
            else
            {
                // An axis already registered under the same name is reused, so components sharing
                // a name hold the same axis object.
                m_HorizontalVirtualAxis = CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName);
            }

            if (!CrossPlatformInputManager.AxisExists(verticalAxisName))
            {
                // create new vertical virtual axis
                m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);                
            }
            else
            {
                m_VerticalVirtualAxis = CrossPlatformInputManager.VirtualAxisReference(verticalAxisName);
            }
        }

        //禁用摇杆点击区域-
        public void SetFreeBack()
        {
            // The free area is active only when the background follows the touch.
            if(m_FreeBack)
                m_FreeBack.gameObject.SetActive(followDownPos);
        }

        void VirtualReset()
        {
            //归位
            m_JoystickPivot.localPosition = Vector3.zero;
            // Puts the background back at the position read in Start.
            if (followDownPos)
            {
                m_Background.localPosition = m_StartPos;
            }

            //归零 
            UpdateVirtualAxes(Vector2.zero);
        }

        //更新指向坐标点
        protected void UpdatePivotPosition(PointerEventData data)
        {
            //data.position屏幕坐标 转 UI坐标
            Vector2 localPosition;
            // Measured in the background's local space, so the offset is taken from the
            // background's origin.
            var isGet = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Background, data.position, data.pressEventCamera, out localPosition);
            if (isGet)
            {
                // OnlyHorizontal keeps only x and OnlyVertical keeps only y.
                if (axesToUse != AxisOption.Both && axesToUse != AxisOption.OnlyHorizontal)
                    localPosition.x = 0;
                if (axesToUse != AxisOption.Both && axesToUse != AxisOption.OnlyVertical)
                    localPosition.y = 0;

                //限定摇杆最大值
                if (localPosition.magnitude > MovementRange)
                    localPosition = localPosition.normalized * MovementRange;

                // After clamping, a pointer at (300, 400) with MovementRange 100 puts the pivot at
                // (60, 80), and the axes receive that offset scaled by UpdateVirtualAxes.
                m_JoystickPivot.localPosition = localPosition;
                UpdateVirtualAxes(localPosition);
            }
        }

        //更新发光背景角度
        void UpdateRotateBg()
        {
            if(m_RotateBg)
            {
                m_RotateBg.gameObject.SetActive(true);
                Vector2 axis = m_JoystickPivot.localPosition;
                // Atan gives -90 to 90 degrees and the sign of x fixes the side: (50, 50) gives
                // -45, (50, 0) gives -90, (-50, 0) gives 90. Whenever x is 0 the angle is set to
                // 0, replacing whatever Atan returned for the division by zero.
                float angle = Mathf.Rad2Deg * Mathf.Atan(axis.y / axis.x);
                if (axis.x == 0)
                    angle = 0;
                else if (axis.x > 0)
                    angle -= 90;
                else
                    angle += 90;
                m_RotateBg.rotation = Quaternion.Euler(0, 0, angle);
            }
        }

        //播放透明度动画
        public void PlayEffect(bool instant)
        {
            if(m_BackgroundGraphic != null)
            {
                // Full opacity while pressed or when isShowBg is set, fadeUp otherwise; instant
                // uses a zero duration, and the fade ignores time scale.
                m_BackgroundGraphic.CrossFadeAlpha((isDown || isShowBg) ? 1 : fadeUp, instant ? 0f : tweenTime, true);
            }
            if(m_JoystickPivotGraphic != null)
            {
                m_JoystickPivotGraphic.CrossFadeAlpha((isDown || isShowBg) ? 1 : fadeUp, instant ? 0f : tweenTime, true);
            }
        }

        void OnDisable()
        {
            // Resets first so the axes read zero before they are removed from the manager.
            VirtualReset();

            // remove the joysticks from the cross platform input
            m_HorizontalVirtualAxis.Remove();
            m_VerticalVirtualAxis.Remove();
        }

        private void OnDestroy()
        {
            onSingleCall = null;
            onDoubleCall = null;
            onDrag = null;
            isShowBg = false;
        }
    }
}
