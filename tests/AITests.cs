using System.Collections.Generic;
using MELTExample;
using MELTPlugin;
using MELTPlugin.States;
using RoR2;
using UnityEngine;
using Xunit;

namespace MELT.Tests
{
    public class AITests
    {
        /// <summary>
        /// Spawns 6 m in front of the player and ticks once: the AI has its target while the
        /// monster is still in its spawn state, and the retool check relies on this single tick.
        /// </summary>
        static (CharacterBody monster, MELTAI ai) SpawnNearPlayer(string master = "MELTMonsterMaster")
        {
            var player = Game.StartWithMELT("golemplains");
            var monster = Host.SpawnMonster(master, player.transform.position + new Vector3(0f, 0f, 6f));
            Engine.Tick(1); // the AI has found the player; the monster is still in its spawn state
            return (monster, monster.master.GetComponent<MELTAI>());
        }
        /// <summary>
        /// Reads the driver the AI last chose. It does not run a fresh evaluation.
        /// </summary>
        static string Driver(MELTAI ai) => ai.skillDriverEvaluation.dominantSkillDriver.customName;

        [Theory] // from its own spawn, at heat 0 it retools on the press held through its spawn state, dashes in, hurts the player and heats up
        [InlineData("MELTMonsterMaster"), InlineData("MELTMonsterInvaderMaster")]
        public void MonsterFromItsOwnSpawnUsesItsSkillsOnThePlayer(string master)
        {
            var (monster, ai) = SpawnNearPlayer(master);
            var player = Host.localUser.cachedBody;
            Assert.Equal("Retool", Driver(ai));
            Engine.Run(2.2f);
            Assert.Same(MELTContentPackProvider.skillLaser, monster.skillLocator.primary.skillDef);
            Assert.Equal("Dash", Driver(ai));
            Assert.IsType<MelTDashVent>(Game.Machine(monster, "Body").state);
            Engine.Run(7.5f);
            Assert.True(player.healthComponent.health < player.healthComponent.fullHealth);
            Assert.True(Game.Heat(monster) > 0);
        }

        [Fact] // retool counts at or past its bounds (15, 95), a heat driver only within its range (Dash 0..60)
        public void DriversCountOnlyAtTheirHeatBounds()
        {
            var (monster, ai) = SpawnNearPlayer("MELTMonsterInvaderMaster");
            var winners = new List<string>();
            // Each bound is paired with its neighbour: 15 and 95 are where retool starts counting,
            // and 60/61 is the top edge of Dash's range.
            foreach (var heat in new[] { 15, 16, 60, 61, 94, 95 })
            {
                Game.SetHeat(monster, heat);
                // Evaluated directly, without ticking, so the AI cannot act and change the heat
                // between values.
                winners.Add(ai.EvaluateSkillDrivers().dominantSkillDriver.customName);
            }
            Assert.Equal(new[] { "Retool", "Dash", "Dash", "Primary", "Primary", "Retool" }, winners);
        }

        [Fact] // a body without MELTComponent is warned about and its drivers evaluated without heat gates (Primary past 100)
        public void BodyWithoutMELTComponentIsWarnedAndEvaluatedAsUsual()
        {
            var warnings = new List<string>();
            Application.LogCallback log = (m, s, t) => { if (t == LogType.Warning) warnings.Add(m); };
            var player = Game.StartWithMELT();
            var master = Object.Instantiate(MasterCatalog.FindMasterPrefab("MELTMonsterMaster")).GetComponent<CharacterMaster>();
            // Keeps the MELT master and its AI but gives it the Commando body, which has no
            // MELTComponent.
            master.bodyPrefab = MasterCatalog.FindMasterPrefab("CommandoMonsterMaster").GetComponent<CharacterMaster>().bodyPrefab;
            var commando = master.SpawnBody(player.transform.position + new Vector3(0f, 0f, 8f), Quaternion.identity);
            // 101 heat is outside every heat range, so Primary can win only if the heat gates are
            // skipped.
            Game.SetHeat(commando, 101);
            // Attached only around the ticks and removed in finally, so a failing tick does not
            // leave the listener on for later tests.
            Application.logMessageReceived += log;
            try { Engine.Tick(12); }
            finally { Application.logMessageReceived -= log; }
            Assert.Equal("Primary", Driver(master.GetComponent<MELTAI>()));
            Assert.True(commando.inputBank.skill1.down);
            Assert.Contains("[MELT] MELTAI: Failed to locate MELTComponent of associated CharacterBody!", warnings);
        }
    }
}
