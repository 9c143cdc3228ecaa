using EntityStates.GlobalSkills.LunarNeedle;
using UnityEngine.Networking;

namespace MELTPlugin.States.LunarReplacementReplacements
{
    public class NeedleCold : FireLunarNeedle
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // Each shot removes one heat stack on the server, never going below zero.
            if (NetworkServer.active && base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) > 0)
            {
                base.characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
            }
        }
    }
}
