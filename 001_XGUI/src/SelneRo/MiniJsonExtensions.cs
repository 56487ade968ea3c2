/*
 * Converts between JSON text and loose collections. hashtableFromJson parses with
 * System.Text.Json, and ToValue walks the parsed tree recursively into Hashtable, ArrayList,
 * string, double, bool or null. toJson goes the other way: Write appends any such value, or other
 * dictionaries, sequences and numbers, into one StringBuilder. The two directions share no state.
 */
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SelneRo
{
    // JSON in the loose shape the callers cast to: objects as Hashtable, arrays as ArrayList, numbers as double.
    public static class MiniJsonExtensions
    {
        // Null when the text is not a JSON object.
        public static Hashtable hashtableFromJson(this string json)
        {
            try
            {
                // Text that is not valid JSON throws JsonException here, which gives null below.
                // The using disposes the document only after the tree has been copied out of it.
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    // A root that is an array, string or number converts fine, but it is not a
                    // Hashtable, so the cast gives null.
                    return ToValue(doc.RootElement) as Hashtable;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string toJson(this object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        // When a key appears twice, the later value overwrites the earlier one.
                        table[p.Name] = ToValue(p.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToValue(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    // Every number becomes a double, so an integer written as 3 reads back as 3.0.
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    // JSON null, and any other kind, ends up as null.
                    return null;
            }
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string || value is char)
            {
                // char is caught here too. It is IConvertible, so the number branch would
                // otherwise write it without quotes. Serialize adds the quotes and escapes.
                sb.Append(JsonSerializer.Serialize(value.ToString()));
            }
            else if (value is bool b)
            {
                sb.Append(b ? "true" : "false");
            }
            else if (value is IDictionary dict)
            {
                // This branch must come before the IEnumerable one, since dictionaries are
                // enumerable too and would come out as an array of entries. Keys are written as
                // strings via ToString.
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, entry.Key.ToString());
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable items)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in items)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else if (value is System.IConvertible number && !(value is System.Enum))
            {
                // bool is handled above because it is also IConvertible and would print as True.
                // The invariant culture keeps 1.5 as 1.5 rather than 1,5 under a comma locale.
                // Enums skip this branch and are written by name as strings.
                sb.Append(System.Convert.ToString(number, CultureInfo.InvariantCulture));
            }
            else
            {
                // Anything else is written as its ToString text in quotes.
                Write(sb, value.ToString());
            }
        }
    }
}
