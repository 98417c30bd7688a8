/*
 * Keeps named configuration strings in memory. GetConfig returns an empty string for unknown
 * names.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaneConfigController : MonoBehaviour {
    public Dictionary<string, string> configDict = new Dictionary<string, string>();

    public bool AddConfig(string name, string config, bool overwrite = true)
    {
        if (overwrite || !configDict.ContainsKey(name))
        {
            configDict[name] = config;
            return true;
        }
        // Returned when the name already exists and overwrite is false.
        return false;
    }

    public string GetConfig(string name)
    {
        if (configDict.ContainsKey(name))
        {
            return configDict[name];
        }
        return string.Empty;
    }
}
