/*
 * Swaps MELT's skills to their paired counterparts and moves the control light to match. OnEnter
 * walks secondary, utility, primary and special, and replaces each slot whose current skill is a
 * PairedSkillDef with that skill's retoolSkill. It then swaps an active lunar primary override
 * between the cold and hot needle skills. The last target with a non-None light colour decides the
 * new colour. If that colour differs from the one stored on MELTComponent, the old trail stops,
 * the new one starts, and the component is updated and told to switch equipment. The state ends
 * after 0.1 seconds.
 */
using EntityStates;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using MELTPlugin.SOExtensions;
using static RoR2.GenericSkill;

namespace MELTPlugin.States
{
    public class MelTRetool : BaseSkillState
    {
        /// <summary>
        /// Holds the colour read from MELTComponent at entry, which the trail switch below compares
        /// against.
        /// </summary>
        public PairedSkillDef.ControlLightColor lightColor;

        public override void OnEnter()
        {
            base.OnEnter();
            lightColor = GetComponent<MELTComponent>().lightColor;
            // Starts equal to the current colour, so if no target names a colour, no light switch
            // happens.
            PairedSkillDef.ControlLightColor colorSwitcher = lightColor;

            // A slot is only swapped if it has a skill and that skill is a PairedSkillDef.
            if (skillLocator.secondary && skillLocator.secondary.skillDef && skillLocator.secondary.skillDef is PairedSkillDef)
            {
                var target = (skillLocator.secondary.skillDef as PairedSkillDef).retoolSkill as PairedSkillDef;
                // A target with None keeps whatever colour was chosen so far; because the slots
                // run in order, a later slot's colour overrides an earlier one.
                if (target.lightColor != PairedSkillDef.ControlLightColor.None)
                {
                    colorSwitcher = target.lightColor;
                }
                if (target.playRetoolAnim)
                {
                    // Each target names its own body and arm layers and states, so a retool can
                    // animate both.
                    PlayAnimation(target.animatorLayer, target.animatorState);
                    PlayAnimation(target.animatorArmLayer, target.animatorArmState);
                }
                // Setting the base skill as well as the current skill keeps the slot on the new
                // skill when overrides are later removed.
                skillLocator.secondary.SetBaseSkill(target);
                skillLocator.secondary.SetSkillInternal(target);
            }
            if (skillLocator.utility && skillLocator.utility.skillDef && skillLocator.utility.skillDef is PairedSkillDef)
            {
                var target = (skillLocator.utility.skillDef as PairedSkillDef).retoolSkill as PairedSkillDef;
                if (target.lightColor != PairedSkillDef.ControlLightColor.None)
                {
                    colorSwitcher = target.lightColor;
                }
                if (target.playRetoolAnim)
                {
                    PlayAnimation(target.animatorLayer, target.animatorState);
                    PlayAnimation(target.animatorArmLayer, target.animatorArmState);
                }
                skillLocator.utility.SetBaseSkill(target);
                skillLocator.utility.SetSkillInternal(target);
            }
            if (skillLocator.primary && skillLocator.primary.skillDef && skillLocator.primary.skillDef is PairedSkillDef)
            {
                var target = (skillLocator.primary.skillDef as PairedSkillDef).retoolSkill as PairedSkillDef;
                if (target.lightColor != PairedSkillDef.ControlLightColor.None)
                {
                    colorSwitcher = target.lightColor;
                }
                if (target.playRetoolAnim)
                {
                    PlayAnimation(target.animatorLayer, target.animatorState);
                    PlayAnimation(target.animatorArmLayer, target.animatorArmState);
                }
                skillLocator.primary.SetBaseSkill(target);
                skillLocator.primary.SetSkillInternal(target);
            }
            if (skillLocator.special && skillLocator.special.skillDef && skillLocator.special.skillDef is PairedSkillDef)
            {
                var target = (skillLocator.special.skillDef as PairedSkillDef).retoolSkill as PairedSkillDef;
                if (target.lightColor != PairedSkillDef.ControlLightColor.None)
                {
                    colorSwitcher = target.lightColor;
                }
                if (target.playRetoolAnim)
                {
                    PlayAnimation(target.animatorLayer, target.animatorState);
                    PlayAnimation(target.animatorArmLayer, target.animatorArmState);
                }
                skillLocator.special.SetBaseSkill(target);
                skillLocator.special.SetSkillInternal(target);
            }
            // Handles the case where the primary currently shows a lunar replacement override
            // rather than a paired skill.
            if (skillLocator.primary && skillLocator.primary.skillDef && skillLocator.primary.skillDef is LunarPrimaryReplacementSkill2)
            {
                var target = (skillLocator.primary.skillDef as LunarPrimaryReplacementSkill2).retoolSkill as LunarPrimaryReplacementSkill2;
                if (target.lightColor != PairedSkillDef.ControlLightColor.None)
                {
                    colorSwitcher = target.lightColor;
                }
                // The base skill underneath the override is flipped too, so the primary keeps the
                // matching variant once the override ends.
                if (skillLocator.primary.baseSkill is PairedSkillDef)
                {
                    skillLocator.primary.SetBaseSkill((skillLocator.primary.baseSkill as PairedSkillDef).retoolSkill);
                }
                // Swaps one needle override for the other at the same priority, then sets stock to
                // half of maxStock with integer division; for example, max 5 leaves 2.
                if (target == MELTContentPackProvider.skillNeedleCold)
                {
                    skillLocator.primary.UnsetSkillOverride(characterBody, MELTContentPackProvider.skillNeedleHot, SkillOverridePriority.Replacement);
                    skillLocator.primary.SetSkillOverride(characterBody, MELTContentPackProvider.skillNeedleCold, SkillOverridePriority.Replacement);
                    skillLocator.primary.stock = skillLocator.primary.maxStock / 2;
                }
                else if (target == MELTContentPackProvider.skillNeedleHot)
                {
                    skillLocator.primary.UnsetSkillOverride(characterBody, MELTContentPackProvider.skillNeedleCold, SkillOverridePriority.Replacement);
                    skillLocator.primary.SetSkillOverride(characterBody, MELTContentPackProvider.skillNeedleHot, SkillOverridePriority.Replacement);
                    skillLocator.primary.stock = skillLocator.primary.maxStock / 2;
                }
            }

            Util.PlaySound("Play_MULT_R_toSnipe", gameObject);
            // The trail effects are touched only when the colour actually changes, so retooling
            // within one colour leaves them running.
            if (colorSwitcher != lightColor)
            {
                var childLocator = GetComponent<MELTComponent>().childLocator;
                // The old colour's trail stops and its particles are cleared; None has no trail to
                // stop.
                switch (lightColor)
                {
                    case PairedSkillDef.ControlLightColor.Red:
                        childLocator.FindChild("RedTrail").gameObject.GetComponent<TrailRenderer>().emitting = false;
                        childLocator.FindChild("RedTrail").gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                        break;
                    case PairedSkillDef.ControlLightColor.Blue:
                        childLocator.FindChild("BlueTrail").gameObject.GetComponent<TrailRenderer>().emitting = false;
                        childLocator.FindChild("BlueTrail").gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                        break;
                    case PairedSkillDef.ControlLightColor.None:
                        break;
                    default:
                        break;
                }
                // The new colour's trail starts emitting and its particles play; None leaves both
                // trails off.
                switch (colorSwitcher)
                {
                    case PairedSkillDef.ControlLightColor.Red:
                        childLocator.FindChild("RedTrail").gameObject.GetComponent<TrailRenderer>().emitting = true;
                        childLocator.FindChild("RedTrail").gameObject.GetComponent<ParticleSystem>().Play(true);
                        break;
                    case PairedSkillDef.ControlLightColor.Blue:
                        childLocator.FindChild("BlueTrail").gameObject.GetComponent<TrailRenderer>().emitting = true;
                        childLocator.FindChild("BlueTrail").gameObject.GetComponent<ParticleSystem>().Play(true);
                        break;
                    case PairedSkillDef.ControlLightColor.None:
                        break;
                    default:
                        break;
                }
                // The new colour is stored on the component before SwitchEquips is called, so the
                // next retool starts from it.
                GetComponent<MELTComponent>().lightColor = colorSwitcher;
                GetComponent<MELTComponent>().SwitchEquips();
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // The swap is done entirely in OnEnter; this state only waits 0.1 seconds before
            // returning to main.
            if (base.fixedAge >= 0.1f)
            {
                this.outer.SetNextStateToMain();
            }
        }
        /// <summary>
        /// PrioritySkill means only interrupts of PrioritySkill level or higher can cut this state
        /// short.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
