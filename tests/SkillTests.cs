/*
 * Tests MEL-T's four combat skills by driving its input bank and stepping the engine, then
 * checking the Weapon state machine, heat, enemy health, buffs and particle children. Each test
 * starts a fresh game with MEL-T, places target masters at fixed distances along the z axis, and
 * holds or taps skill keys for measured times. The asserted values pin down the heat each skill
 * adds or removes, the damage it deals, and which targets it must leave untouched. These include
 * allies, targets out of range, and targets beyond the small saw's reach.
 */
using System.Linq;
using MELTExample;
using MELTPlugin;
using MELTPlugin.States;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using Xunit;

namespace MELT.Tests
{
    public class SkillTests
    {
        /// <summary>
        /// Spawns the given master at (x, 0, z) and then overwrites its team, so the same monster
        /// prefab can serve as an ally when Player is passed.
        /// </summary>
        static CharacterBody Spawn(float x, float z, TeamIndex team = TeamIndex.Monster, string master = "BeetleMaster")
        {
            var b = Host.SpawnMonster(master, new Vector3(x, 0f, z));
            b.teamComponent.teamIndex = team;
            return b;
        }
        static float Hp(CharacterBody b) => b.healthComponent.health;
        /// <summary>
        /// True only when the named child's particle system is playing and its second child object
        /// is active, so a half-lit effect counts as off.
        /// </summary>
        static bool Lit(CharacterBody body, string child)
        {
            var t = body.GetComponent<MELTComponent>().childLocator.FindChild(child);
            return t.GetComponent<ParticleSystem>().isPlaying && t.GetChild(1).gameObject.activeSelf;
        }
        /// <summary>
        /// Holds the secondary key for the given seconds and releases it, so the skill state begins
        /// while the key is down.
        /// </summary>
        static void Tap2(CharacterBody body, float hold)
        {
            body.inputBank.skill2.down = true;
            Engine.Run(hold);
            body.inputBank.skill2.down = false;
        }

        [Fact]
        public void HoldingPrimaryWeldsEnemiesInTheBuzzsawBoxAndHeatsUp()
        {
            var body = Game.StartWithMELT();
            var weapon = Game.Machine(body, "Weapon");
            var near = Spawn(0f, 3.5f, master: "GolemMaster");
            var ally = Spawn(1.2f, 2.5f, TeamIndex.Player);
            var mid = Spawn(0f, 4.5f); // only in BuzzsawBig
            body.inputBank.skill1.down = true;
            Engine.Run(1f);
            Assert.IsType<MelTWelder>(weapon.state);
            // One second of welding from zero heat is expected to reach exactly 10.
            Assert.Equal(10, Game.Heat(body));
            // Worked value: 480 - 4 * 3.5 * 12 / 4.5 = 480 - 37.333 ≈ 442.667, checked to three
            // decimals.
            Assert.Equal(480f - 4 * 3.5f * 12f / 4.5f, Hp(near), 3);
            // The ally inside the box and the target at z 4.5 both stay at their untouched 80.
            Assert.Equal(80f, Hp(ally));
            Assert.Equal(80f, Hp(mid));
            Assert.True(Lit(body, "WelderParticles"));
            Assert.False(Lit(body, "BigWelderParticles"));
            body.inputBank.skill1.down = false;
            // Two ticks after release are enough for the weapon to be back in its main state with
            // the welder effect off.
            Engine.Tick(2);
            Assert.True(weapon.IsInMainState());
            Assert.False(Lit(body, "WelderParticles"));
        }

