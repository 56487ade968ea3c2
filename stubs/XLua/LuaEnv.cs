// Stand-in for XLua (xLua's runtime, not available here): LuaEnv, one Lua 5.4 state with its translator, loaders and initialisers.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        // Name of the game's generated register; its static constructor calls AddIniter.
        private const string GeneratedRegisterName = "XLua.CSObjectWrap.XLua_Gen_Initer_Register__";
        private const int MultipleResults = -1;

        private static readonly List<Action<LuaEnv, ObjectTranslator>> s_Initers = new List<Action<LuaEnv, ObjectTranslator>>();
        private static bool s_RegisterFound;

        private readonly KLua m_Lua;
        private readonly IntPtr m_MainState;
        private readonly List<CustomLoader> m_Loaders = new List<CustomLoader>();
        private readonly Queue<int> m_PendingReleases = new Queue<int>();
        private readonly LuaTable m_Global;
        private bool m_Disposed;

        internal readonly ObjectTranslator translator;

        public LuaEnv()
        {
            m_Lua = new KLua(true);
            m_Lua.Encoding = Encoding.UTF8;
            m_MainState = m_Lua.Handle;
            translator = new ObjectTranslator(this, m_Lua);
            ObjectTranslatorPool.Instance.Add(m_MainState, translator);
            try
            {
                translator.InitRuntime(m_Lua);
                m_Lua.RawGetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.Globals);
                m_Global = new LuaTable(m_Lua.Ref(LuaRegistry.Index), this);

                RunGeneratedRegister();
                Action<LuaEnv, ObjectTranslator>[] initers;
                lock (s_Initers)
                {
                    initers = s_Initers.ToArray();
                }
                foreach (Action<LuaEnv, ObjectTranslator> initer in initers)
                {
                    initer(this, translator);
                }
            }
            catch
            {
                ObjectTranslatorPool.Instance.Remove(m_MainState);
                m_Lua.Close();
                m_Disposed = true;
                throw;
            }
        }

        public static void AddIniter(Action<LuaEnv, ObjectTranslator> initer)
        {
            lock (s_Initers)
            {
                s_Initers.Add(initer);
            }
        }

        // The generated register is in the game's assembly, which this one cannot name: find it by name.
        private void RunGeneratedRegister()
        {
            if (s_RegisterFound)
            {
                return;
            }
            Type type = translator.FindType(GeneratedRegisterName);
            if (type == null)
            {
                return;
            }
            s_RegisterFound = true;
            try
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("LuaEnv: " + GeneratedRegisterName + " failed to initialise, types fall back to reflection: " + e);
            }
        }

        internal KLua MainLua
        {
            get { return m_Lua; }
        }

        internal IntPtr L
        {
            get { return m_MainState; }
        }

        public LuaTable Global
        {
            get { return m_Global; }
        }

        public int GcPause
        {
            get
            {
                ThrowIfDisposed();
                int previous = m_Lua.GarbageCollector(LuaGC.SetPause, 200);
                m_Lua.GarbageCollector(LuaGC.SetPause, previous);
                return previous;
            }
            set
            {
                ThrowIfDisposed();
                m_Lua.GarbageCollector(LuaGC.SetPause, value);
            }
        }

        public int GcStepmul
        {
            get
            {
                ThrowIfDisposed();
                int previous = m_Lua.GarbageCollector(LuaGC.SetStepMultiplier, 200);
                m_Lua.GarbageCollector(LuaGC.SetStepMultiplier, previous);
                return previous;
            }
            set
            {
                ThrowIfDisposed();
                m_Lua.GarbageCollector(LuaGC.SetStepMultiplier, value);
            }
        }

        // Kilobytes in use by Lua (the name is xLua's).
        public int Memroy
        {
            get
            {
                ThrowIfDisposed();
                return m_Lua.GarbageCollector(LuaGC.Count, 0);
            }
        }

        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            return DoString(Encoding.UTF8.GetBytes(chunk), chunkName, env);
        }

        public object[] DoString(byte[] chunk, string chunkName = "chunk", LuaTable env = null)
        {
            ThrowIfDisposed();
            KLua lua = m_Lua;
            int oldTop = lua.GetTop();
            try
            {
                lua.CheckStack(4);
                lua.RawGetInteger(LuaRegistry.Index, translator.ErrorHandlerRef);
                int errorHandler = lua.GetTop();
                if (LoadChunk(lua, chunk, chunkName) != LuaStatus.OK)
                {
                    throw new LuaException(ErrorText(lua));
                }
                if (env != null)
                {
                    env.push(lua.Handle);
                    if (lua.SetUpValue(-2, 1) == null)
                    {
                        lua.Pop(1);
                    }
                }
                if (lua.PCall(0, MultipleResults, errorHandler) != LuaStatus.OK)
                {
                    throw new LuaException(ErrorText(lua));
                }
                return CollectResults(lua, errorHandler);
            }
            finally
            {
                lua.SetTop(oldTop);
            }
        }

        public void AddLoader(CustomLoader loader)
        {
            m_Loaders.Add(loader);
        }

        public LuaTable NewTable()
        {
            ThrowIfDisposed();
            m_Lua.NewTable();
            return new LuaTable(m_Lua.Ref(LuaRegistry.Index), this);
        }

        // Releases the references that finalizers of LuaTable/LuaFunction/delegates queued.
        public void Tick()
        {
            if (m_Disposed)
            {
                return;
            }
            lock (m_PendingReleases)
            {
                while (m_PendingReleases.Count > 0)
                {
                    m_Lua.Unref(LuaRegistry.Index, m_PendingReleases.Dequeue());
                }
            }
            translator.PruneDelegateCache();
        }

        // Like xLua, refuses while C# still holds delegates over Lua functions; the env stays usable then.
        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Tick();
            if (translator.HasLiveDelegates())
            {
                throw new InvalidOperationException("try to dispose a LuaEnv with C# callback!");
            }
            // Closing runs the __gc of every userdata, which still needs the translator in the pool.
            m_Lua.Close();
            ObjectTranslatorPool.Instance.Remove(m_MainState);
            translator.ReleaseAll();
            lock (m_PendingReleases)
            {
                m_PendingReleases.Clear();
            }
            m_Disposed = true;
        }

        internal void ThrowIfDisposed()
        {
            if (m_Disposed)
            {
                throw new InvalidOperationException("this LuaEnv has been disposed");
            }
        }

        internal void ReleaseReference(int reference)
        {
            if (!m_Disposed)
            {
                m_Lua.Unref(LuaRegistry.Index, reference);
            }
        }

        internal void EnqueueRelease(int reference)
        {
            if (m_Disposed)
            {
                return;
            }
            lock (m_PendingReleases)
            {
                m_PendingReleases.Enqueue(reference);
            }
        }

        // Protected call of the registry value at functionRef. resultTypes null: every result, untyped
        // (null when none); otherwise exactly that many results converted to those types.
        internal object[] CallReference(int functionRef, object[] args, Type[] resultTypes, bool strictNil)
        {
            ThrowIfDisposed();
            KLua lua = m_Lua;
            int oldTop = lua.GetTop();
            try
            {
                int count = args == null ? 0 : args.Length;
                lua.CheckStack(count + 4);
                lua.RawGetInteger(LuaRegistry.Index, translator.ErrorHandlerRef);
                int errorHandler = lua.GetTop();
                lua.RawGetInteger(LuaRegistry.Index, functionRef);
                for (int i = 0; i < count; i++)
                {
                    translator.PushValue(lua, args[i]);
                }
                if (lua.PCall(count, resultTypes == null ? MultipleResults : resultTypes.Length, errorHandler) != LuaStatus.OK)
                {
                    throw new LuaException(ErrorText(lua));
                }
                if (resultTypes == null)
                {
                    return CollectResults(lua, errorHandler);
                }
                object[] results = new object[resultTypes.Length];
                for (int i = 0; i < resultTypes.Length; i++)
                {
                    int idx = errorHandler + 1 + i;
                    Type type = resultTypes[i];
                    if (strictNil && lua.IsNil(idx) && type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    {
                        throw new InvalidCastException("can not assign nil to " + FriendlyName(type));
                    }
                    results[i] = translator.ToCSharp(lua, idx, type);
                }
                return results;
            }
            finally
            {
                lua.SetTop(oldTop);
            }
        }

        private object[] CollectResults(KLua lua, int errorHandler)
        {
            int count = lua.GetTop() - errorHandler;
            if (count <= 0)
            {
                return null;
            }
            object[] results = new object[count];
            for (int i = 0; i < count; i++)
            {
                results[i] = translator.ToAny(lua, errorHandler + 1 + i);
            }
            return results;
        }

        private static string ErrorText(KLua lua)
        {
            // Only a string error value keeps its text here. A number, a table or a C# exception
            // used as the error all become "Unknown Lua Error". xLua instead rethrows an exception
            // object unchanged and turns any other non-nil value into text with ToString.
            string text = lua.Type(-1) == LuaType.String ? lua.ToString(-1, false) : null;
            return text ?? "Unknown Lua Error";
        }

        private static string FriendlyName(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return "bool";
                case TypeCode.Char: return "char";
                case TypeCode.SByte: return "sbyte";
                case TypeCode.Byte: return "byte";
                case TypeCode.Int16: return "short";
                case TypeCode.UInt16: return "ushort";
                case TypeCode.Int32: return "int";
                case TypeCode.UInt32: return "uint";
                case TypeCode.Int64: return "long";
                case TypeCode.UInt64: return "ulong";
                case TypeCode.Single: return "float";
                case TypeCode.Double: return "double";
                case TypeCode.Decimal: return "decimal";
            }
            return type.IsEnum ? type.FullName.Replace('+', '.') : type.FullName;
        }

        // Loads a chunk, skipping a UTF-8 byte order mark.
        internal static LuaStatus LoadChunk(KLua lua, byte[] chunk, string chunkName)
        {
            if (chunk.Length >= 3 && chunk[0] == 0xEF && chunk[1] == 0xBB && chunk[2] == 0xBF)
            {
                byte[] rest = new byte[chunk.Length - 3];
                Array.Copy(chunk, 3, rest, 0, rest.Length);
                chunk = rest;
            }
            return lua.LoadBuffer(chunk, chunkName);
        }

        // The require searcher for custom loaders: a loader may rewrite the path, which names the chunk.
        internal int LoadFromCustomLoaders(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            string name = LuaDLL.Lua.lua_tostring(L, 1);
            foreach (CustomLoader loader in m_Loaders.ToArray())
            {
                string path = name;
                byte[] bytes = loader(ref path);
                if (bytes == null)
                {
                    continue;
                }
                if (LoadChunk(lua, bytes, "@" + path) != LuaStatus.OK)
                {
                    string error = lua.ToString(-1, false);
                    lua.Pop(1);
                    return LuaDLL.Lua.luaL_error(L, "error loading module " + name + " from CustomLoader, " + error);
                }
                lua.PushString(path);
                // xLua's searcher returns only the loaded chunk. This one also returns the path
                // the loader may have rewritten. Lua 5.4's require passes that path to the chunk
                // as its second argument and returns it as its own second result.
                return 2;
            }
            lua.PushString("no such file '" + name + "' in CustomLoaders!");
            return 1;
        }
    }
}
