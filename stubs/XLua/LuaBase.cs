// Stand-in for XLua (xLua's runtime, not available here): LuaBase, a C#-held reference to a Lua value, and the helpers interface bridges call.
using System;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        protected bool disposed;
        protected readonly int luaReference;
        protected readonly LuaEnv luaEnv;

        // reference is a registry reference (luaL_ref) that this object now owns.
        protected LuaBase(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
        }

        ~LuaBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposeManagedResources)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (luaEnv == null)
            {
                return;
            }
            if (disposeManagedResources)
            {
                luaEnv.ReleaseReference(luaReference);
            }
            else
            {
                // Finalizer thread: the env releases it on its next Tick.
                luaEnv.EnqueueRelease(luaReference);
            }
        }

        internal virtual void push(IntPtr L)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            luaEnv.ThrowIfDisposed();
            KLua.FromIntPtr(L).RawGetInteger(LuaRegistry.Index, luaReference);
        }

        // Reads self[name].
        protected T GetMember<T>(string name)
        {
            return (T)luaEnv.CallReference(luaEnv.translator.GetRef, new object[] { this, name }, new Type[] { typeof(T) }, false)[0];
        }

        // Writes self[name] = value.
        protected void SetMember<T>(string name, T value)
        {
            luaEnv.CallReference(luaEnv.translator.SetRef, new object[] { this, name, value }, Type.EmptyTypes, false);
        }

        // Calls self:name(args...) and returns all its results (null when there are none).
        protected object[] CallMember(string name, params object[] args)
        {
            return luaEnv.CallReference(luaEnv.translator.CallMemberRef, Prepend(name, args), null, false);
        }

        // Calls self:name(args...) and converts its first result to TResult.
        protected TResult CallMember<TResult>(string name, params object[] args)
        {
            return (TResult)luaEnv.CallReference(luaEnv.translator.CallMemberRef, Prepend(name, args), new Type[] { typeof(TResult) }, false)[0];
        }

        private object[] Prepend(string name, object[] args)
        {
            int count = args == null ? 0 : args.Length;
            object[] all = new object[count + 2];
            all[0] = this;
            all[1] = name;
            if (count > 0)
            {
                Array.Copy(args, 0, all, 2, count);
            }
            return all;
        }
    }
}
