using System;
using System.Collections.Generic;

namespace SelneRo.Fight.Util
{
    /// <summary>
    /// A list of per-frame callbacks (deltaTime, time) run in the order they were added. Each gets a
    /// non-zero id for Remove. Callbacks added during Update first run on the next Update, and removed
    /// ones stop at once.
    /// </summary>
    public class FightCallUtil
    {
        private class CallItem
        {
            public int id;
            public Action<float, float> fun;
            public bool once;
        }

        private readonly List<CallItem> m_Items = new List<CallItem>();
        private int m_LastId;

        public int Count
        {
            get { return m_Items.Count; }
        }

        /// <summary>
        /// Calls fun every Update until removed. With unique, a fun already registered keeps its id
        /// and is not added twice.
        /// </summary>
        public int AddEvent(Action<float, float> fun, bool unique = false)
        {
            if (unique)
            {
                for (int i = 0; i < m_Items.Count; i++)
                {
                    if (m_Items[i].fun != null && !m_Items[i].once && m_Items[i].fun.Equals(fun))
                    {
                        return m_Items[i].id;
                    }
                }
            }
            return Add(fun, false);
        }

        /// <summary>
        /// Calls fun once, on the next Update.
        /// </summary>
        public int NextFrameCall(Action<float, float> fun)
        {
            return Add(fun, true);
        }

        public void Remove(int id)
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (m_Items[i].id == id)
                {
                    m_Items[i].fun = null;
                }
            }
        }

        public void Update(float deltaTime, float time)
        {
            int count = m_Items.Count;
            for (int i = 0; i < count; i++)
            {
                CallItem item = m_Items[i];
                Action<float, float> fun = item.fun;
                if (fun == null)
                {
                    continue;
                }
                if (item.once)
                {
                    item.fun = null;
                }
                fun(deltaTime, time);
            }
            m_Items.RemoveAll(item => item.fun == null);
        }

        private int Add(Action<float, float> fun, bool once)
        {
            if (fun == null)
            {
                return 0;
            }
            m_LastId++;
            if (m_LastId <= 0)
            {
                m_LastId = 1;
            }
            m_Items.Add(new CallItem { id = m_LastId, fun = fun, once = once });
            return m_LastId;
        }
    }
}
