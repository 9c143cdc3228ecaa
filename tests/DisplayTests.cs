/*
 * Checks the visuals the plugin's content provider builds: the item display rule set, the model's
 * skins and the laser crosshair prefab. Each test reads static fields of MELTContentPackProvider
 * after Game.Load or Game.StartWithMELT, so all of them rely on the one-time load in Game. Rule
 * sets are reached from a body prefab through its model. The Rule helper checks only the first
 * rule of a display group. The crosshair test builds the prefab again, then looks at the scene
 * after one tick.
 */
using System.Linq;
using MELTPlugin;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MELT.Tests
{
    public class DisplayTests
    {
        /// <summary>
        /// Walks from the body prefab to its ModelLocator's model transform, then to the
        /// CharacterModel on it. MEL-T, the invader and Commando all go through this same path, so
        /// their rule sets can be compared as instances.
        /// </summary>
        static CharacterModel Model(GameObject bodyPrefab) => bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>();

        [Fact]
        public void MELTRuleSetIsBuiltFromTheGameDisplaysAndSharedWithTheRenegade()
        {
            Game.Load();
            var set = Model(MELTContentPackProvider.meltBodyPrefab).itemDisplayRuleSet;
            Assert.Equal("idrsMEL-T", set.name);
            // Assert.Same rather than Equal: the invader body must hold the very same rule set
            // object, so any rule added to MEL-T's set also shows on the renegade.
            Assert.Same(set, Model(MELTContentPackProvider.meltInvaderBodyPrefab).itemDisplayRuleSet);
            Rule(set, RoR2Content.Items.Syringe, r => Assert.Equal("DisplaySyringeCluster", r.followerPrefab.name));
            Rule(set, RoR2Content.Items.Crowbar, r => Assert.Null(r.followerPrefab)); // the game has no such display here
            Rule(set, RoR2Content.Equipment.Lightning, r =>
            {
                Assert.Equal("DisplayMELTLightning", r.followerPrefab.name);
                // The limb pairs must name the right arm's limbs in this order, and Assert.Equal
                // compares the sequences element by element.
                Assert.Equal(new[] { "ArmR", "ElbowR", "HandR" }, r.followerPrefab.GetComponent<LimbMatcher>().limbPairs.Select(p => p.targetChildLimb));
            });
            // the Void Rift's rules reach the survivor models they name, MEL-T's own included
            Rule(set, MELTContentPackProvider.equipMiniVoidRift, r => Assert.Equal("Body", r.childName));
            // Commando's own rule set is checked too, and Assert.Same ties its rule to the
            // provider's single voidRiftFollower instance.
            var commando = Model(BodyCatalog.FindBodyPrefab("CommandoBody")).itemDisplayRuleSet;
            Rule(commando, MELTContentPackProvider.equipMiniVoidRift, r => Assert.Same(MELTContentPackProvider.voidRiftFollower, r.followerPrefab));
        }

        /// <summary>
        /// Assert.Collection with one inspector demands exactly one element, so Take(1) makes the
        /// helper pass when a group has one or more rules and fail when it has none. The key is a
        /// UnityEngine.Object, such as an item or equipment def.
        /// </summary>
        static void Rule(ItemDisplayRuleSet set, Object key, System.Action<ItemDisplayRule> check) =>
            Assert.Collection(set.FindDisplayRuleGroup(key).rules.Take(1), check);

        [Fact]
        public void SkinsTakeTheModelRenderersKeepTheirMaterialsAndAreLocked()
        {
            var body = Game.StartWithMELT();
            var model = MELTContentPackProvider.meltBodyPrefab.GetComponent<ModelLocator>().modelTransform;
            var renderers = model.GetComponent<CharacterModel>().baseRendererInfos.Select(i => i.renderer).ToArray();
            // The fourth skin slot is expected to be null. The arrays are compared in order, so
            // the default, mastery and armored skins must sit at indexes 0, 1 and 2.
            Assert.Equal(new SkinDef[] { MELTContentPackProvider.skinDefault, MELTContentPackProvider.skinMastery, MELTContentPackProvider.skinArmored, null },
                model.GetComponent<ModelSkinController>().skins);
            var mastery = MELTContentPackProvider.skinMastery;
            // The mastery skin's renderer infos and mesh replacements must list the model's
            // renderers in the same order, so that index 0 of each refers to the same renderer.
            Assert.Equal(renderers, mastery.rendererInfos.Select(i => i.renderer));
            Assert.Equal(renderers, mastery.meshReplacements.Select(m => m.renderer));
            Assert.Equal("matMEL-TMasteryOrang", mastery.rendererInfos[0].defaultMaterial.name);
            Assert.Same(MELTContentPackProvider.unlockableMastery, mastery.unlockableDef);
            Assert.Same(MELTContentPackProvider.unlockableGrandMastery, MELTContentPackProvider.skinArmored.unlockableDef);
            // the spawned model's HGStandardCharacterModel put the game's standard shader on its materials
            var spawned = body.modelLocator.modelTransform.GetComponent<CharacterModel>();
            Assert.IsType<HGStandardCharacterModel>(spawned);
            Assert.All(spawned.baseRendererInfos, i => Assert.Equal("Hopoo Games/Deferred/Standard", i.defaultMaterial.shader.name));
        }

        [Fact]
        public void CreateCrosshairBuildsTheRotatingCrosshairPrefab()
        {
            Game.Load();
            // Called after Load. The result is read back from the static laserCrosshair field, not
            // from a return value.
            MELTContentPackProvider.CreateCrosshair();
            var crosshair = MELTContentPackProvider.laserCrosshair;
            Assert.Equal("MELTCrosshairDisplay", crosshair.name);
            Assert.NotNull(crosshair.GetComponent<MELTGlobalTimeRotator>());
            Assert.Null(crosshair.GetComponent<RawImage>());
            // The "(Clone)" suffix, which Unity gives instantiated objects, shows the sprite is a
            // copy and not the game's own asset.
            Assert.Equal("texCrosshairSupplyDrop(Clone)", crosshair.GetComponent<Image>().sprite.name);
            var controller = crosshair.GetComponent<CrosshairController>();
            Assert.Equal(1f, controller.maxSpreadAngle);
            Assert.Equal(new[] { "Left", "Right" }, controller.spriteSpreadPositions.Select(p => p.target.name));
            // Each spread target must be a direct child of the crosshair root, so the spread moves
            // Left and Right relative to it.
            Assert.All(controller.spriteSpreadPositions, p => Assert.Same(crosshair.transform, p.target.parent));
            Assert.Equal(new[] { "Left", "Right" }, crosshair.transform.Cast<Transform>().Select(t => t.name)); // no built-in spread, no top trimster
            Engine.Tick();
            Assert.Null(GameObject.Find("StandardCrosshair(Clone)")); // the working copy is gone once the frame ends
        }
    }
}
