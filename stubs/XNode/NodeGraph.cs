// Stand-in for XNode (the xNode graph library in the game's fork, not available here): NodeGraph, an asset holding nodes, with the fork's Lua export hook.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        public T AddNode<T>() where T : Node
        {
            return AddNode(typeof(T)) as T;
        }

        public virtual Node AddNode(Type type)
        {
            Node node = (Node)CreateInstance(type);
            node.graph = this;
            nodes.Add(node);
            node.InitNode();
            return node;
        }

        public virtual void RemoveNode(Node node)
        {
            node.ClearConnections();
            nodes.Remove(node);
            Destroy(node);
        }

        // The fork's export of the graph to a Lua table file; graphs that export override it.
        public virtual void ExportLua()
        {
        }
    }
}
