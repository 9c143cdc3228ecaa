// Stand-in for Risk of Rain 2's characters: bodies with stats, buffs and timed buffs, health and damage,
// masters, teams, inventories, movement, input, models, hit boxes and hurt boxes. Each does the plain thing
// its name says, so the mod's logic runs on it; no networking (this is the host and the server).
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public enum TeamIndex : sbyte { None = -1, Neutral = 0, Player = 1, Monster = 2, Lunar = 3, Void = 4, Count = 5 }
    public enum BodyIndex { None = -1 }
    public enum ItemIndex { None = -1 }
    public enum EquipmentIndex { None = -1 }
    public enum BuffIndex { None = -1 }

    public struct TeamMask
    {
        public byte a;
        public static TeamMask all => new TeamMask { a = 0x1F };
        public static TeamMask allButNeutral => new TeamMask { a = 0x1E };
        public bool HasTeam(TeamIndex team) => team >= 0 && (a & (1 << (int)team)) != 0;
        public void RemoveTeam(TeamIndex team) { if (team >= 0) a &= (byte)~(1 << (int)team); }
    }

    public class TeamComponent : MonoBehaviour
    {
        [SerializeField] private TeamIndex _teamIndex = TeamIndex.None;
        public TeamIndex teamIndex { get => _teamIndex; set => _teamIndex = value; }
        public static TeamIndex GetObjectTeam(GameObject gameObject)
        {
            if (!gameObject) return TeamIndex.None;
            var tc = gameObject.GetComponent<TeamComponent>();
            if (tc) return tc.teamIndex;
            var tf = gameObject.GetComponent<TeamFilter>();
            return tf ? tf.teamIndex : TeamIndex.None;
        }
    }

    public class TeamFilter : MonoBehaviour
    {
        [SerializeField] private TeamIndex _teamIndex = TeamIndex.None;
        public TeamIndex teamIndex { get => _teamIndex; set => _teamIndex = value; }
    }

    [Flags]
    public enum DamageType : uint
    {
        Generic = 0, NonLethal = 1, BypassArmor = 2, ResetCooldownsOnKill = 4, SlowOnHit = 8, Freeze2s = 16,
        IgniteOnHit = 32, VoidDeath = 64, BypassOneShotProtection = 128, Silent = 256,
    }
    public enum DamageColorIndex { Default, Bleed, Item, Heal, CritHeal, Poison, WeakPoint, DeathMark }
    public struct ProcChainMask { public uint mask; }

    public class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject inflictor;
        public GameObject attacker;
        public Vector3 position;
        public Vector3 force;
        public bool rejected;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
    }

    public class DamageReport
    {
        public DamageInfo damageInfo;
        public HealthComponent victim;
        public CharacterBody victimBody;
        public CharacterMaster victimMaster;
        public GameObject attacker;
        public CharacterBody attackerBody;
        /// <summary>
        /// The damageDealt argument is accepted but never stored, and this stub's report has no
        /// damageDealt field, while the game's DamageReport keeps the amount of damage dealt.
        /// </summary>
        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt)
        {
            this.damageInfo = damageInfo;
            this.victim = victim;
            victimBody = victim ? victim.body : null;
            victimMaster = victimBody ? victimBody.master : null;
            attacker = damageInfo.attacker;
            attackerBody = attacker ? attacker.GetComponent<CharacterBody>() : null;
        }
    }

    public static class GlobalEventManager
    {
        public static event Action<DamageReport> onCharacterDeathGlobal;
        internal static void OnCharacterDeath(DamageReport report) => onCharacterDeathGlobal?.Invoke(report);
    }

    public class CharacterBody : MonoBehaviour
    {
        public string baseNameToken;
        public string subtitleNameToken;
        public float baseMaxHealth = 100f;
        public float baseRegen;
        public float baseMaxShield;
        public float baseMoveSpeed = 7f;
        public float baseAcceleration = 80f;
        public float baseJumpPower = 15f;
        public float baseDamage = 12f;
        public float baseAttackSpeed = 1f;
        public float baseCrit = 1f;
        public float baseArmor;
        public float sprintingSpeedMultiplier = 1.45f;
        public float bestFitRadius = 1f;
        public bool hideCrosshair;
        public Texture portraitIcon;
        public Color bodyColor = Color.white;
        [SerializeField] private GameObject _defaultCrosshairPrefab;
        public GameObject defaultCrosshairPrefab { get => _defaultCrosshairPrefab; set => _defaultCrosshairPrefab = value; }

        public GameObject masterObject;
        public BodyIndex bodyIndex = BodyIndex.None;
        public float maxHealth { get; set; }
        public float maxShield { get; set; }
        public float regen { get; set; }
        public float moveSpeed { get; set; }
        public float acceleration { get; set; }
        public float jumpPower { get; set; }
        public float damage { get; set; }
        public float attackSpeed { get; set; }
        public float crit { get; set; }
        public float armor { get; set; }
        public float spreadBloomAngle { get; private set; }
        public float aimTimer { get; private set; }
        bool _isSprinting;
        public bool isSprinting { get => _isSprinting; set { if (_isSprinting != value) { _isSprinting = value; statsDirty = true; } } }

        int[] buffs = new int[0];
        public struct TimedBuff { public BuffIndex buffIndex; public float timer; }
        public readonly List<TimedBuff> timedBuffs = new List<TimedBuff>();
        bool statsDirty;
        Inventory subscribedInventory;
        /// <summary>Where this body was spawned: where a map zone teleports it back to.</summary>
        internal Vector3 spawnPosition;

        public CharacterMaster master => masterObject ? masterObject.GetComponent<CharacterMaster>() : null;
        public Inventory inventory => master ? master.inventory : null;
        public TeamComponent teamComponent => GetComponent<TeamComponent>();
        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => GetComponent<CharacterDirection>();
        public InputBankTest inputBank => GetComponent<InputBankTest>();
        public SkillLocator skillLocator => GetComponent<SkillLocator>();
        public ModelLocator modelLocator => GetComponent<ModelLocator>();
        /// <summary>
        /// Both corePosition and aimOrigin are fixed offsets above the transform in this stub,
        /// whereas the game's body reads them from its core and aim-origin transforms.
        /// </summary>
        public Vector3 corePosition => transform.position + Vector3.up;
        public Vector3 aimOrigin => transform.position + Vector3.up * 1.5f;
        public bool isPlayerControlled => master && master.playerCharacterMasterController;
        /// <summary>
        /// Always true in this stub, whereas in the game it depends on which peer has authority
        /// over the body.
        /// </summary>
        public bool hasEffectiveAuthority => true;
        public bool isServer => NetworkServer.active;

        private void Awake() { RecalculateStats(); }
        private void Start() { SubscribeInventory(); }

        internal void SubscribeInventory()
        {
            var inv = inventory;
            if (inv == subscribedInventory) return;
            if (subscribedInventory) subscribedInventory.onInventoryChanged -= OnInventoryChanged;
            subscribedInventory = inv;
            if (inv) { inv.onInventoryChanged += OnInventoryChanged; OnInventoryChanged(); }
        }

        private void OnDestroy() { if (subscribedInventory) subscribedInventory.onInventoryChanged -= OnInventoryChanged; }

        private void FixedUpdate()
        {
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                var tb = timedBuffs[i];
                tb.timer -= Time.fixedDeltaTime;
                if (tb.timer <= 0f) { timedBuffs.RemoveAt(i); RemoveBuff(tb.buffIndex); }
                else timedBuffs[i] = tb;
            }
            aimTimer = Math.Max(0f, aimTimer - Time.fixedDeltaTime);
            if (statsDirty) RecalculateStats();
        }

        // ---- buffs ----
        int[] Buffs { get { if (buffs.Length < BuffCatalog.buffCount) Array.Resize(ref buffs, BuffCatalog.buffCount); return buffs; } }
        public int GetBuffCount(BuffIndex buffType) => buffType >= 0 && (int)buffType < Buffs.Length ? Buffs[(int)buffType] : 0;
        public int GetBuffCount(BuffDef buffDef) => buffDef ? GetBuffCount(buffDef.buffIndex) : 0;
        public bool HasBuff(BuffIndex buffType) => GetBuffCount(buffType) > 0;
        public bool HasBuff(BuffDef buffDef) => buffDef && HasBuff(buffDef.buffIndex);
        public void AddBuff(BuffDef buffDef) { if (buffDef) AddBuff(buffDef.buffIndex); }
        public void AddBuff(BuffIndex buffType)
        {
            if (buffType < 0 || (int)buffType >= Buffs.Length) return;
            var def = BuffCatalog.GetBuffDef(buffType);
            if (def && !def.canStack && Buffs[(int)buffType] > 0) return;
            Buffs[(int)buffType]++;
            statsDirty = true;
        }
        public void RemoveBuff(BuffDef buffDef) { if (buffDef) RemoveBuff(buffDef.buffIndex); }
        public void RemoveBuff(BuffIndex buffType)
        {
            if (GetBuffCount(buffType) <= 0) return;
            Buffs[(int)buffType]--;
            statsDirty = true;
        }
        public void AddTimedBuff(BuffDef buffDef, float duration) { if (buffDef) AddTimedBuff(buffDef.buffIndex, duration); }
        public void AddTimedBuff(BuffIndex buffType, float duration)
        {
            if (buffType < 0) return;
            var def = BuffCatalog.GetBuffDef(buffType);
            if (def && !def.canStack)
            {
                int i = timedBuffs.FindIndex(t => t.buffIndex == buffType);
                if (i >= 0) { timedBuffs[i] = new TimedBuff { buffIndex = buffType, timer = Math.Max(timedBuffs[i].timer, duration) }; return; }
                if (HasBuff(buffType)) { timedBuffs.Add(new TimedBuff { buffIndex = buffType, timer = duration }); return; }
            }
            timedBuffs.Add(new TimedBuff { buffIndex = buffType, timer = duration });
            AddBuff(buffType);
        }

        // ---- stats ----
        public void RecalculateStats() => global::On.RoR2.CharacterBody.InvokeRecalculateStats(this, RecalculateStatsOrig);
        /// <summary>
        /// Only ArmorBoost (+200 armor) and Slow50 (half move speed) change stats here, and level,
        /// items and other buffs are ignored, unlike the game's version, which scales stats by
        /// level and applies item and buff effects. Current health rises by any gain in max health,
        /// so going from 100 to 120 max adds 20 health.
        /// </summary>
        void RecalculateStatsOrig(CharacterBody self)
        {
            statsDirty = false;
            float oldMax = maxHealth;
            maxHealth = baseMaxHealth;
            maxShield = baseMaxShield;
            regen = baseRegen;
            damage = baseDamage;
            attackSpeed = baseAttackSpeed;
            crit = baseCrit;
            armor = baseArmor + (HasBuff(RoR2Content.Buffs.ArmorBoost) ? 200f : 0f);
            acceleration = baseAcceleration;
            jumpPower = baseJumpPower;
            float speedMult = 1f;
            if (HasBuff(RoR2Content.Buffs.Slow50)) speedMult *= 0.5f;
            moveSpeed = baseMoveSpeed * speedMult * (isSprinting ? sprintingSpeedMultiplier : 1f);
            var hc = healthComponent;
            if (hc && maxHealth > oldMax) hc.health += maxHealth - oldMax;
        }

        public void SetSpreadBloom(float value, bool canOnlyIncreaseBloom = true)
        {
            if (canOnlyIncreaseBloom && value < spreadBloomAngle) return;
            spreadBloomAngle = Mathf.Clamp01(value);
        }
        public void SetAimTimer(float duration) => aimTimer = duration;
        public bool RollCrit() => master ? Util.CheckRoll(crit, master) : Util.CheckRoll(crit);

        // ---- lunar skill replacements, checked when the inventory changes ----
        public static class CommonAssets
        {
            public static SkillDef lunarPrimaryReplacementSkillDef => AssetBundle.Game.LoadAsset<SkillDef>("LunarPrimaryReplacement");
            public static SkillDef lunarSpecialReplacementSkillDef => AssetBundle.Game.LoadAsset<SkillDef>("LunarDetonatorSpecialReplacement");
        }

        void OnInventoryChanged()
        {
            var sl = skillLocator;
            if (sl)
            {
                ReplaceSkillIfItemPresent(sl.primary, RoR2Content.Items.LunarPrimaryReplacement.itemIndex, CommonAssets.lunarPrimaryReplacementSkillDef);
                ReplaceSkillIfItemPresent(sl.special, RoR2Content.Items.LunarSpecialReplacement.itemIndex, CommonAssets.lunarSpecialReplacementSkillDef);
            }
            statsDirty = true;
        }

        internal void ReplaceSkillIfItemPresent(GenericSkill skill, ItemIndex itemIndex, SkillDef skillDef) =>
            global::On.RoR2.CharacterBody.InvokeReplaceSkillIfItemPresent(this, skill, itemIndex, skillDef, ReplaceSkillIfItemPresentOrig);
        void ReplaceSkillIfItemPresentOrig(CharacterBody self, GenericSkill skill, ItemIndex itemIndex, SkillDef skillDef)
        {
            if (!skill) return;
            if (inventory && inventory.GetItemCount(itemIndex) > 0) skill.SetSkillOverride(this, skillDef, GenericSkill.SkillOverridePriority.Replacement);
            else skill.UnsetSkillOverride(this, skillDef, GenericSkill.SkillOverridePriority.Replacement);
        }
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;
        public float shield;
        public bool godMode;
        bool dead;
        public CharacterBody body => GetComponent<CharacterBody>();
        public float fullHealth => body ? body.maxHealth : 100f;
        public float fullShield => body ? body.maxShield : 0f;
        public float combinedHealth => health + shield;
        public float fullCombinedHealth => fullHealth + fullShield;
        public bool alive => !dead && health > 0f;

        /// <summary>
        /// Crits double the damage and armor scales it as in the game: 50 armor keeps 100/150 of
        /// the damage, and -50 armor multiplies it by 2 - 100/150, about 1.33. This stub has no
        /// barrier, no one-shot protection and no on-hit item effects, all of which the game's
        /// TakeDamage applies.
        /// </summary>
        public void TakeDamage(DamageInfo damageInfo)
        {
            if (!alive || godMode) return;
            var b = body;
            if (b && b.HasBuff(RoR2Content.Buffs.HiddenInvincibility)) { damageInfo.rejected = true; return; }
            float amount = damageInfo.damage * (damageInfo.crit ? 2f : 1f);
            if ((damageInfo.damageType & DamageType.BypassArmor) == 0 && b)
                amount *= b.armor >= 0f ? 100f / (100f + b.armor) : 2f - 100f / (100f - b.armor);
            if (amount > 0f)
            {
                float toShield = Math.Min(shield, amount);
                shield -= toShield;
                health -= amount - toShield;
                if ((damageInfo.damageType & DamageType.NonLethal) != 0 && health < 1f) health = 1f;
            }
            if (damageInfo.force != Vector3.zero) TakeDamageForce(damageInfo);
            if ((damageInfo.damageType & DamageType.SlowOnHit) != 0 && b) b.AddTimedBuff(RoR2Content.Buffs.Slow50, 2f);
            if ((damageInfo.damageType & DamageType.VoidDeath) != 0) health = 0f;
            if (health <= 0f) Die(damageInfo, amount);
        }

        public void TakeDamageForce(DamageInfo damageInfo, bool alwaysApply = false, bool disableAirControlUntilCollision = false) =>
            TakeDamageForce(damageInfo.force, alwaysApply, disableAirControlUntilCollision);
        public void TakeDamageForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false)
        {
            var motor = GetComponent<CharacterMotor>();
            if (motor) { motor.ApplyForce(force, alwaysApply, disableAirControlUntilCollision); return; }
            var rb = GetComponent<Rigidbody>();
            if (rb) rb.AddForce(force, ForceMode.Impulse);
        }

        public void Suicide(GameObject killerOverride = null, GameObject inflictorOverride = null, DamageType damageType = DamageType.Generic)
        {
            if (!alive) return;
            health = 0f; shield = 0f;
            Die(new DamageInfo { attacker = killerOverride, inflictor = inflictorOverride, damageType = damageType, position = transform.position }, 0f);
        }

        void Die(DamageInfo damageInfo, float amount)
        {
            if (dead) return;
            dead = true;
            health = Math.Min(health, 0f);
            GlobalEventManager.OnCharacterDeath(new DamageReport(damageInfo, this, amount));
            var death = GetComponent<CharacterDeathBehavior>();
            if (death) death.OnDeath();
            else Destroy(gameObject);
        }
    }

    public class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public SerializableEntityStateType deathState;
        public EntityStateMachine[] idleStateMachine = new EntityStateMachine[0];
        public void OnDeath()
        {
            if (deathStateMachine) deathStateMachine.SetNextState(EntityStateCatalog.InstantiateState(deathState));
            foreach (var m in idleStateMachine) if (m) m.SetNextState(new Idle());
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex = TeamIndex.Monster;
        public float luck;
        GameObject bodyInstanceObject;
        public Inventory inventory => GetComponent<Inventory>();
        public PlayerCharacterMasterController playerCharacterMasterController => GetComponent<PlayerCharacterMasterController>();
        public CharacterBody GetBody() => bodyInstanceObject ? bodyInstanceObject.GetComponent<CharacterBody>() : null;
        public GameObject GetBodyObject() => bodyInstanceObject ? bodyInstanceObject : null;

        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            if (!bodyPrefab) { Debug.LogError("CharacterMaster.SpawnBody: no bodyPrefab on " + name); return null; }
            var bodyObject = Instantiate(bodyPrefab, position, rotation);
            var body = bodyObject.GetComponent<CharacterBody>();
            body.masterObject = gameObject;
            body.spawnPosition = position;
            var tc = bodyObject.GetComponent<TeamComponent>();
            if (tc) tc.teamIndex = teamIndex;
            bodyInstanceObject = bodyObject;
            body.SubscribeInventory();
            body.RecalculateStats();
            if (bodyObject.GetComponent<NetworkIdentity>()) NetworkServer.Spawn(bodyObject);
            return body;
        }
    }

    public class PlayerCharacterMasterController : MonoBehaviour
    {
        public static readonly List<PlayerCharacterMasterController> instances = new List<PlayerCharacterMasterController>();
        public CharacterMaster master => GetComponent<CharacterMaster>();
        private void Awake() { instances.Add(this); DontDestroyOnLoad(gameObject); }
        private void OnDestroy() => instances.Remove(this);
    }

    public class Inventory : MonoBehaviour
    {
        int[] itemStacks = new int[0];
        public EquipmentIndex[] equipmentSlots = { EquipmentIndex.None, EquipmentIndex.None };
        public byte activeEquipmentSlot { get; private set; }
        public event Action onInventoryChanged;

        int[] Stacks { get { if (itemStacks.Length < ItemCatalog.itemCount) Array.Resize(ref itemStacks, ItemCatalog.itemCount); return itemStacks; } }
        public int GetItemCount(ItemIndex itemIndex) => itemIndex >= 0 && (int)itemIndex < Stacks.Length ? Stacks[(int)itemIndex] : 0;
        public int GetItemCount(ItemDef itemDef) => itemDef ? GetItemCount(itemDef.itemIndex) : 0;
        public void GiveItem(ItemDef itemDef, int count = 1) { if (itemDef) GiveItem(itemDef.itemIndex, count); }
        public void GiveItem(ItemIndex itemIndex, int count = 1)
        {
            if (itemIndex < 0 || (int)itemIndex >= Stacks.Length || count <= 0) return;
            Stacks[(int)itemIndex] += count;
            onInventoryChanged?.Invoke();
        }
        public void RemoveItem(ItemDef itemDef, int count = 1) { if (itemDef) RemoveItem(itemDef.itemIndex, count); }
        public void RemoveItem(ItemIndex itemIndex, int count = 1)
        {
            if (GetItemCount(itemIndex) <= 0) return;
            Stacks[(int)itemIndex] = Math.Max(0, Stacks[(int)itemIndex] - count);
            onInventoryChanged?.Invoke();
        }
        public void AddItemsFrom(Inventory other)
        {
            if (!other) return;
            for (int i = 0; i < Math.Min(Stacks.Length, other.Stacks.Length); i++) Stacks[i] += other.Stacks[i];
            onInventoryChanged?.Invoke();
        }
        /// <summary>Gives count items picked at random from the run's tier 1-3 drop lists (and lunar ones if enabled).</summary>
        public void GiveRandomItems(int count, bool lunarEnabled, bool voidEnabled)
        {
            var run = Run.instance;
            if (!run) return;
            var pool = run.availableTier1DropList.Concat(run.availableTier2DropList).Concat(run.availableTier3DropList)
                .Concat(lunarEnabled ? run.availableLunarItemDropList : new List<PickupIndex>()).ToList();
            if (pool.Count == 0) return;
            for (int i = 0; i < count; i++) GiveItem(PickupCatalog.GetPickupDef(run.treasureRng.NextElementUniform(pool)).itemIndex);
        }
        public EquipmentIndex currentEquipmentIndex => equipmentSlots[activeEquipmentSlot];
        public void SetEquipmentIndex(EquipmentIndex index) { equipmentSlots[activeEquipmentSlot] = index; onInventoryChanged?.Invoke(); }
        public void SetActiveEquipmentSlot(byte slot) { activeEquipmentSlot = slot; onInventoryChanged?.Invoke(); }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
        public Transform modelBaseTransform;
        public bool normalizeToFloor;
    }

    public class CharacterModel : MonoBehaviour
    {
        [Serializable]
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
        }
        public CharacterBody body;
        public RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public ItemDisplayRuleSet itemDisplayRuleSet;
        int _invisibilityCount;
        /// <summary>While above zero the model's renderers are hidden.</summary>
        public int invisibilityCount
        {
            get => _invisibilityCount;
            set { _invisibilityCount = value; foreach (var info in baseRendererInfos) if (info.renderer) info.renderer.enabled = value <= 0; }
        }
        protected void OnEnable() { }
    }

    public class ChildLocator : MonoBehaviour
    {
        [Serializable]
        public struct NameTransformPair { public string name; public Transform transform; }
        public NameTransformPair[] transformPairs = new NameTransformPair[0];
        public Transform FindChild(string childName) => transformPairs.FirstOrDefault(p => p.name == childName).transform;
    }

    public class HurtBox : MonoBehaviour
    {
        internal static readonly List<HurtBox> all = new List<HurtBox>();
        public HealthComponent healthComponent;
        public bool isBullseye = true;
        public Collider collider => GetComponent<Collider>();
        public TeamIndex teamIndex => healthComponent ? TeamComponent.GetObjectTeam(healthComponent.gameObject) : TeamIndex.None;
        private void Awake() { if (!healthComponent) healthComponent = GetComponentInParent<HealthComponent>(); }
        private void OnEnable() => all.Add(this);
        private void OnDisable() => all.Remove(this);
    }

    public class HitBox : MonoBehaviour { }

    public class HitBoxGroup : MonoBehaviour
    {
        public string groupName;
        public HitBox[] hitBoxes = new HitBox[0];
    }

    public class CharacterMotor : MonoBehaviour
    {
        public float mass = 100f;
        public float airControl = 0.25f;
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 rootMotion;
        public Vector3 moveDirection;
        public bool disableAirControlUntilCollision;
        public bool isGrounded { get; private set; }
        public static float gravity = -30f;

        public void ApplyForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false)
        {
            if (mass <= 0f) return;
            velocity += force / mass;
            if (disableAirControlUntilCollision) this.disableAirControlUntilCollision = true;
        }

        /// <summary>
        /// Moves the transform directly and finds ground with a single downward ray, so walls and
        /// ceilings never stop the body in this stub, unlike the game's motor, which collides with
        /// them.
        /// </summary>
        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            var body = GetComponent<CharacterBody>();
            var target = moveDirection * (body ? body.moveSpeed : 7f);
            float accel = (body ? body.acceleration : 80f) * (isGrounded ? 1f : airControl) * dt;
            if (!disableAirControlUntilCollision)
            {
                var horizontal = new Vector3(velocity.x, 0f, velocity.z);
                var delta = new Vector3(target.x, 0f, target.z) - horizontal;
                if (delta.magnitude > accel) delta = delta.normalized * accel;
                velocity += delta;
            }
            if (useGravity && !isGrounded) velocity.y += gravity * dt;
            var start = transform.position;
            var next = start + velocity * dt + rootMotion;
            rootMotion = Vector3.zero;
            isGrounded = false;
            if (velocity.y <= 0f && Physics.Raycast(new Ray(new Vector3(next.x, Math.Max(start.y, next.y) + 1f, next.z), Vector3.down), out var hit,
                    1.05f + Math.Max(0f, start.y - next.y), LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
            {
                next.y = hit.point.y;
                velocity.y = 0f;
                isGrounded = true;
                disableAirControlUntilCollision = false;
            }
            transform.position = next;
        }
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Transform targetTransform;
        public Vector3 moveVector;
        public Vector3 forward
        {
            get => (targetTransform ? targetTransform : transform).forward;
            set { if (value.sqrMagnitude > 0f) (targetTransform ? targetTransform : transform).rotation = Quaternion.LookRotation(new Vector3(value.x, 0f, value.z)); }
        }
        private void FixedUpdate() { if (moveVector.sqrMagnitude > 0f) forward = moveVector; }
    }

    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down;
            public bool wasDown;
            public bool hasPressBeenClaimed; // a skill has fired on this press
            public bool justPressed => down && !wasDown;
            public void PushState(bool newState) { wasDown = down; down = newState; }
        }
        public Vector3 moveVector;
        Vector3 _aimDirection = Vector3.forward;
        public Vector3 aimDirection { get => _aimDirection; set => _aimDirection = value.normalized; }
        public Vector3 aimOrigin { get { var b = GetComponent<CharacterBody>(); return b ? b.aimOrigin : transform.position; } }
        public ButtonState skill1, skill2, skill3, skill4, jump, sprint, interact, activateEquipment;
        public Ray GetAimRay() => new Ray(aimOrigin, aimDirection);
        private void LateUpdate()
        {
            skill1.wasDown = skill1.down; skill2.wasDown = skill2.down; skill3.wasDown = skill3.down; skill4.wasDown = skill4.down;
            skill1.hasPressBeenClaimed &= skill1.down; skill2.hasPressBeenClaimed &= skill2.down; skill3.hasPressBeenClaimed &= skill3.down; skill4.hasPressBeenClaimed &= skill4.down;
            jump.wasDown = jump.down; sprint.wasDown = sprint.down; interact.wasDown = interact.down; activateEquipment.wasDown = activateEquipment.down;
        }
    }

    public struct LayerIndex
    {
        public int intVal;
        public LayerMask mask => 1 << intVal;
        public static readonly LayerIndex body = new LayerIndex { intVal = 8 };
        public static readonly LayerIndex world = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 14 };
        public static readonly LayerIndex projectile = new LayerIndex { intVal = 15 };
    }
}
