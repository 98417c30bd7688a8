/*
 * Entry points over JSONNode: Parse passes the text straight to JSONNode.Parse, and ToArray writes
 * a Vector3 as a three-number JSONArray built from JSONData values.
 */
using UnityEngine;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }

        /// <summary>Writes the vector as [x, y, z].</summary>
        public static JSONArray ToArray(Vector3 aVector)
        {
            var array = new JSONArray();
            array.Add(new JSONData(aVector.x));
            array.Add(new JSONData(aVector.y));
            array.Add(new JSONData(aVector.z));
            return array;
        }
    }
}
