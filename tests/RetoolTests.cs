/*
 * Drives MEL-T's retool by pressing keys on the body's input bank. It checks what a press swaps:
 * paired skills, light color, trails, the active equipment slot and the lunar replacement skills.
 * Press holds a key, releases it and lets time run, so each assertion sees the state after the
 * skill has acted. The lunar tests count needle shots from primary stock and compare them with
 * heat stacks. The last test checks that a Commando monster still gets the game's own replacement.
 */
using System.Collections.Generic;
using MELTExample;
using MELTPlugin;
using RoR2;
using UnityEngine;
using Xunit;
using P = MELTPlugin.MELTContentPackProvider;

namespace MELT.Tests
{
    public class RetoolTests
    {
        static void Press(CharacterBody body, int slot, float hold = 0.1f, float after = 1.1f)
        {
            SetKey(body, slot, true);
            Engine.Run(hold);
            SetKey(body, slot, false);
            Engine.Run(after);
        }
        static void SetKey(CharacterBody body, int slot, bool down)
        {
            var bank = body.inputBank;
            // Slot 1 drives the primary key. Any other value drives the special key, skill4, which
            // holds retool.
            if (slot == 1) bank.skill1.down = down; else bank.skill4.down = down;
        }
        /// <summary>
        /// A trail counts as on only when both its TrailRenderer and its ParticleSystem are
        /// emitting.
        /// </summary>
        static bool Trail(MELTComponent melt, string name) =>
            melt.childLocator.FindChild(name).GetComponent<TrailRenderer>().emitting && melt.childLocator.FindChild(name).GetComponent<ParticleSystem>().isEmitting;

        [Fact]
        public void RetoolSwapsEveryPairedSkillTrailAndEquipmentSlot()
        {
            var body = Game.StartWithMELT();
            var sl = body.skillLocator;
            var melt = body.GetComponent<MELTComponent>();
            Assert.Equal(new[] { P.skillWelder, P.skillBlast, P.skillOverdrive }, new[] { sl.primary.skillDef, sl.secondary.skillDef, sl.utility.skillDef });
            // One press on the special key switches every paired skill to its partner while the
            // special slot stays on retool. The second press switches them back.
            Press(body, 4);
            Assert.Equal(new[] { P.skillLaser, P.skillCrush, P.skillVent, P.skillRetool }, new[] { sl.primary.skillDef, sl.secondary.skillDef, sl.utility.skillDef, sl.special.skillDef });
            Assert.Equal(PairedSkillDef.ControlLightColor.Blue, melt.lightColor);
            Assert.True(Trail(melt, "BlueTrail"));
            Assert.False(Trail(melt, "RedTrail"));
            // The active equipment slot follows the form: 1 after the first retool and 0 after the
            // second.
            Assert.Equal(1, body.inventory.activeEquipmentSlot);
            Press(body, 4);
            Assert.Equal(new[] { P.skillWelder, P.skillBlast, P.skillOverdrive }, new[] { sl.primary.skillDef, sl.secondary.skillDef, sl.utility.skillDef });
            Assert.True(Trail(melt, "RedTrail"));
            Assert.False(Trail(melt, "BlueTrail"));
            Assert.Equal(0, body.inventory.activeEquipmentSlot);
        }

        [Fact] // a held key retools once; CAREEN (its own retool skill) stays and nothing throws
        public void RetoolNeedsAKeyPressAndKeepsCareen()
        {
            var errors = new List<string>();
            // Collects every error or exception logged during the run so the test can fail on
            // them. The handler is removed in finally so it doesn't outlive the test.
            Application.LogCallback log = (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m); };
            Application.logMessageReceived += log;
            try
            {
                var body = Game.StartWithMELT();
                var sl = body.skillLocator;
                sl.utility.SetBaseSkill(P.skillCareen);
                // A 1.5 s hold keeps the key down across many steps. Ending on the blue skills
                // shows the hold didn't swap them back.
                Press(body, 4, 1.5f);
                Assert.Equal(new[] { P.skillLaser, P.skillCrush, P.skillCareen }, new[] { sl.primary.skillDef, sl.secondary.skillDef, sl.utility.skillDef });
                Assert.Empty(errors);
            }
            finally { Application.logMessageReceived -= log; }
        }

