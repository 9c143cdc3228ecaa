/*
 * AI brain that ties skill-driver choice to the body's heat buff count. Drivers of the heat-aware
 * subclass are accepted or rejected by their heat range, and a timed random check forces a fresh
 * evaluation when heat nears a mode switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.CharacterAI;

namespace MELTPlugin
{
    public class MELTAI : BaseAI
    {
		public float heatCheckTimer = 0.35f;

		private HurtBox FindEnemyHurtBox(float maxDistance, bool full360Vision, bool filterByLoS)
		{
			if (!body) return null;
			enemySearch.viewer = body;
			enemySearch.teamMaskFilter = TeamMask.allButNeutral;
			enemySearch.teamMaskFilter.RemoveTeam(master.teamIndex);
			enemySearch.sortMode = BullseyeSearch.SortMode.Distance;
			enemySearch.minDistanceFilter = 0f;
			enemySearch.maxDistanceFilter = maxDistance;
			enemySearch.searchOrigin = bodyInputBank.aimOrigin;
			enemySearch.searchDirection = bodyInputBank.aimDirection;
			enemySearch.maxAngleFilter = full360Vision ? 180 : 90;
			enemySearch.filterByLoS = filterByLoS;
			enemySearch.RefreshCandidates();
			IEnumerable<HurtBox> results = enemySearch.GetResults();
			foreach (HurtBox candidate in results)
			{
				if (candidate.healthComponent && candidate.healthComponent.body && candidate.healthComponent.body.baseNameToken.ToLower().Contains("nem"))
				{
					return candidate;
				}
			}
			return results.FirstOrDefault();
		}

		public void FixedUpdate()
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts
			// physics time.
			heatCheckTimer -= Time.deltaTime;
			if(heatCheckTimer <= 0)
            {
				heatCheckTimer = 0.35f;
				// Roughly one check in twenty (about every 7 seconds on average) looks at heat.
				if(UnityEngine.Random.value > 0.95)
                {
					if(body && body.GetComponent<MELTComponent>())
                    {
						int heat = body.GetBuffCount(MELTContentPackProvider.buffDefHeat);
						bool switching = body.GetComponent<MELTComponent>().switchState;
						// Re-evaluation is forced when heat is at 95 or above and switchState is
						// false, or at 15 or below and it is true; for example, heat 96 with
						// switchState false qualifies.
						if ((!switching && heat >= 95) || (switching && heat <= 15))
						{
							// The new evaluation is set before base.FixedUpdate runs, so this tick
							// already acts on it.
							skillDriverEvaluation = base.EvaluateSkillDrivers();
						}
					}
                    else
                    {
						PlasmaLog.LogWarn("MELTAI: Failed to locate MELTComponent of associated CharacterBody!", false);
					}
                }
            }
			base.FixedUpdate();
		}
		/// <summary>
		/// Returning null rejects the driver; other driver types and bodies without the component
		/// fall through to the base rules.
		/// </summary>
		protected override BaseAI.SkillDriverEvaluation? EvaluateSingleSkillDriver(in BaseAI.SkillDriverEvaluation currentSkillDriverEvaluation, AISkillDriver aiSkillDriver, float myHealthFraction)
        {
			if (body && body.GetComponent<MELTComponent>())
			{
				if (aiSkillDriver as MELTAISkillDriver)
				{
					int heat = body.GetBuffCount(MELTContentPackProvider.buffDefHeat);
					if ((aiSkillDriver as MELTAISkillDriver).isRetool)
                    {
						// Retool drivers qualify only at the edges: with minHeat 15 and maxHeat
						// 95, heat 96 or 10 passes and heat 50 returns null.
						if (heat >= (aiSkillDriver as MELTAISkillDriver).maxHeat || heat <= (aiSkillDriver as MELTAISkillDriver).minHeat)
						{
							return base.EvaluateSingleSkillDriver(in currentSkillDriverEvaluation, aiSkillDriver, myHealthFraction);
						}
                    }
                    else
                    {
						// Ordinary heat drivers need heat inside the inclusive range, so with the
						// defaults of 0 and 100 any heat passes.
						if (heat >= (aiSkillDriver as MELTAISkillDriver).minHeat && heat <= (aiSkillDriver as MELTAISkillDriver).maxHeat)
						{
							return base.EvaluateSingleSkillDriver(in currentSkillDriverEvaluation, aiSkillDriver, myHealthFraction);
						}
					}
					return null;
				}
				else
				{
					return base.EvaluateSingleSkillDriver(in currentSkillDriverEvaluation, aiSkillDriver, myHealthFraction);
				}
			}
			else
			{
				PlasmaLog.LogWarn("MELTAI: Failed to locate MELTComponent of associated CharacterBody!", false);
				return base.EvaluateSingleSkillDriver(in currentSkillDriverEvaluation, aiSkillDriver, myHealthFraction);
			}
		}
	}
}
