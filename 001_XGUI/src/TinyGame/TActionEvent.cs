using System;
using UnityEngine;
using UnityEngine.Events;

namespace TinyGame
{
    /// <summary>
    /// One scripted action of a level block or trigger, authored in the inspector. blockRootEventType says which
    /// fields count: the block root's modes, a Lua event, the manager's camera follow or game state, or a player
    /// action (playerActionType, with its values, duration and forces).
    /// </summary>
    [Serializable]
    public class TActionEvent
    {
        public BlockEventType blockRootEventType;
        public BlockWrapMode blockWrapMode;
        public BlockGenerateMode blockGenerateMode;
        public int luaEventType;
        public string luaEventParam = string.Empty;
        public bool cameraFollow = true;
        public int intValue;
        public float floatValue;
        public bool boolValue;
        public string stringValue = string.Empty;
        public Vector3 vector3Value;
        public int playerActionType;
        public float duration;
        public float damp;
        public float forceFactor = 3f;
        public Vector2 force;
        public float attractBonusDistance;
        public float attractBonusSmoothness = 2f;
        public UnityEvent onInvoke = new UnityEvent();
    }
}
