/*
 * Checks what a single load registers, reading both ContentManager's loaded packs and the
 * provider's static fields. It covers content counts, tokens, skill pairing, unlock and equipment
 * links, prefab components, shaders and integration flags.
 */
using System.Linq;
using MELTPlugin;
using RoR2;
using RoR2.ContentManagement;
using Xunit;

namespace MELT.Tests
{
    public class LoadTests
    {
        [Fact]
        public void AwakeRegistersTheContentPackAndTokens()
        {
            Game.Load();
            var pack = ContentManager.allLoadedContentPacks.Single(p => p.identifier == "MELTContentPack");
            // In order, the counts are: 1 survivor, 2 bodies, 3 masters, 3 buffs, 4 skill
            // families, 12 skill defs, 4 projectiles, 2 effects and 18 entity state types.
            Assert.Equal(new[] { 1, 2, 3, 3, 4, 12, 4, 2, 18 }, new[] { pack.survivorDefs.Count, pack.bodyPrefabs.Count, pack.masterPrefabs.Count,
                pack.buffDefs.Count, pack.skillFamilies.Count, pack.skillDefs.Count, pack.projectilePrefabs.Count, pack.effectDefs.Count, pack.entityStateTypes.Count });
            Assert.Equal("MEL-T", Language.GetString("MELT_NAME"));
            // Each red skill's retoolSkill points to its blue partner: welder to laser, blast to
            // crush and overdrive to vent.
            Assert.Same(MELTContentPackProvider.skillLaser, ((PairedSkillDef)MELTContentPackProvider.skillWelder).retoolSkill);
            Assert.Same(MELTContentPackProvider.skillCrush, ((PairedSkillDef)MELTContentPackProvider.skillBlast).retoolSkill);
            Assert.Same(MELTContentPackProvider.skillOverdrive, ((PairedSkillDef)MELTContentPackProvider.skillVent).retoolSkill);
            Assert.Same(MELTContentPackProvider.unlockableMELT, MELTContentPackProvider.survivorDefMELT.unlockableDef);
            Assert.Contains(MELTContentPackProvider.equipMiniVoidRift, EquipmentCatalog.allEquipmentDefs);
            Assert.All(pack.bodyPrefabs, b => Assert.True(b.GetComponent<UnityEngine.Networking.NetworkIdentity>()));
            // GetComponentsInChildren(true) also takes inactive renderers, so every material
            // anywhere in the prefab must use a Hopoo Games shader.
            var materials = MELTContentPackProvider.survivorDefMELT.bodyPrefab.GetComponentsInChildren<UnityEngine.Renderer>(true).SelectMany(r => r.sharedMaterials);
            Assert.All(materials, m => Assert.StartsWith("Hopoo Games/", m.shader.name));
            // These flags must match Game.Load, which registers one plugin identifier.
            Assert.True(MELTPlugin.MELTPlugin.isInstalledGroovyEquipment);
            Assert.False(MELTPlugin.MELTPlugin.isInstalledAetherium);
        }
    }
}