        [Fact]
        public void LunarItemsGiveMELTTheNeedleAndDetonatorOfItsForm()
        {
            var body = Game.StartWithMELT();
            var sl = body.skillLocator;
            body.inventory.GiveItem(RoR2Content.Items.LunarPrimaryReplacement);
            Assert.Same(P.skillNeedleHot, sl.primary.skillDef);
            Game.SetHeat(body, 10);
            Press(body, 1, 0.3f, 0.2f);
            // The hot needle holds 12 stock, so shots fired = 12 minus the stock left, and each
            // shot adds one heat. For example, 5 shots from 10 heat leave stock 7 and heat 15.
            int shots = 12 - sl.primary.stock;
            Assert.InRange(shots, 2, 11);
            Assert.Equal(10 + shots, Game.Heat(body));
            Press(body, 4);
            Assert.Same(P.skillNeedleCold, sl.primary.skillDef);
            // After retool the cold needle starts at 6 stock, and each of its shots takes off one
            // heat, so heat falls by 6 minus the stock left.
            Assert.Equal(6, sl.primary.stock);
            int heat = Game.Heat(body);
            Press(body, 1, 0.2f, 0.2f);
            Assert.Equal(heat - (6 - sl.primary.stock), Game.Heat(body));
            body.inventory.GiveItem(RoR2Content.Items.LunarSpecialReplacement);
            Assert.Same(P.skillDetonatorHot, sl.special.skillDef);
            Press(body, 4);
            Assert.Equal(70, Game.Heat(body));
            body.inventory.RemoveItem(RoR2Content.Items.LunarPrimaryReplacement);
            body.inventory.RemoveItem(RoR2Content.Items.LunarSpecialReplacement);
            Assert.Same(P.skillLaser, sl.primary.skillDef); // retooled under the needle, like CRUSH and VENT
            Assert.Same(P.skillRetool, sl.special.skillDef);
        }

        [Fact] // red gets the cold detonator (all heat off); needles add none while overheated, remove none below 0
        public void LunarStatesHeatAndCoolWithinTheirBounds()
        {
            var body = Game.StartWithMELT();
            var sl = body.skillLocator;
            body.inventory.GiveItem(RoR2Content.Items.LunarSpecialReplacement);
            // In the red form the special replacement is the cold detonator, and pressing it at 40
            // heat takes heat to 0.
            Assert.Same(P.skillDetonatorCold, sl.special.skillDef);
            Game.SetHeat(body, 40);
            Press(body, 4);
            Assert.Equal(0, Game.Heat(body));
            body.GetComponent<MELTComponent>().enabled = false; // no overheat drain, so only the needles change heat
            // Forces the cold needle onto the primary at Replacement priority so it can fire in
            // the red form. It is unset before the hot needle is set, so only one override is
            // active at a time.
            sl.primary.SetSkillOverride(body, P.skillNeedleCold, GenericSkill.SkillOverridePriority.Replacement);
            Press(body, 1, 0.3f, 0.2f);
            // Stock below 12 proves shots were fired, so unchanged heat means no heat came off
            // below zero, not that nothing fired.
            Assert.True(sl.primary.stock < 12);
            Assert.Equal(0, Game.Heat(body));
            sl.primary.UnsetSkillOverride(body, P.skillNeedleCold, GenericSkill.SkillOverridePriority.Replacement);
            sl.primary.SetSkillOverride(body, P.skillNeedleHot, GenericSkill.SkillOverridePriority.Replacement);
            Game.SetHeat(body, 50);
            body.AddTimedBuff(P.buffDefOverHeat, 7);
            Press(body, 1, 0.3f, 0.2f);
            Assert.True(sl.primary.stock < 12);
            Assert.Equal(50, Game.Heat(body));
        }

        [Fact] // other survivors keep the game's own replacements
        public void OtherSurvivorsGetTheGamesReplacements()
        {
            Game.StartWithMELT();
            var commando = Host.SpawnMonster("CommandoMonsterMaster", new Vector3(20f, 0f, 20f));
            var sl = commando.skillLocator;
            // Saved before the item is given, so removing the item can be checked to restore this
            // same skill def.
            var primary = sl.primary.skillDef;
            commando.inventory.GiveItem(RoR2Content.Items.LunarPrimaryReplacement);
            // Commando gets CharacterBody.CommonAssets' lunar primary skill, not one of MEL-T's
            // needles.
            Assert.Same(CharacterBody.CommonAssets.lunarPrimaryReplacementSkillDef, sl.primary.skillDef);
            commando.inventory.RemoveItem(RoR2Content.Items.LunarPrimaryReplacement);
            Assert.Same(primary, sl.primary.skillDef);
        }
    }
}
