// Stand-in for XLua (xLua's runtime, not available here): the typed pushers the wraps call for UnityEngine and DOTween value types.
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

        public void PushUnityEngineRenderingBlendMode(IntPtr L, UnityEngine.Rendering.BlendMode val)
        {
            Push(L, val);
        }

        public void PushDGTweeningLoopType(IntPtr L, DG.Tweening.LoopType val)
        {
            Push(L, val);
        }
    }
}
