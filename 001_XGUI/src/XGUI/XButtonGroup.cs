/*
 * Buttons register and unregister themselves here. A button that becomes selected calls
 * NotifyButtonSelected, which deselects every other listed button without raising their onSelect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// Makes its XButtons exclusive: selecting one deselects the others.
    /// </summary>
    public class XButtonGroup : MonoBehaviour
    {
        private readonly List<XButton> m_Buttons = new List<XButton>();

        public XButton selectedButton
        {
            get
            {
                // Linear scan that returns the first selected button, or null when none is
                // selected.
                foreach (XButton button in m_Buttons)
                {
                    if (button != null && button.isSelected)
                    {
                        return button;
                    }
                }
                return null;
            }
        }

        public void RegisterButton(XButton button)
        {
            // Start and the group setter can both register the same button, so it is added only
            // once.
            if (!m_Buttons.Contains(button))
            {
                m_Buttons.Add(button);
            }
        }

        public void UnregisterButton(XButton button)
        {
            m_Buttons.Remove(button);
        }

        public void NotifyButtonSelected(XButton button)
        {
            // Iterates over a copy, so a change to the list during the loop cannot break the
            // enumeration.
            foreach (XButton other in m_Buttons.ToArray())
            {
                if (other != null && other != button)
                {
                    other.SetSelected(false, false);
                }
            }
        }
    }
}
