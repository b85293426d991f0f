/// <summary>
/// Names of the tracked startup steps.
/// </summary>
public static class AchievementTag
{
    public const string TAG_INIT_LOCALIZATION = "InitLocalization";
}
