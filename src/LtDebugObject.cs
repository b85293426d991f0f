/*
 * Collects developer tools for a running game in one component that is kept across scene loads and
 * reached through the static Instance. Inspector fields feed the actions: the enum selections
 * choose which entity the context-menu spawners create, objKey names the server object to delete,
 * and flags switch on asset-bundle recording and spell logging. Update keeps an armory stat raised
 * while closeArmoryFtue is set and adds a chosen stat when Q is pressed. Static helpers write text
 * files under PrintLog and measure directory sizes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class LtDebugObject : MonoBehaviour
{
    /// <summary>
    /// Member names are converted to TagEnum with Enum.Parse in BuildByEntityName, so each one must
    /// match a TagEnum member exactly or the parse throws.
    /// </summary>
    public enum EntityName
    {
        event_ninja_camp,       //忍者
        event_elephant_stable,  //hutici
        event_french_consulate, //法国
        event_genghiskhan_building,  //蒙古
    }

    /// <summary>
    /// 祝福类Entity
    /// </summary>
    public enum Blessing
    {
        /// <summary>
        /// Parsed into TagEnum by CreateBlessingByEntityId, so the same exact-name rule applies.
        /// </summary>
        event_boost_turkey,         // 感恩节祝福
        boost_freeunderfifteen,     // 低于15级建筑免费
        boost_industrial,           // 工业6月祝福
        boost_world,                // 世界11月祝福
    }

    /// <summary>
    /// Parsed into TagEnum by TestInfo1, so each name must match a TagEnum member.
    /// </summary>
    public enum Animals
    {
        boar, bear, GoodyRuins3, GoodyObelisk, event_diamond_mine,
    }
    
    const int MAXLENGTH = 50000;

    public bool closeArmoryFtue = false;

    /// <summary>
    /// Set by Awake. If several instances exist, the last one to wake wins.
    /// </summary>
    static public LtDebugObject Instance;

    [Tooltip("新的聊天服务器URL")]
    [SerializeField]
    public bool UseNewChatURL = true;

    [Tooltip("开启记录使用到的assetbundle功能")]
    [SerializeField]
    public bool usedAssetbundle = false;

    public bool PrintSpellLog = false;

    /// <summary>
    /// Used as a set of bundle names: the values stay empty, addRecord skips duplicates, and
    /// PrintUsedAssetbundle writes only the keys.
    /// </summary>
    public Dictionary<string, string> recordasset = new Dictionary<string, string>();

    //是否使用设定的deviceID，Editor模式下可开启
    public bool useDebugDeviceID = false;
    //设定的deviceID
    public string deviceID = "123456789";

    //是否显示app信息
    public bool showInfo = false;
    //app信息
    private string infoString = string.Empty;
    //渠道显示的样式
    private GUIStyle titleStyle2 = new GUIStyle();

    /// <summary>
    /// tech is parsed with Tag.GetTagFromString, and num6 is the amount added to that tag when Q is
    /// pressed.
    /// </summary>
    public string tech;
    public int num6;

    private bool firstInit = true;

    [SerializeField]
    [Tooltip("需要删除的object键值")]
    public string objKey = "-1";

    public string m_source;

    public EntityName entityName = EntityName.event_elephant_stable;
    public Blessing blessEntityName = Blessing.event_boost_turkey;

    public Animals animal = Animals.bear;

    void Awake()
    {
        Instance = this;
        // Keeps this object alive across scene loads so that Instance stays valid.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// add records of asset bundle
    /// </summary>
    /// <param name="str"></param>
    public void addRecord(string str)
    {
        // Records only while usedAssetbundle is on. A name seen before is ignored, so each bundle
        // appears once in the output.
        if (usedAssetbundle && !recordasset.ContainsKey(str))
        {
            recordasset.Add(str, string.Empty);
        }
    }

    /// <summary>
    /// 把版本的字符串转换为整型
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    private int GetVersionInt(string version)
    {
        var arr = version.Split('.');
        if (arr.Length < 4)
        {
            return -1;
        }
        var versionArray = arr;
        int bigVersion = int.Parse(versionArray[0]) * 1000000;
        int middleVersion = int.Parse(versionArray[1]) * 1000;
        int smallVersion = int.Parse(versionArray[2]) * 1;

        return bigVersion + middleVersion + smallVersion;
    }

    /// <summary>
    /// 把整型的版本转成字符串
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    private string GetVersionString(int version)
    {
        // Reverses GetVersionInt: 1002003 gives 1, then (1002003 - 1000000)/1000 = 2, then 1002003
        // - 1000000 - 2000 = 3, so "1.2.3". The fourth part is not restored.
        int bigVersion = version / 1000000;
        int middleVersion = (version - bigVersion * 1000000) / 1000;
        int smallVersion = version - bigVersion * 1000000 - middleVersion * 1000;

        return string.Format("{0}.{1}.{2}", bigVersion, middleVersion, smallVersion);
    }

    void Update()
    {
        // While closeArmoryFtue is set and the stat total is below 1, this adds 1 to the stat. The
        // null checks let it run before Main and its pm exist.
        if (Main.GetInstance() != null && Main.GetInstance().pm != null && Main.GetInstance().pm.GetTotalStat(TagEnum.ftue_research_aromory_stat) < 1 &&
            closeArmoryFtue)
        {
            Main.GetInstance().pm.SimAdd(TagEnum.ftue_research_aromory_stat, 1);

        }

        if(Input.GetKeyDown(KeyCode.Q))
        {
            // Adds num6 of the tag named by tech through AddNonPersistent, then logs the
            // ReachPayLevel pref and the new total.
            TagEnum tag = Tag.GetTagFromString(this.tech);
            Main.GetInstance().pm.AddNonPersistent(tag, this.num6);
            Debug.LogError("ReachPayLevel: " + PlayerPrefs.GetInt("ReachPayLevel")); 
            Debug.Log(Main.GetInstance().pm.GetTotalStat(tag));
        }
    }

    /// <summary>
    /// 记录使用到的技能
    /// </summary>
    /// <param name="heroTag"></param>
    /// <param name="msg"></param>
    public void LogSpell(TagEnum heroTag, string msg)
    {
        if (PrintSpellLog == false)
        {
            return;
        }

        // Only heroes whose troop type is general are logged; other tags are dropped even when
        // logging is on.
        if (TroopConfig.GetType(heroTag) == TagEnum.general)
        {
            string _log = "技能测试：" + heroTag+ " " + msg;
            Debug.Log(_log);
        }
    }

    /// <summary>
    ///  记录技能信息
    /// </summary>
    /// <param name="msg"></param>
    public void LogSpell(string msg) {
        if (PrintSpellLog == false)
        {
            return;
        }

        string _log = "技能测试： " + msg;
        Debug.Log(_log);
    }

    public static void PrintToFile(string str, string name)
    {
        string _log = str;

        // FileMode.Create overwrites an existing file of the same name. The path is logged before
        // writing.
        FileStream stream = new FileStream(IOUtil.GetLocalFilePath(name + ".txt", "PrintLog"), FileMode.Create);
        Debug.Log("------------------- : " + IOUtil.GetLocalFilePath(name + ".txt", "PrintLog") );
        var sw = new StreamWriter(stream);
        sw.Write(_log);
        sw.Flush();
        sw.Close();
        stream.Close();
    }

    public static void PrintToLogFile(string _log, string fileName)
    {
    }

    [ContextMenu("记录使用过的assetbundle")]
    public void PrintUsedAssetbundle()
    {
        // Writes each recorded bundle name on its own line, replacing any earlier
        // UsedAssetbundle.txt. The order follows the dictionary's enumeration.
        FileStream stream = new FileStream(IOUtil.GetLocalFilePath("UsedAssetbundle.txt", "PrintLog"), FileMode.Create);
        var sw = new StreamWriter(stream);
        foreach (var v in this.recordasset)
        {
            sw.Write(v.Key);
            sw.Write("\n");
        }
        sw.Flush();
        sw.Close();
        stream.Close();
    }

    /// <summary>
    /// 删除object
    /// </summary>
    [ContextMenu("删除object")]
    public void DeleteObjects()
    {
        // The default "-1" is not empty, so it passes this check and is sent as the key.
        if (string.IsNullOrEmpty(objKey))
            return;

        var server = Main.GetInstance().GetServer();
        var id = Main.GetInstance().player.id.id;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("playerId", id);
        param.Add("action", "delete");
        param.Add("blobKey", objKey);
        param.Add("blobType", "object");

        // Queues a delete of the object blob for the current player in the CHANGE batch, then
        // calls FlushBatch. The callback only logs.
        server.AddBatchedBlobAction(param, () => { Debug.Log("删除成功，请立即重进游戏"); }, ServerNXMREST.BatchType.CHANGE);
        server.FlushBatch(ServerNXMREST.BatchType.NONE);
    }

    [ContextMenu("清除PlayerPrefs")]
    public void ClearAllPrefs()
    {
        // Removes every saved preference, including the ReachPayLevel value that Update reads.
        PlayerPrefs.DeleteAll();
    }

    public static long GetDirectoryLength(string dirPath)
    {
        // Sums file sizes in bytes. A missing path counts as 0, and each subdirectory is measured
        // by calling this method again on its full path.
        if (!Directory.Exists(dirPath))
            return 0;

        long size = 0;
        DirectoryInfo dir = new DirectoryInfo(dirPath);

        FileInfo[] fileInfo = dir.GetFiles();
        foreach (FileInfo f in fileInfo)
        {
            size += f.Length;
        }

        DirectoryInfo[] allDir = dir.GetDirectories();

        if (allDir.Length > 0)
        {
            for (int i = 0; i < allDir.Length; i++)
            {
                size += GetDirectoryLength(allDir[i].FullName);
            }
        }
        return size;
    }

    [ContextMenu("记录当前玩家存档")]
    public void RecordData()
    {
    }
   
    [ContextMenu("下线")]
    public void LeaveGame()
    {
        // Uses the inspector deviceID when useDebugDeviceID is on, otherwise the platform's device
        // ID.
        Main.GetInstance().GetServer().SendLeave(useDebugDeviceID ? deviceID : PlatformInterface.Instance.GetDeviceID(), (data) => { Debug.Log("leave success"); });
    }

    

    private void OnGUI()
    {
        // infoString stays empty until InitInfoServer runs, so the label is blank before then.
        if(GlobalVars.showBuildInfo)
        {
            GUILayout.Label(infoString, titleStyle2);
        }
    }
    /// <summary>
    /// 解码UTF-8格式的数据
    /// </summary>
    [ContextMenu("使用UTF8解码")]
    public void DecodeUTF8Source()
    {
        // Decodes m_source with EncodingUTF8.Decode and logs the result at error level. An empty
        // source logs a notice instead.
        if (m_source != string.Empty)
        {
            Debug.LogError("解码后的信息=" + EncodingUTF8.Decode(m_source));
        }
        else
        {
            Debug.LogError("资源信息为空");
        }
    }

    [ContextMenu("快速完成科技研究")]
    public void QuickTechnology()
    {
        EquipmentSystem.EquipmentManger.TechnologyTest();
    }

    #region Test

    [ContextMenu("Building By Entity")]
    public void BuildByEntityName()
    {
        // Spawn flow: build the entity from config, find a placeable spot near the camera's iso
        // position, force it there, insert it, complete the purchase and post the
        // purchased-building message.
        TagEnum entityTag = (TagEnum)Enum.Parse(typeof(TagEnum), entityName.ToString());
        Vector3 finalPosition;
        EntityController controller = GameObjectFactory.CreateEntityByConfig(entityTag, Main.GetInstance().pm);
        Util.FindCanPlaceSpot(controller, out finalPosition, Util.GetCameraIsoPosition()); 
		controller.ForcePosition(finalPosition);
		Main.GetInstance().InsertEntity(controller);
		controller.OnCompletePurchase(false, 0, true, 0, false);
		GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), controller.GetDisplayName()));
    }

    [ContextMenu("NinJa")]
    public void TestInitNinJa()
    {
        // InitList may return a full camp or null. With no camp nothing is spawned, but the player
        // state is still saved.
        EntityController entity = InitList();
        if (entity != null)
        {
            EntityController event_ninja_path = Main.GetInstance().tagQuery.GetOne(TagEnum.event_ninja_camp);
            if(event_ninja_path == null)
            {
                // Falls back to the emissary spawn point when no ninja camp exists. The chosen
                // entity is passed to AddTroopToSimulation with the MOVE formation.
                event_ninja_path = Main.GetInstance().tagQuery.GetOne(TagEnum.emissary_spawn_point);
            }
            Util.AddTroopToSimulation(entity, TagEnum.event_ninja, TroopCampHelper.MethodToFormation.MOVE, true, event_ninja_path);
            Main.GetInstance().UpdateEntity(entity);
        }
        Main.GetInstance().SavePlayerState();
    }
    private EntityController InitList()
    {
        // Returns the first mercenary camp with room for one more troop. If none has room, it
        // returns the last camp visited, and null when there are no camps.
        IList<EntityController> entities = Main.GetInstance().tagQuery.Get(TagEnum.mercenary_camp);
        EntityController entity = null;
        foreach (EntityController contr in entities)
        {
            entity = contr;
            if (entity.GetTroopCapacity() >= (entity.GetTroopCount() + 1))
            {
                return entity;
            }
        }
        return entity;
    }

    [ContextMenu("Add blessing")]
    public void CreateBlessingByEntityId()
    {
        // Follows the same spawn flow as BuildByEntityName, using the Blessing selection.
        TagEnum entityTag = (TagEnum)Enum.Parse(typeof(TagEnum), blessEntityName.ToString());
        Vector3 finalPosition;
        EntityController controller = GameObjectFactory.CreateEntityByConfig(entityTag, Main.GetInstance().pm);
        Util.FindCanPlaceSpot(controller, out finalPosition, Util.GetCameraIsoPosition());
        controller.ForcePosition(finalPosition);
        Main.GetInstance().InsertEntity(controller);
        controller.OnCompletePurchase(false, 0, true, 0, false);
        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), controller.GetDisplayName()));
    }


    [ContextMenu("Add New Animals and Mine")]
    public void TestInfo1()
    {
        Vector3 finalPosition;
        // Unlike the other spawners, this marks the position safe for persistence and adds the
        // entity to the simulation before inserting it. It does not call OnCompletePurchase or
        // post a message.
        TagEnum entityTag = (TagEnum)Enum.Parse(typeof(TagEnum), animal.ToString());

        EntityController controller = GameObjectFactory.CreateEntityByConfig(entityTag, Main.GetInstance().pm);
        Util.FindCanPlaceSpot(controller, out finalPosition, Util.GetCameraIsoPosition());
        controller.ForcePosition(finalPosition);
        controller.isobody.MarkPositionSafeForPersistence();

        Main.GetInstance().AddToSimulation(controller);
        Main.GetInstance().InsertEntity(controller);
        Main.GetInstance().UpdateEntity(controller);
    }
    #endregion


    public void InitInfoServer()
    {
        // Fills the build-info label with the channel ID and the configured notice and logic
        // server types, and sets its text colour to yellow.
        infoString = string.Format(" 渠道：{0}  公告服:{1}  逻辑服：{2}", SingletonMono<SDK>.Instance.getChannelID(), PackageConfig.instance.noticeServerType, PackageConfig.instance.serverType);
        titleStyle2.normal.textColor = new Color(1f, 1f, 0f, 1f);
    }
}
