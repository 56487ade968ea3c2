/*
 * Keeps a shared tree of named hot spots (badge markers) keyed by slash-separated paths, where
 * every prefix of a path becomes an ancestor node. Components register under a name, and only leaf
 * nodes are switched on or off directly. Each change walks upward, so a parent is active while any
 * of its children is active. Every node pushes its state to its registered XHotSpot components,
 * which show or hide an image, show the active child count as text and raise OnStateChange.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace XGUI
{
    //子节点可以动态添加   子节点 可以在XHotSpot上设置 target目标对象      或者代码添加
    //父节点如果没有激活 则会随子节点自动激活 父节点集成所有active子节点属性    
    public class XHotSpot : MonoBehaviour
    {
        /// <summary>
        /// Raised only when a hot name not yet in the map makes BuildNode create a new path, not
        /// when activity changes.
        /// </summary>
        public static UnityAction s_OnChange;
        [SerializeField] private string m_HotName;
        [SerializeField] private bool m_ResetNameWhenDisabled = true;
        [SerializeField] private XImage m_TargetImage;
        [SerializeField] private XTextMeshProUGUI m_TargetText;
        public UnityAction<bool> OnStateChange;
        private bool m_HotActive;

        public bool hotActive => m_HotActive;
        public XImage targetImage => m_TargetImage;
        public XTextMeshProUGUI targetText => m_TargetText;

        public bool resetNameWhenDisabled
        {
            get => m_ResetNameWhenDisabled;
            set => m_ResetNameWhenDisabled = value;
        }

        public string hotName
        {
            get => m_HotName;
            set
            {
                if (m_HotName == value) return;
                // Unregistering from the old node first stops that node from notifying this
                // component after the rename.
                if (!string.IsNullOrEmpty(m_HotName)) RemoveHotSpot(this);
                m_HotName = value;
                if (!string.IsNullOrEmpty(m_HotName))
                {
                    AddHotSpot(this);
                    return;
                }

                // With no name the badge image and count text are hidden and the cached state cleared.
                if (m_TargetImage) m_TargetImage.visible = false;
                if (m_TargetText) m_TargetText.enabled = false;
                m_HotActive = false;
            }
        }

        private void Awake()
        {
            if (m_TargetImage)
                m_TargetImage.visible = false;
            if (m_TargetText)
                m_TargetText.enabled = false;
            // A name set in the Inspector registers here; if its node is already active,
            // AddHotSpot shows the badge at once.
            if (!string.IsNullOrEmpty(m_HotName)) AddHotSpot(this);
        }

        private void OnDisable()
        {
            // Clearing the name unregisters the component and hides its badge. Awake does not run
            // again, so after re-enabling it stays unregistered until hotName is assigned.
            if (m_ResetNameWhenDisabled) hotName = string.Empty;
        }


        private void OnDestroy()
        {
            OnStateChange = null;
        }

        /// <summary>
        /// Splits a path into all of its prefixes, e.g. "a/b/c" gives "a", "a/b", "a/b/c" from the
        /// '/' at indices 1 and 3. Returns the shared s_temp list, so the next call overwrites it
        /// and the result must be used first.
        /// </summary>
        private static List<string> GetNodePaths(string hotName)
        {
            if (s_temp.Count > 0)
            {
                s_temp.Clear();
            }

            var startIdx = 0;
            while (startIdx < hotName.Length)
            {
                var index = hotName.IndexOf('/', startIdx);
                if (index == -1)
                {
                    s_temp.Add(hotName);
                    break;
                }

                s_temp.Add(hotName.Substring(0, index));
                startIdx = index + 1;
            }

            return s_temp;
        }

        /// <summary>
        /// Walks the prefixes from the root down, creating missing nodes with depth 1 for the root
        /// and linking each new one under the previous. Existing nodes are reused, so building
        /// "a/c" after "a/b" adds "a/c" as a second child of "a". Returns the node for the last
        /// prefix.
        /// </summary>
        private static HotSpotNode BuildNode(string hotSoptPath)
        {
            var nodePaths = GetNodePaths(hotSoptPath);
            HotSpotNode node = null;
            HotSpotNode parentNode = null;
            var depth = 0;
            foreach (var path in nodePaths)
            {
                ++depth;
                if (!m_HotSpotMap.TryGetValue(path, out node))
                {
                    node = new HotSpotNode() { nodeName = path, depth = depth };
                    m_HotSpotMap.Add(path, node);
                    if (parentNode != null)
                    {
                        parentNode.childs ??= new List<HotSpotNode>();
                        parentNode.childs.Add(node);
                        node.parent = parentNode;
                    }
                }

                // Only the first prefix, the top segment, is recorded as a root.
                if (path == nodePaths[0] && !s_RootNodes.ContainsKey(path))
                    s_RootNodes.Add(path, node);
                
                parentNode = node;
            }
            return node;
        }

        /// <summary>
        /// Attaches a component to the node for its name, building the path if needed. A node holds
        /// one component in target and switches to the targets list when a second arrives, moving
        /// the first into it; a component already attached is ignored.
        /// </summary>
        private static void AddHotSpot(XHotSpot hotSpot)
        {
            if (string.IsNullOrEmpty(hotSpot.hotName)) return;
            HotSpotNode node = null;
            if (!m_HotSpotMap.TryGetValue(hotSpot.hotName, out node))
            {
                node = BuildNode(hotSpot.hotName);
                CallChangeEvent();
            }

            if (node.target == hotSpot || node.targets != null && node.targets.Contains(hotSpot)) return;
            
            if (node.targets != null)
            {
                node.targets.Add(hotSpot);
            }
            else if (node.target != null)
            {
                node.targets = new List<XHotSpot>();
                node.targets.Add(node.target);
                node.targets.Add(hotSpot);
                node.target = null;
            }
            else
            {
                node.target = hotSpot;
            }

            // A new component starts inactive, so it is notified only when it joins a node that is
            // already active.
            if (hotSpot.m_HotActive != node.active)
            {
                hotSpot.m_HotActive = node.active;
                hotSpot.OnHotChange(node);
            }
        }

        /// <summary>
        /// The node stays in both maps with its active state even when no component remains
        /// attached.
        /// </summary>
        private static void RemoveHotSpot(XHotSpot hotSpot)
        {
            if (string.IsNullOrEmpty(hotSpot.hotName))
            {
                XLogger.WARNING($"XHotSpot::RemoveHotSpot hotName is null {hotSpot}");
                return;
            }

            if (m_HotSpotMap.TryGetValue(hotSpot.hotName, out var node))
            {
                if (node.targets != null && node.targets.Contains(hotSpot))
                {
                    node.targets.Remove(hotSpot);
                }

                if (node.target == hotSpot) node.target = null;
            }
        }

        /// <summary>
        /// Holds top-level nodes only, keyed by the first path segment; used by GetNodeByHotName
        /// and ToStringInfo.
        /// </summary>
        public static Dictionary<string, HotSpotNode> s_RootNodes = new Dictionary<string, HotSpotNode>();

        /// <summary>
        /// One path segment in the tree. On a leaf, active is set directly; on a node with children
        /// it is derived from them.
        /// </summary>
        public class HotSpotNode
        {
            public string nodeName { get; set; }
            public bool active { get; set; }
            public int depth { get; set; }
            public XHotSpot target { get; set; }
            public List<XHotSpot> targets { get; set; }
            public HotSpotNode parent { get; set; }
            public List<HotSpotNode> childs { get; set; }

            public void SetActive(bool v)
            {
                if (v == active) return;
                // A node with children ignores direct requests, since its state is recomputed from
                // its children.
                if (childs != null && childs.Count > 0) return;
                SetActiveInternal(v);
            }

            /// <summary>
            /// Sets the flag and notifies the attached components, using the targets list when
            /// present and otherwise the single target. It then recomputes the parent as true if
            /// any child is active, else false, recursing up to the root. E.g. with leaves "a/b"
            /// and "a/c", turning off "a/b" while "a/c" is on keeps "a" active.
            /// </summary>
            private void SetActiveInternal(bool v)
            {
                active = v;
                if (targets != null)
                {
                    foreach (var xHotSpot in targets)
                    {
                        xHotSpot.m_HotActive = active;
                        xHotSpot.OnHotChange(this);
                    }
                }
                else if (target != null)
                {
                    target.m_HotActive = active;
                    target.OnHotChange(this);
                }

                if (parent != null)
                {
                    foreach (var node in parent.childs)
                    {
                        if (node.active)
                        {
                            parent.SetActiveInternal(true);
                            return;
                        }
                    }

                    parent.SetActiveInternal(false);
                }
            }

            /// <summary>
            /// Counts direct children only.
            /// </summary>
            public int GetActiveChildCount()
            {
                var r = 0;
                if (childs != null && childs.Count > 0)
                {
                    foreach (var node in childs)
                    {
                        if (node.active)
                        {
                            ++r;
                        }
                    }
                }

                return r;
            }

            public List<string> GetActiveChildNodeName()
            {
                
                var r = new List<string>();
                if (childs != null && childs.Count > 0)
                {
                    foreach (var node in childs)
                    {
                        if (node.active)
                        {
                            r.Add(node.nodeName);
                        }
                    }
                }

                return r;
            }

            /// <summary>
            /// Prints this node and then its children recursively, indenting each child line by
            /// eight spaces per level of this node's depth. The middle number is how many
            /// components are attached.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.AppendFormat("hotName[{0}]  target:[{1}]  child:[{2}]  {3}\n", nodeName,
                    targets != null ? targets.Count : target != null ? 1 : 0,
                    childs != null ? childs.Count : 0, active ? "√" : "");
                if (childs != null)
                {
                    foreach (var node in childs)
                    {
                        for (var j = 0; j < depth; j++)
                        {
                            sb.Append("        ");
                        }

                        sb.AppendFormat("|_ {0}", node.ToString());
                    }
                }

                return sb.ToString();
            }
        }

        public static string ToStringInfo()
        {
            var sb = new StringBuilder();
            foreach (var node in s_RootNodes)
            {
                sb.Append(node.Value.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Holds every node by its full path, roots included.
        /// </summary>
        private static Dictionary<string, HotSpotNode> m_HotSpotMap = new Dictionary<string, HotSpotNode>();

        /// <summary>
        /// Creating the path on first use lets state be set before any component registers; a later
        /// component picks it up in AddHotSpot.
        /// </summary>
        public static void SetHotSpotActive(string hotName, bool v)
        {
            if (string.IsNullOrEmpty(hotName)) return;
            HotSpotNode node = null;
            if (!m_HotSpotMap.TryGetValue(hotName, out node))
            {
                node = BuildNode(hotName);
                CallChangeEvent();
            }

            if (node.active == v) return;
            node.SetActive(v);
        }

        /// <summary>
        /// Searches only root nodes, so a name containing '/' returns null.
        /// </summary>
        public static HotSpotNode GetNodeByHotName(string hotName)
        {
            HotSpotNode node = null;
            s_RootNodes.TryGetValue(hotName, out node);
            return node;
        }

        #region 默认激活

        private static List<string> s_temp = new List<string>();

        public void SetHotActive(bool v)
        {
            SetHotSpotActive(m_HotName, v);
        }

        #endregion

        /// <summary>
        /// Unlike GetNodeByHotName, this looks up any full path; an unknown name reads as not
        /// showing.
        /// </summary>
        public static bool IsShowing(string hotName)
        {
            if (hotName == null)
            {
                return false;
            }

            m_HotSpotMap.TryGetValue(hotName, out var node);
            if (node == null)
            {
                return false;
            }

            return node.active;
        }

        /// <summary>
        /// Turns off every active leaf, and parents go inactive through propagation. Only node
        /// fields change, so the dictionary itself is not modified during the loop.
        /// </summary>
        public static void DefaultHotSpotMap()
        {
            foreach (var pairs in m_HotSpotMap)
            {
                if (pairs.Value.childs == null || pairs.Value.childs.Count <= 0)
                {
                    if (pairs.Value.active)
                    {
                        pairs.Value.SetActive(false);
                    }
                }
            }
        }

        private static void CallChangeEvent()
        {
            if (s_OnChange != null)
            {
                s_OnChange.Invoke();
            }
        }

        /// <summary>
        /// Default reaction to a node change, open to overrides. The text shows the number of
        /// active direct children, e.g. "2" when two of three children are on, so a leaf shows "0".
        /// </summary>
        public virtual void OnHotChange(HotSpotNode node)
        {
            if (m_TargetImage) m_TargetImage.visible = node.active;
            if (m_TargetText)
            {
                m_TargetText.enabled = node.active;
                m_TargetText.text = node.GetActiveChildCount().ToString();
            }

            OnStateChange?.Invoke(node.active);
        }
    }
}
