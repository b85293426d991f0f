/*
 * A clickable hero portrait in a list owned by HerosWinController. Init binds the click handler
 * and stores the hero and parent, which UpdateUI and the per-frame Update both rely on, so Init
 * must run first. UpdateUI draws the icon, lock, name, deploy marker, level and selection style.
 * Update refreshes the cooldown bar from the static HerosWinController.heroCoolDownShow table.
 * Clicking a hero that isn't already current makes it the parent's CurrentHero, has the parent
 * restyle every head and redraw, and moves the selection marker to this slot. A slot with isFake
 * set never shows the deploy marker or the cooldown bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroHeadSlot : MonoBehaviour
{
    private HeroData data;
    public UISprite iconReal;
    public UISprite deployIcon;
    public UILabel timeLeftLab;
    public UILabel heroNameLab;
    public UILabel heroLvLab;
    public UISlider progressBar;
    public UISprite lockSp;
    
    public GameObject unSelectSp;
    public UISprite unSpL;
    public GameObject selectSp;
    public UISprite sSpL;

    HerosWinController parent;
    public HeroDragItemController dragController;
    public bool isFake = false;

    public void Init(HeroData data, HerosWinController _parent)
    {
        // The click is bound to the icon's object, not to this slot's root; OnClickPublic runs the
        // same path with no sender.
        UIEventListener.Get(iconReal.gameObject).onClick = OnClickMe;

        this.data = data;
        this.parent = _parent;
    }

    public void UpdateUI()
    {
        //--显示英雄模型
        string unitName = Util.GetUnitSpriteName(data.HeroName, data.Level);
        iconReal.SetUISpriteNameUsingXmlId(unitName);
        WinMgr.MakePixelPerfectTimesPercent(iconReal, 0.7f);

        lockSp.gameObject.SetActive(data.IsHeroLock);
        heroNameLab.text = (data.IsHeroLock ? UIMarkup.GetLockSp() : string.Empty) + TroopConfig.GetDisplayName(data.HeroName);

        //-----Deploy	
        bool isAttack = false;
        // Deployed means some deploy building with free capacity currently holds this hero;
        // isAttack tells which kind of building it is.
        bool isDeploy = IsInDeploy(data.HeroName, out isAttack);
        deployIcon.gameObject.SetActive(isDeploy && !isFake);
        // The sprite is chosen even when the marker is hidden; a hero that isn't deployed gets the
        // defence sprite because isAttack stays false.
        deployIcon.spriteName = isAttack ? "hero_hero_att" : "hero_hero_def";

        heroLvLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label") + data.Level.ToString();

        // Selection is a reference comparison with the parent's CurrentHero.
        ApplyStyle(parent.CurrentHero == data, data.IsHeroLock);
    }

    public void OnClickPublic()
    {
        OnClickMe(null);
    }

    public void OnClickMe(GameObject obj)
    {
        // Clicking the hero that is already current does nothing.
        if (parent.CurrentHero != data)
        {
            //--修复装备页面 切换英雄时 不恢复tab状态
            if (HerosWinController.currentTab == HerosWinController.HeroTab.EQUITP && !data.IsHeroLock)
            {
                // On the equip tab, an unlocked hero returns to the tab used before equip and a
                // locked hero goes to the level-up tab; other tabs are left as they are.
                parent.SetCurrentState(HerosWinController.lastTabBeforeEquip, null);
            }
            else if (HerosWinController.currentTab == HerosWinController.HeroTab.EQUITP && data.IsHeroLock)
            {
                parent.SetCurrentState(HerosWinController.HeroTab.LEVELUP, null);
            }

            // CurrentHero is set before UpdateAllHeroHead, so each slot's ApplyStyle compares
            // against the new selection.
            parent.CurrentHero = data;
            parent.UpdateAllHeroHead();
            parent.UpdateUI(false,false);

            parent.SetBeSelectedSpPos(base.gameObject.transform.position);
            parent.SetCurrentSlot(this);
        }

    }

    public void RegisterStartDragEvent(System.Action callback)
    {
        // Assignment replaces any callback registered earlier instead of adding to it.
        dragController.OnDragStartEvent = callback;
    }

    public void RegisterFinshDragEvent(System.Action<GameObject> callback)
    {
        dragController.OnDragEndEvent = callback;
        
    }

    public HeroData GetData()
    {
        return data;
    }

    /// <summary>
    /// Keeps only buildings tagged generalDeployBuilding whose canDeployCount is above 0 and whose
    /// isAttackbuild equals getAttack. For example, with getAttack true, an attack building with
    /// count 0 is skipped.
    /// </summary>
    List<EntityController> GetCanPlace(bool getAttack)
    {
        List<EntityController> list = new List<EntityController>();
        List<EntityController> all = Main.GetInstance().tagQuery.Get(TagEnum.generalDeployBuilding);
        for (int i = 0; i < all.Count; i++)
        {
            if(all[i].c.generalHelperConfig.canDeployCount > 0 &&
               getAttack == all[i].c.generalHelperConfig.isAttackbuild)
                list.Add(all[i]);
        }

        return list;
    }
	
    /// <summary>
    /// Attack buildings are searched first, so a hero found in both lists reports isAttack true.
    /// The two scans run on every UpdateUI call.
    /// </summary>
    bool IsInDeploy(TagEnum _general, out bool isAttack)
    {
        List<EntityController> attackList = GetCanPlace(true);
        List<EntityController> defendList = GetCanPlace(false);

        for (int i = 0; i < attackList.Count; i++)
        {
            if(attackList[i].GetDeployGeneral() == _general)
            {
                isAttack = true;
                return true;
            }
        }
		
        for (int i = 0; i < defendList.Count; i++)
        {
            if(defendList[i].GetDeployGeneral() == _general)
            {
                isAttack = false;
                return true;
            }
        }

        isAttack = false;
        return false;
    }
	
    void Update()
    {
        UpdateProgressBar();
    }

    void UpdateProgressBar()
    {
        // The heroCoolDownShow entry for this hero is read only after IsOnCooldown reports true.
        if (HerosWinController.IsOnCooldown(data.HeroName) && !isFake)
        {
            timeLeftLab.text = HerosWinController.heroCoolDownShow[data.HeroName].timeLeft;
            progressBar.value = HerosWinController.heroCoolDownShow[data.HeroName].percent;
            progressBar.gameObject.SetActive(true);
        }
        else
        {
            progressBar.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// There are three gradients: gold to white when selected and unlocked, light blue when
    /// unselected and unlocked, and flat dark grey when locked whatever the selection. The level
    /// label shows only on the selected slot, and a locked hero's icon is drawn at half alpha.
    /// </summary>
    public void ApplyStyle(bool isSelected, bool isLock)
    {
        heroLvLab.gameObject.SetActive(isSelected);

        heroNameLab.color = Color.white;
        if (isSelected && !isLock)
        {
            heroNameLab.gradientTop = new Color(255 / 255f, 195 / 255f, 0 / 255f);
            heroNameLab.gradientBottom = new Color(255 / 255f, 255 / 255f, 255 / 255f);
            
        }
        else if (!isSelected && !isLock)
        {
            heroNameLab.gradientTop = new Color(199 / 255f, 234 / 255f, 255 / 255f);
            heroNameLab.gradientBottom = new Color(165 / 255f, 218 / 255f, 255 / 255f);
        }
        else
        {
            heroNameLab.gradientTop = new Color(41 / 255f, 41 / 255f, 41 / 255f);
            heroNameLab.gradientBottom = new Color(41 / 255f, 41 / 255f, 41 / 255f);
        }

        if (!isLock)
        {
            unSpL.color = new Color32(124, 210, 255, 255);
            iconReal.color = Vector4.one;
        }
        else
        {
            unSpL.color = new Color32(242, 255, 195, 255);
            iconReal.color = new Color(1, 1, 1, 0.5f);
        }
    }

}
