/*
 * Plays a sitting emote on the "Taunt" layer and hides the crosshair while it runs. It lowers the
 * aim layers each physics tick so the pose is not bent by aiming. The same jump, skill or movement
 * check as the other emotes sends the machine back to main, and exit fades to "Empty" and restores
 * both aim weights.
 */
using EntityStates;
using RoR2;
using UnityEngine;

namespace MELTPlugin.States.Emotes
{
    public class Sit : BaseCharacterMain
    {
        private Animator animator;

        public override void OnEnter()
        {
            base.OnEnter();

            this.animator = base.GetModelAnimator();

            base.characterBody.hideCrosshair = true;
            // The 0.8 second crossfade into the sitting pose is longer than the 0.6 used by the
            // pointing emote.
            base.PlayCrossfade("Taunt", "Sit", "Emote.playbackRate", 2f, 0.8f);
            
        }
        public override void FixedUpdate()
        {
            if (animator.GetLayerWeight(animator.GetLayerIndex("AimPitch")) > 0)
            {
                // The step here is 1 per tick, and AimYaw again follows AimPitch's new weight
                // rather than its own.
                animator.SetLayerWeight(animator.GetLayerIndex("AimPitch"), animator.GetLayerWeight(animator.GetLayerIndex("AimPitch")) - 1f);
                animator.SetLayerWeight(animator.GetLayerIndex("AimYaw"), animator.GetLayerWeight(animator.GetLayerIndex("AimPitch")) - 1f);
            }
            // The emote lasts until the player presses jump or a skill, or gives any movement
            // input.
            if (base.inputBank.jump.down || base.inputBank.skill1.down || base.inputBank.skill2.down || base.inputBank.skill3.down || base.inputBank.skill4.down || base.inputBank.moveVector != Vector3.zero)
            {
                this.outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            base.PlayCrossfade("Taunt", "Empty", "Emote.playbackRate", 2f, 0.75f);
            base.characterBody.hideCrosshair = false;

            // Restoring both weights to 1 undoes whatever the per-tick fade left behind.
            this.animator.SetLayerWeight(animator.GetLayerIndex("AimPitch"), 1f);
            this.animator.SetLayerWeight(animator.GetLayerIndex("AimYaw"), 1f);
        }
    }
}
