/*
 * Lets C# fetch text by id from a Lua global function that InitAllInterface binds and
 * UnAllInterface releases.
 */
using UnityEngine;
using XLua;

public class CSharpLuaInterface
{
    [CSharpCallLua]
    public delegate string Language(int id);

    static Language s_Language;

    #region 接口实现

    static public string GetLanguage(int id)
    {
        // Before init or after release, this returns a placeholder instead of calling a null
        // delegate.
        if (s_Language == null)
        {
            return "⊙";
        }
        return s_Language(id);
    }
    #endregion


    #region 接口绑定
    public static void InitAllInterface(LuaEnv luaEnv)
    {
        luaEnv.Global.Get("get_lan", out s_Language);
    }

    public static void UnAllInterface()
    {
        s_Language = null;
    }
    #endregion
}
