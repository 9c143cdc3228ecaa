// Stand-in for Risk of Rain 2's content: defs (items, equipment, buffs, survivors, unlockables, skins, display
// rules), content packs and their providers, the ContentManager that loads them, and the catalogs built from
// them. The game's own content (RoR2Content) is its items, equipment and buffs by name plus the bodies,
// masters and scenes of resources.json; item tiers and tags are left to the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoR2.ContentManagement;
using RoR2.ExpansionManagement;
using RoR2.Skills;
using UnityEngine;

namespace RoR2.ExpansionManagement
{
    public class ExpansionDef : ScriptableObject { public string nameToken; }
}

namespace RoR2
{
    public enum ItemTier { Tier1, Tier2, Tier3, Lunar, Boss, NoTier }
    public enum ItemTag { Any, Damage, Healing, Utility, OnKillEffect, EquipmentRelated, SprintRelated, AIBlacklist, Scrap, WorldUnique, BrotherBlacklist, CannotCopy }

    public class ItemDef : ScriptableObject
    {
        public ItemIndex itemIndex = ItemIndex.None;
        public ItemTier tier = ItemTier.NoTier;
        public ItemTag[] tags = new ItemTag[0];
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
        public bool hidden;
        public bool ContainsTag(ItemTag tag) => tags.Contains(tag);
    }

    public class EquipmentDef : ScriptableObject
    {
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
        public string loreToken;
        public float cooldown = 45f;
        public bool canDrop = true;
        public bool isLunar;
        public bool enigmaCompatible;
        public GameObject pickupModelPrefab;
        public Sprite pickupIconSprite;
    }

    public class BuffDef : ScriptableObject
    {
        public BuffIndex buffIndex = BuffIndex.None;
        public bool canStack;
        public bool isDebuff;
        public Color buffColor = Color.white;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
        public string nameToken;
        public bool hidden;
    }

    public class SurvivorDef : ScriptableObject
    {
        public string cachedName;
        public GameObject bodyPrefab;
        public UnlockableDef unlockableDef;
        public string displayNameToken;
        public string descriptionToken;
        public string outroFlavorToken;
        public string mainEndingEscapeFailureFlavorToken;
        public float desiredSortPosition;
        public Color primaryColor;
        public bool hidden;
    }

    public class SkinDef : ScriptableObject
    {
        [Serializable]
        public struct MeshReplacement { public Renderer renderer; public Mesh mesh; }
        public Sprite icon;
        public string nameToken;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[0];
        public MeshReplacement[] meshReplacements = new MeshReplacement[0];
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = new SkinDef[0];
        public CharacterModel characterModel;
    }

    public enum ItemDisplayRuleType { ParentedPrefab, LimbMask }
    [Flags] public enum LimbFlags { None = 0, Head = 1, RightArm = 2, LeftArm = 4, RightCalf = 8, LeftCalf = 16 }

    [Serializable]
    public struct ItemDisplayRule
    {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos;
        public Vector3 localAngles;
        public Vector3 localScale;
        public LimbFlags limbMask;
    }

