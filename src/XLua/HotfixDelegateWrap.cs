/*
 * Delegate types tagged HotfixDelegate; no two of the 42 share both return and parameter types.
 * They appear in text order of the numeric suffix, so 100 and 1000 to 1009 come before 101.
 * Parameters are named only by position, p0 onward, and all are passed by value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace XLua
{
	[HotfixDelegate]
	public delegate void __Gen_Hotfix_Delegate0(object p0);

	[HotfixDelegate]
	public delegate int __Gen_Hotfix_Delegate1(object p0, int p1, int p2);

	/// <summary>
	/// The only delegate here whose first parameter is a LuaTable; the rest lead with object, a
	/// config node, an iterator, or nothing.
	/// </summary>
	[HotfixDelegate]
	public delegate int __Gen_Hotfix_Delegate10(LuaTable p0, object p1);

	[HotfixDelegate]
	public delegate void __Gen_Hotfix_Delegate100(object p0, int p1, object p2);

	[HotfixDelegate]
	public delegate List<IReplayCommand> __Gen_Hotfix_Delegate1000(object p0);

	[HotfixDelegate]
	public delegate ICollection<EntityController> __Gen_Hotfix_Delegate1001(object p0);

	[HotfixDelegate]
	public delegate ReplayTester __Gen_Hotfix_Delegate1002(object p0);

	/// <summary>
	/// Node and iterator pairs recur: a BXmlNode yields one config and a BXmlNodeIterator a list of
	/// the same type, as with 1003 and 1006.
	/// </summary>
	[HotfixDelegate]
	public delegate SpellConfig __Gen_Hotfix_Delegate1003(BXmlNode p0);

	[HotfixDelegate]
	public delegate List<SpellAdditon> __Gen_Hotfix_Delegate1004(object p0, int p1);

	/// <summary>
	/// Same parameters as 1004; only the list's element type differs, and since a delegate type
	/// fixes its return type, each needs its own delegate.
	/// </summary>
	[HotfixDelegate]
	public delegate List<SimpleKeyPair> __Gen_Hotfix_Delegate1005(object p0, int p1);

	[HotfixDelegate]
	public delegate List<SpellConfig> __Gen_Hotfix_Delegate1006(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate SpellLevelConfig __Gen_Hotfix_Delegate1007(object p0, int p1);

	[HotfixDelegate]
	public delegate SpellEffectConfig __Gen_Hotfix_Delegate1008(BXmlNode p0);

	[HotfixDelegate]
	public delegate List<SpellEffectConfig> __Gen_Hotfix_Delegate1009(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate EntityController __Gen_Hotfix_Delegate101(object p0);

	[HotfixDelegate]
	public delegate SpellFactoryHelperConfig __Gen_Hotfix_Delegate1010(object p0);

	[HotfixDelegate]
	public delegate SpellLevelConfig __Gen_Hotfix_Delegate1011(BXmlNode p0);

	[HotfixDelegate]
	public delegate List<TagEnum> __Gen_Hotfix_Delegate1012(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate List<SimpleKeyPair> __Gen_Hotfix_Delegate1013(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate List<SpellAdditon> __Gen_Hotfix_Delegate1014(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate List<SpellLevelConfig> __Gen_Hotfix_Delegate1015(BXmlNodeIterator p0);

	/// <summary>
	/// Eight parameters, the most here after 1019.
	/// </summary>
	[HotfixDelegate]
	public delegate bool __Gen_Hotfix_Delegate1016(object p0, TagEnum p1, bool p2, TagEnum p3, Vector3 p4, bool p5, bool p6, bool p7);

	[HotfixDelegate]
	public delegate bool __Gen_Hotfix_Delegate1017(object p0, TagEnum p1, bool p2);

	[HotfixDelegate]
	public delegate bool __Gen_Hotfix_Delegate1018(object p0, TagEnum p1, Vector3 p2, TagEnum p3);

	/// <summary>
	/// Shares its first five parameter types with 1016, then inserts an object after the Vector3
	/// and takes one more trailing bool, ten parameters in all.
	/// </summary>
	[HotfixDelegate]
	public delegate bool __Gen_Hotfix_Delegate1019(object p0, TagEnum p1, bool p2, TagEnum p3, Vector3 p4, object p5, bool p6, bool p7, bool p8, bool p9);

	[HotfixDelegate]
	public delegate void __Gen_Hotfix_Delegate102(object p0, Vector3 p1);

	[HotfixDelegate]
	public delegate bool __Gen_Hotfix_Delegate1020(object p0, Vector3 p1, object p2, bool p3);

	[HotfixDelegate]
	public delegate SpellPassiveConfig __Gen_Hotfix_Delegate1021(BXmlNode p0);

	[HotfixDelegate]
	public delegate List<SpellStrategyConditionConfig> __Gen_Hotfix_Delegate1022(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate BoostEffectConfig __Gen_Hotfix_Delegate1023(BXmlNode p0);

	[HotfixDelegate]
	public delegate List<BoostEffectConfig> __Gen_Hotfix_Delegate1024(BXmlNodeIterator p0);

	[HotfixDelegate]
	public delegate BoostHelperConfig __Gen_Hotfix_Delegate1025(object p0);

	[HotfixDelegate]
	public delegate BoostEffectConfig __Gen_Hotfix_Delegate1026(object p0, TagEnum p1);

	[HotfixDelegate]
	public delegate BlackMarketConfig __Gen_Hotfix_Delegate1027(BXmlNode p0);

	/// <summary>
	/// Unlike the other List returns built from XML types, takes a BXmlNode rather than a
	/// BXmlNodeIterator.
	/// </summary>
	[HotfixDelegate]
	public delegate List<BlackMarketConfig> __Gen_Hotfix_Delegate1028(BXmlNode p0);

	[HotfixDelegate]
	public delegate List<Market> __Gen_Hotfix_Delegate1029(object p0);

	[HotfixDelegate]
	public delegate List<ActionIconData> __Gen_Hotfix_Delegate103(object p0);

	/// <summary>
	/// The only delegate with no parameters.
	/// </summary>
	[HotfixDelegate]
	public delegate BlackMarketWinController __Gen_Hotfix_Delegate1030();

	[HotfixDelegate]
	public delegate void __Gen_Hotfix_Delegate1031(object p0, TAG_TYPE p1);

	[HotfixDelegate]
	public delegate TagEnum __Gen_Hotfix_Delegate1032(object p0, BUY_TYPE p1);

	/// <summary>
	/// Returns object[], the only array return here.
	/// </summary>
	[HotfixDelegate]
	public delegate object[] __Gen_Hotfix_Delegate1033(object p0, object p1);

	/// <summary>
	/// The only delegate where a TagEnum is followed by two ints.
	/// </summary>
	[HotfixDelegate]
	public delegate FuzzedInt __Gen_Hotfix_Delegate1034(object p0, TagEnum p1, int p2, int p3);
}
