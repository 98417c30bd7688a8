// Stand-in for Unity's engine (UnityEngine.PlayerPrefs): saved strings, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity,
        /// which stores them on disk.
        /// </summary>
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }
}
