/*
 * Declares delegate types, each marked with xLua's HotfixDelegate attribute. Each one fixes a call
 * shape: a return type, the parameter types in order, and any ref or out modifiers. A Lua function
 * bound through xLua's hotfix support must take one of these shapes. There are no methods, fields
 * or shared state, so declaration order has no run-time effect. Many parameters are typed object
 * so one delegate can accept any reference in that slot, while others such as int, float, Vector3
 * and TagEnum keep a concrete type.
 */
using System;
using System.Collections.Generic;

namespace XLua
{
	#pragma warning disable 0169

    /// <summary>
    /// HotfixDelegate marks the delegate for xLua's hotfix bridging. Passing a value-type argument
    /// to an object parameter such as p0 boxes it, so the callee receives a copy, not the caller's
    /// variable.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate423(object p0, global::TagEnum p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate424(global::TagEnum p0, global::TagEnum p1, int p2);
    /// <summary>
    /// Delegate425 and Delegate426 return the same list type but differ by one leading TagEnum. C#
    /// binds a method or Lua function to a delegate only when the parameter lists match exactly, so
    /// each extra parameter needs its own delegate type.
    /// </summary>
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::GeneralDefenderData> __Gen_Hotfix_Delegate425(global::TagEnum p0, int p1);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::GeneralDefenderData> __Gen_Hotfix_Delegate426(global::TagEnum p0, global::TagEnum p1, int p2);
    [HotfixDelegate]
    public delegate global::TroopLevelConfig __Gen_Hotfix_Delegate427(global::TagEnum p0, int p1);
    [HotfixDelegate]
    public delegate global::TroopLevelConfig __Gen_Hotfix_Delegate428(global::TagEnum p0, global::TagEnum p1, int p2);
    [HotfixDelegate]
    public delegate global::TroopStageConfig __Gen_Hotfix_Delegate429(global::TagEnum p0, int p1);
    /// <summary>
    /// Names sort as text rather than by number, which is why Delegate43 falls between Delegate429
    /// and Delegate430. The shorter string "43" is a prefix of "430" and sorts first, while "429"
    /// sorts before "43" because '2' is less than '3'.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate43(object p0, float p1);
    [HotfixDelegate]
    public delegate global::TroopStageConfig __Gen_Hotfix_Delegate430(global::TagEnum p0, global::TagEnum p1, int p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate431(int p0, global::TagEnum p1);
    /// <summary>
    /// BXmlNodeIterator keeps its declared type here rather than object. A caller must pass that
    /// type or one implicitly convertible to it, and the delegate hands back a dictionary keyed by
    /// TagEnum.
    /// </summary>
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.Dictionary<global::TagEnum, global::TroopConfig> __Gen_Hotfix_Delegate432(global::BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate433(global::TagEnum p0, global::TagEnum p1, object p2);
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate434(global::TagEnum p0, object p1);
    /// <summary>
    /// The float result comes from a Lua number, which by default is double precision and is
    /// narrowed on the way back. For example, a Lua value of 0.1 arrives as the nearest float,
    /// about 0.100000001.
    /// </summary>
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate435(global::TagEnum p0, global::TagEnum p1, int p2, object p3);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate436(global::TagEnum p0, global::TagEnum p1, int p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate437(global::TagEnum p0, global::TagEnum p1);
    [HotfixDelegate]
    public delegate global::TagEnum __Gen_Hotfix_Delegate438(global::TagEnum p0);
    [HotfixDelegate]
    public delegate global::TagEnum __Gen_Hotfix_Delegate439(global::TagEnum p0, global::TagEnum p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate44(object p0, global::UnityEngine.Color p1);
    /// <summary>
    /// Delegate440 returns double rather than float, so a Lua number passes back without the
    /// narrowing that the float-returning delegates apply.
    /// </summary>
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate440(global::TagEnum p0);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate441(global::TagEnum p0, int p1, int p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate442(global::TagEnum p0, int p1, global::TagEnum p2, int p3);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate443(global::TagEnum p0, global::TagEnum p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate444(global::TagEnum p0);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate445(global::TagEnum p0, int p1);
    [HotfixDelegate]
    public delegate global::TroopFactoryHelperConfig __Gen_Hotfix_Delegate446(object p0);
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate447(object p0, global::TagEnum p1, bool p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate448(object p0, global::TagEnum p1, object p2, object p3);
    /// <summary>
    /// The returned list holds Vector3 structs by value. Reading an element through the indexer
    /// yields a copy, so changing that copy's x or y leaves the stored element unchanged unless it
    /// is written back.
    /// </summary>
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::UnityEngine.Vector3> __Gen_Hotfix_Delegate449(object p0, object p1);
    [HotfixDelegate]
    public delegate global::GameObjectGroup __Gen_Hotfix_Delegate45(object p0);
    [HotfixDelegate]
    public delegate global::TroopLevelConfig __Gen_Hotfix_Delegate450(global::BXmlNode p0);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::TroopLevelConfig> __Gen_Hotfix_Delegate451(global::BXmlNodeIterator p0);
    /// <summary>
    /// Delegate452 and Delegate453 share the same four parameters and differ only in return type.
    /// C# cannot overload on return type alone, but two separate delegate types are allowed, and
    /// each binds only to functions with its own result.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate452(object p0, global::TagEnum p1, int p2, object p3);
    [HotfixDelegate]
    public delegate global::EntityController __Gen_Hotfix_Delegate453(object p0, global::TagEnum p1, int p2, object p3);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::TagEnum> __Gen_Hotfix_Delegate454(object p0, bool p1, bool p2);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::EntityController> __Gen_Hotfix_Delegate455(object p0, bool p1, bool p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate456(object p0, object p1, object p2, bool p3);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.Dictionary<global::TagEnum, global::FuzzedInt> __Gen_Hotfix_Delegate457(object p0);
    /// <summary>
    /// These delegates declare no variance (no in or out on a type parameter), and they return
    /// IEnumerable rather than List. A delegate returning List therefore cannot stand in for one of
    /// these even though List implements IEnumerable; only the exact return type matches.
    /// </summary>
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.IEnumerable<global::TagEnum> __Gen_Hotfix_Delegate458(object p0);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.IEnumerable<global::TroopModel> __Gen_Hotfix_Delegate459(object p0);
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate46(object p0);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate460(object p0, object p1, global::TagEnum p2);
    [HotfixDelegate]
    public delegate global::TroopModel __Gen_Hotfix_Delegate461(object p0);
    [HotfixDelegate]
    public delegate global::TroopModel __Gen_Hotfix_Delegate462(object p0, global::TagEnum p1);
    /// <summary>
    /// Delegate463 has eight parameters, and several int slots sit side by side (p4, p5, and p7
    /// after an object). Swapping two same-typed arguments still compiles, so values must be
    /// supplied in exactly this order or they silently land in the wrong slot.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate463(object p0, global::TagEnum p1, int p2, global::TagEnum p3, int p4, int p5, object p6, int p7);
    /// <summary>
    /// The Vector3 argument is a struct passed by value. Any change the delegate makes to p2 stays
    /// inside the call and never reaches the caller's vector.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate464(object p0, object p1, global::UnityEngine.Vector3 p2, bool p3, global::TagEnum p4);
    [HotfixDelegate]
    public delegate global::UnityEngine.Vector2 __Gen_Hotfix_Delegate465(object p0, object p1);
    /// <summary>
    /// Delegate466 and Delegate467 differ only by the trailing float. Each added parameter produces
    /// a distinct delegate type, even though both return a Vector2.
    /// </summary>
    [HotfixDelegate]
    public delegate global::UnityEngine.Vector2 __Gen_Hotfix_Delegate466(object p0, object p1, global::UnityEngine.Vector3 p2);
    [HotfixDelegate]
    public delegate global::UnityEngine.Vector2 __Gen_Hotfix_Delegate467(object p0, object p1, global::UnityEngine.Vector3 p2, float p3);
    [HotfixDelegate]
    public delegate global::TroopStageConfig __Gen_Hotfix_Delegate468(global::BXmlNode p0);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::TroopStageConfig> __Gen_Hotfix_Delegate469(global::BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate global::UnityEngine.Color __Gen_Hotfix_Delegate47(object p0);
    [HotfixDelegate]
    public delegate global::WaypointHelper __Gen_Hotfix_Delegate470(object p0);
    [HotfixDelegate]
    public delegate global::TroopAI __Gen_Hotfix_Delegate471(object p0);
    /// <summary>
    /// Because p2 is passed by ref, the delegate can assign an entirely new list to the caller's
    /// variable, not just change the existing list's contents. Without ref, only changes to the
    /// contents would be visible to the caller. In xLua, a value for a ref parameter comes back
    /// from Lua as an extra return value after the normal result.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate472(object p0, object p1, ref global::System.Collections.Generic.List<global::UnityEngine.Vector3> p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate473(object p0, global::UnityEngine.Vector3 p1, global::UnityEngine.Vector3 p2, object p3, bool p4);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate474(object p0, object p1, global::TagEnum p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate475(object p0, object p1, object p2, object p3);
    /// <summary>
    /// Delegate476 takes no parameters, so no argument identifies an instance. It fits only calls
    /// that need no receiver object, unlike the many delegates whose p0 is an object.
    /// </summary>
    [HotfixDelegate]
    public delegate global::TargetSelectorSearchResult __Gen_Hotfix_Delegate476();
    [HotfixDelegate]
    public delegate global::TargetSelectorSearchResult __Gen_Hotfix_Delegate477(object p0);
    [HotfixDelegate]
    public delegate global::TargetSelectorSearchResult __Gen_Hotfix_Delegate478(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate global::TargetSelectorSearchResult __Gen_Hotfix_Delegate479(object p0, object p1, object p2, object p3);
    /// <summary>
    /// Every type reference here is qualified with global::, so it resolves from the root
    /// namespace. A type with the same simple name inside XLua or System cannot shadow it;
    /// tk2dBaseSprite.CachedMesh, for example, is always the nested type of the root-level
    /// tk2dBaseSprite.
    /// </summary>
    [HotfixDelegate]
    public delegate global::tk2dBaseSprite.CachedMesh __Gen_Hotfix_Delegate48(object p0, object p1, int p2);
    [HotfixDelegate]
    public delegate global::AudioClipAction __Gen_Hotfix_Delegate480(object p0);
    [HotfixDelegate]
    public delegate global::AudioClipConfig __Gen_Hotfix_Delegate481(global::BXmlNode p0);
    [HotfixDelegate]
    public delegate global::AudioClipModel __Gen_Hotfix_Delegate482(global::TagEnum p0, int p1, global::AudioClipAction p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate483(global::TagEnum p0, int p1, global::AudioClipAction p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate484(object p0, global::AudioClipAction p1);
    [HotfixDelegate]
    public delegate global::UnityEngine.AudioClip __Gen_Hotfix_Delegate485(object p0);
    [HotfixDelegate]
    public delegate int[] __Gen_Hotfix_Delegate486(object p0);
    [HotfixDelegate]
    public delegate global::AudioConfig __Gen_Hotfix_Delegate487(global::BXmlNode p0);
    /// <summary>
    /// The result is an IEnumerator object, so the bound function must return an existing
    /// enumerator rather than being an iterator block itself. The caller then advances it with
    /// MoveNext and reads Current.
    /// </summary>
    [HotfixDelegate]
    public delegate global::System.Collections.IEnumerator __Gen_Hotfix_Delegate488(float p0, object p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate489(object p0, global::AudioClipAction p1);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate49();
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate490(global::TagEnum p0, global::AudioClipAction p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate491(global::TagEnum p0, object p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate492(global::TagEnum p0, int p1, global::AudioClipAction p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate493(global::TagEnum p0, global::AudioClipAction p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate494(global::TagEnum p0, int p1, global::AudioClipAction p2);
    [HotfixDelegate]
    public delegate global::AudioStreamConfig __Gen_Hotfix_Delegate495(global::BXmlNode p0);
    [HotfixDelegate]
    public delegate global::AudioStreamModel __Gen_Hotfix_Delegate496(global::TagEnum p0);
    [HotfixDelegate]
    public delegate global::AudioCurve __Gen_Hotfix_Delegate497(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate498(object p0, global::AudioCurve p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate499(global::TagEnum p0, int p1, global::AudioClipAction p2, int p3);
    /// <summary>
    /// Delegate5 sorts after Delegate499 and before Delegate50 for the same text-ordering reason.
    /// Unlike most delegates here, its first parameter is a concrete type rather than object.
    /// </summary>
    [HotfixDelegate]
    public delegate global::UnityEngine.GameObject __Gen_Hotfix_Delegate5(global::StructTest p0, int p1, object p2);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate50(object p0, object p1);
    [HotfixDelegate]
    public delegate global::ParticleConfig __Gen_Hotfix_Delegate500(global::TagEnum p0);
    [HotfixDelegate]
    public delegate global::ParticleConfig __Gen_Hotfix_Delegate501(global::BXmlNode p0);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.Dictionary<global::TagEnum, global::ParticleConfig> __Gen_Hotfix_Delegate502(global::BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate global::ParticleVariationConfig __Gen_Hotfix_Delegate503(object p0, int p1);
    [HotfixDelegate]
    public delegate global::UnityEngine.GameObject __Gen_Hotfix_Delegate504(object p0, global::TagEnum p1, global::UnityEngine.Vector3 p2, int p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate505(object p0, global::TagEnum p1, global::UnityEngine.Vector3 p2, int p3, int p4, object p5, bool p6);
    /// <summary>
    /// p1 is an out parameter, so the caller's variable is overwritten whenever the call returns
    /// normally. The callee must assign it on every return path. With xLua, the GameObject comes
    /// back from Lua as an extra return value.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate506(object p0, out global::UnityEngine.GameObject p1, global::TagEnum p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate507(object p0, out global::UnityEngine.GameObject p1, global::TagEnum p2, object p3, bool p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate508(object p0, global::TagEnum p1, global::UnityEngine.Vector3 p2, int p3, int p4, object p5);
    /// <summary>
    /// In Delegate509 the out parameter sits second, between an object and a TagEnum. An out
    /// parameter does not have to come last, so the bound function must produce the GameObject
    /// while the remaining six arguments are still inputs.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate509(object p0, out global::UnityEngine.GameObject p1, global::TagEnum p2, global::UnityEngine.Vector3 p3, int p4, int p5, object p6, bool p7);
    [HotfixDelegate]
    public delegate global::UnityEngine.Mesh __Gen_Hotfix_Delegate51(object p0);
    [HotfixDelegate]
    public delegate global::ParticleVariationConfig __Gen_Hotfix_Delegate510(global::BXmlNode p0);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::ParticleVariationConfig> __Gen_Hotfix_Delegate511(global::BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate512(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate513(object p0, object p1, object p2, object p3, object p4, object p5);
    [HotfixDelegate]
    public delegate byte[] __Gen_Hotfix_Delegate514(object p0);
    /// <summary>
    /// Delegate515 returns an Exception as a value rather than throwing it. The caller decides
    /// whether to inspect it, rethrow it, or ignore a null result.
    /// </summary>
    [HotfixDelegate]
    public delegate global::System.Exception __Gen_Hotfix_Delegate515(object p0);
    /// <summary>
    /// In most of Delegate516 through Delegate555, ServerCallbacks is the final parameter, but
    /// Delegate541 through Delegate544 take it second. A different parameter position is a
    /// different signature, so each needs its own delegate type.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate516(object p0, object p1, object p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate517(object p0, object p1, global::ServerCallbacks p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate518(object p0, double p1, int p2, int p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate519(object p0, object p1, long p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate52(object p0, object p1, object p2, int p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate520(object p0, int p1, object p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate521(object p0, int p1, object p2, object p3, global::ServerCallbacks p4);
    /// <summary>
    /// Player.PlayerBlobType is a type nested in Player, qualified from the root namespace, and
    /// Delegate522 maps a value of it to a string.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate522(global::Player.PlayerBlobType p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate523(object p0, bool p1, object p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate524(object p0, int p1, double p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate525(object p0, int p1, int p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate526(object p0, object p1, object p2, int p3, int p4, global::ServerCallbacks p5);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate527(object p0, int p1, global::ServerCallbacks p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate528(object p0, int p1, global::SocialNetwork p2, object p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate529(object p0, global::ServerCallbacks p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate53(object p0, object p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate530(object p0, int p1, long p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate531(object p0, object p1, global::ServerInitValues p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate532(object p0, bool p1, int p2, object p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate533(object p0, int p1, int p2, object p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate534(object p0, int p1, object p2, bool p3, bool p4, object p5, global::ServerCallbacks p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate535(object p0, int p1, global::SocialNetwork p2, object p3, object p4, bool p5, global::ServerCallbacks p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate536(object p0, object p1, object p2, object p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate537(object p0, object p1, object p2, object p3, object p4, object p5, object p6, global::ServerCallbacks p7);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate538(object p0, int p1, object p2, int p3, object p4, int p5, object p6, global::ServerCallbacks p7);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate539(object p0, int p1, int p2, bool p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate global::UnityEngine.GameObject __Gen_Hotfix_Delegate54(object p0, bool p1);
    /// <summary>
    /// Delegate540 carries seventeen parameters. Its layout matches Delegate580 slot for slot
    /// except the last, where this one takes ServerCallbacks and Delegate580 takes object, so a
    /// function written for one cannot be bound to the other.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate540(object p0, int p1, object p2, int p3, int p4, object p5, long p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, int p14, object p15, global::ServerCallbacks p16);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate541(object p0, global::ServerCallbacks p1, object p2);
    /// <summary>
    /// The two long parameters keep 64-bit range. A value such as 3000000000 exceeds int.MaxValue
    /// (2147483647) and would not fit in an int slot, while the byte that follows holds only 0 to
    /// 255.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate542(object p0, global::ServerCallbacks p1, long p2, long p3, byte p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate543(object p0, global::ServerCallbacks p1, long p2, long p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate544(object p0, global::ServerCallbacks p1, byte p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate545(object p0, object p1, object p2, int p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate546(object p0, object p1, object p2, object p3, global::ServerCallbacks p4, object p5);
    /// <summary>
    /// Main.PostCustom is a type nested in Main. Delegate547 places it fifth, ahead of
    /// ServerCallbacks and a final object.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate547(object p0, object p1, object p2, object p3, global::Main.PostCustom p4, global::ServerCallbacks p5, object p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate548(object p0, object p1, object p2, object p3, object p4, int p5, global::ServerCallbacks p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate549(object p0, int p1, global::COST_TYPE p2, int p3, global::ServerCallbacks p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate55();
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate550(object p0, int p1, global::ServerCallbacks p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate551(object p0, long p1, global::ServerCallbacks p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate552(object p0, int p1, object p2, object p3, object p4, global::ServerCallbacks p5);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate553(object p0, int p1, bool p2, global::ServerCallbacks p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate554(object p0, object p1, object p2, object p3, object p4, object p5, global::ServerCallbacks p6);
    /// <summary>
    /// System.DateTime is a struct, so p3 is copied into the call. Its Kind setting travels with
    /// the value, and changes made inside do not reach the caller.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate555(object p0, object p1, object p2, global::System.DateTime p3, bool p4, global::ServerCallbacks p5);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate556(global::BlobType p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate557(object p0, double p1, int p2, int p3, object p4);
    /// <summary>
    /// ServerNXMREST.BatchType is a nested type passed as the last argument. Delegate560 and
    /// Delegate567 use it in other positions, which makes them separate delegates.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate558(object p0, object p1, object p2, global::ServerNXMREST.BatchType p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate559(object p0, object p1, object p2, double p3, double p4, int p5, object p6);
    [HotfixDelegate]
    public delegate global::SpriteConfig __Gen_Hotfix_Delegate56(object p0, global::TagEnum p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate560(object p0, object p1, global::ServerNXMREST.BatchType p2);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate561(object p0, object p1, bool p2);
    /// <summary>
    /// Delegate562 returns a bool and also fills an out dictionary. A bool input (p3) comes after
    /// the out slot, so argument order does not group outputs at the end. Delegate571 has the same
    /// out dictionary but returns an int instead.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate562(object p0, object p1, out global::System.Collections.Generic.Dictionary<string, object> p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate563(object p0, int p1, double p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate564(object p0, object p1, global::Player.PlayerBlobType p2, object p3);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.Dictionary<string, object> __Gen_Hotfix_Delegate565(object p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate566(object p0, object p1, int p2, int p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate567(object p0, global::ServerNXMREST.BatchType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate568(object p0, int p1, global::SocialNetwork p2, object p3, object p4, object p5, object p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate569(object p0, object p1, int p2, object p3);
    [HotfixDelegate]
    public delegate global::SpriteConfig __Gen_Hotfix_Delegate57(int p0, global::TagEnum p1, global::TagEnum p2, global::TagEnum p3, global::TagEnum p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate570(object p0, object p1, double p2, object p3);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate571(object p0, object p1, out global::System.Collections.Generic.Dictionary<string, object> p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate572(object p0, global::ServerInitValues p1);
    [HotfixDelegate]
    public delegate global::ServerInitValues __Gen_Hotfix_Delegate573(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate574(object p0, object p1, global::Player.PlayerBlobType p2, object p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate575(object p0, int p1, int p2, object p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate576(object p0, int p1, object p2, bool p3, bool p4, object p5, object p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate577(object p0, int p1, global::SocialNetwork p2, object p3, object p4, object p5, bool p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate578(object p0, bool p1, object p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate579(object p0, int p1, int p2, bool p3, object p4);
    [HotfixDelegate]
    public delegate global::SpriteConfig __Gen_Hotfix_Delegate58(object p0, int p1, global::TagEnum p2, global::TagEnum p3);
    /// <summary>
    /// Delegate580 mirrors Delegate540 position for position, with object in place of
    /// ServerCallbacks as p16.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate580(object p0, int p1, object p2, int p3, int p4, object p5, long p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, int p14, object p15, object p16);
    /// <summary>
    /// Delegate581 mirrors Delegate542 with object in place of ServerCallbacks as p1. Delegate583
    /// pairs with Delegate544 the same way.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate581(object p0, object p1, long p2, long p3, byte p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate582(object p0, object p1, long p2, long p3, bool p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate583(object p0, object p1, byte p2, object p3);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::FriendInfo> __Gen_Hotfix_Delegate584(object p0, object p1);
    [HotfixDelegate]
    public delegate global::FriendInfo __Gen_Hotfix_Delegate585(object p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate586(object p0, object p1, object p2, object p3, object p4, int p5, object p6, object p7);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate587(object p0, object p1, object p2, int p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate588(object p0, object p1, object p2, object p3, global::Main.PostCustom p4, object p5);
    /// <summary>
    /// Delegate589 matches Delegate549 except that its last parameter is object rather than
    /// ServerCallbacks. Delegate596 likewise matches Delegate555 without the trailing
    /// ServerCallbacks.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate589(object p0, int p1, global::COST_TYPE p2, int p3, object p4);
    [HotfixDelegate]
    public delegate global::SpriteConfig __Gen_Hotfix_Delegate59(global::TagEnum p0, int p1, global::TagEnum p2, global::TagEnum p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate590(object p0, long p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate591(object p0, int p1, long p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate592(object p0, int p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate593(object p0, object p1, int p2, object p3, int p4, object p5);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate594(object p0, long p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate595(object p0, object p1, object p2, object p3, object p4, object p5, object p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate596(object p0, object p1, object p2, global::System.DateTime p3, bool p4);
    /// <summary>
    /// Delegate597 has two out parameters, a byte array and a string. Both must be assigned before
    /// a normal return, and the caller's variables for both are replaced.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate597(object p0, object p1, object p2, out byte[] p3, out string p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate598(object p0, global::ServerInitValues p1, object p2);
    /// <summary>
    /// Delegate599 has no object parameter and selects on a ServerTransportQueueType alone. It
    /// returns a ServerTransportRequestQueue.
    /// </summary>
    [HotfixDelegate]
    public delegate global::ServerTransportRequestQueue __Gen_Hotfix_Delegate599(global::ServerTransportQueueType p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate6(global::StructTest p0, object p1);
    [HotfixDelegate]
    public delegate global::DeltaConfig __Gen_Hotfix_Delegate60(global::TagEnum p0, int p1);
    [HotfixDelegate]
    public delegate global::ServerReturnData __Gen_Hotfix_Delegate600(object p0);
    [HotfixDelegate]
    public delegate global::TimeoutRequestModel __Gen_Hotfix_Delegate601(object p0, int p1, int p2);
    /// <summary>
    /// BestHTTP.HTTPMethods is the BestHTTP library's enum of request verbs, passed by value. The
    /// delegate returns a BestHTTP.HTTPRequest object to the caller.
    /// </summary>
    [HotfixDelegate]
    public delegate global::BestHTTP.HTTPRequest __Gen_Hotfix_Delegate602(object p0, object p1, global::BestHTTP.HTTPMethods p2, object p3);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate603(object p0, global::ServerInitValues p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate604(object p0, object p1, global::ServerCallbacks p2, bool p3, bool p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate605(object p0, object p1, global::ServerCallbacks p2, bool p3);
    /// <summary>
    /// Delegate606 takes nothing and returns a float, while Delegate607 takes a single float and
    /// returns nothing. Neither has an instance argument.
    /// </summary>
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate606();
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate607(float p0);
    [HotfixDelegate]
    public delegate global::UnityEngine.Vector2 __Gen_Hotfix_Delegate608();
    /// <summary>
    /// UnityEngine.Touch is a struct, so the delegate receives a snapshot copy of the touch.
    /// Changes to p1 do not reach the caller's copy.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate609(object p0, global::UnityEngine.Touch p1);
    [HotfixDelegate]
    public delegate global::System.Collections.Generic.List<global::DeltaConfig> __Gen_Hotfix_Delegate61(object p0);
    /// <summary>
    /// Delegate610 takes a Vector3 by value followed by two bools. Since both bools share a type,
    /// swapping them still compiles, so their order must match exactly.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate610(object p0, global::UnityEngine.Vector3 p1, bool p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate611(object p0, global::UnityEngine.Vector2 p1);
    /// <summary>
    /// Delegate612 maps a single object argument to a CameraHelper, the last shape declared here.
    /// </summary>
    [HotfixDelegate]
    public delegate global::CameraHelper __Gen_Hotfix_Delegate612(object p0);
}
