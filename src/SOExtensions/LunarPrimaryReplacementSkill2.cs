/*
 * Extends LunarPrimaryReplacementSkill with two inspector-set fields, a paired retool skill and a
 * light color, and creates it from the asset menu.
 */
using RoR2.Skills;
using UnityEngine;

namespace MELTPlugin.SOExtensions
{
    [CreateAssetMenu(fileName = "LunarPrimaryReplacementSkill2", menuName = "SyneRel/MELT/SkillDef/LunarPrimaryReplacementSkill2", order = 0)]
    public class LunarPrimaryReplacementSkill2 : LunarPrimaryReplacementSkill
    {
        [Header("MELT PairedSkill data")]
        public SkillDef retoolSkill;
        public PairedSkillDef.ControlLightColor lightColor;
    }
}
