/*
 * Carries event data between C# entities and Lua. EntityEventParams gathers values that callers
 * fill in and copies them into a table obtained from TBlockUtility.GetTable. EntityPhaseEvent is a
 * serializable record of a phase, its values, a triggered flag and a list of action events.
 */
using System.Collections.Generic;
using XLua;

namespace TinyGame
{
    public class EntityEventParams
    {
        public int intValue = 0;
        public float floatValue = 0;
        public bool boolValue = false;
        public string stringValue = string.Empty;
        /// <summary>
        /// ToLuaTable does not copy this field; only the other six fields become table keys.
        /// </summary>
        public UnityEngine.Vector3 vec3Value = UnityEngine.Vector3.zero;
        public TEntity entity;
        public TBlock block;
        public LuaTable ToLuaTable()
        {
            // If GetTable fails, this stays null and is returned as is; the shown callers pass it
            // straight to DispatchEntityEvent.
            LuaTable luaTable = null;
            if (TBlockUtility.GetTable(out luaTable))
            {
                luaTable.Set<string, int>("intValue", intValue);
                luaTable.Set<string, float>("floatValue", floatValue);
                luaTable.Set<string, string>("stringValue", stringValue);
                luaTable.Set<string, bool>("boolValue", boolValue);
                luaTable.Set<string, TEntity>("entity", entity);
                luaTable.Set<string, TBlock>("block", block);
            }
            return luaTable;
        }
    }
    [System.Serializable]
    public class EntityPhaseEvent
    {
        public TEntityPhase entityPhase;
        public int intValue;
        public float floatValue;
        public string stringValue = string.Empty;
        public bool boolValue;
        public bool triggered;
        public List<TActionEvent> blockRootEvents = new List<TActionEvent>();
    }

}
