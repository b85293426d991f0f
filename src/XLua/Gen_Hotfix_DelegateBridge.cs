/*
 * Declares delegate types in the XLua namespace, each marked with xLua's HotfixDelegate attribute,
 * so the hotfix machinery has typed signatures through which a call can be forwarded to a
 * replacement implementation. Each delegate fixes one return type and one parameter list, and most
 * begin with an object parameter followed by further arguments. Many parameters are typed object,
 * which accepts any reference and lets one shape fit many signatures. Others such as int, float,
 * bool, double, long, Vector3 and Bounds keep their exact types, so passing them needs no boxing.
 * No state is shared and no call order is required.
 */
namespace XLua
{
	using System.Collections.Generic;
	using UnityEngine;

    /// <summary>
    /// The first three parameters are all object, so the compiler cannot tell them apart. Swapping
    /// two of them at a call site still compiles, and only argument position decides which value
    /// the implementation sees. The TagEnum and the two ints keep their own types.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate1223(object p0, object p1, object p2, TagEnum p3, int p4, int p5);
    /// <summary>
    /// Returns nothing, so any outcome has to travel through the object arguments. The int, float
    /// and int stay typed; a float passed where the int p5 is expected would not compile without a
    /// cast.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1224(object p0, object p1, object p2, int p3, float p4, int p5);
    /// <summary>
    /// Returns the non-generic IEnumerator, the type Unity's StartCoroutine accepts. Nothing in the
    /// signature says whether the sequence is finite.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1225(object p0, object p1, object p2, object p3);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1226(object p0, object p1, object p2, bool p3);
    /// <summary>
    /// Vector3 is a struct, so p1 arrives as a copy. Changes an implementation makes to it are
    /// never seen by the caller; only the bool result comes back.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate1227(object p0, UnityEngine.Vector3 p1, World.GridCode p2);
    /// <summary>
    /// The result is typed as a sequence of BlobDesc. The caller has to enumerate it and cannot
    /// assume a count or that it supports indexing.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.IEnumerable<BlobDesc> __Gen_Hotfix_Delegate1228(object p0, object p1);
    [HotfixDelegate]
    public delegate EntityController __Gen_Hotfix_Delegate1229(object p0, object p1, UnityEngine.Vector3 p2, object p3);
    /// <summary>
    /// Delegate123 sits between 1229 and 1230 because the declarations follow the names compared as
    /// text, not as numbers. Search by the full name rather than expecting numeric order.
    /// </summary>
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate123(object p0, int p1);
    /// <summary>
    /// Both p1 and p2 are out parameters, so every implementation must assign a string and a long
    /// before returning normally. Whatever the caller's variables held beforehand is discarded.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1230(object p0, out string p1, out long p2);
    [HotfixDelegate]
    public delegate object __Gen_Hotfix_Delegate1231(object p0, object p1, Player.PlayerBlobType p2);
    [HotfixDelegate]
    public delegate object __Gen_Hotfix_Delegate1232(object p0, object p1, object p2);
    /// <summary>
    /// Takes no arguments at all, unlike the many delegates here that start with an object, so no
    /// receiver or input can be passed.
    /// </summary>
    [HotfixDelegate]
    public delegate Main __Gen_Hotfix_Delegate1233();
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate1234();
    /// <summary>
    /// This and the next delegate, plus Delegate1238, all return
    /// ICollection&lt;EntityController&gt;. They differ only in parameters: (object, object,
    /// TagEnum), (object, object) and (object, TagEnum). An implementation must match one of them
    /// exactly, because delegate types with different parameter lists are not interchangeable.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.ICollection<EntityController> __Gen_Hotfix_Delegate1235(object p0, object p1, TagEnum p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.ICollection<EntityController> __Gen_Hotfix_Delegate1236(object p0, object p1);
    [HotfixDelegate]
    public delegate ServerNXMREST __Gen_Hotfix_Delegate1237(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.ICollection<EntityController> __Gen_Hotfix_Delegate1238(object p0, TagEnum p1);
    /// <summary>
    /// Only the World return type is exact. The single object argument carries no compile-time
    /// type, so a wrong reference is detected only when it is used.
    /// </summary>
    [HotfixDelegate]
    public delegate World __Gen_Hotfix_Delegate1239(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<Equipment> __Gen_Hotfix_Delegate124(object p0);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1240(object p0, object p1, bool p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1241(object p0, object p1, TagEnum p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1242(object p0, object p1, bool p2, object p3);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1243(object p0, int p1, bool p2, object p3);
    /// <summary>
    /// The middle parameter has the nested type AssetBundleDownloader.Error, which keeps its exact
    /// type between two object arguments.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1244(object p0, AssetBundleDownloader.Error p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1245(object p0, UnityEngine.Vector3 p1, float p2);
    /// <summary>
    /// Nine parameters: TagEnum at p1 and p6, and bools at p4, p5, p7 and p8. The adjacent bools p4
    /// and p5, and p7 and p8, can be swapped without a compile error, so each call must follow this
    /// exact order.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1246(object p0, TagEnum p1, UnityEngine.Vector3 p2, object p3, bool p4, bool p5, TagEnum p6, bool p7, bool p8);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1247(object p0, Main.GamePlayState p1);
    /// <summary>
    /// p1 and the return value share the type ServerInitValues. An implementation can hand back
    /// either the value it received or a different one.
    /// </summary>
    [HotfixDelegate]
    public delegate ServerInitValues __Gen_Hotfix_Delegate1248(object p0, ServerInitValues p1, object p2);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate1249(object p0, object p1, object p2, object p3);
    /// <summary>
    /// Returning a List of KeyValuePair rather than a Dictionary keeps the pairs in order and
    /// allows the same TagEnum to appear more than once.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>> __Gen_Hotfix_Delegate125(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1250(object p0, object p1, object p2, object p3, bool p4, int p5, object p6);
    /// <summary>
    /// Takes only a Bounds, a struct passed by value, and no leading object. Edits to p0 stay local
    /// to the implementation.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1251(UnityEngine.Bounds p0);
    [HotfixDelegate]
    public delegate GameInputArbitrator __Gen_Hotfix_Delegate1252(object p0);
    [HotfixDelegate]
    public delegate UITexture __Gen_Hotfix_Delegate1253(object p0);
    [HotfixDelegate]
    public delegate TweenAlpha __Gen_Hotfix_Delegate1254(object p0);
    [HotfixDelegate]
    public delegate DeployTroopsWinController __Gen_Hotfix_Delegate1255(object p0);
    /// <summary>
    /// No parameters, returning a WinMgr.
    /// </summary>
    [HotfixDelegate]
    public delegate WinMgr __Gen_Hotfix_Delegate1256();
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate1257(object p0, object p1, bool p2, bool p3);
    [HotfixDelegate]
    public delegate SelectedTroopWinController __Gen_Hotfix_Delegate1258(object p0);
    /// <summary>
    /// p1 and p2 are both TagEnum, so their order at a call site is not checked by the compiler;
    /// only position distinguishes them.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1259(object p0, TagEnum p1, TagEnum p2, int p3);
    [HotfixDelegate]
    public delegate StatsHelper2 __Gen_Hotfix_Delegate126(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1260(object p0, object p1, int p2, int p3, TagEnum p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1261(object p0, object p1, object p2, TagEnum p3, int p4, object p5, object p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1262(object p0, MarketItemCategory p1, bool p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1263(object p0, int p1, int p2, TagEnum p3, object p4);
    /// <summary>
    /// Eight parameters mixing ints, a TagEnum and four objects. p1 and p2 are both ints and p4, p5
    /// and p7 are objects, so each pair can be exchanged silently if arguments are misordered.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1264(object p0, int p1, int p2, TagEnum p3, object p4, object p5, int p6, object p7);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1265(object p0, int p1, TagEnum p2, object p3, object p4, int p5, object p6);
    /// <summary>
    /// p1 and p2 are both float; as with other same-typed neighbours, the compiler cannot catch
    /// them being passed in the wrong order.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1266(object p0, float p1, float p2, object p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1267(object p0, object p1, object p2, bool p3, float p4, object p5);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1268(object p0, object p1, object p2, bool p3, float p4, object p5, object p6);
    [HotfixDelegate]
    public delegate AccountSyncWinController __Gen_Hotfix_Delegate1269(object p0);
    /// <summary>
    /// Produces a TagEnum from two object arguments.
    /// </summary>
    [HotfixDelegate]
    public delegate TagEnum __Gen_Hotfix_Delegate127(object p0, object p1);
    [HotfixDelegate]
    public delegate ExchangeCodrExtra __Gen_Hotfix_Delegate1270(object p0);
    [HotfixDelegate]
    public delegate AchievementWinController __Gen_Hotfix_Delegate1271(object p0);
    [HotfixDelegate]
    public delegate PopupWinController __Gen_Hotfix_Delegate1272(object p0);
    [HotfixDelegate]
    public delegate AllianceWinController __Gen_Hotfix_Delegate1273(object p0);
    [HotfixDelegate]
    public delegate AttackHistoryLoginWinController __Gen_Hotfix_Delegate1274(object p0);
    [HotfixDelegate]
    public delegate AttackHistoryWinController __Gen_Hotfix_Delegate1275(object p0);
    [HotfixDelegate]
    public delegate BattlePrepWinController __Gen_Hotfix_Delegate1276(object p0);
    [HotfixDelegate]
    public delegate BattleWinController __Gen_Hotfix_Delegate1277(object p0);
    [HotfixDelegate]
    public delegate ChatWinController __Gen_Hotfix_Delegate1278(object p0);
    [HotfixDelegate]
    public delegate FriendChatWinController __Gen_Hotfix_Delegate1279(object p0);
    [HotfixDelegate]
    public delegate RecipeConfig __Gen_Hotfix_Delegate128(object p0, TagEnum p1);
    [HotfixDelegate]
    public delegate ChatSettingWinController __Gen_Hotfix_Delegate1280(object p0);
    [HotfixDelegate]
    public delegate ClanInfoWinController __Gen_Hotfix_Delegate1281(object p0);
    [HotfixDelegate]
    public delegate CollectionsWinController __Gen_Hotfix_Delegate1282(object p0);
    [HotfixDelegate]
    public delegate CombatSelectWinController __Gen_Hotfix_Delegate1283(object p0);
    [HotfixDelegate]
    public delegate CombatTestArmyConfigWinController __Gen_Hotfix_Delegate1284(object p0);
    [HotfixDelegate]
    public delegate CombatTestWinController __Gen_Hotfix_Delegate1285(object p0);
    [HotfixDelegate]
    public delegate CombatTestDeployTroopWinController __Gen_Hotfix_Delegate1286(object p0);
    [HotfixDelegate]
    public delegate ComingSoonAgeWinController __Gen_Hotfix_Delegate1287(object p0);
    [HotfixDelegate]
    public delegate DonateTroopsWinController __Gen_Hotfix_Delegate1288(object p0);
    [HotfixDelegate]
    public delegate EventCompleteWinController __Gen_Hotfix_Delegate1289(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>> __Gen_Hotfix_Delegate129(object p0, object p1);
    [HotfixDelegate]
    public delegate EventWinController __Gen_Hotfix_Delegate1290(object p0);
    [HotfixDelegate]
    public delegate TalkingHeadsController __Gen_Hotfix_Delegate1291(object p0);
    [HotfixDelegate]
    public delegate HudWinController __Gen_Hotfix_Delegate1292(object p0);
    [HotfixDelegate]
    public delegate InfoWinController __Gen_Hotfix_Delegate1293(object p0);
    [HotfixDelegate]
    public delegate InfoWinTradeItemController __Gen_Hotfix_Delegate1294(object p0);
    [HotfixDelegate]
    public delegate LAYPWinController __Gen_Hotfix_Delegate1295(object p0);
    [HotfixDelegate]
    public delegate LeaderboardWinController __Gen_Hotfix_Delegate1296(object p0);
    [HotfixDelegate]
    public delegate LeagueBonusWinController __Gen_Hotfix_Delegate1297(object p0);
    [HotfixDelegate]
    public delegate LevelUpWinController __Gen_Hotfix_Delegate1298(object p0);
    [HotfixDelegate]
    public delegate LibraryTreeWinController __Gen_Hotfix_Delegate1299(object p0);
    /// <summary>
    /// Two ints and no leading object; the void return means the call is used only for its effect.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate13(int p0, int p1);
    /// <summary>
    /// Vector3 is returned by value, so the caller gets its own copy of the three components.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate130(object p0);
    [HotfixDelegate]
    public delegate LinkDeviceWinController __Gen_Hotfix_Delegate1300(object p0);
    [HotfixDelegate]
    public delegate LoadingGlobeWinController __Gen_Hotfix_Delegate1301(object p0);
    [HotfixDelegate]
    public delegate LoadingSnakeController __Gen_Hotfix_Delegate1302(object p0);
    [HotfixDelegate]
    public delegate LoadingWifiWinController __Gen_Hotfix_Delegate1303(object p0);
    [HotfixDelegate]
    public delegate LoadingWinController __Gen_Hotfix_Delegate1304(object p0);
    [HotfixDelegate]
    public delegate MapEditorWinController __Gen_Hotfix_Delegate1305(object p0);
    [HotfixDelegate]
    public delegate MarketWinController __Gen_Hotfix_Delegate1306(object p0);
    [HotfixDelegate]
    public delegate MercWinController __Gen_Hotfix_Delegate1307(object p0);
    [HotfixDelegate]
    public delegate NationInfoWinController __Gen_Hotfix_Delegate1308(object p0);
    [HotfixDelegate]
    public delegate NationSelectWinController __Gen_Hotfix_Delegate1309(object p0);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate131(object p0, TagEnum p1, int p2);
    [HotfixDelegate]
    public delegate ObjectViewWinController __Gen_Hotfix_Delegate1310(object p0);
    [HotfixDelegate]
    public delegate PickNameWinController __Gen_Hotfix_Delegate1311(object p0);
    [HotfixDelegate]
    public delegate PlayerInfoWinController __Gen_Hotfix_Delegate1312(object p0);
    [HotfixDelegate]
    public delegate ProfileWinController __Gen_Hotfix_Delegate1313(object p0);
    [HotfixDelegate]
    public delegate CrownPurchaseWinController __Gen_Hotfix_Delegate1314(object p0);
    [HotfixDelegate]
    public delegate QuestWinController __Gen_Hotfix_Delegate1315(object p0);
    [HotfixDelegate]
    public delegate RandomLevelBuilder __Gen_Hotfix_Delegate1316(object p0);
    [HotfixDelegate]
    public delegate ReplayHudController __Gen_Hotfix_Delegate1317(object p0);
    [HotfixDelegate]
    public delegate ReplayResultWinController __Gen_Hotfix_Delegate1318(object p0);
    [HotfixDelegate]
    public delegate ReplaysWinController __Gen_Hotfix_Delegate1319(object p0);
    [HotfixDelegate]
    public delegate Overlay __Gen_Hotfix_Delegate132(object p0);
    [HotfixDelegate]
    public delegate ResearchCompleteWinController __Gen_Hotfix_Delegate1320(object p0);
    [HotfixDelegate]
    public delegate ResearchWinController __Gen_Hotfix_Delegate1321(object p0);
    [HotfixDelegate]
    public delegate ResourcePurchaseWinController __Gen_Hotfix_Delegate1322(object p0);
    [HotfixDelegate]
    public delegate RetrainArmyWinController __Gen_Hotfix_Delegate1323(object p0);
    [HotfixDelegate]
    public delegate SettingsWinController __Gen_Hotfix_Delegate1324(object p0);
    [HotfixDelegate]
    public delegate SpecialDealWinController __Gen_Hotfix_Delegate1325(object p0);
    [HotfixDelegate]
    public delegate TollCollectorWinController __Gen_Hotfix_Delegate1326(object p0);
    [HotfixDelegate]
    public delegate TrainGeneralWinController __Gen_Hotfix_Delegate1327(object p0);
    [HotfixDelegate]
    public delegate TrainNavWinController __Gen_Hotfix_Delegate1328(object p0);
    [HotfixDelegate]
    public delegate TrainSpellsWinController __Gen_Hotfix_Delegate1329(object p0);
    [HotfixDelegate]
    public delegate PlayerID __Gen_Hotfix_Delegate133(object p0);
    [HotfixDelegate]
    public delegate TrainTroopsWinController __Gen_Hotfix_Delegate1330(object p0);
    /// <summary>
    /// This and Delegate1332 both return UIPrefabFactory. This one takes nothing, while 1332 takes
    /// one object, so an implementation needs the one whose argument list matches.
    /// </summary>
    [HotfixDelegate]
    public delegate UIPrefabFactory __Gen_Hotfix_Delegate1331();
    [HotfixDelegate]
    public delegate UIPrefabFactory __Gen_Hotfix_Delegate1332(object p0);
    [HotfixDelegate]
    public delegate UnitTestWinController __Gen_Hotfix_Delegate1333(object p0);
    [HotfixDelegate]
    public delegate UpgradeWinController __Gen_Hotfix_Delegate1334(object p0);
    [HotfixDelegate]
    public delegate UseWinController __Gen_Hotfix_Delegate1335(object p0);
    [HotfixDelegate]
    public delegate VaultWinController __Gen_Hotfix_Delegate1336(object p0);
    [HotfixDelegate]
    public delegate WonderReplaceWinController __Gen_Hotfix_Delegate1337(object p0);
    [HotfixDelegate]
    public delegate WorldEditorWinController __Gen_Hotfix_Delegate1338(object p0);
    [HotfixDelegate]
    public delegate WorldWarChooseParticipantsWinController __Gen_Hotfix_Delegate1339(object p0);
    /// <summary>
    /// The result is a HashSet, so equal Vector3 values appear only once and the order of elements
    /// is not defined.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.HashSet<UnityEngine.Vector3> __Gen_Hotfix_Delegate134(object p0);
    [HotfixDelegate]
    public delegate WorldWarDonateTroopsWinController __Gen_Hotfix_Delegate1340(object p0);
    [HotfixDelegate]
    public delegate WorldWarHudController __Gen_Hotfix_Delegate1341(object p0);
    [HotfixDelegate]
    public delegate WorldWarInfoController __Gen_Hotfix_Delegate1342(object p0);
    [HotfixDelegate]
    public delegate WorldWarPlansWinController __Gen_Hotfix_Delegate1343(object p0);
    [HotfixDelegate]
    public delegate WorldWarPostScreenController __Gen_Hotfix_Delegate1344(object p0);
    [HotfixDelegate]
    public delegate WorldWarReportController __Gen_Hotfix_Delegate1345(object p0);
    [HotfixDelegate]
    public delegate WorldWarWinController __Gen_Hotfix_Delegate1346(object p0);
    /// <summary>
    /// Maps a single int to a string with no object argument.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate1347(int p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate1348(object p0, bool p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1349(object p0, object p1, double p2);
    [HotfixDelegate]
    public delegate RecipeConfig __Gen_Hotfix_Delegate135(object p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1350(object p0, object p1, double p2, bool p3);
    /// <summary>
    /// Three ints in a row; a call must supply them in this exact order, since any permutation
    /// compiles.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate1351(int p0, int p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1352(object p0, object p1, int p2, object p3, bool p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1353(object p0, int p1, object p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1354(object p0, int p1, int p2, object p3, object p4, object p5, bool p6, bool p7);
    /// <summary>
    /// Combines a bool result with an out MapEditorSlotController. The out value must be assigned
    /// on every normal return, including one that returns false, so implementations often set it to
    /// null in that case.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate1355(object p0, object p1, out MapEditorSlotController p2);
    [HotfixDelegate]
    public delegate MapEditorData __Gen_Hotfix_Delegate1356(object p0);
    /// <summary>
    /// Here MapEditorData is kept as its own type rather than object, and the call returns nothing.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1357(object p0, MapEditorData p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1358(object p0, MarketItemCategory p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate1359(object p0, object p1, object p2, int p3);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<RecipeConfig> __Gen_Hotfix_Delegate136(object p0);
    [HotfixDelegate]
    public delegate ItemPurchaser __Gen_Hotfix_Delegate1360(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1361(object p0, TagEnum p1, object p2, object p3, TagEnum p4);
    /// <summary>
    /// Yields two results: the string return and a HashSet of Vector3 through out p1. The out set
    /// must be assigned before the method returns normally.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate1362(object p0, out System.Collections.Generic.HashSet<UnityEngine.Vector3> p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnityEngine.Vector3> __Gen_Hotfix_Delegate1363(object p0, UnityEngine.Vector3 p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1364(object p0, TagEnum p1, object p2, TagEnum p3, object p4);
    [HotfixDelegate]
    public delegate ConfirmationOverlay __Gen_Hotfix_Delegate1365(object p0, TagEnum p1, bool p2, bool p3, object p4);
    /// <summary>
    /// The out EntityController p3 sits between ordinary inputs. It must be assigned before
    /// returning, even though parameters p4 and p5 follow it.
    /// </summary>
    [HotfixDelegate]
    public delegate ConfirmationOverlay __Gen_Hotfix_Delegate1366(object p0, TagEnum p1, bool p2, out EntityController p3, bool p4, object p5);
    [HotfixDelegate]
    public delegate ConfirmationOverlay __Gen_Hotfix_Delegate1367(object p0, TagEnum p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1368(object p0, int p1, TagEnum p2);
    [HotfixDelegate]
    public delegate MarketItemConfig __Gen_Hotfix_Delegate1369(TagEnum p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate137(object p0, int p1);
    /// <summary>
    /// Pairs with Delegate1371: a single BXmlNode yields one MarketItemConfig, while a
    /// BXmlNodeIterator yields a List of them. The same pairing recurs below for achievement, tier,
    /// quest objective, prerequisite, share quest and nation configs.
    /// </summary>
    [HotfixDelegate]
    public delegate MarketItemConfig __Gen_Hotfix_Delegate1370(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MarketItemConfig> __Gen_Hotfix_Delegate1371(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate DeltaConfig __Gen_Hotfix_Delegate1372(TagEnum p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1373(object p0, object p1, object p2, object p3, int p4, object p5, bool p6, object p7);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MarketItemConfig> __Gen_Hotfix_Delegate1374(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MarketSlotController> __Gen_Hotfix_Delegate1375(object p0);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate1376(object p0, TagEnum p1, object p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<MarketItemConfig> __Gen_Hotfix_Delegate1377(object p0, Main.MarketTabType p1);
    /// <summary>
    /// p1 is passed by ref, so the caller's variable must already be assigned. An implementation
    /// may replace the list itself, not just its contents, and the caller then sees the new list.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1378(object p0, ref System.Collections.Generic.List<MarketItemConfig> p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ChargeConfig> __Gen_Hotfix_Delegate1379(BXmlNodeIterator p0);
    /// <summary>
    /// The most general shape here: object in, object out, so the caller must cast the result to
    /// whatever it expects.
    /// </summary>
    [HotfixDelegate]
    public delegate object __Gen_Hotfix_Delegate138(object p0);
    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate1380(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1381(object p0, BXmlNode p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1382(object p0, TagEnum p1, int p2, int p3, object p4, object p5, TagEnum p6);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1383(object p0, TagEnum p1, object p2, object p3, object p4, TagEnum p5);
    [HotfixDelegate]
    public delegate AchievementConfig __Gen_Hotfix_Delegate1384(object p0);
    [HotfixDelegate]
    public delegate AchievementTier __Gen_Hotfix_Delegate1385(object p0);
    [HotfixDelegate]
    public delegate Achievement __Gen_Hotfix_Delegate1386(object p0, object p1);
    [HotfixDelegate]
    public delegate AchievementConfig __Gen_Hotfix_Delegate1387(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<AchievementConfig> __Gen_Hotfix_Delegate1388(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate AchievementMgr __Gen_Hotfix_Delegate1389();
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<object> __Gen_Hotfix_Delegate139(object p0);
    [HotfixDelegate]
    public delegate Achievement __Gen_Hotfix_Delegate1390(object p0);
    [HotfixDelegate]
    public delegate AchievementTierConfig __Gen_Hotfix_Delegate1391(object p0);
    [HotfixDelegate]
    public delegate AchievementTier __Gen_Hotfix_Delegate1392(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate AchievementTierConfig __Gen_Hotfix_Delegate1393(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<AchievementTierConfig> __Gen_Hotfix_Delegate1394(BXmlNodeIterator p0);
    /// <summary>
    /// Same by-ref pattern as Delegate1378, this time for a List of Achievement.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1395(object p0, ref System.Collections.Generic.List<Achievement> p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1396(object p0, GetAlliancesListTELRILIOParameters.Privacy p1);
    [HotfixDelegate]
    public delegate Quest __Gen_Hotfix_Delegate1397(object p0, object p1);
    [HotfixDelegate]
    public delegate QuestConfig __Gen_Hotfix_Delegate1398(BXmlNode p0);
    [HotfixDelegate]
    public delegate QuestConfig __Gen_Hotfix_Delegate1399(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate14(object p0, int p1, int p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<SpellBucket> __Gen_Hotfix_Delegate140(object p0);
    /// <summary>
    /// A Dictionary holds at most one QuestConfig per TagEnum key, unlike the list-returning config
    /// delegates.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, QuestConfig> __Gen_Hotfix_Delegate1400(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, QuestConfig> __Gen_Hotfix_Delegate1401(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate QuestConfig.EventRewardType __Gen_Hotfix_Delegate1402(object p0);
    [HotfixDelegate]
    public delegate QuestConfig __Gen_Hotfix_Delegate1403(TagEnum p0);
    [HotfixDelegate]
    public delegate QuestConfig __Gen_Hotfix_Delegate1404(object p0);
    [HotfixDelegate]
    public delegate Quest __Gen_Hotfix_Delegate1405(object p0, TagEnum p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<Quest> __Gen_Hotfix_Delegate1406(object p0);
    /// <summary>
    /// Shares the leading TagEnum and out EntityController with Delegate1408 but takes two trailing
    /// objects instead of one. Both must assign p2 before returning.
    /// </summary>
    [HotfixDelegate]
    public delegate ConfirmationOverlay __Gen_Hotfix_Delegate1407(object p0, TagEnum p1, out EntityController p2, object p3, object p4);
    [HotfixDelegate]
    public delegate ConfirmationOverlay __Gen_Hotfix_Delegate1408(object p0, TagEnum p1, out EntityController p2, object p3);
    [HotfixDelegate]
    public delegate QuestMgr __Gen_Hotfix_Delegate1409();
    [HotfixDelegate]
    public delegate SpellFactoryHelper __Gen_Hotfix_Delegate141(object p0);
    [HotfixDelegate]
    public delegate QuestObjectiveConfig __Gen_Hotfix_Delegate1410(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<QuestObjectiveConfig> __Gen_Hotfix_Delegate1411(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate QuestPrereqConfig __Gen_Hotfix_Delegate1412(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<QuestPrereqConfig> __Gen_Hotfix_Delegate1413(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ShareQuestConfig> __Gen_Hotfix_Delegate1414(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate ShareQuestConfig __Gen_Hotfix_Delegate1415(BXmlNode p0);
    [HotfixDelegate]
    public delegate Quest __Gen_Hotfix_Delegate1416(object p0);
    /// <summary>
    /// Returns a Dictionary from TagEnum to double; the double values are not limited to whole
    /// numbers.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, double> __Gen_Hotfix_Delegate1417(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1418(object p0, TagEnum p1, double p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<TagEnum, double> __Gen_Hotfix_Delegate1419(object p0, object p1, TagEnum p2);
    [HotfixDelegate]
    public delegate Tag __Gen_Hotfix_Delegate142(object p0);
    [HotfixDelegate]
    public delegate TimedQuestMgr __Gen_Hotfix_Delegate1420();
    [HotfixDelegate]
    public delegate NationConfig __Gen_Hotfix_Delegate1421(TagEnum p0);
    /// <summary>
    /// Groups DisplayAssetConfig entries into a separate List for each string key.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DisplayAssetConfig>> __Gen_Hotfix_Delegate1422(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate NationConfig __Gen_Hotfix_Delegate1423(BXmlNode p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<NationConfig> __Gen_Hotfix_Delegate1424(BXmlNodeIterator p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate1425(object p0);
    /// <summary>
    /// Takes no arguments and returns a SystemNoticeWin, like the other parameterless delegates
    /// above.
    /// </summary>
    [HotfixDelegate]
    public delegate SystemNoticeWin __Gen_Hotfix_Delegate1426();
}
