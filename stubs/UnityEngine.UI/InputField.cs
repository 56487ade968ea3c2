// Stand-in for UnityEngine.UI (Unity's UI package, not available here): InputField. Setting text fires onValueChanged; a
// left click or being selected focuses the field, which then takes the characters of Input.inputString each frame ('\b'
// deletes, '\n' or '\r' ends the edit); the edit also ends when the field is deselected, firing onEndEdit with the text.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's InputField, this stub has no caret or selection, character limit or Escape to
    /// restore the old text, and it reads Input.inputString in LateUpdate instead of the event
    /// queue while selected.
    /// </summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        private bool m_Focused;

        public string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (m_Text == next)
                {
                    return;
                }
                m_Text = next;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Activate();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            Activate();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            string typed = Input.inputString;
            if (!m_Focused || typed.Length == 0)
            {
                return;
            }
            StringBuilder edited = new StringBuilder(m_Text);
            bool ended = false;
            foreach (char c in typed)
            {
                if (c == '\n' || c == '\r')
                {
                    ended = true;
                    break;
                }
                // With no caret, '\b' removes the last character: "ab" becomes "a", and on empty
                // text it does nothing.
                if (c == '\b')
                {
                    if (edited.Length > 0)
                    {
                        edited.Length--;
                    }
                }
                else
                {
                    edited.Append(c);
                }
            }
            text = edited.ToString();
            if (ended)
            {
                EndEdit();
            }
        }

        private void Activate()
        {
            if (IsActive() && IsInteractable())
            {
                m_Focused = true;
            }
        }

        private void EndEdit()
        {
            if (!m_Focused)
            {
                return;
            }
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
