/*
 * Checks MEL-T's heat through the heat buff's stack count: the stat changes heat brings, the
 * overheat buff at full heat, the drain that follows and the heat bar on the HUD. After each
 * Game.SetHeat, the tests advance the engine at least one step before asserting, so effects are
 * read after the game has updated.
 */
using MELTPlugin;
using MELTPlugin.UI;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MELT.Tests
{
    public class HeatTests
    {
        /// <summary>
        /// Finds the named child through the model's ChildLocator and reports whether its
        /// ParticleSystem is emitting.
        /// </summary>
        static bool Emitting(CharacterBody body, string child) =>
            body.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild(child).GetComponent<ParticleSystem>().isEmitting;

        [Fact]
        public void HeatRaisesSpeedsAndOverheatCutsThem()
        {
            var body = Game.StartWithMELT();
            Game.SetHeat(body, 10);
            Engine.Tick(1);
            Assert.Equal(1.15f, body.attackSpeed, 4);
            Assert.Equal(7.075f, body.moveSpeed, 4);
            Assert.Equal(20f, body.armor, 4);
            body.RecalculateStats();
            body.RecalculateStats();
            Assert.Equal(1.15f, body.attackSpeed, 4); // no compounding
            // Heat stays at 10, but with the overheat buff on, the next step drops attack speed
            // from 1.15 to 0.5, move speed from 7.075 to 5.25 and armor from 20 to 9.
            body.AddTimedBuff(MELTContentPackProvider.buffDefOverHeat, 7f);
            Engine.Tick(1);
            Assert.Equal(0.5f, body.attackSpeed, 4); // no heat bonus while overheated
            Assert.Equal(5.25f, body.moveSpeed, 4);
            Assert.Equal(9f, body.armor, 4);
        }

        [Fact]
        public void FullHeatOverheatsDrainsAndExpires()
        {
            var body = Game.StartWithMELT();
            Game.SetHeat(body, 70);
            Engine.Tick(1);
            Assert.True(Emitting(body, "HighHeatParticle"));
            Assert.Equal(0.7f, body.spreadBloomAngle, 4);
            // Together with the step above, this brackets the high-heat particle: it is on at 70
            // stacks, with spread bloom at 0.7, and off at 69.
            Game.SetHeat(body, 69);
            Engine.Tick(1);
            Assert.False(Emitting(body, "HighHeatParticle"));
            Game.SetHeat(body, 100);
            Engine.Tick(1);
            // At 100 stacks the overheat buff is on within one step, and the overheat particle
            // shows one step later.
            Assert.True(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            Engine.Tick(1);
            Assert.True(Emitting(body, "OverheatParticle"));
            Engine.Run(1f);
            Assert.InRange(Game.Heat(body), 60, 75); // drains a stack every other step
            Engine.Run(6f);
            Assert.False(Emitting(body, "HighHeatParticle"));
            // About seven seconds into overheat every stack is gone while the buff remains. About
            // four seconds later the buff has expired.
            Assert.Equal(0, Game.Heat(body));
            Assert.True(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            Engine.Run(4f);
            Assert.False(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            Assert.False(Emitting(body, "OverheatParticle"));
        }

        [Fact] // 99 heat doesn't overheat; drain ends at 0 and the buff lasts 7 s after the last stack
        public void OverheatEdges()
        {
            var body = Game.StartWithMELT();
            Game.SetHeat(body, 99);
            Engine.Run(2f);
            Assert.False(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            // 99 stacks held for two seconds neither overheat nor drain.
            Assert.Equal(99, Game.Heat(body));
            Game.SetHeat(body, 100);
            int steps = 0;
            while (Game.Heat(body) > 0) { Engine.Tick(1); steps++; }
            // 100 stacks at one per two steps gives 200 steps. The 197 to 200 range allows for
            // where in the two-step cycle the drain begins.
            Assert.InRange(steps, 197, 200);
            Engine.Run(6.9f);
            Assert.True(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            Assert.Equal(0, Game.Heat(body));
            Engine.Run(0.2f);
            Assert.False(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
        }

        [Fact]
        public void HeatBarFollowsHeatUnderTheCrosshair()
        {
            var body = Game.StartWithMELT();
            var hud = Object.FindObjectOfType<HUD>();
            Assert.Equal("MELTCrosshair(Clone)", hud.currentCrosshair.name);
            Assert.Same(body, hud.currentCrosshair.GetComponent<HudElement>().targetCharacterBody);
            var bar = UIHeatIndicator.instance;
            Assert.NotNull(bar);
            Assert.Same(hud.crosshairContainer, bar.transform.parent);
            Game.SetHeat(body, 10);
            Engine.Tick(1);
            Assert.Equal(-32f, bar.trackerLeft.localPosition.x, 3);
            Assert.Same(bar.normalBar, bar.barImage.sprite);
            Game.SetHeat(body, 100);
            Engine.Tick(2);
            // At 100 heat the bar swaps to its black sprite within two steps.
            Assert.Same(bar.blackBar, bar.barImage.sprite);
            // Pointing the HUD at a Commando monster's master gives it a body that isn't MEL-T.
            hud.targetMaster = MELTExample.Host.SpawnMonster("CommandoMonsterMaster", Vector3.one * 5f).master;
            Engine.Tick(2);
            // Unity's overloaded == is true for a destroyed component. Assert.Null would only see
            // the managed reference, which is still set.
            Assert.True(bar == null); // removed once the HUD's body isn't MEL-T
            Assert.Null(UIHeatIndicator.instance);
        }
    }
}
