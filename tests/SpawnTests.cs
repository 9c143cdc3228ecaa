/*
 * Tests MEL-T's emote keys and its spawn and death states through the Body state machine. The
 * emote test checks the emote states, crosshair visibility and the AimPitch animator layer, and
 * shows that movement or skill input ends an emote. The spawn tests compare the first-stage pod
 * entrance, with its invisibility and invincibility timing, against the teleporter spawn used on a
 * later stage and by a monster-team MEL-T. The death test checks which model effects run after
 * lethal damage.
 */
using EntityStates;
using MELTExample;
using MELTPlugin.States;
using MELTPlugin.States.Emotes;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MELT.Tests
{
    public class SpawnTests
    {
        /// <summary>
        /// Animator on the body's model transform, used for layer weights.
        /// </summary>
        static Animator Model(CharacterBody body) => body.modelLocator.modelTransform.GetComponent<Animator>();
        /// <summary>
        /// Weight of the AimPitch layer; the emote test expects 0 while pointing and 1 back in the
        /// main state.
        /// </summary>
        static float AimPitch(CharacterBody body) => Model(body).GetLayerWeight(Model(body).GetLayerIndex("AimPitch"));
        /// <summary>
        /// Reads the enabled flag on the Image of the first HUD's current crosshair.
        /// </summary>
        static bool CrosshairShown() => Object.FindObjectOfType<HUD>().currentCrosshair.GetComponent<Image>().enabled;

        [Fact]
        public void EmoteKeysStartPointDownAndSitAndInputEndsThem()
        {
            var body = Game.StartWithMELT();
            var machine = Game.Machine(body, "Body");
            // The 1 key is expected to start PointDown within two ticks.
            Input.PressKey(KeyCode.Alpha1);
            Engine.Tick(2);
            Assert.IsType<PointDown>(machine.state);
            Assert.True(body.hideCrosshair);
            Assert.False(CrosshairShown());
            Assert.Equal(0f, AimPitch(body));
            // Any move input ends the emote and restores crosshair and aim pitch.
            body.inputBank.moveVector = Vector3.forward;
            Engine.Tick(2);
            Assert.IsType<GenericCharacterMain>(machine.state);
            Assert.True(CrosshairShown());
            Assert.Equal(1f, AimPitch(body));
            body.inputBank.moveVector = Vector3.zero;
            Engine.Tick(30);
            Input.PressKey(KeyCode.Alpha2);
            Engine.Tick(2);
            Assert.IsType<Sit>(machine.state);
            // Pressing the secondary skill ends Sit just as movement ends PointDown.
            body.inputBank.skill2.down = true;
            Engine.Tick(2);
            Assert.IsType<GenericCharacterMain>(machine.state);
            Assert.False(body.hideCrosshair);
        }

        [Fact] // no emote in the air
        public void EmoteKeyInTheAirDoesNothing()
        {
            var body = Game.StartWithMELT();
            // Jump is held for three ticks so the body is airborne when the emote key arrives.
            body.inputBank.jump.down = true;
            Engine.Tick(3);
            body.inputBank.jump.down = false;
            Input.PressKey(KeyCode.Alpha1);
            Engine.Tick(1);
            Assert.IsType<GenericCharacterMain>(Game.Machine(body, "Body").state);
            Assert.False(body.hideCrosshair);
        }

        [Fact]
        public void PodEntranceThenLethalDamageGivesTheDeathState()
        {
            // Starting a run on golemplains, rather than through StartWithMELT, is what makes the
            // first-stage pod entrance run.
            Game.Load();
            var body = Host.StartRun("golemplains").GetBody();
            var machine = Game.Machine(body, "Body");
            var model = body.modelLocator.modelTransform.GetComponent<CharacterModel>();
            Assert.IsType<MELTSpawnState>(machine.state);
            Assert.True(body.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            // The model stays hidden until between 1.45 and 1.55 seconds, and the VoidDeathEffect
            // appears in that same window.
            Assert.Equal(1, model.invisibilityCount);
            Engine.Run(1.45f);
            Assert.Equal(1, model.invisibilityCount);
            Assert.Null(GameObject.Find("VoidDeathEffect(Clone)"));
            Engine.Run(0.1f);
            Assert.Equal(0, model.invisibilityCount);
            Assert.NotNull(GameObject.Find("VoidDeathEffect(Clone)"));
            // The spawn state and its hidden invincibility last until somewhere between 5.85 and
            // 6.05 seconds in total.
            Engine.Run(4.3f);
            Assert.IsType<MELTSpawnState>(machine.state);
            Assert.True(body.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            Engine.Run(0.2f);
            Assert.IsType<GenericCharacterMain>(machine.state);
            Assert.False(body.HasBuff(RoR2Content.Buffs.HiddenInvincibility));

            // 100000 damage at the core position is enough to kill, so the next tick must enter
            // MELTDeathState.
            body.healthComponent.TakeDamage(new DamageInfo { damage = 100000f, position = body.corePosition });
            Engine.Tick(1);
            Assert.IsType<MELTDeathState>(machine.state);
            var locator = body.modelLocator.modelTransform.GetComponent<ChildLocator>();
            // On death both trails stop emitting while the overheat particles keep going.
            Assert.False(locator.FindChild("RedTrail").GetComponent<TrailRenderer>().emitting);
            Assert.False(locator.FindChild("BlueTrail").GetComponent<ParticleSystem>().isEmitting);
            Assert.True(locator.FindChild("OverheatParticle").GetComponent<ParticleSystem>().isEmitting);
            bool on = false, off = false;
            // Over 60 ticks the shield must at some point read exactly 1 and at another exactly 0,
            // so it alternates.
            for (int i = 0; i < 60; i++) { Engine.Tick(1); on |= body.healthComponent.shield == 1f; off |= body.healthComponent.shield == 0f; }
            Assert.True(on && off);
        }

        [Fact] // no pod on later stages, nor for a monster-team MEL-T
        public void ElsewhereTheSpawnGoesThroughTheTeleporterState()
        {
            var body = Game.StartWithMELT();
            // A MELTMonsterMaster spawn uses SpawnTeleporterState even on the pod stage.
            var monster = Host.SpawnMonster("MELTMonsterMaster", new Vector3(10f, 0f, 0f));
            Engine.Tick(1);
            Assert.IsType<SpawnTeleporterState>(Game.Machine(monster, "Body").state);
            // Advancing to blackbeach replaces the body, and the new one spawns by teleporter
            // without invincibility.
            Run.instance.AdvanceStage(SceneCatalog.GetSceneDefFromSceneName("blackbeach"));
            Engine.Tick(2);
            var next = body.master.GetBody();
            Assert.NotSame(body, next);
            Assert.False(Stage.instance.usePod);
            Assert.IsType<SpawnTeleporterState>(Game.Machine(next, "Body").state);
            Assert.False(next.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
        }
    }
}
