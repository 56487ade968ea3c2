// Stand-in for XNode (the xNode graph library, not available here): NodePort, an input or output of a node and its connections.
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public class NodePort
    {
        public enum IO
        {
            Input,
            Output
        }

        private readonly List<NodePort> m_Connections = new List<NodePort>();

        public NodePort(string fieldName, IO direction, Node.ConnectionType connectionType, Node.TypeConstraint typeConstraint, Node node)
        {
            this.fieldName = fieldName;
            this.direction = direction;
            this.connectionType = connectionType;
            this.typeConstraint = typeConstraint;
            this.node = node;
        }

        public string fieldName { get; }

        public Node node { get; }

        public IO direction { get; }

        public Node.ConnectionType connectionType { get; }

        public Node.TypeConstraint typeConstraint { get; }

        public bool IsInput
        {
            get { return direction == IO.Input; }
        }

        public bool IsOutput
        {
            get { return direction == IO.Output; }
        }

        public int ConnectionCount
        {
            get { return m_Connections.Count; }
        }

        public bool IsConnected
        {
            get { return m_Connections.Count != 0; }
        }

        // The first connected port, or null.
        public NodePort Connection
        {
            get { return m_Connections.Count != 0 ? m_Connections[0] : null; }
        }

        public object GetOutputValue()
        {
            return IsInput ? null : node.GetValue(this);
        }

        public object GetInputValue()
        {
            NodePort connected = Connection;
            return connected == null ? null : connected.GetOutputValue();
        }

        public object[] GetInputValues()
        {
            object[] values = new object[m_Connections.Count];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = m_Connections[i].GetOutputValue();
            }
            return values;
        }

        public T GetInputValue<T>()
        {
            object value = GetInputValue();
            return value is T ? (T)value : default(T);
        }

        public T[] GetInputValues<T>()
        {
            object[] values = GetInputValues();
            T[] result = new T[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = values[i] is T ? (T)values[i] : default(T);
            }
            return result;
        }

        public List<NodePort> GetConnections()
        {
            return new List<NodePort>(m_Connections);
        }

        public bool IsConnectedTo(NodePort port)
        {
            return m_Connections.Contains(port);
        }

        // Links an output to an input (either way round); an Override port first drops its other connections.
        public void Connect(NodePort port)
        {
            if (port == null)
            {
                Debug.LogWarning("Cannot connect to null port");
                return;
            }
            if (port == this)
            {
                Debug.LogWarning("Cannot connect port to self.");
                return;
            }
            if (IsConnectedTo(port))
            {
                Debug.LogWarning("Port already connected. ");
                return;
            }
            if (direction == port.direction)
            {
                Debug.LogWarning("Cannot connect two " + (IsInput ? "input" : "output") + " connections");
                return;
            }
            if (port.connectionType == Node.ConnectionType.Override && port.ConnectionCount != 0)
            {
                port.ClearConnections();
            }
            if (connectionType == Node.ConnectionType.Override && ConnectionCount != 0)
            {
                ClearConnections();
            }
            m_Connections.Add(port);
            port.m_Connections.Add(this);
            // Both callbacks get the output as from and the input as to, whichever port Connect
            // was called on. xNode passes (this, port) in the order of the call.
            NodePort from = IsOutput ? this : port;
            NodePort to = IsOutput ? port : this;
            node.OnCreateConnection(from, to);
            port.node.OnCreateConnection(from, to);
        }

        /// <summary>
        /// No removal callback runs here, and this stub's Node has no such hook. xNode's Disconnect
        /// calls OnRemoveConnection on both nodes.
        /// </summary>
        public void Disconnect(NodePort port)
        {
            if (port == null)
            {
                return;
            }
            m_Connections.Remove(port);
            port.m_Connections.Remove(this);
        }

        public void ClearConnections()
        {
            while (m_Connections.Count != 0)
            {
                Disconnect(m_Connections[m_Connections.Count - 1]);
            }
        }
    }
}
