// Stand-in for SYGAME (the game portal's PC SDK, not available here): SYGAMEHelper and Win32API; plain, no portal: the real-name check answers "not authenticated" and a payment is not made.
using System;

namespace SYGAME
{
    public class SYGAMEHelper
    {
        private static readonly SYGAMEHelper s_Instance = new SYGAMEHelper();

        public static SYGAMEHelper Instance
        {
            get { return s_Instance; }
        }

        // The launcher reports whether the portal passed complete sign-in arguments (1) or not (0).
        public int parameterState { get; private set; }

        public void SYIsparameter(int state)
        {
            parameterState = state;
        }

        // The real-name check for the user's account; 0: not authenticated.
        public int SyUserAuthentic(IntPtr hwnd, string uid)
        {
            return 0;
        }

        // Opens the portal's payment for an order; false: nothing paid.
        public bool AcPay(string serverId, string userId, string productId, int money, string order)
        {
            return false;
        }
    }

    public static class Win32API
    {
        // The game's main window handle; there is none here.
        public static IntPtr GetProcessWnd()
        {
            return IntPtr.Zero;
        }
    }
}
