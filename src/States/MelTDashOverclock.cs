/*
 * Runs a timed dash that builds heat. For baseDuration seconds the character is driven along the
 * steered input direction, and a melee overlap attack fires every tick. Heat ticks come every
 * baseDuration / heatToGain seconds; the server adds one heat buff per tick. On exit it adds
 * whatever ticks were missed, unless a heavy impact interrupted the dash or the overheat buff is
 * present. Holding 70 or more heat on entry turns on overdrive: a second pair of wheel trails,
 * rehits on every heat tick, and heavy victims shoved instead of stopping the dash. ArmorBoost is
 * added on entry and removed on exit on the server, and the wheel trails follow the grounded
 * state.
 */
using R2API;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using EntityStates.Toolbot;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MelTDashOverclock : BaseCharacterMain
    {
        public static float chargeDamageCoefficient = 2f;
        public static float hitPauseDuration = 0.05f;
        public static float knockbackDamageCoefficient = 2;
        public static float massThresholdForKnockback = 200;
        public static float knockbackForce = 500;
        public static int heatToGain = 30;
        /// <summary>
        /// Dash length in seconds; it also sets the heat tick interval, for example 3 / 30 = 0.1 s.
        /// </summary>
        [SerializeField]
        public float baseDuration = 3f;
        /// <summary>
        /// Scales moveSpeed into dash speed; for example, moveSpeed 7 gives 17.5 units per second.
        /// </summary>
        [SerializeField]
        public float speedMultiplier = 2.5f;

        /// <summary>
        /// attack.Fire fills this with the hurt boxes it struck; it is cleared before every fire so
        /// only this tick's hits are checked.
        /// </summary>
        private List<HurtBox> victimsStruck = new List<HurtBox>();

        public static string impactSoundString;

        [SerializeField]
        public GameObject startEffectPrefab;

        [SerializeField]
        public GameObject endEffectPrefab;

        private float duration;
        private float hitPauseTimer;
        private bool inHitPause;
        private Vector3 idealDirection;
        private OverlapAttack attack;
        /// <summary>
        /// Read once in OnEnter, so heat gained or lost during the dash does not switch overdrive
        /// on or off.
        /// </summary>
        public bool overdrive;
        /// <summary>
        /// Counts heat ticks so far; OnExit adds heatToGain minus this many stacks.
        /// </summary>
        public int heatGained;
        /// <summary>
        /// fixedAge of the last heat tick; it starts at 0, so the first tick lands one interval
        /// into the dash.
        /// </summary>
        public float heatTimeStamp;
        /// <summary>
        /// Set when a heavy victim hands the dash to ToolbotDashImpact; it blocks the heat top-up
        /// in OnExit.
        /// </summary>
        public bool interupted;
        /// <summary>
        /// Last seen grounded state, compared every tick so the trails are switched only when it
        /// changes.
        /// </summary>
        public bool onGround = true;
        public bool readyToReset;

        public override void OnEnter()
        {
            base.OnEnter();
            onGround = isGrounded;
            overdrive = characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) >= 70;
            if (onGround)
            {
                // Trails are looked up by name through MELTComponent's childLocator on every call;
                // the second pair is lit only in overdrive.
                Transform wheelTrailR = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R");
                wheelTrailR.gameObject.GetComponent<TrailRenderer>().emitting = true;

                Transform wheelTrailL = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L");
                wheelTrailL.gameObject.GetComponent<TrailRenderer>().emitting = true;
                if (overdrive)
                {
                    Transform wheelTrail2R = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R");
                    wheelTrail2R.gameObject.GetComponent<TrailRenderer>().emitting = true;

                    Transform wheelTrail2L = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L");
                    wheelTrail2L.gameObject.GetComponent<TrailRenderer>().emitting = true;
                }
            }
            heatTimeStamp = 0;
            duration = baseDuration;

            if (isAuthority && inputBank)
            {

                {
                    // Starts from the aim direction flattened onto the ground; UpdateDirection
                    // then replaces it with the movement input if any is held.
                    idealDirection = inputBank.aimDirection;
                    idealDirection.y = 0f;
                }
                UpdateDirection();
            }

            if (base.modelLocator)
            {
                // Tilts the model to the floor slope while dashing; OnExit turns this back off.
                modelLocator.normalizeToFloor = true;
            }

            if (startEffectPrefab && base.characterBody)
            {
                EffectManager.SpawnEffect(startEffectPrefab, new EffectData
                {
                    origin = base.characterBody.corePosition
                }, transmit: false);
            }

            if (characterDirection)
            {
                characterDirection.forward = idealDirection;
            }

            Util.PlaySound(ToolbotDash.startSoundString, base.gameObject);
            PlayAnimation("Dash, Override", "Dash");
            base.modelAnimator.SetLayerWeight(base.modelAnimator.GetLayerIndex("Dash, Override"), 1f);
            base.modelAnimator.SetFloat("aimWeight", 0f);
            if (NetworkServer.active)
            {
                // Only the server adds the buff, and OnExit removes one stack, so the add and the
                // remove must stay paired.
                base.characterBody.AddBuff(BuffCatalog.FindBuffIndex("ArmorBoost"));
            }
            HitBoxGroup hitBoxGroup = null;
            Transform modelTransform = GetModelTransform();
            if (modelTransform)
            {
                // Picks the model's HitBoxGroup named Dash; without a model transform or a match,
                // hitBoxGroup stays null.
                hitBoxGroup = Array.Find(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "Dash");
            }
            this.attack = new OverlapAttack();
            this.attack.attacker = this.gameObject;
            this.attack.inflictor = this.gameObject;
            this.attack.teamIndex = this.GetTeam();
            // Starting values only: FixedUpdate recomputes damage from speed and replaces
            // forceVector every tick.
            this.attack.damage = 4f * damageStat;
            this.attack.hitEffectPrefab = ToolbotDash.impactEffectPrefab;
            this.attack.forceVector = (base.characterMotor.velocity + Vector3.up).normalized * 10000f;
            this.attack.pushAwayForce = 10f;
            this.attack.hitBoxGroup = hitBoxGroup;
            // Crit is rolled once for the whole dash and passed on to ToolbotDashImpact on a heavy
            // hit.
            this.attack.isCrit = base.RollCrit();
        }

        public override void OnExit()
        {

            // All four trails are switched off whether or not they were lit, so exit needs no
            // knowledge of overdrive or grounded state.
            Transform wheelTrailR = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R");
            wheelTrailR.gameObject.GetComponent<TrailRenderer>().emitting = false;

            Transform wheelTrailL = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L");
            wheelTrailL.gameObject.GetComponent<TrailRenderer>().emitting = false;

            Transform wheelTrail2R = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R");
            wheelTrail2R.gameObject.GetComponent<TrailRenderer>().emitting = false;

            Transform wheelTrail2L = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L");
            wheelTrail2L.gameObject.GetComponent<TrailRenderer>().emitting = false;
            if (characterBody)
            {
                // No end effect is spawned while the state machine is being destroyed.
                if (!base.outer.destroying && endEffectPrefab)
                {
                    EffectManager.SpawnEffect(endEffectPrefab, new EffectData
                    {
                        origin = base.characterBody.corePosition
                    }, transmit: false);
                }
                PlayAnimation("Dash, Override", "DashOut");
                base.modelAnimator.SetLayerWeight(base.modelAnimator.GetLayerIndex("Dash, Override"), 0f);
                if (NetworkServer.active)
                {
                    base.characterBody.RemoveBuff(BuffCatalog.FindBuffIndex("ArmorBoost"));
                }
            }
            if (characterMotor && !characterMotor.disableAirControlUntilCollision)
            {
                // Adds one tick's dash velocity as momentum so the character keeps moving after
                // the dash ends.
                characterMotor.velocity += GetIdealVelocity();
            }

            if (modelLocator)
            {
                modelLocator.normalizeToFloor = false;
            }

            Util.PlaySound(ToolbotDash.endSoundString, base.gameObject);
            base.modelAnimator.SetFloat("aimWeight", 1f);
            // Tops up the heat, for example a dash cut short after 10 heat ticks adds 20 more
            // stacks here. A heavy-impact stop, the overheat buff, or running on a client skips
            // this.
            if (heatToGain > heatGained && NetworkServer.active && !interupted && !base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
            {
                for (int i = 0; i < heatToGain - heatGained; i++)
                {
                    base.characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
                }
            }
            base.OnExit();
        }

        private float GetDamageBoostFromSpeed()
        {
            // Gives the speed ratio, never below 1. For example, moveSpeed 14 over base 7 gives 2,
            // which doubles the dash damage.
            return Mathf.Max(1f, base.characterBody.moveSpeed / base.characterBody.baseMoveSpeed);
        }

        private void UpdateDirection()
        {
            if (inputBank)
            {
                // Flattens the movement input to the ground plane; with no input the previous
                // direction is kept, so the dash holds its line.
                Vector2 direction = Util.Vector3XZToVector2XY(inputBank.moveVector);
                if (direction != Vector2.zero)
                {
                    direction.Normalize();
                    idealDirection = new Vector3(direction.x, 0f, direction.y).normalized;
                }
            }
        }

        private Vector3 GetIdealVelocity()
        {
            // Facing direction times moveSpeed times speedMultiplier; used for the per-tick root
            // motion and the exit push.
            return characterDirection.forward * base.characterBody.moveSpeed * speedMultiplier;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Runs on every machine so each one shows trails that match its own grounded state.
            if(onGround != isGrounded)
            {
                onGround = isGrounded;
                if (onGround)
                {
                    Transform wheelTrailR = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R");
                    wheelTrailR.gameObject.GetComponent<TrailRenderer>().emitting = true;

                    Transform wheelTrailL = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L");
                    wheelTrailL.gameObject.GetComponent<TrailRenderer>().emitting = true;
                    if (overdrive)
                    {
                        Transform wheelTrail2R = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R");
                        wheelTrail2R.gameObject.GetComponent<TrailRenderer>().emitting = true;

                        Transform wheelTrail2L = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L");
                        wheelTrail2L.gameObject.GetComponent<TrailRenderer>().emitting = true;
                    }
                }
                else
                {
                    Transform wheelTrailR = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.R");
                    wheelTrailR.gameObject.GetComponent<TrailRenderer>().emitting = false;

                    Transform wheelTrailL = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail.L");
                    wheelTrailL.gameObject.GetComponent<TrailRenderer>().emitting = false;
                    if (overdrive)
                    {
                        Transform wheelTrail2R = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.R");
                        wheelTrail2R.gameObject.GetComponent<TrailRenderer>().emitting = false;

                        Transform wheelTrail2L = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WheelTrail2.L");
                        wheelTrail2L.gameObject.GetComponent<TrailRenderer>().emitting = false;
                    }
                }
            }

            // Ends the dash after duration; the return skips the rest of the tick.
            if (base.fixedAge >= duration)
            {
                outer.SetNextStateToMain();
                return;
            }

            // Both the authority and the server count ticks. The authority needs them to time
            // overdrive rehits, and the server needs them to add heat.
            if (isAuthority || NetworkServer.active)
            {
                if (baseDuration / heatToGain <= this.fixedAge - heatTimeStamp)
                {
                    heatTimeStamp = this.fixedAge;
                    heatGained = heatGained + 1;
                    // No heat is added once heatGained reaches heatToGain or while the overheat
                    // buff is present.
                    if (heatToGain > heatGained && !base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
                    {
                        if (overdrive && isAuthority)
                        {
                            // Overdrive clears the attack's list of already-hit targets, so the
                            // same enemies can be struck again every heat tick.
                            attack.ResetIgnoredHealthComponents();
                        }
                        if (NetworkServer.active)
                        {
                            base.characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
                        }
                    }
                }
            }

            if (isAuthority)
            {
                if (base.characterBody)
                {
                    // Keeps the body sprinting for the whole dash.
                    base.characterBody.isSprinting = true;
                }
                // The special skill can still be used mid-dash.
                if (base.skillLocator.special && this.inputBank.skill4.down)
                {
                    base.skillLocator.special.ExecuteIfReady();
                }

                UpdateDirection();
                if (!inHitPause)
                {
                    if (characterDirection)
                    {
                        characterDirection.moveVector = idealDirection;
                        if (characterMotor && !characterMotor.disableAirControlUntilCollision)
                        {
                            // Movement is applied through root motion scaled by the fixed step
                            // rather than by setting velocity.
                            characterMotor.rootMotion += GetIdealVelocity() * Time.fixedDeltaTime;
                        }
                    }
                    // For example, damageStat 12 at a speed ratio of 1.5 gives 12 * 4 * 1.5 = 72
                    // per hit.
                    attack.damage = damageStat * (4 * GetDamageBoostFromSpeed());
                    // Knockback points along the unit dash direction, which also sets the
                    // direction of the overdrive shove below.
                    attack.forceVector = idealDirection;
                    victimsStruck.Clear();
                    // Fire returns true when it hit something this tick; that starts the hit pause
                    // and the heavy-victim check.
                    if (attack.Fire(victimsStruck))
                    {
                        Util.PlaySound(ToolbotDash.impactSoundString, base.gameObject);
                        inHitPause = true;
                        hitPauseTimer = ToolbotDash.hitPauseDuration;
                        AddRecoil(-0.5f * ToolbotDash.recoilAmplitude, -0.5f * ToolbotDash.recoilAmplitude, -0.5f * ToolbotDash.recoilAmplitude, 0.5f * ToolbotDash.recoilAmplitude);
                        PlayAnimation("Impact", "LightImpact");
                        for (int j = 0; j < victimsStruck.Count; j++)
                        {
                            // Mass comes from the victim's CharacterMotor, else from its
                            // Rigidbody, else it stays 0.
                            float mass = 0;
                            HurtBox hurtBox = victimsStruck[j];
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
                                // Heavy victims: overdrive shoves them and the dash goes on;
                                // otherwise the dash hands off to ToolbotDashImpact.
                                if (mass >= ToolbotDash.massThresholdForKnockback)
                                {
                                    if (overdrive)
                                    {
                                        // The push scales with mass along the dash direction, for
                                        // example mass 300 gives a force of 1200, with no damage
                                        // or procs.
                                        hurtBox.healthComponent.TakeDamageForce(new DamageInfo() { damage = 0f, procCoefficient = 0f, force = attack.forceVector * mass * 4, inflictor = gameObject, attacker = gameObject }, false, false);
                                    }
                                    else
                                    {
                                        // Marks the dash so OnExit skips the heat top-up; break
                                        // stops checking the remaining victims after the handoff.
                                        interupted = true;
                                        outer.SetNextState(new ToolbotDashImpact
                                        {
                                            victimHealthComponent = hurtBox.healthComponent,
                                            idealDirection = idealDirection,
                                            damageBoostFromSpeed = GetDamageBoostFromSpeed(),
                                            isCrit = attack.isCrit
                                        });
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // During the hit pause the character is held still until hitPauseTimer runs
                    // out.
                    base.characterMotor.velocity = Vector3.zero;
                    hitPauseTimer -= Time.fixedDeltaTime;
                    if (hitPauseTimer <= 0f)
                    {
                        inHitPause = false;
                    }
                }
            }
            
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only Stun priority or higher can interrupt the dash.
            return InterruptPriority.Stun;
        }
    }
}
