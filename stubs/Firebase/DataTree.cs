// Stand-in for the Firebase Realtime Database for Unity: the in-memory JSON tree behind it (conversions and key order); not the real SDK.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Firebase.Database
{
    // Stored nodes are null (absent), long, string, or a SortedDictionary<string, object> of children
    // (never empty, never holding null). Arrays are stored with keys "0".."n-1". Only what the game
    // writes is converted: JSON and transaction values of strings, whole numbers, objects and arrays.
    internal static class DataTree
    {
        // Firebase key order: integer keys first (numerically), then other keys (ordinal).
        internal sealed class KeyComparer : IComparer<string>
        {
            public static readonly KeyComparer Instance = new KeyComparer();

            public int Compare(string a, string b)
            {
                bool aInt = IsIntKey(a);
                bool bInt = IsIntKey(b);
                if (aInt != bInt)
                {
                    return aInt ? -1 : 1;
                }
                // Without leading zeros, a longer integer is a larger one.
                if (aInt && a.Length != b.Length)
                {
                    return a.Length.CompareTo(b.Length);
                }
                return string.CompareOrdinal(a, b);
            }
        }

        internal static SortedDictionary<string, object> NewNode()
        {
            return new SortedDictionary<string, object>(KeyComparer.Instance);
        }

        // A canonical non-negative integer: digits only, no leading zero.
        private static bool IsIntKey(string key)
        {
            if (key.Length == 0 || (key[0] == '0' && key.Length > 1))
            {
                return false;
            }
            foreach (char c in key)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        internal static string[] SplitPath(string path)
        {
            var parts = new List<string>();
            foreach (string part in path.Split('/'))
            {
                if (part.Length > 0)
                {
                    parts.Add(part);
                }
            }
            return parts.ToArray();
        }

        // Stored node -> value a caller sees (fresh lists and dictionaries).
        internal static object ToPublic(object node)
        {
            var children = node as SortedDictionary<string, object>;
            if (children == null)
            {
                return node;
            }
            if (IsArray(children))
            {
                var list = new List<object>(children.Count);
                foreach (var pair in children)
                {
                    list.Add(ToPublic(pair.Value));
                }
                return list;
            }
            var dict = new Dictionary<string, object>(children.Count);
            foreach (var pair in children)
            {
                dict[pair.Key] = ToPublic(pair.Value);
            }
            return dict;
        }

        private static bool IsArray(SortedDictionary<string, object> children)
        {
            int i = 0;
            foreach (string key in children.Keys)
            {
                if (key != i.ToString(CultureInfo.InvariantCulture))
                {
                    return false;
                }
                i++;
            }
            return true;
        }

        internal static long CountChildren(object node)
        {
            var children = node as SortedDictionary<string, object>;
            return children == null ? 0 : children.Count;
        }

        internal static object Copy(object node)
        {
            var children = node as SortedDictionary<string, object>;
            if (children == null)
            {
                return node;
            }
            var copy = NewNode();
            foreach (var pair in children)
            {
                copy[pair.Key] = Copy(pair.Value);
            }
            return copy;
        }

        // Caller value (as set on MutableData: lists of dictionaries of strings, ints and longs) -> stored node.
        internal static object FromObject(object value)
        {
            if (value is int)
            {
                return (long)(int)value;
            }
            if (value is Dictionary<string, object>)
            {
                var node = NewNode();
                foreach (var pair in (Dictionary<string, object>)value)
                {
                    AddChild(node, pair.Key, FromObject(pair.Value));
                }
                return NullIfEmpty(node);
            }
            if (value is List<object>)
            {
                var node = NewNode();
                var list = (List<object>)value;
                for (int i = 0; i < list.Count; i++)
                {
                    AddChild(node, i.ToString(CultureInfo.InvariantCulture), FromObject(list[i]));
                }
                return NullIfEmpty(node);
            }
            return value;
        }

        // Parsed JSON -> stored node.
        internal static object FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.GetInt64();
                case JsonValueKind.Object:
                {
                    var node = NewNode();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        AddChild(node, property.Name, FromJson(property.Value));
                    }
                    return NullIfEmpty(node);
                }
                case JsonValueKind.Array:
                {
                    var node = NewNode();
                    int i = 0;
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        AddChild(node, i.ToString(CultureInfo.InvariantCulture), FromJson(item));
                        i++;
                    }
                    return NullIfEmpty(node);
                }
            }
            return null;
        }

        private static void AddChild(SortedDictionary<string, object> node, string key, object child)
        {
            if (child != null)
            {
                node[key] = child;
            }
        }

        private static object NullIfEmpty(SortedDictionary<string, object> node)
        {
            return node.Count == 0 ? null : node;
        }
    }
}