    [Serializable]
    public struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }

    public class ItemDisplayRuleSet : ScriptableObject
    {
        [Serializable]
        public struct KeyAssetRuleGroup
        {
            public UnityEngine.Object keyAsset;
            public DisplayRuleGroup displayRuleGroup;
        }
        public KeyAssetRuleGroup[] keyAssetRuleGroups = new KeyAssetRuleGroup[0];
        public DisplayRuleGroup FindDisplayRuleGroup(UnityEngine.Object keyAsset) =>
            keyAssetRuleGroups.FirstOrDefault(g => g.keyAsset == keyAsset && keyAsset).displayRuleGroup;
    }

    public class EffectDef
    {
        public GameObject prefab;
        public string prefabName => prefab ? prefab.name : null;
    }

    public static class LegacyResourcesAPI
    {
        public static T Load<T>(string path) where T : UnityEngine.Object => AssetBundle.Game.LoadAsset<T>(path);
    }

    public static class RoR2Content
    {
        public static class Items
        {
            static Items() => Create<ItemDef>(typeof(Items), (d, n) => { d.nameToken = "ITEM_" + n.ToUpperInvariant() + "_NAME"; });
            public static ItemDef AlienHead, ArmorPlate, ArmorReductionOnHit, AttackSpeedOnCrit, AutoCastEquipment, Bandolier, BarrierOnKill, BarrierOnOverHeal, Bear, BeetleGland, Behemoth, BleedOnHit, BleedOnHitAndExplode, BonusGoldPackOnKill, BossDamageBonus, BounceNearby, ChainLightning, Clover, CritGlasses, Crowbar, Dagger, DeathMark, EnergizedOnEquipmentUse, EquipmentMagazine, ExecuteLowHealthElite, ExplodeOnDeath, ExtraLife, FallBoots, Feather, FireRing, FireballsOnHit, Firework, FlatHealth, FocusConvergence, GhostOnKill, GoldOnHit, HeadHunter, HealOnCrit, HealWhileSafe, Hoof, IceRing, Icicle, IgniteOnKill, IncreaseHealing, Infusion, JumpBoost, KillEliteFrenzy, Knurl, LaserTurbine, LightningStrikeOnHit, LunarDagger, LunarPrimaryReplacement, LunarSecondaryReplacement, LunarSpecialReplacement, LunarTrinket, LunarUtilityReplacement, Medkit, Missile, MonstersOnShrineUse, Mushroom, NearbyDamageBonus, NovaOnHeal, NovaOnLowHealth, ParentEgg, Pearl, PersonalShield, Phasing, Plant, RandomDamageZone, RepeatHeal, SecondarySkillMagazine, Seed, ShieldOnly, ShinyPearl, ShockNearby, SiphonOnLowHealth, SlowOnHit, SprintArmor, SprintBonus, SprintOutOfCombat, SprintWisp, Squid, StickyBomb, StunChanceOnHit, Syringe, TPHealingNova, Talisman, Thorns, TitanGoldDuringTP, Tooth, TreasureCache, UseAmbientLevel, UtilitySkillMagazine, WardOnLevel;
        }
        public static class Equipment
        {
            /// <summary>
            /// Each equipment def gets only a name and a name token, so canDrop stays true for all
            /// of them. In the game, elite aspects such as AffixRed cannot drop. As a result,
            /// BuildPickupEntries lists every equipment here, aspects included.
            /// </summary>
            static Equipment() => Create<EquipmentDef>(typeof(Equipment), (d, n) => { d.nameToken = "EQUIPMENT_" + n.ToUpperInvariant() + "_NAME"; });
            public static EquipmentDef AffixBlue, AffixHaunted, AffixPoison, AffixRed, AffixWhite, BFG, Blackhole, BurnNearby, Cleanse, CommandMissile, CrippleWard, CritOnUse, DeathProjectile, DroneBackup, FireBallDash, Fruit, GainArmor, Gateway, GoldGat, Jetpack, LifestealOnHit, Lightning, Meteor, QuestVolatileBattery, Recycle, Saw, Scanner, TeamWarCry, Tonic;
        }
        public static class Buffs
        {
            /// <summary>
            /// Only canStack is set, so isDebuff stays false for every buff here, Slow50 included.
            /// The game marks Slow50 as a debuff.
            /// </summary>
            static Buffs() => Create<BuffDef>(typeof(Buffs), (d, n) => { d.canStack = n == "LunarDetonationCharge"; });
            public static BuffDef HiddenInvincibility, ArmorBoost, Slow50, LunarDetonationCharge;
        }
        public static class GameEndings
        {
            static GameEndings() => Create<GameEndingDef>(typeof(GameEndings), (d, n) => { d.isWin = n == "MainEnding"; });
            public static GameEndingDef MainEnding, ObliterationEnding, StandardLoss;
        }

        static void Create<T>(Type holder, Action<T, string> setup) where T : ScriptableObject
        {
            foreach (var f in holder.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var def = ScriptableObject.CreateInstance<T>();
                def.name = f.Name;
                setup(def, f.Name);
                f.SetValue(null, def);
            }
        }
        static IEnumerable<T> All<T>(Type holder)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(holder.TypeHandle);
            return holder.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (T)f.GetValue(null));
        }

        /// <summary>The game's own content pack.</summary>
        internal static ContentPack Pack()
        {
            var pack = new ContentPack { identifier = "RoR2.BaseContent" };
            pack.itemDefs.Add(All<ItemDef>(typeof(Items)).ToArray());
            pack.equipmentDefs.Add(All<EquipmentDef>(typeof(Equipment)).ToArray());
            pack.buffDefs.Add(All<BuffDef>(typeof(Buffs)).ToArray());
            pack.gameEndingDefs.Add(All<GameEndingDef>(typeof(GameEndings)).ToArray());
            var game = AssetBundle.Game.LoadAllAssets<GameObject>();
            pack.bodyPrefabs.Add(game.Where(g => g.GetComponent<CharacterBody>()).ToArray());
            pack.masterPrefabs.Add(game.Where(g => g.GetComponent<CharacterMaster>()).ToArray());
            pack.projectilePrefabs.Add(game.Where(g => g.GetComponent<Projectile.ProjectileController>()).ToArray());
            pack.sceneDefs.Add(AssetBundle.Game.LoadAllAssets<SceneDef>());
            return pack;
        }
    }

    public static class ItemCatalog
    {
        static ItemDef[] itemDefs = new ItemDef[0];
        public static int itemCount => itemDefs.Length;
        public static IEnumerable<ItemDef> allItemDefs => itemDefs;
        public static ItemDef GetItemDef(ItemIndex itemIndex) => itemIndex >= 0 && (int)itemIndex < itemDefs.Length ? itemDefs[(int)itemIndex] : null;
        internal static void SetItemDefs(ItemDef[] defs) { itemDefs = defs; for (int i = 0; i < defs.Length; i++) defs[i].itemIndex = (ItemIndex)i; }
    }

    public static class EquipmentCatalog
    {
        static EquipmentDef[] equipmentDefs = new EquipmentDef[0];
        public static EquipmentDef GetEquipmentDef(EquipmentIndex index) => index >= 0 && (int)index < equipmentDefs.Length ? equipmentDefs[(int)index] : null;
        public static IEnumerable<EquipmentDef> allEquipmentDefs => equipmentDefs;
        internal static void SetEquipmentDefs(EquipmentDef[] defs) { equipmentDefs = defs; for (int i = 0; i < defs.Length; i++) defs[i].equipmentIndex = (EquipmentIndex)i; }
    }

    public static class BuffCatalog
    {
        static BuffDef[] buffDefs = new BuffDef[0];
        public static int buffCount => buffDefs.Length;
        public static BuffDef GetBuffDef(BuffIndex index) => index >= 0 && (int)index < buffDefs.Length ? buffDefs[(int)index] : null;
        public static BuffIndex FindBuffIndex(string buffName) => buffDefs.FirstOrDefault(d => d.name == buffName)?.buffIndex ?? BuffIndex.None;
        internal static void SetBuffDefs(BuffDef[] defs) { buffDefs = defs; for (int i = 0; i < defs.Length; i++) defs[i].buffIndex = (BuffIndex)i; }
    }

    public static class BodyCatalog
    {
        static GameObject[] bodyPrefabs = new GameObject[0];
        public static GameObject GetBodyPrefab(BodyIndex index) => index >= 0 && (int)index < bodyPrefabs.Length ? bodyPrefabs[(int)index] : null;
        public static BodyIndex FindBodyIndex(string bodyName) => (BodyIndex)Array.FindIndex(bodyPrefabs, b => b.name == bodyName);
        public static BodyIndex FindBodyIndex(GameObject bodyObject) => bodyObject ? FindBodyIndex(bodyObject.name.Replace("(Clone)", "")) : BodyIndex.None;
        public static GameObject FindBodyPrefab(string bodyName) => GetBodyPrefab(FindBodyIndex(bodyName));
        internal static void SetBodyPrefabs(GameObject[] prefabs)
        {
            bodyPrefabs = prefabs;
            for (int i = 0; i < prefabs.Length; i++) prefabs[i].GetComponent<CharacterBody>().bodyIndex = (BodyIndex)i;
        }
    }

    public static class MasterCatalog
    {
        internal static GameObject[] masterPrefabs = new GameObject[0];
        public static GameObject FindMasterPrefab(string name) => masterPrefabs.FirstOrDefault(m => m.name == name);
    }

}

