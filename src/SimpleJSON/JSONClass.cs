using System.Collections.Generic;
using System.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON object. Keys keep the order they were added in, and [int] reads the values in that
    /// order.
    /// </summary>
    public class JSONClass : JSONNode
    {
        private readonly List<string> keys = new List<string>();
        private readonly List<JSONNode> values = new List<JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                int index = keys.IndexOf(aKey);
                return index < 0 ? new JSONNode() : values[index];
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < values.Count ? values[aIndex] : new JSONNode(); }
        }

        public override int Count { get { return keys.Count; } }

        public string Key(int aIndex) { return keys[aIndex]; }

        /// <summary>Adds the key at the end, or replaces the value of a key already there.</summary>
        public void Add(string aKey, JSONNode aItem)
        {
            int index = keys.IndexOf(aKey);
            if (index < 0)
            {
                keys.Add(aKey);
                values.Add(aItem);
            }
            else
            {
                values[index] = aItem;
            }
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", keys.Select((key, i) => Quote(key) + ": " + values[i])) + "}";
        }
    }
}
