/*
 * Builds the hero unlock panel. It shows the level-1 research cost against the player's current
 * stock, the hero's trait rows in pooled info bars, and a fixed level-1 / zero-experience readout.
 * When the unlock button is pressed, the parent checks the cost. On success the resource is
 * deducted, the hero is marked unlocked at stage 1, the model is saved and the parent redraws.
 * Init must run before UpdateUI, because it creates the slot pool and stores the parent controller
 * that every other method reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroUnLockWin : MonoBehaviour {


	private HerosWinController parent;
	public UISprite materialIcon;
	public UILabel costMaterialLab;
	public GameObject btnUnLock;
	public UILabel unLockLab;
	public UIScrollView slotContainer;
	public UIGrid grid;
	private List<InfoBarController> slotCache;
	public UILabel levelLab;
	public UILabel expLab;

	/// <summary>
	/// Click handlers are bound here once. UpdateUI can then be called repeatedly without stacking
	/// listeners on these two objects.
	/// </summary>
	public void Init(HerosWinController _parent)
    {
		UIEventListener.Get (btnUnLock).onClick = OnUnLock;
		UIEventListener.Get (costMaterialLab.gameObject).onClick = OnClickMaterial;
		parent = _parent;
		slotCache = new List<InfoBarController> ();
	}

	public void UpdateUI()
    {
		// Cost and icon always come from the level-1 config for the player's nation, since
		// unlocking is the step into level 1.
		TroopLevelConfig levelConfigStart = TroopConfig.GetLevelConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), 1);

        string costText = "";
        int count = 0;
        count = Main.GetInstance().pm.GetTotalStat(levelConfigStart.researchCostType);

        // The owned count turns green once it reaches the cost. For example, 120 owned against a
        // cost of 100 gives "[00ff00]120[-] / 100" with the total delimited; 80 owned would be
        // wrapped in ff0000 instead.
        string colorStr = string.Format("[{0}]{1}[-]",
            count >= levelConfigStart.researchCostAmount ? "00ff00" : "ff0000", count.ToString());
        costText = colorStr + " / " + NumericFormatter.ToDelimitedString(levelConfigStart.researchCostAmount);
     
      
        costMaterialLab.text = costText;
        CollectibleConfig collectibleConfig = CollectibleConfig.Get(levelConfigStart.researchCostType);
        // Collectible resources look up their sprite by the plain enum name. Other types use the
        // lower-cased name, except GEMS, which keeps its original casing. In either case the
        // sprite is only changed if the images table has that key.
        if (collectibleConfig != null)
        {
            if (Main.gameConfig.uiImages.ContainsKey(levelConfigStart.researchCostType.ToString()))
            {
                materialIcon.SetUISpriteNameUsingXmlId(levelConfigStart.researchCostType.ToString());

            }
        }
        else
        { 
            string spriteName = levelConfigStart.researchCostType != TagEnum.GEMS ? levelConfigStart.researchCostType.ToString().ToLower() : TagEnum.GEMS.ToString();
            if (Main.gameConfig.uiImages.ContainsKey(spriteName))
            {
                materialIcon.SetUISpriteNameUsingXmlId(spriteName);
            }
        }

        // Assigning onClick rather than adding to it replaces the handler from any earlier
        // UpdateUI call.
        UIEventListener.Get(materialIcon.gameObject).onClick = (GameObject obj) => {

            WinMgr.GetInstance().ShowTradeGoodInforWin(levelConfigStart.researchCostType);
        };

        unLockLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_unlock");
		SetTroopNode ();
		TroopLevelConfig levelConfigNext = TroopConfig.GetLevelConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), 2);
		// Experience always starts at 0 and the target is the level-2 threshold, as a newly
		// unlocked hero has no progress yet.
		expLab.text = "0" + "/" +  levelConfigNext.levelUpXp;
		levelLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + ":" +  1;
	}

	void SetTroopNode()
    {
		TagEnum heroName = parent.CurrentHero.HeroName;
		TroopConfig tconfig = TroopConfig.Get(heroName);
		List<InfoBarData> datas = new List<InfoBarData>();
		for (int i = 0; i < tconfig.descInfos.Count; i++) {
            InfoBarData barData = new InfoBarData();
            barData.subtitle = tconfig.GetDescriptionName(tconfig.descInfos[i].tittle);
			barData.title = tconfig.GetDescriptionName(tconfig.descInfos[i].content);
            barData.spriteId = tconfig.descInfos[i].icon;
            datas.Add (barData);
		}
		// Slots are pooled. New ones are only added when there are more traits than cached slots,
		// and a surplus of cached slots is hidden.
		int cacheCount = slotCache.Count;
		if (cacheCount < datas.Count) {
			for (int i = cacheCount; i < datas.Count; i++) {
                GameObject slotObj = NGUITools.AddChild(grid.gameObject, parent.infoSlot.gameObject);
                slotCache.Add (slotObj.GetComponent<InfoBarController> ());
				// Each new slot is shrunk to three quarters of the prefab's scale.
				slotObj.transform.localScale = slotObj.transform.localScale * 0.75f;
			}
		}
		for (int i = 0; i < slotCache.Count; i++) {
			slotCache [i].gameObject.SetActive (i < datas.Count);
		}
		// The grid is laid out and the scroll view reset after hidden slots are switched off, so
		// inactive bars leave no gaps.
		grid.Reposition ();
		grid.transform.parent.GetComponent<UIScrollView>().ResetPosition ();
		for (int i = 0; i < datas.Count; i++) {
			InfoBarController slot = slotCache [i];
			slot.SetData (datas[i]);
		}
	}

    private void OnClickMaterial(GameObject obj)
    {
        TroopLevelConfig levelConfigStart = TroopConfig.GetLevelConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), 1);
        WinMgr.GetInstance().ShowTradeGoodInforWin(levelConfigStart.researchCostType);
    }

    void OnUnLock(GameObject obj)
    {      
        TroopLevelConfig levelConfigStart = TroopConfig.GetLevelConfig(parent.CurrentHero.HeroName, Main.GetInstance().pm.GetNation(), 1);
        parent.CheckCost(levelConfigStart.researchCostAmount, levelConfigStart.researchCostType, () =>
       {
           int count = Main.GetInstance().pm.GetTotalStat(levelConfigStart.researchCostType);
           // At most the amount the player actually holds is subtracted, so the stat cannot be
           // driven below zero by this call.
           var subResourceNum = levelConfigStart.researchCostAmount <= count ? levelConfigStart.researchCostAmount : count;
            BgAnalysis.ChangeReason reason = BgAnalysis.ChangeReason.UNLOCK_HERO;
            BgAnalysis.BackgroundAnalysis.StatisticsItemsSub(levelConfigStart.researchCostType, levelConfigStart.researchCostAmount, reason);
            Main.GetInstance().pm.SimSubtract(levelConfigStart.researchCostType, subResourceNum);
           // The hero state is changed before SetHeroUnLock and the save, so the persisted model
           // and the parent's redraw both see the unlocked hero.
           parent.CurrentHero.IsHeroLock = false;
           parent.CurrentHero.Stage = 1;
           parent.SetHeroUnLock(parent.CurrentHero.HeroName);
           GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_unlock_success"));
           Main.GetInstance().SavePlayerModel();
           parent.UpdateUI(true);
       });      
    }

    public void Reset()
    {
        
    }

    void OnDisable()
    {
        // Disabling destroys every pooled slot. The next UpdateUI therefore rebuilds all trait
        // bars from scratch.
        for (int i = 0; i < slotCache.Count; i++)
        {
            Destroy(slotCache[i].gameObject);
        }
        slotCache.Clear();
    }
}
