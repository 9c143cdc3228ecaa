// Stand-in for Risk of Rain 2's entity states (EntityStates namespace) and their state machines: states
// enter, tick and exit in their machine; the main state turns the input bank into movement and skills; the
// game's own states that the mod extends or names do the plain thing their names say.
using System;
using System.Linq;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace EntityStates
{
    public enum InterruptPriority { Any, Skill, PrioritySkill, Pain, Stun, Frozen, Vehicle, Death }

    public interface ISkillState { GenericSkill activatorSkillSlot { get; set; } }

    [Serializable]
    public struct SerializableEntityStateType
    {
        public string typeName;
        public SerializableEntityStateType(Type stateType) { typeName = stateType?.FullName; }
        public SerializableEntityStateType(string typeName) { this.typeName = typeName; }
        public Type stateType
        {
            get { var n = typeName; return string.IsNullOrEmpty(n) ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)).FirstOrDefault(t => t != null); }
            set => typeName = value?.FullName;
        }
    }

    public static class EntityStateCatalog
    {
        public static EntityState InstantiateState(Type stateType) =>
            stateType != null && typeof(EntityState).IsAssignableFrom(stateType) ? (EntityState)Activator.CreateInstance(stateType) : null;
        public static EntityState InstantiateState(SerializableEntityStateType serializableStateType) => InstantiateState(serializableStateType.stateType);
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float age { get; set; }
        public float fixedAge { get; set; }

        public GameObject gameObject => outer.gameObject;
        public Transform transform => outer.transform;
        public CharacterBody characterBody => outer.GetComponent<CharacterBody>();
        public HealthComponent healthComponent => outer.GetComponent<HealthComponent>();
        public SkillLocator skillLocator => outer.GetComponent<SkillLocator>();
        public InputBankTest inputBank => outer.GetComponent<InputBankTest>();
        public CharacterMotor characterMotor => outer.GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => outer.GetComponent<CharacterDirection>();
        public ModelLocator modelLocator => outer.GetComponent<ModelLocator>();
        public TeamComponent teamComponent => outer.GetComponent<TeamComponent>();
        /// <summary>
        /// Always true here; in the game it holds only where this client has authority over the
        /// object.
        /// </summary>
        public bool isAuthority => true;
        public bool isGrounded => characterMotor && characterMotor.isGrounded;

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() { fixedAge += Time.fixedDeltaTime; }
        public virtual void Update() { age += Time.deltaTime; }
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Skill;

        protected T GetComponent<T>() where T : Component => outer.GetComponent<T>();
        protected Transform GetModelTransform() => modelLocator ? modelLocator.modelTransform : null;
        protected Animator GetModelAnimator() { var t = GetModelTransform(); return t ? t.GetComponent<Animator>() : null; }
        protected ChildLocator GetModelChildLocator() { var t = GetModelTransform(); return t ? t.GetComponent<ChildLocator>() : null; }
        protected TeamIndex GetTeam() => TeamComponent.GetObjectTeam(gameObject);

        protected void PlayAnimation(string layerName, string animationStateName)
        {
            var animator = GetModelAnimator();
            if (animator) animator.Play(animationStateName, animator.GetLayerIndex(layerName));
        }
        /// <summary>
        /// The duration argument is unused here and the rate stays 1; the game sets the rate
        /// parameter so the clip lasts that duration.
        /// </summary>
        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
            var animator = GetModelAnimator();
            if (!animator) return;
            animator.SetFloat(playbackRateParam, 1f);
            animator.Play(animationStateName, animator.GetLayerIndex(layerName));
        }
        /// <summary>
        /// As above, duration is unused and the rate stays 1, where the game scales the rate to the
        /// duration.
        /// </summary>
        protected void PlayCrossfade(string layerName, string animationStateName, string playbackRateParam, float duration, float crossfadeDuration)
        {
            var animator = GetModelAnimator();
            if (!animator) return;
            animator.SetFloat(playbackRateParam, 1f);
            animator.CrossFadeInFixedTime(animationStateName, crossfadeDuration, animator.GetLayerIndex(layerName));
        }
    }

    public class BaseState : EntityState
    {
        protected float damageStat, attackSpeedStat = 1f, critStat, moveSpeedStat;
        public override void OnEnter()
        {
            base.OnEnter();
            var body = characterBody;
            if (!body) return;
            damageStat = body.damage; attackSpeedStat = body.attackSpeed; critStat = body.crit; moveSpeedStat = body.moveSpeed;
        }
        protected Ray GetAimRay() => inputBank ? inputBank.GetAimRay() : new Ray(transform.position, transform.forward);
        protected bool RollCrit() => characterBody && characterBody.RollCrit();
        /// <summary>
        /// An empty body here; the game's version kicks the player's camera within the given
        /// ranges.
        /// </summary>
        protected void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) { }
    }

    public class BaseSkillState : BaseState, ISkillState
    {
        public GenericSkill activatorSkillSlot { get; set; }
        protected bool IsKeyDownAuthority()
        {
            if (!inputBank || !skillLocator) return false;
            switch (skillLocator.FindSkillSlot(activatorSkillSlot))
            {
                case SkillSlot.Primary: return inputBank.skill1.down;
                case SkillSlot.Secondary: return inputBank.skill2.down;
                case SkillSlot.Utility: return inputBank.skill3.down;
                case SkillSlot.Special: return inputBank.skill4.down;
                default: return false;
            }
        }
    }

    public class Idle : EntityState { public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any; }

    public class BaseCharacterMain : BaseState
    {
        protected Animator modelAnimator;
        public override void OnEnter()
        {
            base.OnEnter();
            modelAnimator = GetModelAnimator();
        }
        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
    }

    /// <summary>The body's main state: movement, jumping and the skills from the input bank.</summary>
    public class GenericCharacterMain : BaseCharacterMain
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            var input = inputBank;
            if (!input) return;
            if (characterMotor) characterMotor.moveDirection = input.moveVector;
            if (characterDirection) characterDirection.moveVector = input.moveVector;
            // Only a grounded jump here; the game's main state also allows air jumps up to the
            // body's jump count, and handles sprinting.
            if (input.jump.justPressed && isGrounded && characterBody)
                characterMotor.velocity = new Vector3(characterMotor.velocity.x, characterBody.jumpPower, characterMotor.velocity.z);
            var sl = skillLocator;
            if (!sl) return;
            HandleSkill(sl.primary, ref input.skill1);
            HandleSkill(sl.secondary, ref input.skill2);
            HandleSkill(sl.utility, ref input.skill3);
            HandleSkill(sl.special, ref input.skill4);
        }
        /// <summary>A held key fires its skill; a must-key-press skill only once a press (the press is claimed when a skill executes).</summary>
        static void HandleSkill(GenericSkill slot, ref InputBankTest.ButtonState button)
        {
            if (slot && slot.skillDef && button.down && (!slot.skillDef.mustKeyPress || !button.hasPressBeenClaimed) && slot.ExecuteIfReady()) button.hasPressBeenClaimed = true;
        }
    }

    public class GenericCharacterDeath : BaseState
    {
        public static GameObject voidDeathEffect => AssetBundle.Game.LoadAsset<GameObject>("VoidDeathEffect");
        /// <summary>
        /// Only the animation and the stop here; the game's death state also removes the body after
        /// a delay.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("Body", "Death");
            if (characterMotor) characterMotor.moveDirection = Vector3.zero;
        }
        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Death;
    }

    /// <summary>Appears through a teleporter beam: the model shows and the body goes to its main state.</summary>
    public class SpawnTeleporterState : BaseState
    {
        public static float duration = 2f;
        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("Body", "SpawnTeleporter");
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration) outer.SetNextStateToMain();
        }
        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Vehicle;
    }

    /// <summary>Aims a throwable: while the skill's key is held it tracks the aim point; on release the
    /// projectile is thrown straight at that point, its fuse set to arrive there.</summary>
    public class AimThrowableBase : BaseSkillState
    {
        /// <summary>
        /// The two visualizer prefabs, endpointVisualizerRadiusScale, rayRadius and
        /// detonationRadius are unused here; the game draws the arc and endpoint while aiming and
        /// throws along a gravity arc, where this stub aims straight at the point.
        /// </summary>
        public GameObject arcVisualizerPrefab;
        public GameObject endpointVisualizerPrefab;
        public float endpointVisualizerRadiusScale;
        public float maxDistance;
        public float rayRadius;
        public bool setFuse;
        public float baseMinimumDuration;
        public GameObject projectilePrefab;
        public float projectileBaseSpeed;
        public float detonationRadius;
        public float damageCoefficient = 1f;
        public float baseForce;
        protected float minimumDuration;
        Vector3 hitPoint;
        float travelTime;

        public override void OnEnter()
        {
            base.OnEnter();
            minimumDuration = baseMinimumDuration / Math.Max(attackSpeedStat, 0.01f);
            UpdateTrajectoryInfo();
        }
        void UpdateTrajectoryInfo()
        {
            var ray = GetAimRay();
            hitPoint = Util.CharacterRaycast(gameObject, ray, out var hit, maxDistance, LayerIndex.world.mask | LayerIndex.entityPrecise.mask, QueryTriggerInteraction.Ignore)
                ? hit.point : ray.GetPoint(maxDistance);
            travelTime = (hitPoint - ray.origin).magnitude / Math.Max(projectileBaseSpeed, 0.01f);
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (isAuthority && !IsKeyDownAuthority() && fixedAge >= minimumDuration)
            {
                UpdateTrajectoryInfo();
                outer.SetNextStateToMain();
            }
        }
        public override void OnExit()
        {
            if (!outer.destroying && isAuthority && projectilePrefab) FireProjectile();
            base.OnExit();
        }
        void FireProjectile()
        {
            var origin = GetAimRay().origin;
            ProjectileManager.instance.FireProjectile(new FireProjectileInfo
            {
                projectilePrefab = projectilePrefab,
                position = origin,
                rotation = Quaternion.LookRotation(hitPoint - origin),
                owner = gameObject,
                damage = damageStat * damageCoefficient,
                force = baseForce,
                crit = RollCrit(),
                speedOverride = projectileBaseSpeed,
                useSpeedOverride = true,
                fuseOverride = travelTime,
                useFuseOverride = setFuse,
            });
        }
    }
}

