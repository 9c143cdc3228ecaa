// Stand-in for Risk of Rain 2's attacks and searches: overlap (hit box), bullet (ray) and blast (sphere)
// attacks hit the hurt boxes of other teams and lower their health; bullseye searches find enemies by team,
// distance and angle; projectiles fly, and explode at their fuse or on impact; effects are instantiated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    /// <summary>
    /// Attacks find their victims by scanning every HurtBox in HurtBox.all rather than by physics
    /// queries, and damage them through HealthComponent.TakeDamage. HitRules decides who can be
    /// hit: the attacker itself only under AlwaysHitSelf, otherwise any team but the attacker's, or
    /// anyone when the team is None. Effects are only instantiated, and sounds are only recorded.
    /// </summary>
    public enum AttackerFiltering { Default, AlwaysHit, NeverHitSelf, AlwaysHitSelf }

    static class HitRules
    {
        internal static bool CanHit(HurtBox hurtBox, TeamIndex attackerTeam, GameObject attacker, AttackerFiltering filtering)
        {
            var hc = hurtBox.healthComponent;
            if (!hc || !hc.alive || !hurtBox.gameObject.activeInHierarchy) return false;
            bool self = attacker && hc.gameObject == attacker;
            if (self) return filtering == AttackerFiltering.AlwaysHitSelf;
            return attackerTeam == TeamIndex.None || hurtBox.teamIndex != attackerTeam;
        }

        internal static bool BoxOverlaps(Transform box, Collider c)
        {
            var half = box.lossyScale * 0.5f;
            var q = c.ClosestPoint(box.position);
            for (int i = 0; i < 4; i++)
            {
                var l = Quaternion.Inverse(box.rotation) * (q - box.position);
                var clamped = new Vector3(Mathf.Clamp(l.x, -Math.Abs(half.x), Math.Abs(half.x)), Mathf.Clamp(l.y, -Math.Abs(half.y), Math.Abs(half.y)), Mathf.Clamp(l.z, -Math.Abs(half.z), Math.Abs(half.z)));
                if ((clamped - l).sqrMagnitude < 1e-6f) return true;
                var b = box.position + box.rotation * clamped;
                var next = c.ClosestPoint(b);
                if ((next - b).sqrMagnitude < 1e-6f) return true;
                q = next;
            }
            return false;
        }
    }

    public class OverlapAttack
    {
        public GameObject attacker;
        public GameObject inflictor;
        public TeamIndex teamIndex = TeamIndex.None;
        public AttackerFiltering attackerFiltering = AttackerFiltering.NeverHitSelf;
        public Vector3 forceVector;
        public float pushAwayForce;
        public float damage = 1f;
        public bool isCrit;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public HitBoxGroup hitBoxGroup;
        public GameObject hitEffectPrefab;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
        public Vector3 lastFireAverageHitPosition;
        readonly List<HealthComponent> ignoredHealthComponentList = new List<HealthComponent>();

        public bool Fire(List<HurtBox> hitResults = null)
        {
            if (!hitBoxGroup) return false;
            var hits = new List<HurtBox>();
            foreach (var hitBox in hitBoxGroup.hitBoxes)
            {
                if (!hitBox || !hitBox.gameObject.activeInHierarchy) continue;
                foreach (var hurtBox in HurtBox.all.ToArray())
                {
                    if (!HitRules.CanHit(hurtBox, teamIndex, attacker, attackerFiltering)) continue;
                    if (ignoredHealthComponentList.Contains(hurtBox.healthComponent) || hits.Any(h => h.healthComponent == hurtBox.healthComponent)) continue;
                    if (hurtBox.collider && HitRules.BoxOverlaps(hitBox.transform, hurtBox.collider)) hits.Add(hurtBox);
                }
            }
            if (hits.Count == 0) return false;
            var sum = Vector3.zero;
            foreach (var hurtBox in hits)
            {
                var hc = hurtBox.healthComponent;
                ignoredHealthComponentList.Add(hc);
                hitResults?.Add(hurtBox);
                var position = hurtBox.transform.position;
                sum += position;
                var away = attacker ? (position - attacker.transform.position).normalized : Vector3.zero;
                if (hitEffectPrefab) EffectManager.SimpleImpactEffect(hitEffectPrefab, position, -away, true);
                hc.TakeDamage(new DamageInfo
                {
                    attacker = attacker, inflictor = inflictor, damage = damage, crit = isCrit, position = position,
                    force = forceVector + away * pushAwayForce, procChainMask = procChainMask, procCoefficient = procCoefficient,
                    damageType = damageType, damageColorIndex = damageColorIndex,
                });
            }
            lastFireAverageHitPosition = sum / hits.Count;
            return true;
        }

        public void ResetIgnoredHealthComponents() => ignoredHealthComponentList.Clear();
    }

    public class BulletAttack
    {
        public struct BulletHit
        {
            public Vector3 direction;
            public Vector3 point;
            public float distance;
            public Collider collider;
            public GameObject entityObject;
        }
        public GameObject owner;
        public GameObject weapon;
        public Vector3 origin;
        public Vector3 aimVector;
        public float minSpread;
        public float maxSpread;
        public uint bulletCount = 1;
        public float damage = 1f;
        public float force;
        public float radius;
        public float maxDistance = 200f;
        public float procCoefficient = 1f;
        public GameObject tracerEffectPrefab;
        public GameObject hitEffectPrefab;
        public string muzzleName = "";
        public bool isCrit;
        public bool smartCollision;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;

        public void Fire()
        {
            var team = TeamComponent.GetObjectTeam(owner);
            for (uint i = 0; i < bulletCount; i++)
            {
                var direction = Util.ApplySpread(aimVector, minSpread, maxSpread, 1f, 1f);
                var ray = new Ray(origin, direction);
                float end = Physics.Raycast(ray, out var worldHit, maxDistance, LayerIndex.world.mask, QueryTriggerInteraction.Ignore) ? worldHit.distance : maxDistance;
                HurtBox target = null;
                float targetDistance = end;
                foreach (var hurtBox in HurtBox.all.ToArray())
                {
                    if (!HitRules.CanHit(hurtBox, team, owner, AttackerFiltering.NeverHitSelf) || !hurtBox.collider) continue;
                    float t = Mathf.Clamp(Vector3.Dot(hurtBox.transform.position - origin, ray.direction), 0f, maxDistance);
                    var p = ray.GetPoint(t);
                    if ((hurtBox.collider.ClosestPoint(p) - p).magnitude <= radius && t <= targetDistance) { target = hurtBox; targetDistance = t; }
                }
                var endPoint = ray.GetPoint(targetDistance);
                if (target)
                {
                    target.healthComponent.TakeDamage(new DamageInfo
                    {
                        attacker = owner, inflictor = weapon, damage = damage, crit = isCrit, position = endPoint, force = ray.direction * force,
                        procCoefficient = procCoefficient, damageType = damageType, damageColorIndex = damageColorIndex,
                    });
                    if (hitEffectPrefab) EffectManager.SimpleImpactEffect(hitEffectPrefab, endPoint, -ray.direction, true);
                }
                if (tracerEffectPrefab)
                {
                    var muzzle = origin;
                    var locator = weapon ? weapon.GetComponent<ModelLocator>() : null;
                    var childLocator = locator && locator.modelTransform ? locator.modelTransform.GetComponent<ChildLocator>() : null;
                    var muzzleTransform = childLocator ? childLocator.FindChild(muzzleName) : null;
                    if (muzzleTransform) muzzle = muzzleTransform.position;
                    EffectManager.SpawnEffect(tracerEffectPrefab, new EffectData { origin = endPoint, start = muzzle }, true);
                }
            }
        }
    }

    public class BlastAttack
    {
        public enum FalloffModel { None, Linear, SweetSpot }
        public struct Result { public int hitCount; }
        public GameObject attacker;
        public GameObject inflictor;
        public TeamIndex teamIndex;
        public AttackerFiltering attackerFiltering;
        public Vector3 position;
        public float radius;
        public FalloffModel falloffModel = FalloffModel.Linear;
        public float baseDamage;
        public float baseForce;
        public Vector3 bonusForce;
        public bool crit;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;

        public Result Fire()
        {
            var victims = new Dictionary<HealthComponent, float>();
            foreach (var hurtBox in HurtBox.all.ToArray())
            {
                if (!HitRules.CanHit(hurtBox, teamIndex, attacker, attackerFiltering) || !hurtBox.collider) continue;
                float d = (hurtBox.collider.ClosestPoint(position) - position).magnitude;
                if (d > radius) continue;
                var hc = hurtBox.healthComponent;
                if (!victims.TryGetValue(hc, out var best) || d < best) victims[hc] = d;
            }
            foreach (var (hc, d) in victims)
            {
                float falloff = falloffModel == FalloffModel.Linear ? 1f - Mathf.Clamp01(d / radius)
                    : falloffModel == FalloffModel.SweetSpot ? 1f - (d > radius / 2f ? 0.75f : 0f) : 1f;
                var dir = (hc.transform.position - position).normalized;
                hc.TakeDamage(new DamageInfo
                {
                    attacker = attacker, inflictor = inflictor, damage = baseDamage * falloff, crit = crit, position = hc.transform.position,
                    force = dir * baseForce * falloff + bonusForce, damageType = damageType, damageColorIndex = damageColorIndex,
                    procChainMask = procChainMask, procCoefficient = procCoefficient,
                });
            }
            return new Result { hitCount = victims.Count };
        }
    }

    public class BullseyeSearch
    {
        public enum SortMode { None, Distance, Angle, DistanceAndAngle }
        public CharacterBody viewer;
        public Vector3 searchOrigin;
        public Vector3 searchDirection;
        public float minDistanceFilter;
        public float maxDistanceFilter = float.PositiveInfinity;
        public TeamMask teamMaskFilter = TeamMask.all;
        public bool filterByLoS = true;
        public bool filterByDistinctEntity;
        public QueryTriggerInteraction queryTriggerInteraction;
        public SortMode sortMode = SortMode.Distance;
        public float minAngleFilter;
        public float maxAngleFilter = 180f;
        List<HurtBox> candidates = new List<HurtBox>();

        public void RefreshCandidates()
        {
            var found = new List<(HurtBox box, float distance, float angle)>();
            foreach (var hurtBox in HurtBox.all.ToArray())
            {
                var hc = hurtBox.healthComponent;
                if (!hurtBox.isBullseye || !hc || !hc.alive || !teamMaskFilter.HasTeam(hurtBox.teamIndex)) continue;
                if (viewer && hc.gameObject == viewer.gameObject) continue;
                var offset = hurtBox.transform.position - searchOrigin;
                float distance = offset.magnitude;
                if (distance < minDistanceFilter || distance > maxDistanceFilter) continue;
                float angle = searchDirection == Vector3.zero ? 0f : Vector3.Angle(searchDirection, offset);
                if (angle < minAngleFilter || angle > maxAngleFilter) continue;
                if (filterByLoS && distance > 0f && Physics.Raycast(new Ray(searchOrigin, offset), out var hit, distance, LayerIndex.world.mask, QueryTriggerInteraction.Ignore)) continue;
                found.Add((hurtBox, distance, angle));
            }
            IEnumerable<(HurtBox box, float distance, float angle)> sorted = sortMode switch
            {
                SortMode.Distance => found.OrderBy(f => f.distance),
                SortMode.Angle => found.OrderBy(f => f.angle),
                SortMode.DistanceAndAngle => found.OrderBy(f => f.distance * f.angle),
                _ => found,
            };
            candidates = sorted.Select(f => f.box).ToList();
            if (filterByDistinctEntity) candidates = candidates.GroupBy(h => h.healthComponent).Select(g => g.First()).ToList();
        }

        public IEnumerable<HurtBox> GetResults() => candidates;
    }

    public class EffectData
    {
        public Vector3 origin;
        public Vector3 start;
        public Quaternion rotation = Quaternion.identity;
        public float scale = 1f;
        public Color32 color = new Color32(255, 255, 255, 255);
        public GameObject rootObject;
    }

    /// <summary>On an effect prefab: receives the data it was spawned with.</summary>
    public class EffectComponent : MonoBehaviour { public EffectData effectData; }

    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration = 1f;
        float age;
        private void FixedUpdate() { age += Time.fixedDeltaTime; if (age >= duration) Destroy(gameObject); }
    }

    public static class EffectManager
    {
        /// <summary>Instantiates the effect at the data's origin; no rendering.</summary>
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            // The transmit flag is ignored, so the effect exists only locally; in the game, a true
            // transmit sends the effect to the other players.
            if (!effectPrefab) return;
            var effect = UnityEngine.Object.Instantiate(effectPrefab, effectData.origin, effectData.rotation);
            effect.transform.localScale = Vector3.one * effectData.scale;
            var component = effect.GetComponent<EffectComponent>();
            if (component) component.effectData = effectData;
        }
        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit)
        {
            if (!effectPrefab || !obj) return;
            var locator = obj.GetComponent<ModelLocator>();
            var childLocator = locator && locator.modelTransform ? locator.modelTransform.GetComponent<ChildLocator>() : null;
            var muzzle = childLocator ? childLocator.FindChild(muzzleName) : null;
            SpawnEffect(effectPrefab, new EffectData { origin = muzzle ? muzzle.position : obj.transform.position }, transmit);
        }
        public static void SimpleImpactEffect(GameObject effectPrefab, Vector3 hitPos, Vector3 normal, bool transmit) =>
            SpawnEffect(effectPrefab, new EffectData { origin = hitPos, rotation = Quaternion.LookRotation(normal) }, transmit);
    }

    public static class Util
    {
        /// <summary>Sounds are not played: each is recorded here.</summary>
        public static readonly List<string> playedSounds = new List<string>();
        /// <summary>
        /// No sound plays: a non-empty event name is appended to playedSounds and 0 is returned,
        /// whereas the game posts the event to its audio engine and returns the playing id.
        /// </summary>
        public static uint PlaySound(string soundString, GameObject gameObject) { if (!string.IsNullOrEmpty(soundString)) playedSounds.Add(soundString); return 0; }
        /// <summary>
        /// The attack speed argument is ignored here; the game also passes it to the sound as a
        /// parameter.
        /// </summary>
        public static uint PlayAttackSpeedSound(string soundString, GameObject gameObject, float attackSpeedStat) => PlaySound(soundString, gameObject);

        public static bool CheckRoll(float percentChance, CharacterMaster effectOwnerMaster) => CheckRoll(percentChance, effectOwnerMaster ? effectOwnerMaster.luck : 0f, effectOwnerMaster);
        /// <summary>Positive luck rolls again and keeps the best; negative luck rolls again and keeps the worst.</summary>
        public static bool CheckRoll(float percentChance, float luck = 0f, CharacterMaster effectOwnerMaster = null)
        {
            if (percentChance <= 0f) return false;
            if (percentChance >= 100f) return true;
            int rolls = 1 + (int)Math.Ceiling(Math.Abs(luck));
            bool any = false, all = true;
            for (int i = 0; i < rolls; i++)
            {
                bool success = UnityEngine.Random.Range(0f, 100f) < percentChance;
                any |= success; all &= success;
            }
            return luck >= 0f ? any : all;
        }

        public static CharacterBody HurtBoxColliderToBody(Collider collider)
        {
            var hurtBox = collider ? collider.GetComponent<HurtBox>() : null;
            return hurtBox && hurtBox.healthComponent ? hurtBox.healthComponent.body : null;
        }

        /// <summary>The nearest hit along the ray that is not one of the body's own colliders.</summary>
        public static bool CharacterRaycast(GameObject bodyObject, Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Physics.Nearest(Physics.Colliders(layerMask, queryTriggerInteraction).Where(c => !bodyObject || !Under(c.transform, bodyObject.transform)),
                ray, maxDistance, out hitInfo);
        static bool Under(Transform t, Transform ancestor) { for (; t; t = t.parent) if (t == ancestor) return true; return false; }

        public static Vector2 Vector3XZToVector2XY(Vector3 vector3) => new Vector2(vector3.x, vector3.z);

        public static Vector3 ApplySpread(Vector3 aimDirection, float minSpread, float maxSpread, float spreadYawScale, float spreadPitchScale, float bonusYaw = 0f, float bonusPitch = 0f)
        {
            var up = Vector3.up;
            var right = Vector3.Cross(up, aimDirection);
            if (right.sqrMagnitude < 1e-6f) right = Vector3.right;
            float spread = UnityEngine.Random.Range(minSpread, maxSpread), around = UnityEngine.Random.Range(0f, 360f);
            float yaw = spread * Mathf.Cos(around * Mathf.Deg2Rad) * spreadYawScale + bonusYaw;
            float pitch = spread * Mathf.Sin(around * Mathf.Deg2Rad) * spreadPitchScale + bonusPitch;
            return Quaternion.AngleAxis(yaw, up) * (Quaternion.AngleAxis(pitch, right.normalized) * aimDirection);
        }
    }

    public class FootstepHandler : MonoBehaviour { public GameObject footstepDustPrefab; }

    public class ShakeEmitter : MonoBehaviour { public float duration; public float radius; }

    public class LimbMatcher : MonoBehaviour
    {
        [Serializable]
        public struct LimbPair { public Transform originalTransform; public string targetChildLimb; }
        public LimbPair[] limbPairs = new LimbPair[0];
    }

    public class Interactor : MonoBehaviour
    {
        /// <summary>Interacts with the object (its IInteractable components begin their interaction).</summary>
        public void AttemptInteraction(GameObject interactableObject)
        {
            // There is no interactability check and no server round trip, so every IInteractable
            // on the object begins at once; the game first requires the interactable to report
            // itself available.
            foreach (var interactable in interactableObject.GetComponents<IInteractable>()) interactable.OnInteractionBegin(this);
        }
    }

    public interface IInteractable { void OnInteractionBegin(Interactor activator); }

    public class PurchaseInteraction : MonoBehaviour, IInteractable
    {
        [Serializable] public class PurchaseEvent : UnityEngine.Events.UnityEvent<Interactor> { }
        public string displayNameToken;
        public string contextToken;
        public int cost;
        public bool available = true;
        public PurchaseEvent onPurchase = new PurchaseEvent();
        public void OnInteractionBegin(Interactor activator)
        {
            // Cost is neither checked nor paid here, unlike the game, which requires the
            // interactor to afford it. The first interaction turns available off, so later ones do
            // nothing.
            if (!available) return;
            available = false;
            onPurchase.Invoke(activator);
        }
    }
}

