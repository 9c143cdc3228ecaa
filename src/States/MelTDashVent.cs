/*
 * Runs a timed dash that sheds heat. For baseDuration seconds the character is driven along the
 * steered direction, and an overlap attack fires every tick. Unlike MelTDashOverclock it sheds
 * heat instead of gaining it, and the server pulls nearby enemies inward every tick. The server
 * removes one heat stack per tick. On exit it removes the remaining ticks' worth, unless a heavy
 * impact handed off to ToolbotDashImpact. A vacuum particle plays while the state lasts, the
 * server holds ArmorBoost on the character, and pressing jump on the authority switches to
 * MELTVentJump.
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
    public class MelTDashVent : BaseCharacterMain
    {
        public static float chargeDamageCoefficient = 5f;
        public static float hitPauseDuration = 0.05f;
        public static float knockbackDamageCoefficient = 2;
        public static float massThresholdForKnockback = 200;
        public static float knockbackForce = 500;
        /// <summary>
        /// Number of heat stacks shed over a full dash; with baseDuration 3, one stack goes every
        /// 0.1 s.
        /// </summary>
        public static int heatToGain = 30;
        [SerializeField]
        public float baseDuration = 3f;
        [SerializeField]
        public float speedMultiplier = 2f;
        /// <summary>
        /// Passed to attack.Fire, which adds the hurt boxes it strikes.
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
        /// Only the server counts this, and only the server reads it in OnExit.
        /// </summary>
        public int heatGained;
        public float heatTimeStamp;
        /// <summary>
        /// Set on a heavy impact; it stops OnExit from shedding the remaining heat.
        /// </summary>
        public bool interupted;

        public override void OnEnter()
        {
            base.OnEnter();
            heatTimeStamp = 0;
            duration = baseDuration;

            // The particle object may be inactive, so it is enabled before Play is called.
            Transform vacuumParticle = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("VacuumParticle");
            if (vacuumParticle)
            {
                if (!vacuumParticle.gameObject.activeSelf)
                {
                    vacuumParticle.gameObject.SetActive(value: true);
                }
                vacuumParticle.gameObject.GetComponent<ParticleSystem>().Play();
            }

            if (base.isAuthority && inputBank)
            {

                {
                    // Starts from the flattened aim direction; UpdateDirection overrides it with
                    // the movement input if any is held.
                    idealDirection = inputBank.aimDirection;
                    idealDirection.y = 0f;
                }
                UpdateDirection();
            }

            if (base.modelLocator)
            {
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
                base.characterBody.AddBuff(BuffCatalog.FindBuffIndex("ArmorBoost"));
            }
            HitBoxGroup hitBoxGroup = null;
            Transform modelTransform = GetModelTransform();
            if (modelTransform)
            {
                hitBoxGroup = Array.Find(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "Dash");
            }
            this.attack = new OverlapAttack();
            this.attack.attacker = this.gameObject;
            this.attack.inflictor = this.gameObject;
            this.attack.teamIndex = this.GetTeam();
            this.attack.damage = 2f * damageStat;
            this.attack.hitEffectPrefab = ToolbotDash.impactEffectPrefab;
            // Hits launch victims upward and push them away, using ToolbotDash's force magnitudes.
            this.attack.forceVector = Vector3.up * ToolbotDash.upwardForceMagnitude;
            this.attack.pushAwayForce = ToolbotDash.awayForceMagnitude;
            this.attack.hitBoxGroup = hitBoxGroup;
            // The attack never hits the dasher itself.
            this.attack.attackerFiltering = AttackerFiltering.NeverHitSelf;
            this.attack.isCrit = base.RollCrit();
        }

        public override void OnExit()
        {

            Transform vacuumParticle = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("VacuumParticle");
            if (vacuumParticle)
            {
                // Stops emission only, so particles already emitted fade on their own.
                vacuumParticle.gameObject.GetComponent<ParticleSystem>().Stop(withChildren: true, ParticleSystemStopBehavior.StopEmitting);

            }
            if (characterBody)
            {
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
                // Adds one tick's dash velocity as exit momentum so movement carries on after the
                // dash.
                characterMotor.velocity += GetIdealVelocity();
            }

            if (modelLocator)
            {
                modelLocator.normalizeToFloor = false;
            }

            Util.PlaySound(ToolbotDash.endSoundString, base.gameObject);
            base.modelAnimator.SetFloat("aimWeight", 1f);
            // For example, ending after 12 ticks removes up to 18 more stacks, stopping early once
            // the heat count reaches 0.
            if(NetworkServer.active && heatToGain > heatGained && !interupted)
            {
                for (int i = 0; i < heatToGain - heatGained; i++)
                {
                    if (base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) <= 0)
                    {
                        break;
                    }
                    base.characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
                }
            }
            base.OnExit();
        }

        private float GetDamageBoostFromSpeed()
        {
            // For example, moveSpeed 10 over base 7 gives about 1.43; anything slower than base
            // still counts as 1.
            return Mathf.Max(1f, base.characterBody.moveSpeed / base.characterBody.baseMoveSpeed);
        }

        private void UpdateDirection()
        {
            if (inputBank)
            {
                // Zero input keeps the previous direction.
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
            // speedMultiplier is 2 here, so moveSpeed 7 gives 14 units per second.
            return characterDirection.forward * base.characterBody.moveSpeed * speedMultiplier;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.fixedAge >= duration)
            {
                outer.SetNextStateToMain();
                return;
            }

            // Server-only vacuum pull, repeated every tick; it uses half the vent jump's range and
            // a much smaller force.
            if (NetworkServer.active)
            {
                var targets = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                // Passes 10 and 40 as the range and target cap; the list is rented from the shared
                // pool and returned below.
                BounceOrb.SearchForTargets(new BullseyeSearch(), base.characterBody.teamComponent.teamIndex, gameObject.transform.position, 10, 40, targets, new List<HealthComponent>());
                for (int i = 0, l = targets.Count; i < l; i++)
                {
                    HurtBox hurtBox = targets[i];
                    if (hurtBox)
                    {
                        DamageInfo damageInfo = new DamageInfo();
                        damageInfo.damage = 0;
                        damageInfo.inflictor = null;
                        // The negative factor turns the outward direction into a pull; for
                        // example, attackSpeedStat 1 gives 120 per tick.
                        damageInfo.force = (targets[i].healthComponent.gameObject.transform.position - gameObject.transform.position).normalized * -120 * attackSpeedStat;
                        damageInfo.crit = false;
                        damageInfo.procChainMask = new ProcChainMask();
                        damageInfo.procCoefficient = 0;
                        damageInfo.position = targets[i].healthComponent.gameObject.transform.position;
                        damageInfo.damageColorIndex = DamageColorIndex.Bleed;
                        damageInfo.attacker = this.gameObject;
                        hurtBox.healthComponent.TakeDamage(damageInfo);
                    }
                }
                HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(targets);
            }

            // A heat tick comes every baseDuration / heatToGain seconds of fixedAge, 0.1 s by
            // default, so up to 29 stacks are shed here and the rest on exit.
            if (NetworkServer.active && baseDuration / heatToGain <= this.fixedAge - heatTimeStamp)
            {
                heatTimeStamp = this.fixedAge;
                heatGained = heatGained + 1;
                // Heat is never removed below zero, and shedding stops once heatGained reaches
                // heatToGain.
                if (heatToGain > heatGained && base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) > 0 && NetworkServer.active)
                {
                    base.characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
                }
            }

            if (base.isAuthority)
            {

                if (base.characterBody)
                {
                    base.characterBody.isSprinting = true;
                }
                if (base.skillLocator.special && this.inputBank.skill4.down)
                {
                    base.skillLocator.special.ExecuteIfReady();
                }

                // SetNextState queues MELTVentJump; the steering and attack below still run for
                // this tick.
                if (base.inputBank.jump.down)
                {
                    outer.SetNextState(new MELTVentJump());
                }


                UpdateDirection();
                if (!inHitPause)
                {
                    if (characterDirection)
                    {
                        characterDirection.moveVector = idealDirection;
                        if (characterMotor && !characterMotor.disableAirControlUntilCollision)
                        {
                            characterMotor.rootMotion += GetIdealVelocity() * Time.fixedDeltaTime;
                        }
                    }
                    // For example, damageStat 12 at a speed ratio of 1.5 gives 12 * 2 * 1.5 = 36
                    // per hit, half of MelTDashOverclock's rate.
                    attack.damage = damageStat * (2 * GetDamageBoostFromSpeed());
                    // Fire returns true when something was hit this tick.
                    if (attack.Fire(victimsStruck))
                    {
                        PlayAnimation("Impact", "LightImpact");
                        Util.PlaySound(ToolbotDash.impactSoundString, base.gameObject);
                        inHitPause = true;
                        hitPauseTimer = ToolbotDash.hitPauseDuration;
                        AddRecoil(-0.5f * ToolbotDash.recoilAmplitude, -0.5f * ToolbotDash.recoilAmplitude, -0.5f * ToolbotDash.recoilAmplitude, 0.5f * ToolbotDash.recoilAmplitude);
                        for (int j = 0; j < victimsStruck.Count; j++)
                        {
                            // Mass comes from the victim's CharacterMotor, else from its
                            // Rigidbody, else it stays 0.
                            float mass = 0;
                            HurtBox hurtBox = victimsStruck[j];
                            if (hurtBox.healthComponent)
                            {
                                HealthComponent victimHealthComponent = hurtBox.healthComponent;
                                CharacterMotor victimMotor = victimHealthComponent.GetComponent<CharacterMotor>();
                                if (victimMotor)
                                {
                                    mass = victimMotor.mass;

                                }
                                else
                                {
                                    Rigidbody victimRigidbody = victimHealthComponent.GetComponent<Rigidbody>();
                                    if (victimRigidbody)
                                    {
                                        mass = victimRigidbody.mass;

                                    }
                                }
                                // A heavy victim always ends this dash in ToolbotDashImpact,
                                // passing on the direction, the speed boost and the crit roll;
                                // there is no overdrive shove here.
                                if (mass >= ToolbotDash.massThresholdForKnockback)
                                {
                                    interupted = true;
                                    outer.SetNextState(new ToolbotDashImpact
                                    {
                                        victimHealthComponent = victimHealthComponent,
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
                else
                {
                    // During the hit pause the character is held still until the timer drops below
                    // zero.
                    base.characterMotor.velocity = Vector3.zero;
                    hitPauseTimer -= Time.fixedDeltaTime;
                    if (hitPauseTimer < 0f)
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
