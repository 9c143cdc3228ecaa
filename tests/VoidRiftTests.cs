/*
 * Tests the MiniVoidRift equipment by pressing its activation key and reading the drops, the chat
 * log and MELTPlugin's shared rift inventory. Items put into that inventory are expected on
 * monsters spawned by a CombatDirector until the stage advances, which replaces the inventory.
 * Luck decides the tier of each roll, and some items are expected never to appear. In the bazaar
 * scene the rift instead moves the user to the next stage.
 */
using System.Collections.Generic;
using System.Linq;
using MELTExample;
using MELTPlugin;
using RoR2;
using RoR2.UI.LogBook;
using UnityEngine;
using Xunit;

namespace MELT.Tests
{
    public class VoidRiftTests
    {
        /// <summary>
        /// Each use is a press tick followed by a release tick, so every press registers as a
        /// separate activation.
        /// </summary>
        static void Use(CharacterBody body, int times)
        {
            var bank = body.inputBank;
            for (int i = 0; i < times; i++)
            {
                bank.activateEquipment.down = true;
                Engine.Tick(1);
                bank.activateEquipment.down = false;
                Engine.Tick(1);
            }
        }

        /// <summary>
        /// Gives MEL-T the rift and aims straight down; the drops are later asserted to land at
        /// height 0.
        /// </summary>
        static CharacterBody HoldingRift(string scene = "blackbeach")
        {
            var body = Game.StartWithMELT(scene);
            body.inventory.SetEquipmentIndex(MELTContentPackProvider.equipMiniVoidRift.equipmentIndex);
            body.inputBank.aimDirection = Vector3.down;
            return body;
        }

        /// <summary>
        /// Expected rift count gained per drop: 5 for Tier1, 3 for Tier2, 1 for any other tier.
        /// </summary>
        static int CountFor(ItemDef item) => item.tier == ItemTier.Tier1 ? 5 : item.tier == ItemTier.Tier2 ? 3 : 1;

        [Fact]
        public void RiftDropsItemsThatDirectorsGiveMonstersUntilTheNextStage()
        {
            var body = HoldingRift();
            Use(body, 10);
            // Pairs each droplet with the ItemDef behind its pickup index.
            var drops = Object.FindObjectsOfType<PickupDropletController>().Select(d => (d, item: ItemCatalog.GetItemDef(PickupCatalog.GetPickupDef(d.pickupIndex).itemIndex))).ToArray();
            Assert.Equal(10, drops.Length);
            Assert.All(drops, x => Assert.Equal(0f, x.d.transform.position.y, 3));
            Assert.True(drops.Select(x => x.item.tier).Distinct().Count() > 1);
            // Each of the ten uses posts its own release message.
            Assert.Equal(10, Chat.readOnlyLog.Count(l => l.Contains("s were released from the void!")));
            Assert.Contains(Chat.readOnlyLog, l => l.Contains(Language.GetString(drops[0].item.nameToken)));
            var rift = MELTPlugin.MELTPlugin.miniRiftInventory;
            foreach (var item in drops.Select(x => x.item).Distinct())
                Assert.Equal(drops.Count(x => x.item == item) * CountFor(item), rift.GetItemCount(item.itemIndex));

            // A monster spawned through a CombatDirector carries exactly the rift inventory's
            // counts.
            var director = new GameObject("CombatDirector").AddComponent<CombatDirector>();
            var monster = director.Spawn(MasterCatalog.FindMasterPrefab("BeetleMaster"), new Vector3(20f, 0f, 0f)).GetComponent<CharacterMaster>();
            foreach (var item in drops.Select(x => x.item).Distinct())
                Assert.Equal(rift.GetItemCount(item.itemIndex), monster.inventory.GetItemCount(item.itemIndex));

            // After the stage changes, the old rift inventory is destroyed and the new one is
            // parented to the Run, so fresh monsters get none of the items.
            Stage.instance.BeginAdvanceStage(Run.instance.nextStageScene);
            Engine.Tick(2);
            Assert.Equal("shipgraveyard", Stage.instance.sceneDef.cachedName);
            Assert.False(rift);
            Assert.Same(Run.instance.transform, MELTPlugin.MELTPlugin.miniRiftInventory.transform.parent);
            monster = new GameObject("CombatDirector").AddComponent<CombatDirector>().Spawn(MasterCatalog.FindMasterPrefab("BeetleMaster"), new Vector3(20f, 0f, 0f)).GetComponent<CharacterMaster>();
            Assert.All(drops, x => Assert.Equal(0, monster.inventory.GetItemCount(x.item.itemIndex)));

            // The equipment is listed in the logbook even though canDrop is false.
            var entries = LogBookController.BuildPickupEntries(new Dictionary<RoR2.ExpansionManagement.ExpansionDef, bool>());
            Assert.Contains(entries, e => e.extraData == MELTContentPackProvider.equipMiniVoidRift);
            Assert.False(MELTContentPackProvider.equipMiniVoidRift.canDrop);
        }

        [Fact] // luck picks the tier; AI-blacklisted items are rerolled
        public void LuckPicksTheTierAndBlacklistedItemsAreRerolled()
        {
            var body = HoldingRift();
            var rift = MELTPlugin.MELTPlugin.miniRiftInventory;
            // With luck 1000 all six uses yield Knurl, and BeetleGland never enters the rift.
            body.master.luck = 1000f;
            Use(body, 6);
            Assert.Equal(6, rift.GetItemCount(RoR2Content.Items.Knurl));
            Assert.Equal(0, rift.GetItemCount(RoR2Content.Items.BeetleGland));
            body.master.luck = -1000f;
            // With luck -1000 every roll is Tier1: 6 * 5 = 30 whites in total, across more than
            // one item and never Bear.
            Use(body, 6);
            var whites = Run.instance.availableTier1DropList.Select(p => ItemCatalog.GetItemDef(PickupCatalog.GetPickupDef(p).itemIndex)).ToArray();
            Assert.Equal(30, whites.Sum(i => rift.GetItemCount(i)));
            Assert.Equal(0, rift.GetItemCount(RoR2Content.Items.Bear));
            Assert.True(whites.Count(i => rift.GetItemCount(i) > 0) > 1);
        }

        [Fact] // in a hidden realm the rift takes the user out to the next stage instead
        public void InHiddenRealmRiftEscapesToTheNextStage()
        {
            // The bazaar is used as the hidden realm; the next stage is read before use, so it can
            // be compared after the move.
            var body = HoldingRift("bazaar");
            var next = Run.instance.nextStageScene;
            Use(body, 1);
            // Using the rift here destroys the current body, drops nothing and loads the next
            // stage with a new body for the local user.
            Assert.False(body);
            Assert.Empty(Object.FindObjectsOfType<PickupDropletController>());
            Assert.Equal(next, Stage.instance.sceneDef);
            Assert.True(Host.localUser.cachedBody);
        }
    }
}
