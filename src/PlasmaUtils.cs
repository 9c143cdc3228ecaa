using R2API;
using UnityEngine;

namespace MELTPlugin
{
    public static class PlasmaUtils
    {
        /// <summary>
        /// Thin wrapper so callers register prefabs through R2API in one place.
        /// </summary>
        public static void RegisterNetworkPrefab(GameObject prefab)
        {
            PrefabAPI.RegisterNetworkPrefab(prefab);
        }
    }
}