namespace RoR2.ContentManagement
{
    public class NamedAssetCollection<T> : IEnumerable<T>
    {
        readonly List<T> items = new List<T>();
        public int Count => items.Count;
        public int Length => items.Count;
        public T this[int index] => items[index];
        public void Add(params T[] newItems) => items.AddRange(newItems);
        public void Clear() => items.Clear();
        public T[] ToArray() => items.ToArray();
        public void CopyFrom(NamedAssetCollection<T> other) { items.Clear(); items.AddRange(other.items); }
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class ContentPack
    {
        public string identifier;
        public NamedAssetCollection<GameObject> bodyPrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<GameObject> masterPrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<GameObject> projectilePrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<GameObject> networkedObjectPrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<SkillDef> skillDefs = new NamedAssetCollection<SkillDef>();
        public NamedAssetCollection<SkillFamily> skillFamilies = new NamedAssetCollection<SkillFamily>();
        public NamedAssetCollection<SceneDef> sceneDefs = new NamedAssetCollection<SceneDef>();
        public NamedAssetCollection<ItemDef> itemDefs = new NamedAssetCollection<ItemDef>();
        public NamedAssetCollection<EquipmentDef> equipmentDefs = new NamedAssetCollection<EquipmentDef>();
        public NamedAssetCollection<BuffDef> buffDefs = new NamedAssetCollection<BuffDef>();
        public NamedAssetCollection<UnlockableDef> unlockableDefs = new NamedAssetCollection<UnlockableDef>();
        public NamedAssetCollection<SurvivorDef> survivorDefs = new NamedAssetCollection<SurvivorDef>();
        public NamedAssetCollection<GameEndingDef> gameEndingDefs = new NamedAssetCollection<GameEndingDef>();
        public NamedAssetCollection<EffectDef> effectDefs = new NamedAssetCollection<EffectDef>();
        public NamedAssetCollection<Type> entityStateTypes = new NamedAssetCollection<Type>();

        public static void Copy(ContentPack src, ContentPack dest)
        {
            dest.identifier = src.identifier;
            foreach (var f in typeof(ContentPack).GetFields().Where(f => f.FieldType.IsGenericType))
                f.FieldType.GetMethod("CopyFrom").Invoke(f.GetValue(dest), new[] { f.GetValue(src) });
        }
    }

