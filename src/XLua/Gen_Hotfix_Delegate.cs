/*
 * Declares delegate types in the XLua namespace and tags each one with HotfixDelegateAttribute, so
 * xLua's hotfix support can bind a Lua function to a C# call of one of these shapes. The file
 * holds no logic, no shared state and no required call order; a maintainer changing it only
 * changes signatures. Parameters are named by position (p0, p1, …), and many are plain object,
 * which accepts an argument of any reference type. Return types, value types such as int, float,
 * bool, Vector3 and DateTime, and ref or out parameters keep their exact types. Declarations
 * follow the string order of their names rather than numeric order.
 */
namespace XLua
{
	using System;


    /// <summary>
    /// The generic types are written with full namespaces because only System is imported, so
    /// System.Collections.Generic names need qualification; the return type is exact while the
    /// single argument is plain object.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> __Gen_Hotfix_Delegate1427(object p0);

    /// <summary>
    /// Value-typed parameters keep their declared types, so the three floats reach the
    /// implementation as float without boxing through object.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1428(object p0, float p1, float p2, float p3);

    /// <summary>
    /// 1438 further down takes the same object and AllianceRank pair but returns void; a delegate's
    /// return type is part of its signature, so the two cannot share one declaration.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1429(object p0, AllianceRank p1);

    /// <summary>
    /// Names are sorted as strings, so 143 sorts after 1429 and before 1430: comparing "1429" with
    /// "143", the third characters '2' and '3' decide it.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate TechConfig __Gen_Hotfix_Delegate143(object p0, object p1);

    /// <summary>
    /// 1430, 1431 and 1432 each take one object and differ only in return type, which is why three
    /// separate declarations are needed.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate AllianceRank __Gen_Hotfix_Delegate1430(object p0);

    [HotfixDelegateAttribute]
	public delegate LeagueObj __Gen_Hotfix_Delegate1431(object p0);

    [HotfixDelegateAttribute]
	public delegate SummonObj __Gen_Hotfix_Delegate1432(object p0);

    /// <summary>
    /// C# has no implicit conversion from double to int, so an implementation must produce an int
    /// itself from the double it receives.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1433(object p0, double p1);

    [HotfixDelegateAttribute]
	public delegate PlayerInfoData __Gen_Hotfix_Delegate1434(object p0);

    [HotfixDelegateAttribute]
	public delegate HeroMgr __Gen_Hotfix_Delegate1435(object p0);

    /// <summary>
    /// Unlike most neighbours, the return type here is plain object, so the caller gets an untyped
    /// reference and must cast it.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate object __Gen_Hotfix_Delegate1436(object p0, bool p1, bool p2);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<FuzzedLong> __Gen_Hotfix_Delegate1437(object p0);

    /// <summary>
    /// Same parameters as 1429 above, but with no return value.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1438(object p0, AllianceRank p1);

    [HotfixDelegateAttribute]
	public delegate Clan2 __Gen_Hotfix_Delegate1439(object p0);

    [HotfixDelegateAttribute]
	public delegate LibraryTech __Gen_Hotfix_Delegate144(object p0);

    /// <summary>
    /// A nested type such as SettingsWinController.ButtonState keeps its exact type instead of
    /// collapsing to object.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1440(object p0, object p1, SettingsWinController.ButtonState p2);

    /// <summary>
    /// 1441 to 1444 all produce SummonAnimalsConfig data and none has a leading object parameter: a
    /// node iterator yields a list, a single node or an int yields one config, and an int also
    /// yields a list of the nested SummonWeight type.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<SummonAnimalsConfig> __Gen_Hotfix_Delegate1441(BXmlNodeIterator p0);

    [HotfixDelegateAttribute]
	public delegate SummonAnimalsConfig __Gen_Hotfix_Delegate1442(BXmlNode p0);

