// Stand-in for Tencent Bugly's BuglyAgent: crash reporting is a phone service, so these calls do nothing here.
public static class BuglyAgent
{
    public static void SetUserId(string userId)
    {
    }

    public static void ConfigDebugMode(bool enable)
    {
    }

    public static void EnableExceptionHandler()
    {
    }
}
