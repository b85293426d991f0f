/*
 * Loads a defending player's battle snapshot and ends a raging battle once the player has no
 * troops left. It also runs one slot in the battle preparation list that shows a blessing, tactic
 * or troop. In the nested fz.ctn, a snapshot dictionary fills the defender model, the knapsack
 * goods and the world object data. It then moves the loading bar to the object step and starts the
 * defenderPlayerModelReady coroutine. In BattlePrepSlotController, an Enable method fills the
 * slot, an Init method wires the info button to the matching info window, and an Update method
 * redraws only what changed. Each method first checks a static XLua delegate and, when one is set,
 * hands it the call in place of the C# body.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class BattleMgr {
    private sealed partial class fz {
        /// <summary>
        /// Takes the result of the blob load. A null snapshot aborts to home. A reset in progress,
        /// or a missing player or world key, only logs. Only a complete snapshot goes on to fill
        /// the battle config and start the next loading step.
        /// </summary>
        internal void ctn(Dictionary<string, object> snapshotData)
        {
            // The blob step is finished here so the loading bar is closed before leaving the
            // battle.
            if (snapshotData == null)
            {
                WinMgr.GetInstance().FinishLoadingBarStep("battle_load_blob");
                Main.GetInstance().GoHomeFromBattle();
            }
            else
            {
                // A reset, or a missing key, only logs. No loading step is finished and no
                // coroutine starts in these three branches.
                if (GlobalVars.isResetting)
                {
                    DBG.Log("RESETTING DURING BLOB LOAD", DBG.LogSeverity.SEVERE);
                }
                else if (!snapshotData.ContainsKey("model_blob_snapshot"))
                {
                    DBG.Log("Empty snapshot player blob data", DBG.LogSeverity.SEVERE);
                }
                else if (!snapshotData.ContainsKey("objects_blob_snapshot"))
                {
                    DBG.Log("Empty snapshot world blob data", DBG.LogSeverity.SEVERE);
                }
                else
                {
                    Dictionary<string, object> modelBlob = snapshotData["model_blob_snapshot"] as Dictionary<string, object>;
                    // The objects snapshot is wrapped under a "data" key, giving worldData = {
                    // "data": objectsSnapshot }, which is then stored as worldObjectData.
                    Dictionary<string, object> worldData = new Dictionary<string, object>();
                    worldData.Add("data", snapshotData["objects_blob_snapshot"] as Dictionary<string, object>);
                    this.ctm.m_battleConfig.defenderModel.LoadData(modelBlob);
                    Dictionary<string, object> blob = snapshotData["knapsack_blob_snapshot"] as Dictionary<string, object>;
                    // The second argument is true only when ctl.targetID differs from the local
                    // player's pm id.
                    KnapsackGoodsDataManager.Instance.ReadObject(blob, this.ctl.targetID.id != Main.GetInstance().pm.id.id);
                    // This runs after LoadData, so the id from playerBeingAttackedId replaces any
                    // id the model blob carried.
                    this.ctm.m_battleConfig.defenderModel.id.id = this.playerBeingAttackedId.id;
                    // Donated world war defenders are applied only when the battle is not a visit.
                    if (!this.ctm.m_battleConfig.isVisiting)
                    {
                        WorldWarDotData badGuyDot = Main.GetInstance().worldWarMgr.GetBadGuyDot(this.playerBeingAttackedId.id);
                        this.ctm.m_battleConfig.defenderModel.WorldWarSetDonatedDefenders(badGuyDot.currentDonatedTroops);
                    }
                    // The ready flag and the attacked-player fields are all set before the
                    // coroutine starts, so the coroutine sees a filled config.
                    this.ctm.m_defenderPlayerModelReady = true;
                    this.ctm.m_battleConfig.worldObjectData = worldData;
                    this.ctm.playerAttack = true;
                    this.ctm.m_playerBeingAttackedStatusModel = this.ctm.m_battleConfig.defenderStatusModel;
                    this.ctm.m_playerBeingAttackedModel = this.ctm.m_battleConfig.defenderModel;
                    this.ctm.m_name = this.ctm.m_playerBeingAttackedModel.GetPlayerID().name;
                    this.ctm.m_mapId = this.ctm.m_playerBeingAttackedModel.GetPlayerID().id.ToString();
                    this.ctm.m_age = this.ctm.m_battleConfig.defenderModel.GetAge();
                    this.ctm.m_nation = this.ctm.m_battleConfig.defenderModel.GetNation();
                    // The steps run in this order: close the blob step, open the object step with
                    // a weight of 2, then start the coroutine.
                    WinMgr.GetInstance().FinishLoadingBarStep("battle_load_blob");
                    WinMgr.GetInstance().StartLoadingBarStep("battle_load_objects", 2f);
                    Main.GetInstance().StartCoroutine(this.ctm.defenderPlayerModelReady());
                }
            }
        }
    }

    private struct ResourceStats
    {
        public int startingAmount;
        public int lastAmount;
        public int currentAmount;
    }
    private sealed class gb
    {
        internal List<EntityController> troops;
        internal BattleMgr cto;

        /// <summary>
        /// Clears the checking flag on every call, whether or not the battle is still raging. Only
        /// while it rages does it query the player troops, which are kept in the troops field.
        /// </summary>
        internal void ctp()
        {
            this.cto.m_checkingForAllTroopsExhausted = false;
            if (this.cto.m_isBattleRaging)
            {
                this.troops = Main.GetInstance().tagQuery.Get(TagEnum.player_troop);
                // An empty troop list sets the victory screen flag and stops the battle, so later
                // calls change nothing but the checking flag.
                if (this.troops.Count == 0)
                {
                    this.cto.m_shouldGoToBattleVictoryScreen = true;
                    this.cto.m_isBattleRaging = false;
                }
            }
        }
    }}

/// <summary>
/// A slot holds the last type, level, count and nation it was given. m_enabled decides whether the
/// update methods and info clicks act on that state.
/// </summary>
public class BattlePrepSlotController : MonoBehaviour {
    public GameObject infoButton;
    public UISprite sprite;
    public UILabel countLabel;
    public UISprite textBacking;

    /// <summary>
    /// Clear sets this to TagEnum.NULL.
    /// </summary>
    TagEnum m_type;
    TagEnum m_nation;

    int m_level;
    int m_count;
    /// <summary>
    /// Set true by every Enable method and false by Clear.
    /// </summary>
    bool m_enabled;

    public BattlePrepSlotController()
    {
        // The constructor only forwards to the XLua delegate when one is set.
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Clear;
    static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_EnableBlessing;
    static XLua.__Gen_Hotfix_Delegate248 __Hitfix0_EnableTactic;
    static XLua.__Gen_Hotfix_Delegate961 __Hitfix0_EnableTroop;
    static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetLevel;
    static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetNation;
    static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetObjectType;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitBlessing;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitTactic;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitTroop;
    static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SetScrollView;
    static XLua.__Gen_Hotfix_Delegate14 __Hitfix0_UpdateTacticUI;
    static XLua.__Gen_Hotfix_Delegate14 __Hitfix0_UpdateTroopUI;
    /// <summary>
    /// Hides the sprite, the count label and its backing, and disables the slot. m_level, m_count
    /// and m_nation keep their old values, so the getters still return them.
    /// </summary>
    public void Clear()
    {
        if (__Hitfix0_Clear != null) {
            __Hitfix0_Clear(this);
            return;
        }
        sprite.gameObject.SetActive(false);
        countLabel.gameObject.SetActive(false);
        textBacking.gameObject.SetActive(false);
        m_type = TagEnum.NULL;
        m_enabled = false;
    }

    /// <summary>
    /// Blessings show no count, and their level and count fields are left as they were.
    /// </summary>
    public void EnableBlessing(TagEnum type)
    {
        if (__Hitfix0_EnableBlessing != null) {
            __Hitfix0_EnableBlessing(this, type);
            return;
        }
        m_type = type;
        sprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(m_type));
        // Every sprite change in this class is followed by this call with 0.9.
        WinMgr.MakePixelPerfectTimesPercent(sprite, 0.9f);
        sprite.gameObject.SetActive(true);
        countLabel.gameObject.SetActive(false);
        textBacking.gameObject.SetActive(false);
        m_enabled = true;
    }

    public void EnableTactic(TagEnum type, int level, int count)
    {
        if (__Hitfix0_EnableTactic != null) {
            __Hitfix0_EnableTactic(this, type, level, count);
            return;
        }
        m_type = type;
        m_level = level;
        m_count = count;
        string spriteName = Util.GetSpellSpriteName(m_type, m_level);
        sprite.SetUISpriteNameUsingXmlId(spriteName);
        WinMgr.MakePixelPerfectTimesPercent(sprite, 0.9f);
        sprite.gameObject.SetActive(true);
        // The label reads "[x]" followed by the count, so a count of 12 gives "[x]12".
        countLabel.text = "[x]" + m_count.ToString();
        countLabel.gameObject.SetActive(true);
        textBacking.gameObject.SetActive(true);
        m_enabled = true;
    }

    public void EnableTroop(TagEnum type, TagEnum nation, int level, int count)
    {
        if (__Hitfix0_EnableTroop != null) {
            __Hitfix0_EnableTroop(this, type, nation, level, count);
            return;
        }
        m_type = type;
        m_level = level;
        m_count = count;
        m_nation = nation;
        string spriteName = Util.GetUnitSpriteName(m_type, m_level, Tag.GetStringFromTag(m_nation));
        sprite.SetUISpriteNameUsingXmlId(spriteName);
        WinMgr.MakePixelPerfectTimesPercent(sprite, 0.9f);
        sprite.gameObject.SetActive(true);
        // When the troop's config type is general, the count label and its backing stay hidden.
        if (TroopConfig.Get(m_type).type != TagEnum.general) {
            countLabel.gameObject.SetActive(true);
            textBacking.gameObject.SetActive(true);
            countLabel.text = "[x]" + m_count.ToString();
        }
        else {
            countLabel.gameObject.SetActive(false);
            textBacking.gameObject.SetActive(false);
        }
        m_enabled = true;
    }

    public int GetLevel()
    {
        if (__Hitfix0_GetLevel != null) {
            return __Hitfix0_GetLevel(this);
        }
        return m_level;
    }

    public TagEnum GetNation()
    {
        if (__Hitfix0_GetNation != null) {
            return __Hitfix0_GetNation(this);
        }
        return m_nation;
    }

    public TagEnum GetObjectType()
    {
        if (__Hitfix0_GetObjectType != null) {
            return __Hitfix0_GetObjectType(this);
        }
        return m_type;
    }

    /// <summary>
    /// Each Init call adds one more click handler, so calling it twice opens the info window twice
    /// per click.
    /// </summary>
    public void InitBlessing()
    {
        if (__Hitfix0_InitBlessing != null) {
            __Hitfix0_InitBlessing(this);
            return;
        }
        UIEventListener listener = UIEventListener.Get(infoButton);
        listener.onClick += OnInfoWinRequested;
    }

    public void InitTactic()
    {
        if (__Hitfix0_InitTactic != null) {
            __Hitfix0_InitTactic(this);
            return;
        }
        UIEventListener listener = UIEventListener.Get(infoButton);
        listener.onClick += OnSpellRequested;
    }

    public void InitTroop()
    {
        if (__Hitfix0_InitTroop != null) {
            __Hitfix0_InitTroop(this);
            return;
        }
        UIEventListener listener = UIEventListener.Get(infoButton);
        listener.onClick += OnTroopRequested;
    }

    public void SetScrollView(UIScrollView sv)
    {
        if (__Hitfix0_SetScrollView != null) {
            __Hitfix0_SetScrollView(this, sv);
            return;
        }
        // Needs a UIDragScrollView component on the same GameObject as this slot.
        GetComponent<UIDragScrollView>().scrollView = sv;
    }

    /// <summary>
    /// Does nothing on a disabled slot. It rebuilds the sprite only when the level changed and
    /// rewrites the label only when the count changed. For example, going from level 2, count 5 to
    /// level 2, count 4 only relabels the slot to "[x]4".
    /// </summary>
    public void UpdateTacticUI(int level, int count)
    {
        if (__Hitfix0_UpdateTacticUI != null) {
            __Hitfix0_UpdateTacticUI(this, level, count);
            return;
        }
        if (m_enabled) {
            if (m_level != level) {
                m_level = level;
                string spriteName = Util.GetSpellSpriteName(m_type, m_level);
                sprite.SetUISpriteNameUsingXmlId(spriteName);
                WinMgr.MakePixelPerfectTimesPercent(sprite, 0.9f);
            }

            if (m_count != count) {
                m_count = count;
                countLabel.text = "[x]" + m_count.ToString();
            }
        }
    }

    /// <summary>
    /// Works like UpdateTacticUI but uses the unit sprite with the stored nation. There is no
    /// general check, so a general's hidden label still gets new text.
    /// </summary>
    public void UpdateTroopUI(int level, int count)
    {
        if (__Hitfix0_UpdateTroopUI != null) {
            __Hitfix0_UpdateTroopUI(this, level, count);
            return;
        }
        if (m_enabled) {
            if (m_level != level) {
                m_level = level;

                string spriteName = Util.GetUnitSpriteName(m_type, m_level, Tag.GetStringFromTag(m_nation));
                sprite.SetUISpriteNameUsingXmlId(spriteName);
                WinMgr.MakePixelPerfectTimesPercent(sprite, 0.9f);
            }

            if (m_count != count) {
                m_count = count;
                countLabel.text = "[x]" + m_count.ToString();
            }
        }
    }
    static XLua.__Gen_Hotfix_Delegate17 ctq;
    /// <summary>
    /// The click handlers ignore clicks while the slot is disabled, for example after Clear.
    /// </summary>
    void OnInfoWinRequested(GameObject go)
    {
        if (ctq != null) {
            ctq(this, go);
            return;
        }
        if (m_enabled)
            WinMgr.GetInstance().ShowBlessingInfoWin(m_type);
    }
    static XLua.__Gen_Hotfix_Delegate17 ctr;
    void OnSpellRequested(GameObject go)
    {
        if (ctr != null) {
            ctr(this, go);
            return;
        }
        if (m_enabled)
            WinMgr.GetInstance().ShowSpellInfoWin(m_type, m_level);
    }
    static XLua.__Gen_Hotfix_Delegate17 cts;
    void OnTroopRequested(GameObject go)
    {
        if (cts != null) {
            cts(this, go);
            return;
        }
        // Passes the TroopConfig entry for the stored type, together with the stored level and
        // nation.
        if (m_enabled)
            WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), m_level, m_nation);
    }
}
