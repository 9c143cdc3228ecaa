using EntityStates.GlobalSkills.LunarNeedle;
using UnityEngine.Networking;

namespace MELTPlugin.States.LunarReplacementReplacements
{
    public class NeedleHot : FireLunarNeedle
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // Each shot adds one heat stack on the server, but none while overheated.
            if (NetworkServer.active && !base.characterBody.HasBuff(MELTContentPackProvider.buffDefOverHeat))
            {
                base.characterBody.AddBuff(MELTContentPackProvider.buffDefHeat);
            }
        }
    }
}
