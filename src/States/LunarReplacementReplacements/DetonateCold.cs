using EntityStates.GlobalSkills.LunarDetonator;
using UnityEngine.Networking;

namespace MELTPlugin.States.LunarReplacementReplacements
{
    public class DetonateCold : Detonate
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // Server only, since buffs are server-owned; strips every heat stack, and does nothing
            // at zero.
            if (NetworkServer.active)
            {
                while (base.characterBody.GetBuffCount(MELTContentPackProvider.buffDefHeat) > 0)
                {
                    base.characterBody.RemoveBuff(MELTContentPackProvider.buffDefHeat);
                }
            }
        }
    }
}
