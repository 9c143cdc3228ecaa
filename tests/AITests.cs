using System.Collections.Generic;
using MELTExample;
using MELTPlugin;
using RoR2;
using UnityEngine;
using Xunit;

namespace MELT.Tests
{
    public class AITests
    {
        static (CharacterBody monster, MELTAI ai) SpawnNearPlayer(string master = "MELTMonsterMaster")
        {
            var player = Game.StartWithMELT();
            var monster = Host.SpawnMonster(master, player.transform.position + new Vector3(0f, 0f, 8f));
            Engine.Run(2.5f); // past its spawn state
            return (monster, monster.master.GetComponent<MELTAI>());
        }
        static string Driver(MELTAI ai) => ai.skillDriverEvaluation.dominantSkillDriver.customName;

        [Fact] // J19
        public void HeatPicksTheDriverThatPressesItsSkill()
        {
            var (monster, ai) = SpawnNearPlayer();
            var bank = monster.inputBank;
            Game.SetHeat(monster, 10);
            Engine.Tick(12);
            Assert.Equal("Retool", Driver(ai));
            Assert.True(bank.skill4.down);
            Game.SetHeat(monster, 50);
            Engine.Tick(12);
            Assert.Equal("Dash", Driver(ai));
            Assert.True(bank.skill3.down && !bank.skill4.down);
            Game.SetHeat(monster, 96);
            Engine.Tick(12);
            Assert.Equal("Retool", Driver(ai));
            Assert.True(bank.skill4.down && !bank.skill3.down);
            Engine.Run(0.3f);
            Assert.Same(MELTContentPackProvider.skillLaser, monster.skillLocator.primary.skillDef);
        }

        [Fact] // J19: retool counts at or past its bounds (15, 95), a heat driver only within its range (Dash 0..60)
        public void DriversCountOnlyAtTheirHeatBounds()
        {
            var (monster, ai) = SpawnNearPlayer("MELTMonsterInvaderMaster");
            var winners = new List<string>();
            foreach (var heat in new[] { 15, 16, 60, 61, 94, 95 })
            {
                Game.SetHeat(monster, heat);
                winners.Add(ai.EvaluateSkillDrivers().dominantSkillDriver.customName);
            }
            Assert.Equal(new[] { "Retool", "Dash", "Dash", "Primary", "Primary", "Retool" }, winners);
        }

        [Fact] // J19: a body without MELTComponent is warned about and its drivers evaluated without heat gates (Primary past 100)
        public void BodyWithoutMELTComponentIsWarnedAndEvaluatedAsUsual()
        {
            var warnings = new List<string>();
            Application.LogCallback log = (m, s, t) => { if (t == LogType.Warning) warnings.Add(m); };
            var player = Game.StartWithMELT();
            var master = Object.Instantiate(MasterCatalog.FindMasterPrefab("MELTMonsterMaster")).GetComponent<CharacterMaster>();
            master.bodyPrefab = MasterCatalog.FindMasterPrefab("CommandoMonsterMaster").GetComponent<CharacterMaster>().bodyPrefab;
            var commando = master.SpawnBody(player.transform.position + new Vector3(0f, 0f, 8f), Quaternion.identity);
            Game.SetHeat(commando, 101);
            Application.logMessageReceived += log;
            try { Engine.Tick(12); }
            finally { Application.logMessageReceived -= log; }
            Assert.Equal("Primary", Driver(master.GetComponent<MELTAI>()));
            Assert.True(commando.inputBank.skill1.down);
            Assert.Contains("[MELT] MELTAI: Failed to locate MELTComponent of associated CharacterBody!", warnings);
        }
    }
}
