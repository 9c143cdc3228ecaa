/*
 * Drives a ground dash that lasts baseDuration. OnEnter sets the starting direction from aim,
 * builds an OverlapAttack from the "Dash" hitbox group, grants an armor buff on the server, and
 * starts the effects and animation. Each FixedUpdate the authority steers the direction from
 * movement input, pushes the body through root motion, and fires the attack. Every hit triggers a
 * short hit pause, knockback scaled by the victim's mass, and a small non-lethal cost to the
 * dasher's own health. On a fixed cadence the server adds heat stacks, and the authority clears
 * the attack's list of victims it has already hit. OnExit undoes the visual and animation changes,
 * removes the buff, and carries the dash speed over as velocity.
 */
using EntityStates.Toolbot;
using RoR2;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using RoR2.Skills;
using EntityStates;
using System.Linq;
using RoR2.CharacterAI;
using MELTPlugin;

namespace MELTPlugin.States
{
    public class MelTDashCareen : BaseCharacterMain
    {
        public static String impactSoundString;
        [SerializeField]
        public float baseDuration = 2.5f;
        [SerializeField]
        public float speedMultiplier = 3f;
        public static float chargeDamageCoefficient = 1.5f;
        public static float hitPauseDuration = 0.05f;
        public static float knockbackDamageCoefficient = 1.5f;
        public static float massThresholdForKnockback = 200f;
        public static float knockbackForce = 500f;
        /// <summary>
        /// This is the number of heat ticks in one full dash; at 2.5 / 20 a tick comes every 0.125
        /// seconds.
        /// </summary>
        public static int heatToGain = 20;
        [SerializeField]
        public GameObject startEffectPrefab;
        [SerializeField]
        public GameObject endEffectPrefab;

        /// <summary>
        /// Counts the heat ticks so far; heat is only added while this stays below heatToGain.
        /// </summary>
        public int heatGained;
        /// <summary>
        /// fixedAge at the last heat tick, measured from 0 at entry.
        /// </summary>
        public float heatTimeStamp;
        public bool interupted;
        public bool readyToReset;

        /// <summary>
        /// Reused each tick and cleared before every Fire, so it only holds the hurtboxes struck
        /// that tick.
        /// </summary>
        private List<HurtBox> victimsStruck = new List<HurtBox>();
        private float duration;
        private float hitPauseTimer;
        private bool inHitPause;
        /// <summary>
        /// Horizontal travel direction; it starts from aim and is replaced whenever there is move
        /// input.
        /// </summary>
        private Vector3 idealDirection;
        private OverlapAttack attack;

        /// <summary>
        /// Tracks the last grounded state so the wheel trails only change when it flips.
        /// </summary>
        public bool onGround = true;

        public override void OnEnter()
        {
            base.OnEnter();

            // Trails start only if the dash begins on the ground; FixedUpdate switches them as
            // grounding changes.
            onGround = isGrounded;
            if (onGround)
            {
                base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R").gameObject.GetComponent<TrailRenderer>().emitting = true;
                base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L").gameObject.GetComponent<TrailRenderer>().emitting = true;
                base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R").gameObject.GetComponent<TrailRenderer>().emitting = true;
                base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L").gameObject.GetComponent<TrailRenderer>().emitting = true;
            }

            heatTimeStamp = 0f;

            this.duration = baseDuration;
            if (base.isAuthority)
            {
                // The initial direction is aim with its height removed; UpdateDirection then
                // overrides it if there is any move input.
                if (base.inputBank)
                {
                    idealDirection = base.inputBank.aimDirection;
                    idealDirection.y = 0f;
                }
                this.UpdateDirection();
            }
            if (base.modelLocator)
            {
                // Keeps the model aligned to the floor during the dash; OnExit turns this off.
                base.modelLocator.normalizeToFloor = true;
            }
            if (this.startEffectPrefab && base.characterBody)
            {
                EffectManager.SpawnEffect(this.startEffectPrefab, new EffectData
                {
                    origin = base.characterBody.corePosition
                }, false);
            }
            if (base.characterDirection)
            {
                // Faces the body along the starting direction so GetIdealVelocity, which reads
                // characterDirection.forward, pushes that way from the first tick.
                base.characterDirection.forward = this.idealDirection;
            }
            Util.PlaySound(ToolbotDash.startSoundString, base.gameObject);
            base.PlayAnimation("Dash, Override", "Dash");
            // The dash layer is forced to full weight and aimWeight to 0; OnExit reverses both.
            base.modelAnimator.SetLayerWeight(base.modelAnimator.GetLayerIndex("Dash, Override"), 1f);
            base.modelAnimator.SetFloat("aimWeight", 0f);
            if (NetworkServer.active)
            {
                // The armor buff is looked up by name and added only on the server, matching the
                // removal in OnExit.
                base.characterBody.AddBuff(BuffCatalog.FindBuffIndex("ArmorBoost"));
            }
            HitBoxGroup hitBoxGroup = null;
            Transform modelTransform = base.GetModelTransform();
            if (modelTransform)
            {
                // The hitbox group named "Dash" is chosen from the model; if none is found, the
                // attack gets a null group.
                hitBoxGroup = Array.Find<HitBoxGroup>(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "Dash");
            }
            this.attack = new OverlapAttack();
            this.attack.attacker = base.gameObject;
            this.attack.inflictor = base.gameObject;
            this.attack.teamIndex = base.GetTeam();
            // These damage and force values only apply until the first FixedUpdate, which replaces
            // both every tick.
            this.attack.damage = 3f * this.damageStat;
            this.attack.hitEffectPrefab = ToolbotDash.impactEffectPrefab;
            this.attack.forceVector = (base.characterMotor.velocity + Vector3.up).normalized * 10000f;
            this.attack.pushAwayForce = 10f;
            this.attack.hitBoxGroup = hitBoxGroup;
            this.attack.isCrit = base.RollCrit();
        }

