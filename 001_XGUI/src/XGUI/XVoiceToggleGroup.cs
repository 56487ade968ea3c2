/*
 * Keeps at most one registered voice toggle on. Clicking a toggle flips it and switches the others
 * off, and clicking the toggle that is on turns every toggle off. Toggles add themselves from
 * their OnEnable, and the list is cleared when the group is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// 语音ToggleGroup
    /// </summary>
    public class XVoiceToggleGroup : MonoBehaviour
    {
        /// <summary>
        /// 所有显示
        /// </summary>
        private List<XVoiceToggle> m_Toggles = new List<XVoiceToggle>();

        /// <summary>
        /// 上一次对象
        /// </summary>
        private XVoiceToggle lastToggle;


        /// <summary>
        /// 通知关闭
        /// </summary>
        /// <param name="toggle">标签</param>
        public void NotifyToggleOn(XVoiceToggle toggle)
        {
            // With A on and B clicked, A gets SwitchOff and B gets SwitchOn; clicking B again
            // turns everything off. Every toggle other than the clicked one gets SwitchOff and its
            // event, even if it was already off.
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (m_Toggles[i] == toggle)
                {
                    // 当前点击的标签
                    if (m_Toggles[i].isOn)
                    {
                        m_Toggles[i].SwitchOff();
                    }
                    else
                    {
                        m_Toggles[i].SwitchOn();
                    }
                }
                else
                {
                    // 其他的标签都关闭
                    m_Toggles[i].SwitchOff();
                }
            }
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        public void AddToggle(XVoiceToggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void OnDisable()
        {
            // The list stays empty until toggles register again through their own OnEnable.
            m_Toggles.Clear();
        }
    }
}
