// Stand-in for ZenFulcrum Embedded Browser (the ZFBrowser package, not available here): BrowserNative, the bridge to the native browser library; plain, the library is never loaded, so every zfb_ entry stays null unless assigned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    // The native entry points are kept as assignable delegate fields. The native structs, enums and callbacks are passed as
    // IntPtr/int here, since no C# code calls through them.
    public static class BrowserNative
    {
        public delegate void Calltype_zfb_noop();
        public delegate IntPtr Calltype_zfb_flatColorTexture(IntPtr pixelData, int pixelCount, Color32 color);
        public delegate void Calltype_zfb_copyToColor32(IntPtr src, IntPtr dest, int size);
        public delegate void Calltype_zfb_free(IntPtr memory);
        public delegate void Calltype_zfb_memcpy(IntPtr dst, IntPtr src, int size);
        public delegate IntPtr Calltype_zfb_getVersion();
        public delegate void Calltype_zfb_setDebugFunc(IntPtr debugFunc);
        public delegate void Calltype_zfb_setLocalRequestHandler(IntPtr requestHandler);
        public delegate void Calltype_zfb_sendRequestHeaders(int requestId, int responseLength, string headersJSON);
        public delegate void Calltype_zfb_sendRequestData(int requestId, IntPtr data, int dataSize);
        public delegate void Calltype_zfb_setCallbacksEnabled(bool enabled);
        public delegate void Calltype_zfb_destroyAllBrowsers();
        public delegate void Calltype_zfb_addCLISwitch(string value);
        public delegate bool Calltype_zfb_init(IntPtr settings);
        public delegate void Calltype_zfb_shutdown();
        public delegate int Calltype_zfb_createBrowser(IntPtr settings);
        public delegate int Calltype_zfb_numBrowsers();
        public delegate void Calltype_zfb_destroyBrowser(int id);
        public delegate void Calltype_zfb_tick();
        public delegate void Calltype_zfb_setReadyCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_resize(int id, int width, int height);
        public delegate void Calltype_zfb_setOverlay(int browserId, int overlayBrowserId);
        public delegate IntPtr Calltype_zfb_getImage(int id, bool forceDirty);
        public delegate void Calltype_zfb_registerNavStateCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_goToURL(int id, string url, bool force);
        public delegate void Calltype_zfb_goToHTML(int id, string html, string url);
        public delegate void Calltype_zfb_doNav(int id, int direction);
        public delegate void Calltype_zfb_setZoom(int id, double zoom);
        public delegate void Calltype_zfb_changeLoading(int id, int what);
        public delegate void Calltype_zfb_showDevTools(int id, bool show);
        public delegate void Calltype_zfb_setFocused(int id, bool focused);
        public delegate void Calltype_zfb_mouseMove(int id, float x, float y);
        public delegate void Calltype_zfb_mouseButton(int id, int button, bool down, int clickCount);
        public delegate void Calltype_zfb_mouseScroll(int id, int deltaX, int deltaY);
        public delegate void Calltype_zfb_keyEvent(int id, bool pressed, int windowsKeyCode);
        public delegate void Calltype_zfb_characterEvent(int id, int character, int windowsKeyCode);
        public delegate void Calltype_zfb_registerConsoleCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_evalJS(int id, string script, string scriptURL);
        public delegate void Calltype_zfb_registerJSCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_registerChangeCallback(int id, IntPtr callback);
        public delegate int Calltype_zfb_getMouseCursor(int id, out int width, out int height);
        public delegate void Calltype_zfb_getMouseCustomCursor(int id, IntPtr buffer, int width, int height, out int hotX, out int hotY);
        public delegate void Calltype_zfb_registerDialogCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_sendDialogResults(int id, bool affirmed, string text1, string text2);
        public delegate void Calltype_zfb_registerPopupCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_registerContextMenuCallback(int id, IntPtr callback);
        public delegate void Calltype_zfb_sendContextMenuResults(int id, int commandId);
        public delegate void Calltype_zfb_sendCommandToFocusedFrame(int id, int command);
        public delegate void Calltype_zfb_getCookies(int id, IntPtr callback);
        public delegate void Calltype_zfb_editCookie(int id, IntPtr cookie, int action);
        public delegate void Calltype_zfb_clearCookies(int id);
        public delegate void Calltype_zfb_downloadCommand(int id, int downloadId, int command, string path);

        public static readonly object symbolsLock = new object();

        public static Calltype_zfb_noop zfb_noop;
        public static Calltype_zfb_flatColorTexture zfb_flatColorTexture;
        public static Calltype_zfb_copyToColor32 zfb_copyToColor32;
        public static Calltype_zfb_free zfb_free;
        public static Calltype_zfb_memcpy zfb_memcpy;
        public static Calltype_zfb_getVersion zfb_getVersion;
        public static Calltype_zfb_setDebugFunc zfb_setDebugFunc;
        public static Calltype_zfb_setLocalRequestHandler zfb_setLocalRequestHandler;
        public static Calltype_zfb_sendRequestHeaders zfb_sendRequestHeaders;
        public static Calltype_zfb_sendRequestData zfb_sendRequestData;
        public static Calltype_zfb_setCallbacksEnabled zfb_setCallbacksEnabled;
        public static Calltype_zfb_destroyAllBrowsers zfb_destroyAllBrowsers;
        public static Calltype_zfb_addCLISwitch zfb_addCLISwitch;
        public static Calltype_zfb_init zfb_init;
        public static Calltype_zfb_shutdown zfb_shutdown;
        public static Calltype_zfb_createBrowser zfb_createBrowser;
        public static Calltype_zfb_numBrowsers zfb_numBrowsers;
        public static Calltype_zfb_destroyBrowser zfb_destroyBrowser;
        public static Calltype_zfb_tick zfb_tick;
        public static Calltype_zfb_setReadyCallback zfb_setReadyCallback;
        public static Calltype_zfb_resize zfb_resize;
        public static Calltype_zfb_setOverlay zfb_setOverlay;
        public static Calltype_zfb_getImage zfb_getImage;
        public static Calltype_zfb_registerNavStateCallback zfb_registerNavStateCallback;
        public static Calltype_zfb_goToURL zfb_goToURL;
        public static Calltype_zfb_goToHTML zfb_goToHTML;
        public static Calltype_zfb_doNav zfb_doNav;
        public static Calltype_zfb_setZoom zfb_setZoom;
        public static Calltype_zfb_changeLoading zfb_changeLoading;
        public static Calltype_zfb_showDevTools zfb_showDevTools;
        public static Calltype_zfb_setFocused zfb_setFocused;
        public static Calltype_zfb_mouseMove zfb_mouseMove;
        public static Calltype_zfb_mouseButton zfb_mouseButton;
        public static Calltype_zfb_mouseScroll zfb_mouseScroll;
        public static Calltype_zfb_keyEvent zfb_keyEvent;
        public static Calltype_zfb_characterEvent zfb_characterEvent;
        public static Calltype_zfb_registerConsoleCallback zfb_registerConsoleCallback;
        public static Calltype_zfb_evalJS zfb_evalJS;
        public static Calltype_zfb_registerJSCallback zfb_registerJSCallback;
        public static Calltype_zfb_registerChangeCallback zfb_registerChangeCallback;
        public static Calltype_zfb_getMouseCursor zfb_getMouseCursor;
        public static Calltype_zfb_getMouseCustomCursor zfb_getMouseCustomCursor;
        public static Calltype_zfb_registerDialogCallback zfb_registerDialogCallback;
        public static Calltype_zfb_sendDialogResults zfb_sendDialogResults;
        public static Calltype_zfb_registerPopupCallback zfb_registerPopupCallback;
        public static Calltype_zfb_registerContextMenuCallback zfb_registerContextMenuCallback;
        public static Calltype_zfb_sendContextMenuResults zfb_sendContextMenuResults;
        public static Calltype_zfb_sendCommandToFocusedFrame zfb_sendCommandToFocusedFrame;
        public static Calltype_zfb_getCookies zfb_getCookies;
        public static Calltype_zfb_editCookie zfb_editCookie;
        public static Calltype_zfb_clearCookies zfb_clearCookies;
        public static Calltype_zfb_downloadCommand zfb_downloadCommand;

        // The browser profile (cache, cookies) folder; the launchers set it before any browser starts.
        public static string ProfilePath;

        // Extra command-line switches handed to the browser engine when it starts.
        public static List<string> commandLineSwitches = new List<string>();

        // Serves the "https://game.local/" pages.
        public static WebResources webResources;

        public static bool NativeLoaded { get; private set; }

        public static bool SymbolsLoaded { get; private set; }

        public static string LocalUrlPrefix
        {
            get { return "https://game.local/"; }
        }

        // The native browser library is not available: loading leaves NativeLoaded and SymbolsLoaded false.
        public static void LoadNative()
        {
            // In this stub LoadNative only logs a warning, so NativeLoaded stays false and no
            // native call can work; ZFBrowser's own LoadNative loads the native browser library
            // and sets NativeLoaded.
            Debug.LogWarning("ZFBrowser: the native browser library is not available.");
        }

        public static void LoadSymbols()
        {
            // This stub's LoadSymbols assigns none of the zfb_ fields and leaves SymbolsLoaded
            // false, so calling any of them fails on a null delegate; ZFBrowser's LoadSymbols
            // binds them to the native library's functions.
            Debug.LogWarning("ZFBrowser: the native browser library is not available.");
        }

        public static void UnloadNative()
        {
            NativeLoaded = false;
            SymbolsLoaded = false;
        }
    }
}
