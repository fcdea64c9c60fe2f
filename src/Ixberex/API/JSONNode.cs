/*
 * Reads JSON text into a tree of JSONNode objects and writes the tree back as compact text,
 * indented text or a tagged binary stream. Parse moves one cursor index, passed by ref, through
 * ParseValue, ParseString, SkipSpace and Expect. Containers recurse into ParseValue and are filled
 * through the string indexer or Add. Serialize writes each node's Tag byte before its payload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ixberex.API
{
    // The tag doubles as the node's first byte in Serialize (Object = 2 as JSONObject writes).
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    /// <summary>
    /// Base of the JSON nodes (SimpleJSON's API). Containers override the indexers; leaves keep a Value.
    /// </summary>
    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }
        public virtual bool IsObject { get { return false; } }
        /// <summary>
        /// Containers inherit this empty Value, and the base ToString returns Value, so numbers,
        /// booleans and null print unquoted: JSONBool(true) prints true.
        /// </summary>
        public virtual string Value { get { return ""; } }

        /// <summary>
        /// On a leaf these indexers read null and drop writes, so node["x"] on a string gives null
        /// instead of throwing.
        /// </summary>
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return null; }
        public virtual IEnumerable<JSONNode> Children { get { return new JSONNode[0]; } }

        public override string ToString() { return Value; }
        /// <summary>
        /// Indented form: each member on its own line, aIndent deeper than its container.
        /// </summary>
        public string ToString(string aIndent) { return ToString(aIndent, ""); }
        internal virtual string ToString(string aIndent, string aPrefix) { return ToString(); }
        /// <summary>
        /// Subclasses call this first, then write their payload after the tag byte.
        /// </summary>
        public virtual void Serialize(BinaryWriter aWriter) { aWriter.Write((byte)Tag); }

        /// <summary>
        /// Only the seven characters below are escaped; every other character, including other
        /// control characters and non-ASCII, is copied unchanged.
        /// </summary>
        internal static string Escape(string aText)
        {
            var sb = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        #region Parse
        /// <summary>
        /// Reads one JSON value (and nothing after it but white space); malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ParseValue(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            // Text after the first value fails: "1 2" reads 1, skips to index 2 and throws there.
            if (i < aJSON.Length)
                throw Bad(i);
            return node;
        }

        /// <summary>
        /// Chooses by the first non-space character: a container, a string, a literal word, or else
        /// a number; empty input ends in the number path and throws.
        /// </summary>
        static JSONNode ParseValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            char c = Peek(s, i);
            if (c == '{' || c == '[')
            {
                JSONNode node = c == '{' ? (JSONNode)new JSONObject() : new JSONArray();
                char end = c == '{' ? '}' : ']';
                i++;
                SkipSpace(s, ref i);
                // An empty container returns here; otherwise the loop would try to read a value at
                // the closing bracket and throw.
                if (Peek(s, i) == end)
                {
                    i++;
                    return node;
                }
                while (true)
                {
                    if (c == '{')
                    {
                        SkipSpace(s, ref i);
                        // Object keys must be quoted strings; the member is stored through the
                        // string indexer.
                        string key = ParseString(s, ref i);
                        SkipSpace(s, ref i);
                        Expect(s, ref i, ':');
                        node[key] = ParseValue(s, ref i);
                    }
                    else
                        node.Add(ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    // Anything but a comma ends the list and must be the closing character; in
                    // [1,] the bracket reaches the number path, which throws at index 3.
                    if (Peek(s, i) != ',')
                        break;
                    i++;
                }
                Expect(s, ref i, end);
                return node;
            }
            if (c == '"')
                return new JSONString(ParseString(s, ref i));
            // Literals match case-sensitively by ordinal comparison; True falls through to the
            // number path and throws.
            foreach (var word in new[] { "true", "false", "null" })
            {
                if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
                {
                    i += word.Length;
                    return word == "null" ? (JSONNode)new JSONNull() : new JSONBool(word == "true");
                }
            }
            int start = i;
            // Any run of these characters is taken, then invariant-culture TryParse decides, so
            // 1-2 is rejected whole and 1.5 reads alike under any locale; every number becomes a
            // double.
            while (i < s.Length && "+-.eE0123456789".IndexOf(s[i]) >= 0)
                i++;
            double d;
            if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Bad(start);
            return new JSONNumber(d);
        }

        /// <summary>
        /// The cursor must be on the opening quote; on return it stands just past the closing
        /// quote.
        /// </summary>
        static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            for (; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"')
                {
                    i++;
                    return sb.ToString();
                }
                if (c == '\\')
                {
                    // An escaped character not listed below, such as a quote, backslash or slash,
                    // is kept as itself; a backslash at the very end gives NUL, then the loop ends
                    // and throws.
                    c = Peek(s, ++i);
                    switch (c)
                    {
                        case 'b': c = '\b'; break;
                        case 'f': c = '\f'; break;
                        case 'n': c = '\n'; break;
                        case 'r': c = '\r'; break;
                        case 't': c = '\t'; break;
                        case 'u':
                            // i is on the u, so the four hex digits sit at i+1 to i+4 and must all
                            // lie inside the text.
                            if (i + 4 >= s.Length)
                                throw Bad(i);
                            c = (char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber);
                            i += 4;
                            break;
                    }
                }
                sb.Append(c);
            }
            throw Bad(i);
        }

        static char Peek(string s, int i) { return i < s.Length ? s[i] : '\0'; }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        static void Expect(string s, ref int i, char c)
        {
            if (Peek(s, i) != c)
                throw Bad(i);
            i++;
        }

        static FormatException Bad(int i) { return new FormatException("JSON Parse: unexpected text at " + i); }
        #endregion
    }

    public class JSONArray : JSONNode
    {
        /// <summary>
        /// Elements keep insertion order and are never null: null values are stored as JSONNull.
        /// </summary>
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }

        public override JSONNode this[int aIndex]
        {
            // An index out of range reads null instead of throwing.
            get { return aIndex < 0 || aIndex >= m_List.Count ? null : m_List[aIndex]; }
            set
            {
                if (value == null)
                    value = new JSONNull();
                // An index past the end appends.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = new JSONNull();
            m_List.Add(aItem);
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            if (!m_List.Remove(aNode))
                return null;
            return aNode;
        }

        /// <summary>
        /// This is the live list: changing the array while enumerating Children throws.
        /// </summary>
        public override IEnumerable<JSONNode> Children { get { return m_List; } }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var n in m_List)
                parts.Add(n.ToString());
            return "[" + string.Join(", ", parts) + "]";
        }

        internal override string ToString(string aIndent, string aPrefix)
        {
            var parts = new List<string>();
            foreach (var n in m_List)
                parts.Add("\n" + aPrefix + aIndent + n.ToString(aIndent, aPrefix + aIndent));
            return "[ " + string.Join(", ", parts) + "\n" + aPrefix + "]";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            base.Serialize(aWriter);
            // The element count follows the tag as a four-byte int, then each element in order; a
            // reader must take them in that order.
            aWriter.Write(m_List.Count);
            foreach (var n in m_List)
                n.Serialize(aWriter);
        }
    }

    public class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }
        public override string Value { get { return m_Data; } }
        public override string ToString() { return "\"" + Escape(m_Data) + "\""; }

        public override void Serialize(BinaryWriter aWriter)
        {
            base.Serialize(aWriter);
            aWriter.Write(m_Data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

        /// <summary>
        /// The round-trip format parses back to the same double, and a whole number prints without
        /// a decimal point: 3.0 prints as 3.
        /// </summary>
        public override string Value { get { return m_Data.ToString("R", CultureInfo.InvariantCulture); } }

        public override void Serialize(BinaryWriter aWriter)
        {
            base.Serialize(aWriter);
            aWriter.Write(m_Data);
        }
    }

    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
        public override string Value { get { return m_Data ? "true" : "false"; } }

        public override void Serialize(BinaryWriter aWriter)
        {
            base.Serialize(aWriter);
            aWriter.Write(m_Data);
        }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
        public override string Value { get { return "null"; } }
        /// <summary>
        /// Writes the NullValue tag itself rather than Tag, so a JSONLazyCreator also serializes as
        /// null.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter) { aWriter.Write((byte)JSONNodeType.NullValue); }
    }

    /// <summary>
    /// What an object returns for a missing key: it reads as null, and the first value set on it
    /// (a member, an element or an Add) makes a container that is added to the object under that key:
    /// an object for a member, an array for an element or a keyless Add. Later sets and reads go to
    /// that container.
    /// </summary>
    public class JSONLazyCreator : JSONNull
    {
        /// <summary>
        /// The parent to attach to under m_Key, and the container, null until the first write.
        /// </summary>
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Container;

        public JSONLazyCreator(JSONNode node, string aKey)
        {
            m_Node = node;
            m_Key = aKey;
        }

        /// <summary>
        /// None marks an unset placeholder; its Value still reads null.
        /// </summary>
        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        public override JSONNode this[string aKey]
        {
            // Before a write, a key read chains a new placeholder whose parent is this one; a
            // write on that one creates its container and adds it here, which in turn creates and
            // attaches this container.
            get { return m_Container != null ? m_Container[aKey] : new JSONLazyCreator(this, aKey); }
            set { Container(false)[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return m_Container != null ? m_Container[aIndex] : null; }
            // Writing any index into the new empty array appends the value.
            set { Container(true)[aIndex] = value; }
        }

        public override void Add(string aKey, JSONNode aItem) { Container(false).Add(aKey, aItem); }
        public override void Add(JSONNode aItem) { Container(true).Add(aItem); }

        private JSONNode Container(bool aArray)
        {
            // The first write fixes the kind; later writes of either kind go to that same
            // container, and it is attached to the parent only once.
            if (m_Container == null)
            {
                m_Container = aArray ? (JSONNode)new JSONArray() : new JSONObject();
                m_Node.Add(m_Key, m_Container);
            }
            return m_Container;
        }
    }
}
