/*
 * Empty class marked for XLua hotfix, declaring no members at all.
 */
using XLua;

[Hotfix]
public class CaravanLootHelperConfig
{

}
