// Stand-in for Unity's engine (UnityEngine): Resources, the assets loaded by name. The host adds
// them (a Unity project keeps them in its Resources folders).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes an asset loadable by this name.</summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        /// <summary>Null when no asset has this name.</summary>
        public static Object Load(string path)
        {
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }
    }
}
