using RoR2;

namespace MELTPlugin.Achievements
{
    [RegisterAchievement("MELT_MASTERYUNLOCKABLE", "Skins.MELT.Mastery", null)]
    public class MasteryAchievement : BaseAchievement
    {
        protected override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("MELTBody");
        }

        public override void OnInstall()
        {
            base.OnInstall();
            Run.onClientGameOverGlobal += OnClientGameOverGlobal;
        }

        public override void OnUninstall()
        {
            Run.onClientGameOverGlobal -= OnClientGameOverGlobal;
            base.OnUninstall();
        }

        //Monsoon is 3
        protected virtual bool IsHardEnough(float scalingValue)
        {
            return scalingValue >= 3f;
        }

        private void OnClientGameOverGlobal(Run run, RunReport runReport)
        {
            // meetsBodyRequirement is checked against the body index from LookUpRequiredBodyIndex,
            // so only runs played as MELTBody count. A run that ends with no game ending never
            // grants.
            if (!meetsBodyRequirement || !runReport.gameEnding)
            {
                return;
            }
            // Obliteration counts as a finish here even though it is not a win.
            if (runReport.gameEnding.isWin || runReport.gameEnding == RoR2Content.GameEndings.ObliterationEnding)
            {
                DifficultyDef difficultyDef = DifficultyCatalog.GetDifficultyDef(run.selectedDifficulty);
                // Subclasses change only the difficulty threshold. A missing difficulty def grants
                // nothing.
                if (difficultyDef != null && IsHardEnough(difficultyDef.scalingValue))
                {
                    Grant();
                }
            }
        }
    }
}