namespace RoR2.Orbs
{
    public class BounceOrb
    {
        /// <summary>Finds up to maxTargets enemies of teamIndex within range of position, nearest first, skipping the excluded.</summary>
        public static void SearchForTargets(BullseyeSearch search, TeamIndex teamIndex, Vector3 position, float range, int maxTargets, List<HurtBox> dest, List<HealthComponent> exclusions)
        {
            search.searchOrigin = position;
            search.searchDirection = Vector3.zero;
            search.teamMaskFilter = TeamMask.allButNeutral;
            search.teamMaskFilter.RemoveTeam(teamIndex);
            search.filterByLoS = false;
            search.sortMode = BullseyeSearch.SortMode.Distance;
            search.maxDistanceFilter = range;
            search.RefreshCandidates();
            foreach (var hurtBox in search.GetResults())
            {
                if (dest.Count >= maxTargets) break;
                if (exclusions.Contains(hurtBox.healthComponent)) continue;
                exclusions.Add(hurtBox.healthComponent);
                dest.Add(hurtBox);
            }
        }
    }
}

namespace RoR2.Projectile
{
    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab;
        public Vector3 position;
        public Quaternion rotation;
        public GameObject owner;
        public GameObject target;
        public float damage;
        public float force;
        public bool crit;
        public DamageColorIndex damageColorIndex;
        public float speedOverride;
        public bool useSpeedOverride;
        public float fuseOverride;
        public bool useFuseOverride;
    }

    public class ProjectileManager
    {
        static ProjectileManager _instance;
        public static ProjectileManager instance => _instance ??= new ProjectileManager();

        public GameObject FireProjectile(FireProjectileInfo info)
        {
            // The projectile is created on the spot on whichever side calls this; in the game, a
            // client's call is sent to the server as a request instead.
            if (!info.projectilePrefab) return null;
            var projectile = UnityEngine.Object.Instantiate(info.projectilePrefab, info.position, info.rotation);
            var controller = projectile.GetComponent<ProjectileController>();
            if (controller) { controller.owner = info.owner; controller.target = info.target; }
            var filter = projectile.GetComponent<TeamFilter>();
            if (filter) filter.teamIndex = TeamComponent.GetObjectTeam(info.owner);
            var damage = projectile.GetComponent<ProjectileDamage>();
            if (damage) { damage.damage = info.damage; damage.crit = info.crit; damage.force = info.force; damage.damageColorIndex = info.damageColorIndex; }
            var simple = projectile.GetComponent<ProjectileSimple>();
            if (simple && info.useSpeedOverride) simple.desiredForwardSpeed = info.speedOverride;
            var explosion = projectile.GetComponent<ProjectileImpactExplosion>();
            if (explosion && info.useFuseOverride) explosion.lifetime = info.fuseOverride;
            if (projectile.GetComponent<NetworkIdentity>()) NetworkServer.Spawn(projectile);
            return projectile;
        }
    }

    public class ProjectileController : MonoBehaviour
    {
        public GameObject owner;
        public GameObject target;
        public float procCoefficient = 1f;
    }

    public class ProjectileDamage : MonoBehaviour
    {
        public float damage;
        public bool crit;
        public float force;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
    }

    /// <summary>Flies straight along its forward at the desired speed; removed after its lifetime.</summary>
    public class ProjectileSimple : MonoBehaviour
    {
        public float desiredForwardSpeed = 20f;
        public float lifetime = 5f;
        float age;
        /// <summary>
        /// Position is written directly rather than through a Rigidbody velocity as in the game, so
        /// the projectile passes through colliders. Only ProjectileImpactExplosion's overlap test
        /// stops it, and when that component is present, its lifetime, not this one, removes the
        /// object.
        /// </summary>
        private void FixedUpdate()
        {
            transform.position += transform.forward * desiredForwardSpeed * Time.fixedDeltaTime;
            age += Time.fixedDeltaTime;
            if (age >= lifetime && !GetComponent<ProjectileImpactExplosion>()) Destroy(gameObject);
        }
    }

    /// <summary>Explodes when its lifetime (fuse) runs out or it touches the world or an enemy: a blast, then its child projectiles.</summary>
    public class ProjectileImpactExplosion : MonoBehaviour
    {
        public float lifetime = 5f;
        public float blastRadius = 5f;
        public float blastDamageCoefficient = 1f;
        public float blastProcCoefficient = 1f;
        public BlastAttack.FalloffModel falloffModel = BlastAttack.FalloffModel.None;
        public GameObject impactEffect;
        public bool fireChildren;
        public GameObject childrenProjectilePrefab;
        public int childrenCount;
        public float childrenDamageCoefficient = 1f;
        public float impactRadius = 0.5f;
        float age;
        bool detonated;

        private void FixedUpdate()
        {
            age += Time.fixedDeltaTime;
            if (age >= lifetime || Touching()) Detonate();
        }

        bool Touching()
        {
            var team = TeamComponent.GetObjectTeam(gameObject);
            foreach (var c in Physics.OverlapSphere(transform.position, impactRadius, LayerIndex.world.mask | LayerIndex.entityPrecise.mask, QueryTriggerInteraction.Ignore))
            {
                var hurtBox = c.GetComponent<HurtBox>();
                if (!hurtBox || (hurtBox.teamIndex != team && hurtBox.healthComponent && hurtBox.healthComponent.alive)) return true;
            }
            return false;
        }

        public void Detonate()
        {
            if (detonated) return;
            detonated = true;
            var controller = GetComponent<ProjectileController>();
            var damage = GetComponent<ProjectileDamage>();
            var owner = controller ? controller.owner : null;
            if (NetworkServer.active)
            {
                new BlastAttack
                {
                    attacker = owner, inflictor = gameObject, teamIndex = TeamComponent.GetObjectTeam(gameObject), position = transform.position,
                    radius = blastRadius, baseDamage = (damage ? damage.damage : 0f) * blastDamageCoefficient, crit = damage && damage.crit,
                    baseForce = damage ? damage.force : 0f, falloffModel = falloffModel, procCoefficient = blastProcCoefficient,
                    damageType = damage ? damage.damageType : DamageType.Generic,
                }.Fire();
                if (impactEffect) EffectManager.SpawnEffect(impactEffect, new EffectData { origin = transform.position, scale = blastRadius }, true);
                // Every child starts at the blast point with identity rotation, so children that
                // move along their forward, like ProjectileSimple, all fly along world forward
                // together; the game spreads children by random angle offsets.
                if (fireChildren && childrenProjectilePrefab)
                    for (int i = 0; i < childrenCount; i++)
                        ProjectileManager.instance.FireProjectile(new FireProjectileInfo
                        {
                            projectilePrefab = childrenProjectilePrefab, position = transform.position, rotation = Quaternion.identity,
                            owner = owner, damage = (damage ? damage.damage : 0f) * childrenDamageCoefficient, crit = damage && damage.crit,
                        });
            }
            Destroy(gameObject);
        }
    }
}

namespace HG
{
    public static class CollectionPool<TElement, TCollection> where TCollection : ICollection<TElement>, new()
    {
        static readonly Stack<TCollection> pool = new Stack<TCollection>();
        public static TCollection RentCollection() => pool.Count > 0 ? pool.Pop() : new TCollection();
        public static void ReturnCollection(TCollection collection) { collection.Clear(); pool.Push(collection); }
    }
}
