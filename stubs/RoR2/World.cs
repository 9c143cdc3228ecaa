// Stand-in for Risk of Rain 2's run and world: the run (event flags, drop lists, the treasure rng, stage
// advance, game over), stages and scenes (a stage change unloads the scene and starts the next scene's
// stage and directors), combat directors, map zones, equipment use, pickups, chat, language, the local
// user with its profile and achievements, difficulties.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace RoR2
{
    public class Xoroshiro128Plus
    {
        readonly System.Random rng;
        /// <summary>
        /// The seed's two halves are folded into one int to seed System.Random, so the picks drawn
        /// here differ from the game's xoroshiro128+ sequence for the same seed, though a given
        /// seed still repeats its own picks.
        /// </summary>
        public Xoroshiro128Plus(ulong seed) { rng = new System.Random((int)(seed ^ (seed >> 32))); }
        public T NextElementUniform<T>(List<T> list) => list[rng.Next(list.Count)];
        public T NextElementUniform<T>(T[] array) => array[rng.Next(array.Length)];
    }

    public enum DifficultyIndex { Invalid = -1, Easy, Normal, Hard }

    public class DifficultyDef
    {
        public float scalingValue;
        public string nameToken;
        public DifficultyDef(float scalingValue, string nameToken) { this.scalingValue = scalingValue; this.nameToken = nameToken; }
    }

    public static class DifficultyCatalog
    {
        static readonly List<DifficultyDef> difficultyDefs = new List<DifficultyDef>
        {
            new DifficultyDef(1f, "DIFFICULTY_EASY_NAME"), new DifficultyDef(2f, "DIFFICULTY_NORMAL_NAME"), new DifficultyDef(3f, "DIFFICULTY_HARD_NAME"),
        };
        public static DifficultyDef GetDifficultyDef(DifficultyIndex difficultyIndex) =>
            difficultyIndex >= 0 && (int)difficultyIndex < difficultyDefs.Count ? difficultyDefs[(int)difficultyIndex] : null;
        /// <summary>Host side (as a difficulty mod would): adds a difficulty and returns its index.</summary>
        public static DifficultyIndex AddDifficulty(DifficultyDef def) { difficultyDefs.Add(def); return (DifficultyIndex)(difficultyDefs.Count - 1); }
    }

    public class GameEndingDef : ScriptableObject
    {
        public bool isWin;
    }

    public class RunReport
    {
        public GameEndingDef gameEnding;
    }

    public class Run : MonoBehaviour
    {
        public static Run instance { get; private set; }
        public static event Action<Run, RunReport> onClientGameOverGlobal;
        public DifficultyIndex selectedDifficulty = DifficultyIndex.Normal;
        public int stageClearCount;
        public Xoroshiro128Plus treasureRng = new Xoroshiro128Plus(0);
        public Xoroshiro128Plus stageRng = new Xoroshiro128Plus(1);
        public SceneDef nextStageScene;
        public List<PickupIndex> availableTier1DropList = new List<PickupIndex>();
        public List<PickupIndex> availableTier2DropList = new List<PickupIndex>();
        public List<PickupIndex> availableTier3DropList = new List<PickupIndex>();
        public List<PickupIndex> availableLunarItemDropList = new List<PickupIndex>();
        public List<PickupIndex> availableBossDropList = new List<PickupIndex>();
        readonly HashSet<string> eventFlags = new HashSet<string>();
        public bool isGameOverServer { get; private set; }

        public int participatingPlayerCount => PlayerCharacterMasterController.instances.Count;
        public bool GetEventFlag(string name) => eventFlags.Contains(name);
        public void SetEventFlag(string name) => eventFlags.Add(name);
        public void ResetEventFlag(string name) => eventFlags.Remove(name);

        private void OnDestroy() { if (instance == this) instance = null; }

        /// <summary>Host side: starts a run on the given first scene (as the game's lobby does).</summary>
        public static Run StartRun(string firstSceneName, DifficultyIndex difficulty = DifficultyIndex.Normal, ulong seed = 0)
        {
            if (instance) DestroyImmediate(instance.gameObject);
            if (Stage.instance) DestroyImmediate(Stage.instance.gameObject); // the last run's stage ends with it: a new run's first stage is its first
            var go = new GameObject("Run");
            DontDestroyOnLoad(go);
            var run = go.AddComponent<Run>();
            instance = run;
            run.selectedDifficulty = difficulty;
            run.treasureRng = new Xoroshiro128Plus(seed);
            run.stageRng = new Xoroshiro128Plus(seed + 1);
            run.BuildDropTable();
            run.AdvanceStage(SceneCatalog.GetSceneDefFromSceneName(firstSceneName));
            return run;
        }

        void BuildDropTable()
        {
            foreach (var def in ItemCatalog.allItemDefs)
            {
                var list = def.tier switch
                {
                    ItemTier.Tier1 => availableTier1DropList, ItemTier.Tier2 => availableTier2DropList, ItemTier.Tier3 => availableTier3DropList,
                    ItemTier.Lunar => availableLunarItemDropList, ItemTier.Boss => availableBossDropList, _ => null,
                };
                list?.Add(PickupCatalog.FindPickupIndex(def.itemIndex));
            }
        }

        /// <summary>Unloads the current scene and loads the next: its stage and directors start with the next frame.</summary>
        public void AdvanceStage(SceneDef nextScene)
        {
            if (Stage.instance && Stage.instance.sceneDef && Stage.instance.sceneDef.sceneType == SceneType.Stage) stageClearCount++;
            SceneManager.LoadScene(nextScene.cachedName);
            var destinations = nextScene.destinations.Where(d => d).ToArray();
            nextStageScene = destinations.Length > 0 ? stageRng.NextElementUniform(destinations) : nextScene;
            var stageObject = new GameObject("Stage");
            var stage = stageObject.AddComponent<Stage>();
            stage.sceneDef = nextScene;
            stage.usePod = stageClearCount == 0 && nextScene.sceneType == SceneType.Stage;
            new GameObject("Director").AddComponent<SceneDirector>();
        }

        /// <summary>Ends the run with the ending; every client hears of it.</summary>
        public void BeginGameOver(GameEndingDef gameEndingDef)
        {
            if (isGameOverServer) return;
            isGameOverServer = true;
            onClientGameOverGlobal?.Invoke(this, new RunReport { gameEnding = gameEndingDef });
        }
    }

    public enum SceneType { Invalid = -1, Menu, Stage, Cutscene, Intermission, Lobby, UntitledScene }

    public class SceneDef : ScriptableObject
    {
        public string cachedName;
        public string baseSceneNameOverride;
        public SceneType sceneType = SceneType.Stage;
        public string nameToken;
        public SceneDef[] destinations = new SceneDef[0];
    }

    public static class SceneCatalog
    {
        public static SceneDef GetSceneDefFromSceneName(string sceneName) =>
            AssetBundle.Game.LoadAllAssets<SceneDef>().FirstOrDefault(s => s.cachedName == sceneName);
    }

    public class Stage : MonoBehaviour
    {
        public static Stage instance { get; private set; }
        public static event Action<Stage> onStageStartGlobal;
        public SceneDef sceneDef;
        public bool usePod;
        public static Vector3 playerSpawnPosition = Vector3.zero;

        private void Awake() => instance = this;
        private void OnDestroy() { if (instance == this) instance = null; }
        private void Start()
        {
            onStageStartGlobal?.Invoke(this);
            if (!NetworkServer.active) return;
            foreach (var player in PlayerCharacterMasterController.instances.ToArray())
                if (player.master && !player.master.GetBodyObject()) player.master.SpawnBody(playerSpawnPosition, Quaternion.identity);
        }

        /// <summary>Advances to the scene at the end of this frame.</summary>
        public void BeginAdvanceStage(SceneDef destinationStage)
        {
            if (!destinationStage) return;
            Engine.endOfFrame.Add(() => { if (Run.instance) Run.instance.AdvanceStage(destinationStage); });
        }
    }

    public class SceneDirector : MonoBehaviour
    {
        private void Start() => global::On.RoR2.SceneDirector.InvokeStart(this, _ => { });
    }

    public class CombatDirector : MonoBehaviour
    {
        [Serializable] public class OnSpawnedServer : UnityEvent<GameObject> { }
        public OnSpawnedServer onSpawnedServer = new OnSpawnedServer();
        private void Awake() => global::On.RoR2.CombatDirector.InvokeAwake(this, _ => { });

        /// <summary>Spawns a monster from its master prefab at the position, then tells the listeners.</summary>
        public GameObject Spawn(GameObject masterPrefab, Vector3 position)
        {
            var masterObject = Instantiate(masterPrefab, position, Quaternion.identity);
            var master = masterObject.GetComponent<CharacterMaster>();
            master.teamIndex = TeamIndex.Monster;
            NetworkServer.Spawn(masterObject);
            master.SpawnBody(position, Quaternion.identity);
            onSpawnedServer.Invoke(masterObject);
            return masterObject;
        }
    }

    /// <summary>An out-of-bounds zone: a body that enters it is teleported back if a player's, else killed.</summary>
    public class MapZone : MonoBehaviour
    {
        readonly HashSet<Collider> inside = new HashSet<Collider>();
        private void FixedUpdate()
        {
            var zone = GetComponent<Collider>();
            if (!zone) return;
            foreach (var body in Engine.AllSceneComponents().OfType<CharacterBody>().ToArray())
            {
                var c = body.GetComponent<Collider>();
                if (!c) continue;
                // Entry is tested on the body's origin point once per physics step, not on its
                // collider's shape as Unity trigger events are, so a body counts as inside only
                // once its origin crosses into the zone.
                bool now = zone.Overlaps(body.transform.position, 0.01f);
                if (now && inside.Add(c)) TryZoneStart(c);
                else if (!now) inside.Remove(c);
            }
        }
        void TryZoneStart(Collider other) => global::On.RoR2.MapZone.InvokeTryZoneStart(this, other, TryZoneStartOrig);
        void TryZoneStartOrig(MapZone self, Collider other)
        {
            var body = other.GetComponent<CharacterBody>();
            if (!body) return;
            if (body.isPlayerControlled) TeleportBody(body);
            else if (body.healthComponent) body.healthComponent.Suicide(gameObject, gameObject, DamageType.VoidDeath);
        }
        public void TeleportBody(CharacterBody characterBody)
        {
            // The body goes back to its spawnPosition here, whereas the game moves it to a ground
            // node near where it fell.
            characterBody.transform.position = characterBody.spawnPosition;
            if (characterBody.characterMotor) characterBody.characterMotor.velocity = Vector3.zero;
            inside.Remove(characterBody.GetComponent<Collider>());
        }
    }

    public class EquipmentSlot : MonoBehaviour
    {
        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public Inventory inventory => characterBody ? characterBody.inventory : null;
        public EquipmentIndex equipmentIndex => inventory ? inventory.currentEquipmentIndex : EquipmentIndex.None;
        public Ray GetAimRay() { var bank = GetComponent<InputBankTest>(); return bank ? bank.GetAimRay() : new Ray(transform.position, transform.forward); }

        /// <summary>Uses the equipment held in the active slot.</summary>
        public bool ExecuteIfReady()
        {
            // No stock or cooldown is checked or spent, so every press runs the action; the game's
            // ExecuteIfReady needs a charge first.
            var def = EquipmentCatalog.GetEquipmentDef(equipmentIndex);
            return def && PerformEquipmentAction(def);
        }
        private void FixedUpdate()
        {
            var bank = GetComponent<InputBankTest>();
            if (bank && bank.activateEquipment.justPressed) ExecuteIfReady();
        }
        /// <summary>
        /// Unless a hook handles it, the action gives false for every equipment, whereas the game's
        /// own method carries out each equipment's effect.
        /// </summary>
        bool PerformEquipmentAction(EquipmentDef equipmentDef) => global::On.RoR2.EquipmentSlot.InvokePerformEquipmentAction(this, equipmentDef, (self, def) => false);
    }

    public struct PickupIndex : IEquatable<PickupIndex>
    {
        public int value;
        public PickupIndex(int value) { this.value = value; }
        public static readonly PickupIndex none = new PickupIndex(-1);
        public bool isValid => value >= 0;
        public static bool operator ==(PickupIndex a, PickupIndex b) => a.value == b.value;
        public static bool operator !=(PickupIndex a, PickupIndex b) => a.value != b.value;
        public bool Equals(PickupIndex other) => value == other.value;
        public override bool Equals(object o) => o is PickupIndex p && p.value == value;
        public override int GetHashCode() => value;
    }

    public class PickupDef
    {
        public PickupIndex pickupIndex;
        public ItemIndex itemIndex = ItemIndex.None;
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public string nameToken;
    }

    /// <summary>Pickups: one per item, then one per equipment.</summary>
    public static class PickupCatalog
    {
        public static PickupIndex FindPickupIndex(ItemIndex itemIndex) => itemIndex >= 0 ? new PickupIndex((int)itemIndex) : PickupIndex.none;
        public static PickupIndex FindPickupIndex(EquipmentIndex equipmentIndex) => equipmentIndex >= 0 ? new PickupIndex(ItemCatalog.itemCount + (int)equipmentIndex) : PickupIndex.none;
        public static PickupDef GetPickupDef(PickupIndex pickupIndex)
        {
            if (pickupIndex.value < 0) return null;
            if (pickupIndex.value < ItemCatalog.itemCount)
            {
                var item = ItemCatalog.GetItemDef((ItemIndex)pickupIndex.value);
                return new PickupDef { pickupIndex = pickupIndex, itemIndex = item.itemIndex, nameToken = item.nameToken };
            }
            var equipment = EquipmentCatalog.GetEquipmentDef((EquipmentIndex)(pickupIndex.value - ItemCatalog.itemCount));
            return equipment ? new PickupDef { pickupIndex = pickupIndex, equipmentIndex = equipment.equipmentIndex, nameToken = equipment.nameToken } : null;
        }
    }

    public class PickupDropletController : MonoBehaviour
    {
        public PickupIndex pickupIndex = PickupIndex.none;
        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity)
        {
            // velocity is ignored: the droplet stays where it is made and never becomes a pickup,
            // whereas the game's droplet is launched and creates a pickup where it lands.
            var droplet = new GameObject("PickupDroplet");
            droplet.transform.position = position;
            droplet.AddComponent<PickupDropletController>().pickupIndex = pickupIndex;
        }
    }

    public static class Chat
    {
        public abstract class ChatMessageBase { public abstract string ConstructChatString(); }
        public class SimpleChatMessage : ChatMessageBase
        {
            public string baseToken;
            public override string ConstructChatString() => Language.GetString(baseToken);
        }
        static readonly List<string> log = new List<string>();
        public static IReadOnlyList<string> readOnlyLog => log;
        public static void SendBroadcastChat(ChatMessageBase message)
        {
            // The text only goes to a local list and the Unity console; the game sends a broadcast
            // chat message to every client over the network.
            var text = message.ConstructChatString();
            log.Add(text);
            Debug.Log("[Chat] " + text);
        }
        public static void Clear() => log.Clear();
    }

    public static class Language
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        public static string GetString(string token) => token != null && strings.TryGetValue(token, out var s) ? s : token;
    }

    // ---------------- the local user, its profile and achievements ----------------
    public class UserProfile
    {
        public readonly List<string> unlocks = new List<string>();
        public readonly List<string> achievements = new List<string>();
        public bool HasUnlockable(UnlockableDef unlockableDef) => unlockableDef && unlocks.Contains(unlockableDef.cachedName);
        public bool HasAchievement(string achievementIdentifier) => achievements.Contains(achievementIdentifier);
        public void AddAchievement(string achievementIdentifier)
        {
            if (HasAchievement(achievementIdentifier)) return;
            achievements.Add(achievementIdentifier);
            var def = AchievementManager.GetAchievementDef(achievementIdentifier);
            if (def != null && !string.IsNullOrEmpty(def.unlockableRewardIdentifier) && !unlocks.Contains(def.unlockableRewardIdentifier))
                unlocks.Add(def.unlockableRewardIdentifier);
        }
    }

    public class LocalUser
    {
        public UserProfile userProfile = new UserProfile();
        public CharacterMaster cachedMaster;
        public CharacterBody cachedBody => cachedMaster ? cachedMaster.GetBody() : null;
        internal readonly List<BaseAchievement> installed = new List<BaseAchievement>();
    }

    public static class LocalUserManager
    {
        static readonly List<LocalUser> users = new List<LocalUser>();
        /// <summary>Host side: signs a user in; the achievements it hasn't earned start tracking.</summary>
        public static LocalUser AddUser(UserProfile profile)
        {
            var user = new LocalUser { userProfile = profile };
            users.Add(user);
            foreach (var def in AchievementManager.achievementDefs)
                if (!profile.HasAchievement(def.identifier))
                {
                    var achievement = (BaseAchievement)Activator.CreateInstance(def.type);
                    achievement.localUser = user;
                    achievement.achievementDef = def;
                    user.installed.Add(achievement);
                    achievement.OnInstall();
                }
            return user;
        }
        public static void RemoveUser(LocalUser user)
        {
            foreach (var a in user.installed) a.OnUninstall();
            user.installed.Clear();
            users.Remove(user);
        }
    }

    public class AchievementDef
    {
        public string identifier;
        public string unlockableRewardIdentifier;
        public string prerequisiteAchievementIdentifier;
        public string nameToken;
        public string descriptionToken;
        public Type type;
    }

    public static class AchievementManager
    {
        internal static readonly List<AchievementDef> achievementDefs = new List<AchievementDef>();
        public static AchievementDef GetAchievementDef(string identifier) => achievementDefs.FirstOrDefault(a => a.identifier == identifier);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAchievementAttribute : Attribute
    {
        public readonly string identifier;
        public readonly string unlockableRewardIdentifier;
        public readonly string prerequisiteAchievementIdentifier;
        public RegisterAchievementAttribute(string identifier, string unlockableRewardIdentifier, string prerequisiteAchievementIdentifier)
        {
            this.identifier = identifier; this.unlockableRewardIdentifier = unlockableRewardIdentifier; this.prerequisiteAchievementIdentifier = prerequisiteAchievementIdentifier;
        }
    }

    public abstract class BaseAchievement
    {
        public LocalUser localUser;
        public AchievementDef achievementDef;
        public UserProfile userProfile => localUser?.userProfile;
        /// <summary>The body the user must be playing for this achievement to count; None for any.</summary>
        protected virtual BodyIndex LookUpRequiredBodyIndex() => BodyIndex.None;
        protected bool meetsBodyRequirement
        {
            get
            {
                var required = LookUpRequiredBodyIndex();
                if (required == BodyIndex.None) return true;
                var master = localUser?.cachedMaster;
                return master && master.bodyPrefab && BodyCatalog.FindBodyIndex(master.bodyPrefab) == required;
            }
        }
        public virtual void OnInstall() { }
        public virtual void OnUninstall() { }
        public void Grant()
        {
            if (userProfile == null || userProfile.HasAchievement(achievementDef.identifier)) return;
            userProfile.AddAchievement(achievementDef.identifier);
            Debug.Log("Achievement granted: " + Language.GetString(achievementDef.nameToken));
        }
    }
}
