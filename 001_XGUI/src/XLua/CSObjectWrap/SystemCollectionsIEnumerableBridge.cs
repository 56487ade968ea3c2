using System.Collections;

namespace XLua.CSObjectWrap
{
    // A Lua table handed to C# as an IEnumerable: GetEnumerator goes to the table's function, whose result is an
    // IEnumerator (a C# one, or a Lua table through the IEnumerator bridge).
    public class SystemCollectionsIEnumerableBridge : LuaBase, IEnumerable
    {
        public SystemCollectionsIEnumerableBridge(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        public static LuaBase __Create(int reference, LuaEnv luaenv)
        {
            return new SystemCollectionsIEnumerableBridge(reference, luaenv);
        }

        public IEnumerator GetEnumerator()
        {
            return CallMember<IEnumerator>("GetEnumerator");
        }
    }
}