namespace RoR2
{
    using EntityStates;

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;
        public EntityState state { get; private set; }
        EntityState nextState;
        public bool destroying { get; private set; }

        private void Start()
        {
            if (state == null)
                SetState(EntityStateCatalog.InstantiateState(initialStateType.stateType != null ? initialStateType : mainStateType) ?? new Idle());
        }
        private void FixedUpdate()
        {
            if (nextState != null) SetState(nextState);
            state?.FixedUpdate();
        }
        private void Update() => state?.Update();
        private void OnDestroy()
        {
            destroying = true;
            state?.OnExit();
        }

        public void SetState(EntityState newState)
        {
            if (newState == null) return;
            nextState = null;
            newState.outer = this;
            state?.OnExit();
            state = newState;
            state.OnEnter();
        }
        public void SetNextState(EntityState newNextState) { if (newNextState != null) { newNextState.outer = this; nextState = newNextState; } }
        public void SetNextStateToMain() => SetNextState(EntityStateCatalog.InstantiateState(mainStateType) ?? new Idle());
        public bool CanInterruptState(InterruptPriority interruptPriority) =>
            (nextState ?? state) == null || (nextState ?? state).GetMinimumInterruptPriority() <= interruptPriority;
        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority)) return false;
            SetNextState(newNextState);
            return true;
        }
        public bool IsInMainState() => state != null && state.GetType() == mainStateType.stateType;
        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName) =>
            gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);
    }
}

