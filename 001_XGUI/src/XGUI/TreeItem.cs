using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// The object of one node of a tree list, with the node's data.
    /// </summary>
    public class TreeItem : MonoBehaviour
    {
        public TreeItemInfo info;
    }
}
