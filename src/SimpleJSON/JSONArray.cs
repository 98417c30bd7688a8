/*
 * An ordered JSON array: items keep the order of Add, and an index outside 0 to Count-1 reads as a
 * new missing node instead of throwing. ToString joins the items' own text with a comma and space
 * inside brackets.
 */
using System.Collections.Generic;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONNode(); }
        }

        public override int Count { get { return items.Count; } }

        public void Add(JSONNode aItem) { items.Add(aItem); }

        public override string ToString()
        {
            return "[" + string.Join(", ", items) + "]";
        }
    }
}
