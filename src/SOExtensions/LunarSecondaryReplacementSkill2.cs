/*
 * Registers an asset-menu entry for a subclass of LunarSecondaryReplacementSkill that adds no
 * fields or behavior.
 */
using RoR2.Skills;
using UnityEngine;

namespace MELTPlugin.SOExtensions
{
    [CreateAssetMenu(fileName = "LunarSecondaryReplacementSkill2", menuName = "SyneRel/MELT/SkillDef/LunarSecondaryReplacementSkill2", order = 1)]
    public class LunarSecondaryReplacementSkill2 : LunarSecondaryReplacementSkill
    {
    }
}
