/*
 * Per-body component that drives heat visuals, overheating, emote keys and which equipment slot is
 * active. Heat is the stack count of a buff, and the AI reads switchState.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin
{
    public class MELTComponent : MonoBehaviour
    {
        public ChildLocator childLocator;

        public CharacterBody characterBody;

        public EntityStateMachine mainEntityStateMachine;

        public PairedSkillDef.ControlLightColor lightColor;

        public bool switchState;

        public bool decreaseHeat;

        public void Update()
        {
            // Spread bloom follows heat divided by 100, so 50 stacks give 0.5.
            characterBody.SetSpreadBloom(characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) / 100f, false);
            // Emote keys are read only for the client with authority, and only while grounded.
            if (characterBody.hasEffectiveAuthority && characterBody.characterMotor.isGrounded)
            {
                if(!mainEntityStateMachine) mainEntityStateMachine = EntityStateMachine.FindByCustomName(characterBody.gameObject, "Body");
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    // Both emotes are entered as Skill-priority interrupts on the "Body" state
                    // machine, which is looked up lazily.
                    mainEntityStateMachine.SetInterruptState(new States.Emotes.PointDown(), EntityStates.InterruptPriority.Skill);
                }
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    mainEntityStateMachine.SetInterruptState(new States.Emotes.Sit(), EntityStates.InterruptPriority.Skill);
                }
            }
        }

        public void FixedUpdate()
        {
            int myHeat = characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat);
			characterBody.SetSpreadBloom(myHeat / 100f, false);
			// From 70 heat upward, the high-heat particles are activated and kept emitting; below
			// 70 they stop emitting but stay active.
			if (myHeat >= 70)
			{
				if (childLocator.FindChild("HighHeatParticle"))
				{
					if (childLocator.FindChild("HighHeatParticle").gameObject.activeSelf == false)
					{
						childLocator.FindChild("HighHeatParticle").gameObject.SetActive(true);
					}
					if (childLocator.FindChild("HighHeatParticle").gameObject.GetComponent<ParticleSystem>().isEmitting == false)
					{
						childLocator.FindChild("HighHeatParticle").gameObject.GetComponent<ParticleSystem>().Play(true);
					}
				}
			}
			else
			{
				if (childLocator.FindChild("HighHeatParticle") && childLocator.FindChild("HighHeatParticle").gameObject.GetComponent<ParticleSystem>().isEmitting == true)
				{
					childLocator.FindChild("HighHeatParticle").gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
				}
			}
			if (characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
			{
				if (childLocator.FindChild("OverheatParticle").gameObject.activeSelf == false)
				{
					childLocator.FindChild("OverheatParticle").gameObject.SetActive(true);
				}
				if (childLocator.FindChild("OverheatParticle") && childLocator.FindChild("OverheatParticle").gameObject.GetComponent<ParticleSystem>().isEmitting == false)
				{
					childLocator.FindChild("OverheatParticle").gameObject.GetComponent<ParticleSystem>().Play(true);
				}
				if (myHeat > 0)
				{
					// Toggling the flag means one heat stack is removed on every second tick while
					// overheated, so 99 stacks take 198 ticks to drain, and each removal adds
					// another 7-second overheat buff.
					decreaseHeat = !decreaseHeat;
					if (decreaseHeat == false)
					{
						characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
						characterBody.AddTimedBuff(MELTContentPackProvider.buffDefOverHeat, 7);
					}
				}
			} 
            else
            {
				// Reaching 100 heat without overheat starts overheating: it removes one stack and
				// applies the timed overheat buff that the branch above then handles.
				if(myHeat >= 100)
                {
					characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
					characterBody.AddTimedBuff(MELTContentPackProvider.buffDefOverHeat, 7);
				}
				else if (childLocator.FindChild("OverheatParticle") && childLocator.FindChild("OverheatParticle").gameObject.GetComponent<ParticleSystem>().isEmitting == true)
				{
					childLocator.FindChild("OverheatParticle").gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
				}
			}
		}
        public void SwitchEquips()
        {
			// The flag flips on every call, but the equipment slot changes only on the server;
			// slot 1 goes with the switched state.
			switchState = !switchState;
			if(characterBody && characterBody.inventory && NetworkServer.active)
            {
				if (switchState)
				{
					characterBody.inventory.SetActiveEquipmentSlot(1);
				} else
                {
					characterBody.inventory.SetActiveEquipmentSlot(0);
                } 
			}
		}
	}
}