        public override void OnExit()
        {
            // Trails are turned off unconditionally, whether or not they were emitting.
            base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R").gameObject.GetComponent<TrailRenderer>().emitting = false;
            base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L").gameObject.GetComponent<TrailRenderer>().emitting = false;
            base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R").gameObject.GetComponent<TrailRenderer>().emitting = false;
            base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L").gameObject.GetComponent<TrailRenderer>().emitting = false;
            if (characterBody)
            {
                // The end effect is skipped while the state machine is being destroyed.
                if (!outer.destroying && endEffectPrefab)
                {
                    EffectManager.SpawnEffect(endEffectPrefab, new EffectData
                    {
                        origin = characterBody.corePosition
                    }, false);
                }
                PlayAnimation("Dash, Override", "DashOut");
                modelAnimator.SetLayerWeight(modelAnimator.GetLayerIndex("Dash, Override"), 0f);
                if (NetworkServer.active)
                {
                    characterBody.RemoveBuff(BuffCatalog.FindBuffIndex("ArmorBoost"));
                }
            }
            // Adds one tick's worth of dash speed as real velocity, so the body keeps momentum
            // after the root motion stops.
            if (characterMotor && !characterMotor.disableAirControlUntilCollision)
            {
                characterMotor.velocity += GetIdealVelocity();
            }
            if (modelLocator)
            {
                modelLocator.normalizeToFloor = false;
            }
            Util.PlaySound(ToolbotDash.endSoundString, base.gameObject);
            modelAnimator.SetFloat("aimWeight", 1f);
            // base.OnExit runs last, after the cleanup that still needs the body and animator.
            base.OnExit();
        }

        /// <summary>
        /// Dash damage grows with speed but never drops below the base; for example, moveSpeed 10.5
        /// over base 7 gives 1.5, and slowed movement gives 1.
        /// </summary>
        private float GetDamageBoostFromSpeed()
        {
            return Mathf.Max(1f, base.characterBody.moveSpeed / base.characterBody.baseMoveSpeed);
        }

        /// <summary>
        /// Leaves idealDirection unchanged when there is no move input, so the dash keeps its last
        /// heading.
        /// </summary>
        private void UpdateDirection()
        {
            if (base.inputBank)
            {
                Vector2 direction = Util.Vector3XZToVector2XY(base.inputBank.moveVector);
                if (direction != Vector2.zero)
                {
                    direction.Normalize();
                    this.idealDirection = new Vector3(direction.x, 0f, direction.y).normalized;
                }
            }
        }

