/// <summary>
/// Empty class marked for XLua hotfixing; it declares no members.
/// </summary>
[XLua.Hotfix]
public class ExpansionHelperConfig
{
}
