/*
 * Exposes XGUI.XAlphaFade to Lua through xLua, so scripts can create a fade, call ResetEx and
 * Play, and read or write its seven fields. __Register fills the per-state metatable with one C#
 * callback per member and adds a constructor. Every callback follows the same path: it looks up
 * the ObjectTranslator for the Lua state, takes the C# object from stack slot 1, and for setters
 * converts slot 2 to the field's type. It returns the number of values it pushed back to Lua, and
 * any .NET exception is turned into a Lua error.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
    public class XGUIXAlphaFadeWrap
    {
        /// <summary>
        /// Has to run once for each Lua state before scripts touch XAlphaFade, because the lookup
        /// tables it builds belong to that state.
        /// </summary>
        public static void __Register(IntPtr L)
        {
            // Each Lua state has its own translator, which holds the mapping between Lua userdata
            // and C# objects that every callback below depends on.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(XGUI.XAlphaFade);
            // The counts 0, 2, 7 and 7 match the metamethod, method, getter and setter
            // registrations that follow, so they must change together when a member is added or
            // removed.
            Utils.BeginObjectRegister(type, L, translator, 0, 2, 7, 7, -1);

            // The string is the name Lua sees, so fade:Play() reaches _m_Play with the fade itself
            // in stack slot 1.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetEx", new LuaDLL.lua_CSFunction(_m_ResetEx));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Play", new LuaDLL.lua_CSFunction(_m_Play));

            // Reading a field from Lua, such as fade.duration, runs the matching getter, which
            // pushes exactly one value.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "playAutomatically", new LuaDLL.lua_CSFunction(_g_get_playAutomatically));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "alphaTween", new LuaDLL.lua_CSFunction(_g_get_alphaTween));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "duration", new LuaDLL.lua_CSFunction(_g_get_duration));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "delay", new LuaDLL.lua_CSFunction(_g_get_delay));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "loopType", new LuaDLL.lua_CSFunction(_g_get_loopType));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "loopTimes", new LuaDLL.lua_CSFunction(_g_get_loopTimes));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onCompleteOnceCall", new LuaDLL.lua_CSFunction(_g_get_onCompleteOnceCall));

            // Assigning from Lua, such as fade.duration = 2, runs the matching setter with the
            // object in slot 1 and the number 2 in slot 2.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "playAutomatically", new LuaDLL.lua_CSFunction(_s_set_playAutomatically));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "alphaTween", new LuaDLL.lua_CSFunction(_s_set_alphaTween));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "duration", new LuaDLL.lua_CSFunction(_s_set_duration));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "delay", new LuaDLL.lua_CSFunction(_s_set_delay));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "loopType", new LuaDLL.lua_CSFunction(_s_set_loopType));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "loopTimes", new LuaDLL.lua_CSFunction(_s_set_loopTimes));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onCompleteOnceCall", new LuaDLL.lua_CSFunction(_s_set_onCompleteOnceCall));

            // Closes the instance-side registration, so every method, getter and setter entry has
            // to be registered before this call.
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // Registers __CreateInstance as the constructor. The class side has no static getters
            // or setters.
            Utils.BeginClassRegister(type, L, new LuaDLL.lua_CSFunction(__CreateInstance), 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute lets native Lua code call this static method as a lua_CSFunction callback
        /// under AOT builds such as IL2CPP.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only the call with no arguments is accepted. The single stack slot holds the
                // class value the call was made on, so XGUI.XAlphaFade() succeeds, while
                // XGUI.XAlphaFade(1) falls through to the invalid-arguments error.
                if (LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    XGUI.XAlphaFade result = new XGUI.XAlphaFade();
                    translator.Push(L, result);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // luaL_error raises a Lua error and does not return normally, so the C# exception
                // text, stack trace included, reaches the Lua caller as the error message.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to XGUI.XAlphaFade constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ResetEx(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // If slot 1 is not an XAlphaFade, the cast throws. If it is empty, the method call
                // below throws. Either way the catch reports the problem as a Lua error.
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                target.ResetEx();
                // Returning 0 tells Lua the method produced no results.
                return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Play(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                target.Play();
                return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_playAutomatically(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // A C# bool maps directly to a Lua boolean.
                LuaDLL.Lua.lua_pushboolean(L, target.playAutomatically);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            // The getter returns 1 only after the push succeeded, so Lua receives exactly the one
            // value.
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_alphaTween(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // alphaTween is a Vector2 struct, so it goes through the translator's Vector2 push
                // rather than the generic object push.
                translator.PushUnityEngineVector2(L, target.alphaTween);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_duration(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // The float is widened to a Lua number (a double), so Lua can see tails such as
                // 0.100000001 for a value set as 0.1.
                LuaDLL.Lua.lua_pushnumber(L, target.duration);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_delay(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                LuaDLL.Lua.lua_pushnumber(L, target.delay);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_loopType(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // The DOTween LoopType enum needs the translator's enum-specific push to arrive in
                // Lua as a LoopType value.
                translator.PushDGTweeningLoopType(L, target.loopType);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_loopTimes(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // loopTimes is an int and is pushed as a Lua integer.
                LuaDLL.Lua.xlua_pushinteger(L, target.loopTimes);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_onCompleteOnceCall(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // The delegate goes through the generic push, so Lua gets whatever value the
                // translator makes of the UnityAction.
                translator.Push(L, target.onCompleteOnceCall);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_playAutomatically(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // Lua truthiness decides the result: nil and false give false, while every other
                // value gives true, including the number 0 and the empty string.
                target.playAutomatically = LuaDLL.Lua.lua_toboolean(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_alphaTween(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                UnityEngine.Vector2 value;
                // The translator converts slot 2 into a Vector2 struct before it is stored into
                // the field.
                translator.Get(L, 2, out value);
                target.alphaTween = value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_duration(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // lua_tonumber gives 0 for values that are not numbers and cannot be converted, so
                // fade.duration = "abc" silently stores 0. The cast then narrows the double to
                // float.
                target.duration = (float)LuaDLL.Lua.lua_tonumber(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_delay(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // Uses the same conversion as duration: a value that cannot be converted becomes
                // 0, and the double is narrowed to float.
                target.delay = (float)LuaDLL.Lua.lua_tonumber(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_loopType(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                DG.Tweening.LoopType value;
                // Slot 2 must convert to a DOTween LoopType, or the translator's conversion
                // decides the stored value.
                translator.Get(L, 2, out value);
                target.loopType = value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_loopTimes(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // xlua_tointeger reads slot 2 as an int, so a Lua value of 3 sets loopTimes to 3.
                target.loopTimes = LuaDLL.Lua.xlua_tointeger(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_onCompleteOnceCall(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAlphaFade target = (XGUI.XAlphaFade)translator.FastGetCSObj(L, 1);
                // A Lua function in slot 2 is wrapped as a UnityAction delegate and stored as the
                // completion callback.
                target.onCompleteOnceCall = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
    }
}
