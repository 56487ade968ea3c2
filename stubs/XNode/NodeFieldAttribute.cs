// Stand-in for XNode (the xNode graph library in the game's fork, not available here): NodeFieldAttribute, which marks the node fields that Node.ToString exports to Lua.
using System;

namespace XNode
{
    [AttributeUsage(AttributeTargets.Field)]
    public class NodeFieldAttribute : Attribute
    {
    }
}
