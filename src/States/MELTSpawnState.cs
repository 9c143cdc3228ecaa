/*
 * Runs an entrance sequence for player-team characters on stages that use a drop pod, and hands
 * every other case to SpawnTeleporterState. The character starts invisible and invincible. After
 * preEntryDuration, FixedUpdate reveals it once, replays the entrance animation and spawns a burst
 * effect. After preEntryDuration + duration, the authority moves to the main state.
 * activatedPreEntry links FixedUpdate and OnExit so that the invisibility added on entry is undone
 * exactly once.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MELTSpawnState : BaseState
    {
        public float duration = 4.5f;
        public float preEntryDuration = 1.5f;

        public bool activatedPreEntry;

        public Renderer[] renderers = new Renderer[0];
        private CharacterModel characterModel;

        public override void OnEnter()
        {
            base.OnEnter();
            // A missing stage, pod, body or team component, or a team other than Player, leaves
            // this state at once.
            if (!Stage.instance || !Stage.instance.usePod || !characterBody || !characterBody.teamComponent || characterBody.teamComponent.teamIndex != TeamIndex.Player)
            {
                outer.SetNextState(new SpawnTeleporterState());
                return;
            }
            PlayAnimation("Full Override Layer", "Entrance");
            if (NetworkServer.active)
            {
                // With the default values the buff lasts 1.5 + 4.5 = 6 seconds, which covers the
                // whole state.
                characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, preEntryDuration + duration);
            }
            characterBody.healthComponent.shield = 0f;

            renderers = GetModelChildLocator().GetComponentsInChildren<Renderer>();

            if (GetModelAnimator())
            {
                characterModel = GetModelAnimator().gameObject.GetComponent<CharacterModel>();
                if (characterModel)
                {
                    // This increment is undone by the decrement at the reveal, or by the reset in
                    // OnExit.
                    characterModel.invisibilityCount++;
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // If the state ends before the reveal, the count is set to zero instead of
            // decremented.
            if (!activatedPreEntry && characterModel)
            {
                characterModel.invisibilityCount = 0;
            }
            if (NetworkServer.active)
            {
                characterBody.RemoveBuff(RoR2Content.Buffs.HiddenInvincibility);
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // The end is checked before the reveal, so a tick that is past both times leaves
            // without revealing, and OnExit then clears the invisibility.
            if (preEntryDuration + duration <= fixedAge && isAuthority)
            {
                outer.SetNextStateToMain();
                return;
            }
            if (!activatedPreEntry && preEntryDuration <= fixedAge)
            {
                if (characterModel)
                {
                    characterModel.invisibilityCount--;
                }
                PlayAnimation("Full Override Layer", "Entrance");
                if (isAuthority)
                {
                    // Only the authority spawns the effect; the final true argument asks
                    // EffectManager to send it over the network.
                    EffectManager.SpawnEffect(GenericCharacterDeath.voidDeathEffect, new EffectData
                    {
                        origin = base.transform.position,
                        scale = 5f
                    }, true);
                }
                activatedPreEntry = true;
            }
        }

        /// <summary>
        /// Only an interrupt of Vehicle priority or higher can cut the entrance short.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Vehicle;
        }
    }
}
