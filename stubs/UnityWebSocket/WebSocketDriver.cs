// Stand-in for UnityWebSocket (the UnityWebSocket library, not available here): the hidden component that raises the sockets' queued events on the main thread each frame.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace UnityWebSocket
{
    internal sealed class WebSocketDriver : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> s_Events = new ConcurrentQueue<Action>();
        private static WebSocketDriver s_Instance;

        // As in the library, the driver is made on first use (on the main thread) and survives scene loads.
        internal static void Ensure()
        {
            if (s_Instance != null)
            {
                return;
            }
            GameObject go = new GameObject("[UnityWebSocket]");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<WebSocketDriver>();
        }

        // Safe from any thread.
        internal static void Post(Action action)
        {
            s_Events.Enqueue(action);
        }

        private void Update()
        {
            int count = s_Events.Count;
            for (int i = 0; i < count && s_Events.TryDequeue(out Action action); i++)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // When the driver goes (EngineLoop.Reset destroys every object), the events not yet raised go with it.
        private void OnDestroy()
        {
            if (!ReferenceEquals(s_Instance, this))
            {
                return;
            }
            s_Instance = null;
            while (s_Events.TryDequeue(out Action _))
            {
            }
        }
    }
}
