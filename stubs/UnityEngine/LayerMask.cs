// Stand-in for Unity's engine (UnityEngine.LayerMask): each new layer name takes the next free user layer from 8.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
            {
                layer = 8 + layers.Count;
                layers[layerName] = layer;
            }
            return layer;
        }
    }
}
