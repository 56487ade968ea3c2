// Stand-in for XNode (the xNode graph library in the game's fork, not available here): Node, whose ports come from its [Input]/[Output] fields, with the fork's export data and Lua text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using XNodeEditor.Examples;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public enum ShowBackingValue
        {
            Never,
            Unconnected,
            Always
        }

        public enum ConnectionType
        {
            Multiple,
            Override
        }

        public enum TypeConstraint
        {
            None,
            Inherited,
            Strict
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_PortFields = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Dictionary<Type, List<FieldInfo>> s_NodeFields = new Dictionary<Type, List<FieldInfo>>();

        public NodeGraph graph;

        // The fork gives every node an input "parentIdxs" and an output "childIdxs"; the Lua export fills them with node indices.
        [Input]
        public List<int> parentIdxs = new List<int>();

        [Output]
        public List<int> childIdxs = new List<int>();

        [HideInInspector]
        public int index;

        /// <summary>
        /// Ports live only in this unserialized dictionary, which is rebuilt from the fields on
        /// first use, so connections exist only in memory and no dynamic ports can be added. xNode
        /// keeps ports and their connections serialized in the node asset and supports dynamic
        /// ports.
        /// </summary>
        private Dictionary<string, NodePort> m_Ports;

        public IEnumerable<NodePort> Ports
        {
            get { return EnsurePorts().Values; }
        }

        /// <summary>
        /// Init runs here only through InitNode, which NodeGraph.AddNode calls for a newly created
        /// node. xNode calls Init from the node's OnEnable, so a loaded node runs it too.
        /// </summary>
        protected virtual void Init()
        {
        }

        internal void InitNode()
        {
            EnsurePorts();
            Init();
        }

        public NodePort GetPort(string fieldName)
        {
            NodePort port;
            // A null field name gives null here. xNode's GetPort passes it straight to the
            // dictionary lookup, which throws ArgumentNullException.
            if (fieldName != null && EnsurePorts().TryGetValue(fieldName, out port))
            {
                return port;
            }
            return null;
        }

        public NodePort GetInputPort(string fieldName)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.IsInput ? port : null;
        }

        public NodePort GetOutputPort(string fieldName)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.IsOutput ? port : null;
        }

        public T GetInputValue<T>(string fieldName, T fallback = default(T))
        {
            NodePort port = GetPort(fieldName);
            if (port != null && port.IsConnected)
            {
                return port.GetInputValue<T>();
            }
            return fallback;
        }

        public T[] GetInputValues<T>(string fieldName, params T[] fallback)
        {
            NodePort port = GetPort(fieldName);
            if (port != null && port.IsConnected)
            {
                return port.GetInputValues<T>();
            }
            return fallback;
        }

        // The value of one of this node's outputs, as asked for by a connected input.
        public virtual object GetValue(NodePort port)
        {
            Debug.LogWarning("No GetValue(NodePort port) override defined for " + GetType());
            return null;
        }

        // Called on both nodes when an output ("from") is connected to an input ("to").
        public virtual void OnCreateConnection(NodePort from, NodePort to)
        {
        }

        public void ClearConnections()
        {
            foreach (NodePort port in EnsurePorts().Values)
            {
                port.ClearConnections();
            }
        }

        // The fork's export text: the node as an entry of the Lua "nodes" table, keyed by its index, with its [NodeField] fields.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            NodeDataFormat.StringAppend(sb, "[" + index + "] = ", 2);
            NodeDataFormat.StringAppend(sb, "{", 2);
            NodeDataFormat.StringAppend(sb, "type = " + LuaString(GetType().Name) + ",", 3);
            NodeDataFormat.StringAppend(sb, "index = " + index + ",", 3);
            NodeDataFormat.StringAppend(sb, "parentIdxs = " + LuaValue(parentIdxs) + ",", 3);
            NodeDataFormat.StringAppend(sb, "childIdxs = " + LuaValue(childIdxs) + ",", 3);
            foreach (FieldInfo f in FieldsWith(GetType(), typeof(NodeFieldAttribute), s_NodeFields))
            {
                NodeDataFormat.StringAppend(sb, f.Name + " = " + LuaValue(f.GetValue(this)) + ",", 3);
            }
            NodeDataFormat.StringAppend(sb, "},", 2);
            return sb.ToString();
        }

        private Dictionary<string, NodePort> EnsurePorts()
        {
            if (m_Ports != null)
            {
                return m_Ports;
            }
            m_Ports = new Dictionary<string, NodePort>();
            foreach (FieldInfo f in FieldsWith(GetType(), typeof(Attribute), s_PortFields))
            {
                InputAttribute input = f.GetCustomAttribute<InputAttribute>(true);
                if (input != null)
                {
                    m_Ports[f.Name] = new NodePort(f.Name, NodePort.IO.Input, input.connectionType, input.typeConstraint, this);
                    continue;
                }
                OutputAttribute output = f.GetCustomAttribute<OutputAttribute>(true);
                if (output != null)
                {
                    m_Ports[f.Name] = new NodePort(f.Name, NodePort.IO.Output, output.connectionType, output.typeConstraint, this);
                }
            }
            return m_Ports;
        }

        // Instance fields from the base class down, in declaration order; with typeof(Attribute) it lists the port fields.
        private static List<FieldInfo> FieldsWith(Type type, Type attribute, Dictionary<Type, List<FieldInfo>> cache)
        {
            lock (cache)
            {
                List<FieldInfo> list;
                if (cache.TryGetValue(type, out list))
                {
                    return list;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    List<FieldInfo> declared = new List<FieldInfo>(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                    declared.Sort((a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                    foreach (FieldInfo f in declared)
                    {
                        bool wanted = attribute == typeof(Attribute)
                            ? f.IsDefined(typeof(InputAttribute), true) || f.IsDefined(typeof(OutputAttribute), true)
                            : f.IsDefined(attribute, true);
                        if (wanted)
                        {
                            list.Add(f);
                        }
                    }
                }
                cache[type] = list;
                return list;
            }
        }

        private static string LuaValue(object value)
        {
            switch (value)
            {
                case null:
                    return "nil";
                case string s:
                    return LuaString(s);
                case bool b:
                    return b ? "true" : "false";
                case float f:
                    return f.ToString("R", CultureInfo.InvariantCulture);
                case double d:
                    return d.ToString("R", CultureInfo.InvariantCulture);
                case Enum e:
                    return Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case IConvertible c when value.GetType().IsPrimitive:
                    return c.ToString(CultureInfo.InvariantCulture);
                case Vector2 v2:
                    return "{x = " + LuaValue(v2.x) + ", y = " + LuaValue(v2.y) + "}";
                case Vector3 v3:
                    return "{x = " + LuaValue(v3.x) + ", y = " + LuaValue(v3.y) + ", z = " + LuaValue(v3.z) + "}";
                case System.Collections.IEnumerable items:
                    List<string> parts = new List<string>();
                    foreach (object item in items)
                    {
                        parts.Add(LuaValue(item));
                    }
                    return "{" + string.Join(", ", parts) + "}";
                default:
                    return LuaString(value.ToString());
            }
        }

        private static string LuaString(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 2);
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"':
                        sb.Append("\\\"");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\0':
                        sb.Append("\\0");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
            return sb.ToString();
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;

            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;

            public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
            }
        }

        // The editor's "create node" menu path and its order there.
        [AttributeUsage(AttributeTargets.Class)]
        public class CreateNodeMenuAttribute : Attribute
        {
            public string menuName;
            public int order;

            public CreateNodeMenuAttribute(string menuName)
            {
                this.menuName = menuName;
            }

            public CreateNodeMenuAttribute(string menuName, int order)
            {
                this.menuName = menuName;
                this.order = order;
            }
        }

        // How many nodes of the class the editor lets a graph hold.
        [AttributeUsage(AttributeTargets.Class, Inherited = false)]
        public class DisallowMultipleNodesAttribute : Attribute
        {
            public int max;

            public DisallowMultipleNodesAttribute(int max = 1)
            {
                this.max = max;
            }
        }
    }
}
