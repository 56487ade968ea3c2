/*
 * String and Lua helpers; ToLuaTable and ToLuaValue call each other to copy a tree of Hashtables
 * and ArrayLists into tables of the shared Lua environment.
 */
using System;
using System.Collections;
using XLua;

public static class XBaseUtility
{
    public static bool EndsWithEx(this string s, string value)
    {
        // Ordinal comparison matches character codes and ignores the current culture.
        return s.EndsWith(value, StringComparison.Ordinal);
    }

    // A Lua table with the same keys and values; nested Hashtables and ArrayLists become nested tables.
    public static LuaTable ToLuaTable(Hashtable table)
    {
        LuaTable result = LuaEnvironment.Instance.LuaEnv.NewTable();
        foreach (DictionaryEntry entry in table)
        {
            result.Set(entry.Key, ToLuaValue(entry.Value));
        }
        return result;
    }

    private static object ToLuaValue(object value)
    {
        if (value is Hashtable table)
        {
            return ToLuaTable(table);
        }
        if (value is ArrayList list)
        {
            LuaTable array = LuaEnvironment.Instance.LuaEnv.NewTable();
            for (int i = 0; i < list.Count; i++)
            {
                // Lua arrays start at 1, so ArrayList item i is stored at key i + 1: a three-item
                // list fills keys 1, 2 and 3.
                array.Set(i + 1, ToLuaValue(list[i]));
            }
            return array;
        }
        // Any other value, null included, is set as it is.
        return value;
    }
}
