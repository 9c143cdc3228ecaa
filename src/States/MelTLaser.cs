/*
 * Runs a held primary attack that fires a pair of half-damage hitscan beams each tick. The beams
 * are aimed at mirrored offsets around the crosshair, and the offsets rotate over time. While the
 * state is active, the server removes heat at heatPerSecond for as long as any heat stack remains.
 * The authority client fires the first pair on entry and then fires at baseFireFrequency scaled by
 * attack speed. The state returns to main once the primary button is found released at a shot
 * boundary.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MelTLaser : BaseSkillState
    {
        public static float recoil = 1f;

        public static float baseFireFrequency = 3f;

        public static float damageCoefficient = 1.4f;

        public static float procCo = 0.75f;

        public static GameObject laserParticlesPrefab = MELTContentPackProvider.laserParticles;

        public static GameObject laserImpactPrefab = MELTContentPackProvider.laserImpactParticles;

        /// <summary>
        /// Each of the two beams deals damageCoefficient / damageFractionPerRay. That is 1.4 / 2 =
        /// 0.7 of damageStat per beam, or 1.4 per tick if both hit, with force 5 each.
        /// </summary>
        public static float damageFractionPerRay = 2f;

        public float laserAngle = 3.5f;

        public float heatPerSecond = 6f;

        public float fireFrequency;

        public bool hitOverlapLastTick;

        public float heatTimer;

        public float fireAge;

        private Ray modifiedAimRay;

        private float updateTimer;

        private float rotationTimer;

        public override void OnEnter()
        {
            base.OnEnter();
            base.characterBody.SetAimTimer(2f);
            base.PlayAnimation("Gesture, Additive", "FireWelderEnter");
            Transform modelTransform = GetModelTransform();
            // For example, an attack speed of 1.5 gives 3 × 1.5 = 4.5 beam pairs per second.
            fireFrequency = baseFireFrequency * base.characterBody.attackSpeed;
            // The first pair fires immediately on entry, and only on the authority instance.
            if (base.isAuthority)
            {
                FireLaser(modelTransform);
            }
        }

        public override void OnExit()
        {
            base.PlayAnimation("Gesture, Additive", "FireWelderExit");
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            // With heatPerSecond 6, one heat stack is removed about every 0.167 s. The timer is
            // reset to zero, not reduced, so any overshoot past the interval is dropped.
            heatTimer += Time.deltaTime;
            if (NetworkServer.active && heatTimer >= 1f / heatPerSecond && base.characterBody.HasBuff(MELTContentPackProvider.buffDefHeat))
            {
                heatTimer = 0f;
                base.characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
                base.characterBody.RecalculateStats();
            }
            // Sprinting is forced off every tick while the laser runs.
            base.characterBody.isSprinting = false;
            base.characterBody.SetAimTimer(2f);
            updateTimer += Time.fixedDeltaTime;
            base.FixedUpdate();
            // Nothing further happens until a full shot interval has built up, and only the
            // authority instance fires or ends the state.
            if (!(updateTimer >= 1f / fireFrequency) || !base.isAuthority)
            {
                return;
            }
            // Release is checked only when a shot is due, so ending the state can lag the button
            // release by up to one interval.
            if (!base.inputBank.skill1.down)
            {
                outer.SetNextStateToMain();
                return;
            }
            // The interval is subtracted so the remainder carries over, and the frequency is then
            // refreshed so changes in attack speed apply to the next interval.
            updateTimer -= 1f / fireFrequency;
            fireFrequency = baseFireFrequency * base.characterBody.attackSpeed;
            Transform modelTransform = GetModelTransform();
            FireLaser(modelTransform);
        }

        public bool LaserHitDeligate(ref BulletAttack.BulletHit hit)
        {
            if (hit.entityObject.GetComponent<HealthComponent>() != null && hit.entityObject.GetComponent<HealthComponent>().body != null && NetworkServer.active)
            {
                hit.entityObject.GetComponent<HealthComponent>().body.AddTimedBuff(MELTContentPackProvider.buffDefFrost, 10f);
            }
            return true;
        }

        public void FireLaser(Transform modelTransform)
        {
            base.PlayAnimation("Gesture, Additive", "FireWelderLoop");
            // Without the tracer prefab, neither beam fires.
            if (MELTContentPackProvider.laserTracerMain != null)
            {
                modifiedAimRay = GetAimRay();
                // This beam gets offsets of −laserAngle·sin and −laserAngle·cos of (time·π/2), and
                // the second beam gets the same values with the opposite sign. The two stay
                // mirrored across the crosshair and circle it at 3.5 degrees once every 4 seconds.
                modifiedAimRay.direction = Util.ApplySpread(modifiedAimRay.direction, 0f, 0f, 1f, 1f, -laserAngle * Mathf.Sin(Time.time * Mathf.PI * 0.5f), -laserAngle * Mathf.Cos(Time.time * Mathf.PI * 0.5f));
                Util.PlayAttackSpeedSound("Play_mage_m2_iceSpear_shoot", base.gameObject, 1.5f * base.characterBody.attackSpeed);
                // Crit is rolled separately for each beam, so one beam can crit while the other
                // does not.
                new BulletAttack
                {
                    owner = base.gameObject,
                    weapon = base.gameObject,
                    origin = modifiedAimRay.origin,
                    aimVector = modifiedAimRay.direction,
                    minSpread = 0f,
                    maxSpread = 0f,
                    bulletCount = 1u,
                    damage = damageStat * (damageCoefficient / damageFractionPerRay),
                    force = 10f / damageFractionPerRay,
                    tracerEffectPrefab = MELTContentPackProvider.laserTracerMain,
                    muzzleName = "LaserMuzzle",
                    hitEffectPrefab = laserImpactPrefab,
                    isCrit = Util.CheckRoll(critStat, base.characterBody.master),
                    radius = 1f,
                    smartCollision = true,
                    damageType = DamageType.SlowOnHit,
                    procCoefficient = procCo
                }.Fire();
                base.characterBody.RecalculateStats();
                modifiedAimRay = GetAimRay();
                modifiedAimRay.direction = Util.ApplySpread(modifiedAimRay.direction, 0f, 0f, 1f, 1f, laserAngle * Mathf.Sin(Time.time * Mathf.PI * 0.5f), laserAngle * Mathf.Cos(Time.time * Mathf.PI * 0.5f));
                new BulletAttack
                {
                    owner = base.gameObject,
                    weapon = base.gameObject,
                    origin = modifiedAimRay.origin,
                    aimVector = modifiedAimRay.direction,
                    minSpread = 0f,
                    maxSpread = 0f,
                    bulletCount = 1u,
                    damage = damageStat * (damageCoefficient / damageFractionPerRay),
                    force = 10f / damageFractionPerRay,
                    tracerEffectPrefab = MELTContentPackProvider.laserTracerMain,
                    muzzleName = "LaserMuzzle",
                    hitEffectPrefab = laserImpactPrefab,
                    isCrit = Util.CheckRoll(critStat, base.characterBody.master),
                    radius = 1f,
                    smartCollision = true,
                    damageType = DamageType.SlowOnHit,
                    procCoefficient = procCo
                }.Fire();
                base.characterBody.RecalculateStats();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
