/*
 * Level-up panel for the parent's current hero. UpdateUI reads the level configs for the current
 * and next level, then fills the XP bar, the labels and, through SetTroopNode, a pooled list of
 * info bars built from the parent's infoSlot prefab. The pool in slotCache only grows while the
 * panel is enabled; OnDisable destroys it. OnLevelUp hands off to materialWin, and CheckCost and
 * UpdateParentScrollView forward to the parent. Init must run before anything else, because it
 * sets parent and creates slotCache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroLevelUpWin : MonoBehaviour
{
    public UISlider progressBar;
    public GameObject progressBarForward;
    public UILabel describeLab;
    public UILabel propertyLab;

    public GameObject btnLevelUp;
    public UISprite btnLevelUpSp;
    public UILabel btnLevelUpLab;

    public UILabel btnLevelLabTittle;
    public UILabel btnLevelLab;

    public UILabel needXpTitle;
    public UILabel needXpLable;

    public HeroMaterialUseWin materialWin;

    private HerosWinController parent;

    public TweenAlpha alphaAni;

    public UIGrid grid;
    private List<InfoBarController> slotCache;

    /// <summary>
    /// Value from the previous UpdateUI call.
    /// </summary>
    int lastLevel;

    public SliderProgress sliderEffect;

    public void Init(HerosWinController _parent)
    {
        parent = _parent;
        slotCache = new List<InfoBarController>();
    }

    public void Reset()
    {
        sliderEffect.Reset();
    }

    public void UpdateUI(bool isLevelUp = false)
    {
        // The anchors of the grid's panel are refreshed before any layout runs.
        grid.transform.parent.GetComponent<UIPanel>().ResetAnchorsNow();

        TroopLevelConfig config = TroopConfig.GetLevelConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), parent.CurrentHero.Level);
        TroopLevelConfig nextConfig = TroopConfig.GetLevelConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), parent.CurrentHero.Level + 1);
        // isLockAge is true at max level or when the player's age is below the next level's
        // needAge; here it only hides propertyLab.
        bool isLockAge = nextConfig == null ? true : Main.GetInstance().pm.GetAge() < nextConfig.needAge;

        if (nextConfig == null)
        {
            progressBar.value = 1;
            needXpLable.text = "MAX";
            needXpTitle.gameObject.SetActive(false);
        }
        else
        {
            // Example: current levelUpXp 100, next 250, hero Xp 160 gives totalXp 150 and xpCost
            // 60, so the bar shows 0.4, the label "60" and the title "/150".
            int totalXp = nextConfig.levelUpXp - config.levelUpXp;
            int xpCost = parent.CurrentHero.Xp - config.levelUpXp;
            // During a level-up sliderEffect moves the bar and the XP label; otherwise they are
            // set here, also after a change of hero or of XP.
            if (!isLevelUp)
            {
                // A locked hero shows an empty bar. A totalXp of 0 is divided as 1, so the bar
                // never divides by zero.
                progressBar.value = parent.CurrentHero.IsHeroLock ? 0 : xpCost * 1.0f / (totalXp == 0 ? 1 : totalXp);

                needXpLable.text = xpCost.ToString();
            }

            needXpTitle.gameObject.SetActive(true);
            needXpTitle.text = "/" + totalXp;
        }

        describeLab.text = nextConfig != null ? nextConfig.GetDamageBonusDesc() : string.Empty;
        string statsDescription = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps") +
            "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints");
        // The green "+delta" is appended only when the next level raises the value; at max level
        // only the current value is shown.
        string damage = "[food]:[FF0000]" + config.damage +"[-]" + ((nextConfig != null && nextConfig.damage - config.damage > 0) ? "[00FF00]+ " + (nextConfig.damage - config.damage) + "[-]" : string.Empty);
        string maxHealth = "[coin]:[FF0000]" + config.maxHealth + "[-]" + ((nextConfig != null && nextConfig.maxHealth - config.maxHealth > 0) ? "[00FF00]+ " + (nextConfig.maxHealth - config.maxHealth) + "[-]" : string.Empty);
        btnLevelLabTittle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + ":";

        // During a level-up the level number is left for the animation to update.
        if (!isLevelUp)
        {
            btnLevelLab.text = parent.CurrentHero.Level.ToString();
        }

        btnLevelUpLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade");

        // Each refresh rewinds and disables the alpha animation and hides the upgrade button.
        alphaAni.ResetToBeginning();
        alphaAni.enabled = false;
        btnLevelUp.SetActive(false);

        propertyLab.gameObject.SetActive(!isLockAge);
        propertyLab.gameObject.SetActive(!isLockAge);

        SetTroopNode();

        lastLevel = parent.CurrentHero.Level;
    }

    /// <summary>
    /// Counts levelDelta full passes of the bar, each easing toward 1 and then snapping back to 0,
    /// then eases toward currentValue. The loop ends once both the passes are done and the bar has
    /// reached currentValue. Each step moves the bar a deltaTime fraction of the remaining gap.
    /// </summary>
    IEnumerator LevelUpEffect(int levelDelta, float currentValue)
    {
        for (int i = 0; i != levelDelta || progressBar.value < currentValue;)
        {
            yield return null;

            if (i < levelDelta)
            {
                progressBar.value = Mathf.Lerp(progressBar.value, 1, Time.deltaTime);
                if (progressBar.value >= 1)
                {
                    i++;
                    progressBar.value = 0;
                }
            }
            else
            {
                progressBar.value = Mathf.Lerp(progressBar.value, currentValue, Time.deltaTime);
            }
        }
    }
    public void ShowEffect()
    {
        parent.ShowLevelUpEffect();
    }

    void SetTroopNode()
    {
        TagEnum currentTroopTagEnum = parent.CurrentHero.HeroName;
        // At max level the pair steps back by one, so max 10 and level 10 compare 9 with 10.
        // Otherwise level 4 compares 4 with 5, and if level 5 has no config nextLv falls back to
        // 4.
        int nowLv = parent.CurrentHero.Level == TroopConfig.GetMaxLevel(parent.CurrentHero.HeroName) ?
            parent.CurrentHero.Level - 1 : parent.CurrentHero.Level;
        int nowStage = parent.CurrentHero.Stage;
        int nextLv = nowLv + 1;
        if (TroopConfig.GetLevelConfig(currentTroopTagEnum, nextLv) == null)
        {
            nextLv = nowLv;
        }

        TroopLevelConfig currentLvConfig = TroopConfig.GetLevelConfig(currentTroopTagEnum, nowLv);
        TroopLevelConfig nextLvConfig = TroopConfig.GetLevelConfig(currentTroopTagEnum, nextLv);
        TroopLevelConfig maxLvConfig = TroopConfig.GetLevelConfig(currentTroopTagEnum, TroopConfig.GetMaxLevel(currentTroopTagEnum));

        // DPS is damage divided by attack speed, truncated: damage 120 and speed 1.5 give 80. A
        // speed of zero or less gives 0.
        float attackSpeed = TroopConfig.GetAttackSpeed(currentTroopTagEnum, nowLv, nowStage, null);
        int dps = 0;
        if (attackSpeed > 0)
        {
            dps = (int)(currentLvConfig.damage / attackSpeed);
        }

        int nextDps = 0;
        if (nextLvConfig != null)
        {
            attackSpeed = TroopConfig.GetAttackSpeed(currentTroopTagEnum, nextLv, nowStage, null);
            if (attackSpeed > 0)
            {
                nextDps = (int)(nextLvConfig.damage / attackSpeed);
            }
        }

        // The max DPS uses the config's attackSpeed field directly, not GetAttackSpeed, so the
        // stage doesn't affect it.
        float maxDamage = maxLvConfig.damage;
        float maxAttackSpeed = maxLvConfig.attackSpeed;
        int maxDps = 0;
        if (maxAttackSpeed > 0)
        {
            maxDps = (int)(maxDamage / maxAttackSpeed);
        }

        int changedDps = nextDps - dps;

        List<InfoBarData> dataList = new List<InfoBarData>();

        // Health bar: current versus max-level health. The title begins with the upgrade colour
        // and "+", and the increase is appended only when the next level adds health.
        InfoBarData hpData = new InfoBarData()
        {
			max = maxLvConfig.maxHealth,
            current = currentLvConfig.maxHealth,
            changedAmount = string.Empty,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints"),
            title = UIMarkup.upgradeColor + "+",
            spriteId = "icon_action_hitpoints"
        };

        if (nextLvConfig != null)
        {
            float upgradeHealth = nextLvConfig.maxHealth - currentLvConfig.maxHealth;
            if (upgradeHealth > 0)
                hpData.title += NumericFormatter.ToDelimitedString(upgradeHealth);
        }
        dataList.Add(hpData);

        InfoBarData dpsData = new InfoBarData()
        {
            current = dps,
            max = maxDps,
            changedAmount = string.Empty,
            spriteId = "icon_action_dps",
            title = UIMarkup.upgradeColor + "+",
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps")
        };
        if (changedDps > 0)
            dpsData.title += NumericFormatter.ToDelimitedString(changedDps);
        dataList.Add(dpsData);

        // The housing bar appears only when popValue is positive. Its title stays empty, and
        // current and max keep their defaults.
        if (currentLvConfig.popValue > 0)
        {
            InfoBarData housingData = new InfoBarData();
            // popValue is truncated to an int before the next level's value is compared with it.
            float upgradeHousing = (int)currentLvConfig.popValue;
            if(nextLvConfig != null)
            {
                float upgradeHouseChanged = nextLvConfig.popValue - upgradeHousing;
                housingData.changedAmount = "";
                if (upgradeHouseChanged > 0)
                    housingData.changedAmount = NumericFormatter.ToDelimitedString(upgradeHouseChanged);
            }
            if (TroopConfig.IsAir(currentTroopTagEnum))
                housingData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_air_housing_space");
            else
                housingData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_housing_space");

            housingData.title = string.Empty;
            housingData.spriteId = "icon_action_housing_space";
            dataList.Add(housingData);

        }

        InfoBarController tmp = null;

        int slotCount = slotCache.Count;

        // The pool grows to the number of entries; each new slot is parented to the grid and
        // scaled to 0.75.
        if (slotCount < dataList.Count)
        {
            for (int i = slotCount; i < dataList.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(grid.gameObject, parent.infoSlot.gameObject);
                slotCache.Add(obj.GetComponent<InfoBarController>());
                obj.transform.localScale *= 0.75f;
            }
        }
        // Extra slots are hidden rather than destroyed so later refreshes can reuse them.
        for (int i = 0; i < slotCache.Count; i++)
        {
            slotCache[i].gameObject.SetActive(i < dataList.Count);
        }

        // The grid is repositioned after the visibility changes, so hidden slots take no space,
        // and the scroll view then goes back to its start.
        grid.Reposition();
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        // Only as many cached slots as there are data entries are refreshed; extra slots are
        // hidden above.
        for(int i=0;i<dataList.Count;i++)
        {
             tmp = slotCache[i];
             tmp.SetData(dataList[i]);
        }
    }

    public void CheckCost(int needAmount, TagEnum resourceKey, System.Action DoAction)
    {
        parent.CheckCost(needAmount, resourceKey, DoAction);
    }

    /// <summary>
    /// Runs only when parent.CheckHeroUnLock returns true; materialWin is re-initialised with this
    /// panel each time.
    /// </summary>
    public void OnLevelUp(bool isLevelUp = false)
    {
        if (parent.CheckHeroUnLock())
        {
            materialWin.Init(this);
            materialWin.UpdateUI(false, isLevelUp);
        }
    }

    /// <summary>
    /// The parent's UI is redrawn before the hero heads are restyled.
    /// </summary>
    public void UpdateParentScrollView(bool isLevelUp = false)
    {
        parent.UpdateUI(false, isLevelUp);
        parent.UpdateAllHeroHead();
    }

    public HeroData GetCurrentHero()
    {
        return parent.CurrentHero;
    }

    /// <summary>
    /// Destroys every pooled slot; the next SetTroopNode builds them again from the prefab.
    /// </summary>
    void OnDisable()
    {
        for(int i=0;i<slotCache.Count;i++)
        {
            Destroy(slotCache[i].gameObject);
        }

        slotCache.Clear();
    }
}
