/*
 * Exposes CameraResolution to Lua through xLua. __Register fills the instance tables with seven
 * methods and eighteen read/write properties, then the class table with a constructor, two static
 * methods and a static current property. Each callback looks up the ObjectTranslator for the Lua
 * state and reads its arguments from fixed stack slots; for instance members slot 1 is the object.
 * It then calls the C# member, pushes any result, and returns how many values it pushed. Each
 * callback catches C# exceptions and turns them into a Lua error carrying the exception text, so
 * failures surface in the calling script instead of crossing into native code.
 */
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using RealStatePtr = System.IntPtr;

namespace XLua.CSObjectWrap
{
	using Utils = XLua.Utils;

	/// <summary>
	/// The class keeps no state of its own. Every value it touches lives either on the
	/// CameraResolution instance passed from Lua or in the static current field.
	/// </summary>
	public class CameraResolutionWrap
	{
		/// <summary>
		/// Called per Lua state to build the binding tables. Instance members must be registered
		/// between BeginObjectRegister and EndObjectRegister. Class-level members must be
		/// registered between BeginClassRegister and EndClassRegister.
		/// </summary>
		public static void __Register(RealStatePtr L)
		{
			// Each Lua state has its own translator, so it is looked up from L instead of being
			// cached. Every callback below repeats this lookup for the same reason.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(CameraResolution);

			// The counts size the tables and match the registrations below: no metamethods, 7
			// methods, 18 getters and 18 setters. Adding or removing a member should keep them in
			// step.
			Utils.BeginObjectRegister(type, L, translator, 0, 7, 18, 18, -1);

			// The string is the name Lua code uses. For example, obj:PrepareCaptureScreen(fn)
			// lands in _m_PrepareCaptureScreen with obj at stack slot 1.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "PrepareCaptureScreen", _m_PrepareCaptureScreen);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ClearBlur", _m_ClearBlur);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RenderBlur", _m_RenderBlur);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RecordFrame", _m_RecordFrame);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RenderBlurByTexture", _m_RenderBlurByTexture);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RefreshCapture", _m_RefreshCapture);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ClearBlurRenderTexture", _m_ClearBlurRenderTexture);

			// Property reads such as obj.renderTexture route to these getters. Each of the 18 has
			// a setter of the same name below, so every exposed property is also writable from
			// Lua.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "renderTexture", _g_get_renderTexture);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "blurRenderTexture", _g_get_blurRenderTexture);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "rawImage", _g_get_rawImage);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "blurImage", _g_get_blurImage);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "scaleFactor", _g_get_scaleFactor);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "blurScaleFactor", _g_get_blurScaleFactor);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "isCapture", _g_get_isCapture);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "isManualCapture", _g_get_isManualCapture);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "captureUpdate", _g_get_captureUpdate);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "isBlur", _g_get_isBlur);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "downsample", _g_get_downsample);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "blurIterations", _g_get_blurIterations);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "blurSize", _g_get_blurSize);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "isSupportDepth", _g_get_isSupportDepth);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "renderTextureFormat", _g_get_renderTextureFormat);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "captureScreenMark", _g_get_captureScreenMark);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "onCaptureScreenReady", _g_get_onCaptureScreenReady);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "CaptureScreen", _g_get_CaptureScreen);

			// Assignments such as obj.scaleFactor = 0.5 route here, with the instance at slot 1
			// and the new value at slot 2.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "renderTexture", _s_set_renderTexture);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "blurRenderTexture", _s_set_blurRenderTexture);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "rawImage", _s_set_rawImage);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "blurImage", _s_set_blurImage);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "scaleFactor", _s_set_scaleFactor);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "blurScaleFactor", _s_set_blurScaleFactor);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "isCapture", _s_set_isCapture);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "isManualCapture", _s_set_isManualCapture);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "captureUpdate", _s_set_captureUpdate);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "isBlur", _s_set_isBlur);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "downsample", _s_set_downsample);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "blurIterations", _s_set_blurIterations);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "blurSize", _s_set_blurSize);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "isSupportDepth", _s_set_isSupportDepth);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "renderTextureFormat", _s_set_renderTextureFormat);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "captureScreenMark", _s_set_captureScreenMark);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "onCaptureScreenReady", _s_set_onCaptureScreenReady);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "CaptureScreen", _s_set_CaptureScreen);

			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

			// __CreateInstance runs when Lua calls the class table. The trailing 1, 1 match the
			// single static getter and setter for current.
			Utils.BeginClassRegister(type, L, __CreateInstance, 3, 1, 1);

			// Static methods carry the _xlua_st_ suffix and take no instance, so their first Lua
			// argument sits at slot 1.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "DoRenderBlur", _m_DoRenderBlur_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "DoRenderBlurByCaptureScreenhot", _m_DoRenderBlurByCaptureScreenhot_xlua_st_);

			// current is the only static property. It is read and written through the class table,
			// not through an instance.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "current", _g_get_current);
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "current", _s_set_current);

			Utils.EndClassRegister(type, L, translator);
		}

