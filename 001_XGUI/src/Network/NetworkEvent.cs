/*
 * Queues network events raised on any thread and runs them on whichever thread calls Update. Add
 * and Dispatch share a lock on the handler map, and Dispatch and Update share a second lock on the
 * pending list. Update moves pending entries to an execution list and calls them with no lock
 * held.
 */
namespace Network
{
    using System.Collections.Generic;
    
    /// <summary>
    /// 消息处理与回调
    /// </summary>
    public class NetworkEvent<T>
    {
        /// <summary>
        /// One queued call: the handler delegate as it stood at Dispatch time and the argument it
        /// will get.
        /// </summary>
        class EventObject
        {
            public System.Action<T> action;
            public T data;
        }

        private Dictionary<NetworkEventType, System.Action<T>> m_EventMap     = new Dictionary<NetworkEventType, System.Action<T>>();
        private List<EventObject> m_WaitThreadSyncEvent = new List<EventObject>();
        private List<EventObject> m_ExecuteEvent = new List<EventObject>();

        public void Add(NetworkEventType eventType, System.Action<T> action)
        {
            System.Threading.Monitor.Enter(m_EventMap);

            // Adding a second handler for the same type combines the delegates, so both run, in
            // the order they were added.
            if( m_EventMap.ContainsKey(eventType) ) 
            {
                m_EventMap[eventType] += action;
            }
            else
            {
                m_EventMap.Add(eventType, action);
            }

            System.Threading.Monitor.Exit(m_EventMap);
        }

        /// <summary>
        /// 执行网络事件（主线程执行)
        /// </summary>
        public void Update()
        {
            // This never blocks. While a dispatching thread holds the lock, events wait for a
            // later Update.
            if (!System.Threading.Monitor.TryEnter(m_WaitThreadSyncEvent))
            {
                XLogger.DEBUG("NetworkEvent::Update() Monitor.TryEnte  lock");
                return;
            }

            // Entries are copied out so that handlers, which run after the lock is released, can
            // call Dispatch again. Those new entries go into m_WaitThreadSyncEvent and run on the
            // next Update.
            if (m_WaitThreadSyncEvent.Count > 0)
            {
                foreach (var info in m_WaitThreadSyncEvent)
                {
                    m_ExecuteEvent.Add(info);
                }
                m_WaitThreadSyncEvent.Clear();
            }

            System.Threading.Monitor.Exit(m_WaitThreadSyncEvent);

            if (m_ExecuteEvent.Count > 0)
            {
                int done = 0;
                try
                {
                    foreach (var info in m_ExecuteEvent)
                    {
                        // An event is counted before it runs, so a throwing handler's own event is
                        // removed too. Example: with three events where the second throws, done is
                        // 2 and the first two are removed. The third stays at the front for the
                        // next Update, and the exception propagates.
                        done++;
                        info.action(info.data);
                    }
                }
                finally
                {
                    m_ExecuteEvent.RemoveRange(0, done);
                }
            }
        }

        /// <summary>
        /// 派发网络事件（网络线程执行)
        /// </summary>
        public void Dispatch(NetworkEventType eventType, T data)
        {
            System.Action<T> action = null;

            System.Threading.Monitor.Enter(m_EventMap);
            // Delegates are immutable, so later Add calls don't change handlers that are already
            // queued. An event with no handler is dropped.
            m_EventMap.TryGetValue(eventType, out action);
            System.Threading.Monitor.Exit(m_EventMap);

            if (action == null)
            {
                return;
            }

            System.Threading.Monitor.Enter(m_WaitThreadSyncEvent);

            var info = new EventObject();
            info.action = action;
            info.data = data;

            m_WaitThreadSyncEvent.Add(info);

            System.Threading.Monitor.Exit(m_WaitThreadSyncEvent);
        }

        /// <summary>
        /// m_ExecuteEvent is not emptied, so events left behind by a throwing handler still run on
        /// the next Update.
        /// </summary>
        public void Clear()
        {
            System.Threading.Monitor.Enter(m_EventMap);

            m_EventMap.Clear();

            System.Threading.Monitor.Exit(m_EventMap);

            System.Threading.Monitor.Enter(m_WaitThreadSyncEvent);

            m_WaitThreadSyncEvent.Clear();

            System.Threading.Monitor.Exit(m_WaitThreadSyncEvent);
        }
    }
}
