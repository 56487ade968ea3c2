/*
 * Exposes part, collider, bone, material, shadow, distance and zone operations of PelviZa.GMEntity
 * to Lua as raw C callbacks for the xLua runtime. Each callback reads the entity from stack slot 1
 * and counts the stack with lua_gettop. Most callbacks then pick a call shape by matching that
 * count and the Lua types of the remaining slots, testing the longest form first. Arguments are
 * converted with the LuaAPI helpers, the entity method runs, and any result is pushed back; the
 * return value tells Lua how many results were pushed. C# exceptions become Lua errors inside each
 * callback, and a call that matches no shape raises an "invalid arguments" Lua error.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;
using XLua;


namespace XLua.CSObjectWrap
{
    public partial class PelviZaGMEntityWrap
    {
		/// <summary>
		/// Marks the method as a native Lua C function, so ahead-of-time builds can give the Lua
		/// runtime a pointer to it. It takes an index plus one or two booleans. For example,
		/// entity:Utility_SetPartColliderEnalbed(2, true) leaves 3 slots, fails the 4-slot test and
		/// takes the two-argument call.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_SetPartColliderEnalbed(System.IntPtr L)
		{
			// The try covers argument reading as well as the call, so a failed conversion produces
			// the same "c# exception:" Lua error as a failure inside the entity method.
			try
			{
				// Slot 1 holds the receiver, because a Lua colon call passes the entity first. If
				// that slot does not hold a GMEntity, the cast or the later call throws, and the
				// catch below reports it as a Lua error.
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				// The count includes the receiver, so N Lua arguments give a top of N + 1.
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// A Lua number passes the number check whether or not it is whole. xlua_tointeger
				// then narrows it to an int before the call.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					bool _bEnalbed = LuaAPI.lua_toboolean(L, 3);
					bool _bSyncCollider = LuaAPI.lua_toboolean(L, 4);
					
					// The C# call runs inside the try, so any exception it throws is reported to
					// Lua instead of crossing the native boundary.
					obj.Utility_SetPartColliderEnalbed( _csIndex, _bEnalbed, _bSyncCollider );
					
					// Returning 0 tells Lua that the method produced no results.
					return 0;
				}
				// In the shorter shape the C# call omits the third argument, so the method's own
				// handling of the omitted value applies.
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					bool _bEnalbed = LuaAPI.lua_toboolean(L, 3);
					
					obj.Utility_SetPartColliderEnalbed( _csIndex, _bEnalbed );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				// luaL_error raises a Lua error and does not return normally. The exception's
				// ToString text, which includes its type and stack trace, becomes the message.
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			// Reached only when no branch matched the count and types, for example an extra
			// argument or a string where a boolean is expected.
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_SetPartColliderEnalbed!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_IsPartExist(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// With entity:Utility_IsPartExist(5) the top is 2, so this test fails. The
				// one-argument branch below then calls Utility_IsPartExist(5) and pushes its bool.
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					bool _bCheckShow = LuaAPI.lua_toboolean(L, 3);
					
						var gen_ret = obj.Utility_IsPartExist( _csIndex, _bCheckShow );
						LuaAPI.lua_pushboolean(L, gen_ret);
					
					
					// One result, the boolean just pushed, is handed back to Lua.
					return 1;
				}
				if(gen_pop_back_top == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					
						var gen_ret = obj.Utility_IsPartExist( _csIndex );
						LuaAPI.lua_pushboolean(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_IsPartExist!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_IsPartVisible(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Same shape as Utility_IsPartExist: an index, optionally followed by a boolean.
				// An explicit nil in slot 3 fails the boolean test and is not treated as false, so
				// such a call ends in the invalid-arguments error.
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					bool _bCheckActive = LuaAPI.lua_toboolean(L, 3);
					
						var gen_ret = obj.Utility_IsPartVisible( _csIndex, _bCheckActive );
						LuaAPI.lua_pushboolean(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					
						var gen_ret = obj.Utility_IsPartVisible( _csIndex );
						LuaAPI.lua_pushboolean(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_IsPartVisible!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_SyncColliderByPart(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Only these two shapes are accepted. An index alone calls the one-argument form
				// of the C# method.
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					bool _bHot = LuaAPI.lua_toboolean(L, 3);
					
					obj.Utility_SyncColliderByPart( _csIndex, _bHot );
					
					return 0;
				}
				if(gen_pop_back_top == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					
					obj.Utility_SyncColliderByPart( _csIndex );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_SyncColliderByPart!");
		}
		
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_GetMainSkinRadius(System.IntPtr L)
		{
			try
			{
				// This callback has no count or type check. Any Lua arguments after the entity are
				// ignored, and the call always takes the parameterless form.
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				
					var gen_ret = obj.Utility_GetMainSkinRadius(  );
					// The float result is pushed as a Lua number.
					LuaAPI.lua_pushnumber(L, gen_ret);
				
				
				
				return 1;
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_GetSkinRadiusByPart(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// An index with an optional boolean, the same shape as the part visibility and
				// existence queries. The radius comes back as one Lua number.
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					bool _bHot = LuaAPI.lua_toboolean(L, 3);
					
						var gen_ret = obj.Utility_GetSkinRadiusByPart( _csIndex, _bHot );
						LuaAPI.lua_pushnumber(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
				{
					int _csIndex = LuaAPI.xlua_tointeger(L, 2);
					
						var gen_ret = obj.Utility_GetSkinRadiusByPart( _csIndex );
						LuaAPI.lua_pushnumber(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_GetSkinRadiusByPart!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_SyncHotRadiusByPart(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Two indices come first, the focus index in slot 2 and the source index in slot
				// 3, followed by an optional boolean. Both index slots must hold numbers;
				// otherwise no branch matches.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _csFoucsIndex = LuaAPI.xlua_tointeger(L, 2);
					int _csSourceIndex = LuaAPI.xlua_tointeger(L, 3);
					bool _bSyncPos = LuaAPI.lua_toboolean(L, 4);
					
					obj.Utility_SyncHotRadiusByPart( _csFoucsIndex, _csSourceIndex, _bSyncPos );
					
					return 0;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
				{
					int _csFoucsIndex = LuaAPI.xlua_tointeger(L, 2);
					int _csSourceIndex = LuaAPI.xlua_tointeger(L, 3);
					
					obj.Utility_SyncHotRadiusByPart( _csFoucsIndex, _csSourceIndex );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_SyncHotRadiusByPart!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_GetPartByType(System.IntPtr L)
		{
			try
			{
				// The translator is kept in a local because it is needed twice: to read the
				// receiver and to push the returned object.
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				PelviZa.GMEntity obj = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// The mask is read as a plain int, so any combining of flags must be done in Lua
				// before the call.
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					bool _bHot = LuaAPI.lua_toboolean(L, 3);
					
						var gen_ret = obj.Utility_GetPartByType( _eTypeMask, _bHot );
						// Push converts the returned C# value into its Lua form through the same
						// translator that read the receiver.
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					
						var gen_ret = obj.Utility_GetPartByType( _eTypeMask );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_GetPartByType!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_GetBoneByPart(System.IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				PelviZa.GMEntity obj = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// The bone-name slot accepts a string or nil. For example,
				// entity:Utility_GetBoneByPart(1, nil, true) matches this branch and passes on
				// whatever lua_tostring yields for nil.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _strBoneName = LuaAPI.lua_tostring(L, 3);
					bool _bHot = LuaAPI.lua_toboolean(L, 4);
					
						var gen_ret = obj.Utility_GetBoneByPart( _eTypeMask, _strBoneName, _bHot );
						// Exactly one result, the converted return value, is pushed whichever
						// branch runs.
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _strBoneName = LuaAPI.lua_tostring(L, 3);
					
						var gen_ret = obj.Utility_GetBoneByPart( _eTypeMask, _strBoneName );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_GetBoneByPart!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_GetBoneByPartEx(System.IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				PelviZa.GMEntity obj = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Three shapes are tested, from five slots down to three: a mask and a bone name,
				// optionally a second name, then optionally a boolean. A boolean placed directly
				// after the first name (four slots) fails the second-name check and falls through
				// to the invalid-arguments error.
				if(gen_pop_back_top == 5 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4) || LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 5)))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _strBoneName = LuaAPI.lua_tostring(L, 3);
					string _strBoneNameEx = LuaAPI.lua_tostring(L, 4);
					bool _bHot = LuaAPI.lua_toboolean(L, 5);
					
						var gen_ret = obj.Utility_GetBoneByPartEx( _eTypeMask, _strBoneName, _strBoneNameEx, _bHot );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4) || LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _strBoneName = LuaAPI.lua_tostring(L, 3);
					string _strBoneNameEx = LuaAPI.lua_tostring(L, 4);
					
						var gen_ret = obj.Utility_GetBoneByPartEx( _eTypeMask, _strBoneName, _strBoneNameEx );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
				{
					int _eTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _strBoneName = LuaAPI.lua_tostring(L, 3);
					
						var gen_ret = obj.Utility_GetBoneByPartEx( _eTypeMask, _strBoneName );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_GetBoneByPartEx!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_DestoryPartComponent(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Slot 3 is a path string or nil. The trailing boolean is only read when four
				// slots are present.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _cshostTransformPath = LuaAPI.lua_tostring(L, 3);
					bool _bIsFollow = LuaAPI.lua_toboolean(L, 4);
					
					// This is a void call, so nothing is pushed and the branch reports zero
					// results.
					obj.Utility_DestoryPartComponent( _csTypeMask, _cshostTransformPath, _bIsFollow );
					
					return 0;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _cshostTransformPath = LuaAPI.lua_tostring(L, 3);
					
					obj.Utility_DestoryPartComponent( _csTypeMask, _cshostTransformPath );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_DestoryPartComponent!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_TryGetPartComponent(System.IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				PelviZa.GMEntity obj = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Assignable<System.Type> checks that slot 3 holds something the translator can
				// turn into a System.Type. GetObject then does that conversion, so the cast on the
				// next line only receives a value that passed the check.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && translator.Assignable<System.Type>(L, 3)&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					System.Type _csComponentType = (System.Type)translator.GetObject(L, 3, typeof(System.Type));
					bool _bIsHot = LuaAPI.lua_toboolean(L, 4);
					
						var gen_ret = obj.Utility_TryGetPartComponent( _csTypeMask, _csComponentType, _bIsHot );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && translator.Assignable<System.Type>(L, 3))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					System.Type _csComponentType = (System.Type)translator.GetObject(L, 3, typeof(System.Type));
					
						var gen_ret = obj.Utility_TryGetPartComponent( _csTypeMask, _csComponentType );
						translator.Push(L, gen_ret);
					
					
					return 1;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_TryGetPartComponent!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_SetPartMaterial(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// The material name may be nil as well as a string, the same rule the bone and
				// path parameters follow.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _csMaterialName = LuaAPI.lua_tostring(L, 3);
					bool _bIsHot = LuaAPI.lua_toboolean(L, 4);
					
					obj.Utility_SetPartMaterial( _csTypeMask, _csMaterialName, _bIsHot );
					
					return 0;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					string _csMaterialName = LuaAPI.lua_tostring(L, 3);
					
					obj.Utility_SetPartMaterial( _csTypeMask, _csMaterialName );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_SetPartMaterial!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_SetPartShadow(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Three shapes share the same leading mask: the mask alone, the mask plus a shadow
				// flag, or both flags. For example, entity:Utility_SetPartShadow(4) has a top of
				// 2, fails the first two tests and reaches the last branch.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					bool _bShadowOn = LuaAPI.lua_toboolean(L, 3);
					bool _bIsHot = LuaAPI.lua_toboolean(L, 4);
					
					obj.Utility_SetPartShadow( _csTypeMask, _bShadowOn, _bIsHot );
					
					return 0;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					bool _bShadowOn = LuaAPI.lua_toboolean(L, 3);
					
					obj.Utility_SetPartShadow( _csTypeMask, _bShadowOn );
					
					return 0;
				}
				if(gen_pop_back_top == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
				{
					int _csTypeMask = LuaAPI.xlua_tointeger(L, 2);
					
					obj.Utility_SetPartShadow( _csTypeMask );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Utility_SetPartShadow!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Utility_Distance(System.IntPtr L)
		{
			try
			{
				// This callback checks neither count nor type. Slot 2 is converted to int whatever
				// it holds and is read even when the caller passed nothing.
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int _csID = LuaAPI.xlua_tointeger(L, 2);
				
				// Widening the float to a Lua number keeps its value exactly.
				float gen_ret = obj.Utility_Distance( _csID );
				LuaAPI.lua_pushnumber(L, gen_ret);
				return 1;
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
		}
		
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Zone_OnZoneArea(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				int gen_pop_back_top = LuaAPI.lua_gettop(L);
            
				// Here the boolean comes first: an active flag, then a name that may be nil, then
				// an optional zone-type number. For example, entity:Zone_OnZoneArea(true, "a")
				// leaves 3 slots and takes the two-argument call.
				if(gen_pop_back_top == 4 && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
				{
					bool _bActive = LuaAPI.lua_toboolean(L, 2);
					string _csNameID = LuaAPI.lua_tostring(L, 3);
					int _eZoneType = LuaAPI.xlua_tointeger(L, 4);
					
					obj.Zone_OnZoneArea( _bActive, _csNameID, _eZoneType );
					
					return 0;
				}
				if(gen_pop_back_top == 3 && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
				{
					bool _bActive = LuaAPI.lua_toboolean(L, 2);
					string _csNameID = LuaAPI.lua_tostring(L, 3);
					
					obj.Zone_OnZoneArea( _bActive, _csNameID );
					
					return 0;
				}
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
			return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Zone_OnZoneArea!");
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Zone_SetAreaActived(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				// lua_toboolean follows Lua truth rules, and slot 2 is not type-checked. Only nil
				// and false give false, so 0 gives true and an omitted argument gives false.
				bool _bCan = LuaAPI.lua_toboolean(L, 2);
				
				obj.Zone_SetAreaActived( _bCan );
				
				
				
				return 0;
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
		}
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Zone_SetAreaActived2(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				// Uses the same unchecked boolean conversion as Zone_SetAreaActived, but forwards
				// the value to Zone_SetAreaActived2.
				bool _bCan = LuaAPI.lua_toboolean(L, 2);
				
				obj.Zone_SetAreaActived2( _bCan );
				
				
				
				return 0;
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
		}
		
		
		[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
		private static int _m_Zone_IsContainsType(System.IntPtr L)
		{
			try
			{
				PelviZa.GMEntity obj = (PelviZa.GMEntity)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
				// The zone type arrives as a plain int with no count or type check, so whatever
				// slot 2 holds is converted and passed on.
				int _eZoneType = LuaAPI.xlua_tointeger(L, 2);
				
				var gen_ret = obj.Zone_IsContainsType( _eZoneType );
				// The boolean answer is the single result returned to Lua.
				LuaAPI.lua_pushboolean(L, gen_ret);
				return 1;
			}
			catch (System.Exception gen_e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
		}
		
		
		
		
		
		
		
	}
}
