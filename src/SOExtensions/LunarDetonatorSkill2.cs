/*
 * Registers an asset-menu entry for a subclass of LunarDetonatorSkill that adds no fields or
 * behavior.
 */
using RoR2.Skills;
using UnityEngine;

namespace MELTPlugin.SOExtensions
{
    [CreateAssetMenu(fileName = "LunarDetonatorSkill2", menuName = "SyneRel/MELT/SkillDef/LunarDetonatorSkill2", order = 2)]
    public class LunarDetonatorSkill2 : LunarDetonatorSkill
    {
    }
}
