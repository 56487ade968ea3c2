/*
 * Wraps user32 and kernel32 calls used to find this process's top-level window and change its
 * style, title, visibility and z-order. GetMainWindowHandle searches once and caches the handle in
 * winHWND, which the style, title, show and foreground helpers all use. GetProcessWnd does its own
 * search on each call and does not touch that cache. The two EnumWindows and the two
 * GetWindowThreadProcessId declarations differ only in parameter types, so the delegate or
 * argument type picks the overload.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class WindowsAPI
{
    /// <summary>
    /// Mirrors the Win32 COPYDATASTRUCT layout for the SendMessage overload below. lpData is
    /// marshalled as a pointer to an ANSI string.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;

        public int cbData;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public string lpData;
    }

    /// <summary>
    /// Callback for the IntPtr-based EnumWindows overload. Returning false stops the enumeration.
    /// </summary>
    public delegate bool EnumThreadWindowsCallback(IntPtr hWnd, IntPtr lParam);

    /// <summary>
    /// 获取窗口进程，支持窗口模式和无窗口模式
    /// </summary>
    /// <returns></returns>
    public static IntPtr GetProcessWnd()
    {
        // The current process id travels as lParam. The callback stores the first parentless
        // window owned by that process, clears the last error and returns false to stop.
        // EnumWindows then returns false, and the handle is returned only if the error is still 0.
        // A full run without a match returns true and gives IntPtr.Zero.
        IntPtr ptrWnd = IntPtr.Zero;
        uint pid = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;  // 当前进程 ID
        if (EnumWindows(new WNDENUMPROC((hwnd, lParam) =>
        {
            uint id = 0;
            if (GetParent(hwnd) == IntPtr.Zero)
            {
                WindowsAPI.GetWindowThreadProcessId(hwnd, ref id);
                if (id == lParam)
                {
                    ptrWnd = hwnd;
                    SetLastError(0);
                    return false;   // 找到则终止枚举 
                }
            }
            return true;
        }), pid) || System.Runtime.InteropServices.Marshal.GetLastWin32Error() != 0)
        {
            return IntPtr.Zero;
        }
        return ptrWnd;      // 返回 句柄
    }

    /// <summary>
    /// Object handed as the wrapper to every HandleRef built in this class.
    /// </summary>
    private static object wrapper = "wrapper";

    private static IntPtr GetMainWindowHandle()
    {
        // A found handle is cached for the life of the process. A failed search leaves winHWND at
        // zero, so the next call searches again.
        if (winHWND != IntPtr.Zero) return winHWND;
        var currentProcId = System.Diagnostics.Process.GetCurrentProcess().Id;
        var callback = new EnumThreadWindowsCallback((hWnd, lParam) =>
        {
            int wndProcId;
            WindowsAPI.GetWindowThreadProcessId(new System.Runtime.InteropServices.HandleRef(wrapper, hWnd), out wndProcId);
            if (wndProcId == currentProcId && IsMainWindow(hWnd))
            {
                winHWND = hWnd;
                return false;
            }
            return true;
        });
        EnumWindows(callback, IntPtr.Zero);
        // Keeps the delegate reachable until EnumWindows has returned, so the collector cannot
        // free it while native code still calls it.
        GC.KeepAlive(callback);
        return winHWND;
    }

    private static bool IsMainWindow(IntPtr handle)
    {
        // uCmd 4 is GW_OWNER. A window that has an owner, or is not visible, is not treated as the
        // main window.
        if (WindowsAPI.GetWindow(new System.Runtime.InteropServices.HandleRef(wrapper, handle), 4) != IntPtr.Zero || !WindowsAPI.IsWindowVisible(new System.Runtime.InteropServices.HandleRef(wrapper, handle)))
        {
            return false;
        }
        return true;
    }

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    private static extern IntPtr SetWindowLong(IntPtr hwnd, int _nIndex, int dwNewLong);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "EnumWindows", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern bool EnumWindows(EnumThreadWindowsCallback callback, IntPtr extraData);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowText", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int SetWindowText(int hwnd, string lpString);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern int GetWindowThreadProcessId(System.Runtime.InteropServices.HandleRef handle, out int processId);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindow", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern IntPtr GetWindow(System.Runtime.InteropServices.HandleRef hWnd, int uCmd);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "IsWindowVisible", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool IsWindowVisible(System.Runtime.InteropServices.HandleRef hWnd);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetParent", SetLastError = true)]
    public static extern IntPtr GetParent(IntPtr hWnd);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ShowWindow")]
    public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    public static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndlnsertAfter, int X, int Y, int cx, int cy, uint flags);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    public static extern IntPtr SetForegroundWindow(IntPtr hwnd);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    public static extern IntPtr GetForegroundWindow();

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow")]
    public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowTextW", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern IntPtr SetWindowTextW(IntPtr hWnd, string title);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "AttachThreadInput")]
    public static extern uint AttachThreadInput(int thread, int attachToThread, bool attach);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
    public static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, ref COPYDATASTRUCT lParam);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
    public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetLastError")]
    public static extern void SetLastError(uint dwErrCode);

    public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);


    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "EnumWindows", SetLastError = true)]
    public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, uint lParam);

    /// <summary>
    /// Public cache of the main window handle, filled by GetMainWindowHandle. A non-zero value set
    /// from outside is used as it is.
    /// </summary>
    public static IntPtr winHWND = IntPtr.Zero;

    /// <summary>
    /// 不显示边框
    /// </summary>
    public static void SetWindowNotBorder(bool value)
    {
        IntPtr hWin = GetMainWindowHandle();

        if (value)
        {
            // -16 is GWL_STYLE. The whole style is replaced by WS_BORDER (0x00800000) alone, not
            // combined with the old style.
            _SetWindowLong(hWin, -16, 0x00800000);
        }
        else
        {
            // 0x00CF0000 is WS_OVERLAPPEDWINDOW, 0x10000000 is WS_VISIBLE.
            _SetWindowLong(hWin, -16, 0x00CF0000 | 0x10000000);
        }
    }

    private static IntPtr _SetWindowLong(IntPtr hwnd, int _nIndex, int dwNewLong)
    {
        return SetWindowLong(hwnd, _nIndex, dwNewLong);
    }

    //Unity窗体标题
    public static void SetWindowTextUnity(string text)
    {
        IntPtr hWin = GetMainWindowHandle();
        // The title gets the handle and process id appended, e.g. "Game" becomes "Game hwnd:1234
        // pid:5678".
        SetWindowText(hWin.ToInt32(), text + " hwnd:" + hWin.ToInt32() + "  pid:" + System.Diagnostics.Process.GetCurrentProcess().Id);
    }

    /// <summary>
    /// 显示UNITY窗口
    /// </summary>
    public static void SetShowWindow(int nCmdShow)
    {
        IntPtr hWin = GetMainWindowHandle();
        // nCmdShow is passed straight to ShowWindow, so callers use the Win32 SW_ values.
        ShowWindow(hWin, nCmdShow);
    }

    /// <summary>
    /// Special insert-after handles for SetWindowPos. The two SWP flags keep the window's current
    /// size and position.
    /// </summary>
    private static IntPtr HWND_TOPMOST = new IntPtr(-1);
    private static IntPtr HWND_NOTOPMOST = new IntPtr(-2);
    private static uint SWP_NOSIZE = 0x0001;
    private static uint SWP_NOMOVE = 0x0002;

    public static void ForegroundWindow()
    {
        IntPtr hWin = GetMainWindowHandle();

        int currentProcId = System.Diagnostics.Process.GetCurrentProcess().Id;
        int unityPID;
        WindowsAPI.GetWindowThreadProcessId(new System.Runtime.InteropServices.HandleRef(wrapper, hWin), out unityPID);
        // Input is attached before the raise and detached after it, using the same two ids.
        AttachThreadInput(currentProcId, unityPID, true);
        ShowWindow(hWin, 1);    //执行显示窗体  
        // Setting and then clearing topmost brings the window above others without leaving it
        // pinned on top. ShowWindow with 1 first restores it if it is minimised.
        SetWindowPos(hWin, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE);  //设置窗体置顶   
        SetWindowPos(hWin, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE);//取消窗体置顶    
        SetForegroundWindow(hWin);
        AttachThreadInput(currentProcId, unityPID, false);
    }

}
