using System.Collections.Generic;
using EntityStates;
using EntityStates.Toolbot;
using MELTExample;
using MELTPlugin;
using MELTPlugin.States;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using Xunit;

namespace MELT.Tests
{
    public class DashTests
    {
        public DashTests() => Game.Load(); // the skill defs exist once the plug-in is loaded
        static BuffIndex ArmorBoost => BuffCatalog.FindBuffIndex("ArmorBoost");
        static EntityState State(CharacterBody b) => Game.Machine(b, "Body").state;
        static bool Trail(CharacterBody b, string name) => b.GetComponent<MELTComponent>().childLocator.FindChild(name).GetComponent<TrailRenderer>().emitting;

        // ticks until the victim is hit; returns the push along z that the hit gave it
        static float NextHit(CharacterBody victim)
        {
            float health = victim.healthComponent.health, speed = 0f;
            // Speed is read before each tick, so on exit it holds the velocity from the step
            // before the hit and the difference is the hit's push alone. This never returns if the
            // victim takes no damage.
            while (victim.healthComponent.health == health) { speed = victim.characterMotor.velocity.z; Engine.Tick(1); }
            return victim.characterMotor.velocity.z - speed;
        }

        /// <summary>
        /// A null skill keeps the default utility, the overdrive dash. The forward move vector
        /// gives every dash a direction.
        /// </summary>
        static CharacterBody Start(SkillDef skill, int heat)
        {
            var body = Game.StartWithMELT();
            if (skill != null) body.skillLocator.utility.SetBaseSkill(skill);
            Game.SetHeat(body, heat);
            body.inputBank.moveVector = Vector3.forward;
            return body;
        }

        static void Press(CharacterBody body)
        {
            // Held for one tick only, so later ticks do not see the utility still pressed.
            body.inputBank.skill3.down = true;
            Engine.Tick(1);
            body.inputBank.skill3.down = false;
            Engine.Tick(1); // the machine enters the dash on its next step
        }

        // one step moves by root motion (multiplier x move speed) plus the motor's own velocity
        static void AssertStep(CharacterBody body, float multiplier, Vector3 direction)
        {
            var p = body.transform.position;
            float speed = body.moveSpeed;
            Engine.Tick(1);
            // Assumes one tick is 1/60 s. For example, multiplier 2.5 at move speed 7 gives about
            // 0.292 m of root motion per tick, compared to 3 decimals.
            Assert.Equal(multiplier * speed / 60f + Vector3.Dot(body.characterMotor.velocity, direction) / 60f, Vector3.Dot(body.transform.position - p, direction), 3);
        }

        [Fact]
        public void OverdriveDashesInTheInputDirectionHitsAndIsStoppedByAHeavyEnemy()
        {
            var body = Start(null, 0);
            body.inputBank.moveVector = Vector3.right; // aim stays forward: the dash follows the input
            var beetle = Host.SpawnMonster("BeetleMaster", new Vector3(5f, 0f, 0f));
            var golem = Host.SpawnMonster("GolemMaster", new Vector3(16f, 0f, 0f));
            Press(body);
            Assert.IsType<MelTDashOverclock>(State(body));
            Assert.True(body.HasBuff(ArmorBoost) && Trail(body, "WheelTrail.L") && !Trail(body, "WheelTrail2.L"));
            AssertStep(body, 2.5f, Vector3.right);
            float expected = 0f;
            // Recomputed every tick so the expectation uses damage and speed from the tick of the
            // hit: 4x damage scaled by moveSpeed/baseMoveSpeed. For example, damage 12 at 1.5x
            // base speed gives 72.
            while (beetle.healthComponent.health == 80f) { expected = body.damage * 4f * body.moveSpeed / body.baseMoveSpeed; Engine.Tick(1); }
            Assert.Equal(80f - expected, beetle.healthComponent.health, 2);
            while (State(body) is MelTDashOverclock) Engine.Tick(1);
            Assert.IsType<ToolbotDashImpact>(State(body));
            Assert.True(golem.healthComponent.health < golem.maxHealth);
            Assert.Equal(80f - expected, beetle.healthComponent.health, 2); // hit once only
            int heat = Game.Heat(body);
            Assert.InRange(heat, 2, 25); // about one per 0.1 s, not topped up to 30 when interrupted
            Assert.False(body.HasBuff(ArmorBoost) || Trail(body, "WheelTrail.L"));
            Engine.Run(1f);
            // A second later heat is unchanged, so no rest of 30 is added after an interrupted
            // dash.
            Assert.Equal((true, heat), (State(body) is GenericCharacterMain, Game.Heat(body)));
        }

