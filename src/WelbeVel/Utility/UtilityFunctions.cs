using System.Globalization;
using UnityEngine;

namespace WelbeVel.Utility
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// Groups the thousands: 12500 gives "12,500".
        /// </summary>
        public static string ConvertToMoney(int value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Loads the asset at path from Resources; name is only for the warning when it is missing.
        /// </summary>
        public static T GetAsset<T>(string path, string name) where T : Object
        {
            T asset = Resources.Load<T>(path);
            if (asset == null)
            {
                Debug.LogWarning("Missing asset " + name + " at " + path);
            }
            return asset;
        }

        /// <summary>
        /// Puts go and all its children on layer; objects already on layer ignore keep theirs.
        /// </summary>
        public static void SetLayerRecursively(this GameObject go, int layer, int ignore = -1)
        {
            if (go.layer != ignore)
            {
                go.layer = layer;
            }

            foreach (Transform child in go.transform)
            {
                SetLayerRecursively(child.gameObject, layer, ignore);
            }
        }
    }
}
