/*
 * Plays a vent blast effect, then has the server pull nearby enemies toward the character, and the
 * owning client launch the character upward and set off a small blast. It then returns to the main
 * state at once. MelTDashVent enters it when jump is held during that dash. The state does all its
 * work in OnEnter; FixedUpdate and OnExit only defer to the base class.
 */
using EntityStates;
using RoR2;
using RoR2.Orbs;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MELTVentJump : BaseCharacterMain
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // transmit: false spawns the effect only on the machine running this code, so it is
            // not sent over the network.
            EffectManager.SpawnEffect(MELTContentPackProvider.ventBlast, new EffectData
            {
                origin = base.characterBody.corePosition
            }, transmit: false);
            if (NetworkServer.active)
            {
                // The target list is borrowed from a shared pool and is handed back after the
                // loop, so nothing between the two calls may keep a reference to it.
                var targets = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                // Looks for enemies of the character's team around its position, with 20 and 40
                // passed as the search range and target cap; the empty list excludes no one.
                BounceOrb.SearchForTargets(new BullseyeSearch(), base.characterBody.teamComponent.teamIndex, gameObject.transform.position, 20, 40, targets, new List<HealthComponent>());
                for (int i = 0, l = targets.Count; i < l; i++)
                {
                    HurtBox hurtBox = targets[i];
                    if (hurtBox)
                    {
                        DamageInfo damageInfo = new DamageInfo();
                        damageInfo.damage = 0;
                        damageInfo.inflictor = null;
                        // The direction from the character to the target is flipped by the
                        // negative factor, so this zero-damage, zero-proc hit only pulls the
                        // target in. For example, attackSpeedStat 1.5 gives a pull of 1500 toward
                        // the character.
                        damageInfo.force = (targets[i].healthComponent.gameObject.transform.position - gameObject.transform.position).normalized * -1000 * attackSpeedStat;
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
            if (isAuthority)
            {
                // Boosts horizontal speed 1.8 times and drops any downward speed so falling does
                // not eat into the upward force below. For example, velocity (10, -5, 0) becomes
                // (18, 0, 0).
                base.characterMotor.velocity = new Vector3(base.characterMotor.velocity.x * 1.8f, Mathf.Max(base.characterMotor.velocity.y, 0), base.characterMotor.velocity.z * 1.8f);
                base.characterMotor.ApplyForce(Vector3.up * 10000, true, false);
                // Deals 2 times damageStat within 10 units, falling off linearly with distance;
                // baseForce 0 means the blast itself adds no knockback.
                var blast = new BlastAttack
                {
                    radius = 10,
                    position = base.characterBody.corePosition,
                    baseForce = 0f,
                    attacker = gameObject,
                    teamIndex = base.teamComponent.teamIndex,
                    attackerFiltering = AttackerFiltering.Default,
                    baseDamage = base.damageStat * 2,
                    falloffModel = BlastAttack.FalloffModel.Linear,
                    damageType = DamageType.Generic,
                    procCoefficient = 1f
                };
                blast.Fire();
            }
            // The state ends in the same frame it starts, so no later tick runs.
            outer.SetNextStateToMain();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
