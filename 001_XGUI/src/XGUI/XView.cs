using UnityEngine;
using UnityEngine.Events;

namespace XGUI
{
    /// <summary>
    /// Base of the UI views: a marker component (views are found with GetComponent&lt;XView&gt;) that
    /// tells Lua when it is destroyed through onDestroy. Subclasses override Start, OnDestroy and
    /// ClearEvent.
    /// </summary>
    public class XView : MonoBehaviour
    {
        protected UnityEvent m_OnDestroy = new UnityEvent();

        public UnityEvent onDestroy
        {
            get { return m_OnDestroy; }
        }

        public virtual void Start()
        {
        }

        public virtual void ClearEvent()
        {
            if (m_OnDestroy != null)
            {
                m_OnDestroy.RemoveAllListeners();
                m_OnDestroy = null;
            }
        }

        public virtual void OnDestroy()
        {
            if (m_OnDestroy != null)
            {
                UnityEvent onDestroyEvent = m_OnDestroy;
                m_OnDestroy = null;
                onDestroyEvent.Invoke();
                onDestroyEvent.RemoveAllListeners();
            }
        }
    }
}
