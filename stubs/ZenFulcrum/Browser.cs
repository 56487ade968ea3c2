// Stand-in for ZenFulcrum Embedded Browser (the ZFBrowser package, not available here): the types the game registers with XLua (Browser, BrowserSystemSettings, JSONNode, WebResources); plain, they hold nothing.
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
    }

    public class BrowserSystemSettings : MonoBehaviour
    {
    }

    public class JSONNode
    {
    }

    // Answers the browser's requests for local pages.
    public abstract class WebResources
    {
    }
}