    [HotfixDelegateAttribute]
	public delegate SummonAnimalsConfig __Gen_Hotfix_Delegate1443(int p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<SummonAnimalsConfig.SummonWeight> __Gen_Hotfix_Delegate1444(int p0);

    /// <summary>
    /// TagEnum appears both as an argument and as the result, so the implementation maps one
    /// TagEnum value plus an int to another.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate TagEnum __Gen_Hotfix_Delegate1445(object p0, TagEnum p1, int p2);

    /// <summary>
    /// A List of KeyValuePair keeps insertion order and allows repeated keys, which a Dictionary
    /// would not; 1513 and 1514 below return the same type from three and two object arguments.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> __Gen_Hotfix_Delegate1446(object p0, TagEnum p1);

    [HotfixDelegateAttribute]
	public delegate TrainSpellsSlotController __Gen_Hotfix_Delegate1447(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate TrainTroopSlotController __Gen_Hotfix_Delegate1448(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate DisplayTroopsSlotController __Gen_Hotfix_Delegate1449(object p0, int p1);

    /// <summary>
    /// 145 sorts here because "145" follows "1449" at the third character, '5' against '4'.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate145(object p0, float p1);

    [HotfixDelegateAttribute]
	public delegate WonderHelperConfig __Gen_Hotfix_Delegate1450(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Globalization.CultureInfo __Gen_Hotfix_Delegate1451(object p0);

    /// <summary>
    /// Takes no arguments and returns a LocMgr; 1458, 1460, 1463, 1465, 1466, 1472, 1479, 1484,
    /// 1510 and 1523 share this parameterless shape, each with its own return type.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate LocMgr __Gen_Hotfix_Delegate1452();

    /// <summary>
    /// Returns the non-generic ICollection, so callers get elements as object and must cast.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.ICollection __Gen_Hotfix_Delegate1453(object p0);

    [HotfixDelegateAttribute]
	public delegate LocStringConfig __Gen_Hotfix_Delegate1454(BXmlNode p0);

    /// <summary>
    /// 1455 and 1456 take the same iterator but return dictionaries with different key types,
    /// string versus TagEnum, so each needs its own delegate.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, LocStringConfig> __Gen_Hotfix_Delegate1455(BXmlNodeIterator p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<TagEnum, LocStringConfig> __Gen_Hotfix_Delegate1456(BXmlNodeIterator p0);

    /// <summary>
    /// The out string must be assigned before any normal return; together with the bool result this
    /// matches the familiar Try-method shape.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1457(object p0, object p1, out string p2);

    [HotfixDelegateAttribute]
	public delegate PreConfigLocMgr __Gen_Hotfix_Delegate1458();

    /// <summary>
    /// DateTime is a struct, so p2 is copied into the call, and changes the implementation makes to
    /// it stay local.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1459(object p0, TagEnum p1, System.DateTime p2, object p3, bool p4);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TroopBucket> __Gen_Hotfix_Delegate146(object p0);

    [HotfixDelegateAttribute]
	public delegate LocalNotificationCenter __Gen_Hotfix_Delegate1460();

    /// <summary>
    /// 1461 and 1462 match in every position except the last, DateTime here and double in 1462, so
    /// one call takes a point in time and the other a plain number.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate LocalNotification __Gen_Hotfix_Delegate1461(object p0, object p1, object p2, System.DateTime p3);

    [HotfixDelegateAttribute]
	public delegate LocalNotification __Gen_Hotfix_Delegate1462(object p0, object p1, object p2, double p3);

    [HotfixDelegateAttribute]
	public delegate LocalNotificationFactory __Gen_Hotfix_Delegate1463();

    /// <summary>
    /// Two int parameters sit at p1 and p4 with objects between them; arguments bind by position
    /// only.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1464(object p0, int p1, object p2, object p3, int p4);

    [HotfixDelegateAttribute]
	public delegate LocalNotificationService __Gen_Hotfix_Delegate1465();

    [HotfixDelegateAttribute]
	public delegate PlatformInterface __Gen_Hotfix_Delegate1466();

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<NotificationConfig> __Gen_Hotfix_Delegate1467(BXmlNode p0);

    [HotfixDelegateAttribute]
	public delegate NotificationConfig __Gen_Hotfix_Delegate1468(BXmlNode p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1469(object p0, object p1, System.DateTime p2, object p3);

    /// <summary>
    /// p2 is passed by ref: the caller's current bool goes in, and any value the implementation
    /// assigns is what the caller sees afterwards.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate147(object p0, TagEnum p1, ref bool p2);

    /// <summary>
    /// Returns a DateTime by value from two object arguments.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.DateTime __Gen_Hotfix_Delegate1470(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1471(object p0, object p1, object p2, System.DateTime p3);

    [HotfixDelegateAttribute]
	public delegate Notification.NotificationManager __Gen_Hotfix_Delegate1472();

    /// <summary>
    /// Ten positional parameters; the compiler checks only types, so swapping the two trailing ints
    /// p8 and p9 at a call site would still compile.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1473(object p0, int p1, bool p2, object p3, object p4, object p5, object p6, object p7, int p8, int p9);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1474(object p0, object p1, object p2, object p3, int p4);

    /// <summary>
    /// Fifteen parameters, with runs of ints at p5 to p8 and p10 to p14; for example, passing a
    /// value meant for p11 into p12 compiles without warning because both are int.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1475(object p0, object p1, object p2, object p3, TagEnum p4, int p5, int p6, int p7, int p8, object p9, int p10, int p11, int p12, int p13, int p14);

    /// <summary>
    /// Mixes int, TagEnum, double and object in a fixed order; a call must supply all nine in
    /// exactly this sequence.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1476(object p0, int p1, object p2, object p3, int p4, TagEnum p5, double p6, int p7, object p8);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1477(object p0, object p1, object p2, double p3, object p4);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1478(object p0, object p1, object p2, object p3, TagEnum p4, int p5, object p6, int p7, int p8, int p9, int p10, object p11);

    [HotfixDelegateAttribute]
	public delegate Omniata __Gen_Hotfix_Delegate1479();

    [HotfixDelegateAttribute]
	public delegate TroopFactoryHelper __Gen_Hotfix_Delegate148(object p0);

    /// <summary>
    /// Returns an IEnumerable&lt;byte&gt;, which a caller may iterate lazily rather than receiving
    /// a finished array.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.IEnumerable<byte> __Gen_Hotfix_Delegate1480(object p0);

    /// <summary>
    /// Takes one byte and returns a string, with no leading object parameter.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1481(byte p0);

    /// <summary>
    /// AnalyticsEventType keeps its exact type as p1 while the first argument stays object.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1482(object p0, AnalyticsEventType p1);

    /// <summary>
    /// Returns ulong, an unsigned 64-bit value, from two object arguments.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate ulong __Gen_Hotfix_Delegate1483(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate IAnalyticsPlatform __Gen_Hotfix_Delegate1484();

    /// <summary>
    /// 1485 yields one AnalyticsFilterConfig from a node, and 1486 yields a list of them from an
    /// iterator.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate AnalyticsFilterConfig __Gen_Hotfix_Delegate1485(BXmlNode p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<AnalyticsFilterConfig> __Gen_Hotfix_Delegate1486(BXmlNodeIterator p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1487(object p0, object p1, object p2, TagEnum p3, int p4, int p5, int p6);

    /// <summary>
    /// TagEnum appears twice, at p3 and p7, each followed by ints, so the two groups are told apart
    /// only by position.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1488(object p0, object p1, int p2, TagEnum p3, int p4, int p5, int p6, TagEnum p7, int p8);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1489(object p0, int p1, TagEnum p2, int p3, int p4, int p5);

    [HotfixDelegateAttribute]
	public delegate TroopHelper __Gen_Hotfix_Delegate149(object p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1490(object p0, object p1, TagEnum p2, int p3, int p4, int p5);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1491(object p0, TagEnum p1, int p2, int p3, int p4, int p5, int p6, int p7);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1492(object p0, TagEnum p1, int p2, int p3, int p4);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1493(object p0, object p1, TagEnum p2, int p3, int p4, int p5, int p6, int p7);

    /// <summary>
    /// Begins with an int rather than object and carries a DateTime at p4 among several objects.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1494(int p0, object p1, object p2, object p3, System.DateTime p4, object p5, int p6);

    /// <summary>
    /// Maps an int to a long, with no other arguments.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate long __Gen_Hotfix_Delegate1495(int p0);

    /// <summary>
    /// CALLALIOTransferUtility.Server is a nested type. Delegates 1496 to 1499 share the pair Server,
    /// int but differ in return type and extra arguments, so each one is a distinct signature.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate Response __Gen_Hotfix_Delegate1496(object p0, CALLALIOTransferUtility.Server p1, int p2);

    /// <summary>
    /// Adds an object at p1 before the Server and int pair that 1496 takes directly after p0.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Exception __Gen_Hotfix_Delegate1497(object p0, object p1, CALLALIOTransferUtility.Server p2, int p3);

    /// <summary>
    /// HTTP.Request is an out parameter, so the implementation must assign p3 before returning an
    /// Exception or null.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Exception __Gen_Hotfix_Delegate1498(object p0, CALLALIOTransferUtility.Server p1, int p2, out HTTP.Request p3);

    [HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1499(object p0, CALLALIOTransferUtility.Server p1, int p2);

    /// <summary>
    /// Returns a LuaTable, xLua's C# handle on a Lua table, so the result is Lua-side data rather
    /// than a plain C# object.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate LuaTable __Gen_Hotfix_Delegate15(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<TagEnum> __Gen_Hotfix_Delegate150(object p0, int p1);

    [HotfixDelegateAttribute]
	public delegate System.Exception __Gen_Hotfix_Delegate1500(object p0, object p1);

    /// <summary>
    /// Vector3 is a struct passed by value; assignments to p2 inside the implementation do not
    /// reach the caller.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1501(object p0, TagEnum p1, UnityEngine.Vector3 p2);

    /// <summary>
    /// Returns a dictionary keyed by the nested AttackMode type, each key holding a list of
    /// ArmyData.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<AutoMaticAttack.AttackMode, System.Collections.Generic.List<ArmyData>> __Gen_Hotfix_Delegate1502(object p0);

    /// <summary>
    /// 1503 returns an IEnumerator and 1504 returns void for the same arguments; the return type
    /// alone keeps them apart, as with 1505 and 1507.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1503(object p0, TagEnum p1, BXmlNodeIterator p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1504(object p0, TagEnum p1, BXmlNodeIterator p2);

    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1505(object p0, TagEnum p1, TagEnum p2, BXmlNodeIterator p3);

    /// <summary>
    /// The dictionary value is itself a KeyValuePair, so each int key maps to an int and TagEnum
    /// pair.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<int, System.Collections.Generic.KeyValuePair<int, TagEnum>> __Gen_Hotfix_Delegate1506(object p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1507(object p0, TagEnum p1, TagEnum p2, BXmlNodeIterator p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1508(object p0, CombatTestDeployTroopWinController.GroupKind p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1509(object p0, TagEnum p1, TagEnum p2, bool p3);

    /// <summary>
    /// 151 follows 1509 because the first three characters "150" tie and "1509" is longer at the
    /// fourth.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate WallType __Gen_Hotfix_Delegate151(object p0);

    [HotfixDelegateAttribute]
	public delegate CombatTestHeroConfig __Gen_Hotfix_Delegate1510();

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<CombatTestHeroDeltaConfig> __Gen_Hotfix_Delegate1511(object p0);

    [HotfixDelegateAttribute]
	public delegate CombatTestHeroDeltaConfig __Gen_Hotfix_Delegate1512(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> __Gen_Hotfix_Delegate1513(object p0, object p1, object p2);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> __Gen_Hotfix_Delegate1514(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<int, int> __Gen_Hotfix_Delegate1515();

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate1516();

    /// <summary>
    /// 1517, 1519 and 1520 take only ints and return float or double, with no leading object.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate1517(int p0, int p1);

    /// <summary>
    /// Two TagEnum inputs plus a ref int: the implementation can both read and overwrite the
    /// caller's p2 while returning a bool.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate1518(TagEnum p0, TagEnum p1, ref int p2);

    [HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate1519(int p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate152(object p0, bool p1, int p2, bool p3);

    [HotfixDelegateAttribute]
	public delegate double __Gen_Hotfix_Delegate1520(int p0);

    /// <summary>
    /// Returns a KeyValuePair struct by value, so the caller gets a copy of the TagEnum and int
    /// pair.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.KeyValuePair<TagEnum, int> __Gen_Hotfix_Delegate1521(int p0);

    /// <summary>
    /// UnityEngine.Color is a struct and arrives as a copy in p3.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1522(object p0, object p1, object p2, UnityEngine.Color p3);

    [HotfixDelegateAttribute]
	public delegate PackageConfig __Gen_Hotfix_Delegate1523();

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, Solnoren.ChickenPlayerData> __Gen_Hotfix_Delegate1524(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, Solnoren.UserDataRecord> __Gen_Hotfix_Delegate1525(object p0);

    /// <summary>
    /// Passing the dictionary by ref lets the implementation replace the caller's reference
    /// outright, for example with a new dictionary, not only change its contents.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1526(object p0, ref System.Collections.Generic.Dictionary<string, object> p1, object p2, int p3);

    /// <summary>
    /// Same as 1526 but without the extra object argument before the int.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1527(object p0, ref System.Collections.Generic.Dictionary<string, object> p1, int p2);

    [HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1528(object p0, object p1, float p2);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> __Gen_Hotfix_Delegate1529(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate153(object p0, int p1, object p2, object p3);

    /// <summary>
    /// The outer dictionary is passed by ref, so the caller's variable may end up pointing at a
    /// different nested dictionary after the call.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1530(object p0, ref System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> p1, object p2);

    /// <summary>
    /// Three ref ints let one call hand back three integers to the caller alongside the void
    /// return.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1531(object p0, object p1, object p2, ref int p3, ref int p4, ref int p5);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, Solnoren.UserDataString> __Gen_Hotfix_Delegate1532(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<int, string> __Gen_Hotfix_Delegate1533(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1534(object p0, Solnoren.NameNation p1, object p2);

    [HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate1535(object p0, Solnoren.NameNation p1);

    /// <summary>
    /// Returns a rectangular int[,] array indexed as [i, j] and can also update the caller's int
    /// through ref p3.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate int[,] __Gen_Hotfix_Delegate1536(object p0, int p1, int p2, ref int p3);

    /// <summary>
    /// Returns a list of lists, so each inner List&lt;Vector2&gt; is a separate sequence of points.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector2>> __Gen_Hotfix_Delegate1537(object p0, object p1, int p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate1538(object p0, int p1, int p2, Solnoren.DirectionD p3);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<UnityEngine.Vector2> __Gen_Hotfix_Delegate1539(object p0, object p1, int p2, int p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate154(object p0, TagEnum p1, int p2, double p3, double p4, float p5, bool p6, object p7);

    /// <summary>
    /// Has the same shape as Comparison&lt;Vector2&gt;, yet C# does not convert between distinct
    /// delegate types with matching shapes; only a method group converts to either.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1540(UnityEngine.Vector2 p0, UnityEngine.Vector2 p1);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<UnityEngine.Vector2> __Gen_Hotfix_Delegate1541(object p0, object p1, int p2, int p3, UnityEngine.Vector2 p4, UnityEngine.Vector2 p5);

    /// <summary>
    /// Same comparison shape, here over KeyValuePair&lt;string, int&gt; values.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate1542(System.Collections.Generic.KeyValuePair<string, int> p0, System.Collections.Generic.KeyValuePair<string, int> p1);

    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1543(object p0, object p1, object p2, float p3);

    /// <summary>
    /// Parameterless and returns a dictionary keyed by GameObject references, each mapping to a
    /// list of GameObjects.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<UnityEngine.GameObject, System.Collections.Generic.List<UnityEngine.GameObject>> __Gen_Hotfix_Delegate1544();

    [HotfixDelegateAttribute]
	public delegate UIPoolHelper __Gen_Hotfix_Delegate1545();

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate155(object p0, int p1, bool p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate156(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);

    /// <summary>
    /// The nested TroopCampHelper.MethodToFormation type keeps its exact type at p2.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate157(object p0, object p1, TroopCampHelper.MethodToFormation p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate158(object p0, bool p1, int p2, bool p3, int p4, bool p5);

    /// <summary>
    /// Four bools precede the MethodToFormation argument, so their meaning rests wholly on
    /// position.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate159(object p0, bool p1, bool p2, bool p3, bool p4, TroopCampHelper.MethodToFormation p5);

    /// <summary>
    /// Returns a LuaTable from one object and two ints.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate LuaTable __Gen_Hotfix_Delegate16(object p0, int p1, int p2);

    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate160(object p0, float p1, bool p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate161(object p0, UnityEngine.Vector3 p1, object p2);

    /// <summary>
    /// WonderHelper.IncomingData, a nested type, is the only argument after p0.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate162(object p0, WonderHelper.IncomingData p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate163(object p0, object p1, object p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate164(object p0, TagEnum p1, bool p2, bool p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate165(object p0, object p1, float p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate166(object p0, object p1, object p2, object p3, bool p4, object p5);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate167(object p0, object p1, object p2, object p3, bool p4, UnityEngine.Vector3 p5);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate168(object p0, bool p1, double p2, float p3, float p4);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate169(object p0, double p1);

    /// <summary>
    /// Two objects and no result, one of the most general two-argument shapes in the file.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate17(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate170(object p0, bool p1, double p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate171(object p0, bool p1, bool p2, double p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate172(object p0, double p1, float p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate173(object p0, double p1, float p2, float p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate174(object p0, bool p1, bool p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate175(object p0, TagEnum p1, float p2, object p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate176(object p0, TagEnum p1, object p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate177(object p0, TagEnum p1, object p2, int p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate178(object p0, TagEnum p1, object p2, float p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate179(object p0, TagEnum p1, object p2, HerosWinController.HeroTab p3);

    /// <summary>
    /// No parameters and no result, the simplest shape declared here.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate18();

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate180(object p0, float p1, bool p2, bool p3);

    [HotfixDelegateAttribute]
	public delegate EntityLocation __Gen_Hotfix_Delegate181(object p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate182(object p0, TagEnum p1, float p2, float p3, float p4);

    [HotfixDelegateAttribute]
	public delegate EntityPosition __Gen_Hotfix_Delegate183(object p0);

    [HotfixDelegateAttribute]
	public delegate ActivationHelperConfig __Gen_Hotfix_Delegate184(object p0);

    [HotfixDelegateAttribute]
	public delegate AgeDisplayHelperConfig __Gen_Hotfix_Delegate185(object p0);

    /// <summary>
    /// 186 and 187 both return AmmoBar; one takes nothing and the other one object, so they are
    /// separate signatures.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate AmmoBar __Gen_Hotfix_Delegate186();

    [HotfixDelegateAttribute]
	public delegate AmmoBar __Gen_Hotfix_Delegate187(object p0);

    [HotfixDelegateAttribute]
	public delegate ArmoryHelperConfig __Gen_Hotfix_Delegate188(object p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate189(object p0, TagEnum p1, bool p2);

    /// <summary>
    /// Parameterless and returns a string-keyed dictionary of object values.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, object> __Gen_Hotfix_Delegate19();

    [HotfixDelegateAttribute]
	public delegate BuildingHelperConfig __Gen_Hotfix_Delegate190(object p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate191(object p0, float p1, bool p2);

    [HotfixDelegateAttribute]
	public delegate CannonHelperConfig __Gen_Hotfix_Delegate192(object p0);

    [HotfixDelegateAttribute]
	public delegate CitizenHelperConfig __Gen_Hotfix_Delegate193(object p0);

    [HotfixDelegateAttribute]
	public delegate DebrisHelperConfig __Gen_Hotfix_Delegate194(object p0);

    [HotfixDelegateAttribute]
	public delegate DefenderFactoryHelperConfig __Gen_Hotfix_Delegate195(object p0);

    [HotfixDelegateAttribute]
	public delegate DescriptionHelperConfig __Gen_Hotfix_Delegate196(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate197(object p0, TagEnum p1, float p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate198(object p0, object p1, TagEnum p2, int p3, bool p4, float p5);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate199(object p0, object p1, TagEnum p2, TagEnum p3);

    /// <summary>
    /// Returns a Vector3 by value, computed from an object and two Vector3 copies.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate2(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);

    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate20(object p0, int p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate200(object p0, object p1, TagEnum p2, TagEnum p3, bool p4);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate201(object p0, object p1, bool p2, bool p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate202(object p0, object p1, bool p2, object p3, bool p4, bool p5, bool p6, float p7);

    [HotfixDelegateAttribute]
	public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate203(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate204(object p0, object p1, object p2, float p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate205(object p0, object p1, bool p2, object p3, float p4);

    /// <summary>
    /// 206 yields one DisplayAssetConfig from a node; 207 yields a list of them from an iterator.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate DisplayAssetConfig __Gen_Hotfix_Delegate206(BXmlNode p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<DisplayAssetConfig> __Gen_Hotfix_Delegate207(BXmlNodeIterator p0);

    [HotfixDelegateAttribute]
	public delegate DisplayBlessingsSlotController __Gen_Hotfix_Delegate208(object p0, int p1);

    [HotfixDelegateAttribute]
	public delegate string __Gen_Hotfix_Delegate209(object p0, int p1);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityController> __Gen_Hotfix_Delegate21(object p0);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate210(object p0, bool p1, TagEnum p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate211(object p0, double p1, double p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate212(object p0, float p1, float p2);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate213(object p0, object p1, float p2, float p3, float p4);

    [HotfixDelegateAttribute]
	public delegate DoDamageAoEHelperConfig __Gen_Hotfix_Delegate214(object p0);

    [HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate215(object p0, TagEnum p1);

    /// <summary>
    /// Returns an IEnumerator from an object and two ints.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate216(object p0, int p1, int p2);

    [HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate217(object p0, int p1);

    [HotfixDelegateAttribute]
	public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate218(object p0, object p1);

    [HotfixDelegateAttribute]
	public delegate FreeMercenariesHelperConfig __Gen_Hotfix_Delegate219(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<EntityController, System.Collections.Generic.List<EntityController>> __Gen_Hotfix_Delegate22(object p0);

    [HotfixDelegateAttribute]
	public delegate GarrisonedDefenderHelperConfig __Gen_Hotfix_Delegate220(object p0);

    [HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<EntityPlacementConfig> __Gen_Hotfix_Delegate221(object p0);

    /// <summary>
    /// 222 to 225 share the object, int, int prefix; 224 and 225 add a Vector3 and differ only in
    /// returning bool versus void.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate EntityController __Gen_Hotfix_Delegate222(object p0, int p1, int p2);

    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate223(object p0, int p1, int p2);

    [HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate224(object p0, int p1, int p2, UnityEngine.Vector3 p3);

    [HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate225(object p0, int p1, int p2, UnityEngine.Vector3 p3);

    /// <summary>
    /// Builds a GatherableConfig from a single BXmlNode, the same node-to-config shape as 1442 and
    /// 1454.
    /// </summary>
    [HotfixDelegateAttribute]
	public delegate GatherableConfig __Gen_Hotfix_Delegate226(BXmlNode p0);
}
