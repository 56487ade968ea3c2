/*
 * Copies logging levels and a skill-area debug flag from inspector fields into the Lua global
 * tables GEntityLogger and GFightDefine through XLua. Both methods do nothing outside play mode or
 * before LuaEnvironment.Instance exists. Each LoggerLevel is written as its integer value: 0 for
 * None, 1 for Normal and 2 for Deep.
 */
using UnityEngine;
using System.Collections.Generic;
namespace PelviZa
{
    public class EntityLoggerComponent : MonoBehaviour
    {
        [System.Serializable]
        public enum LoggerLevel
        {
            None = 0,
            Normal = 1,
            Deep = 2
        }
        public bool fightGizom;
        public LoggerLevel fightBroascatLevel;
        public LoggerLevel buffBroascatLevel;
        public LoggerLevel entityFSMLevel;
        public LoggerLevel entityESKillLevel;
        public LoggerLevel entityNormalLevel;
        public LoggerLevel behaviourLevel;

        public void RefreshLua()
        {
            if(!Application.isPlaying)
                return;
            if (!LuaEnvironment.Instance)
                return;
            XLua.LuaTable table = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<XLua.LuaTable>("GEntityLogger");
            table.SetInPath<int>("fightBroascatLevel", (int)fightBroascatLevel);
            table.SetInPath<int>("buffBroascatLevel", (int)buffBroascatLevel);
            table.SetInPath<int>("entityFSMLevel", (int)entityFSMLevel);
            table.SetInPath<int>("entityESKillLevel", (int)entityESKillLevel);
            table.SetInPath<int>("entityNormalLevel", (int)entityNormalLevel);
            table.SetInPath<int>("behaviourLevel", (int)behaviourLevel);
            //FightGizom
            table = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<XLua.LuaTable>("GFightDefine");
            // GFightDefine is written only when the table exists.
            if (table != null)
                table.SetInPath<bool>("debug_skill_area_draw", fightGizom);
        }

        /// <summary>
        /// filter must not be null, because its Count is read directly.
        /// </summary>
        public void RefreshFilterLua(List<int> filter)
        {
            //LoggerFilterIds
            if (!Application.isPlaying)
                return;
            if (!LuaEnvironment.Instance)
                return;
            XLua.LuaTable table = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<XLua.LuaTable>("GEntityLogger");
            XLua.LuaTable ids = null;
            // An empty list leaves ids null, which sets filterIds to nil on the Lua side.
            // Otherwise each id becomes a key mapped to true: for example, [3, 7] becomes
            // {[3]=true, [7]=true}.
            if (filter.Count > 0)
            {
                ids = LuaEnvironment.Instance.LuaEnv.NewTable();
                foreach (int data in filter)
                {
                    ids.Set<int, bool>(data, true);
                }
            }
            table.SetInPath<XLua.LuaTable>("filterIds", ids);
        }
    }
}
