// Stand-in for Steamworks.NET (the Steam client API, not available here): SteamAPI, SteamUser and SteamApps; plain, Steam is not running: no user is signed in, and answers come as callbacks on SteamAPI.RunCallbacks.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static readonly Queue<object> s_Pending = new Queue<object>();

        // Steam is not running here.
        public static bool Init()
        {
            return false;
        }

        // Delivers the answers queued since the last call to the Callback<T> handlers of their type.
        public static void RunCallbacks()
        {
            while (true)
            {
                object result;
                lock (s_Pending)
                {
                    if (s_Pending.Count == 0)
                    {
                        return;
                    }
                    result = s_Pending.Dequeue();
                }
                CallbackDispatcher.Dispatch(result);
            }
        }

        internal static void Queue(object result)
        {
            lock (s_Pending)
            {
                s_Pending.Enqueue(result);
            }
        }
    }

    public static class SteamUser
    {
        // No user is signed in: the nil id.
        public static CSteamID GetSteamID()
        {
            return CSteamID.Nil;
        }

        // Asks for a web API ticket; the answer, a GetTicketForWebApiResponse_t, says no user is signed in.
        public static HAuthTicket GetAuthTicketForWebApi(string pchIdentity)
        {
            GetTicketForWebApiResponse_t response = new GetTicketForWebApiResponse_t();
            response.m_hAuthTicket = HAuthTicket.Invalid;
            response.m_eResult = EResult.k_EResultNotLoggedOn;
            response.m_cubTicket = 0;
            response.m_rgubTicket = new byte[0];
            SteamAPI.Queue(response);
            return HAuthTicket.Invalid;
        }
    }

    public static class SteamApps
    {
        // Steam's default game language.
        public static string GetCurrentGameLanguage()
        {
            return "english";
        }
    }
}
