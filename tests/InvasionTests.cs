/*
 * Covers the invasion event and the unlocks tied to it. The first test uses the broken robot on
 * one stage, follows the move to another stage and checks the renegade that spawns there,
 * including how a map zone treats it. It resets the static spawn position and tablet flag in
 * finally, so later tests start clean. The unlock tests run under AsFreshUser on a blank profile,
 * end runs in different ways and read the profile's unlockables after each.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using MELTExample;
using MELTPlugin;
using RoR2;
using UnityEngine;
using Xunit;

namespace MELT.Tests
{
    public class InvasionTests
    {
        /// <summary>
        /// A static initializer runs once, so this difficulty is added to the catalog a single time
        /// and reused by every End call that names it.
        /// </summary>
        static readonly DifficultyIndex typhoon = DifficultyCatalog.AddDifficulty(new DifficultyDef(4f, "Typhoon"));

        /// <summary>
        /// Single throws unless exactly one body carries the renegade's name token, so a missing or
        /// duplicate invader fails the test here.
        /// </summary>
        static CharacterBody Renegade() => Object.FindObjectsOfType<CharacterBody>().Single(b => b.baseNameToken == "MELT_INVASION_NAME");

        [Fact]
        public void BrokenRobotTakesPlayersToSirensCallWhereTheRenegadeInvades()
        {
            // Puts the player's spawn about six units from the robot, which sits at (93.13, 2.64,
            // 226.03).
            Stage.playerSpawnPosition = new Vector3(93f, 0f, 220f);
            try
            {
                var body = Game.StartWithMELT("arena");
                var robot = Object.FindObjectsOfType<MELTInteractible>().Single();
                Assert.Equal(new Vector3(93.13f, 2.64f, 226.03f), robot.transform.position);
                Assert.Equal(1f, robot.transform.rotation.y, 3); // a half turn about up, as a unit quaternion
                // A beetle beside the robot, used later to show that the stage change kills nearby
                // enemies.
                var near = Host.SpawnMonster("BeetleMaster", new Vector3(95f, 0f, 224f)).healthComponent;
                var interactor = body.GetComponent<Interactor>() ?? body.gameObject.AddComponent<Interactor>();
                interactor.AttemptInteraction(robot.gameObject);
                Assert.True(Run.instance.GetEventFlag("MELTInvasion"));
                Assert.True(MELTPlugin.MELTPlugin.tabletFixedSession);
                Assert.True(robot.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Exit"));

                Engine.Run(1.5f);
                Assert.True(body);
                Engine.Run(1f);
                // On Unity objects, Assert.True and Assert.False test whether the object still
                // exists. The body survives 1.5 s after the interaction and is gone by 2.5 s.
                Assert.False(body);
                Assert.False(near.alive);
                Assert.False(GameObject.Find("HOLDER: Artifact Formula"));
                Assert.False(robot);
                Engine.Tick(2);
                Assert.Equal("shipgraveyard", Stage.instance.sceneDef.cachedName);
                Assert.Same(MELTPlugin.MELTPlugin.tabletWhole, GameObject.Find("ArtifactFormulaDisplayCarvedLeft").transform.GetChild(10).GetComponent<MeshCollider>().sharedMesh);
                Assert.False(Run.instance.GetEventFlag("MELTInvasion"));
                Assert.True(Run.instance.GetEventFlag("MELTInvasionActivated"));
                Assert.Contains(Language.GetString("EVENT_MELT_INVADE"), Chat.readOnlyLog);
                var renegade = Renegade();
                Assert.Equal(1, renegade.inventory.GetItemCount(RoR2Content.Items.UseAmbientLevel));
                // Apart from the one UseAmbientLevel, the renegade's stacks across every other
                // item def add up to six.
                Assert.Equal(6, ItemCatalog.allItemDefs.Where(i => i != RoR2Content.Items.UseAmbientLevel).Sum(i => renegade.inventory.GetItemCount(i)));
                Assert.True(Host.localUser.cachedBody);

                var zone = new GameObject("MapZone");
                zone.transform.position = new Vector3(0f, -100f, 0f);
                // The trigger box is centred at y = -100 and is 100 tall, so it spans y = -150 to
                // -50 over 2000 by 2000. Both bodies are then moved to y = -90, inside it.
                zone.AddComponent<BoxCollider>().size = new Vector3(2000f, 100f, 2000f);
                zone.GetComponent<BoxCollider>().isTrigger = true;
                zone.AddComponent<MapZone>();
                var monster = Host.SpawnMonster("BeetleMaster", new Vector3(10f, 0f, 10f)).healthComponent;
                var spawn = renegade.transform.position;
                renegade.transform.position = monster.transform.position = new Vector3(0f, -90f, 0f);
                Engine.Tick(2);
                Assert.False(monster.alive);
                Assert.True(renegade.healthComponent.alive);
                // After two steps the zone has killed the beetle, but the renegade is alive and
                // above the box's top at y = -50.
                Assert.True(renegade.transform.position.y > -50f);
            }
            finally
            {
                Stage.playerSpawnPosition = Vector3.zero;
                MELTPlugin.MELTPlugin.tabletFixedSession = false;
            }
        }

        // The local user signs in anew for the test (its achievements install on a blank profile), then the usual one returns.
        static void AsFreshUser(Action test)
        {
            Game.Load();
            var usual = Host.localUser;
            // The usual user is removed before the fresh one is added, and finally re-adds it from
            // its profile even when the test throws.
            LocalUserManager.RemoveUser(usual);
            Host.localUser = LocalUserManager.AddUser(new UserProfile());
            try { test(); }
            finally { LocalUserManager.RemoveUser(Host.localUser); Host.localUser = LocalUserManager.AddUser(usual.userProfile); }
        }

        static bool Has(UnlockableDef unlockable) => Host.localUser.userProfile.HasUnlockable(unlockable);

        [Fact]
        public void DefeatingTheRenegadeUnlocksMELTAndMonsoonWinUnlocksMastery() => AsFreshUser(() =>
        {
            Host.StartRun("golemplains", DifficultyIndex.Hard);
            Host.SpawnMonster("BeetleMaster", new Vector3(5f, 0f, 5f)).healthComponent.Suicide();
            Assert.False(Has(MELTContentPackProvider.unlockableMELT));
            Host.SpawnMonster("MELTMonsterInvaderMaster", new Vector3(10f, 0f, 10f)).healthComponent.Suicide();
            Assert.True(Has(MELTContentPackProvider.unlockableMELT));
            Assert.False(Has(MELTContentPackProvider.unlockableMastery));
            Run.instance.BeginGameOver(RoR2Content.GameEndings.MainEnding);
            Assert.True(Has(MELTContentPackProvider.unlockableMastery));
            Assert.False(Has(MELTContentPackProvider.unlockableGrandMastery));
        });

        [Fact] // only MEL-T's wins and obliterations count, Monsoon for mastery, above it for grand mastery
        public void MasteryNeedsMELTAWinOrObliterationAndTheDifficulty() => AsFreshUser(() =>
        {
            void End(DifficultyIndex difficulty, GameEndingDef ending, bool asMELT = true)
            {
                Host.StartRun("golemplains", difficulty);
                // Swapping the local user's cached master for a beetle's ends this run for a user
                // who isn't MEL-T.
                if (!asMELT) Host.localUser.cachedMaster = Host.SpawnMonster("BeetleMaster", Vector3.zero).master;
                Run.instance.BeginGameOver(ending);
            }
            // Up to the Hard obliteration, each ending misses one condition: a non-MEL-T win above
            // Hard, a MEL-T win on Normal, and a MEL-T loss on Hard.
            End(typhoon, RoR2Content.GameEndings.MainEnding, asMELT: false);
            End(DifficultyIndex.Normal, RoR2Content.GameEndings.MainEnding);
            End(DifficultyIndex.Hard, RoR2Content.GameEndings.StandardLoss);
            Assert.False(Has(MELTContentPackProvider.unlockableMastery) || Has(MELTContentPackProvider.unlockableGrandMastery));
            End(DifficultyIndex.Hard, RoR2Content.GameEndings.ObliterationEnding);
            Assert.True(Has(MELTContentPackProvider.unlockableMastery));
            Assert.False(Has(MELTContentPackProvider.unlockableGrandMastery));
            End(typhoon, RoR2Content.GameEndings.ObliterationEnding);
            Assert.True(Has(MELTContentPackProvider.unlockableGrandMastery));
            Assert.False(Has(MELTContentPackProvider.unlockableMELT));
        });
    }
}
