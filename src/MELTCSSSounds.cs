/*
 * Receives animation events by method name and plays the matching sounds on this object.
 */
using System;
using UnityEngine;
using RoR2;
using Random = UnityEngine.Random;
using System.Runtime.CompilerServices;
using EntityStates.Toolbot;

namespace MELTPlugin
{
    public class MELTCSSSounds : MonoBehaviour
    {
        public void MELTLand(AnimationEvent animationEvent)
        {
            // Reuses the impact sound of the toolbot dash state for the landing event.
            Util.PlaySound(ToolbotDash.impactSoundString, gameObject);
        }

        public void MELTPlateLand(AnimationEvent animationEvent)
        {

        }

        public void MELTRetool(AnimationEvent animationEvent)
        {
            Util.PlaySound("Play_MULT_R_toSnipe", gameObject);
        }
    }
}
