/*
 * A skill definition asset that also carries a partner skill, a control light color and animator
 * names. Init links each pair's retoolSkill both ways, so either skill of a pair names the other.
 */
using UnityEngine;
using RoR2;
using RoR2.Skills;
using UnityEngine.Networking;
using HG;

namespace MELTPlugin
{
    [CreateAssetMenu(fileName = "PairedSkillDef", menuName = "SyneRel/MELT/PairedSkillDef", order = 1)]
    public class PairedSkillDef : SkillDef
    {
        [Header("MELT PairedSkill data")]
        public SkillDef retoolSkill;
        public ControlLightColor lightColor;
        public bool playRetoolAnim;

        /// <summary>
        /// Default animator layer and state names, which each asset can override in the inspector.
        /// </summary>
        public string animatorLayer = "Gesture, Additive";
        public string animatorState = "Armature | SwitchWeapon1";

        public string animatorArmLayer = "WeaponSwitch";
        public string animatorArmState = "Armature | SwitchWeapon1";

        public enum ControlLightColor
        {
            None,
            Red,
            Blue
        }
    }
}
