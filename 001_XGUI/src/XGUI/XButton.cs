/*
 * SetSelected is the one place where m_IsSelected changes. It refreshes the graphic, tells the
 * group so the group can deselect the other buttons, and raises onSelect only when notify is set.
 * Clicks and the isSelected setter both go through it with notify on, while the group deselects
 * other buttons with notify off. Group membership is registered from Start and from the group
 * setter, and dropped in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// Button with a selected state shown by selectedGraphic and an optional label. A click selects
    /// a button of an XButtonGroup (the group deselects the others) and toggles a button without
    /// one; becoming selected raises onSelect.
    /// </summary>
    public class XButton : Button
    {
        [SerializeField]
        private Graphic m_SelectedGraphic;

        [SerializeField]
        private XTextMeshProUGUI m_LabelText;

        [SerializeField]
        private XButtonGroup m_Group;

        [SerializeField]
        private bool m_IsSelected;

        private UnityEvent m_OnSelect = new UnityEvent();

        public UnityEvent onSelect
        {
            get { return m_OnSelect; }
        }

        public Graphic selectedGraphic
        {
            get { return m_SelectedGraphic; }
            set
            {
                m_SelectedGraphic = value;
                UpdateSelectedGraphic();
            }
        }

        public XTextMeshProUGUI labelText
        {
            get { return m_LabelText; }
            set { m_LabelText = value; }
        }

        public string label
        {
            get { return m_LabelText != null ? m_LabelText.text : null; }
            set
            {
                if (m_LabelText != null)
                {
                    m_LabelText.text = value;
                }
            }
        }

        public XButtonGroup group
        {
            get { return m_Group; }
            set
            {
                // Moving to another group leaves the old one first; a button that joins while
                // selected makes the new group deselect its other buttons.
                if (m_Group == value)
                {
                    return;
                }
                if (m_Group != null)
                {
                    m_Group.UnregisterButton(this);
                }
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterButton(this);
                    if (m_IsSelected)
                    {
                        m_Group.NotifyButtonSelected(this);
                    }
                }
            }
        }

        public bool isSelected
        {
            get { return m_IsSelected; }
            set { SetSelected(value, true); }
        }

        /// <summary>
        /// With notify, becoming selected raises onSelect.
        /// </summary>
        public void SetSelected(bool selected, bool notify)
        {
            // With no change only the graphic is refreshed, with no group or event work, so
            // selecting an already selected button raises onSelect once.
            if (m_IsSelected == selected)
            {
                UpdateSelectedGraphic();
                return;
            }
            m_IsSelected = selected;
            UpdateSelectedGraphic();
            // The group is told before onSelect fires, so onSelect listeners already see the other
            // buttons deselected.
            if (selected && m_Group != null)
            {
                m_Group.NotifyButtonSelected(this);
            }
            if (selected && notify && m_OnSelect != null)
            {
                m_OnSelect.Invoke();
            }
        }

        protected override void Start()
        {
            base.Start();
            if (m_Group != null)
            {
                m_Group.RegisterButton(this);
            }
            UpdateSelectedGraphic();
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            // base.OnPointerClick has already raised onClick under the same left-button, active
            // and interactable checks, so onClick listeners see the state from before the click.
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            // In a group a click always selects, and a selected button stays selected; outside a
            // group it toggles, so selected becomes false and unselected becomes true.
            SetSelected(m_Group != null || !m_IsSelected, true);
        }

        protected override void OnDestroy()
        {
            if (m_Group != null)
            {
                m_Group.UnregisterButton(this);
            }
            if (m_OnSelect != null)
            {
                m_OnSelect.RemoveAllListeners();
            }
            base.OnDestroy();
        }

        private void UpdateSelectedGraphic()
        {
            if (m_SelectedGraphic == null)
            {
                return;
            }
            // An XImage is hidden through visible, which keeps the component enabled and only
            // empties its mesh, so the layout stays as it is.
            XImage image = m_SelectedGraphic as XImage;
            if (image != null)
            {
                image.visible = m_IsSelected;
            }
            else
            {
                m_SelectedGraphic.enabled = m_IsSelected;
            }
        }
    }
}
