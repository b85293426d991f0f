/// <summary>
/// Localisation keys of texts, grouped by screen.
/// </summary>
public static class LT
{
    public static class NOTICE
    {
        public const string CLOSE = "notice_close";
    }
}
