/*
 * Exposes the static side of ZenFulcrum.EmbeddedBrowser.BrowserNative to Lua through xLua.
 * __Register builds a class table with three static methods, three values fixed at registration
 * time, fifty-eight read accessors and fifty-five write accessors, each bound to one of the static
 * callbacks below. No instance members are registered, and __CreateInstance refuses construction,
 * so Lua only reaches the type's static state. Every callback finds the ObjectTranslator for the
 * calling Lua state, reads or writes one static member, and turns any C# exception into a Lua
 * error. All members touched are static, so a value written from Lua is the same value every C#
 * reader sees.
 */
using System;
using XLua;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;


namespace XLua.CSObjectWrap
{
    public class ZenFulcrumEmbeddedBrowserBrowserNativeWrap 
    {
        /// <summary>
        /// Entry point that xLua runs against one Lua state before Lua code can index
        /// BrowserNative. The object registration runs first, then the class registration, and
        /// EndClassRegister closes the class table only after every getter and setter has been
        /// added.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			// Translators are kept per Lua state, so the one for L is looked up here rather than
			// shared. RegisterObject below needs it to push non-primitive values such as
			// symbolsLock.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(ZenFulcrum.EmbeddedBrowser.BrowserNative);
			// All four member counts are 0 because no instance methods, fields or properties are
			// exposed; BrowserNative is reached only through the class table built afterwards.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			// Every handler is null to match the zero counts above, so instances get no custom
			// indexers from this wrapper.
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

		    // The counts size the class tables: 7 class fields, 58 getters and 55 setters. The
		    // getter count is larger by exactly 3 because NativeLoaded, SymbolsLoaded and
		    // LocalUrlPrefix are read-only here, so 58 - 55 = 3. __CreateInstance is the callback
		    // used when Lua calls the type itself.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 7, 58, 55);
			// Static methods go into CLS_IDX, the plain class table, so Lua calls them as
			// BrowserNative.LoadSymbols() with no self argument.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadSymbols", _m_LoadSymbols_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "LoadNative", _m_LoadNative_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "UnloadNative", _m_UnloadNative_xlua_st_);
			// RegisterObject stores the literal 9849 as a plain table entry. Lua reads this stored
			// number and not the C# member, so a different DebugPort on the C# side is not seen
			// unless __Register runs again.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DebugPort", 9849);
			// Unlike the literals around it, this pushes the object held in the static symbolsLock
			// field at registration time. Lua keeps that reference, so if C# later assigns another
			// object to the field, Lua still holds the one captured here.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "symbolsLock", ZenFulcrum.EmbeddedBrowser.BrowserNative.symbolsLock);
			// Stored as the literal true, like DebugPort, so Lua sees a fixed value rather than
			// reading the C# member on each access.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UsingAPIProxy", true);
			
			
			// Entries under CLS_GETTER_IDX run on every read of their key from Lua, so they always
			// return the current C# value, unlike the registered objects above. NativeLoaded,
			// SymbolsLoaded and LocalUrlPrefix appear only in this list and have no entry in the
			// setter list.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "NativeLoaded", _g_get_NativeLoaded);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "SymbolsLoaded", _g_get_SymbolsLoaded);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "LocalUrlPrefix", _g_get_LocalUrlPrefix);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "ProfilePath", _g_get_ProfilePath);
            // From here on, each getter reads a reference-typed static member and pushes it
            // through the translator rather than with a direct lua_push call.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "commandLineSwitches", _g_get_commandLineSwitches);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "webResources", _g_get_webResources);
            // Each zfb_ entry exposes a static delegate field. A read returns whatever delegate is
            // stored at that moment, including one that Lua assigned through the matching setter.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_noop", _g_get_zfb_noop);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_flatColorTexture", _g_get_zfb_flatColorTexture);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_copyToColor32", _g_get_zfb_copyToColor32);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_free", _g_get_zfb_free);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_memcpy", _g_get_zfb_memcpy);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_getVersion", _g_get_zfb_getVersion);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setDebugFunc", _g_get_zfb_setDebugFunc);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setLocalRequestHandler", _g_get_zfb_setLocalRequestHandler);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_sendRequestHeaders", _g_get_zfb_sendRequestHeaders);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_sendRequestData", _g_get_zfb_sendRequestData);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setCallbacksEnabled", _g_get_zfb_setCallbacksEnabled);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_destroyAllBrowsers", _g_get_zfb_destroyAllBrowsers);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_addCLISwitch", _g_get_zfb_addCLISwitch);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_init", _g_get_zfb_init);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_shutdown", _g_get_zfb_shutdown);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_createBrowser", _g_get_zfb_createBrowser);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_numBrowsers", _g_get_zfb_numBrowsers);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_destroyBrowser", _g_get_zfb_destroyBrowser);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_tick", _g_get_zfb_tick);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setReadyCallback", _g_get_zfb_setReadyCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_resize", _g_get_zfb_resize);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setOverlay", _g_get_zfb_setOverlay);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_getImage", _g_get_zfb_getImage);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerNavStateCallback", _g_get_zfb_registerNavStateCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_goToURL", _g_get_zfb_goToURL);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_goToHTML", _g_get_zfb_goToHTML);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_doNav", _g_get_zfb_doNav);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setZoom", _g_get_zfb_setZoom);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_changeLoading", _g_get_zfb_changeLoading);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_showDevTools", _g_get_zfb_showDevTools);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_setFocused", _g_get_zfb_setFocused);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_mouseMove", _g_get_zfb_mouseMove);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_mouseButton", _g_get_zfb_mouseButton);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_mouseScroll", _g_get_zfb_mouseScroll);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_keyEvent", _g_get_zfb_keyEvent);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_characterEvent", _g_get_zfb_characterEvent);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerConsoleCallback", _g_get_zfb_registerConsoleCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_evalJS", _g_get_zfb_evalJS);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerJSCallback", _g_get_zfb_registerJSCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerChangeCallback", _g_get_zfb_registerChangeCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_getMouseCursor", _g_get_zfb_getMouseCursor);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_getMouseCustomCursor", _g_get_zfb_getMouseCustomCursor);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerDialogCallback", _g_get_zfb_registerDialogCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_sendDialogResults", _g_get_zfb_sendDialogResults);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerPopupCallback", _g_get_zfb_registerPopupCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_registerContextMenuCallback", _g_get_zfb_registerContextMenuCallback);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_sendContextMenuResults", _g_get_zfb_sendContextMenuResults);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_sendCommandToFocusedFrame", _g_get_zfb_sendCommandToFocusedFrame);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_getCookies", _g_get_zfb_getCookies);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_editCookie", _g_get_zfb_editCookie);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_clearCookies", _g_get_zfb_clearCookies);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "zfb_downloadCommand", _g_get_zfb_downloadCommand);
            
