using System.Collections;

namespace XLua.CSObjectWrap
{
    // A Lua table handed to C# as an IEnumerator: MoveNext, Current and Reset go to the table's own functions and field.
    public class SystemCollectionsIEnumeratorBridge : LuaBase, IEnumerator
    {
        public SystemCollectionsIEnumeratorBridge(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        public static LuaBase __Create(int reference, LuaEnv luaenv)
        {
            return new SystemCollectionsIEnumeratorBridge(reference, luaenv);
        }

        public bool MoveNext()
        {
            return CallMember<bool>("MoveNext");
        }

        public object Current
        {
            get { return GetMember<object>("Current"); }
        }

        public void Reset()
        {
            CallMember("Reset");
        }
    }
}
