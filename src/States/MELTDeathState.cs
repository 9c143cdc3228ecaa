/*
 * Extends the standard death state. On entry it shuts off the red and blue trail effects and makes
 * sure the overheat particle object is active and playing. Every rendered frame afterward it may
 * toggle the body's shield between zero and one at random.
 */
using EntityStates;
using EntityStates.Commando;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin.States
{
    public class MELTDeathState : DeathState
    {
        public override void OnEnter()
        {
            base.OnEnter();

            // Both coloured trails stop emitting, and their particles are stopped and cleared at
            // once, so neither light stays on the dead body.
            base.GetModelChildLocator().FindChild("RedTrail").gameObject.GetComponent<TrailRenderer>().emitting = false;
            base.GetModelChildLocator().FindChild("RedTrail").gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            base.GetModelChildLocator().FindChild("BlueTrail").gameObject.GetComponent<TrailRenderer>().emitting = false;
            base.GetModelChildLocator().FindChild("BlueTrail").gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

            // The object is switched on first so its particle system can play.
            if (!base.GetModelChildLocator().FindChild("OverheatParticle").gameObject.activeSelf)
                base.GetModelChildLocator().FindChild("OverheatParticle").gameObject.SetActive(true);
            // Play is skipped when the system is already emitting, so a running effect is not
            // restarted.
            if (base.GetModelChildLocator().FindChild("OverheatParticle") && !base.GetModelChildLocator().FindChild("OverheatParticle").gameObject.GetComponent<ParticleSystem>().isEmitting)
            {
                base.GetModelChildLocator().FindChild("OverheatParticle").gameObject.GetComponent<ParticleSystem>().Play(true);
            }
        }
        public override void Update()
        {
            base.Update();
            // CheckRoll(15f, 0f, null) passes on about 15% of frames, so how often the shield
            // flickers depends on frame rate.
            if (base.characterBody && base.characterBody.healthComponent && Util.CheckRoll(15f, 0f, null))
            {
                // A shield of exactly 0 becomes 1, and any other value becomes 0.
                if (base.characterBody.healthComponent.shield == 0)
                {
                    base.characterBody.healthComponent.shield = 1f;
                }
                else
                {
                    base.characterBody.healthComponent.shield = 0f;
                }
            }
        }
    }
}
