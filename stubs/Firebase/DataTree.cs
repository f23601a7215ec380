// Stand-in for the Firebase Realtime Database for Unity: the in-memory JSON tree behind it (conversions and key order); not the real SDK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Firebase.Database
{
    // Stored nodes are null (absent), long, double, string, bool, or a SortedDictionary<string, object>
    // of children (never empty, never holding null). Arrays are stored with keys "0".."n-1".
    internal static class DataTree
    {
        // Firebase key order: 32-bit integer keys first (numerically), then other keys (ordinal).
        internal sealed class KeyComparer : IComparer<string>
        {
            public static readonly KeyComparer Instance = new KeyComparer();

            public int Compare(string a, string b)
            {
                int ia;
                int ib;
                bool aInt = TryIntKey(a, out ia);
                bool bInt = TryIntKey(b, out ib);
                if (aInt && bInt)
                {
                    return ia.CompareTo(ib);
                }
                if (aInt)
                {
                    return -1;
                }
                if (bInt)
                {
                    return 1;
                }
                return string.CompareOrdinal(a, b);
            }
        }

        internal static SortedDictionary<string, object> NewNode()
        {
            return new SortedDictionary<string, object>(KeyComparer.Instance);
        }

        private static bool TryIntKey(string key, out int value)
        {
            value = 0;
            if (string.IsNullOrEmpty(key) || key.Length > 11)
            {
                return false;
            }
            int start = key[0] == '-' ? 1 : 0;
            if (start == key.Length)
            {
                return false;
            }
            for (int i = start; i < key.Length; i++)
            {
                if (key[i] < '0' || key[i] > '9')
                {
                    return false;
                }
            }
            // No leading zeros and no "-0": the key must be the canonical form of the number.
            if (!int.TryParse(key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            return value.ToString(CultureInfo.InvariantCulture) == key;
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

        // Caller value (as set on MutableData) -> stored node.
        internal static object FromObject(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string || value is bool)
            {
                return value;
            }
            if (value is int || value is long)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            if (value is double || value is float)
            {
                return FromDouble(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            if (value is IDictionary)
            {
                var node = NewNode();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    AddChild(node, entry.Key as string, entry.Value, FromObject);
                }
                return node.Count == 0 ? null : node;
            }
            if (value is IEnumerable<KeyValuePair<string, object>>)
            {
                var node = NewNode();
                foreach (var pair in (IEnumerable<KeyValuePair<string, object>>)value)
                {
                    AddChild(node, pair.Key, pair.Value, FromObject);
                }
                return node.Count == 0 ? null : node;
            }
            if (value is IList)
            {
                var node = NewNode();
                var list = (IList)value;
                for (int i = 0; i < list.Count; i++)
                {
                    AddChild(node, i.ToString(CultureInfo.InvariantCulture), list[i], FromObject);
                }
                return node.Count == 0 ? null : node;
            }
            throw new DatabaseException("Unsupported value type: " + value.GetType().FullName);
        }

        // Parsed JSON -> stored node.
        internal static object FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (element.TryGetInt64(out l))
                    {
                        return l;
                    }
                    double d;
                    if (!element.TryGetDouble(out d))
                    {
                        throw new DatabaseException("Number out of range: " + element.GetRawText());
                    }
                    return FromDouble(d);
                case JsonValueKind.Object:
                {
                    var node = NewNode();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        AddChild(node, property.Name, property.Value, FromJsonObject);
                    }
                    return node.Count == 0 ? null : node;
                }
                case JsonValueKind.Array:
                {
                    var node = NewNode();
                    int i = 0;
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        AddChild(node, i.ToString(CultureInfo.InvariantCulture), item, FromJsonObject);
                        i++;
                    }
                    return node.Count == 0 ? null : node;
                }
            }
            throw new DatabaseException("Unsupported JSON value.");
        }

        private static object FromJsonObject(object element)
        {
            return FromJson((JsonElement)element);
        }

        private static void AddChild(SortedDictionary<string, object> node, string key, object value, Func<object, object> convert)
        {
            object child = convert(value);
            if (child == null)
            {
                node.Remove(key);
            }
            else
            {
                node[key] = child;
            }
        }

        private static object FromDouble(double d)
        {
            if (Math.Floor(d) == d && d >= -9223372036854775808.0 && d < 9223372036854775808.0)
            {
                return (long)d;
            }
            return d;
        }
    }
}
