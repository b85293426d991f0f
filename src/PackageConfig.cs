/// <summary>
/// The build's package and channel settings: which publisher SDK features are on, the game
/// channel, which live server and notice server a live build talks to, and debug switches.
/// </summary>
public class PackageConfig
{
    /// <summary>
    /// Live game server a live build uses. NONE keeps the server the build branch names.
    /// </summary>
    public enum ServerLinkUrl
    {
        NONE,
        TEST,
        ZHOUZHUKONG,
        GUOWEI,
        OUTER_NET_TAIWAN_TEST,
        GUOWEITEST,
        TAIWAN,
        OUTER_NET_MAIN_TEST,
        CHINA_IOS,
        ARAB_IOS,
    }

    /// <summary>
    /// Notice server a live build uses. NONE sets no notice server.
    /// </summary>
    public enum NoticeServerLinkUrl
    {
        NONE,
        OUTER_NET_MAIN_TEST,
        OUTER_NET_TAIWAN_TEST,
        TAIWAN,
        GUOWEI,
        CHINA_IOS,
        ARAB_IOS,
    }

    private static PackageConfig s_instance;

    public static PackageConfig instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PackageConfig();
            }
            return s_instance;
        }
    }

    public ServerLinkUrl serverType = ServerLinkUrl.NONE;
    public NoticeServerLinkUrl noticeServerType = NoticeServerLinkUrl.NONE;

    /// <summary>
    /// Set from the SDK's channel id before login; it is part of the resource paths.
    /// </summary>
    public string gameChannel = string.Empty;

    /// <summary>
    /// Sign-in and payment go through the publisher SDK. Without it a cash purchase is granted
    /// with no payment, so it stays on.
    /// </summary>
    public bool openSDK = true;
    public bool openFaceBook;
    public bool iphoneIAPSwitch;
    public bool showRobort;
    public bool useArabiaCharacters;

    /// <summary>
    /// Player levels at which the high-recharge-trend and maturity events are reported; 0 reports
    /// neither.
    /// </summary>
    public int highRechargeTrendLevel;
    public int maturityLevel;

    public bool readFromLocal;
    public bool onlyMoveAssetNoCheck;
    public bool printInfomationLog;
}