        [Fact] // the big saw from 70 heat; starting to overheat ends the weld, and a weld started overheated gains no heat
        public void WelderSwitchesToTheBigSawAt70AndStopsAtOverheat()
        {
            var body = Game.StartWithMELT();
            var weapon = Game.Machine(body, "Weapon");
            var mid = Spawn(0f, 4.5f);
            // At 69 heat the small saw is still used, so its particles are checked before the one
            // extra heat point.
            Game.SetHeat(body, 69);
            body.inputBank.skill1.down = true;
            Engine.Tick(2);
            Assert.True(Lit(body, "WelderParticles"));
            Engine.Run(0.1f); // +1 heat: 70
            Assert.Equal(70, Game.Heat(body));
            Assert.True(Lit(body, "BigWelderParticles"));
            Assert.False(Lit(body, "WelderParticles"));
            Engine.Run(0.3f);
            Assert.True(Hp(mid) < 80f);
            var first = weapon.state;
            // Jumping to 99 lets the weld itself push heat into overheat within 0.2 seconds.
            Game.SetHeat(body, 99);
            Engine.Run(0.2f);
            Assert.True(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            Assert.NotSame(first, weapon.state); // left for main; the held key starts a new weld
            // From here the weld restarted by the held key must lower heat, because it began while
            // overheated.
            int heat = Game.Heat(body);
            Engine.Run(0.5f);
            Assert.IsType<MelTWelder>(weapon.state);
            Assert.True(Game.Heat(body) < heat);
        }

        [Fact]
        public void CryocutFiresTwoSlowingBulletsAndCoolsDown()
        {
            var body = Game.StartWithMELT();
            var weapon = Game.Machine(body, "Weapon");
            // Swaps the primary to the laser skill before any input, so the first press enters
            // MelTLaser.
            body.skillLocator.primary.SetBaseSkill(MELTContentPackProvider.skillLaser);
            Game.SetHeat(body, 20);
            var ally = Spawn(0f, 5f, TeamIndex.Player);
            var near = Spawn(0f, 10f);
            var far = Spawn(0f, 250f);
            body.inputBank.skill1.down = true;
            // A single tick is enough for both bullets to hit: 80 - 2 * 12 * 0.7 = 63.2.
            Engine.Tick(1);
            Assert.IsType<MelTLaser>(weapon.state);
            Assert.Equal(80f - 2 * 12f * 0.7f, Hp(near), 3);
            Assert.True(near.HasBuff(RoR2Content.Buffs.Slow50));
            var tracers = Object.FindObjectsOfType<CustomTracer>();
            Assert.Equal(2, tracers.Length);
            Engine.Tick(1);
            var muzzle = body.GetComponent<MELTComponent>().childLocator.FindChild("LaserMuzzle").position;
            // Both tracer lines run from the LaserMuzzle child to a point near the target at z 10.
            Assert.All(tracers, t => Assert.Equal(muzzle, t.target.positions[0]));
            Assert.All(tracers, t => Assert.InRange(t.target.positions[1].z, 9f, 10.5f));
            Engine.Run(1f);
            // Uses Unity's object truth test, so destroyed tracers read as false.
            Assert.All(tracers, t => Assert.False(t));
            Assert.True(tracers[0].target.startColor.a <= 0.05f);
            // After a little over one second of firing, heat falls from 20 to 14.
            Assert.Equal(14, Game.Heat(body));
            Assert.Equal(80f, Hp(ally));
            // Neither the ally in the line of fire nor the target at z 250 takes damage.
            Assert.Equal(80f, Hp(far));
            body.inputBank.skill1.down = false;
            Engine.Run(0.5f);
            Assert.True(weapon.IsInMainState());
        }

        [Fact]
        public void BurnThrowsTheExplosiveCanisterAtTheAimPointAndAddsHeat()
        {
            var body = Game.StartWithMELT();
            var weapon = Game.Machine(body, "Weapon");
            // Starting at 85 shows the +10 added by the throw, giving 95.
            Game.SetHeat(body, 85);
            var near = Spawn(0f, 20f);
            var far = Spawn(0f, 45f);
            Tap2(body, 0.5f);
            Assert.IsType<MelTExplosiveGrenade>(weapon.state);
            Engine.Tick(2);
            // Single fails unless exactly one projectile exists, owned by MEL-T and on the Player
            // team.
            var can = Object.FindObjectsOfType<ProjectileController>().Single();
            Assert.Same(body.gameObject, can.owner);
            Assert.Equal(TeamIndex.Player, can.GetComponent<TeamFilter>().teamIndex);
            Assert.Equal(95, Game.Heat(body));
            Assert.True(weapon.IsInMainState());
            Engine.Run(1f);
            // Worked value: 80 - 12 * 2.2 - 12 * 0.5 = 47.6 after the blast and the child's hit;
            // the target at z 45 is outside both.
            Assert.Equal(80f - 12f * 2.2f - 12f * 0.5f, Hp(near), 3); // blast, then the child's
            Assert.Equal(80f, Hp(far));
            // Every projectile is gone one second after the throw.
            Assert.Empty(Object.FindObjectsOfType<ProjectileController>());
        }

        [Fact]
        public void CrushThrowsTheImplosiveCanisterThatPullsEnemiesAndCools()
        {
            var body = Game.StartWithMELT();
            // Swaps the secondary to the CRUSH skill so the tap enters MelTImplosiveGrenade.
            body.skillLocator.secondary.SetBaseSkill(MELTContentPackProvider.skillCrush);
            Game.SetHeat(body, 5);
            var near = Spawn(0f, 20f);
            var pulled = Spawn(0f, 35f);
            var far = Spawn(0f, 50f);
            Tap2(body, 0.5f);
            Assert.IsType<MelTImplosiveGrenade>(Game.Machine(body, "Weapon").state);
            Engine.Run(1f);
            // Heat starting at 5 is expected to read 0 after the throw.
            Assert.Equal(0, Game.Heat(body));
            Assert.True(Hp(near) < 80f);
            // The target at z 35 is pulled below z 34 without damage, while the one at z 50 keeps
            // its exact position.
            Assert.True(pulled.transform.position.z < 34f);
            Assert.Equal(80f, Hp(pulled));
            Assert.Equal(50f, far.transform.position.z);
        }

        [Fact] // overheat starting mid-aim throws early; BURN stops at 100, CRUSH aimed while overheated is not cut
        public void CanistersAreCutShortWhenOverheatStarts()
        {
            var body = Game.StartWithMELT();
            var weapon = Game.Machine(body, "Weapon");
            Game.SetHeat(body, 95);
            body.inputBank.skill2.down = true;
            Engine.Tick(3);
            // Overheat begins while the key is still held three ticks into the aim, which must end
            // the aim with one canister thrown.
            Game.SetHeat(body, 100);
            Engine.Tick(3);
            Assert.True(weapon.IsInMainState());
            Assert.Single(Object.FindObjectsOfType<ProjectileController>());
            Assert.InRange(Game.Heat(body), 97, 100); // +10 capped at 100, drained while overheated
            body.inputBank.skill2.down = false;
            // After 4.5 seconds with the key up, a CRUSH tap must still reach its grenade state
            // rather than being cut.
            Engine.Run(4.5f);
            body.skillLocator.secondary.SetBaseSkill(MELTContentPackProvider.skillCrush);
            Tap2(body, 0.5f);
            Assert.IsType<MelTImplosiveGrenade>(weapon.state);
        }
    }
}