        [Fact]
        public void OverdriveHeatAndOverdriveThreshold()
        {
            // a full dash: +1 heat per 0.1 s, then the rest of 30 at the end
            var body = Start(null, 0);
            Press(body);
            Engine.Run(1f);
            // After 1 s at about +1 per 0.1 s, the range allows for the ticks spent on the press.
            Assert.InRange(Game.Heat(body), 8, 10);
            Engine.Run(2.1f);
            Assert.Equal((true, 30), (State(body) is GenericCharacterMain, Game.Heat(body)));

            // 69 heat: a heavy enemy stops it; 70: overdrive pushes it and hits it again at each heat step
            foreach (int start in new[] { 69, 70 })
            {
                body = Start(null, start);
                var golem = Host.SpawnMonster("GolemMaster", new Vector3(0f, 0f, 6f));
                Press(body);
                Assert.Equal(start >= 70, Trail(body, "WheelTrail2.R"));
                float health = golem.healthComponent.health;
                Engine.Run(0.5f);
                Assert.Equal(start >= 70, State(body) is MelTDashOverclock);
                // Pushed past its spawn at z 6, and it lost more than two hits' worth of 4x
                // damage.
                if (start >= 70) Assert.True(golem.transform.position.z > 6.2f && health - golem.healthComponent.health > 2f * body.damage * 4f);
            }

            // each overdrive hit pushes the enemy once, not once more for every earlier hit
            body = Start(null, 70);
            var pushed = Host.SpawnMonster("GolemMaster", new Vector3(0f, 0f, 6f));
            Press(body);
            var pushes = new[] { NextHit(pushed), NextHit(pushed), NextHit(pushed) };
            // If pushes stacked, the third hit would push about three times as hard as the first.
            Assert.Equal(pushes[0], pushes[2], 1);

            // started in the air it is overdrive too, when hot; the trails show once it lands
            body = Start(null, 75);
            // Four metres up, so the dash starts airborne.
            body.transform.position = new Vector3(0f, 4f, 0f);
            Press(body);
            Assert.False(Trail(body, "WheelTrail.R") || Trail(body, "WheelTrail2.R"));
            Engine.Run(1f);
            Assert.True(Trail(body, "WheelTrail.R") && Trail(body, "WheelTrail2.R"));

            // overheated mid-dash: no more heat, and no rest at the end
            body = Start(null, 80);
            Press(body);
            int before = 0;
            // Holds the heat at the last dash tick. The end of the dash must not raise it.
            while (State(body) is MelTDashOverclock) { before = Game.Heat(body); Engine.Tick(1); }
            Assert.True(body.HasBuff(MELTContentPackProvider.buffDefOverHeat) && Game.Heat(body) <= before);
        }

        [Fact]
        public void VentPullsEnemiesAndVentsHeat()
        {
            var body = Start(MELTContentPackProvider.skillVent, 50);
            var beetle = Host.SpawnMonster("BeetleMaster", new Vector3(8f, 0f, 0f));
            Press(body);
            Assert.IsType<MelTDashVent>(State(body));
            AssertStep(body, 2f, Vector3.forward);
            Input.PressKey(KeyCode.Alpha1); // an emote does not cut the dash short
            Engine.Run(0.5f);
            Assert.IsType<MelTDashVent>(State(body));
            Assert.True(beetle.transform.position.x < 7.5f); // pulled toward MEL-T
            // 50 down to 44..46 over about 0.5 s, roughly one heat vented per 0.1 s.
            Assert.InRange(Game.Heat(body), 44, 46);
            Engine.Run(2.6f);
            Assert.False(State(body) is MelTDashVent || body.HasBuff(ArmorBoost));
            // The full vent dash takes 30 off the starting 50.
            Assert.Equal(20, Game.Heat(body));

            body = Start(MELTContentPackProvider.skillVent, 10);
            Press(body);
            Engine.Run(3.1f);
            Assert.Equal(0, Game.Heat(body)); // stops at 0
        }

