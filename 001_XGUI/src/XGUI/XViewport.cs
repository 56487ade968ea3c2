/*
 * activeView is matched against the names of the direct children only. Start applies a serialized
 * name without raising onViewportChange. ClearEvent drops both events, so later changes notify no
 * one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace XGUI
{
    /// <summary>
    /// Shows one of its child views at a time: setting activeView activates the child of that name,
    /// deactivates the others and raises onViewportChange with the name.
    /// </summary>
    public class XViewport : XView
    {
        [Serializable]
        public class ViewportChangeEvent : UnityEvent<string>
        {
        }

        /// <summary>
        /// A name no child has deactivates every child, since each comparison fails.
        /// </summary>
        [SerializeField]
        private string m_ActiveView;

        private ViewportChangeEvent m_OnViewportChange = new ViewportChangeEvent();

        public ViewportChangeEvent onViewportChange
        {
            get { return m_OnViewportChange; }
        }

        public string activeView
        {
            get { return m_ActiveView; }
            set
            {
                // Setting the same name again neither re-applies activation nor raises the event,
                // so children toggled elsewhere stay as they are.
                if (m_ActiveView == value)
                {
                    return;
                }
                m_ActiveView = value;
                ShowActiveView();
                // Null after ClearEvent, hence the check.
                if (m_OnViewportChange != null)
                {
                    m_OnViewportChange.Invoke(value);
                }
            }
        }

        public override void Start()
        {
            base.Start();
            // An empty name at Start leaves the children as they are instead of hiding all of
            // them.
            if (!string.IsNullOrEmpty(m_ActiveView))
            {
                ShowActiveView();
            }
        }

        public override void ClearEvent()
        {
            base.ClearEvent();
            if (m_OnViewportChange != null)
            {
                m_OnViewportChange.RemoveAllListeners();
                m_OnViewportChange = null;
            }
        }

        private void ShowActiveView()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(child.name == m_ActiveView);
            }
        }
    }
}
