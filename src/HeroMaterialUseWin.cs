/*
 * A window that spends experience books on the hero chosen in the parent HeroLevelUpWin. Init
 * rebuilds itemLst from the player's totals for each tag in GlobalVars.availableExperenceBooks;
 * UpdateUI then creates or reuses one HeroMaterialSlot per entry and refreshes the parent.
 * Selecting a slot through SetSlot resets the quantity to one and calls OnUse at once; the slot
 * reads the numeric status it returns (200 used, 201 max level, 202 age cap, 203 more selected
 * than owned, 204 nothing selected) to stop repeating or to offer a purchase. The add, subtract
 * and max handlers change selectNum; OnAdd stops once the selected XP reaches the age-capped
 * level.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mutable pair of book tag and owned count. Slots keep the same instance, so SubItem's in-place
/// decrement is visible to them.
/// </summary>
public class SimpleKeyPair
{
    public TagEnum Key;
    public int Value;
    public SimpleKeyPair(TagEnum _key, int _value)
    {
        Key = _key;
        Value = _value;
    }
}

public class HeroMaterialUseWin : MonoBehaviour
{
    public const int MaxUseNum = 99;
    private HeroLevelUpWin parent;
    public HeroMaterialSlot slotPrefab;
    public UIScrollView scrollView;
    public UIGrid grid;
    /// <summary>
    /// Kept across Init calls; GetSlot finds entries by tag so reopening the window reuses existing
    /// slot objects.
    /// </summary>
    private List<HeroMaterialSlot> slotLst = new List<HeroMaterialSlot>();
    public List<SimpleKeyPair> itemLst;
    public UISprite beSelectSp;

    private HeroMaterialSlot currentSlot;
    /// <summary>
    /// Number of books applied per use; Init and SetSlot reset it to 1.
    /// </summary>
    private int selectNum = 1;
    public List<MarketItemConfig> _m_config = new List<MarketItemConfig>();
    public UILabel pressTipLab;

    public void Init(HeroLevelUpWin _parent)
    {
        parent = _parent;

        itemLst = new List<SimpleKeyPair>();
        for (int i = 0; i < GlobalVars.availableExperenceBooks.Count; i++)
        {
            int cnt = Main.GetInstance().pm.GetTotalStat(GlobalVars.availableExperenceBooks[i]);
            SimpleKeyPair simple = new SimpleKeyPair(GlobalVars.availableExperenceBooks[i], cnt);
            itemLst.Add(simple);
        }

        currentSlot = null;
        selectNum = 1;

        // Filled only while empty, so repeated Init calls do not add the same market items twice.
        if (_m_config.Count < 1)
        {
            foreach (var item in Main.gameConfig.marketItems)
            {
                if (item.category == "experience_book")
                {
                    _m_config.Add(item);
                }
            }
        }
    }

    public void UpdateUI(bool progerssBarSmoth = false, bool isLevelUp = false)
    {
        HeroData curHero = parent.GetCurrentHero();
        TroopLevelConfig curLvConfig = TroopConfig.GetLevelConfig(curHero.HeroName, Main.GetInstance().pm.GetNation(), curHero.Level);
        TroopLevelConfig nextLvConfig = TroopConfig.GetLevelConfig(curHero.HeroName, Main.GetInstance().pm.GetNation(), curHero.Level + 1);

        int curLevel = 0;
        string spriteName = "0";
        if (curHero != null)
        {
            curLevel = curHero.Level;
        }
        if (curLevel != 0)
        {
            spriteName = Util.GetUnitSpriteName(curHero.HeroName, curLevel);
        }

        bool addFlag = false;
        for (int i = 0; i < itemLst.Count; i++)
        {
            // A slot is created only for tags not already present, and addFlag records that the
            // grid needs relayout.
            HeroMaterialSlot slot = GetSlot(itemLst[i].Key);
            if (slot == null)
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, slotPrefab.gameObject);
                HeroMaterialSlot tmp = go.GetComponent<HeroMaterialSlot>();
                slot = tmp;
                go.SetActive(true);
                slotLst.Add(tmp);
                addFlag = true;
            }
            slot.Init(this, itemLst[i]);
            slot.UpdateUI();
        }
        gameObject.SetActive(true);

        parent.UpdateUI(isLevelUp);

        gameObject.SetActive(true);

        // The grid is repositioned one frame later via DelayRePosition, after the new children
        // exist; the coroutine needs an active object, which the SetActive(true) calls above
        // ensure.
        if (addFlag && gameObject.activeSelf)
        {
            StartCoroutine("DelayRePosition");
        }

        pressTipLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_levelup_tip");
    }

    public int SetSlot(HeroMaterialSlot _slot)
    {
        currentSlot = _slot;
        beSelectSp.transform.position = _slot.transform.position;
        selectNum = 1;
        SetCountLab();
        ReFreshAddBar();

        // Because selectNum was just set to 1, each selection applies a single book immediately.
        int a = OnUse(null);
        return a;
    }

    private IEnumerator DelayRePosition()
    {
        yield return null;
        grid.Reposition();
        scrollView.ResetPosition();
    }

    private HeroMaterialSlot GetSlot(TagEnum tag)
    {
        if (null != slotLst)
        {
            for (int i = 0; i < slotLst.Count; i++)
            {
                if (slotLst[i].GetData().Key == tag)
                {
                    return slotLst[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Projects how many levels the selected books would add and clamps the total to the age limit
    /// level. Example: level 5, cap 7, projected level 9 gives addLevel 4, clamped to 2. It does
    /// nothing without a next-level config or a selected slot.
    /// </summary>
    void ReFreshAddBar()
    {
        HeroData heroData = parent.GetCurrentHero();
        TroopLevelConfig curInfo = TroopConfig.GetLevelConfig(heroData.HeroName, Main.GetInstance().pm.GetNation(), heroData.Level);
        TroopLevelConfig nextInfo = TroopConfig.GetLevelConfig(heroData.HeroName, Main.GetInstance().pm.GetNation(), heroData.Level + 1);

        if (nextInfo != null && currentSlot != null)
        {
            int xpNeed = nextInfo.levelUpXp - curInfo.levelUpXp;
            int xpCurrent = heroData.Xp - curInfo.levelUpXp;

            EntityConfig itemInfo = GetItemConfig(currentSlot.GetData().Key);
            int addXp = itemInfo.specialDealHelperConfig.GetHeroBookExperence() * selectNum;

            int addLevel = TroopConfig.GetHeroLevelByXp(GetCurrentHero().HeroName, GetCurrentHero().Xp + addXp) - GetCurrentHero().Level;

            int maxLevelByAge = TroopConfig.GetAgeLevel(GetCurrentHero().HeroName, GetCurrentHero().Level)[Main.GetInstance().pm.GetAge()];

            if (addLevel + GetCurrentHero().Level > maxLevelByAge)
            {
                addLevel = maxLevelByAge - GetCurrentHero().Level;
            }
        }
    }

    private Dictionary<TagEnum, int> GetDicFormLst(List<SimpleKeyPair> lst)
    {
        Dictionary<TagEnum, int> _dic = new Dictionary<TagEnum, int>();
        for (int i = 0; i < lst.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so the list must hold each tag once.
            _dic.Add(lst[i].Key, lst[i].Value);
        }
        return _dic;
    }

    private void OnAddPress(GameObject obj, bool isPress)
    {
        if (isPress)
        {

            // One step is applied on press; the coroutine then repeats it while the button is
            // held.
            OnAdd(null);
            StartCoroutine("AddOrSubUpdate", true);
        }
        else
        {
            StopCoroutine("AddOrSubUpdate");
        }
    }

    private void OnSubPress(GameObject obj, bool isPress)
    {
        if (isPress)
        {

            OnSub(null);
            StartCoroutine("AddOrSubUpdate", false);
        }
        else
        {
            StopCoroutine("AddOrSubUpdate");
        }
    }

    private IEnumerator AddOrSubUpdate(bool isAdd)
    {
        float beginTime = Time.realtimeSinceStartup;
        float invokeSpeed = 0;

        while (invokeSpeed >= 0)
        {
            // Interval is 1 / floor(log base 1.2 of elapsed+1). Before 0.2 s the floor is 0,
            // giving infinity, so it only waits a frame; at 0.2 s it waits 1 s; at 1.5 s the log
            // is about 5.03, giving 0.2 s. The value never goes negative, so the loop ends only
            // when the release handler stops the coroutine.
            invokeSpeed = 1.0f / (int)Math.Log((Time.realtimeSinceStartup - beginTime) + 1.0f, 1.2f);
            if (float.IsNaN(invokeSpeed) || float.IsInfinity(invokeSpeed))
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(invokeSpeed);
                if (isAdd)
                {
                    OnAdd(null);
                }
                else
                {
                    OnSub(null);
                }
            }
        }
    }

    private void OnAdd(GameObject obj)
    {
        if (currentSlot != null)
        {
            EntityConfig itemInfo = GetItemConfig(currentSlot.GetData().Key);

            int nowXP = GetCurrentHero().Xp + itemInfo.specialDealHelperConfig.GetHeroBookExperence() * selectNum;
            int nextXP = GetCurrentHero().Xp + itemInfo.specialDealHelperConfig.GetHeroBookExperence() * (selectNum + 1);

            int heroLevelMaxLimitByAge = TroopConfig.GetAgeLevel(GetCurrentHero().HeroName, GetCurrentHero().Level)[Main.GetInstance().pm.GetAge()];
            int heroLevelXpLimitByAge = TroopConfig.GetXpNeedByLevel(GetCurrentHero().HeroName, heroLevelMaxLimitByAge);

            // Increments only while the XP after selectNum books is below the age-capped level's
            // XP. Example: 500 XP, 100 XP books, cap at 900: at 3 books the XP is 800, so it
            // becomes 4; at 4 books the XP is 900, so it stays.
            if (nowXP < heroLevelXpLimitByAge || (nowXP < heroLevelXpLimitByAge && nextXP > heroLevelXpLimitByAge))
            {
                selectNum++;
                SetCountLab();
                ReFreshAddBar();
            }
        }
        else
        {
            Debug.Log("No Material");
        }
    }

    private void OnSub(GameObject obj)
    {
        if (currentSlot != null)
        {
            // Can reach zero, which OnUse reports as 204.
            if (selectNum > 0)
            {
                selectNum--;

                SetCountLab();
                ReFreshAddBar();
            }
        }
        else
        {
            Debug.Log("No Material");
        }
    }

    private void OnMax(GameObject obj)
    {
        if (currentSlot == null)
        {
            Debug.Log("No Material");
            return;
        }
        // GetUseMaxNumber may exceed the owned count; SetCountLab then marks the count as over the
        // owned amount.
        selectNum = GetUseMaxNumber();

        EntityConfig itemInfo = GetItemConfig(currentSlot.GetData().Key);
        int addXp = itemInfo.specialDealHelperConfig.GetHeroBookExperence() * selectNum;


        SetCountLab();
        ReFreshAddBar();
    }

    /// <summary>
    /// Enough books to span from the hero's XP to the age-capped level's XP, the last one covering
    /// the remainder. Example: 950 XP gap with 100 XP books gives (950 - 1) / 100 + 1 = 10, and a
    /// 1000 XP gap also gives 10.
    /// </summary>
    private int GetUseMaxNumber()
    {
        // the advanced level by the age restricted
        int finalRestrictLevel = TroopConfig.GetAgeLevel(GetCurrentHero().HeroName, GetCurrentHero().Level)[Main.GetInstance().pm.GetAge()];

        // C# integer division truncates toward zero, so a zero gap gives (0 - 1) / 100 + 1 = 1
        // book, and a gap of -150 gives 0.
        int finalRestrictLevelXp = TroopConfig.GetLevelConfig(GetCurrentHero().HeroName, finalRestrictLevel).levelUpXp -
            GetCurrentHero().Xp;


        EntityConfig itemInfo = GetItemConfig(currentSlot.GetData().Key);
        int maxUseNumber = (finalRestrictLevelXp - 1) / itemInfo.specialDealHelperConfig.GetHeroBookExperence() + 1;

        return maxUseNumber;
    }

    /// <summary>
    /// Requires currentSlot to be set; GetItemConfig must find the book, since its
    /// specialDealHelperConfig is read without a null check.
    /// </summary>
    private int OnUse(GameObject obj)
    {
        EntityConfig itemInfo = GetItemConfig(currentSlot.GetData().Key);

        bool enableUpLevelInfo = GetCurrentHero().Level < TroopConfig.GetMaxLevel(GetCurrentHero().HeroName);

        bool enableAgeLimit = false;

        // True when more books are selected than owned; this leads to status 203.
        bool itemEnough = selectNum > currentSlot.GetData().Value;
        bool noItemSelect = selectNum == 0;

        int heroLevelMaxLimitByAge = TroopConfig.GetAgeLevel(GetCurrentHero().HeroName, GetCurrentHero().Level)[Main.GetInstance().pm.GetAge()];

        int nowXP = GetCurrentHero().Xp + itemInfo.specialDealHelperConfig.GetHeroBookExperence() * selectNum;
        int heroLevel = TroopConfig.GetHeroLevelByXp(GetCurrentHero().HeroName, nowXP);

        int nowCurrentXp = GetCurrentHero().Xp;
        // XP threshold of the age-capped level. enableAgeLimit becomes true once the hero's
        // current XP reaches it.
        int heroCurrentXp = TroopConfig.GetLevelConfig(GetCurrentHero().HeroName, heroLevelMaxLimitByAge).levelUpXp;
        if (nowCurrentXp < heroCurrentXp || (nowCurrentXp < heroCurrentXp && nowXP > heroCurrentXp))
        {
            enableAgeLimit = false;
        }
        else
        {
            enableAgeLimit = true;
        }

        if (enableUpLevelInfo && !enableAgeLimit && !noItemSelect && !itemEnough)
        {
            int addXp = itemInfo.specialDealHelperConfig.GetHeroBookExperence() * selectNum;

            if (heroLevel >= heroLevelMaxLimitByAge)
            {
                if (nowXP > TroopConfig.GetLevelConfig(GetCurrentHero().HeroName, heroLevelMaxLimitByAge).levelUpXp)
                {
                    addXp = TroopConfig.GetLevelConfig(GetCurrentHero().HeroName, heroLevelMaxLimitByAge).levelUpXp - GetCurrentHero().Xp;
                }

            }

            int beforeLevel = GetCurrentHero().Level;
            int beforeXP = GetCurrentHero().Xp;

            // XP is added and saved through the player manager, and the same amount is then added
            // to the HeroData returned by the parent.
            Main.GetInstance().pm.GetHero().AddHeroXp(parent.GetCurrentHero().HeroName, addXp);
            Main.GetInstance().pm.GetHero().SaveHeros(() => {
                Debug.Log("Add xp success");
            });
            GetCurrentHero().Xp += addXp;

            int afterLevel = GetCurrentHero().Level;
            int afterXp = GetCurrentHero().Xp;

            TroopLevelConfig curInfo = TroopConfig.GetLevelConfig(GetCurrentHero().HeroName, Main.GetInstance().pm.GetNation(), GetCurrentHero().Level);
            TroopLevelConfig nextInfo = TroopConfig.GetLevelConfig(GetCurrentHero().HeroName, Main.GetInstance().pm.GetNation(), GetCurrentHero().Level + 1);
            // At the top level there is no next config, so xpNeed is 0 and the division below uses
            // 1 instead.
            int xpNeed = nextInfo == null ? 0 : nextInfo.levelUpXp - curInfo.levelUpXp;
            int xpCurrent = GetCurrentHero().Xp - curInfo.levelUpXp;

            // Example: thresholds 300 and 500 with 400 XP give (100 + 1) / 200 = 0.505; a locked
            // hero shows 0.
            float delta = GetCurrentHero().IsHeroLock ? 0 : ((xpCurrent + 1) * 1.0f / (xpNeed == 0 ? 1 : xpNeed)); // 额外加上1，不然比如级二升三级刚刚好就满值了，满足不了其他加成！！

            parent.sliderEffect.Go(beforeLevel, afterLevel - beforeLevel, beforeXP, afterXp - beforeXP, delta, GetCurrentHero().HeroName, parent.ShowEffect);

            EntityController ec = Util.GetDeployedBuild(GetCurrentHero().HeroName);

            if (ec != null)
            {
                // The deployed building refreshes its general levels only when the level actually
                // changed.
                if (afterLevel != beforeLevel)
                {
                    ec.UpdateGeneralLevels();
                }
            }

            BgAnalysis.BackgroundAnalysis.StatisticsItemsSub(currentSlot.GetData().Key, selectNum, BgAnalysis.ChangeReason.UP_HERO);

            // Subtracts the smaller of the owned count and selectNum.
            SubItem(currentSlot.GetData().Key, currentSlot.GetData().Value <= selectNum ? currentSlot.GetData().Value : selectNum);

            UpdateUI(true, true);

            parent.UpdateParentScrollView(true);

            return 200;
        }

        // When the use is refused, the conditions are checked in this order: max level, age cap,
        // too few books, then nothing selected. Only the first match is reported.
        if (!enableUpLevelInfo)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_max_level"));
            return 201;
        }
        else if (enableAgeLimit)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_age_limit"));
            return 202;
        }
        else if (itemEnough)
        {
            Debug.Log("材料不足");
            return 203;
        }
        else if (noItemSelect)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_material_unselected"));
            return 204;
        }

        return 300;

    }

    /// <summary>
    /// Returns null for tags missing from gameConfig.entities; callers here use the result without
    /// checking.
    /// </summary>
    private EntityConfig GetItemConfig(TagEnum item)
    {
        if (Main.gameConfig.entities.ContainsKey(item))
        {
            return Main.gameConfig.entities[item];
        }
        else
        {
            return null;
        }
    }

    public void SetCountLab()
    {
        string s = string.Empty;
        // NGUI color markup shows the count in red when the selection exceeds the owned books;
        // currentSlot must be set.
        if (selectNum > currentSlot.GetData().Value)
        {
            s = "[ff0000]" + selectNum.ToString() + "[-]";
        }
        else
        {
            s = selectNum.ToString();
        }
    }

    public void OnClose(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    public void OnDisable()
    {
        // OnClose deactivates the object, which triggers this and unregisters the window from
        // WinMgr.
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

    public HeroData GetCurrentHero()
    {
        return parent.GetCurrentHero();
    }

    public HeroLevelUpWin GetParent()
    {
        return parent;
    }

    /// <summary>
    /// Decrements only the first entry with a matching tag and mirrors it with SimSubtract; an
    /// unknown tag changes nothing.
    /// </summary>
    public void SubItem(TagEnum itemName, int count)
    {
        for (int i = 0; i < itemLst.Count; i++)
        {
            if (itemName == itemLst[i].Key)
            {
                itemLst[i].Value -= count;

                Main.GetInstance().pm.SimSubtract(itemName, count);
                break;
            }
        }
    }
}
