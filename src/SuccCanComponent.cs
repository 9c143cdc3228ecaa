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
            List<HurtBox> list = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
            BounceOrb.SearchForTargets(new BullseyeSearch(), teamFilter.teamIndex, base.gameObject.transform.position, 25, 40, list, new List<HealthComponent>());
            for (int i = 0; i < list.Count; i++)
            {
                HurtBox val = list[i];
                if (val == null)
                {
                    continue;
                }
                DamageInfo val2 = new DamageInfo();
                val2.damage = 0f;
                val2.inflictor = null;
                val2.force = (list[i].healthComponent.gameObject.transform.position - base.gameObject.transform.position).normalized * force;
                val2.crit = false;
                val2.procChainMask = default(ProcChainMask);
                val2.procCoefficient = 0f;
                val2.position = list[i].healthComponent.gameObject.transform.position;
                val2.damageColorIndex = DamageColorIndex.Item;
                if (base.GetComponent<ProjectileController>() != null && base.GetComponent<ProjectileController>().owner != null)
                {
                    val2.attacker = base.GetComponent<ProjectileController>().owner;
                }
                val.healthComponent.TakeDamage(val2);
            }
        }
    }
}
