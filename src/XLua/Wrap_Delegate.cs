/*
 * Declares delegate types that xLua's hotfix support can bind Lua functions to. Each is marked
 * with HotfixDelegateAttribute, and none carries code of its own. Many signatures begin with an
 * object parameter named self, and many reference-typed arguments, such as name, layer or list,
 * are declared as object, so a bound Lua function gets them without a static type. Results come
 * back through the return value and through ref and out parameters; a bound Lua function supplies
 * those as extra return values after the main result, in parameter order. Struct arguments such as
 * Vector3, Bounds and DateTime are copied into each call.
 */
using System;
using System.Collections.Generic;

namespace XLua
{
    /// <summary>
    /// Unlike most shapes here, this one has no self parameter. The LuaTable argument refers to an
    /// existing Lua table, so the bound function works on that table and receives the int as a
    /// plain value.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate9(LuaTable table, int i);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate84(object self, BXmlNode node);
    /// <summary>
    /// Because group is ref, whatever the bound function assigns to it is written back into the
    /// caller's variable when the call returns, and the caller must have assigned it before the
    /// call.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate85(object self, ref GameObjectGroup group);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate93(object self, TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate94(object self, TagEnum tag0, TagEnum tag1);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate95(object self, bool dirty);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate96(object self, int key, int id, bool dirty, bool add2Queue);
    /// <summary>
    /// tag and nextLevel are ref, so the callee can read the caller's current values and hand
    /// updated ones back in one call. list is untyped, and overwrite and ignoreFlag are plain
    /// inputs whose changes stay inside the call.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate98(object self, object list, ref TagEnum tag, ref int nextLevel, bool overwrite, int ignoreFlag);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate99(object self, TagEnum tag, int level, bool sendMsgSvr);
    /// <summary>
    /// Takes only a TagEnum and has no self parameter, so nothing about a receiving instance
    /// reaches the bound function.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate86(TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate87(object self, int eventType, double longitude);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate88(object self, TagEnum c, int count);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate89(object self, TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate90(object self, object tag0, bool useLua);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate91(object self, float z, object layer);
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate92(object self, object widthGridCount, int maxGridX, int maxGridY);
    /// <summary>
    /// Builds a Dictionary keyed by TagEnum from a BXmlNodeIterator with no receiver argument.
    /// Because it is a Dictionary, each TagEnum can appear only once in the result.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<TagEnum, EntityConfig> __Gen_Hotfix_Delegate81(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<TagEnum, int> __Gen_Hotfix_Delegate82(object self, int level);
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate83(object self, object tag0In, object tag1In);
    /// <summary>
    /// Follows the try shape: a bool result plus the point delivered through out. A C#
    /// implementation must assign point on every path, even one that returns false.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate802(object self, out UnityEngine.Vector3 point);
    /// <summary>
    /// myPos sits between input parameters. A bound Lua function still returns the bool first and
    /// myPos as its next return value, while width, maxOperDis and anchorLimit are inputs only.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate803(object self, int width, out UnityEngine.Vector3 myPos, int maxOperDis, int anchorLimit);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate804(object self, out UnityEngine.Vector3 point, object objBounds, object layer);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate805(object self, int width, out UnityEngine.Vector3 myPos, object layer, object objBounds);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate806(object self, int width, out UnityEngine.Vector3 myPos);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate807(int _x, int _y);
    /// <summary>
    /// testPos is a Vector3 struct passed by value. With a void return, nothing the callee does to
    /// it comes back to the caller.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate808(UnityEngine.Vector3 testPos);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate809(UnityEngine.Vector3 testPos, TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate System.IO.Stream __Gen_Hotfix_Delegate810(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate811(TagEnum tag, int level, bool flag);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Color __Gen_Hotfix_Delegate812();
    /// <summary>
    /// Returns a HashSet and also assigns one through out result. The two may or may not be the
    /// same set, and a C# implementation must assign result before it returns on any path.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.HashSet<EntityController> __Gen_Hotfix_Delegate813(object self, out System.Collections.Generic.HashSet<EntityController> result);
    /// <summary>
    /// Has the same parameter types as Delegate822 but in the order TagEnum, Vector3, float. A
    /// delegate's parameter order is part of its signature, so the two types cannot stand in for
    /// each other.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate814(TagEnum tag, UnityEngine.Vector3 pos, float radius);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate815();
    [XLua.HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate816();
    [XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate817(UnityEngine.Vector3 pos, bool flag0, bool flag1);
    [XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate818(UnityEngine.Vector3 pos, bool flag0, bool flag1, bool flag2);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate819(object self, UnityEngine.Vector3 pos);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate820(object self, object other, bool flag);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate821(float value, UnityEngine.Vector3 from, UnityEngine.Vector3 to);
    /// <summary>
    /// Takes Vector3, float, TagEnum, the reverse arrangement of Delegate814. A method matching one
    /// of these two types does not match the other.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate822(UnityEngine.Vector3 pos, float radius, TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate823(UnityEngine.Vector3 pos, bool flag);
    [XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate824(object self, bool flag);
    /// <summary>
    /// Returns nothing directly. Both results come back through text and value, and a C#
    /// implementation must assign each before returning.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate825(object self, out string text, out int value);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate826(UnityEngine.Bounds bounds, int width, int height);
    /// <summary>
    /// KeyValuePair is a struct, so the pair is copied into the call. Reassigning the parameter or
    /// its parts inside the callee does not change the caller's pair.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate827(System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> pair, bool flag);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TagEnum> __Gen_Hotfix_Delegate828();
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<Util.ExpansionSide> __Gen_Hotfix_Delegate829(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate830(UnityEngine.Vector3 pos, object other);
    /// <summary>
    /// Returns two floats through out x and out y instead of a struct result. Both must be assigned
    /// on every return path.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate831(UnityEngine.Vector3 pos, out float x, out float y);
    /// <summary>
    /// Same two-float output as Delegate831, but the input is two ints, x and y, instead of a
    /// Vector3.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate832(int x, int y, out float outX, out float outY);
    /// <summary>
    /// Bounds is a struct, so it arrives as a copy. Delegate834, below, has the same shape plus one
    /// bool.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate833(UnityEngine.Bounds bounds);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate834(UnityEngine.Bounds bounds, bool flag);
    /// <summary>
    /// Returns a List of pairs rather than a Dictionary, so the result can hold the same TagEnum
    /// more than once and keeps the order the pairs were added in.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, RecipeConfig>> __Gen_Hotfix_Delegate835(TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate SpellConfig __Gen_Hotfix_Delegate836(TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate837(double d);
    [XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate838(TagEnum tag, int count, object arg);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate839(float radius, UnityEngine.Vector3 pos, object other);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate840(UnityEngine.Vector3 pos, World.GridCode code);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate841(int x, int y, World.GridCode code);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate842(UnityEngine.Vector3 pos, object other);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate843(UnityEngine.Vector3 pos0, UnityEngine.Vector3 pos1);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate844(int x, int y, int z);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate845(UnityEngine.Vector3 pos);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate846(UnityEngine.Vector2 pos0, UnityEngine.Vector2 pos1);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate847(float radius, UnityEngine.Vector3 pos);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate848(UnityEngine.Vector2 pos);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate849(object self, UnityEngine.Vector3 pos);
    [XLua.HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate850(object self, object other, float radius);
    [XLua.HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate851(object self, TagEnum tag, float radius);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate852(object self, double value, object arg);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate853(float radius, UnityEngine.Vector3 pos0, UnityEngine.Vector3 pos1);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate854(TagEnum tag, int count, object arg);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate855(object self, UnityEngine.Vector3 pos, float value0, float value1, float value2);
    /// <summary>
    /// list is ref, so the bound function may do more than change the list's contents: it can
    /// replace the caller's variable with a different List instance or with null.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate856(ref System.Collections.Generic.List<EntityController> list);
    /// <summary>
    /// Same ref-list shape as Delegate856, with RandomBuildingConfig elements. Whatever list the
    /// callee leaves in the parameter is what the caller holds afterwards.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate857(ref System.Collections.Generic.List<RandomBuildingConfig> list);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate858(UnityEngine.Vector3 pos, UnityEngine.Bounds bounds, float value0, float value1);
    [XLua.HotfixDelegateAttribute]
	public delegate Util.LineWalkInfo __Gen_Hotfix_Delegate859(float x0, float y0, float x1, float y1);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate860(out UnityEngine.Vector3 vec);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate861(TagEnum tag, bool sendMsgSvr);
    /// <summary>
    /// The only output besides the bool is dic, through out. Nothing flows from the caller into
    /// dic, and a C# implementation must assign it before returning.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate862(out System.Collections.Generic.Dictionary<TagEnum, int> dic);
    /// <summary>
    /// Adds ref string str to the shape of Delegate862. str enters with the caller's value and may
    /// come back changed, while dic is output only.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate863(out System.Collections.Generic.Dictionary<TagEnum, int> dic, ref string str);
    /// <summary>
    /// Returns an IEnumerator. If the implementation is a C# iterator block, its body runs only as
    /// the caller steps through the returned enumerator, not when the delegate is invoked.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate864(float z);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate865(int width, int height);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TagEnum> __Gen_Hotfix_Delegate866(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate867(BXmlNode node);
    /// <summary>
    /// Begins a run of readers that take a BXmlNode self, an untyped name and, in most of them, a
    /// default of the result type. They differ mainly in their return type, and each return type
    /// needs its own delegate type.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate868(BXmlNode self, object name, bool defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate System.DateTime __Gen_Hotfix_Delegate869(BXmlNode self, object name);
    [XLua.HotfixDelegateAttribute]
	public delegate System.DateTime __Gen_Hotfix_Delegate870(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate System.DayOfWeek __Gen_Hotfix_Delegate871(BXmlNode self, object name);
    [XLua.HotfixDelegateAttribute]
	public delegate byte[] __Gen_Hotfix_Delegate872(object self, object name);
    [XLua.HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate873(BXmlNode self, object name, double defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate874(object self, double defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate875(BXmlNode self, object name, float defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate876(object self, float defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate877(BXmlNode self, object name, int defValue);
    /// <summary>
    /// Returns long but takes an int default, so any default passed in is limited to the int range
    /// and widened to long. For example, 5 is passed as an int and can come back as 5L.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate long __Gen_Hotfix_Delegate878(BXmlNode self, object name, int defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate long __Gen_Hotfix_Delegate879(object self, int defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate880(BXmlNode self, object name, TagEnum defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TagEnum> __Gen_Hotfix_Delegate881(BXmlNode self, object name);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<TagEnum, string> __Gen_Hotfix_Delegate882(BXmlNode node, object name);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<TagEnum, TagEnum> __Gen_Hotfix_Delegate883(BXmlNode self, object name);
    [XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate884(BXmlNode self, object name, object defValue);
    /// <summary>
    /// Drops the name argument: self is untyped, and only a TagEnum default is passed in.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate885(object self, TagEnum defValue);
    [XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate886(BXmlNode self, object name);
    /// <summary>
    /// Adds a bool decOmit to the double-to-string shape of Delegate837, so the same value can be
    /// turned into text under two settings.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate887(double d, bool decOmit);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate888(object self, float b, float h, float s, float l);
    /// <summary>
    /// Pairs with Delegate890, which takes a BuildBranch back in; together they give a get shape
    /// and a set shape for the same nested type.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate BuildVersion.BuildBranch __Gen_Hotfix_Delegate889(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate890(object self, BuildVersion.BuildBranch inBranch);
    [XLua.HotfixDelegateAttribute]
	public delegate DataVersion __Gen_Hotfix_Delegate891();
    /// <summary>
    /// Shares its first five parameters with Delegate893 and differs only in the last one, an int
    /// arg here against an object callbackSend there. That difference alone requires a separate
    /// type.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate892(object self, bool usePaperForms, object tempName, object content, object callbackReceive, int arg);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate893(object self, bool usePaperForms, object tempName, object content, object callbackReceive, object callbackSend);
    /// <summary>
    /// index, arg and day are ints, while tempName and content are untyped references passed
    /// through as object.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate894(object self, int index, object tempName, object content, int arg, int day);
    [XLua.HotfixDelegateAttribute]
	public delegate EmailPopList __Gen_Hotfix_Delegate895();
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate896(object self, int emailType);
    [XLua.HotfixDelegateAttribute]
	public delegate LoginByEmail __Gen_Hotfix_Delegate897();
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<PlayerAccount> __Gen_Hotfix_Delegate898(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate899(object self, bool byStaff, object skuinfo);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Color __Gen_Hotfix_Delegate900(object self, SEALE_TYPE tp);
    [XLua.HotfixDelegateAttribute]
	public delegate ActivityConfig __Gen_Hotfix_Delegate901(BXmlNode rootNode);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ActivityConfig> __Gen_Hotfix_Delegate902(BXmlNode rootNode);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate903(object self, object tag, object path, UnityEngine.Vector3 from, UnityEngine.Vector3 to, int speed);
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate904(object self, ConsumerStatus s);
    [XLua.HotfixDelegateAttribute]
	public delegate ActivityWinController __Gen_Hotfix_Delegate905();
    /// <summary>
    /// button is ref, so the bound function can assign a different GameObject, or null, into the
    /// caller's variable. node is an untyped input.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate906(object self, ref UnityEngine.GameObject button, object node);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate907(object self, ACTIVTY_TYPE activityType);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<MarketRefreshConfig> __Gen_Hotfix_Delegate908(BXmlNode rootNode);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate909(object self, object title, int permission, int memberCount, AllianceRank rank);
    [XLua.HotfixDelegateAttribute]
	public delegate AllianceSlotController __Gen_Hotfix_Delegate910(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarConfig __Gen_Hotfix_Delegate911(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarDotData __Gen_Hotfix_Delegate912(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<Alliance> __Gen_Hotfix_Delegate913(object self);
    /// <summary>
    /// Begins three types that take the same (self, bool isAttacker) input and differ only in an
    /// int, double or float result. A delegate's return type is part of its signature, so they
    /// cannot share one type.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate914(object self, bool isAttacker);
    [XLua.HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate915(object self, bool isAttacker);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate916(object self, bool isAttacker);
    [XLua.HotfixDelegateAttribute]
	public delegate Alliance __Gen_Hotfix_Delegate917(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<ClanMember> __Gen_Hotfix_Delegate918(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarDotData __Gen_Hotfix_Delegate919(object self, int index);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<WorldWarDotData> __Gen_Hotfix_Delegate920(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarPlanMgr __Gen_Hotfix_Delegate921(object self);
    /// <summary>
    /// Both msg and tempInfo are out, so the call yields two results besides its void return. Each
    /// must be assigned before a C# implementation returns.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate922(object self, bool isAttacker, out string msg, out AttackHistoryData tempInfo);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarConfig __Gen_Hotfix_Delegate923(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarDotData __Gen_Hotfix_Delegate924(object self, object tag);
    /// <summary>
    /// No self parameter: it maps an int control and a float occCoefficient to an int, using only
    /// those two arguments as inputs.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate925(int control, float occCoefficient);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarMap __Gen_Hotfix_Delegate926(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarMap __Gen_Hotfix_Delegate927(object self, int index);
    [XLua.HotfixDelegateAttribute]
	public delegate PlayerID __Gen_Hotfix_Delegate928(object self, int index);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarState __Gen_Hotfix_Delegate929(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<AttackHistoryData> __Gen_Hotfix_Delegate930(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<int> __Gen_Hotfix_Delegate931(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarPlanConfig __Gen_Hotfix_Delegate932(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<WorldWarPlanConfig> __Gen_Hotfix_Delegate933(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarPlanConfig __Gen_Hotfix_Delegate934(object self, TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<WorldWarPlanConfig> __Gen_Hotfix_Delegate935(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarPlanTierConfig __Gen_Hotfix_Delegate936(object self, TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarPlanTierConfig __Gen_Hotfix_Delegate937(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate938(object self, object rootName, int index, bool enable);
    [XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate939(object self, int index);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarStatColumnConfig __Gen_Hotfix_Delegate940(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarStatConfig __Gen_Hotfix_Delegate941(BXmlNode rootNode);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarDotController __Gen_Hotfix_Delegate942(object self, object parent);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarDotController __Gen_Hotfix_Delegate943(object self, int tag);
    [XLua.HotfixDelegateAttribute]
	public delegate WorldWarDotController __Gen_Hotfix_Delegate944(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate945(object self, object guideId, int chapterId, int id, int targetType);
    /// <summary>
    /// Returns chapterId and id only through out parameters. The caller cannot pass starting values
    /// in, and both must be assigned before returning.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate946(object self, out int chapterId, out int id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IMessage> __Gen_Hotfix_Delegate947(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TagEnum> __Gen_Hotfix_Delegate948(object self, TagEnum tag, bool getOutside);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate949(object self, TagEnum tag, TagEnum bgTag, UnityEngine.Vector3 spawnPos, bool isMale);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate950(object self, TagEnum tag, bool buff, bool isMale, UnityEngine.Vector3 spawnPos);
    [XLua.HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate951(object self, TagEnum tag, bool sendMsg);
    [XLua.HotfixDelegateAttribute]
	public delegate PlayerModel __Gen_Hotfix_Delegate952(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate AttackHistoryData __Gen_Hotfix_Delegate953(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate Main.GamePlayState __Gen_Hotfix_Delegate954(object self);
    /// <summary>
    /// Returns ordered TagEnum and int pairs as a List rather than a Dictionary, so repeated tags
    /// and their order survive.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>> __Gen_Hotfix_Delegate955(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate PlayerStatusModel __Gen_Hotfix_Delegate956(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate957(object self, TagEnum tag, object id, bool enableAdd);
    [XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate958(object self, TagEnum lvl);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate959(object self, object buff, bool isAdd, TagEnum tag);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate960(object self, double value, bool shop);
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate961(object self, TagEnum tag, TagEnum sell, int price, int num);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignMgr __Gen_Hotfix_Delegate962(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignConfig __Gen_Hotfix_Delegate963(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignConfig __Gen_Hotfix_Delegate964(TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CampaignConfig> __Gen_Hotfix_Delegate965(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignDotConfig __Gen_Hotfix_Delegate966(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CampaignDotConfig> __Gen_Hotfix_Delegate967(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignDotConfig __Gen_Hotfix_Delegate968(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignEdgeConfig __Gen_Hotfix_Delegate969(BXmlNode node);
    /// <summary>
    /// Takes a TagEnum and a float alongside self and returns nothing, so any effect is on the
    /// receiving instance or elsewhere, not in a result.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate97(object self, TagEnum tag, float value);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CampaignEdgeConfig> __Gen_Hotfix_Delegate970(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignLevelConfig __Gen_Hotfix_Delegate971(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignLevelConfig __Gen_Hotfix_Delegate972(int id);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignLevelConfig __Gen_Hotfix_Delegate973(TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CampaignLevelConfig> __Gen_Hotfix_Delegate974(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate975(object self, int idx);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignLevelConfig __Gen_Hotfix_Delegate976(object self, TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventMgr __Gen_Hotfix_Delegate977(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate978(object self, TagEnum ctw, int count);
    /// <summary>
    /// Adds an int position before the out config, compared with Delegate980. The bool comes back
    /// first and config second from a bound Lua function.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate979(object self, int position, out CampaignLevelConfig config);
    /// <summary>
    /// A try shape for a CampaignLevelConfig: the bool reports the outcome, and config must be
    /// assigned through out even when the result is false.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate980(object self, out CampaignLevelConfig config);
    [XLua.HotfixDelegateAttribute]
	public delegate CampaignWinController __Gen_Hotfix_Delegate981(object self, TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<PveLootConfig> __Gen_Hotfix_Delegate982(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<PveLootConfig.LootData> __Gen_Hotfix_Delegate983(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<PveLootConfig.LootItem> __Gen_Hotfix_Delegate984(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate PveLootConfig __Gen_Hotfix_Delegate985(object self);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventConfig __Gen_Hotfix_Delegate986(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventConfig __Gen_Hotfix_Delegate987(TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CTWEventConfig> __Gen_Hotfix_Delegate988(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventLevelConfig __Gen_Hotfix_Delegate989(BXmlNode node);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventLevelConfig __Gen_Hotfix_Delegate990(int id);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventLevelConfig __Gen_Hotfix_Delegate991(TagEnum id);
    [XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CTWEventLevelConfig> __Gen_Hotfix_Delegate992(BXmlNodeIterator it);
    [XLua.HotfixDelegateAttribute]
	public delegate CTWEventConfig __Gen_Hotfix_Delegate993(object self);
    /// <summary>
    /// Taking the time as a DateTime argument lets a caller pass any instant, including a fixed
    /// one. The struct is copied, so the callee cannot change the caller's value.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate994(object self, System.DateTime now);
    /// <summary>
    /// Same DateTime input as Delegate994 but with a void result, so it reports nothing back to the
    /// caller.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate995(object self, System.DateTime now);
    /// <summary>
    /// tag and exp are both TagEnum values, and subTagData is passed untyped.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate996(object self, TagEnum tag, TagEnum exp, object subTagData);
    [XLua.HotfixDelegateAttribute]
	public delegate MerchantMgr __Gen_Hotfix_Delegate997();
    /// <summary>
    /// out_RecipeList is declared ref, so the caller must assign it before the call, and the callee
    /// may leave it as it is or replace it with another list.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate998(object self, ref System.Collections.Generic.List<RecipeConfig> out_RecipeList);
    /// <summary>
    /// Same ref GameObject shape as Delegate906 without the node argument. After the call, the
    /// caller's gameObject variable holds whatever the callee left there.
    /// </summary>
    [XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate999(object self, ref UnityEngine.GameObject gameObject);
}
