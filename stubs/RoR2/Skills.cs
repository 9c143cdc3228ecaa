// Stand-in for Risk of Rain 2's skills: skill defs and families, skill slots with stock, recharge and
// overrides, and the skill locator. Executing a skill puts its activation state on its state machine.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using UnityEngine;

namespace RoR2
{
    public enum SkillSlot { None = -1, Primary, Secondary, Utility, Special }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill utility;
        public GenericSkill special;
        public GenericSkill GetSkill(SkillSlot slot) => slot switch
        {
            SkillSlot.Primary => primary, SkillSlot.Secondary => secondary, SkillSlot.Utility => utility, SkillSlot.Special => special, _ => null
        };
        public SkillSlot FindSkillSlot(GenericSkill skill) =>
            !skill ? SkillSlot.None : skill == primary ? SkillSlot.Primary : skill == secondary ? SkillSlot.Secondary
            : skill == utility ? SkillSlot.Utility : skill == special ? SkillSlot.Special : SkillSlot.None;
    }

    public class GenericSkill : MonoBehaviour
    {
        public enum SkillOverridePriority { Default, Loadout, Upgrade, Replacement, Contextual, Network }
        struct SkillOverride { public object source; public Skills.SkillDef skillDef; public SkillOverridePriority priority; }

        public string skillName;
        [SerializeField] private Skills.SkillFamily _skillFamily;
        public Skills.SkillDef baseSkill { get; private set; }
        public Skills.SkillDef skillDef { get; private set; }
        public EntityStateMachine stateMachine { get; private set; }
        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public int stock;
        public float rechargeStopwatch;
        readonly List<SkillOverride> overrides = new List<SkillOverride>();

        /// <summary>
        /// Max stock is the skill def's base stock alone. In the game, bonus stock from the body,
        /// such as from items, is added to it.
        /// </summary>
        public int maxStock => skillDef ? skillDef.baseMaxStock : 1;
        public float baseRechargeInterval => skillDef ? skillDef.baseRechargeInterval : 0f;

        private void Awake()
        {
            if (_skillFamily && _skillFamily.defaultSkillDef) SetBaseSkill(_skillFamily.defaultSkillDef);
        }

        public void SetBaseSkill(Skills.SkillDef newBaseSkill)
        {
            baseSkill = newBaseSkill;
            Refresh();
        }

        public void SetSkillInternal(Skills.SkillDef newSkillDef)
        {
            if (skillDef == newSkillDef) return;
            skillDef = newSkillDef;
            stateMachine = newSkillDef ? EntityStateMachine.FindByCustomName(gameObject, newSkillDef.activationStateMachineName) : null;
            stock = maxStock;
            rechargeStopwatch = 0f;
        }

        public void SetSkillOverride(object source, Skills.SkillDef skillDef, SkillOverridePriority priority)
        {
            if (overrides.Any(o => o.source == source && o.skillDef == skillDef && o.priority == priority)) return;
            overrides.Add(new SkillOverride { source = source, skillDef = skillDef, priority = priority });
            Refresh();
        }

        public void UnsetSkillOverride(object source, Skills.SkillDef skillDef, SkillOverridePriority priority)
        {
            if (overrides.RemoveAll(o => o.source == source && o.skillDef == skillDef && o.priority == priority) > 0) Refresh();
        }

        void Refresh()
        {
            var top = overrides.Where(o => o.skillDef).OrderByDescending(o => o.priority).Select(o => o.skillDef).FirstOrDefault();
            SetSkillInternal(top ? top : baseSkill);
        }

        public bool IsReady() => skillDef && stock >= skillDef.requiredStock;
        public bool CanExecute() => skillDef && skillDef.CanExecute(this);
        public bool ExecuteIfReady()
        {
            if (!CanExecute()) return false;
            skillDef.OnExecute(this);
            return true;
        }
        public void DeductStock(int count) { stock = Math.Max(0, stock - count); }

        private void FixedUpdate()
        {
            if (!skillDef || stock >= maxStock) { rechargeStopwatch = 0f; return; }
            rechargeStopwatch += Time.fixedDeltaTime;
            // The recharge uses the def's base interval, with no cooldown scaling or flat
            // reduction from the body as in the game.
            if (rechargeStopwatch >= skillDef.baseRechargeInterval)
            {
                rechargeStopwatch = 0f;
                stock = Math.Min(maxStock, stock + skillDef.rechargeStock);
            }
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string skillName;
        public string skillNameToken;
        public string skillDescriptionToken;
        public string[] keywordTokens = new string[0];
        public Sprite icon;
        public SerializableEntityStateType activationState;
        public string activationStateMachineName = "Weapon";
        public InterruptPriority interruptPriority = InterruptPriority.Any;
        public float baseRechargeInterval = 1f;
        public int baseMaxStock = 1;
        public int rechargeStock = 1;
        public int requiredStock = 1;
        public int stockToConsume = 1;
        public bool mustKeyPress;
        public bool cancelSprintingOnActivation = true;

        public virtual bool IsReady(GenericSkill skillSlot) => skillSlot.stock >= requiredStock;
        public virtual bool CanExecute(GenericSkill skillSlot) =>
            IsReady(skillSlot) && skillSlot.stateMachine && skillSlot.stateMachine.CanInterruptState(interruptPriority);

        public virtual EntityState InstantiateNextState(GenericSkill skillSlot)
        {
            var state = EntityStateCatalog.InstantiateState(activationState);
            if (state is ISkillState skillState) skillState.activatorSkillSlot = skillSlot;
            return state;
        }

        public virtual void OnExecute(GenericSkill skillSlot)
        {
            skillSlot.stateMachine.SetInterruptState(InstantiateNextState(skillSlot), interruptPriority);
            skillSlot.DeductStock(stockToConsume);
            if (cancelSprintingOnActivation && skillSlot.characterBody) skillSlot.characterBody.isSprinting = false;
        }
    }

    public class SkillFamily : ScriptableObject
    {
        [Serializable]
        public struct Variant
        {
            public SkillDef skillDef;
            public UnlockableDef unlockableDef;
        }
        public Variant[] variants = new Variant[0];
        public uint defaultVariantIndex;
        public SkillDef defaultSkillDef => variants.Length > defaultVariantIndex ? variants[defaultVariantIndex].skillDef : null;
    }

    public class LunarPrimaryReplacementSkill : SkillDef { }
    public class LunarSecondaryReplacementSkill : SkillDef { }
    public class LunarDetonatorSkill : SkillDef { }
}
