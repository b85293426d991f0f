/*
 * Declares delegate signatures tagged HotfixDelegate, which xLua's hotfix bridge uses to call Lua
 * replacement functions through strongly typed calls instead of reflection. Each declaration is a
 * signature only: no bodies, fields or shared state live here, and nothing here must be called in
 * any order. Many parameters are typed object, while int, float, double, bool, Vector3, DateTime,
 * KeyValuePair, BXmlNode and several nested types keep their exact types. A delegate therefore
 * fits a method only when its return type, the kinds of its parameters at each position, and any
 * ref or out markers all line up.
 */
namespace XLua
{
    /// <summary>
    /// Returns a concrete config type from one object argument, so the caller gets a typed result
    /// without a cast; because the result is a reference type, null is also a legal return.
    /// </summary>
    [HotfixDelegate]
    public delegate GatherableHelperConfig __Gen_Hotfix_Delegate227(object p0);
    [HotfixDelegate]
    public delegate GeneralHelperConfig __Gen_Hotfix_Delegate228(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, object> __Gen_Hotfix_Delegate229(object p0);
    /// <summary>
    /// The list result is whatever List&lt;EntityController&gt; the Lua side returns; an empty list
    /// and null are different results to the caller.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate23(object p0, object p1);
    /// <summary>
    /// The generic arguments are part of the type, so a Dictionary&lt;TagEnum, HeroSpellData&gt;
    /// result needs this delegate and cannot reuse the Dictionary&lt;TagEnum, int&gt; one below.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, HeroSpellData> __Gen_Hotfix_Delegate230(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, int> __Gen_Hotfix_Delegate231(object p0);
    [HotfixDelegate]
    public delegate GoldMineHelperConfig __Gen_Hotfix_Delegate232(object p0);
    [HotfixDelegate]
    public delegate GoodyCampHelperConfig __Gen_Hotfix_Delegate233(object p0);
    [HotfixDelegate]
    public delegate GoodyHutHelperConfig __Gen_Hotfix_Delegate234(object p0);
    [HotfixDelegate]
    public delegate GoodySpawnAgeConfig __Gen_Hotfix_Delegate235(object p0);
    /// <summary>
    /// Takes BXmlNode exactly rather than object, so it matches only signatures whose single
    /// parameter is that type.
    /// </summary>
    [HotfixDelegate]
    public delegate GroupChildConfig __Gen_Hotfix_Delegate236(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<GroupChildConfig> __Gen_Hotfix_Delegate237(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate GroupHelperConfig __Gen_Hotfix_Delegate238(object p0);
    /// <summary>
    /// GuitarPick.Icon stays typed in the second slot, so a method taking a different second
    /// parameter type cannot share this delegate even if both return GuitarPick.
    /// </summary>
    [HotfixDelegate]
    public delegate GuitarPick __Gen_Hotfix_Delegate239(object p0, GuitarPick.Icon p1);
    /// <summary>
    /// p2 is out, so the implementation must assign it before returning. xLua hands ref and out
    /// values back from Lua as extra results after the declared return, so here the int comes first
    /// and the list second.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate24(object p0, int p1, out System.Collections.Generic.List<EntityController> p2);
    [HotfixDelegate]
    public delegate HarvestHelperConfig __Gen_Hotfix_Delegate240(object p0);
    /// <summary>
    /// Takes no argument at all, so nothing in the call identifies an object; it fits calls that
    /// need none. The next delegate differs only by its one object parameter and is a separate
    /// type.
    /// </summary>
    [HotfixDelegate]
    public delegate HealthBar __Gen_Hotfix_Delegate241();
    [HotfixDelegate]
    public delegate HealthBar __Gen_Hotfix_Delegate242(object p0);
    /// <summary>
    /// DateTime is a struct and keeps its exact type, so the value arrives as a copy of the
    /// caller's timestamp.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate243(object p0, object p1, System.DateTime p2);
    /// <summary>
    /// Both type arguments of PriorityQueue are fixed to HealthBarHelper and DateTime; any other
    /// pairing needs another delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate PriorityQueue<HealthBarHelper, System.DateTime> __Gen_Hotfix_Delegate244(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Queue<HealthBar> __Gen_Hotfix_Delegate245(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, HeroData> __Gen_Hotfix_Delegate246(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<HeroData> __Gen_Hotfix_Delegate247(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate248(object p0, TagEnum p1, int p2, int p3);
    /// <summary>
    /// Both p2 and p3 are ref, so the caller's own variables can change. For example, a caller
    /// passing 3 and its list ends with 5 and a new list if the implementation assigns those.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate249(object p0, TagEnum p1, ref int p2, ref System.Collections.Generic.List<Equipment> p3);
    /// <summary>
    /// Single object in, int out: the narrowest shape that still carries one reference argument.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate25(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate250(object p0, TagEnum p1, int p2, TagEnum p3, TagEnum p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate251(object p0, TagEnum p1, TagEnum p2);
    [HotfixDelegate]
    public delegate HuntableConfig __Gen_Hotfix_Delegate252(BXmlNode p0);
    [HotfixDelegate]
    public delegate HuntableHelperConfig __Gen_Hotfix_Delegate253(object p0);
    [HotfixDelegate]
    public delegate HuntableSpawnerHelperConfig __Gen_Hotfix_Delegate254(object p0);
    [HotfixDelegate]
    public delegate IsoBodyConfig __Gen_Hotfix_Delegate255(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate256(object p0, int p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnityEngine.Vector3> __Gen_Hotfix_Delegate257(object p0);
    /// <summary>
    /// The float p3 comes last after three object arguments; position matters, so a method with the
    /// float first would not fit.
    /// </summary>
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate258(object p0, object p1, object p2, float p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate259(object p0, int p1, UnityEngine.Vector3 p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate26(object p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate260(object p0, UnityEngine.Vector3 p1, bool p2);
    /// <summary>
    /// Another parameterless shape, here returning IsoTransform.
    /// </summary>
    [HotfixDelegate]
    public delegate IsoTransform __Gen_Hotfix_Delegate261();
    /// <summary>
    /// The Vector3 is passed by value, so changes to p0 inside the implementation do not reach the
    /// caller; only the returned Vector3 does.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate262(UnityEngine.Vector3 p0);
    /// <summary>
    /// Same result as the previous delegate but with a leading object; the two types are not
    /// assignable to each other.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate263(object p0, UnityEngine.Vector3 p1);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate264(object p0, object p1, int p2, int p3);
    [HotfixDelegate]
    public delegate MarbleLootTableEntryConfig __Gen_Hotfix_Delegate265(BXmlNode p0);
    /// <summary>
    /// Mixes object and BXmlNodeIterator: the first slot is erased to object, the second keeps its
    /// exact type.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<FuzzedInt> __Gen_Hotfix_Delegate266(object p0, BXmlNodeIterator p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MarbleLootTableEntryConfig.LeagueIconDropAmountConfig> __Gen_Hotfix_Delegate267(object p0, BXmlNodeIterator p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MarbleLootTableEntryConfig> __Gen_Hotfix_Delegate268(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate MongolGeneralHelperConfig __Gen_Hotfix_Delegate269(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate27(object p0, int p1);
    [HotfixDelegate]
    public delegate MongolLevelConfig __Gen_Hotfix_Delegate270(BXmlNode p0);
    [HotfixDelegate]
    public delegate MongolVariantConfig __Gen_Hotfix_Delegate271(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MongolVariantConfig> __Gen_Hotfix_Delegate272(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate273(object p0, MultidropArrow.Direction p1, object p2);
    [HotfixDelegate]
    public delegate NextHelperConfig __Gen_Hotfix_Delegate274(object p0);
    [HotfixDelegate]
    public delegate NinjaCampHelperConfig __Gen_Hotfix_Delegate275(object p0);
    [HotfixDelegate]
    public delegate PartisanHelperConfig __Gen_Hotfix_Delegate276(object p0);
    [HotfixDelegate]
    public delegate PowerPlantHelperConfig __Gen_Hotfix_Delegate277(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate278(TagEnum p0, UnityEngine.Vector3 p1, object p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate279(TagEnum p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, object p3);
    /// <summary>
    /// Takes two KeyValuePair structs and returns int. The pairs are copied, but the
    /// EntityController keys and lists inside them still refer to the same objects the caller
    /// holds.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate28(System.Collections.Generic.KeyValuePair<EntityController, System.Collections.Generic.List<EntityController>> p0, System.Collections.Generic.KeyValuePair<EntityController, System.Collections.Generic.List<EntityController>> p1);
    [HotfixDelegate]
    public delegate Projectile __Gen_Hotfix_Delegate280(TagEnum p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate281(object p0, UnityEngine.Vector3 p1, object p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate282(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, object p3);
    [HotfixDelegate]
    public delegate ProjectileConfig __Gen_Hotfix_Delegate283(TagEnum p0);
    [HotfixDelegate]
    public delegate ProjectileConfig __Gen_Hotfix_Delegate284(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ProjectileConfig> __Gen_Hotfix_Delegate285(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate RailConfig __Gen_Hotfix_Delegate286(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<RailConfig> __Gen_Hotfix_Delegate287(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate RailConfig __Gen_Hotfix_Delegate288(object p0);
    [HotfixDelegate]
    public delegate RailStep __Gen_Hotfix_Delegate289(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate29(TagEnum p0, object p1);
    /// <summary>
    /// Returns non-generic IEnumerator, so the Lua side must supply an object that implements that
    /// interface.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate290(object p0, TagEnum p1, int p2);
    /// <summary>
    /// Returns an array of RaycastHit; an empty array and null are both possible results.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.RaycastHit[] __Gen_Hotfix_Delegate291(object p0, object p1);
    [HotfixDelegate]
    public delegate RailsMgr __Gen_Hotfix_Delegate292();
    /// <summary>
    /// bool result plus out GameObject: p1 must be assigned on every path, even when the result is
    /// false.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate293(object p0, out UnityEngine.GameObject p1);
    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate294(object p0, UnityEngine.Vector2 p1);
    [HotfixDelegate]
    public delegate RailStepConfig __Gen_Hotfix_Delegate295(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<RailStepConfig> __Gen_Hotfix_Delegate296(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate RandomBuildingConfig __Gen_Hotfix_Delegate297(BXmlNode p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate298(object p0, System.Collections.Generic.KeyValuePair<MongolLevelConfig, MongolVariantConfig> p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate299(object p0, object p1, ref System.Collections.Generic.List<EntityController> p2);
    /// <summary>
    /// p3 is ref and p2 is out: p3 carries the caller's string in and any new value back, while p2
    /// starts unassigned and must be set before returning.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate3(object p0, int p1, out double p2, ref string p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate30(TagEnum p0, int p1);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate300(object p0, TagEnum p1, int p2);
    /// <summary>
    /// Two ref lists and a trailing bool; both list variables can be replaced, for example with
    /// null.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate301(object p0, object p1, ref System.Collections.Generic.List<EntityController> p2, ref System.Collections.Generic.List<EntityController> p3, bool p4);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate302(object p0, object p1, TagEnum p2);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate303(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate304(object p0, object p1);
    [HotfixDelegate]
    public delegate RandomBuildingConfig __Gen_Hotfix_Delegate305(object p0, object p1, TagEnum p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate306(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate307(object p0, object p1, ref System.Collections.Generic.List<EntityController> p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate308(object p0, ref System.Collections.Generic.List<EntityController> p1, ref System.Collections.Generic.List<EntityController> p2);
    [HotfixDelegate]
    public delegate RecipeConfig __Gen_Hotfix_Delegate309(BXmlNode p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate31(int p0, TagEnum p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<RecipeConfig> __Gen_Hotfix_Delegate310(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate ActionIconData __Gen_Hotfix_Delegate311(object p0);
    [HotfixDelegate]
    public delegate ReplaceOnBuiltHelperConfig __Gen_Hotfix_Delegate312(object p0);
    [HotfixDelegate]
    public delegate ResourceContainerHelperConfig __Gen_Hotfix_Delegate313(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate314(object p0, bool p1, bool p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate315(object p0, int p1, int p2, UnityEngine.Vector3 p3, bool p4);
    /// <summary>
    /// Nine parameters; the last three are KeyValuePair&lt;TagEnum, FuzzedInt&gt; structs passed by
    /// value, so the caller's pairs cannot be changed through them.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate316(object p0, object p1, object p2, int p3, int p4, int p5, System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> p6, System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> p7, System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> p8);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate317(object p0, TagEnum p1, int p2);
    [HotfixDelegate]
    public delegate ShipmentHelperConfig __Gen_Hotfix_Delegate318(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate319(object p0, object p1, object p2, object p3);
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate32();
    [HotfixDelegate]
    public delegate Shipment __Gen_Hotfix_Delegate320(object p0, object p1);
    [HotfixDelegate]
    public delegate SlowHelperConfig __Gen_Hotfix_Delegate321(object p0);
    /// <summary>
    /// The next three delegates share the SpecialDealConfig result but take int, object and
    /// BXmlNode; each parameter type needs its own delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate SpecialDealConfig __Gen_Hotfix_Delegate322(int p0);
    [HotfixDelegate]
    public delegate SpecialDealConfig __Gen_Hotfix_Delegate323(object p0);
    [HotfixDelegate]
    public delegate SpecialDealConfig __Gen_Hotfix_Delegate324(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<SpecialDealConfig> __Gen_Hotfix_Delegate325(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt>> __Gen_Hotfix_Delegate326(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate327(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ActivityConfig> __Gen_Hotfix_Delegate328(object p0);
    [HotfixDelegate]
    public delegate SpecialDealMgr __Gen_Hotfix_Delegate329();
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate33(TagEnum p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate330(bool p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate331(object p0, int p1, int p2, object p3);
    /// <summary>
    /// Five int inputs and one out int beside the bool result; p6 must be assigned on every return.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate332(object p0, int p1, int p2, int p3, int p4, int p5, out int p6);
    /// <summary>
    /// Five out ints and no result: every one of p2 to p6 must be set before the call ends.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate333(object p0, int p1, out int p2, out int p3, out int p4, out int p5, out int p6);
    /// <summary>
    /// This and the next delegate have identical parameters and differ only in returning void or
    /// bool; the return type alone makes them distinct types.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate334(object p0, TagEnum p1, out FuzzedStat p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate335(object p0, TagEnum p1, out FuzzedStat p2);
    [HotfixDelegate]
    public delegate TagConfig __Gen_Hotfix_Delegate336(object p0);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate337(TagEnum p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate338(object p0, BXmlNodeIterator p1);
    /// <summary>
    /// A Vector3 position sits between the object and the TagEnum; swapping those two slots would
    /// need another delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate339(object p0, UnityEngine.Vector3 p1, TagEnum p2);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate34(TagEnum p0, object p1, bool p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate340(object p0, TagEnum p1);
    /// <summary>
    /// Returns IList rather than List, so any IList&lt;EntityController&gt; implementation is a
    /// valid result.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.IList<EntityController> __Gen_Hotfix_Delegate341(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MessageListContainer.Line> __Gen_Hotfix_Delegate342(object p0);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate343(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate344(object p0, object p1, object p2, object p3, object p4);
    /// <summary>
    /// IEnumerator result from an object and an int, a third shape beside the one-object and
    /// three-object IEnumerator delegates.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate345(object p0, int p1);
    [HotfixDelegate]
    public delegate TradeHelperConfig __Gen_Hotfix_Delegate346(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<DeltaConfig> __Gen_Hotfix_Delegate347(object p0, object p1, bool p2);
    [HotfixDelegate]
    public delegate LeagueIconDropConfig __Gen_Hotfix_Delegate348(TagEnum p0);
    [HotfixDelegate]
    public delegate LeagueIconDropConfig __Gen_Hotfix_Delegate349(BXmlNode p0);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate35(TagEnum p0, object p1, object p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<LeagueIconDropConfig> __Gen_Hotfix_Delegate350(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate MarbleLootTableEntryConfig __Gen_Hotfix_Delegate351(object p0, object p1);
    [HotfixDelegate]
    public delegate TradeGoodDropConfig __Gen_Hotfix_Delegate352(TagEnum p0);
    [HotfixDelegate]
    public delegate TradeGoodDropConfig __Gen_Hotfix_Delegate353(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<TradeGoodDropConfig> __Gen_Hotfix_Delegate354(BXmlNodeIterator p0);
    /// <summary>
    /// Shares the MarbleLootTableEntryConfig result with the object, object delegate above but
    /// takes an int second, so the two are not interchangeable.
    /// </summary>
    [HotfixDelegate]
    public delegate MarbleLootTableEntryConfig __Gen_Hotfix_Delegate355(object p0, int p1);
    [HotfixDelegate]
    public delegate TrapHelperConfig __Gen_Hotfix_Delegate356(object p0);
    [HotfixDelegate]
    public delegate PeaceTreatyConfig __Gen_Hotfix_Delegate357(TagEnum p0);
    [HotfixDelegate]
    public delegate PeaceTreatyConfig __Gen_Hotfix_Delegate358(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<PeaceTreatyConfig> __Gen_Hotfix_Delegate359(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate36(TagEnum p0, object p1, object p2, bool p3);
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate360(object p0, object p1, bool p2);
    [HotfixDelegate]
    public delegate TreatyHelperConfig __Gen_Hotfix_Delegate361(object p0);
    [HotfixDelegate]
    public delegate UIStyleHelperConfig __Gen_Hotfix_Delegate362(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate363(double p0);
    [HotfixDelegate]
    public delegate UpgradeConfig __Gen_Hotfix_Delegate364(BXmlNode p0);
    [HotfixDelegate]
    public delegate UpgradeHelperConfig __Gen_Hotfix_Delegate365(object p0);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate366(object p0, int p1, TagEnum p2);
    /// <summary>
    /// Returns a KeyValuePair&lt;TagEnum, int&gt; struct, so the caller gets a copy of the pair.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.KeyValuePair<TagEnum, int> __Gen_Hotfix_Delegate367(object p0, bool p1, int p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate368(object p0, int p1, int p2, bool p3);
    /// <summary>
    /// Nine parameters ending in int; the next delegate adds a trailing bool, and that one extra
    /// argument makes it a separate type.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate369(object p0, bool p1, bool p2, int p3, bool p4, bool p5, bool p6, bool p7, int p8);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate37(TagEnum p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate370(object p0, bool p1, bool p2, int p3, bool p4, bool p5, bool p6, bool p7, int p8, bool p9);
    /// <summary>
    /// bool with out UpgradeConfig: p2 must be assigned even when the result is false, null being
    /// allowed.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate371(object p0, int p1, out UpgradeConfig p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate372(object p0, TagEnum p1, object p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate373(object p0, object p1, TagEnum p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate374(object p0, int p1, TagEnum p2);
    /// <summary>
    /// The FloodNode result appears with an object and two ints, with two ints alone, and with one
    /// object; each argument list needs its own delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate FloodNode __Gen_Hotfix_Delegate375(object p0, int p1, int p2);
    [HotfixDelegate]
    public delegate FloodGraph __Gen_Hotfix_Delegate376();
    [HotfixDelegate]
    public delegate FloodNode __Gen_Hotfix_Delegate377(int p0, int p1);
    [HotfixDelegate]
    public delegate FloodNode __Gen_Hotfix_Delegate378(object p0);
    [HotfixDelegate]
    public delegate FloodSearcher __Gen_Hotfix_Delegate379(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate38(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate380(int p0);
    /// <summary>
    /// Seven parameters mixing four ints, two objects and a bool; the next delegate drops the bool
    /// and is distinct.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate381(object p0, int p1, int p2, int p3, int p4, object p5, bool p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate382(object p0, int p1, int p2, int p3, int p4, object p5);
    [HotfixDelegate]
    public delegate FloodSearchRequest __Gen_Hotfix_Delegate383(object p0, object p1);
    [HotfixDelegate]
    public delegate FloodSearchRequest __Gen_Hotfix_Delegate384(object p0, int p1, int p2, int p3, int p4, object p5);
    /// <summary>
    /// This and several following delegates take no argument and return one queue or node type
    /// each.
    /// </summary>
    [HotfixDelegate]
    public delegate BinaryTreePriorityQueue __Gen_Hotfix_Delegate385();
    [HotfixDelegate]
    public delegate IWeightedObject __Gen_Hotfix_Delegate386(object p0);
    [HotfixDelegate]
    public delegate SimpleListPriorityQueue __Gen_Hotfix_Delegate387();
    [HotfixDelegate]
    public delegate SkipListNode __Gen_Hotfix_Delegate388(object p0);
    [HotfixDelegate]
    public delegate SkipListPriorityQueue __Gen_Hotfix_Delegate389();
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate39(TagEnum p0);
    [HotfixDelegate]
    public delegate TestWeightedNode __Gen_Hotfix_Delegate390(int p0);
    [HotfixDelegate]
    public delegate SpriteConfig __Gen_Hotfix_Delegate391(object p0, TagEnum p1, int p2, TagEnum p3, TagEnum p4);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate392(object p0, float p1);
    [HotfixDelegate]
    public delegate TollMgr __Gen_Hotfix_Delegate393();
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate394(object p0, object p1, bool p2);
    /// <summary>
    /// AoeManager.PossibleTargets keeps its exact type here and in the next two delegates, in the
    /// first, second and third positions in turn.
    /// </summary>
    [HotfixDelegate]
    public delegate AoeManager.PossibleTargets __Gen_Hotfix_Delegate395(TagEnum p0);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate396(object p0, AoeManager.PossibleTargets p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate397(object p0, object p1, AoeManager.PossibleTargets p2, float p3, float p4);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate398();
    /// <summary>
    /// Two trailing floats follow four mixed arguments; argument order must match exactly.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate399(object p0, object p1, int p2, object p3, int p4, float p5, float p6);
    /// <summary>
    /// Like the int, out double, ref string delegate above with one more object at the end; the
    /// extra argument makes it separate.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate4(object p0, int p1, out double p2, ref string p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate40(TagEnum p0, object p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate400(object p0, float p1, UnityEngine.Vector3 p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate401(object p0, TagEnum p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate402(object p0, object p1);
    /// <summary>
    /// TroopCampHelper.MethodToFormation stays typed as the second argument, so only that type fits
    /// there.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate403(object p0, TroopCampHelper.MethodToFormation p1);
    /// <summary>
    /// int in and int out with no object argument.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate404(int p0);

    /// <summary>
    /// From here on most delegates start with TagEnum and have no leading object slot.
    /// </summary>
    [HotfixDelegate]
    public delegate TroopConfig __Gen_Hotfix_Delegate405(TagEnum p0);

    /// <summary>
    /// float result from TagEnum, two ints and a final object; the next delegate inserts a second
    /// TagEnum and is distinct.
    /// </summary>
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate406(TagEnum p0, int p1, int p2, object p3);

    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate407(TagEnum p0, TagEnum p1, int p2, int p3, object p4);

    /// <summary>
    /// Same arguments as the float delegate near the end that takes TagEnum, TagEnum, int and int,
    /// but returns int; the return type keeps them apart.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate408(TagEnum p0, TagEnum p1, int p2, int p3);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate409(TagEnum p0, int p1);

    /// <summary>
    /// Declared ahead of the bool delegate below despite its name; the names only need to be
    /// distinct.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate42(object p0);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate41(object p0);

    /// <summary>
    /// Returns TagEnum itself, so the result carries the same type as the first argument.
    /// </summary>
    [HotfixDelegate]
    public delegate TagEnum __Gen_Hotfix_Delegate410(TagEnum p0, int p1);

    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate411(TagEnum p0, TagEnum p1, int p2);

    /// <summary>
    /// double result from two TagEnum values and two ints; the float delegate with the same
    /// arguments further down is a different type.
    /// </summary>
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate412(TagEnum p0, TagEnum p1, int p2, int p3);

    /// <summary>
    /// double from TagEnum and int, the same arguments as the int and string delegates nearby.
    /// </summary>
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate413(TagEnum p0, int p1);

    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate414(TagEnum p0, TagEnum p1, int p2);

    [HotfixDelegate]
    public delegate TroopConfig __Gen_Hotfix_Delegate415(BXmlNode p0);

    /// <summary>
    /// string results come from TagEnum with int, with a second TagEnum, or with both; each list
    /// needs its own delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate416(TagEnum p0, int p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate417(TagEnum p0, TagEnum p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate418(TagEnum p0, TagEnum p1, int p2);

    /// <summary>
    /// float from TagEnum and two ints, differing from the earlier float delegate only by lacking
    /// the trailing object.
    /// </summary>
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate419(TagEnum p0, int p1, int p2);

    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate420(TagEnum p0, TagEnum p1, int p2, int p3);

    /// <summary>
    /// TagEnum result from two TagEnum values and an int.
    /// </summary>
    [HotfixDelegate]
    public delegate TagEnum __Gen_Hotfix_Delegate421(TagEnum p0, TagEnum p1, int p2);

    /// <summary>
    /// Returns Dictionary&lt;int, int&gt;; null and an empty dictionary are distinct results to the
    /// caller.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<int, int> __Gen_Hotfix_Delegate422(TagEnum p0, int p1);
}
