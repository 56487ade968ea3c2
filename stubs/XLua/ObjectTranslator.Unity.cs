// Stand-in for XLua (xLua's runtime, not available here): the typed pushers the wraps call for UnityEngine value types.
using System;
using UnityEngine;

namespace XLua
{
    public partial class ObjectTranslator
    {
        public void PushUnityEngineVector3(IntPtr L, Vector3 val)
        {
            Push(L, val);
        }

        public void PushUnityEngineVector2(IntPtr L, Vector2 val)
        {
            Push(L, val);
        }
    }
}
