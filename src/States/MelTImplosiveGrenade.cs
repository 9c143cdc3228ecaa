/*
 * Aims and throws the implosive canister projectile, reusing the stun-drone arc and endpoint
 * visuals with a larger endpoint marker. The fields are set in OnEnter and then handed to the
 * AimThrowableBase aiming and throw flow. On exit, the server removes up to ten heat stacks, so
 * this throw cools the body instead of heating it. If overheat begins during aiming, the state
 * ends early.
 */
using EntityStates;
using EntityStates.Toolbot;
using RoR2;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MelTImplosiveGrenade : AimThrowableBase
    {
        private bool startedOverheat;

        public override void OnEnter()
        {
            // This is captured before base.OnEnter so FixedUpdate reacts only to an overheat that
            // starts after entry.
            startedOverheat = base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat);
            base.characterBody.SetAimTimer(2f);
            base.PlayAnimation("Gesture, Additive", "ReadyExplosive");
            Util.PlaySound(AimStunDrone.enterSoundString, base.gameObject);
            // This throwaway instance only supplies its visualizer prefabs.
            AimStunDrone aimStunDrone = EntityStateCatalog.InstantiateState(typeof(AimStunDrone)) as AimStunDrone;
            maxDistance = 50f;
            rayRadius = 2f;
            arcVisualizerPrefab = aimStunDrone.arcVisualizerPrefab;
            endpointVisualizerPrefab = aimStunDrone.endpointVisualizerPrefab;
            // The endpoint marker is scaled to 15, while the detonation radius stays at 7.
            endpointVisualizerRadiusScale = 15f;
            setFuse = true;
            baseMinimumDuration = 0.1f;
            projectileBaseSpeed = 80f;
            projectilePrefab = MELTContentPackProvider.implosiveCanister;
            detonationRadius = 7f;
            // base.OnEnter is called after every field is set so the base aiming setup uses them.
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
            if (NetworkServer.active)
            {
                // Heat is removed one stack at a time and never goes below zero. With 4 stacks,
                // four are removed and the loop then breaks.
                for (int i = 0; i < 10; i++)
                {
                    if (base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) <= 0)
                    {
                        break;
                    }
                    base.characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
                }
            }
            base.PlayAnimation("Gesture, Additive", "FireExplosive");
            EffectManager.SimpleMuzzleFlash(RecoverAimStunDrone.muzzleEffectPrefab, base.gameObject, "CanisterMuzzle", transmit: false);
            Util.PlaySound(AimStunDrone.exitSoundString, base.gameObject);
            outer.SetNextStateToMain();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // An overheat that was already present on entry does not cancel aiming.
            if (!startedOverheat && base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
            {
                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