		/// <summary>
		/// Constructor entry point. A stack of exactly one value means Lua supplied nothing besides
		/// the class table it called, and that is the only form accepted.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int __CreateInstance(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				if (LuaAPI.lua_gettop(L) == 1)
				{
					// The new object is pushed back so Lua holds a reference to it. Returning 1
					// tells Lua that one result is on the stack.
					CameraResolution result = new CameraResolution();
					translator.Push(L, result);
					return 1;
				}
			}
			catch (System.Exception e)
			{
				// An exception while constructing becomes a Lua error whose message includes the
				// exception text.
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			// Reached only when the stack count is not 1. For example, CameraResolution(cam)
			// leaves two values and ends here.
			return LuaAPI.luaL_error(L, "invalid arguments to CameraResolution constructor!");
		}

		/// <summary>
		/// Slot 1 is the instance and slot 2 is the ready callback.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_PrepareCaptureScreen(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// A Lua function in slot 2 is wrapped as a System.Action, so the C# side can
				// invoke it later as onReady.
				System.Action onReady = translator.GetDelegate<System.Action>(L, 2);
				self.PrepareCaptureScreen(onReady);
				// Returning 0 means the Lua call yields no values.
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// Instance call with no arguments beyond self. Extra values on the stack are not read.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_ClearBlur(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.ClearBlur();
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// The Camera is taken from slot 1 because a static call has no instance argument in front
		/// of it.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_DoRenderBlur_xlua_st_(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				UnityEngine.Camera camera = (UnityEngine.Camera)translator.GetObject(L, 1, typeof(UnityEngine.Camera));
				CameraResolution.DoRenderBlur(camera);
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// RenderBlur is dispatched by argument count. obj:RenderBlur(cam) leaves 2 values with a
		/// Camera in slot 2 and passes that camera. obj:RenderBlur() leaves only self, so gettop is
		/// 1 and null is passed. Any other shape, such as obj:RenderBlur(5) or three arguments,
		/// matches neither branch and falls through to the argument error after the try block.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_RenderBlur(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				int paramCount = LuaAPI.lua_gettop(L);

				// Assignable tests the slot's type before GetObject converts it, so a wrong type
				// in slot 2 skips this branch instead of failing the cast.
				if (paramCount == 2 && translator.Assignable<UnityEngine.Camera>(L, 2))
				{
					UnityEngine.Camera pictureCamera = (UnityEngine.Camera)translator.GetObject(L, 2, typeof(UnityEngine.Camera));
					self.RenderBlur(pictureCamera);
					return 0;
				}
				if (paramCount == 1)
				{
					self.RenderBlur(null);
					return 0;
				}
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			// Only reached when neither overload matched. An exception inside a matched call
			// returns earlier through the catch.
			return LuaAPI.luaL_error(L, "invalid arguments to CameraResolution.RenderBlur!");
		}

		/// <summary>
		/// Returns the IEnumerator from RecordFrame to Lua as one result. Stepping through it is
		/// left to whoever receives it.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_RecordFrame(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				System.Collections.IEnumerator routine = self.RecordFrame();
				// PushAny takes the value as an object and picks how to push it from its runtime
				// type, because the declared type here is only the interface.
				translator.PushAny(L, routine);
				return 1;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// Static call with no parameters. It never looks up the translator, and any Lua arguments
		/// are left unread.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_DoRenderBlurByCaptureScreenhot_xlua_st_(RealStatePtr L)
		{
			try
			{
				CameraResolution.DoRenderBlurByCaptureScreenhot();
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// Unlike RenderBlur, no count or type test runs first. Whatever GetObject yields for slot
		/// 2 is handed straight to RenderBlurByTexture.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_RenderBlurByTexture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				UnityEngine.RenderTexture texture = (UnityEngine.RenderTexture)translator.GetObject(L, 2, typeof(UnityEngine.RenderTexture));
				self.RenderBlurByTexture(texture);
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// Same shape as ClearBlur: it reads only self and returns no results.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_RefreshCapture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.RefreshCapture();
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// Same shape as ClearBlur: it reads only self and returns no results.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _m_ClearBlurRenderTexture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.ClearBlurRenderTexture();
				return 0;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
		}

		/// <summary>
		/// Getter pattern: slot 1 holds the instance, the field value is pushed, and 1 is returned
		/// after the try block so Lua receives exactly that value. Object-typed fields such as this
		/// RenderTexture go through translator.Push.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_renderTexture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				translator.Push(L, self.renderTexture);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_blurRenderTexture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				translator.Push(L, self.blurRenderTexture);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_rawImage(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				translator.Push(L, self.rawImage);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_blurImage(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				translator.Push(L, self.blurImage);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_scaleFactor(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// The float is widened to a Lua number. For example, 0.5f reads back as exactly
				// 0.5, while 0.1f reads back as its float approximation, not exactly 0.1.
				LuaAPI.lua_pushnumber(L, self.scaleFactor);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_blurScaleFactor(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushnumber(L, self.blurScaleFactor);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_isCapture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// Booleans are pushed as Lua booleans, so Lua sees true or false rather than 0 or
				// 1.
				LuaAPI.lua_pushboolean(L, self.isCapture);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_isManualCapture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushboolean(L, self.isManualCapture);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_captureUpdate(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushboolean(L, self.captureUpdate);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_isBlur(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushboolean(L, self.isBlur);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_downsample(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// The int field is pushed with the integer push call rather than lua_pushnumber,
				// which the float fields use.
				LuaAPI.xlua_pushinteger(L, self.downsample);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_blurIterations(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.xlua_pushinteger(L, self.blurIterations);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_blurSize(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushnumber(L, self.blurSize);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_isSupportDepth(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushboolean(L, self.isSupportDepth);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_renderTextureFormat(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// The enum value goes through the translator rather than being pushed as a plain
				// number.
				translator.Push(L, self.renderTextureFormat);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		/// <summary>
		/// Static getter: no instance slot is read, and the shared current value is pushed as it
		/// stands.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_current(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				translator.Push(L, CameraResolution.current);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_captureScreenMark(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushboolean(L, self.captureScreenMark);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_onCaptureScreenReady(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// The stored delegate is pushed back, so Lua sees whichever callback was last
				// assigned, whether it was set from Lua or from C#.
				translator.Push(L, self.onCaptureScreenReady);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _g_get_CaptureScreen(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// Reading this hands Lua the Texture2D currently stored in CaptureScreen, the same
				// field the setter below writes.
				translator.Push(L, self.CaptureScreen);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}

		/// <summary>
		/// Setter pattern: slot 1 is the instance and slot 2 the new value. GetObject converts the
		/// Lua value to the field's type before assignment, and 0 is returned because an assignment
		/// yields nothing to Lua.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_renderTexture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.renderTexture = (UnityEngine.RenderTexture)translator.GetObject(L, 2, typeof(UnityEngine.RenderTexture));
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_blurRenderTexture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.blurRenderTexture = (UnityEngine.RenderTexture)translator.GetObject(L, 2, typeof(UnityEngine.RenderTexture));
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_rawImage(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.rawImage = (UnityEngine.UI.RawImage)translator.GetObject(L, 2, typeof(UnityEngine.UI.RawImage));
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_blurImage(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.blurImage = (UnityEngine.UI.RawImage)translator.GetObject(L, 2, typeof(UnityEngine.UI.RawImage));
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_scaleFactor(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// lua_tonumber yields a double that is narrowed to float, so 0.1 from Lua is
				// stored as the nearest float. A value Lua cannot convert to a number, such as a
				// table, becomes 0 instead of raising an error.
				self.scaleFactor = (float)LuaAPI.lua_tonumber(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_blurScaleFactor(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.blurScaleFactor = (float)LuaAPI.lua_tonumber(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_isCapture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// lua_toboolean follows Lua truth rules: only nil and false give false. So
				// obj.isCapture = 0 stores true.
				self.isCapture = LuaAPI.lua_toboolean(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_isManualCapture(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.isManualCapture = LuaAPI.lua_toboolean(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_captureUpdate(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.captureUpdate = LuaAPI.lua_toboolean(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_isBlur(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.isBlur = LuaAPI.lua_toboolean(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_downsample(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// Slot 2 is read with the integer conversion call to match the int field, not with
				// lua_tonumber and a cast as the float fields are.
				self.downsample = LuaAPI.xlua_tointeger(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_blurIterations(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.blurIterations = LuaAPI.xlua_tointeger(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_blurSize(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// Same narrowing as scaleFactor: the Lua double is stored as the nearest float.
				self.blurSize = (float)LuaAPI.lua_tonumber(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_isSupportDepth(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				// Same truth rules as isCapture: any value other than nil or false stores true.
				self.isSupportDepth = LuaAPI.lua_toboolean(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_renderTextureFormat(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				UnityEngine.RenderTextureFormat format;
				// The enum is filled from slot 2 through the out parameter and only then assigned
				// to the field.
				translator.Get(L, 2, out format);
				self.renderTextureFormat = format;
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		/// <summary>
		/// Static setter: the new value is read from slot 1 because no instance precedes it. It
		/// replaces the single shared current reference that every Lua and C# caller reads.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_current(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution.current = (CameraResolution)translator.GetObject(L, 1, typeof(CameraResolution));
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_captureScreenMark(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.captureScreenMark = LuaAPI.lua_toboolean(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		/// <summary>
		/// Assignment replaces the whole delegate. The Lua function in slot 2 is wrapped as a
		/// System.Action, and the callback stored before is overwritten rather than combined with
		/// it.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_onCaptureScreenReady(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.onCaptureScreenReady = translator.GetDelegate<System.Action>(L, 2);
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}

		/// <summary>
		/// Stores the Texture2D converted from slot 2 into CaptureScreen, where the matching getter
		/// reads it back.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
		private static int _s_set_CaptureScreen(RealStatePtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				CameraResolution self = (CameraResolution)translator.FastGetCSObj(L, 1);
				self.CaptureScreen = (UnityEngine.Texture2D)translator.GetObject(L, 2, typeof(UnityEngine.Texture2D));
			}
			catch (System.Exception e)
			{
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
			return 0;
		}
	}
}