    public interface IContentPackProvider
    {
        string identifier { get; }
        IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args);
        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);
        IEnumerator FinalizeAsync(FinalizeAsyncArgs args);
    }

    public class LoadStaticContentAsyncArgs { public float progress; public void ReportProgress(float p) => progress = p; }
    public class GetContentPackAsyncArgs { public ContentPack output = new ContentPack(); public float progress; public void ReportProgress(float p) => progress = p; }
    public class FinalizeAsyncArgs { public float progress; public void ReportProgress(float p) => progress = p; }

    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);
        public delegate void CollectContentPackProvidersDelegate(AddContentPackProviderDelegate addContentPackProvider);
        public static event CollectContentPackProvidersDelegate collectContentPackProviders;
        static readonly List<ContentPack> packs = new List<ContentPack>();
        public static IReadOnlyList<ContentPack> allLoadedContentPacks => packs;
        /// <summary>Fired once every pack is loaded and the catalogs are built (where R2API adds its part).</summary>
        internal static event Action onContentPacksAssigned;

        /// <summary>Host side: collects the providers, runs each one's loading steps and builds the catalogs.</summary>
        public static void LoadContentPacks()
        {
            packs.Clear();
            packs.Add(RoR2Content.Pack());
            var providers = new List<IContentPackProvider>();
            collectContentPackProviders?.Invoke(providers.Add);
            foreach (var provider in providers)
            {
                Drain(provider.LoadStaticContentAsync(new LoadStaticContentAsyncArgs()));
                var args = new GetContentPackAsyncArgs();
                Drain(provider.GenerateContentPackAsync(args));
                args.output.identifier = provider.identifier;
                Drain(provider.FinalizeAsync(new FinalizeAsyncArgs()));
                packs.Add(args.output);
            }
            R2API.R2APIContent.AddTo(packs);
            ItemCatalog.SetItemDefs(packs.SelectMany(p => p.itemDefs).ToArray());
            EquipmentCatalog.SetEquipmentDefs(packs.SelectMany(p => p.equipmentDefs).ToArray());
            BuffCatalog.SetBuffDefs(packs.SelectMany(p => p.buffDefs).ToArray());
            BodyCatalog.SetBodyPrefabs(packs.SelectMany(p => p.bodyPrefabs).ToArray());
            MasterCatalog.masterPrefabs = packs.SelectMany(p => p.masterPrefabs).ToArray();
            foreach (var prefab in packs.SelectMany(p => p.networkedObjectPrefabs.Concat(p.bodyPrefabs).Concat(p.masterPrefabs).Concat(p.projectilePrefabs)))
                UnityEngine.Networking.NetworkServer.RegisterPrefab(prefab);
            onContentPacksAssigned?.Invoke();
        }

        /// <summary>
        /// Every provider step runs to its end inside this one call, and any yielded value that is
        /// not an enumerator is skipped without waiting. The game spreads content loading across
        /// frames instead.
        /// </summary>
        static void Drain(IEnumerator e) { while (e.MoveNext()) if (e.Current is IEnumerator inner) Drain(inner); }
    }
}

namespace RoR2.UI.LogBook
{
    public class Entry
    {
        public string nameToken;
        public UnityEngine.Object extraData;
    }

    public static class LogBookController
    {
        /// <summary>The log book's pickup pages: every item with a tier and every equipment that can drop.</summary>
        public static Entry[] BuildPickupEntries(Dictionary<ExpansionDef, bool> expansionAvailability) =>
            global::On.RoR2.UI.LogBook.LogBookController.InvokeBuildPickupEntries(expansionAvailability, a =>
                ItemCatalog.allItemDefs.Where(i => i.tier != ItemTier.NoTier).Select(i => new Entry { nameToken = i.nameToken, extraData = i })
                .Concat(EquipmentCatalog.allEquipmentDefs.Where(e => e.canDrop).Select(e => new Entry { nameToken = e.nameToken, extraData = e })).ToArray());
    }
}