        /// <summary>
        /// Uses the body's current facing, which turns toward idealDirection through
        /// characterDirection, rather than idealDirection itself.
        /// </summary>
        private Vector3 GetIdealVelocity()
        {
            return base.characterDirection.forward * base.characterBody.moveSpeed * this.speedMultiplier;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Trails follow grounding changes, going off in the air and back on after landing.
            if (onGround != isGrounded)
            {
                onGround = isGrounded;
                if (onGround)
                {
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R").gameObject.GetComponent<TrailRenderer>().emitting = true;
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L").gameObject.GetComponent<TrailRenderer>().emitting = true;
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R").gameObject.GetComponent<TrailRenderer>().emitting = true;
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L").gameObject.GetComponent<TrailRenderer>().emitting = true;
                }
                else
                {
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R").gameObject.GetComponent<TrailRenderer>().emitting = false;
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L").gameObject.GetComponent<TrailRenderer>().emitting = false;
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R").gameObject.GetComponent<TrailRenderer>().emitting = false;
                    base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L").gameObject.GetComponent<TrailRenderer>().emitting = false;
                }
            }

            if (base.fixedAge >= this.duration)
            {
                this.outer.SetNextStateToMain();
            }
            else
            {
                // Both the authority and the server keep the heat timer, but each acts only on its
                // own part: the authority resets hits and the server adds buffs.
                if (base.isAuthority || NetworkServer.active)
                {
                    // With the defaults a tick fires each 0.125 seconds of fixedAge, though the
                    // discrete physics steps can stretch the spacing.
                    if (baseDuration / heatToGain <= fixedAge - heatTimeStamp)
                    {
                        heatTimeStamp = fixedAge;
                        heatGained = heatGained + 1;
                        // Ticks stop adding heat once heatGained reaches 20, so at most 19 stacks
                        // come from one dash, and none while the overheat buff is present.
                        if (heatToGain > heatGained && !characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
                        {
                            if (isAuthority)
                            {
                                // Clearing the ignore list lets the same enemies be hit again, so
                                // victims can take damage once per heat tick.
                                attack.ResetIgnoredHealthComponents();
                            }
                            // The server adds heat only below 99 stacks, so this never pushes the
                            // count past 99.
                            if (NetworkServer.active && characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) < 99)
                            {
                                characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
                            }
                        }
                    }
                }
                if (base.isAuthority)
                {
                    if (base.characterBody)
                    {
                        base.characterBody.isSprinting = true;
                    }
                    // The special skill can be used mid-dash by holding its key.
                    if (base.skillLocator.special && base.inputBank.skill4.down)
                    {
                        base.skillLocator.special.ExecuteIfReady();
                    }
                    this.UpdateDirection();
                    if (!this.inHitPause)
                    {
                        if (base.characterDirection)
                        {
                            base.characterDirection.moveVector = this.idealDirection;
                            if (base.characterMotor && !base.characterMotor.disableAirControlUntilCollision)
                            {
                                // Movement is applied as root motion scaled by the fixed timestep,
                                // and not at all while air control is disabled until a collision.
                                base.characterMotor.rootMotion += this.GetIdealVelocity() * Time.fixedDeltaTime;
                            }
                        }
                        // Damage is recomputed every tick as 4 × damageStat × speed boost; at a
                        // boost of 1.5 that is 6 × damageStat.
                        this.attack.damage = this.damageStat * (4f * GetDamageBoostFromSpeed());
                        // The force becomes the unit travel direction, which the knockback below
                        // scales by mass.
                        this.attack.forceVector = this.idealDirection;
                        this.victimsStruck.Clear();
                        // Fire returns true if anything was hit this tick, and it fills
                        // victimsStruck with the hurtboxes it struck.
                        if (this.attack.Fire(this.victimsStruck))
                        {
                            Util.PlaySound(ToolbotDash.impactSoundString, base.gameObject);
                            this.inHitPause = true;
                            this.hitPauseTimer = ToolbotDash.hitPauseDuration;
                            base.AddRecoil(-0.5f * ToolbotDash.recoilAmplitude, -0.5f * ToolbotDash.recoilAmplitude, -0.5f * ToolbotDash.recoilAmplitude, 0.5f * ToolbotDash.recoilAmplitude);
                            base.PlayAnimation("Impact", "LightImpact");
                            for (int i = 0; i < this.victimsStruck.Count; i++)
                            {
                                // Mass stays 0 for a victim with neither a CharacterMotor nor a
                                // Rigidbody, so that victim gets no knockback.
                                float mass = 0f;
                                HurtBox hurtBox = this.victimsStruck[i];
                                if (hurtBox.healthComponent)
                                {
                                    CharacterMotor victimMotor = hurtBox.healthComponent.GetComponent<CharacterMotor>();
                                    if (victimMotor)
                                    {
                                        mass = victimMotor.mass;
                                    }
                                    else
                                    {
                                        Rigidbody victimRigidbody = hurtBox.healthComponent.GetComponent<Rigidbody>();
                                        if (victimRigidbody)
                                        {
                                            mass = victimRigidbody.mass;
                                        }
                                    }
                                    // Zero-damage, zero-proc force equal to direction × mass × 2;
                                    // a 100-mass victim is pushed with 200.
                                    hurtBox.healthComponent.TakeDamageForce(new DamageInfo
                                    {
                                        damage = 0f,
                                        procCoefficient = 0f,
                                        force = this.attack.forceVector * mass * 2f,
                                        inflictor = base.gameObject,
                                        attacker = base.gameObject
                                    }, false, false);
                                    // For each victim, the dasher loses 1/75 of its combined
                                    // health, bypassing armor and never lethal; at 750 combined
                                    // health that is 10 per victim.
                                    this.healthComponent.TakeDamage(new DamageInfo
                                    {
                                        damage = this.healthComponent.combinedHealth / 75f,
                                        damageType = DamageType.NonLethal | DamageType.BypassArmor,
                                        procCoefficient = 0f,
                                        crit = false,
                                        procChainMask = default(ProcChainMask),
                                        force = Vector3.zero,
                                        position = this.characterBody.corePosition,
                                        damageColorIndex = DamageColorIndex.Default,
                                        inflictor = null,
                                        attacker = null,
                                    });
                                }
                            }
                            // Returning here skips nothing, because the hit is the last step of
                            // the tick.
                            return;
                        }
                    }
                    else
                    {
                        // During a hit pause the body is held still until
                        // ToolbotDash.hitPauseDuration has elapsed.
                        base.characterMotor.velocity = Vector3.zero;
                        this.hitPauseTimer -= Time.fixedDeltaTime;
                        if (this.hitPauseTimer <= 0f)
                        {
                            this.inHitPause = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a stun-level or stronger interrupt can end the dash early.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Stun;
        }
    }
}
