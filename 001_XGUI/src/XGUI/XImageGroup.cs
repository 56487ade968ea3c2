using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// A set of XImageNodes that show a variant of their sprites: each node picks
    /// "&lt;name&gt;_&lt;nameSuffix&gt;.png" when that asset exists.
    /// </summary>
    public class XImageGroup : MonoBehaviour
    {
        [SerializeField]
        private string m_NameSuffix;

        public string nameSuffix
        {
            get { return m_NameSuffix; }
        }

        // Each node reads nameSuffix itself, so the group keeps nothing of the nodes that join it.
        public void RegisterGroup(XImageNode node)
        {
        }
    }
}