			// Setters mirror the getter list minus the three read-only entries. Each one writes
			// stack argument 1 into its static field, so a Lua assignment changes what every C#
			// reader of that field gets.
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "ProfilePath", _s_set_ProfilePath);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "commandLineSwitches", _s_set_commandLineSwitches);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "webResources", _s_set_webResources);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_noop", _s_set_zfb_noop);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_flatColorTexture", _s_set_zfb_flatColorTexture);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_copyToColor32", _s_set_zfb_copyToColor32);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_free", _s_set_zfb_free);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_memcpy", _s_set_zfb_memcpy);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_getVersion", _s_set_zfb_getVersion);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setDebugFunc", _s_set_zfb_setDebugFunc);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setLocalRequestHandler", _s_set_zfb_setLocalRequestHandler);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_sendRequestHeaders", _s_set_zfb_sendRequestHeaders);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_sendRequestData", _s_set_zfb_sendRequestData);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setCallbacksEnabled", _s_set_zfb_setCallbacksEnabled);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_destroyAllBrowsers", _s_set_zfb_destroyAllBrowsers);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_addCLISwitch", _s_set_zfb_addCLISwitch);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_init", _s_set_zfb_init);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_shutdown", _s_set_zfb_shutdown);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_createBrowser", _s_set_zfb_createBrowser);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_numBrowsers", _s_set_zfb_numBrowsers);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_destroyBrowser", _s_set_zfb_destroyBrowser);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_tick", _s_set_zfb_tick);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setReadyCallback", _s_set_zfb_setReadyCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_resize", _s_set_zfb_resize);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setOverlay", _s_set_zfb_setOverlay);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_getImage", _s_set_zfb_getImage);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerNavStateCallback", _s_set_zfb_registerNavStateCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_goToURL", _s_set_zfb_goToURL);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_goToHTML", _s_set_zfb_goToHTML);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_doNav", _s_set_zfb_doNav);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setZoom", _s_set_zfb_setZoom);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_changeLoading", _s_set_zfb_changeLoading);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_showDevTools", _s_set_zfb_showDevTools);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_setFocused", _s_set_zfb_setFocused);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_mouseMove", _s_set_zfb_mouseMove);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_mouseButton", _s_set_zfb_mouseButton);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_mouseScroll", _s_set_zfb_mouseScroll);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_keyEvent", _s_set_zfb_keyEvent);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_characterEvent", _s_set_zfb_characterEvent);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerConsoleCallback", _s_set_zfb_registerConsoleCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_evalJS", _s_set_zfb_evalJS);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerJSCallback", _s_set_zfb_registerJSCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerChangeCallback", _s_set_zfb_registerChangeCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_getMouseCursor", _s_set_zfb_getMouseCursor);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_getMouseCustomCursor", _s_set_zfb_getMouseCustomCursor);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerDialogCallback", _s_set_zfb_registerDialogCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_sendDialogResults", _s_set_zfb_sendDialogResults);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerPopupCallback", _s_set_zfb_registerPopupCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_registerContextMenuCallback", _s_set_zfb_registerContextMenuCallback);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_sendContextMenuResults", _s_set_zfb_sendContextMenuResults);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_sendCommandToFocusedFrame", _s_set_zfb_sendCommandToFocusedFrame);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_getCookies", _s_set_zfb_getCookies);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_editCookie", _s_set_zfb_editCookie);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_clearCookies", _s_set_zfb_clearCookies);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "zfb_downloadCommand", _s_set_zfb_downloadCommand);
            
			// Closes the class table. Every RegisterFunc call above has to run before it to be
			// part of the finished table.
			Utils.EndClassRegister(type, L, translator);
        }
		
		
		/// <summary>
		/// MonoPInvokeCallback lets the static method be handed to native Lua as a C function under
		/// ahead-of-time compilation. Every callback in this class carries it for the same reason.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
                
				// Calling the type like a constructor from Lua always ends here and raises a Lua
				// error, because the wrapper offers only static access.
				return LuaAPI.luaL_error(L, "ZenFulcrum.EmbeddedBrowser.BrowserNative does not have a constructor!");
            
			}
			catch(System.Exception e)
			{
				// Turns any exception thrown while building the error above into a Lua error too,
				// with a "c# exception:" prefix.
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
        }
		
		/// <summary>
		/// Lua stack arguments are never read, so extra arguments passed from Lua are ignored. The
		/// return value 0 means Lua receives no results.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_LoadSymbols_xlua_st_(RealStatePtr L)
        {
            try {
			    // Whatever LoadSymbols changes must be observed through the getters, for example
			    // SymbolsLoaded, because nothing is pushed back here.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.LoadSymbols(  );
			    return 0;
            } catch(System.Exception e) {
			    // The exception is concatenated with its ToString text, so the Lua error carries
			    // the type, message and stack trace of the C# failure.
			    return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
        }
        
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_LoadNative_xlua_st_(RealStatePtr L)
        {
            try {
			    // Same shape as LoadSymbols: no arguments are read and nothing is returned, so Lua
			    // can only see the effect through the registered getters.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.LoadNative(  );
			    return 0;
            } catch(System.Exception e) {
			    // Any exception from LoadNative becomes a Lua error instead of escaping into
			    // native Lua code, where a managed exception could not be handled.
			    return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
        }
        
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UnloadNative_xlua_st_(RealStatePtr L)
        {
            try {
			    // UnloadNative is exposed with the same no-argument, no-result contract as the two
			    // loaders above.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.UnloadNative(  );
			    return 0;
            } catch(System.Exception e) {
			    return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_NativeLoaded(RealStatePtr L)
        {
            try {
			
                // Pushed as a Lua boolean, so Lua gets true or false directly and not a wrapped
                // object.
                LuaAPI.lua_pushboolean(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.NativeLoaded);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // The 1 tells Lua that one value was pushed. It sits after the try block, so it is
            // reached only when the push succeeded.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_SymbolsLoaded(RealStatePtr L)
        {
            try {
			
                // Read again on every access, so Lua sees the latest SymbolsLoaded value,
                // including after a call to LoadSymbols through the class table.
                LuaAPI.lua_pushboolean(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.SymbolsLoaded);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_LocalUrlPrefix(RealStatePtr L)
        {
            try {
			
                // LocalUrlPrefix is pushed as a Lua string. It has no setter here, so Lua can read
                // this value but cannot replace it.
                LuaAPI.lua_pushstring(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.LocalUrlPrefix);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_ProfilePath(RealStatePtr L)
        {
            try {
			
                // ProfilePath is read-write from Lua. _s_set_ProfilePath writes the same static
                // property, and this getter returns whatever was last stored there.
                LuaAPI.lua_pushstring(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.ProfilePath);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_commandLineSwitches(RealStatePtr L)
        {
            try {
                // The translator lookup sits inside the try block, so a failure while finding it
                // is also reported as a Lua error.
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // A List<string> is not a Lua primitive, so the translator pushes a handle to the
                // list object itself. Changes Lua makes through that handle affect the list that
                // C# reads from commandLineSwitches.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.commandLineSwitches);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_webResources(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // WebResources is pushed as an object handle in the same way as
                // commandLineSwitches, so Lua works on the instance currently stored in the static
                // field.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.webResources);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_noop(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes the delegate held in zfb_noop. Lua gets the current field value, so after
                // a Lua assignment through _s_set_zfb_noop this returns the new delegate.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_noop);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_flatColorTexture(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_flatColorTexture is read at call time, not captured during registration, so
                // the result follows every later assignment to the field.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_flatColorTexture);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_copyToColor32(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Hands Lua the zfb_copyToColor32 delegate object through the translator; the
                // return value 1 below reports the single pushed value.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_copyToColor32);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_free(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_free is exposed as a delegate value here. Calling it from Lua uses whatever
                // delegate the static field holds when this getter runs.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_free);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_memcpy(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns the zfb_memcpy delegate as stored. The field's type is the
                // Calltype_zfb_memcpy delegate that the matching setter converts into.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_memcpy);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_getVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_getVersion is pushed as an object, not called, so reading the key from Lua
                // does not invoke it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getVersion);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setDebugFunc(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The zfb_setDebugFunc delegate is pushed unchanged; Lua and C# share this one
                // static field.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setDebugFunc);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setLocalRequestHandler(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Reads zfb_setLocalRequestHandler on every access, so two reads separated by an
                // assignment can return different delegates.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setLocalRequestHandler);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_sendRequestHeaders(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_sendRequestHeaders is pushed through the per-state translator, which is
                // found again on each call rather than cached.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendRequestHeaders);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_sendRequestData(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Any exception while pushing zfb_sendRequestData is caught and rethrown into Lua
                // as an error string, so the getter never returns a partial result.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendRequestData);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setCallbacksEnabled(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_setCallbacksEnabled is exposed read-write; this side only pushes the stored
                // delegate.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setCallbacksEnabled);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_destroyAllBrowsers(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes zfb_destroyAllBrowsers. Reading the key does not invoke the delegate, so
                // no side effect happens at read time.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_destroyAllBrowsers);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_addCLISwitch(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_addCLISwitch is returned as its Calltype_zfb_addCLISwitch delegate object
                // for Lua to hold or call.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_addCLISwitch);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_init(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The delegate in zfb_init is read at the moment of access; a replacement assigned
                // earlier from Lua is what gets pushed.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_init);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_shutdown(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_shutdown follows the same read path as the other delegate getters: find the
                // translator, push the field, report one result.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_shutdown);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_createBrowser(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes zfb_createBrowser as a delegate object; this wrapper does not look at its
                // arguments or results.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_createBrowser);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_numBrowsers(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_numBrowsers is pushed as the delegate itself, not as a number, because the
                // getter never calls it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_numBrowsers);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_destroyBrowser(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns the current zfb_destroyBrowser delegate. It shares its static field with
                // _s_set_zfb_destroyBrowser.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_destroyBrowser);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_tick(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_tick is read fresh on each access, so Lua code that caches the result keeps
                // the old delegate after a later reassignment.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_tick);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setReadyCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes zfb_setReadyCallback unchanged through the translator for the calling Lua
                // state.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setReadyCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_resize(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_resize is exposed as a delegate value; the getter adds no checks on the
                // stored value.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_resize);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setOverlay(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The zfb_setOverlay delegate is pushed as stored; one value is reported to Lua.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setOverlay);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_getImage(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes zfb_getImage. The name reads like an action, but the getter only hands
                // over the delegate and performs nothing.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getImage);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerNavStateCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_registerNavStateCallback is read at access time, matching the
                // Calltype_zfb_registerNavStateCallback type used by its setter.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerNavStateCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_goToURL(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns the zfb_goToURL delegate object. Lua decides whether and when to call
                // it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_goToURL);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_goToHTML(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_goToHTML follows the shared getter shape; an exception becomes a Lua error
                // instead of a result.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_goToHTML);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_doNav(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes the delegate currently held by zfb_doNav through the per-state
                // translator.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_doNav);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setZoom(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_setZoom is returned as its delegate object; no conversion of zoom values
                // happens in this wrapper.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setZoom);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_changeLoading(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The zfb_changeLoading field is read on each access, so the value pushed is
                // always the latest assignment.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_changeLoading);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_showDevTools(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes zfb_showDevTools as stored; reading does not invoke it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_showDevTools);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_setFocused(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_setFocused is handed to Lua as a delegate object, and the 1 after the try
                // block reports that single value.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setFocused);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_mouseMove(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns the zfb_mouseMove delegate. Its static field is shared, so a delegate
                // assigned from Lua is also what C# callers of zfb_mouseMove use.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_mouseMove);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_mouseButton(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_mouseButton is pushed through the translator like the other delegate-typed
                // members.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_mouseButton);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_mouseScroll(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes the current zfb_mouseScroll delegate; the matching setter converts into
                // Calltype_zfb_mouseScroll.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_mouseScroll);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_keyEvent(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_keyEvent is read at access time and pushed without being called.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_keyEvent);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_characterEvent(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns zfb_characterEvent as a delegate object for Lua, as stored in the static
                // field.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_characterEvent);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerConsoleCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_registerConsoleCallback is pushed unchanged; any failure in the lookup or
                // push surfaces as a Lua error.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerConsoleCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_evalJS(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes the zfb_evalJS delegate; the getter neither runs it nor inspects its
                // signature.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_evalJS);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerJSCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_registerJSCallback is read fresh on every access, reflecting any assignment
                // made through _s_set_zfb_registerJSCallback.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerJSCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerChangeCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns the delegate held by zfb_registerChangeCallback through the translator
                // for L.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerChangeCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_getMouseCursor(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_getMouseCursor is pushed as a delegate value. Reading the key does not call
                // it, so no cursor value is produced here.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getMouseCursor);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_getMouseCustomCursor(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes zfb_getMouseCustomCursor as stored, with the same single-result contract
                // as the other getters.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getMouseCustomCursor);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerDialogCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_registerDialogCallback is handed to Lua as its current delegate object.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerDialogCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_sendDialogResults(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns the zfb_sendDialogResults delegate; it shares its static field with the
                // matching setter.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendDialogResults);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerPopupCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_registerPopupCallback is pushed through the translator found for the calling
                // state.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerPopupCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_registerContextMenuCallback(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes the current zfb_registerContextMenuCallback delegate; reading it does not
                // invoke it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerContextMenuCallback);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_sendContextMenuResults(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_sendContextMenuResults is read at access time, so it follows any earlier
                // reassignment.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendContextMenuResults);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_sendCommandToFocusedFrame(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Returns zfb_sendCommandToFocusedFrame as stored in the static field, reporting
                // one value to Lua.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendCommandToFocusedFrame);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_getCookies(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_getCookies is pushed as a delegate object; no cookies are read by this
                // getter.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getCookies);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_editCookie(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Pushes the delegate currently held by zfb_editCookie through the per-state
                // translator.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_editCookie);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_clearCookies(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // zfb_clearCookies is returned as a delegate value only; reading the key does not
                // run it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_clearCookies);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_zfb_downloadCommand(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The last getter, for zfb_downloadCommand, follows the same pattern as all the
                // delegate getters before it.
                translator.Push(L, ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_downloadCommand);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_ProfilePath(RealStatePtr L)
		{
            try {
                
			    // xLua passes the new value of a static member at stack slot 1. lua_tostring also
			    // converts a Lua number there into its string form, so ProfilePath = 5 stores "5".
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.ProfilePath = LuaAPI.lua_tostring(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Returns 0 because an assignment pushes no values back to Lua.
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_commandLineSwitches(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // The Lua value at slot 1 is converted to List<string> and cast. If the conversion
			    // or cast throws, the assignment never happens and commandLineSwitches keeps its
			    // previous list.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.commandLineSwitches = (System.Collections.Generic.List<string>)translator.GetObject(L, 1, typeof(System.Collections.Generic.List<string>));
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_webResources(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces the static webResources with the converted object. Every later reader,
			    // in Lua or C#, gets this instance.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.webResources = (ZenFulcrum.EmbeddedBrowser.WebResources)translator.GetObject(L, 1, typeof(ZenFulcrum.EmbeddedBrowser.WebResources));
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_noop(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // GetDelegate turns the Lua value at slot 1 into a Calltype_zfb_noop delegate
			    // before the store. The field is static, so the replacement applies to every
			    // caller of zfb_noop in the process.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_noop = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_noop>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_flatColorTexture(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts argument 1 into Calltype_zfb_flatColorTexture and stores it. If the
			    // conversion throws, the field keeps its previous delegate, because the right-hand
			    // side fails before the assignment.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_flatColorTexture = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_flatColorTexture>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_copyToColor32(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_copyToColor32 with a delegate built from the Lua value. C# code
			    // that later reads the field calls this new delegate.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_copyToColor32 = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_copyToColor32>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_free(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_free is overwritten with the converted Calltype_zfb_free delegate; nothing
			    // is returned to Lua.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_free = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_free>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_memcpy(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores a Calltype_zfb_memcpy delegate made from slot 1. The getter
			    // _g_get_zfb_memcpy then returns this same delegate.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_memcpy = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_memcpy>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_getVersion(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // The Lua value becomes a Calltype_zfb_getVersion delegate and replaces
			    // zfb_getVersion for every caller.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getVersion = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_getVersion>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setDebugFunc(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts and stores a new zfb_setDebugFunc. A conversion failure is reported as
			    // a Lua error and leaves the field unchanged.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setDebugFunc = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setDebugFunc>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setLocalRequestHandler(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_setLocalRequestHandler is reassigned from stack slot 1 through GetDelegate
			    // with its own Calltype type.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setLocalRequestHandler = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setLocalRequestHandler>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_sendRequestHeaders(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces the static zfb_sendRequestHeaders; the new delegate is what both Lua
			    // getters and C# callers see from then on.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendRequestHeaders = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_sendRequestHeaders>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_sendRequestData(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Builds a Calltype_zfb_sendRequestData delegate from the Lua argument and stores
			    // it into the shared static field.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendRequestData = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_sendRequestData>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setCallbacksEnabled(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_setCallbacksEnabled is overwritten with the converted delegate; returning 0
			    // tells Lua there are no results.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setCallbacksEnabled = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setCallbacksEnabled>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_destroyAllBrowsers(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores a new zfb_destroyAllBrowsers delegate made from slot 1, replacing the
			    // previous one for the whole process.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_destroyAllBrowsers = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_destroyAllBrowsers>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_addCLISwitch(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_addCLISwitch is reassigned from the Lua value, converted to
			    // Calltype_zfb_addCLISwitch first.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_addCLISwitch = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_addCLISwitch>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_init(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_init. Because the store happens only after GetDelegate returns, a
			    // failed conversion leaves the old delegate in place.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_init = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_init>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_shutdown(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts argument 1 and writes zfb_shutdown; later reads through
			    // _g_get_zfb_shutdown return this delegate.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_shutdown = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_shutdown>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_createBrowser(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_createBrowser gets a delegate built by the translator for the calling Lua
			    // state.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_createBrowser = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_createBrowser>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_numBrowsers(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores a Calltype_zfb_numBrowsers delegate; the field holds a delegate, not a
			    // count, so Lua must assign a callable value.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_numBrowsers = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_numBrowsers>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_destroyBrowser(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_destroyBrowser in the shared static field with the converted Lua
			    // value.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_destroyBrowser = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_destroyBrowser>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_tick(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_tick is overwritten from slot 1. C# code that calls zfb_tick after this
			    // point runs the delegate supplied by Lua.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_tick = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_tick>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setReadyCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts the Lua argument to Calltype_zfb_setReadyCallback and stores it.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setReadyCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setReadyCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_resize(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_resize is reassigned with a delegate built from slot 1; errors become Lua
			    // errors through the catch.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_resize = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_resize>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setOverlay(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores the converted zfb_setOverlay delegate, visible at once to every reader of
			    // the field.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setOverlay = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setOverlay>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_getImage(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_getImage with a Calltype_zfb_getImage delegate made from the Lua
			    // value.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getImage = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_getImage>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerNavStateCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_registerNavStateCallback is overwritten after GetDelegate converts argument
			    // 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerNavStateCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerNavStateCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_goToURL(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Writes a new zfb_goToURL delegate; its shared static field means the change is
			    // process-wide.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_goToURL = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_goToURL>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_goToHTML(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts and stores zfb_goToHTML from the Lua value at slot 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_goToHTML = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_goToHTML>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_doNav(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_doNav is replaced with the converted delegate; nothing is pushed back.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_doNav = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_doNav>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setZoom(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Builds a Calltype_zfb_setZoom delegate from the argument and assigns it to the
			    // static field.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setZoom = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setZoom>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_changeLoading(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_changeLoading; a conversion that throws leaves the old value and
			    // raises a Lua error.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_changeLoading = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_changeLoading>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_showDevTools(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_showDevTools receives the delegate converted from slot 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_showDevTools = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_showDevTools>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_setFocused(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores a new zfb_setFocused delegate for all later readers, in Lua or C#.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_setFocused = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_setFocused>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_mouseMove(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_mouseMove is reassigned from the Lua argument after conversion to
			    // Calltype_zfb_mouseMove.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_mouseMove = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_mouseMove>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_mouseButton(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_mouseButton with the converted delegate; returning 0 means no
			    // results.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_mouseButton = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_mouseButton>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_mouseScroll(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts argument 1 to Calltype_zfb_mouseScroll and writes it into the shared
			    // field.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_mouseScroll = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_mouseScroll>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_keyEvent(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_keyEvent is overwritten with a delegate built by the translator for this Lua
			    // state.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_keyEvent = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_keyEvent>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_characterEvent(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores the converted zfb_characterEvent delegate; _g_get_zfb_characterEvent
			    // returns it afterwards.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_characterEvent = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_characterEvent>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerConsoleCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_registerConsoleCallback with a Calltype_zfb_registerConsoleCallback
			    // delegate from slot 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerConsoleCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerConsoleCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_evalJS(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_evalJS is reassigned process-wide with the delegate converted from the Lua
			    // value.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_evalJS = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_evalJS>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerJSCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts and stores zfb_registerJSCallback; a failed conversion leaves the field
			    // as it was.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerJSCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerJSCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerChangeCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Writes the converted delegate into zfb_registerChangeCallback.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerChangeCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerChangeCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_getMouseCursor(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_getMouseCursor is replaced with a Calltype_zfb_getMouseCursor built from
			    // slot 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getMouseCursor = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_getMouseCursor>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_getMouseCustomCursor(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores a new zfb_getMouseCustomCursor delegate converted from the Lua argument.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getMouseCustomCursor = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_getMouseCustomCursor>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerDialogCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_registerDialogCallback is overwritten with the delegate GetDelegate
			    // produces.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerDialogCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerDialogCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_sendDialogResults(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_sendDialogResults in the shared static field.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendDialogResults = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_sendDialogResults>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerPopupCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Converts argument 1 to Calltype_zfb_registerPopupCallback and stores it.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerPopupCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerPopupCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_registerContextMenuCallback(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_registerContextMenuCallback is reassigned with the converted Lua value.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_registerContextMenuCallback = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_registerContextMenuCallback>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_sendContextMenuResults(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Stores the converted zfb_sendContextMenuResults delegate for every later caller.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendContextMenuResults = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_sendContextMenuResults>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_sendCommandToFocusedFrame(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_sendCommandToFocusedFrame with a delegate made from slot 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_sendCommandToFocusedFrame = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_sendCommandToFocusedFrame>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_getCookies(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // zfb_getCookies is overwritten after conversion to Calltype_zfb_getCookies.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_getCookies = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_getCookies>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_editCookie(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Writes a new zfb_editCookie delegate converted from the Lua argument.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_editCookie = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_editCookie>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_clearCookies(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Replaces zfb_clearCookies with the delegate built from stack slot 1.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_clearCookies = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_clearCookies>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_zfb_downloadCommand(RealStatePtr L)
		{
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // The last setter stores the converted zfb_downloadCommand, completing the 55
			    // setter callbacks that __Register lists.
			    ZenFulcrum.EmbeddedBrowser.BrowserNative.zfb_downloadCommand = translator.GetDelegate<ZenFulcrum.EmbeddedBrowser.BrowserNative.Calltype_zfb_downloadCommand>(L, 1);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
    }
}
