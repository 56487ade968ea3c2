// Stand-in for XNode (the xNode graph library in the game's fork, not available here): NodeDataFormat, the line writer of the fork's Lua export.
using System.Text;

namespace XNodeEditor.Examples
{
    public static class NodeDataFormat
    {
        // Appends the text as one line, indented by that many tabs.
        public static void StringAppend(StringBuilder sb, string text, int indent)
        {
            sb.Append('\t', indent);
            sb.Append(text);
            sb.Append('\n');
        }
    }
}
