// Stand-in for XLua (xLua's runtime, not available here): ObjectTranslatorPool, mapping any lua_State of an env to its translator.
using System;
using System.Collections.Generic;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        private static readonly ObjectTranslatorPool s_Instance = new ObjectTranslatorPool();

        private readonly object m_Lock = new object();
        // Copy-on-write snapshot keyed by each env's main lua_State.
        private volatile Dictionary<IntPtr, ObjectTranslator> m_Translators = new Dictionary<IntPtr, ObjectTranslator>();
        private volatile ObjectTranslator m_Only;

        public static ObjectTranslatorPool Instance
        {
            get { return s_Instance; }
        }

        public ObjectTranslator Find(IntPtr L)
        {
            // With one translator registered, this stub returns it for any L; xLua's pool matches
            // L or its main state instead.
            ObjectTranslator only = m_Only;
            if (only != null)
            {
                return only;
            }
            Dictionary<IntPtr, ObjectTranslator> map = m_Translators;
            ObjectTranslator translator;
            if (map.TryGetValue(L, out translator))
            {
                return translator;
            }
            // A coroutine: every thread of a state shares the registry, whose slot 1 is the main thread.
            KLua lua = KLua.FromIntPtr(L);
            lua.RawGetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.MainThread);
            IntPtr main = lua.ToPointer(-1);
            lua.Pop(1);
            map.TryGetValue(main, out translator);
            return translator;
        }

        internal void Add(IntPtr mainState, ObjectTranslator translator)
        {
            lock (m_Lock)
            {
                Dictionary<IntPtr, ObjectTranslator> map = new Dictionary<IntPtr, ObjectTranslator>(m_Translators);
                map[mainState] = translator;
                Publish(map);
            }
        }

        internal void Remove(IntPtr mainState)
        {
            lock (m_Lock)
            {
                Dictionary<IntPtr, ObjectTranslator> map = new Dictionary<IntPtr, ObjectTranslator>(m_Translators);
                map.Remove(mainState);
                Publish(map);
            }
        }

        private void Publish(Dictionary<IntPtr, ObjectTranslator> map)
        {
            m_Translators = map;
            ObjectTranslator only = null;
            if (map.Count == 1)
            {
                foreach (ObjectTranslator t in map.Values)
                {
                    only = t;
                }
            }
            m_Only = only;
        }
    }
}
