/*
 * When the object starts, it finds nearby hurt boxes that are not on its team and applies a
 * zero-damage, zero-proc hit to each one. This acts only as a push along the line from this object
 * to the target, scaled by force. It runs once in Start. The search uses a range of 25 and at most
 * 40 targets, and it excludes no health components.
 */
using System.Collections.Generic;
using RoR2;
using RoR2.Orbs;
using RoR2.Projectile;
using UnityEngine;

namespace MELTPlugin
{
    public class SuccCanComponent : MonoBehaviour
    {
        public TeamFilter teamFilter;
        public float force;
        public int frost;
        public void Start()
        {
            // The rented pool list is returned after the loop.
            List<HurtBox> targets = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
            BounceOrb.SearchForTargets(new BullseyeSearch(), teamFilter.teamIndex, base.gameObject.transform.position, 25, 40, targets, new List<HealthComponent>());
            for (int i = 0; i < targets.Count; i++)
            {
                HurtBox hurtBox = targets[i];
                if (hurtBox == null)
                {
                    continue;
                }
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.damage = 0f;
                damageInfo.inflictor = null;
                // The direction is normalized, so the push magnitude equals the absolute value of
                // force. A negative force points the push toward this object.
                damageInfo.force = (targets[i].healthComponent.gameObject.transform.position - base.gameObject.transform.position).normalized * force;
                damageInfo.crit = false;
                damageInfo.procChainMask = default(ProcChainMask);
                // A proc coefficient of zero means the hit triggers no on-hit item effects.
                damageInfo.procCoefficient = 0f;
                damageInfo.position = targets[i].healthComponent.gameObject.transform.position;
                damageInfo.damageColorIndex = DamageColorIndex.Item;
                // The attacker is credited only when a projectile owner exists. Otherwise it stays
                // unset.
                if (base.GetComponent<ProjectileController>() != null && base.GetComponent<ProjectileController>().owner != null)
                {
                    damageInfo.attacker = base.GetComponent<ProjectileController>().owner;
                }
                hurtBox.healthComponent.TakeDamage(damageInfo);
            }
            HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(targets);
        }
    }
}
