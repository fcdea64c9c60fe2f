/*
 * A JSON object node that keeps its children in a Dictionary keyed by member name. Access by name
 * reads and writes entries directly. Access and removal by integer index walk the dictionary's
 * enumeration order with ElementAt. Null values are stored as JSONNull. Text output comes in a
 * compact and an indented form, and Serialize writes a binary form: a type tag, a count, then each
 * key followed by its child. JSON.Parse hands text to JSONNode.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixberex.API
{
    public class JSONObject : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
        public override bool IsObject { get { return true; } }


        public override JSONNode this[string aKey]
        {
            get
            {
                // A missing key returns a JSONLazyCreator tied to this object and the key, rather
                // than null.
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (value == null)
                    value = new JSONNull();
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        /// <summary>
        /// Indexes follow the dictionary's enumeration order and each access walks the entries up
        /// to the index; out-of-range reads return null and out-of-range writes are ignored.
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (value == null)
                    value = new JSONNull();
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = new JSONNull();

            // A null or empty key gets a fresh Guid string as its key, so such items are kept
            // rather than overwriting each other; a repeated non-empty key replaces the earlier
            // value.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        /// <summary>
        /// Removes only the first entry whose value is == to aNode; First throws when none match,
        /// and the catch turns that into a null return.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        /// <summary>
        /// Yields KeyValuePair entries, unlike Children, which yields only the values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("{");
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // The length passes 2 only after the first member is written, so ", " goes before
                // every member but the first, as in {"a":1, "b":2}.
                if (sb.Length > 2)
                    sb.Append(", ");
                sb.Append("\"").Append(JSONNode.Escape(N.Key)).Append("\":");
                sb.Append(N.Value.ToString());
            }

            sb.Append("}");
            return sb.ToString();
        }

        internal override string ToString(string aIndent, string aPrefix)
        {
            var sb = new StringBuilder();
            sb.Append("{ ");
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // "{ " is two characters long, so here too the separator starts with the second
                // member.
                if (sb.Length > 3)
                    sb.Append(", ");
                sb.Append("\n").Append(aPrefix).Append(aIndent).Append("\"").Append(Escape(N.Key)).Append("\" : ");
                sb.Append(N.Value.ToString(aIndent, aPrefix + aIndent));
            }

            sb.Append("\n" + aPrefix + "}");
            return sb.ToString();
        }

        /// <summary>
        /// The count is written before the entries, so a reader knows how many key and child pairs
        /// follow.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONNodeType.Object);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }

	public static class JSON {
		public static JSONNode Parse(string aJSON) {
			return JSONNode.Parse(aJSON);
		}
	}

}
