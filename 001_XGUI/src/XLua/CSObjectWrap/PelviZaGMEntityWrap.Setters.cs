/*
 * Lets Lua scripts assign fields of PelviZa.GMEntity, one native callback per field, each reading
 * a value off the Lua stack, converting it to the field's C# type and storing it. Instance fields
 * expect the target entity at stack slot 1 and the value at slot 2, and the ObjectTranslator for
 * the calling Lua state resolves slot 1 to the C# object. Static fields take the value from slot
 * 1, so a write there changes state shared by every GMEntity. Any exception is caught inside the
 * callback and reported to Lua as an error, and on success each callback pushes no results.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public partial class PelviZaGMEntityWrap 
    {
        /// <summary>
        /// Stores slot 2, read as an integer, into avatarMountMaterialQualityLevel of the entity at
        /// slot 1. The attribute marks the static method as a callback that native Lua code can
        /// invoke, which ahead-of-time compiled builds need for reverse P/Invoke.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarMountMaterialQualityLevel(RealStatePtr L)
        {
        	// The whole body sits in a try block so that no C# exception unwinds through the
        	// native Lua frames that called in; every failure, such as a wrong argument type,
        	// becomes an ordinary Lua error instead.
        	try {
                // Looks up the translator tied to this Lua state L, which maps the userdata at
                // slot 1 back to the C# object it wraps. If slot 1 is not a GMEntity the cast
                // below throws InvalidCastException, and a null result makes the assignment throw
                // NullReferenceException; both land in the catch.
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarMountMaterialQualityLevel = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	// The concatenation calls e.ToString(), so the Lua error text carries the
            	// exception type, message and stack trace after the prefix, and the callback
            	// returns whatever luaL_error returns instead of 0.
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Zero is the count of values pushed back onto the Lua stack, since a field assignment
            // produces no results.
            return 0;
        }
        
        /// <summary>
        /// Same shape as the setter above, for avatarMountFurQualityIndex. No range check happens
        /// here, so any integer, negative ones included, is stored as given.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarMountFurQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarMountFurQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarEffectQualityIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarEffectQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarEffectQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarEffectQualityCullingIndex of the entity at slot
        /// 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarEffectQualityCullingIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarEffectQualityCullingIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarEffectQualityCullingQuailty; the member name is
        /// used exactly as the field on GMEntity spells it.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarEffectQualityCullingQuailty(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarEffectQualityCullingQuailty = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarMaterialQualityIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarMaterialQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarMaterialQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarShadowQualityIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarShadowQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarShadowQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarCullingIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarCullingIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarCullingIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// lua_toboolean follows Lua truthiness: only nil and false give false, so passing the
        /// number 0 from Lua sets shadowVisible to true, and omitting the value sets it to false.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_shadowVisible(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).shadowVisible = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarAnimatorCullingIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarAnimatorCullingIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarAnimatorCullingIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarSpringBoneQualityIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarSpringBoneQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarSpringBoneQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarFurMaterialQualityIndex of the entity at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarFurMaterialQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarFurMaterialQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the integer at slot 2 into avatarHairMaterialQualityIndex of the entity at slot
        /// 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_avatarHairMaterialQualityIndex(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).avatarHairMaterialQualityIndex = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// playerType is static, so there is no target object: the value is the only argument read,
        /// at slot 1, and no translator lookup is needed for a plain integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_playerType(RealStatePtr L)
        {
        	try {
                // The assignment changes the value seen by every GMEntity at once, not just one
                // entity.
                PelviZa.GMEntity.playerType = LuaAPI.xlua_tointeger(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static integer setter for AutoTaskRobotType, reading its value from slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_AutoTaskRobotType(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.AutoTaskRobotType = LuaAPI.xlua_tointeger(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// lua_tostring accepts a Lua string or number at slot 2; a number such as 3 is converted
        /// by the Lua API to its string form before being returned as the C# string stored in
        /// doubleMountBoneName.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_doubleMountBoneName(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).doubleMountBoneName = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static integer setter for hotRadiusMaxCount; the value at slot 1 is shared by all
        /// entities.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_hotRadiusMaxCount(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.hotRadiusMaxCount = LuaAPI.xlua_tointeger(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity delegate setter for onJoystickEvent.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onJoystickEvent(RealStatePtr L)
        {
        	try {
                // GetDelegate turns the Lua function at slot 2 into a
                // PelviZa.GMEntity.Action<float, float>; being a plain assignment, it replaces
                // rather than adds to any handler the field already held.
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).onJoystickEvent = translator.GetDelegate<PelviZa.GMEntity.Action<float, float>>(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static float setter for moveTimeOut reading slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_moveTimeOut(RealStatePtr L)
        {
        	try {
                // lua_tonumber yields a double that is narrowed to float, so 0.1 from Lua is
                // stored as about 0.100000001, and magnitudes beyond float range become infinity.
                PelviZa.GMEntity.moveTimeOut = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static float setter for addMoveOffset, narrowed from double like moveTimeOut above.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_addMoveOffset(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.addMoveOffset = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for moveSendInterval; the value at slot 2 is narrowed from
        /// double to float.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_moveSendInterval(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).moveSendInterval = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for moveSendPathInterval, a field separate from moveSendInterval
        /// above.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_moveSendPathInterval(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).moveSendPathInterval = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static delegate setter for onEnvStateChangeEvent.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onEnvStateChangeEvent(RealStatePtr L)
        {
        	try {
                // Unlike the static numeric setters, this one still needs the translator, because
                // converting a Lua function into a System.Action<int, int, int> goes through it.
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The function comes from slot 1 and becomes the single handler shared by all
                // entities, replacing any earlier one set from Lua or C#.
                PelviZa.GMEntity.onEnvStateChangeEvent = translator.GetDelegate<System.Action<int, int, int>>(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static delegate setter for onMinFlyHeightEvent, taking a System.Action&lt;int, bool&gt;
        /// built from the function at slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onMinFlyHeightEvent(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                PelviZa.GMEntity.onMinFlyHeightEvent = translator.GetDelegate<System.Action<int, bool>>(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static delegate setter for onCanDivingEvent, with the same delegate type and slot as
        /// onMinFlyHeightEvent.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onCanDivingEvent(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Replaces the shared handler; assigning a second Lua function drops the first.
                PelviZa.GMEntity.onCanDivingEvent = translator.GetDelegate<System.Action<int, bool>>(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static float setter for upWaterDis, read from slot 1 and narrowed to float.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_upWaterDis(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.upWaterDis = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static float setter for upFloorDis, read from slot 1 and narrowed to float.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_upFloorDis(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.upFloorDis = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static float setter for downWaterDis, read from slot 1 and narrowed to float.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_downWaterDis(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.downWaterDis = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag isCheck3D, set by Lua truthiness of slot 2 as described for
        /// shadowVisible.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_isCheck3D(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).isCheck3D = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag isCheckWater from slot 2; any value other than nil or false sets it to
        /// true.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_isCheckWater(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).isCheckWater = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag isCheckFly from slot 2; any value other than nil or false sets it to
        /// true.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_isCheckFly(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).isCheckFly = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag flyGoDown from slot 2; any value other than nil or false sets it to
        /// true.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_flyGoDown(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).flyGoDown = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag isMinFlyHeight from slot 2, a field distinct from the static
        /// onMinFlyHeightEvent handler.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_isMinFlyHeight(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).isMinFlyHeight = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag moveMoveingUD from slot 2, using Lua truthiness.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_moveMoveingUD(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).moveMoveingUD = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity flag move_Special from slot 2, using Lua truthiness.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_move_Special(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).move_Special = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for m_MoveFollow_Speed; the double from slot 2 is narrowed to
        /// float.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_m_MoveFollow_Speed(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).m_MoveFollow_Speed = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for m_FollowSafeDis, narrowed from the double at slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_m_FollowSafeDis(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).m_FollowSafeDis = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for m_FollowStopRotateDis, narrowed from the double at slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_m_FollowStopRotateDis(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).m_FollowStopRotateDis = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// m_Follow_wallJumMinDistance is a per-entity float distinct from the static
        /// wallJumMinDistance set below, so setting one leaves the other unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_m_Follow_wallJumMinDistance(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).m_Follow_wallJumMinDistance = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for m_Follow_SpeedScale; nothing here rejects zero or negative
        /// values.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_m_Follow_SpeedScale(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).m_Follow_SpeedScale = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static float setter for wallJumMinDistance, reading slot 1 because there is no target
        /// object.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_wallJumMinDistance(RealStatePtr L)
        {
        	try {
                PelviZa.GMEntity.wallJumMinDistance = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for skinLeaveClearTime, narrowed from the double at slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_skinLeaveClearTime(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).skinLeaveClearTime = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Per-entity float setter for skinLeaveTime, a separate field from skinLeaveClearTime.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_skinLeaveTime(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).skinLeaveTime = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Lets Lua set colliderInitialized either way; passing nil or false clears it.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_colliderInitialized(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).colliderInitialized = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// shadowCullingDistance is read with xlua_tointeger like the quality indices, not with
        /// lua_tonumber like the other distances in this class, because the field takes an integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_shadowCullingDistance(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ((PelviZa.GMEntity)translator.FastGetCSObj(L, 1)).shadowCullingDistance = LuaAPI.xlua_tointeger(L, 2);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        /// <summary>
        /// Static delegate setter for onZoneAreaEvent, whose handler receives an int, a bool, a
        /// string and an int.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onZoneAreaEvent(RealStatePtr L)
        {
        	try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The Lua function at slot 1 is converted through the translator and replaces the
                // one shared handler for all entities.
                PelviZa.GMEntity.onZoneAreaEvent = translator.GetDelegate<System.Action<int, bool, string, int>>(L, 1);
            } catch(System.Exception e) {
            	return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // No results are pushed back to Lua, matching every other setter here.
            return 0;
        }
        
    }
}
