/*
 * Skill driver that adds a heat window and a retool flag, which the heat-aware AI reads when it
 * decides whether the driver may run.
 */
using UnityEngine;
using RoR2;
using RoR2.CharacterAI;

namespace MELTPlugin
{
    /// <summary>
    /// With the default bounds of 0 to 100, a non-retool driver accepts any heat.
    /// </summary>
    public class MELTAISkillDriver : AISkillDriver
    {
        public bool isRetool;
        public int minHeat;
        public int maxHeat = 100;
	}
}
