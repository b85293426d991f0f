/// <summary>
/// Tabs of the friend and chat window. The system channel is shown as notices, so NoticeTab is the
/// same tab as SystemTab.
/// </summary>
public enum FriendWinTabs
{
    none,
    FriendTab,
    BlackTab,
    SearchTab,
    SystemTab,
    WorldTab,
    UnionTab,
    PrivateTab,
    NoticeTab = SystemTab
}
