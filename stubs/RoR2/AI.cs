// Stand-in for Risk of Rain 2's monster AI (RoR2.CharacterAI): the AI finds the nearest enemy, evaluates its
// skill drivers in order (the first that returns a result drives the body) and presses that driver's skill
// slot while aiming and moving toward its target.
using System;
using System.Linq;
using UnityEngine;

namespace RoR2.CharacterAI
{
    /// <summary>
    /// On each FixedUpdate with a live body and input bank, the AI re-picks its enemy and dominant
    /// skill driver once its 0.2 s timer runs out. The enemy is the nearest one in range, and the
    /// driver is the first enabled one whose health, distance and readiness checks pass. Every step
    /// it turns that choice into aim, movement and at most one pressed skill slot.
    /// </summary>
    public class AISkillDriver : MonoBehaviour
    {
        public enum MovementType { Stop, ChaseMoveTarget, StrafeMovetarget, FleeMoveTarget }
        public string customName;
        public SkillSlot skillSlot = SkillSlot.None;
        public bool requireSkillReady;
        public float minDistance;
        public float maxDistance = float.PositiveInfinity;
        public float minUserHealthFraction = float.NegativeInfinity;
        public float maxUserHealthFraction = float.PositiveInfinity;
        public MovementType movementType = MovementType.ChaseMoveTarget;
    }

    public class BaseAI : MonoBehaviour
    {
        public class Target
        {
            public HurtBox bestHurtBox;
            public GameObject gameObject => bestHurtBox && bestHurtBox.healthComponent ? bestHurtBox.healthComponent.gameObject : null;
        }

        public struct SkillDriverEvaluation
        {
            public AISkillDriver dominantSkillDriver;
            public Target target;
            public Target aimTarget;
            public float separationSqrMagnitude;
        }

        public float enemySearchRange = 150f;
        public CharacterMaster master => GetComponent<CharacterMaster>();
        public CharacterBody body { get; private set; }
        public InputBankTest bodyInputBank { get; private set; }
        public AISkillDriver[] skillDrivers => GetComponents<AISkillDriver>();
        public Target currentEnemy = new Target();
        public SkillDriverEvaluation skillDriverEvaluation;
        protected BullseyeSearch enemySearch = new BullseyeSearch();
        float skillDriverUpdateTimer;

        public void FixedUpdate()
        {
            body = master ? master.GetBody() : null;
            bodyInputBank = body ? body.inputBank : null;
            if (!body || !bodyInputBank || !body.healthComponent.alive) return;
            skillDriverUpdateTimer -= Time.fixedDeltaTime;
            if (skillDriverUpdateTimer <= 0f)
            {
                skillDriverUpdateTimer = 0.2f;
                currentEnemy.bestHurtBox = FindEnemy();
                skillDriverEvaluation = EvaluateSkillDrivers();
            }
            UpdateBodyInputs();
        }

        HurtBox FindEnemy()
        {
            enemySearch.viewer = body;
            enemySearch.teamMaskFilter = TeamMask.allButNeutral;
            enemySearch.teamMaskFilter.RemoveTeam(master.teamIndex);
            enemySearch.sortMode = BullseyeSearch.SortMode.Distance;
            enemySearch.minDistanceFilter = 0f;
            enemySearch.maxDistanceFilter = enemySearchRange;
            enemySearch.searchOrigin = bodyInputBank.aimOrigin;
            enemySearch.searchDirection = Vector3.zero;
            enemySearch.maxAngleFilter = 180f;
            enemySearch.filterByLoS = false;
            enemySearch.RefreshCandidates();
            return enemySearch.GetResults().FirstOrDefault();
        }

        public SkillDriverEvaluation EvaluateSkillDrivers()
        {
            var current = skillDriverEvaluation;
            float healthFraction = body && body.healthComponent ? body.healthComponent.combinedHealth / Math.Max(1f, body.healthComponent.fullCombinedHealth) : 1f;
            foreach (var driver in skillDrivers)
            {
                if (!driver.enabled) continue;
                var result = EvaluateSingleSkillDriver(in current, driver, healthFraction);
                if (result.HasValue) return result.Value;
            }
            return default;
        }

        /// <summary>The driver counts when the user's health is in its range, its target is within its distances and, if required, its skill is ready.</summary>
        protected virtual SkillDriverEvaluation? EvaluateSingleSkillDriver(in SkillDriverEvaluation currentSkillDriverEvaluation, AISkillDriver aiSkillDriver, float myHealthFraction)
        {
            if (!body) return null;
            if (myHealthFraction < aiSkillDriver.minUserHealthFraction || myHealthFraction > aiSkillDriver.maxUserHealthFraction) return null;
            var slot = body.skillLocator ? body.skillLocator.GetSkill(aiSkillDriver.skillSlot) : null;
            if (aiSkillDriver.requireSkillReady && (!slot || !slot.IsReady())) return null;
            float distance = currentEnemy.gameObject ? Vector3.Distance(body.transform.position, currentEnemy.gameObject.transform.position) : float.PositiveInfinity;
            if (distance < aiSkillDriver.minDistance || distance > aiSkillDriver.maxDistance) return null;
            return new SkillDriverEvaluation { dominantSkillDriver = aiSkillDriver, target = currentEnemy, aimTarget = currentEnemy, separationSqrMagnitude = distance * distance };
        }

        void UpdateBodyInputs()
        {
            var driver = skillDriverEvaluation.dominantSkillDriver;
            var target = skillDriverEvaluation.target != null ? skillDriverEvaluation.target.gameObject : null;
            var toTarget = target ? target.transform.position - body.transform.position : Vector3.zero;
            if (target) bodyInputBank.aimDirection = toTarget;
            var flat = new Vector3(toTarget.x, 0f, toTarget.z).normalized;
            // Movement is a straight line on the ground plane toward, away from or sideways around
            // the target, with no pathfinding; the game's AI steers along its navigation node
            // graph instead.
            bodyInputBank.moveVector = !driver || !target ? Vector3.zero : driver.movementType switch
            {
                AISkillDriver.MovementType.ChaseMoveTarget => flat,
                AISkillDriver.MovementType.FleeMoveTarget => -flat,
                AISkillDriver.MovementType.StrafeMovetarget => Vector3.Cross(Vector3.up, flat),
                _ => Vector3.zero,
            };
            var pressed = driver ? driver.skillSlot : SkillSlot.None;
            bodyInputBank.skill1.PushState(pressed == SkillSlot.Primary);
            bodyInputBank.skill2.PushState(pressed == SkillSlot.Secondary);
            bodyInputBank.skill3.PushState(pressed == SkillSlot.Utility);
            bodyInputBank.skill4.PushState(pressed == SkillSlot.Special);
        }
    }
}
