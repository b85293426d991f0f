/*
 * Shows a hero's current and next rank, and performs the rank-up. UpdateUI fills the labels, stage
 * sprites, stat bars and cost line from TroopConfig and the player model, and switches layout when
 * the hero is at max stage. The stage-up button runs OnStageUp. OnStageUp checks the hero and its
 * config, then asks the parent to confirm the cost. Its callback spends the resource, raises the
 * stage, saves, refreshes the parent and fills the finish popup. Stat cells for the property grid
 * are pooled and destroyed on disable, while popup cells are rebuilt for each rank-up. Init must
 * run first to wire the buttons and create the caches.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroStageUpWin : MonoBehaviour
{
    HerosWinController parent;

    public UILabel nowLabel;
    public UILabel afterLabel;


    public UISprite stageNowSp;
    public UISprite NextStageSp;

    public UILabel propertyNameNow;
    public UILabel propertyNameAfter;
    public UILabel propertyNow;           
    public UILabel propertyAfter;

    public UILabel needMaterial;
    public UISprite needMaterialIcon;
    public UILabel needLevel;


    public GameObject btnStageUp;
    public UILabel stageUpLab;

    public UISprite arrowSp;
    public GameObject nextStageRoot;
    public UILabel maxStageTip;
    public UILabel pleaseUnlockTip;
    //升阶成功窗口
    public GameObject stageUpFinishWin;
    public UILabel stageUpLabTitle;
    public UISprite stageIcon;
    public UILabel stageUpRewardLab;
    public GameObject stageUpFinishWinOkBtn;
    public UILabel stageUpFinishWinOkBtnLab;
    //some property  
    public UIPanel nowStagePropertyPan;
    public UIPanel nextStagePropertyPan;
    public UIScrollView nowStagePropertyScro;
    public UIScrollView nextStagePropertyScro;
    public UIGrid nowStageProperty;
    public UIGrid nextStageProperty;

    /// <summary>
    /// Pooled stat cells for nowStageProperty. SetTroopNode grows this list, and OnDisable destroys
    /// and clears it.
    /// </summary>
    List<InfoBarController> slotCache1;
    List<InfoBarController> slotCache2;

    public UIGrid stageUpGrid;

    public UILabel stageLab1;
    public UILabel stageLab2;

    /// <summary>
    /// Clip region (centre x, centre y, width, height) and left icon position used while the hero
    /// can still rank up. At max stage the Max values replace them, and the region height grows
    /// from 298 to 456 because nextStageRoot is hidden.
    /// </summary>
    public Vector4 unMaxPanelRegion = new Vector4(369,128,710,298);
    public Vector3 unMaxLeftIconPosition = new Vector3(-46,191,0);
    public Vector3 unMaxRightIconPosition;
    public Vector4 MaxPanelRegion = new Vector4(362 ,49,710,456);
    public Vector3 MaxLeftIconPosition = new Vector3(78,191,0);

    public StageUpfinishEffect stageUpFinishEffect;

    public void Init(HerosWinController _parent)
    {
        this.parent = _parent;
        UIEventListener.Get(btnStageUp).onClick = OnStageUp;
        UIEventListener.Get(stageUpFinishWinOkBtn).onClick = (obj) =>
        {
            HideStageUpWin();
        };

        slotCache1 = new List<InfoBarController>();
        slotCache2 = new List<InfoBarController>();
    }

    public void Reset()
    {
        HideStageUpWin();
    }

    public void UpdateUI()
    {
        // At stage 3 these labels read the localized prefix followed by 3 and 4.
        nowLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_now_level") + parent.CurrentHero.Stage;
        afterLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_next_level") + (parent.CurrentHero.Stage+1);

        // This flag picks the panel region and icon position. It also decides whether the max tip
        // or the cost, icon and next-stage root are shown.
        bool isMaxStage = parent.CurrentHero.Stage >= TroopConfig.GetMaxStage(parent.CurrentHero.HeroName);
        if(!isMaxStage)
        {
            nowStagePropertyScro.panel.baseClipRegion = unMaxPanelRegion;
            stageNowSp.transform.parent.localPosition = unMaxLeftIconPosition;
        }else
        {
            nowStagePropertyScro.panel.baseClipRegion = MaxPanelRegion;
            stageNowSp.transform.parent.localPosition = MaxLeftIconPosition;
        }
        SetTroopNode(nowStageProperty, parent.CurrentHero.Stage, parent.CurrentHero.Level,slotCache1);
        maxStageTip.gameObject.SetActive(isMaxStage);
        maxStageTip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_stage_max");
        needMaterial.gameObject.SetActive(!isMaxStage);
        needMaterialIcon.gameObject.SetActive(!isMaxStage);
        nextStageRoot.gameObject.SetActive(!isMaxStage);
        // A stage of 0 is displayed as stage 1. For a new hero the next-stage sprite, label and
        // cost config are therefore those of stage 2.
        int NowStage = parent.CurrentHero.Stage == 0 ? 1 : parent.CurrentHero.Stage;
        // The required level is shown only for heroes that are not locked.
        needLevel.gameObject.SetActive(!parent.CurrentHero.IsHeroLock);
        //now
        Util.SetStageSprite(stageNowSp, NowStage == 0 ? 1 : NowStage);
        if (stageLab1 != null && NowStage > 0)
            stageLab1.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(string.Concat("hero_stage_", NowStage));
        //after
        Util.SetStageSprite(NextStageSp, NowStage + 1);
        if (stageLab2 != null && !isMaxStage)
            stageLab2.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(string.Concat("hero_stage_", NowStage+1));

        // This config, looked up with the player's nation, supplies the cost type and amount. If
        // it is null, the cost label and icon keep their previous contents.
        TroopStageConfig stageConfig = TroopConfig.GetStageConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), NowStage + 1);
        if (stageConfig != null)
        {
            RefreshNeedMaterialLab(stageConfig);
            if (Main.gameConfig.uiImages.ContainsKey(stageConfig.stageUpCostType.ToString()))
            {
                needMaterialIcon.SetUISpriteNameUsingXmlId(stageConfig.stageUpCostType.ToString(), false);
            }
        }
        // The handler is reassigned on every UpdateUI call, so a click opens the trade-good info
        // for the latest cost type.
        UIEventListener.Get(needMaterialIcon.gameObject).onClick = (GameObject obj) =>
        {
            WinMgr.GetInstance().ShowTradeGoodInforWin(stageConfig.stageUpCostType);            
        };
        stageUpLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_stageup_tittle");
        stageUpGrid.gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes the cost as owned / required, with the owned part in NGUI colour markup: green when
    /// it covers the cost, red otherwise. For example, owning 40 of 100 gives "[ff0000]40[-] /
    /// 100". The level line uses the hero's raw Stage, not the display stage.
    /// </summary>
    void RefreshNeedMaterialLab(TroopStageConfig stageConfig)
    {
        if (stageConfig != null)
        {
            int needLevelNum = TroopConfig.GetNextStageUpLevel(parent.CurrentHero.Stage, parent.CurrentHero.HeroName);
            int num = Main.GetInstance().pm.GetTotalStat(stageConfig.stageUpCostType);
            string numColor = string.Format("[{0}]{1}[-]", num >= stageConfig.stageUpCostAmount ? "00ff00" : "ff0000",
                    num.ToString());
            string content = numColor + " / " + NumericFormatter.ToDelimitedString(stageConfig.stageUpCostAmount);
            needMaterial.text = content;
            needLevel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label") + needLevelNum.ToString();
        }
    }

    string GetNeedLevelString()
    {
        return string.Empty;
    }

    string GetNeedMaterialString()
    {
        return string.Empty;
    }

    /// <summary>
    /// Hides the finish popup and destroys its cells at once, so the loop can end.
    /// SetAfterStageUpInfoBar adds fresh cells for each rank-up.
    /// </summary>
    void HideStageUpWin()
    {
        stageUpFinishWin.SetActive(false);
        while (stageUpGrid.transform.childCount > 0)
        {
            DestroyImmediate(stageUpGrid.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Checks run in this order: the hero must be unlocked, a config must exist for Stage + 1, and
    /// Level must reach its needLevel. A null config shows the highest-stage message, and a low
    /// level shows the not-reached message.
    /// </summary>
    void OnStageUp(GameObject obj)
    {
        if (parent.CheckHeroUnLock())
        {
            TroopStageConfig nextStageConfig = TroopConfig.GetStageConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), parent.CurrentHero.Stage + 1);
            if (nextStageConfig != null && parent.CurrentHero.Level >= nextStageConfig.needLevel)
            {
                // The parent's CheckCost decides whether this callback runs. Inside it, the amount
                // subtracted is capped at what the player holds: with a cost of 100 and 60 owned,
                // 60 is subtracted.
                parent.CheckCost(nextStageConfig.stageUpCostAmount, nextStageConfig.stageUpCostType, () =>
                {                    
                    int num = Main.GetInstance().pm.GetTotalStat(nextStageConfig.stageUpCostType);
                    Main.GetInstance().pm.SimSubtract(nextStageConfig.stageUpCostType, nextStageConfig.stageUpCostAmount <= num ? nextStageConfig.stageUpCostAmount : num);

                    BgAnalysis.BackgroundAnalysis.StatisticsItemsSub(nextStageConfig.stageUpCostType, nextStageConfig.stageUpCostAmount, BgAnalysis.ChangeReason.PRO_HERO, false);
                    // The stage is raised in the player model, the model is saved, and then
                    // CurrentHero.Stage is raised. This happens before the parent refresh and the
                    // popup fill, so both read the new stage.
                    Main.GetInstance().pm.GetHero().AddHeroStage(parent.CurrentHero.HeroName, 1);

                    Main.GetInstance().SavePlayerModel();
                    parent.CurrentHero.Stage += 1;
                    parent.UpdateUI(true, false);
                    stageUpLabTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_stage_levelUp");
                    stageUpFinishWinOkBtnLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("system_ensure");
                    stageUpRewardLab.text = string.Empty;
                    Util.SetStageSprite(stageIcon, parent.CurrentHero.Stage);
                    SetAfterStageUpInfoBar();
                    // The effect is reset before the popup is activated and played once the popup
                    // is active.
                    stageUpFinishEffect.Reset();
                  
                    stageUpFinishWin.SetActive(true);   
                    stageUpFinishEffect.Play();                                 
                });
            }
            else if (nextStageConfig == null)
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_stage_hightest"));
            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_stage_levelUp_unreach"));
            }
        }
    }

    /// <summary>
    /// Fills grid with bars for stage-config health, DPS, and each spell unlocked at the given
    /// stage, reusing cells from slotCache. Stage 0 is read as 1, and the max stage as max - 1.
    /// With max 5, stage 5 therefore shows stage 4 against stage 5, so a next config exists at max
    /// rank. Bars are measured against the max-stage config, and titles show the gain to the next
    /// stage.
    /// </summary>
    void SetTroopNode(UIGrid grid, int stage, int level,List<InfoBarController> slotCache)
    {        
        TagEnum heroName = parent.CurrentHero.HeroName;
        int NowStage = stage == 0 ? 1 : stage;
        int maxstage = TroopConfig.GetMaxStage(heroName);
        NowStage = NowStage == maxstage ? NowStage - 1 : NowStage;
        List<InfoBarData> datas = new List<InfoBarData>();
        TroopStageConfig stageConfig = TroopConfig.GetStageConfig(heroName, NowStage);
        TroopStageConfig nextStageConfig = TroopConfig.GetStageConfig(heroName, NowStage + 1);
        TroopStageConfig maxStageConfig = TroopConfig.GetStageConfig(heroName, TroopConfig.GetMaxStage( heroName));

        #region NowStage
        // Health comes straight from the stage config, without level bonuses. With 1200 now and
        // 1500 next, the title gets "+300" after the colour prefix.
        float nowHp = stageConfig.maxHealth;           
        InfoBarData hpInfo = new InfoBarData()
        {
            max = maxStageConfig.maxHealth,
            current = nowHp,
            changedAmount = string.Empty,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints"),
            title = UIMarkup.upgradeColor + "+" + (nextStageConfig == null?string.Empty: (nextStageConfig.maxHealth - nowHp).ToString()),
            spriteId = "icon_action_hitpoints"
        };

        datas.Add(hpInfo);

        // DPS is damage divided by attackSpeed, truncated to an int, and stays 0 when attackSpeed
        // is not positive. For example, damage 90 with attackSpeed 1.5 gives 60.
        float damage = stageConfig.damage; 
        float attackSpeed = TroopConfig.GetAttackSpeed(heroName, level, NowStage);
        int nowdps = 0;
        if (attackSpeed > 0)
        {            
            nowdps = (int)(damage / attackSpeed);
        }

        int nextDps = 0;
        if(nextStageConfig!= null)
        {
            float ndamage = nextStageConfig.damage;
            float natackSpeed = TroopConfig.GetAttackSpeed(heroName, level, NowStage+1);
            if (natackSpeed > 0)
            {
                nextDps = (int)(ndamage / natackSpeed);
            }
        }

        float maxdamage = maxStageConfig.damage; ;
        // The max DPS reads attackSpeed directly from the max-stage config instead of calling
        // GetAttackSpeed with a level.
        float maxattackSpeed = maxStageConfig.attackSpeed;
        int maxdps = 0;
        if (maxattackSpeed > 0)
        {
            maxdps = (int)(maxdamage / maxattackSpeed);
        }
        InfoBarData dpsInfo = new InfoBarData()
        {
            current = nowdps,
            max = maxdps,
            changedAmount = string.Empty,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps"),
            spriteId = "icon_action_dps",
            title = UIMarkup.upgradeColor + "+" + (nextStageConfig == null ? string.Empty : (nextDps - nowdps).ToString())
        };

        datas.Add(dpsInfo);

        // Spells are tested against the raw stage argument, not the adjusted NowStage. Any spell
        // with an unlocked level above 0 gets a bar. Its title joins the level label, the level,
        // the spell name and an active or passive tag.
        foreach (var item in parent.CurrentHero.Spells)
        {            
            int unLockSpellLevel = SpellConfig.GetMaxUnlockSpellLevelByStage(item.Value.SpellID, stage);
            if (unLockSpellLevel > 0)
            {
                bool isActiveSpell = TroopConfig.Get(parent.CurrentHero.HeroName).activeSpell == item.Value.SpellID;
                string spellType = isActiveSpell ? Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_active") : Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_passive");
                string spellName = SpellConfig.Get(item.Value.SpellID).GetDisplayName();
                InfoBarData unlockSpell = new InfoBarData()
                {                    
                    current = unLockSpellLevel,
                    changedAmount = string.Empty,
                    subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_unlock_tittle"),
                    spriteId = "icon_equipment_passiveSkill",           
                    title = string.Format("{0}{1}{2}{3}", Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label"), ((float)unLockSpellLevel).ToString(), spellName, spellType)
                };
                datas.Add(unlockSpell);
            }
        }
        #endregion
        #region length fix
        // Cells are only ever added and never trimmed here. Surplus cached cells are hidden,
        // because only the first datas.Count are refreshed.
        int dataIndex = slotCache.Count;
        if (dataIndex < datas.Count)
        {
            for (int i = dataIndex; i < datas.Count; i++)
            {
                GameObject newCell = NGUITools.AddChild(grid.gameObject, parent.infoSlot.gameObject);
                slotCache.Add(newCell.GetComponent<InfoBarController>());
                // Cells are scaled to 75% once, when created. Reused cells keep that scale.
                newCell.transform.localScale = newCell.transform.localScale * 0.75f;
            }
        }
        for (int i = 0; i < slotCache.Count; i++)
        {
            slotCache[i].gameObject.SetActive(i < datas.Count);
        }
        //Refresh Cell
        for (int i = 0; i < datas.Count; i++)
        {
            var cellCtrl = slotCache[i];
            cellCtrl.SetData(datas[i]);
        }
        #endregion
        // repositionNow lets NGUI lay out the grid on its next update. The grid's parent must hold
        // the UIScrollView that is reset here. The grid is reactivated a frame later because
        // OnDisable deactivates it.
        grid.repositionNow = true;
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        Util.WaitForNextFrame(() =>
        {
            if (!grid.gameObject.activeSelf)
            {
                grid.gameObject.SetActive(true);
            }
        });
    }

    /// <summary>
    /// Fills the finish popup with stats after the rank-up. Health and DPS use the with-bonus
    /// TroopConfig values at the current level and the new Stage, measured against max-level
    /// values. Unlike SetTroopNode, this adds a new full-size cell for every bar and depends on
    /// HideStageUpWin to remove them.
    /// </summary>
    void SetAfterStageUpInfoBar()
    {        
        TagEnum heroName = parent.CurrentHero.HeroName;
        int NowStage = parent.CurrentHero.Stage;
        int level = parent.CurrentHero.Level;
        int maxstage = TroopConfig.GetMaxStage(heroName);
        List<InfoBarData> datas = new List<InfoBarData>();

        #region Stage
        float nowHp = TroopConfig.GetMaxHealthWithBonuses(heroName, level, NowStage);
        float maxlevelHp = TroopConfig.GetMaxLevelMaxHealthWithBonuses(heroName);
        InfoBarData hpInfo = new InfoBarData()
        {
            max = maxlevelHp,
            current = nowHp,
            changedAmount = string.Empty,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints"),
            title = NumericFormatter.ToDelimitedString(nowHp),
            spriteId = "icon_action_hitpoints"
        };
        datas.Add(hpInfo);
        float damage = TroopConfig.GetDamageWithBonuses(heroName, level, NowStage);
        float attackSpeed = TroopConfig.GetAttackSpeed(heroName, level, NowStage);
        int dps = 0;
        if (attackSpeed > 0)
        {            
            dps = (int)(damage / attackSpeed);
        }
        float maxdamage = TroopConfig.GetMaxLevelDamageWithBonuses(heroName);
        // The DPS maximum is taken at the hero's max level and max stage.
        float maxattackSpeed = TroopConfig.GetAttackSpeed(heroName, TroopConfig.GetMaxLevel(heroName), maxstage);
        int maxdps = 0;
        if (maxattackSpeed > 0)
        {
            maxdps = (int)(maxdamage / maxattackSpeed);
        }
        InfoBarData dpsInfo = new InfoBarData()
        {
            current = dps,
            max = maxdps,
            changedAmount = string.Empty,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps"),
            title = ((float)dps).ToString(),
            spriteId = "icon_action_dps"
        };
        datas.Add(dpsInfo);
        #region spell
        foreach (var item in parent.CurrentHero.Spells)
        {            
            // A spell is listed only if it first becomes available at this rank: it has a level at
            // Stage and none at Stage - 1.
            int oldUnLockSpellLevel = SpellConfig.GetMaxUnlockSpellLevelByStage(item.Value.SpellID, parent.CurrentHero.Stage - 1);
            int nextUnLockSpellLevel = SpellConfig.GetMaxUnlockSpellLevelByStage(item.Value.SpellID, parent.CurrentHero.Stage);
            if (nextUnLockSpellLevel > 0 && oldUnLockSpellLevel == 0)
            {
                bool isActiveSpell = TroopConfig.Get(parent.CurrentHero.HeroName).activeSpell == item.Value.SpellID;
                string spellType = isActiveSpell ? Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_active") : Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_passive");
                string spellName = SpellConfig.Get(item.Value.SpellID).GetDisplayName();
                InfoBarData unlockSpell = new InfoBarData()
                {
                    current = nextUnLockSpellLevel,
                    changedAmount = string.Empty,
                    subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_unlock_tittle"),
                    title = string.Format("{0}{1}{2}{3}", Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label"), ((float)nextUnLockSpellLevel).ToString(), spellName, spellType),                                                            
                    spriteId = "icon_equipment_passiveSkill"                    
                };
                datas.Add(unlockSpell);
            }
        }
        #endregion
        #endregion
        #region Instantiate
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject slotObject = NGUITools.AddChild(stageUpGrid.gameObject, parent.infoSlot.gameObject);
            slotObject.transform.localScale = Vector3.one;
            slotObject.GetComponent<InfoBarController>().SetData(datas[i]);
        }
        stageUpGrid.Reposition();
        #endregion
    }
    /// <summary>
    /// Destroys the pooled cells and empties both caches, so SetTroopNode builds new cells after
    /// the next enable. It also hides the grids: UpdateUI reactivates stageUpGrid, and SetTroopNode
    /// reactivates its grid a frame after filling it.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < slotCache1.Count; i++)
        {
            GameObject.Destroy(slotCache1[i].gameObject);
        }
        slotCache1.Clear();

        for (int i = 0; i < slotCache2.Count; i++)
        {
            GameObject.Destroy(slotCache2[i].gameObject);
        }
        slotCache2.Clear();
        stageUpGrid.gameObject.SetActive(false);
        nowStageProperty.gameObject.SetActive(false);
        nextStageProperty.gameObject.SetActive(false);
    }
}