        [Fact]
        public void VentJumpPullsBlastsAndLaunches()
        {
            var body = Start(MELTContentPackProvider.skillVent, 50);
            Press(body);
            Engine.Run(0.5f);
            // Rent then return puts a known list in the pool. The last check expects this same
            // instance to come back, showing the jump's pull returned what it took.
            var pooled = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
            HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(pooled);
            var near = Host.SpawnMonster("BeetleMaster", body.transform.position + new Vector3(4f, 0f, 0f));
            var mid = Host.SpawnMonster("BeetleMaster", body.transform.position + new Vector3(15f, 0f, 0f));
            int heat = Game.Heat(body);
            // Damage is raised to 3x base, so 200% of it is 6x base. That is the top of the range
            // checked below, with falloff allowed down to 2x.
            On.RoR2.CharacterBody.hook_RecalculateStats levelled = (orig, self) => { orig(self); self.damage = 3f * self.baseDamage; };
            On.RoR2.CharacterBody.RecalculateStats += levelled; // as at a higher level
            body.RecalculateStats();
            body.inputBank.jump.down = true;
            Engine.Tick(3); // dash -> MELTVentJump -> main
            body.inputBank.jump.down = false;
            On.RoR2.CharacterBody.RecalculateStats -= levelled;
            Assert.IsType<GenericCharacterMain>(State(body));
            Assert.True(body.characterMotor.velocity.y > 40f && body.transform.position.y > 0f); // launched upward
            Assert.InRange(80f - near.healthComponent.health, 2f * body.baseDamage, 6f * body.baseDamage); // 200% of its damage, less the falloff
            Assert.Equal(80f, mid.healthComponent.health); // beyond the 10 m blast
            Assert.True(mid.characterMotor.velocity.x < 0f); // but within the 20 m pull
            Assert.Equal(heat - 30 + 5, Game.Heat(body), 1f); // the rest of 30 vented
            Assert.Same(pooled, HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection()); // the jump's pull gave its list back
        }

        [Fact]
        public void CareenHitsRepeatedlyWithRecoil()
        {
            var body = Start(MELTContentPackProvider.skillCareen, 0);
            var golem = Host.SpawnMonster("GolemMaster", new Vector3(0f, 0f, 5f));
            Press(body);
            Assert.IsType<MelTDashCareen>(State(body));
            AssertStep(body, 3f, Vector3.forward);
            float health = body.healthComponent.combinedHealth;
            NextHit(golem);
            // Each hit costs 1/75 of combined health; for example, 150 becomes 148.
            Assert.Equal(health * 74f / 75f, body.healthComponent.combinedHealth, 2);
            Assert.True(golem.characterMotor.velocity.z > 0.5f); // pushed (mass x 2), beyond the hit's own push
            health = body.healthComponent.combinedHealth;
            NextHit(golem);
            Assert.Equal(health * 74f / 75f, body.healthComponent.combinedHealth, 2); // the recoil again, once
            Engine.Run(0.2f);
            Assert.IsType<MelTDashCareen>(State(body)); // a heavy enemy does not stop it
            Assert.True(golem.healthComponent.health < golem.maxHealth - 2f * body.damage * 4f);
            Engine.Run(0.6f);
            Assert.InRange(Game.Heat(body), 7, 10);
            Engine.Run(1.6f);
            Assert.IsType<GenericCharacterMain>(State(body));
            Assert.InRange(Game.Heat(body), 15, 19); // no rest at the end

            // heat stops at 99: no overheat from careening
            body = Start(MELTContentPackProvider.skillCareen, 95);
            Host.SpawnMonster("GolemMaster", new Vector3(0f, 0f, 5f));
            Press(body);
            Engine.Run(2.5f);
            Assert.False(body.HasBuff(MELTContentPackProvider.buffDefOverHeat));
            Assert.Equal(99, Game.Heat(body));
        }
    }
}
