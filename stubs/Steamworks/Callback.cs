// Stand-in for Steamworks.NET (the Steam client API, not available here): Callback<T>, a handler for one kind of Steam answer, called from SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate m_Func;

        private Callback(DispatchDelegate func)
        {
            m_Func = func;
        }

        /// <summary>
        /// The handler stays registered for the program's life, since this stub has no Unregister
        /// or Dispose, unlike Steamworks.NET's Callback&lt;T&gt;.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            CallbackDispatcher.Register(typeof(T), callback.OnRunCallback);
            return callback;
        }

        private void OnRunCallback(object param)
        {
            if (m_Func != null)
            {
                m_Func((T)param);
            }
        }
    }

    internal static class CallbackDispatcher
    {
        private static readonly Dictionary<Type, List<Action<object>>> s_Handlers = new Dictionary<Type, List<Action<object>>>();

        internal static void Register(Type type, Action<object> handler)
        {
            lock (s_Handlers)
            {
                List<Action<object>> list;
                if (!s_Handlers.TryGetValue(type, out list))
                {
                    list = new List<Action<object>>();
                    s_Handlers[type] = list;
                }
                list.Add(handler);
            }
        }

        internal static void Dispatch(object result)
        {
            Action<object>[] handlers;
            lock (s_Handlers)
            {
                List<Action<object>> list;
                if (!s_Handlers.TryGetValue(result.GetType(), out list))
                {
                    return;
                }
                handlers = list.ToArray();
            }
            foreach (Action<object> handler in handlers)
            {
                try
                {
                    handler(result);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
    }
}
