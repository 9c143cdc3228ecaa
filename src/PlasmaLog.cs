using UnityEngine;

namespace MELTPlugin
{
    public static class PlasmaLog
    {
        /// <summary>
        /// When false, calls that pass debugOnly print nothing; LogError always prints.
        /// </summary>
        public static bool debugAll = false;

        public static void Log(string message, bool debugOnly = false)
        {
            if (debugOnly && !debugAll) return;
            Debug.Log("[MELT] " + message);
        }

        public static void LogWarn(string message, bool debugOnly = false)
        {
            if (debugOnly && !debugAll) return;
            Debug.LogWarning("[MELT] " + message);
        }

        public static void LogError(string message)
        {
            Debug.LogError("[MELT] " + message);
        }
    }
}
