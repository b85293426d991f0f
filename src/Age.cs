/// <summary>
/// Display names of the ages, from the localized misc messages ("age_N", "age_short_N").
/// </summary>
public static class Age
{
    public static string GetAgeName(int age)
    {
        return Main.GetInstance().miscMessagesMgr.GetWithLoc("age_" + age);
    }

    public static string GetShortAgeName(int age)
    {
        return Main.GetInstance().miscMessagesMgr.GetWithLoc("age_short_" + age);
    }
}
