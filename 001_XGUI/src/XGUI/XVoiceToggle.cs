/*
 * One member of an XVoiceToggleGroup; its on state changes through the group. ChageValue asks the
 * group to update every member, and the group switches this toggle on or off and raises its event.
 * ChageValue then raises the event once more, so this toggle's listeners run twice per call. The
 * toggle registers with its group in OnEnable, and OnDisable removes runtime listeners, so they
 * must be added again after re-enabling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// 语音Toggle
    /// </summary>
    public class XVoiceToggle : MonoBehaviour
    {
        /// <summary>
        /// 值改变时触发
        /// </summary>
        public OnValueChangeEvent OnValueChange = new OnValueChangeEvent();

        /// <summary>
        /// 是否打开
        /// </summary>
        private bool m_IsOn;

        [SerializeField]
        private XVoiceToggleGroup m_Group;

        /// <summary>
        /// 是否打开
        /// </summary>
        public bool isOn
        {
            get
            {
                return m_IsOn;
            }
            set
            {
                m_IsOn = value;
            }
        }

        public XVoiceToggleGroup group
        {
            get
            {
                return m_Group;
            }
            set
            {
                m_Group = value;
            }
        }
    
        void OnEnable()
        {
            if (m_Group == null)
            {
                // 父节点绑定父类
                GameObject parent = transform.parent.gameObject;
                // With no group assigned, the group is looked up on the direct parent only, so
                // this object must have a parent.
                SetToggleGroup(parent.TryGetComponent<XVoiceToggleGroup>(), true);
            }
            else
            {
                SetToggleGroup(m_Group, true);
            }
        }
        /// <summary>
        /// 绑定父类
        /// </summary>
        void SetToggleGroup(XVoiceToggleGroup newGroup, bool setMemberValue)
        {
            // A null group leaves m_Group unchanged, and with setMemberValue false nothing is
            // stored or registered.
            if (newGroup != null)
            {
                if (setMemberValue)
                {
                    m_Group = newGroup;
                    // AddToggle ignores duplicates, so re-enabling does not register the toggle
                    // twice.
                    m_Group.AddToggle(this);
                }
            }
        }

        /// <summary>
        /// 值改变时调用
        /// </summary>
        public void ChageValue()
        {
            // Needs m_Group to be set; the group runs SwitchOn or SwitchOff here, which already
            // invokes OnValueChange once before the invoke below.
            m_Group.NotifyToggleOn(this);
            OnValueChange.Invoke();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void SwitchOff()
        {
            // Raises the event even when the toggle was already off.
            m_IsOn = false;
            OnValueChange.Invoke();
        }

        /// <summary>
        /// 打开
        /// </summary>
        public void SwitchOn()
        {
            m_IsOn = true;
            OnValueChange.Invoke();
        }

        public void OnDisable()
        {
            // RemoveAllListeners clears only listeners added at runtime, not those set in the
            // inspector.
            OnValueChange.RemoveAllListeners();
        }

        /// <summary>
        /// 值改变广播
        /// </summary>
        public class OnValueChangeEvent : UnityEvent
        {

        }
    }
}
