using System.Collections.Generic;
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

        private readonly List<XImageNode> m_Nodes = new List<XImageNode>();

        public string nameSuffix
        {
            get { return m_NameSuffix; }
        }

        public void RegisterGroup(XImageNode node)
        {
            if (node != null && !m_Nodes.Contains(node))
            {
                m_Nodes.Add(node);
            }
        }
    }
}
