using System.Collections.Generic;
using BepInEx.Bootstrap;
using RoR2;
using RoR2.ContentManagement;
using RoR2.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MELTExample
{
    /// <summary>The host's part, as BepInEx and the game do it: load the plug-in, load the content packs,
    /// start a run and a stage, spawn the local player's survivor from its master.</summary>
    public static class Host
    {
        public static LocalUser localUser;

        /// <summary>Loads the plug-in as the chainloader would (the other plug-ins are its list), then the content.</summary>
        public static void Load(params string[] otherPluginIds)
        {
            Chainloader.Start(otherPluginIds, typeof(MELTPlugin.MELTPlugin));
            ContentManager.LoadContentPacks();
            // The game's items that the run drops: their tiers and tags are the host's input.
            RoR2Content.Items.Syringe.tier = ItemTier.Tier1;
            RoR2Content.Items.Hoof.tier = ItemTier.Tier1;
            RoR2Content.Items.Crowbar.tier = ItemTier.Tier1;
            RoR2Content.Items.Bear.tier = ItemTier.Tier1;
            RoR2Content.Items.Bear.tags = new[] { ItemTag.AIBlacklist };
            RoR2Content.Items.Feather.tier = ItemTier.Tier2;
            RoR2Content.Items.Missile.tier = ItemTier.Tier2;
            RoR2Content.Items.Behemoth.tier = ItemTier.Tier3;
            RoR2Content.Items.AlienHead.tier = ItemTier.Tier3;
            RoR2Content.Items.LunarDagger.tier = ItemTier.Lunar;
            RoR2Content.Items.Knurl.tier = ItemTier.Boss;
            RoR2Content.Items.BeetleGland.tier = ItemTier.Boss;
            RoR2Content.Items.BeetleGland.tags = new[] { ItemTag.AIBlacklist };
            SceneManager.activeSceneChanged += (previous, next) => MakeGround();
            localUser = LocalUserManager.AddUser(new UserProfile());
        }

        /// <summary>Each scene's floor: a flat stretch of world at height 0.</summary>
        static void MakeGround()
        {
            var ground = new GameObject("Ground") { layer = LayerIndex.world.intVal };
            ground.transform.position = new Vector3(0f, -1f, 0f);
            ground.AddComponent<BoxCollider>().size = new Vector3(2000f, 2f, 2000f);
        }

        /// <summary>Starts a run on the scene; the local player's master (from MELTMaster) joins it and gets a HUD.</summary>
        public static CharacterMaster StartRun(string sceneName = "golemplains", DifficultyIndex difficulty = DifficultyIndex.Normal, ulong seed = 1)
        {
            foreach (var player in PlayerCharacterMasterController.instances.ToArray()) Object.DestroyImmediate(player.gameObject);
            foreach (var hud in Object.FindObjectsOfType<HUD>()) Object.DestroyImmediate(hud.gameObject);
            Run.StartRun(sceneName, difficulty, seed);
            var master = Object.Instantiate(MasterCatalog.FindMasterPrefab("MELTMaster")).GetComponent<CharacterMaster>();
            master.gameObject.AddComponent<PlayerCharacterMasterController>();
            localUser.cachedMaster = master;
            HUD.Create(master);
            UnityEngine.Random.InitState((int)seed);
            Engine.Tick(2);
            return master;
        }

        /// <summary>A monster of the game (e.g. BeetleMaster, GolemMaster) placed at the position.</summary>
        public static CharacterBody SpawnMonster(string masterName, Vector3 position)
        {
            var master = Object.Instantiate(MasterCatalog.FindMasterPrefab(masterName), position, Quaternion.identity).GetComponent<CharacterMaster>();
            return master.SpawnBody(position, Quaternion.identity);
        }
    }
}
