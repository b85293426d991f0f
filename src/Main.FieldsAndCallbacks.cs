using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public partial class Main : MonoBehaviour
{
    /// <summary>
    /// The ages at which the HUD opens the friend, alliance and elder features.
    /// </summary>
    public enum AGE
    {
        FRIENDS = 2,
        ALLIANCE = 3,
        ELDER = 4,
    }

    private const float SAVE_INTERVAL = 6f;
    private const float SAVE_INTERVAL_FAST = 1f;

    public bool disableCloudChat;
    private bool m_runFromLocalConfig;
    private Dictionary<string, object> m_dataFromServer;
    private bool isInHardReset;
    private bool isInGlobalvarsUpdateCoroutine;
    private bool m_inCombatTest;
    private static string s_mainThreadName;
    private Action m_OnGetSolution;
    private bool wiseHasInited;
    private Stopwatch m_fpsIntervalCounter = new Stopwatch();
    private Action m_collectFPSDataHandle;

    private string playerName
    {
        get { return (player != null && player.id != null) ? player.id.name : null; }
    }

    IEnumerator RepeatInit()
    {
        RepeatInit_c__Iterator14 iterator = new RepeatInit_c__Iterator14();
        iterator.parent = this;
        return iterator;
    }

    IEnumerator RestartDetectionTick()
    {
        RestartDetectionTick_c__Iterator2C iterator = new RestartDetectionTick_c__Iterator2C();
        iterator.parent = this;
        return iterator;
    }

    private IEnumerator LoadPlayer(int id, bool newUser, Dictionary<string, object> data)
    {
        LoadPlayer_c__Iterator26 iterator = new LoadPlayer_c__Iterator26();
        iterator.id = id;
        iterator.newUser = newUser;
        iterator.data = data;
        iterator.parent_id = id;
        iterator.parent_newUser = newUser;
        iterator.parent_data = data;
        iterator.parent = this;
        return iterator;
    }

    private IEnumerator InitLocalization(string filename, bool resetForConfig)
    {
        InitLocalization_c__Iterator23 iterator = new InitLocalization_c__Iterator23();
        iterator.filename = filename;
        iterator.resetForConfig = resetForConfig;
        iterator.parent_filename = filename;
        iterator.parent_resetForConfig = resetForConfig;
        iterator.parent = this;
        return iterator;
    }

    private IEnumerator _DeserializeEntityJSONObjects(PlayerModel pm, object[] entityArray, Action<List<EntityController>> OnComplete)
    {
        nh iterator = new nh();
        iterator.pm = pm;
        iterator.entityArray = entityArray;
        iterator.OnComplete = OnComplete;
        iterator.eur = pm;
        iterator.euq = entityArray;
        iterator.eus = OnComplete;
        return iterator;
    }

    /// <summary>
    /// The step after the Lua version check of the pre-login: the game goes on to its
    /// repeated init.
    /// </summary>
    private void StartCheckRemoteFile()
    {
        StartPreLoadInitGame();
    }

    private void ContinueAuthorizingWithServer()
    {
        SingleLogin();
    }

    private string GetFileUpdatedPath(string fileName)
    {
        return IOUtil.PersistentDataPath + fileName;
    }

    private string GetInitFileURL(string fileName)
    {
        return Application.streamingAssetsPath + Path.DirectorySeparatorChar + fileName;
    }

    /// <summary>
    /// No input is kept across a world rebuild, so there is nothing to recover and the caller
    /// stops the active input.
    /// </summary>
    private bool RecoverCachedData(bool force)
    {
        return false;
    }

    private void OnBundleUpdateConfirmed()
    {
        StartCoroutine(StartDownLoadUnVerfityAssetbundle());
    }

    /// <summary>
    /// Runs on the main thread after _GCINternal, where the engine may drop the assets that the
    /// collection freed.
    /// </summary>
    private static void OnGarbageCollected()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The server's acknowledgements of saved objects need no work on the client.
    /// </summary>
    private void OnInsertEntityComplete()
    {
    }

    private void OnInsertEntitiesOfPlayerComplete()
    {
    }

    private void UpdateGameObjectAccepted()
    {
    }

    private void UpdateGameObjectsOfPlayerAccepted()
    {
    }

    private void InitSoundsSFX()
    {
        AudioClipModel.Initialize();
    }

    /// <summary>
    /// Speech lines are played as effect clips (AudioMgr.SoundType.FX), so the clip models that
    /// InitSoundsSFX loads cover them.
    /// </summary>
    private void InitSoundsSpeech()
    {
    }

    private void InitGameRecorder()
    {
        m_fpsIntervalCounter.Reset();
    }

    private void CollectFPSData()
    {
        DBG.Log("FPS " + ScalabilityMgr.GetFPS().ToString("F1") + " after " + m_fpsIntervalCounter.Elapsed.TotalSeconds.ToString("F0") + " s");
    }

    private void InvogingDetect()
    {
        if (m_collectFPSDataHandle != null)
        {
            m_collectFPSDataHandle();
        }
    }

    /// <summary>
    /// After workers were freed with gems, the HUD shows the new worker and gem counts.
    /// </summary>
    public void SKUClaimWorkersReturnToGame()
    {
        updateHud(pm);
    }

    private void FocusOnBuildingSimple()
    {
        List<EntityController> townHalls = tagQuery.Get(TagEnum.town_hall);
        if (townHalls.Count > 0)
        {
            Util.LookAt(townHalls[0]);
        }
    }

    private void OnEntityCreated(bool addToSimulation, EntityController ec)
    {
    }

    /// <summary>
    /// Connected longer than GlobalVars.AFK_TIME_MILLIS since the login (or the last captcha);
    /// firstConnectedLoginTime is -1 while a captcha is pending.
    /// </summary>
    private bool HasBeenAfkForTooLong()
    {
        return GlobalVars.firstConnectedLoginTime > 0 && GetUnwarpedTimeMilliseconds() - GlobalVars.firstConnectedLoginTime > GlobalVars.AFK_TIME_MILLIS;
    }

    private RailStep FTUE_MainMenuFlow()
    {
        return RailsMgr.Instance.IsEnabled() ? RailsMgr.Instance.CurrentStep() : null;
    }

    private bool FTUE_TutorialExists()
    {
        return pm != null && pm.IsInFTUE();
    }

    /// <summary>
    /// Goes back home after the server let an idle session go before the idle popup was
    /// confirmed: the same soft reset as after a confirm.
    /// </summary>
    private void DoGob(Hashtable parameters)
    {
        SoftReset();
    }

    /// <summary>
    /// Logs this device's account out on the server; OnComplete gets whether the server accepted.
    /// </summary>
    public void Logout(Action<bool> OnComplete)
    {
        GetServer().LogoutAccount(delegate(int status)
        {
            OnComplete(status == ServerNXMREST.OK);
        });
    }
}
