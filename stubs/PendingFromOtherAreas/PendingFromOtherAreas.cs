// Stand-in for classes of the game's own that other areas write (not outside code): temporary, so that branch
// area-pelviza builds and tests alone. Each class below is written in full by another area in its own file and is named
// here only with the members that the entity files call: CrossPlatformInputManager, XGUI.XImage, XGUI.XTextMeshProUGUI
// (area-xgui), Network.LuaSerialization (area-network), Ft_HUDTextManager (its file waits on SelneRo.MapftingAssets).
// Delete this folder once those files build: a game file of the same name shadows these (warning CS0436), and a
// project that sees both assemblies reports CS0433.
using UnityEngine;

public static class CrossPlatformInputManager
{
    public static float GetAxisHorizontal()
    {
        return 0f;
    }

    public static float GetAxisVertical()
    {
        return 0f;
    }

    public static float GetAxisVectorZ()
    {
        return 0f;
    }
}

public class Ft_HUDTextManager : MonoBehaviour
{
}

namespace XGUI
{
    public class XImage : UnityEngine.UI.Image
    {
        public string spriteAssetName { get; set; }
    }

    public class XTextMeshProUGUI : TMPro.TextMeshProUGUI
    {
        public bool m_UseSpriteGradient;
        public Color m_SpriteTopColor;
        public Color m_SpriteBottomColor;
    }
}

namespace Network
{
    // Counts the messages sent, as the real one does; nothing is sent.
    public class LuaSerialization
    {
        private static int s_MessageSendId = 1001;

        public static int messageSendId
        {
            get { return s_MessageSendId; }
        }

        public static void WriteByte(byte v)
        {
        }

        public static void WriteSize(int v)
        {
        }

        public static void WriteShort(short v)
        {
        }

        public static void WriteInt(int v)
        {
        }

        public static void WriteFloat(float v)
        {
        }

        public static void Send(string identity, string operation)
        {
            s_MessageSendId += 1;
        }
    }
}