namespace EntityStates.Commando
{
    public class DeathState : GenericCharacterDeath { }
}

namespace EntityStates.Toolbot
{
    /// <summary>
    /// Tuning fields only: unlike the game's state, this one never dashes or rams anything and just
    /// runs the plain main-state setup.
    /// </summary>
    public class ToolbotDash : BaseCharacterMain
    {
        public static string startSoundString = "Play_MULT_shift_start";
        public static string endSoundString = "Play_MULT_shift_end";
        public static string impactSoundString = "Play_MULT_shift_hit";
        public static GameObject impactEffectPrefab;
        public static float hitPauseDuration = 0.1f;
        public static float recoilAmplitude = 1f;
        public static float massThresholdForKnockback = 250f;
        public static float knockbackDamageCoefficient = 5f;
        public static float knockbackForce = 4000f;
        public static float upwardForceMagnitude = 500f;
        public static float awayForceMagnitude = 500f;
    }

    /// <summary>A dash stopped by a heavy enemy: the victim takes the knockback blow, then back to main.</summary>
    public class ToolbotDashImpact : BaseState
    {
        public HealthComponent victimHealthComponent;
        public Vector3 idealDirection;
        public float damageBoostFromSpeed = 1f;
        public bool isCrit;
        public static float duration = 0.3f;
        public override void OnEnter()
        {
            base.OnEnter();
            if (NetworkServer.active && victimHealthComponent)
                victimHealthComponent.TakeDamage(new DamageInfo
                {
                    attacker = gameObject, inflictor = gameObject, crit = isCrit, position = victimHealthComponent.transform.position,
                    damage = damageStat * ToolbotDash.knockbackDamageCoefficient * damageBoostFromSpeed,
                    force = idealDirection * ToolbotDash.knockbackForce,
                });
            if (characterMotor) characterMotor.velocity = Vector3.zero;
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration) outer.SetNextStateToMain();
        }
        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Frozen;
    }

    /// <summary>
    /// Throws as the base class does, but plays neither of these sounds here, unlike the game's
    /// state.
    /// </summary>
    public class AimStunDrone : AimThrowableBase
    {
        public static string enterSoundString = "Play_MULT_m2_aim";
        public static string exitSoundString = "Play_MULT_m2_throw";
    }

    public class RecoverAimStunDrone : BaseState { public static GameObject muzzleEffectPrefab; }

    /// <summary>
    /// Fields only; the game's state swings the saw and deals its hits.
    /// </summary>
    public class FireBuzzsaw : BaseSkillState
    {
        public static GameObject impactEffectPrefab;
        public static string impactSoundString = "Play_MULT_m1_sawblade_impact";
    }
}

