// Stand-in for XLua (xLua's runtime, not available here): LuaTable, a Lua table held by C#.
using System;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv luaenv)
            : base(reference, luaenv)
        {
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            value = (TValue)luaEnv.CallReference(luaEnv.translator.GetRef, new object[] { this, key }, new Type[] { typeof(TValue) }, true)[0];
        }

        public TValue Get<TValue>(string key)
        {
            TValue value;
            Get(key, out value);
            return value;
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            luaEnv.CallReference(luaEnv.translator.SetRef, new object[] { this, key, value }, Type.EmptyTypes, false);
        }

        public bool ContainsKey<TKey>(TKey key)
        {
            return (bool)luaEnv.CallReference(luaEnv.translator.HasRef, new object[] { this, key }, new Type[] { typeof(bool) }, false)[0];
        }

        // Walks a dotted path of string keys; a missing step gives nil, and nil read as a value type throws.
        public T GetInPath<T>(string path)
        {
            return (T)luaEnv.CallReference(luaEnv.translator.GetPathRef, new object[] { this, path }, new Type[] { typeof(T) }, true)[0];
        }

        public void SetInPath<T>(string path, T val)
        {
            luaEnv.CallReference(luaEnv.translator.SetPathRef, new object[] { this, path, val }, Type.EmptyTypes, false);
        }

        // Visits the pairs whose key converts to TKey.
        public void ForEach<TKey, TValue>(Action<TKey, TValue> action)
        {
            luaEnv.ThrowIfDisposed();
            KLua lua = luaEnv.MainLua;
            ObjectTranslator translator = luaEnv.translator;
            int oldTop = lua.GetTop();
            try
            {
                lua.CheckStack(4);
                push(lua.Handle);
                int table = lua.GetTop();
                lua.PushNil();
                while (lua.Next(table))
                {
                    int top = lua.GetTop();
                    if (translator.Assignable(lua, top - 1, typeof(TKey)))
                    {
                        TKey key = (TKey)translator.ToCSharp(lua, top - 1, typeof(TKey));
                        TValue value = (TValue)translator.ToCSharp(lua, top, typeof(TValue));
                        action(key, value);
                    }
                    lua.SetTop(top - 1);
                }
            }
            finally
            {
                lua.SetTop(oldTop);
            }
        }

        public int Length
        {
            get
            {
                luaEnv.ThrowIfDisposed();
                KLua lua = luaEnv.MainLua;
                int oldTop = lua.GetTop();
                push(lua.Handle);
                int length = lua.RawLen(-1);
                lua.SetTop(oldTop);
                return length;
            }
        }

        public override string ToString()
        {
            return "table :" + luaReference;
        }
    }
}
