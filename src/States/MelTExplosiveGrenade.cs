/*
 * Aims and throws the explosive canister projectile, reusing the arc and endpoint visuals from the
 * stun-drone aiming state. The fields are set in OnEnter and then passed to the AimThrowableBase
 * flow, which handles aiming and the throw. On exit, the server adds up to ten heat stacks. If
 * overheat starts while the player is aiming, the state ends early.
 */
using EntityStates;
using EntityStates.Toolbot;
using RoR2;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MelTExplosiveGrenade : AimThrowableBase
    {
        private bool startedOverheat;

        public override void OnEnter()
        {
            // This is read before base.OnEnter so FixedUpdate can tell an overheat that began
            // during aiming from one that was already active on entry.
            startedOverheat = base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat);
            base.characterBody.SetAimTimer(2f);
            base.PlayAnimation("Gesture, Additive", "ReadyExplosive");
            Util.PlaySound(AimStunDrone.enterSoundString, base.gameObject);
            // This throwaway state instance is used only to read its visualizer prefab fields.
            AimStunDrone aimStunDrone = EntityStateCatalog.InstantiateState(typeof(AimStunDrone)) as AimStunDrone;
            maxDistance = 50f;
            rayRadius = 2f;
            arcVisualizerPrefab = aimStunDrone.arcVisualizerPrefab;
            endpointVisualizerPrefab = aimStunDrone.endpointVisualizerPrefab;
            endpointVisualizerRadiusScale = 4.5f;
            setFuse = true;
            baseMinimumDuration = 0.1f;
            projectileBaseSpeed = 80f;
            projectilePrefab = MELTContentPackProvider.explosiveCanister;
            detonationRadius = 7f;
            // base.OnEnter is called last so the base aiming setup runs with the values assigned
            // above.
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
            if (NetworkServer.active)
            {
                // Heat is added one stack at a time and stops at 100. For example, at 95 stacks
                // the loop adds five stacks and then breaks.
                for (int i = 0; i < 10; i++)
                {
                    if (base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) >= 100)
                    {
                        break;
                    }
                    base.characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
                }
            }
            base.PlayAnimation("Gesture, Additive", "FireExplosive");
            EffectManager.SimpleMuzzleFlash(RecoverAimStunDrone.muzzleEffectPrefab, base.gameObject, "CanisterMuzzle", false);
            Util.PlaySound(AimStunDrone.exitSoundString, base.gameObject);
            outer.SetNextStateToMain();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // If the body was already overheated on entry, this never triggers, and the throw can
            // still finish.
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
