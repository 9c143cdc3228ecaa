// Stand-in for R2API (LanguageAPI, UnlockableAPI, PrefabAPI, ItemAPI and its utility attributes): language
// tokens, achievements with their unlockables, prefab clones and networked prefabs, and custom equipment
// with display rules, which reach the game as R2API's own content pack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.Networking;

namespace R2API.Utils
{
    /// <summary>
    /// Registration calls here only collect definitions in static lists, and LanguageAPI.Add writes
    /// straight into Language.strings. R2APIContent.AddTo later packs the lists into one content
    /// pack named R2API. Then, for each body in any pack whose CharacterModel game object name has
    /// display rules for an equipment, it appends a rule group for that equipment unless the
    /// model's rule set already has one.
    /// </summary>
    public enum CompatibilityLevel { NoNeedForSync, EveryoneMustHaveMod }
    public enum VersionStrictness { DifferentModVersionsAreOk, EveryoneNeedSameModVersion }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public class NetworkCompatibility : Attribute
    {
        public CompatibilityLevel CompatibilityLevel { get; }
        public VersionStrictness VersionStrictness { get; }
        public NetworkCompatibility(CompatibilityLevel compatibility = CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness versionStrictness = VersionStrictness.EveryoneNeedSameModVersion)
        { CompatibilityLevel = compatibility; VersionStrictness = versionStrictness; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        public string[] SubmoduleNames { get; }
        public R2APISubmoduleDependency(params string[] submoduleName) { SubmoduleNames = submoduleName; }
    }
}

namespace R2API
{
    public static class LanguageAPI
    {
        public static void Add(string key, string value) => Language.strings[key] = value;
    }

    public static class UnlockableAPI
    {
        internal static readonly List<UnlockableDef> unlockables = new List<UnlockableDef>();
        /// <summary>Registers the achievement named by its RegisterAchievement attribute (tokens: identifier +
        /// "_ACHIEVEMENT_NAME" / "_DESC") and returns the unlockable it grants.</summary>
        public static UnlockableDef AddUnlockable<TAchievement>() where TAchievement : BaseAchievement, new()
        {
            var attr = typeof(TAchievement).GetCustomAttribute<RegisterAchievementAttribute>()
                ?? throw new InvalidOperationException(typeof(TAchievement).Name + " has no RegisterAchievement attribute");
            var unlockable = ScriptableObject.CreateInstance<UnlockableDef>();
            unlockable.name = unlockable.cachedName = attr.unlockableRewardIdentifier;
            unlockable.nameToken = attr.identifier + "_ACHIEVEMENT_NAME";
            unlockables.Add(unlockable);
            AchievementManager.achievementDefs.Add(new AchievementDef
            {
                identifier = attr.identifier,
                unlockableRewardIdentifier = attr.unlockableRewardIdentifier,
                prerequisiteAchievementIdentifier = attr.prerequisiteAchievementIdentifier,
                nameToken = attr.identifier + "_ACHIEVEMENT_NAME",
                descriptionToken = attr.identifier + "_ACHIEVEMENT_DESC",
                type = typeof(TAchievement),
            });
            return unlockable;
        }
    }

    public static class PrefabAPI
    {
        internal static readonly List<GameObject> networkPrefabs = new List<GameObject>();
        /// <summary>A prefab copy of the object under a new name (no Awake, not in the scene).</summary>
        public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork = true)
        {
            var clone = Engine.CloneGameObject(g, null, false);
            clone.name = nameToSet;
            if (registerNetwork) RegisterNetworkPrefab(clone);
            return clone;
        }
        public static void RegisterNetworkPrefab(GameObject g)
        {
            if (!networkPrefabs.Contains(g)) networkPrefabs.Add(g);
            NetworkServer.RegisterPrefab(g);
        }
    }

    public class ItemDisplayRuleDict
    {
        public readonly Dictionary<string, ItemDisplayRule[]> Dictionary = new Dictionary<string, ItemDisplayRule[]>();
        public void Add(string bodyPrefabName, params ItemDisplayRule[] rules) => Dictionary[bodyPrefabName] = rules;
        public ItemDisplayRule[] this[string bodyPrefabName] => Dictionary.TryGetValue(bodyPrefabName, out var r) ? r : new ItemDisplayRule[0];
    }

    public class CustomEquipment
    {
        public EquipmentDef EquipmentDef;
        public ItemDisplayRuleDict ItemDisplayRules;
        public CustomEquipment(EquipmentDef equipmentDef, ItemDisplayRuleDict itemDisplayRules) { EquipmentDef = equipmentDef; ItemDisplayRules = itemDisplayRules; }
    }

    public static class ItemAPI
    {
        public static List<CustomEquipment> EquipmentDefinitions { get; } = new List<CustomEquipment>();
        public static bool Add(CustomEquipment equipment)
        {
            if (equipment?.EquipmentDef == null) return false;
            EquipmentDefinitions.Add(equipment);
            return true;
        }
    }

    /// <summary>R2API's content pack, and its display rules put on each body model they name.</summary>
    static class R2APIContent
    {
        internal static void AddTo(List<ContentPack> packs)
        {
            var pack = new ContentPack { identifier = "R2API" };
            pack.equipmentDefs.Add(ItemAPI.EquipmentDefinitions.Select(e => e.EquipmentDef).ToArray());
            pack.unlockableDefs.Add(UnlockableAPI.unlockables.ToArray());
            pack.networkedObjectPrefabs.Add(PrefabAPI.networkPrefabs.ToArray());
            packs.Add(pack);
            foreach (var body in packs.SelectMany(p => p.bodyPrefabs))
            {
                var locator = body.GetComponent<ModelLocator>();
                var model = locator && locator.modelTransform ? locator.modelTransform.GetComponent<CharacterModel>() : null;
                if (!model) continue;
                foreach (var equipment in ItemAPI.EquipmentDefinitions)
                {
                    if (equipment.ItemDisplayRules == null || !equipment.ItemDisplayRules.Dictionary.TryGetValue(model.gameObject.name, out var rules)) continue;
                    if (!model.itemDisplayRuleSet) model.itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
                    var set = model.itemDisplayRuleSet;
                    if (set.keyAssetRuleGroups.Any(g => g.keyAsset == equipment.EquipmentDef)) continue;
                    set.keyAssetRuleGroups = set.keyAssetRuleGroups.Append(new ItemDisplayRuleSet.KeyAssetRuleGroup
                    {
                        keyAsset = equipment.EquipmentDef,
                        displayRuleGroup = new DisplayRuleGroup { rules = rules },
                    }).ToArray();
                }
            }
        }
    }
}
