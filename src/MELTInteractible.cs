/*
 * Networked interactable that counts down once it is started and then voids everything nearby.
 * Begin marks the run and the session, and after two seconds End kills or removes every body
 * within 15 units, sends the run to a fixed stage if a player was taken, and destroys a named
 * formula object and itself.
 */
using RoR2;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin
{
    public class MELTInteractible : NetworkBehaviour
    {
        /// <summary>
        /// Changes made by the server replicate to clients through SyncVar.
        /// </summary>
        [SyncVar]
        public bool started;

        public float teleportTimer = 2f;

        public ShakeEmitter shakeEmitter;

        public void Begin(Interactor interactor)
        {
            started = true;
            Run.instance.SetEventFlag("MELTInvasion");
            // Both the run event flag and the static session flag record that the invasion began.
            MELTPlugin.tabletFixedSession = true;
            gameObject.GetComponent<Animator>().Play("Exit", 0);
            Util.PlaySound("Play_drone_repair", gameObject);
        }

        public void FixedUpdate()
        {
            if(started)
            {
                // If started is set but neither flag is, as happens when started arrives only
                // through sync, Begin is replayed without an interactor to restore the flags,
                // animation and sound.
                if (!Run.instance.GetEventFlag("MELTInvasion") && !MELTPlugin.tabletFixedSession)
                {
                    Begin(null);
                }

                // With the default of 2, End fires on the first fixed tick after two seconds of
                // physics time.
                teleportTimer -= Time.fixedDeltaTime;
                if (teleportTimer <= 0)
                {
                    End();
                }
            }
        }

        public void End()
        {
            if (NetworkServer.active)
            {
                // Only the server gathers and kills bodies; the effect spawns and destruction
                // further down run on every peer.
                Collider[] colliders = Physics.OverlapSphere(base.transform.position, 15, LayerIndex.entityPrecise.mask);
                CharacterBody[] bodies = new CharacterBody[colliders.Length];
                int bodyCount = 0;
                for (int i = 0; i < colliders.Length; i++)
                {
                    CharacterBody characterBody = Util.HurtBoxColliderToBody(colliders[i]);
                    // One body can own several hurtbox colliders, so duplicates are filtered
                    // against the filled part of the array; entries past bodyCount stay null and
                    // are skipped below.
                    if (characterBody && Array.IndexOf<CharacterBody>(bodies, characterBody, 0, bodyCount) == -1)
                    {
                        bodies[bodyCount++] = characterBody;
                    }
                }

                bool destroyedPlayer = false;
                foreach (CharacterBody characterBody in bodies)
                {
                    if (characterBody)
                    {
                        // Player bodies are destroyed outright with a void effect, and other
                        // bodies die through Suicide with the VoidDeath damage type.
                        if (characterBody.isPlayerControlled)
                        {
                            EffectManager.SpawnEffect(EntityStates.GenericCharacterDeath.voidDeathEffect, new EffectData
                            {
                                origin = characterBody.corePosition,
                                scale = characterBody.bestFitRadius,
                            }, true);

                            Destroy(characterBody.gameObject);
                            destroyedPlayer = true;
                        }
                        else if (characterBody.healthComponent)
                        {
                            characterBody.healthComponent.Suicide(base.gameObject, base.gameObject, DamageType.VoidDeath);
                        }
                    }
                }
                if (destroyedPlayer)
                {
                    // Taking any player sends the stage to the scene named shipgraveyard.
                    Stage.instance.BeginAdvanceStage(SceneCatalog.GetSceneDefFromSceneName("shipgraveyard"));
                }
                if (EntityStates.GenericCharacterDeath.voidDeathEffect)
                {
                    EffectManager.SpawnEffect(EntityStates.GenericCharacterDeath.voidDeathEffect, new EffectData
                    {
                        origin = base.transform.position,
                        scale = 15
                    }, true);
                }

            }
            // The formula object is found by name; when it is absent, that removal step is
            // skipped.
            GameObject formulaHolder = GameObject.Find("HOLDER: Artifact Formula");
            if(formulaHolder)
            {
                EffectManager.SpawnEffect(EntityStates.GenericCharacterDeath.voidDeathEffect, new EffectData
                {
                    origin = formulaHolder.transform.position,
                    scale = 4.5f
                }, true);
                Destroy(formulaHolder);
            }
            EffectManager.SpawnEffect(EntityStates.GenericCharacterDeath.voidDeathEffect, new EffectData
            {
                origin = base.gameObject.transform.position,
                scale = 2
            }, true);
            Destroy(base.gameObject);
        }
    }
}
