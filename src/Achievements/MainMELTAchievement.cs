using RoR2;

namespace MELTPlugin.Achievements
{
    [RegisterAchievement("MELT_UNLOCK", "Characters.MELT", null)]
    public class MainMELTAchievement : BaseAchievement
    {
        public override void OnInstall()
        {
            base.OnInstall();
            GlobalEventManager.onCharacterDeathGlobal += OnCharacterDeathGlobal;
        }

        public override void OnUninstall()
        {
            GlobalEventManager.onCharacterDeathGlobal -= OnCharacterDeathGlobal;
            base.OnUninstall();
        }

        /// <summary>
        /// Grants on any death of a body whose base name token is MELT_INVASION_NAME, whoever dealt
        /// the kill. The victimBody check skips reports without a body.
        /// </summary>
        private void OnCharacterDeathGlobal(DamageReport damageReport)
        {
            if (damageReport.victimBody && damageReport.victimBody.baseNameToken == "MELT_INVASION_NAME")
            {
                Grant();
            }
        }
    }
}
