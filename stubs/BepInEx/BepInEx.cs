// Stand-in for BepInEx: the plug-in attributes, BaseUnityPlugin and the chainloader's plug-in list. The
// chainloader puts each plug-in's component on a kept GameObject, so its Awake runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = new Version(Version); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags] public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { this.DependencyGUID = DependencyGUID; this.Flags = Flags; }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
        public string Location { get; internal set; }
    }

    /// <summary>
    /// An empty body here; the BepInEx class also gives each plug-in its Info, Logger and Config.
    /// </summary>
    public class BaseUnityPlugin : MonoBehaviour
    {
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
        static GameObject manager;

        /// <summary>Host side: lists the plug-ins (types to load, or ids of others installed), then loads each
        /// type whose hard dependencies are listed, as BepInEx does.</summary>
        public static void Start(IEnumerable<string> otherPluginIds, params Type[] pluginTypes)
        {
            // Plug-ins named only by id get a fixed 1.0.0 version, their id as name, and no
            // Instance or Location; BepInEx reads these from each installed plug-in's own metadata
            // and file.
            foreach (var id in otherPluginIds) PluginInfos[id] = new PluginInfo { Metadata = new BepInPlugin(id, id, "1.0.0") };
            foreach (var type in pluginTypes)
            {
                var meta = type.GetCustomAttribute<BepInPlugin>();
                PluginInfos[meta.GUID] = new PluginInfo { Metadata = meta, Location = type.Assembly.Location };
            }
            if (!manager) { manager = new GameObject("BepInEx_Manager"); UnityEngine.Object.DontDestroyOnLoad(manager); }
            foreach (var type in pluginTypes)
            {
                var meta = type.GetCustomAttribute<BepInPlugin>();
                var missing = type.GetCustomAttributes<BepInDependency>()
                    .Where(d => (d.Flags & BepInDependency.DependencyFlags.HardDependency) != 0 && !PluginInfos.ContainsKey(d.DependencyGUID)).ToArray();
                if (missing.Length > 0) { Debug.LogError($"Could not load [{meta.Name}]: missing {string.Join(", ", missing.Select(m => m.DependencyGUID))}"); continue; }
                Debug.Log($"Loading [{meta.Name} {meta.Version}]");
                PluginInfos[meta.GUID].Instance = (BaseUnityPlugin)manager.AddComponent(type);
            }
        }
    }
}
