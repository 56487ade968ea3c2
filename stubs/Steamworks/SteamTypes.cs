// Stand-in for Steamworks.NET (the Steam client API, not available here): the ids, result codes and callback structs the game reads; plain.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultNotLoggedOn = 21
    }

    public struct CSteamID
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket();

        public uint m_HAuthTicket;
    }

    // The answer to a purchase the user authorised (or declined) in the Steam overlay.
    public struct MicroTxnAuthorizationResponse_t
    {
        public uint m_unAppID;
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }

    // The answer to SteamUser.GetAuthTicketForWebApi.
    public struct GetTicketForWebApiResponse_t
    {
        public HAuthTicket m_hAuthTicket;
        public EResult m_eResult;
        public int m_cubTicket;
        public byte[] m_rgubTicket;
    }
}
