/*
 * Holds a clan's info together with its member list, both stored as passed in.
 */
using System.Collections.Generic;
using XLua;
public class Alliance
{
    public Clan2 info;

    public List<ClanMember> members;

    [LuaHotfix(-1)]
    public Alliance(Clan2 info, List<ClanMember> members)
    {
        this.info = info;
        this.members = members;
    }
}
