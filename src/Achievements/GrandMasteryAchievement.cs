using RoR2;

namespace MELTPlugin.Achievements
{
    [RegisterAchievement("MELT_GRANDMASTERYUNLOCKABLE", "Skins.MELT.GrandMastery", null)]
    public class GrandMasteryAchievement : MasteryAchievement
    {
        //Typhoon, Deluge and above
        protected override bool IsHardEnough(float scalingValue)
        {
            // Strictly greater than 3, so a Monsoon run alone does not count here; the base
            // mastery check accepts 3.
            return scalingValue > 3f;
        }
    }
}
