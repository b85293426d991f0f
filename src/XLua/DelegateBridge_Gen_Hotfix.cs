/*
 * Declares delegate types marked with xLua's HotfixDelegateAttribute, so xLua's hotfix support can
 * call a Lua replacement for a C# method through a delegate whose return and parameter types match
 * that method. The delegates hold no state and have no bodies; each one only fixes a call shape.
 * Most signatures open with an object parameter, which under xLua hotfix carries the instance
 * whose method is replaced and reaches the Lua function as its first argument. Value types, ref
 * and out parameters and return types are spelled out exactly, while many other arguments are
 * passed as plain object.
 */
namespace XLua
{
    /// <summary>
    /// The attribute is what lets xLua's hotfix support use this delegate. Without it, the type is
    /// an ordinary delegate that no hotfix call is routed through. This first shape passes the
    /// leading object plus bool, int and bool, in that order, and converts the Lua function's
    /// result back to bool.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1035(object p0, bool p1, int p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate TeamChallenge __Gen_Hotfix_Delegate1036(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate DonatedDefendersHelperConfig __Gen_Hotfix_Delegate1037(object p0);
	/// <summary>
	/// The return type is the generic struct KeyValuePair&lt;TagEnum, int&gt;, so the Lua side must
	/// produce something xLua can convert into that exact pair. A method returning any other
	/// pairing needs its own delegate, such as the list-returning shape two entries below.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.KeyValuePair<TagEnum, int> __Gen_Hotfix_Delegate1038(object p0, bool p1, bool p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.KeyValuePair<TagEnum, int> __Gen_Hotfix_Delegate1039(object p0, object p1, int p2, bool p3, object p4, bool p5);
	/// <summary>
	/// The declarations run in the textual order of their names rather than numeric order, which is
	/// why 104 sits between 1039 and 1040. The same happens with 11 before 110 and 12 before 120.
	/// When looking for a shape, search by signature rather than by position.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate UIStyleData __Gen_Hotfix_Delegate104(object p0);
	/// <summary>
	/// This shape opens with an int, not an object, so a Lua function bound to it gets no instance
	/// argument and its first argument is the int. The same holds for every shape here whose first
	/// parameter is not object, and for those with no parameters at all.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>> __Gen_Hotfix_Delegate1040(int p0, bool p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.KeyValuePair<TagEnum, int> __Gen_Hotfix_Delegate1041(int p0, bool p1);
	[XLua.HotfixDelegateAttribute]
	public delegate MarbleBag __Gen_Hotfix_Delegate1042(TagEnum p0);
	/// <summary>
	/// With no parameters, the Lua function is called with no arguments and its single result is
	/// converted to TagEnum. Other parameterless shapes in this file, such as the one returning
	/// TradeGoodsManager below, follow the same pattern with a different return type.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate1043();
	[XLua.HotfixDelegateAttribute]
	public delegate TagEnum[] __Gen_Hotfix_Delegate1044(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1045(TagEnum p0, object p1, bool p2, bool p3, int p4);
	[XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate1046(bool p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate CollectibleConfig __Gen_Hotfix_Delegate1047(TagEnum p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CollectibleConfig> __Gen_Hotfix_Delegate1048(TagEnum p0);
	/// <summary>
	/// Here the first parameter keeps its exact type, BXmlNode, instead of object. A matching
	/// method must therefore take that type in first position, and the Lua function receives the
	/// node itself rather than an instance argument.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate CollectibleConfig __Gen_Hotfix_Delegate1049(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TagEnum> __Gen_Hotfix_Delegate105(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CollectibleConfig> __Gen_Hotfix_Delegate1050(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1051(object p0, bool p1, bool p2, object p3, object p4);
	/// <summary>
	/// This shape takes nothing and returns a TradeGoodsManager. The Lua function must return a
	/// value xLua can convert to that class, or the call fails at conversion time.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate TradeGoodsManager __Gen_Hotfix_Delegate1052();
	[XLua.HotfixDelegateAttribute]
	public delegate TradeGoods __Gen_Hotfix_Delegate1053(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1054(object p0, BagState p1, object p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EquipmentSystem.ForgeItem> __Gen_Hotfix_Delegate1055(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<InfoBarData> __Gen_Hotfix_Delegate1056(object p0, bool p1, bool p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig> __Gen_Hotfix_Delegate1057(object p0, TagEnum p1);
	/// <summary>
	/// The third parameter is passed by ref. Under xLua's convention, a Lua function bound to a
	/// delegate with ref or out parameters hands back their final values as extra return values,
	/// after the normal result if there is one. Because this shape returns void, the first value
	/// the Lua function returns becomes the new list the caller sees in its third argument.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1058(object p0, int p1, ref System.Collections.Generic.List<InfoBarData> p2, object p3);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentGroupsConfig __Gen_Hotfix_Delegate1059(BXmlNode p0);
	/// <summary>
	/// This shape takes the leading object and an int and returns an int. Lua numbers passed back
	/// are converted to int at the return.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate106(object p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig> __Gen_Hotfix_Delegate1060(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentImageConfig __Gen_Hotfix_Delegate1061(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EquipmentImageConfig> __Gen_Hotfix_Delegate1062(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1063(object p0, object p1, EquipmentSystem.EvoluteType p2);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentMakeView __Gen_Hotfix_Delegate1064();
	/// <summary>
	/// The single ref bool comes back as the Lua function's first return value, since the delegate
	/// returns void. For example, a Lua body ending in return true leaves the caller's bool set to
	/// true.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1065(object p0, ref bool p1);
	/// <summary>
	/// The return type is the non-generic System.Collections.IEnumerable, so any enumerable object
	/// xLua can pass back fits. Elements are only typed as object when the caller enumerates them.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerable __Gen_Hotfix_Delegate1066(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentManger __Gen_Hotfix_Delegate1067();
	[XLua.HotfixDelegateAttribute]
	public delegate Equipment __Gen_Hotfix_Delegate1068(object p0);
	/// <summary>
	/// As with the list above, the ref Dictionary&lt;string, object&gt; is replaced by the first
	/// value the Lua function returns. Returning the dictionary it was given keeps the caller's
	/// reference unchanged.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1069(object p0, ref System.Collections.Generic.Dictionary<string, object> p1);
	[XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate107(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate Equipment __Gen_Hotfix_Delegate1070(object p0, TagEnum p1, int p2);
	/// <summary>
	/// This shape returns double, while the shape named 107 above returns float for the same two
	/// object arguments. A Lua float is a double, so a Lua result of 0.1 keeps full precision here
	/// but is narrowed to the nearest float when returned through 107.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate1071(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<Equipment> __Gen_Hotfix_Delegate1072(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1073(object p0, TagEnum p1, int p2, int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1074(object p0, TagEnum p1, object p2, int p3, int p4);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1075(object p0, object p1, TagEnum p2, bool p3, object p4);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentOptionsConfig __Gen_Hotfix_Delegate1076(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EquipmentSystem.EquipmentOptionsConfig> __Gen_Hotfix_Delegate1077(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentOptionsConfig __Gen_Hotfix_Delegate1078(TagEnum p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1079(object p0, EquipmentSystem.TreeType p1);
	/// <summary>
	/// The return type is UnityEngine.Bounds, a struct, so the value is copied back to the caller
	/// by value. The shape named 1097 further down takes a Bounds as its second argument instead.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Bounds __Gen_Hotfix_Delegate108(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1080(object p0, EquipmentSystem.TreeType p1, TagEnum p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentUpgradeView __Gen_Hotfix_Delegate1081();
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<UnityEngine.Transform> __Gen_Hotfix_Delegate1082(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipmentSystem.EquipmentWinController __Gen_Hotfix_Delegate1083();
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1084(object p0, EquipmentSystem.TabType p1, object p2, object p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1085(object p0, EquipmentSystem.TabType p1, EquipmentSystem.TreeType p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1086(object p0, EquipmentSystem.TabType p1);
	[XLua.HotfixDelegateAttribute]
	public delegate EventConfig __Gen_Hotfix_Delegate1087(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EventConfig __Gen_Hotfix_Delegate1088(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EventDonateBuildingHelperConfig __Gen_Hotfix_Delegate1089(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate109(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate EventGeneralBuildingHelperConfig __Gen_Hotfix_Delegate1090(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EventPresentWorkshopHelperConfig __Gen_Hotfix_Delegate1091(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EventSpellFactoryHelperConfig __Gen_Hotfix_Delegate1092(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate ExpansionClearConfig __Gen_Hotfix_Delegate1093(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ExpansionClearConfig> __Gen_Hotfix_Delegate1094(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate ExpansionCost __Gen_Hotfix_Delegate1095(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ExpansionCost> __Gen_Hotfix_Delegate1096(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1097(object p0, UnityEngine.Bounds p1);
	[XLua.HotfixDelegateAttribute]
	public delegate ExpansionsConfig __Gen_Hotfix_Delegate1098(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate ExpansionClearConfig __Gen_Hotfix_Delegate1099(object p0, int p1);
	/// <summary>
	/// The first parameter is an XLua.LuaTable rather than object, so the Lua side receives that
	/// table directly as its first argument, followed by an object and an int.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate11(XLua.LuaTable p0, object p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate110(object p0, TagEnum p1, TagEnum p2);
	[XLua.HotfixDelegateAttribute]
	public delegate ExpansionCost __Gen_Hotfix_Delegate1100();
	[XLua.HotfixDelegateAttribute]
	public delegate ExpansionCost __Gen_Hotfix_Delegate1101(int p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1102(object p0, bool p1, bool p2, bool p3, bool p4);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1103(object p0, float p1, float p2);
	/// <summary>
	/// The return type is a rectangular int[,] array, not a jagged int[][]. The Lua function has to
	/// hand back an object of that two-dimensional type.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate int[,] __Gen_Hotfix_Delegate1104(object p0);
	/// <summary>
	/// This shape has no leading object and passes World.GridCode, a type nested in or namespaced
	/// under World. It is used unqualified nowhere else here, so matching methods must use that
	/// exact type.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1105(int p0, World.GridCode p1);
	/// <summary>
	/// Both out ints come back as the Lua function's return values, in parameter order. For
	/// example, return 3, 4 sets the third argument to 3 and the fourth to 4, because the delegate
	/// itself returns void.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1106(object p0, int p1, out int p2, out int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3[] __Gen_Hotfix_Delegate1107(object p0, int p1, int p2, float p3);
	/// <summary>
	/// The result is ushort, range 0 to 65535, while the shape named 1115 below returns short,
	/// range -32768 to 32767, for the same object, int, int arguments. The two cannot stand in for
	/// each other.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate ushort __Gen_Hotfix_Delegate1108(object p0, int p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1109(object p0, UnityEngine.Vector3 p1);
	[XLua.HotfixDelegateAttribute]
	public delegate LocalNotification __Gen_Hotfix_Delegate111(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1110(object p0, int p1, int p2, int p3, TagEnum p4);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1111(object p0, int p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1112(object p0, int p1, int p2, int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1113(object p0, object p1, TagEnum p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1114(object p0, int p1, int p2, TagEnum p3);
	[XLua.HotfixDelegateAttribute]
	public delegate short __Gen_Hotfix_Delegate1115(object p0, int p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1116(object p0, int p1, int p2, object p3);
	/// <summary>
	/// Four out ints follow two inputs. A Lua function for this shape returns four values, assigned
	/// in order to the third through sixth parameters, so return 0, 0, 8, 8 fills them left to
	/// right.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1117(object p0, object p1, out int p2, out int p3, out int p4, out int p5);
	/// <summary>
	/// Two Vector3 structs are passed in by value, then four out ints are returned, as in the
	/// previous shape. Only the input types differ, which is why a separate delegate is needed.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1118(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, out int p3, out int p4, out int p5, out int p6);
	[XLua.HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate1119(object p0, int p1, int p2, object p3);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate112(TagEnum p0);
	[XLua.HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate1120(object p0, int p1, int p2, TagEnum p3);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1121(object p0, int p1, int p2, int p3, int p4);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1122(object p0, object p1, UnityEngine.Vector3 p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ushort> __Gen_Hotfix_Delegate1123(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1124(object p0, UnityEngine.Vector3 p1, TagEnum p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.IEnumerable<EntityController> __Gen_Hotfix_Delegate1125(object p0, int p1, int p2, int p3, TagEnum p4);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1126(object p0, int p1, int p2, TagEnum p3, TagEnum p4);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1127(object p0, int p1, int p2, World.GridCode p3);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1128(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1129(object p0, object p1, UnityEngine.Vector3 p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate DefenderFactoryHelper __Gen_Hotfix_Delegate113(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1130(object p0, object p1, UnityEngine.Vector3 p2, bool p3, int p4);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1131(object p0, int p1, int p2, object p3);
	/// <summary>
	/// Four Vector3 values, a float and a UnityEngine.Color are passed. The next shape adds a
	/// trailing int, and a method with that extra argument must use it instead of this one.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1132(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, UnityEngine.Vector3 p4, float p5, UnityEngine.Color p6);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1133(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, UnityEngine.Vector3 p4, float p5, UnityEngine.Color p6, int p7);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1134(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1135(object p0, int p1, int p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1136(object p0, UnityEngine.Vector3 p1, World.GridCode p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1137(object p0, int p1, int p2, World.GridCode p3, bool p4);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1138(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, World.GridCode p3, bool p4);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1139(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, bool p3, int p4, bool p5);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TroopModel> __Gen_Hotfix_Delegate114(object p0);
	/// <summary>
	/// The bool result comes first and the out EntityController second in the Lua function's return
	/// values. For example, return true, e makes the call return true with e placed in the second
	/// argument.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1140(object p0, out EntityController p1, int p2, int p3, TagEnum p4);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1141(object p0, object p1, UnityEngine.Vector3 p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1142(object p0, object p1, TagEnum p2, int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate WorldMapEventController __Gen_Hotfix_Delegate1143(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1144(object p0, ref System.Collections.Generic.List<CampaignConfig> p1);
	[XLua.HotfixDelegateAttribute]
	public delegate FtueHelperConfig __Gen_Hotfix_Delegate1145(object p0);
	/// <summary>
	/// This shape builds a Dictionary&lt;int, string&gt; from a BXmlNodeIterator passed as its only
	/// argument. There is no instance argument, since the first parameter is not object.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<int, string> __Gen_Hotfix_Delegate1146(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate1147(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<Equipment> __Gen_Hotfix_Delegate1148(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate HeroData __Gen_Hotfix_Delegate1149(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.HashSet<EntityController> __Gen_Hotfix_Delegate115(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate1150(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate Equipment __Gen_Hotfix_Delegate1151(object p0, object p1, TagEnum p2);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipIconSlot __Gen_Hotfix_Delegate1152(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate HerosWinController __Gen_Hotfix_Delegate1153(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate1154(object p0, bool p1);
	/// <summary>
	/// The result is a non-generic System.Collections.IEnumerator, taking the leading object, an
	/// int and a float. Any enumerator the Lua side returns is stepped through by the caller as
	/// plain objects.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1155(object p0, int p1, float p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1156(object p0, int p1, TagEnum p2, object p3);
	[XLua.HotfixDelegateAttribute]
	public delegate EntityConfig __Gen_Hotfix_Delegate1157(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate SimpleKeyPair __Gen_Hotfix_Delegate1158(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate HeroMaterialSlot __Gen_Hotfix_Delegate1159(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<DisplayAssetConfig> __Gen_Hotfix_Delegate116(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<TagEnum, int> __Gen_Hotfix_Delegate1160(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate EntityConfig __Gen_Hotfix_Delegate1161(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate HeroLevelUpWin __Gen_Hotfix_Delegate1162(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate HeroData __Gen_Hotfix_Delegate1163(object p0, object p1, TagEnum p2);
	/// <summary>
	/// The EntityController is passed by ref, not out, so the Lua function receives its current
	/// value as an argument. It then returns the bool result followed by the value to write back
	/// into that ref parameter.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1164(object p0, TagEnum p1, ref EntityController p2);
	[XLua.HotfixDelegateAttribute]
	public delegate deployIconSlot __Gen_Hotfix_Delegate1165(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate EquipIconSlot __Gen_Hotfix_Delegate1166(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate HeroSpellData __Gen_Hotfix_Delegate1167(object p0);
	/// <summary>
	/// HerosWinController.HeroTab is a nested type kept exactly, between four object arguments and
	/// a TagEnum. Its position fixes which argument of a matching method carries it.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1168(object p0, object p1, object p2, object p3, HerosWinController.HeroTab p4, TagEnum p5, object p6);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1169(object p0, HerosWinController.HeroTab p1, object p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ExpansionDisplayHelper.ExpansionDisplayLayer> __Gen_Hotfix_Delegate117(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate HeroHeadSlot __Gen_Hotfix_Delegate1170(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1171(object p0, HerosWinController.HeroTab p1);
	/// <summary>
	/// Seven object arguments and a trailing float are passed. The next shape is identical except
	/// for one more object before the float, so the count of object arguments decides which of the
	/// two applies.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1172(object p0, object p1, object p2, object p3, object p4, object p5, object p6, float p7);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1173(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, float p8);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1174(object p0, BagTag p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1175(object p0, object p1, BagState p2);
	[XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate1176(object p0, BagTag p1);
	[XLua.HotfixDelegateAttribute]
	public delegate KnapsackAPI __Gen_Hotfix_Delegate1177();
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1178(object p0, TagEnum p1, int p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ItemBase> __Gen_Hotfix_Delegate1179(object p0, TagEnum p1, bool p2);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate118(object p0, object p1, bool p2);
	[XLua.HotfixDelegateAttribute]
	public delegate ItemBase __Gen_Hotfix_Delegate1180(object p0, TagEnum p1, bool p2);
	[XLua.HotfixDelegateAttribute]
	public delegate ItemBase __Gen_Hotfix_Delegate1181(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1182(object p0, TagEnum p1, TagEnum p2, int p3, int p4);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1183(object p0, TagEnum p1, TagEnum p2, int p3, int p4, object p5);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1184(object p0, ref System.Collections.Generic.List<ItemBase> p1);
	[XLua.HotfixDelegateAttribute]
	public delegate KnapsackGoodsDataManager __Gen_Hotfix_Delegate1185();
	/// <summary>
	/// Both the result and the first argument are typed object. The Lua function may return any
	/// value xLua can pass as an object, and the caller gets it without conversion to a narrower
	/// type.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate object __Gen_Hotfix_Delegate1186(object p0, bool p1);
	[XLua.HotfixDelegateAttribute]
	public delegate ItemBase __Gen_Hotfix_Delegate1187(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate ReceiveDataManager __Gen_Hotfix_Delegate1188();
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1189(object p0, object p1, int p2, int p3, int p4, object p5);
	[XLua.HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate119(object p0, TagEnum p1);
	/// <summary>
	/// The GameObject result comes first in the Lua function's return values, then the out bool.
	/// For example, return go, false sets the second argument to false.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate1190(object p0, out bool p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1191(object p0, LeaderboardWinController.LeaderboardData p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate LeaderboardSlotController __Gen_Hotfix_Delegate1192(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1193(object p0, LeaderboardWinController.LeaderboardData p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1194(object p0, LeaderboardWinController.LeaderboardData p1);
	/// <summary>
	/// This and the next two shapes differ only in how many out strings they carry and whether a
	/// trailing bool follows. The Lua function returns that many strings in parameter order, for
	/// example two here and three in the next.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1195(object p0, object p1, out string p2, out string p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1196(object p0, object p1, out string p2, out string p3, out string p4);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1197(object p0, object p1, out string p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1198(object p0, int p1, float p2);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1199(object p0, UnityEngine.Vector3 p1, float p2);
	/// <summary>
	/// This shape takes only an XLua.LuaTable. It sorts between 1199 and 120 because names are
	/// ordered as text.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate12(XLua.LuaTable p0);
	[XLua.HotfixDelegateAttribute]
	public delegate GroupChild __Gen_Hotfix_Delegate120(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1200(object p0, object p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate TweenScrollView __Gen_Hotfix_Delegate1201(object p0, float p1, float p2);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueConfig __Gen_Hotfix_Delegate1202(int p0);
	[XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1203(int p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueConfig __Gen_Hotfix_Delegate1204(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueDivisionConfig __Gen_Hotfix_Delegate1205(object p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<LeagueConfig> __Gen_Hotfix_Delegate1206(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueDivisionConfig __Gen_Hotfix_Delegate1207(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<LeagueDivisionConfig> __Gen_Hotfix_Delegate1208(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueDivisionNewRewardConfig __Gen_Hotfix_Delegate1209(int p0, int p1);
	/// <summary>
	/// The return type is a Dictionary keyed by EntityController with Vector3 values. Because
	/// Vector3 is a struct, each value is stored in the dictionary as a copy.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<EntityController, UnityEngine.Vector3> __Gen_Hotfix_Delegate121(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<LeagueDivisionNewRewardConfig> __Gen_Hotfix_Delegate1210(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueDivisionNewRewardConfig __Gen_Hotfix_Delegate1211(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1212(object p0, int p1, int p2, int p3, bool p4);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueMgr __Gen_Hotfix_Delegate1213();
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<LeagueNewRewardConfig> __Gen_Hotfix_Delegate1214(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate LeagueRewardConfig __Gen_Hotfix_Delegate1215(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<LeagueRewardConfig> __Gen_Hotfix_Delegate1216(BXmlNodeIterator p0);
	/// <summary>
	/// The result is a plain object[] array. Any element types fit, and callers must cast elements
	/// themselves.
	/// </summary>
	[XLua.HotfixDelegateAttribute]
	public delegate object[] __Gen_Hotfix_Delegate1217(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate LoadingTipConfig __Gen_Hotfix_Delegate1218(BXmlNode p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<LoadingTipConfig> __Gen_Hotfix_Delegate1219(BXmlNodeIterator p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<InfoBarData> __Gen_Hotfix_Delegate122(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1220(object p0, object p1, int p2, int p3, int p4, bool p5);
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate1221(object p0, TagEnum p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1222(object p0, object p1, MailType p2);
}
