// Stand-in for MMHOOK's On.* hooks: orig_X/hook_X delegates and static events. The stand-in's own method
// runs through every hook added: the last one added is called first, and its orig continues the chain.
using System.Collections.Generic;
using System.Linq;
using RoR2.ExpansionManagement;
using UnityEngine;

namespace On.RoR2
{
    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
        static readonly List<hook_RecalculateStats> recalculateStats = new List<hook_RecalculateStats>();
        public static event hook_RecalculateStats RecalculateStats { add => recalculateStats.Add(value); remove => recalculateStats.Remove(value); }
        internal static void InvokeRecalculateStats(global::RoR2.CharacterBody self, orig_RecalculateStats orig)
        {
            foreach (var hook in recalculateStats.ToArray()) { var next = orig; orig = s => hook(next, s); }
            orig(self);
        }

        public delegate void orig_ReplaceSkillIfItemPresent(global::RoR2.CharacterBody self, global::RoR2.GenericSkill skill, global::RoR2.ItemIndex itemIndex, global::RoR2.Skills.SkillDef skillDef);
        public delegate void hook_ReplaceSkillIfItemPresent(orig_ReplaceSkillIfItemPresent orig, global::RoR2.CharacterBody self, global::RoR2.GenericSkill skill, global::RoR2.ItemIndex itemIndex, global::RoR2.Skills.SkillDef skillDef);
        static readonly List<hook_ReplaceSkillIfItemPresent> replaceSkill = new List<hook_ReplaceSkillIfItemPresent>();
        public static event hook_ReplaceSkillIfItemPresent ReplaceSkillIfItemPresent { add => replaceSkill.Add(value); remove => replaceSkill.Remove(value); }
        internal static void InvokeReplaceSkillIfItemPresent(global::RoR2.CharacterBody self, global::RoR2.GenericSkill skill, global::RoR2.ItemIndex itemIndex, global::RoR2.Skills.SkillDef skillDef, orig_ReplaceSkillIfItemPresent orig)
        {
            foreach (var hook in replaceSkill.ToArray()) { var next = orig; orig = (s, a, b, c) => hook(next, s, a, b, c); }
            orig(self, skill, itemIndex, skillDef);
        }
    }

    public static class SceneDirector
    {
        public delegate void orig_Start(global::RoR2.SceneDirector self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.SceneDirector self);
        static readonly List<hook_Start> start = new List<hook_Start>();
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }
        internal static void InvokeStart(global::RoR2.SceneDirector self, orig_Start orig)
        {
            foreach (var hook in start.ToArray()) { var next = orig; orig = s => hook(next, s); }
            orig(self);
        }
    }

    public static class CombatDirector
    {
        public delegate void orig_Awake(global::RoR2.CombatDirector self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.CombatDirector self);
        static readonly List<hook_Awake> awake = new List<hook_Awake>();
        public static event hook_Awake Awake { add => awake.Add(value); remove => awake.Remove(value); }
        internal static void InvokeAwake(global::RoR2.CombatDirector self, orig_Awake orig)
        {
            foreach (var hook in awake.ToArray()) { var next = orig; orig = s => hook(next, s); }
            orig(self);
        }
    }

    public static class MapZone
    {
        public delegate void orig_TryZoneStart(global::RoR2.MapZone self, Collider other);
        public delegate void hook_TryZoneStart(orig_TryZoneStart orig, global::RoR2.MapZone self, Collider other);
        static readonly List<hook_TryZoneStart> tryZoneStart = new List<hook_TryZoneStart>();
        public static event hook_TryZoneStart TryZoneStart { add => tryZoneStart.Add(value); remove => tryZoneStart.Remove(value); }
        internal static void InvokeTryZoneStart(global::RoR2.MapZone self, Collider other, orig_TryZoneStart orig)
        {
            foreach (var hook in tryZoneStart.ToArray()) { var next = orig; orig = (s, o) => hook(next, s, o); }
            orig(self, other);
        }
    }

    public static class EquipmentSlot
    {
        public delegate bool orig_PerformEquipmentAction(global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef);
        public delegate bool hook_PerformEquipmentAction(orig_PerformEquipmentAction orig, global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef);
        static readonly List<hook_PerformEquipmentAction> perform = new List<hook_PerformEquipmentAction>();
        public static event hook_PerformEquipmentAction PerformEquipmentAction { add => perform.Add(value); remove => perform.Remove(value); }
        internal static bool InvokePerformEquipmentAction(global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef, orig_PerformEquipmentAction orig)
        {
            foreach (var hook in perform.ToArray()) { var next = orig; orig = (s, d) => hook(next, s, d); }
            return orig(self, equipmentDef);
        }
    }
}

namespace On.RoR2.UI.LogBook
{
    public static class LogBookController
    {
        public delegate global::RoR2.UI.LogBook.Entry[] orig_BuildPickupEntries(Dictionary<ExpansionDef, bool> expansionAvailability);
        public delegate global::RoR2.UI.LogBook.Entry[] hook_BuildPickupEntries(orig_BuildPickupEntries orig, Dictionary<ExpansionDef, bool> expansionAvailability);
        static readonly List<hook_BuildPickupEntries> build = new List<hook_BuildPickupEntries>();
        public static event hook_BuildPickupEntries BuildPickupEntries { add => build.Add(value); remove => build.Remove(value); }
        internal static global::RoR2.UI.LogBook.Entry[] InvokeBuildPickupEntries(Dictionary<ExpansionDef, bool> expansionAvailability, orig_BuildPickupEntries orig)
        {
            foreach (var hook in build.ToArray()) { var next = orig; orig = a => hook(next, a); }
            return orig(expansionAvailability);
        }
    }
}
