/*
 * Runs a held short-range welding attack that repeatedly fires an overlap attack through a named
 * model hitbox group and shows welder particles and lights. While the state is active, the server
 * adds heat at heatPerSecond unless the body is overheated. At 70 or more heat stacks, the state
 * switches to the large particles and the "BuzzsawBig" hitbox, and it switches back below 70. The
 * authority instance fires hits at baseFireFrequency scaled by attack speed. The state ends on
 * release of the primary button or when an overheat begins after entry.
 */
using EntityStates;
using EntityStates.Mage.Weapon;
using EntityStates.Toolbot;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MelTWelder : BaseSkillState
    {
        public static float baseFireFrequency = 4.5f;

        public static float heatPerSecond = 10f;

        /// <summary>
        /// This is captured on entry so that only an overheat starting mid-attack ends the state.
        /// </summary>
        private bool startedOverheat;

        public float damageCoefficient = 3.5f;

        public float fireFrequency;

        private OverlapAttack attack;

        public bool hitOverlapLastTick;

        /// <summary>
        /// This starts false, so if the state is entered at 70 or more heat, the first FixedUpdate
        /// switches to the large mode.
        /// </summary>
        public bool isHighHeat;

        public float heatTimer;

        public float fireAge;

        private Transform particleTransform;

        private Transform particleTransformLarge;

        private ParticleSystem particleSystem;

        private ParticleSystem particleSystemLarge;

        private GameObject particleLight;

        private GameObject particleLightLarge;

        public override void OnEnter()
        {
            // This is read before base.OnEnter, as in the grenade states.
            startedOverheat = base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat);
            base.OnEnter();
            base.characterBody.SetAimTimer(2f);
            if (base.gameObject.GetComponent<MELTComponent>())
            {
                particleTransform = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("WelderParticles");
                particleTransformLarge = base.gameObject.GetComponent<MELTComponent>().childLocator.FindChild("BigWelderParticles");
                if (particleTransform != null)
                {
                    if (!particleTransform.gameObject.activeSelf)
                    {
                        particleTransform.gameObject.SetActive(true);
                    }
                    particleSystem = particleTransform.gameObject.GetComponent<ParticleSystem>();
                    particleSystem.Play(true);
                    // The light is taken to be the second child of each particle transform.
                    particleLight = particleTransform.GetChild(1).gameObject;
                    particleLight.SetActive(true);
                }
                if (particleTransformLarge != null)
                {
                    if (!particleTransformLarge.gameObject.activeSelf)
                    {
                        particleTransformLarge.gameObject.SetActive(true);
                    }
                    particleSystemLarge = particleTransformLarge.gameObject.GetComponent<ParticleSystem>();
                    particleLightLarge = particleTransformLarge.GetChild(1).gameObject;
                    // The large effect starts with its light off and is not played until heat
                    // reaches 70.
                    particleLightLarge.gameObject.SetActive(false);
                }
                else
                {
                    // Only a missing large transform is logged here. A missing small transform is
                    // silently skipped.
                    PlasmaLog.LogWarn("Failed to locate welder particle transform!", false);
                }
            }
            else
            {
                PlasmaLog.LogWarn("Failed to locate welder particles!", false);
            }
            fireFrequency = baseFireFrequency * base.characterBody.attackSpeed;
            Transform modelTransform = GetModelTransform();
            base.PlayAnimation("Gesture, Additive", "FireWelderEnter");
            attack = new OverlapAttack();
            attack.attacker = base.gameObject;
            attack.inflictor = base.gameObject;
            attack.teamIndex = TeamComponent.GetObjectTeam(attack.attacker);
            // Damage per hit is divided by the base frequency, not the scaled one, so attack speed
            // raises the hit rate but not the damage per hit. For example, damageStat 12 gives 3.5
            // × 12 / 4.5 ≈ 9.33 per hit. At attack speed 2 that is 9 hits per second, about 84
            // damage per second.
            attack.damage = damageCoefficient * damageStat / baseFireFrequency;
            attack.damageType = DamageType.Freeze2s;
            attack.procCoefficient = 1f;
            if (FireBuzzsaw.impactEffectPrefab != null)
            {
                attack.hitEffectPrefab = FireBuzzsaw.impactEffectPrefab;
            }
            if (modelTransform != null)
            {
                // This is null if the model has no group with that name.
                attack.hitBoxGroup = System.Array.Find(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "Buzzsaw");
            }
            // This roll is replaced before each hit in FixedUpdate.
            attack.isCrit = Util.CheckRoll(critStat, base.characterBody.master);
            Util.PlaySound(Flamethrower.startAttackSoundString, base.gameObject);
        }

        public override void OnExit()
        {
            Util.PlaySound(Flamethrower.endAttackSoundString, base.gameObject);
            base.PlayAnimation("Gesture, Additive", "FireWelderExit");
            if (particleTransform != null)
            {
                particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                particleLight.SetActive(false);
            }
            else
            {
                PlasmaLog.LogWarn("Failed to locate welder particle transform!", false);
            }
            if (particleTransformLarge != null)
            {
                particleSystemLarge.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                particleLightLarge.SetActive(false);
            }
            else
            {
                PlasmaLog.LogWarn("Failed to locate welder particle transform!", false);
            }
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            // At 10 stacks per second, going from 0 to the 70-stack large mode takes about 7
            // seconds. The timer resets to zero rather than subtracting, so overshoot is lost.
            heatTimer += Time.deltaTime;
            if (NetworkServer.active && heatTimer >= 1f / heatPerSecond && !base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
            {
                heatTimer = 0f;
                base.characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
                base.characterBody.RecalculateStats();
            }
            base.FixedUpdate();
            // The tick keeps running after the state change is requested. The heat, visuals and
            // hits below still run this frame.
            if (!startedOverheat && base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
            {
                outer.SetNextStateToMain();
            }
            // The isHighHeat flag makes each swap of particles and hitbox happen once per crossing
            // of 70 stacks, not on every tick.
            if (isHighHeat && base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) < 70)
            {
                isHighHeat = false;
                if (particleTransform != null)
                {
                    if (!particleTransform.gameObject.activeSelf)
                    {
                        particleTransform.gameObject.SetActive(true);
                    }
                    particleSystem.Play(true);
                    particleLight.SetActive(true);
                }
                if (particleTransformLarge != null)
                {
                    particleSystemLarge.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                    particleLightLarge.SetActive(false);
                }
                Transform modelTransform = GetModelTransform();
                if (modelTransform != null)
                {
                    attack.hitBoxGroup = System.Array.Find(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "Buzzsaw");
                }
            }
            else if (!isHighHeat && base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) >= 70)
            {
                isHighHeat = true;
                if (particleTransform != null)
                {
                    particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                    particleLight.SetActive(false);
                }
                if (particleTransformLarge != null)
                {
                    particleSystemLarge.Play(true);
                    particleLightLarge.SetActive(true);
                }
                Transform modelTransform = GetModelTransform();
                if (modelTransform != null)
                {
                    attack.hitBoxGroup = System.Array.Find(modelTransform.GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "BuzzsawBig");
                }
            }
            base.characterBody.SetAimTimer(2f);
            if (base.isAuthority)
            {
                fireAge += Time.deltaTime;
                fireFrequency = baseFireFrequency * base.characterBody.attackSpeed;
                // This loop catches up on several hits if a long frame has built up more than one
                // interval. fireAge keeps the leftover time.
                while (fireAge >= 1f / fireFrequency)
                {
                    // Clearing the ignored list lets the same targets be hit again on every tick.
                    attack.ResetIgnoredHealthComponents();
                    attack.isCrit = base.characterBody.RollCrit();
                    attack.damage = damageCoefficient * damageStat / baseFireFrequency;
                    hitOverlapLastTick = attack.Fire();
                    if (hitOverlapLastTick)
                    {
                        Util.PlaySound(FireBuzzsaw.impactSoundString, base.gameObject);
                    }
                    fireAge -= 1f / fireFrequency;
                }
                // Unlike the laser, release is checked on every authority tick.
                if (!base.inputBank.skill1.down)
                {
                    outer.SetNextStateToMain();
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
