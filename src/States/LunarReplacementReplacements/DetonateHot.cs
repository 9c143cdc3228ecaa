/*
 * Runs the stock lunar detonate skill, then the server tops the heat buff up to 70 stacks.
 */
using EntityStates.GlobalSkills.LunarDetonator;
using MELTPlugin;
using MELTPlugin.SOExtensions;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace MELTPlugin.States.LunarReplacementReplacements
{
    public class DetonateHot : Detonate
    {
        public override void OnEnter()
        {
            base.OnEnter();
            if (NetworkServer.active)
            {
                // One stack is added per pass until the count reaches 70; for example, 52 stacks
                // gain 18, and 70 or more gain none.
                while (base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) < 70)
                {
                    base.characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
                }
            }
        }
    }
}