namespace EntityStates.Mage.Weapon
{
    /// <summary>
    /// Sound names only; the game's state sprays fire in front of the body.
    /// </summary>
    public class Flamethrower : BaseState
    {
        public static string startAttackSoundString = "Play_mage_R_start";
        public static string endAttackSoundString = "Play_mage_R_end";
    }
}

namespace EntityStates.GlobalSkills.LunarNeedle
{
    /// <summary>Fires one lunar needle projectile along the aim, then returns to main.</summary>
    public class FireLunarNeedle : BaseSkillState
    {
        public static float baseDuration = 0.11f;
        public static float damageCoefficient = 0.05f;
        public static GameObject projectilePrefab => AssetBundle.Game.LoadAsset<GameObject>("LunarNeedleProjectile");
        float duration;
        public override void OnEnter()
        {
            base.OnEnter();
            duration = baseDuration / Math.Max(attackSpeedStat, 0.01f);
            var aim = GetAimRay();
            // Fired straight along the aim here; the game's version also spreads the needles by
            // bloom and plays a sound.
            if (isAuthority)
                ProjectileManager.instance.FireProjectile(new FireProjectileInfo
                {
                    projectilePrefab = projectilePrefab, position = aim.origin, rotation = Quaternion.LookRotation(aim.direction),
                    owner = gameObject, damage = damageStat * damageCoefficient, crit = RollCrit(),
                });
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration) outer.SetNextStateToMain();
        }
    }
}

namespace EntityStates.GlobalSkills.LunarDetonator
{
    /// <summary>Detonates Ruin: each enemy carrying the ruin buff takes 300% damage plus 120% per stack, and loses the stacks.</summary>
    public class Detonate : BaseState
    {
        public static float baseDuration = 0.5f;
        public override void OnEnter()
        {
            base.OnEnter();
            if (!NetworkServer.active) return;
            var ruin = RoR2Content.Buffs.LunarDetonationCharge;
            foreach (var hurtBox in HurtBox.all.ToArray())
            {
                var victim = hurtBox.healthComponent ? hurtBox.healthComponent.body : null;
                if (!victim || victim.teamComponent.teamIndex == GetTeam()) continue;
                int stacks = victim.GetBuffCount(ruin);
                if (stacks <= 0) continue;
                while (victim.HasBuff(ruin)) victim.RemoveBuff(ruin);
                victim.healthComponent.TakeDamage(new DamageInfo { attacker = gameObject, damage = damageStat * (3f + 1.2f * stacks), position = victim.corePosition });
            }
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= baseDuration) outer.SetNextStateToMain();
        }
    }
}
