/*
 * Plain record of a troop event's resource key, cost, troop level, quantity, wallet size and cap;
 * the constructor only calls its hotfix hook.
 */
using System.Xml.Serialization;

public class TroopEventData
{
    public TagEnum resourceKey;
    public int costAmount;
    public int troopLevel;
    public int quantity;
    public int walletSize;
    public int cap;

    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    public TroopEventData()
    {
        if (_c__Hitfix0_ctor != null) { _c__Hitfix0_ctor(this); } ;
    }
}
