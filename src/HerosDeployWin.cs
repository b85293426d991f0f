/*
 * Lays out hero deployment slots on attack and defence buildings and writes the player's choice
 * back onto those buildings. UpdateUI collects the eligible buildings and picks a one-row or
 * two-row layout. It then places greyed placeholder slots for the configured building lists and
 * real slots for buildings the player owns; a real slot replaces its placeholder. Selecting a slot
 * records the target building, and OnDeploy or OnDismiss change that building's general, refresh
 * the slot, update the entity and save. Disabling destroys all slots and clears the selection, so
 * each time the window opens it is built fresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class HerosDeployWin : MonoBehaviour {

	public UILabel tittleTxt;
	public UILabel attackLab;
	public UILabel defenceLab;
	public GameObject sortStyle1;
	public GameObject sortStyle2;
	public deployIconSlot slotPrefab;
	public GameObject closeBtn;
	public UISprite selectedSp;
    public UILabel tip;
	private HerosWinController parent;
    /// <summary>
    /// This is true when neither side offers more than two deploy positions; it chooses between the
    /// two layout roots.
    /// </summary>
    private bool isTwoSlot = true;
	private List<EntityController> attackBuild;
	private List<EntityController> defenceBuild;
	private List<deployIconSlot> slotObjects = new List<deployIconSlot>();
	private EntityController currentSelectedEntity = null;
	private deployIconSlot currentSlot = null;
	private List<deployIconSlot> deployBgSlotDic;//专家基地背景

	public GameObject bg;
	public GameObject bg2;
    /// <summary>
    /// Slot objects are named with an increasing counter that is never reset, so names stay unique
    /// across rebuilds. Drag-end and lookup-by-name both rely on this.
    /// </summary>
    private int nameNum = 0;

	public void Init(HerosWinController _parent)
    {
		UIEventListener.Get (closeBtn).onClick = OnClose;
		parent = _parent;
		deployBgSlotDic = new List<deployIconSlot> ();
	}

	void OnEnable()
    {
        // While enabled, the window is registered with the window manager, whose close action
        // routes through OnClose. The background objects start hidden.
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject,()=>{ OnClose(closeBtn);});

        bg.SetActive (false);
		bg2.SetActive (false);
	}

	/// <summary>
	/// Clears selection and list references and disables hero dragging. It re-shows the background
	/// objects, so they stay visible until the next OnEnable hides them.
	/// </summary>
	public void Reset()
    {
		slotObjects.Clear ();
		currentSelectedEntity = null;
		selectedSp.gameObject.SetActive (false);
		currentSlot = null;
		parent.EnableHeroDrag(false);
		deployBgSlotDic.Clear ();
		bg.SetActive (true);
		bg2.SetActive (true);
	}

	public void UpdateUI()
    {
		tittleTxt.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_battle_deploy");
		attackLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_battle_attack");
		defenceLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_battle_defence");
	    tip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_deploy_tip");

		attackBuild = GetCanPlace (true);
		defenceBuild = GetCanPlace (false);

		// Capacity is the sum of canDeployCount over a side's buildings. For example, attack
		// buildings with 1 and 1 give 2, and defence buildings with 2 and 1 give 3. Because 3
		// exceeds 2, sortStyle2 is used.
		isTwoSlot = GetCanPlaceCount (attackBuild) > 2 || GetCanPlaceCount (defenceBuild) > 2 ? false : true;



		GameObject sortStyle = isTwoSlot ? sortStyle1 : sortStyle2;
		
		// The side labels are reparented under the chosen layout and zeroed, so they sit exactly
		// on that layout's anchors.
		attackLab.transform.parent = sortStyle.transform.FindChild("attackLabArcher");
		
		defenceLab.transform.parent = sortStyle.transform.FindChild("defenceLabArcher");

		attackLab.transform.localPosition = Vector3.zero;
		defenceLab.transform.localPosition = Vector3.zero;

		
		Transform attackHead = sortStyle.transform.FindChild ("attackStartArcher");
		Transform defenceHead = sortStyle.transform.FindChild ("defenceStartArcher");

		
		
		
		
		// Placeholders must be created before the real cells, because CreateCell removes any
		// placeholder whose building it fills.
		CreateSlotBg (attackHead, GlobalVars.deployAttackBuild);
		CreateSlotBg (defenceHead, GlobalVars.deployDefenceBuild);
		
		
		CreateCell (attackHead, attackBuild);

		CreateCell (defenceHead, defenceBuild);


		for (int i = 0; i < deployBgSlotDic.Count; i++) {
			deployBgSlotDic[i].gameObject.SetActive(true);
		}

		// Without an earlier selection, the first created slot becomes the deploy target, so
		// OnDeploy has a building to act on.
		if (currentSelectedEntity == null && slotObjects.Count > 0) {
            currentSelectedEntity = slotObjects[0].GetData() as EntityController;
			currentSlot = slotObjects[0];
		}
        gameObject.SetActive(true);
		parent.EnableHeroDrag(true); 
    }     

	private void CreateSlotBg(Transform archor, List<TagEnum>lst)
    {
		for (int i = 0; i < lst.Count; i++) {
			GameObject prefab = NGUITools.AddChild(archor.parent.gameObject, this.slotPrefab.gameObject);

			deployIconSlot comp = prefab.GetComponent<deployIconSlot>();
			EntityConfig config = EntityConfig.Get(lst[i]);
            var unlockStr = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_build_unlock"), config.GetDisplayName());
            // The town hall placeholder uses its own unlock message instead of the formatted
            // building-name text.
            if (lst[i] == TagEnum.town_hall)
            {
                unlockStr = Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_leader_3");
            }
            comp.Init(this, "0", unlockStr, 
			          "0", lst[i], TagEnum.NULL, true);
			// The placeholder's icon collider is disabled, so locked placeholders cannot be
			// clicked or selected.
			comp.icon.GetComponent<BoxCollider>().enabled = false;
			comp.UpdateUI();
			deployBgSlotDic.Add(comp);
			if(i == 0)
			{
			prefab.transform.position = archor.position;
			}

		    // Placeholder i is offset by i sprite widths plus 5 units per gap. With a width of
		    // 100, the third one (i = 2) sits 210 units right of the anchor.
		    prefab.transform.localPosition = archor.transform.localPosition + i * prefab.GetComponent<UISprite>().localSize.x * new Vector3 (1, 0, 0) + new Vector3 (5 * i, 0, 0);
			prefab.transform.GetComponent<UISprite>().color = new Vector4(1f,1f,0.73f,0.6f);
		}
	}
	int con = 0;
	private void CreateCell(Transform archor, List<EntityController>lst)
    {
		if (lst != null) {
			int slotCount = 0;//计算每条线最多可放英雄个数
			for (int i = 0; i < lst.Count; i++) {

					// A building gets one slot per deploy position it allows, so a building with
					// canDeployCount 2 produces two adjacent slots.
					for (int j = 0; j < lst[i].c.generalHelperConfig.canDeployCount; j ++) {
						GameObject prefab = NGUITools.AddChild (archor.parent.gameObject, this.slotPrefab.gameObject);
						prefab.name = nameNum+"";
						nameNum++;
						deployIconSlot comp = prefab.GetComponent<deployIconSlot>();
					    comp.icon.gameObject.name = prefab.name;

					// The icon collider is whitelisted for the input filter.
					// RemoveSlotFromWhiteList blacklists these again after a successful deploy.
					InputFilter.Whitelist(comp.icon.collider);
					
					RefreshSlot(lst[i], comp);
						// The placeholder whose data matches this building's entityId is destroyed
						// immediately and dropped from the list. This lets the real slot take its
						// place, and the later reactivation loop then skips it.
						deployIconSlot de = deployBgSlotDic.Find(x=>(int)x.GetData ()== (int)lst[i].entityId);
						if(de != null)
						{
						DestroyImmediate(de.gameObject);
						deployBgSlotDic.Remove(de);
						}
						slotObjects.Add(comp);
						if( i== 0){
						prefab.transform.position = archor.position;
						}

						// The town hall is pinned to the anchor and the fort to the second
						// position, whatever order they arrive in. Other buildings use the running
						// slotCount, which counts every slot already made on this row, including
						// town hall and fort slots.
						if(lst[i].entityId == TagEnum.town_hall)
						{
						prefab.transform.localPosition = archor.transform.localPosition;
						}
						else if(lst[i].entityId == TagEnum.fort)
						{
						prefab.transform.localPosition = archor.transform.localPosition + 1 * prefab.GetComponent<UISprite>().localSize.x * new Vector3 (1, 0, 0) + new Vector3 (5, 0, 0);
						}
						else
						{
						    prefab.transform.localPosition = archor.transform.localPosition + slotCount * prefab.GetComponent<UISprite>().localSize.x * new Vector3 (1, 0, 0) + new Vector3 (5 * slotCount, 0, 0);
						}
						slotCount ++;
						prefab.transform.GetComponent<UISprite>().color = new Vector4(1f,1f,1f,1f);

					    
						prefab.SetActive(true);
					}
			}
		}
	}

	public HerosWinController GetParent()
    {
		return parent;
	}
		  
	/// <summary>
	/// A drag ending on a named object is treated as a click on the slot with the same name; names
	/// come from the nameNum counter.
	/// </summary>
	public void OnDragEndEvent(GameObject obj)
    {
		if(obj != null)
		{
		GameObject gamel = null;
			for(int i = 0;i < slotObjects.Count ;i++)
			{
				if(obj.name == slotObjects[i].gameObject.name)
				{
				gamel = slotObjects[i].gameObject;
				break;
				}
			}
			if(gamel != null)
			{
			gamel.GetComponent<deployIconSlot>().OnClickMe(null);

			}
		}
	}
    private HeroData GetHero(List<HeroData> heros, TagEnum hero)
    {
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].HeroName == hero)
            {
                return heros[i];
            }
        }
        return null;
    }
    private List<EntityController> GetCanPlace(bool getAttack)
    {
		List<EntityController> lst = new List<EntityController>();
		List<EntityController> placeLst = Main.GetInstance().tagQuery.Get(TagEnum.generalDeployBuilding);
        for (int i = 0; i < placeLst.Count; i++)
        {
            // Only buildings with at least one deploy position on the requested side are eligible.
            // The town hall is also skipped until the player has at least one level of the
            // generals-defence tech.
            if (placeLst[i].c.generalHelperConfig.canDeployCount > 0 && getAttack == placeLst[i].c.generalHelperConfig.isAttackbuild)
            {
                if (placeLst[i].entityId == TagEnum.town_hall && Main.GetInstance().pm.GetTotalStat(TagEnum.Tech_GENERALS_DEFENCE) < 1)
                {
                    continue;
                }
                lst.Add(placeLst[i]);
            }
        }
		return lst;
	}
	private int GetCanPlaceCount (List<EntityController> builds)
    {
		int count = 0;
		// This sums deploy positions rather than counting buildings.
		for (int i = 0; i < builds.Count; i++) {
			count += builds[i].c.generalHelperConfig.canDeployCount;
		}
		return count;
	}

    void OnDisable()
    {
		// Slots are removed from the front until the list is empty, destroying each immediately so
		// no stale slot outlives the window.
		while (slotObjects.Count > 0) 
        {
			DestroyImmediate(slotObjects[0].gameObject);
			slotObjects.Remove (slotObjects[0]);
		}

		for (int i = 0; i < deployBgSlotDic.Count; i++) {
            Destroy(deployBgSlotDic[i].gameObject);
		}
		
		// Reset runs after the destruction loops, so the lists it clears no longer point at live
		// objects.
		Reset ();
		WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
	}

	private void OnClose(GameObject obj)
    {
        gameObject.SetActive(false);
	}

	public void OnDeploy(GameObject obj)
    {
		if (parent.CheckHeroUnLock())
        {
			EntityController deploedEntity = null;
            if(currentSelectedEntity == null)
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_deploy_after_unlock"));
                return;
            }
            // This reads the general currently on the target building, or NULL if there is none.
            // If the hero is already on another building, that building receives this value, so
            // the two generals swap. For example, with hero A on the fort and hero B on the town
            // hall, deploying A to the town hall puts B on the fort.
            TagEnum tag = currentSelectedEntity.GetActiveGenerals().Count > 0 ? currentSelectedEntity.GetActiveGenerals()[0] : TagEnum.NULL;
            if (IsInDeploy(parent.CurrentHero.HeroName, ref deploedEntity))
            {
                // Re-deploying a hero to the building it already occupies changes nothing.
                if (currentSelectedEntity.uniqueId == deploedEntity.uniqueId)
                {
                    return;
                }
                HeroData data = parent.CurrentHero;
                deployIconSlot slot = GetDeploySlot(data.HeroName);
                deploedEntity.SetDeployGeneral(tag); 
                RefreshSlot(deploedEntity, slot);
                Main.GetInstance().UpdateEntity(deploedEntity);
            }
            currentSelectedEntity.SetDeployGeneral(parent.CurrentHero.HeroName);
            Main.GetInstance().UpdateEntity(currentSelectedEntity);
            RefreshSlot(currentSelectedEntity, currentSlot);
            parent.UpdateAllHeroHead();
            Main.GetInstance().SavePlayerModel();

            RailsMgr.Instance.CheckDeployHeroFinish(true);
            // After a successful deploy, every slot collider is blacklisted for the input filter.
            RemoveSlotFromWhiteList();//input
        }
	}

    /// <summary>
    /// 移除槽位的 input 白名单。
    /// </summary>
    void RemoveSlotFromWhiteList()
    {
        for (int i = 0; i < slotObjects.Count; i++)
        {
            InputFilter.Blacklist(slotObjects[i].icon.collider);
        }
    }

    public void OnDismiss(GameObject obj)
    {
        // Only the currently selected building is cleared. The hero's slot icon falls back to the
        // empty-general sprite through RefreshSlot.
        currentSelectedEntity.SetDeployGeneral(TagEnum.NULL); 
        RefreshSlot(currentSelectedEntity, currentSlot);
        Main.GetInstance().UpdateEntity(currentSelectedEntity);        
        Main.GetInstance().SavePlayerModel();
        parent.UpdateAllHeroHead();
    }  

    private void RefreshSlot(EntityController _currentSelectedEntity, deployIconSlot _currentSlot)
    {
        TagEnum tag = _currentSelectedEntity.GetDeployGeneral();
        TagEnum type = TagEnum.NULL;
        string spName = "";
        if (tag != TagEnum.NULL)
        {
            int lev = 0;
            HeroData heroData = GetHero(parent.GetHeroList(), tag);
            if(heroData!=null)
            {
                lev = heroData.Level;
            }
            type = tag;
            // The sprite depends on the hero's level. If the hero is not in the parent's list or
            // its level is 0, the sprite name stays empty while the slot still records the hero
            // type.
            if (lev != 0)
            {
                spName = Util.GetUnitSpriteName(tag, lev);
            }
        }
        else
        {
            type = TagEnum.NULL;
            spName = "marketGenerals";
        }

        // The slot is reset before re-initialising, so data from the previous building or general
        // does not carry over.
        _currentSlot.Reset();
        _currentSlot.Init(this, spName, _currentSelectedEntity.GetDisplayName(), string.Empty, _currentSelectedEntity, type, false);
        _currentSlot.UpdateUI();
    }

    /// <summary>
    /// 找到名称符合的建筑
    /// </summary>
    /// <param name="buildName"></param>
    public void SelectDeploySlotByTagEnum(string buildName)
    {
        GameObject gameObj = null;
        for (int i = 0; i < slotObjects.Count; i++)
        {            
            // Slots are matched by object name, and only the first match is selected.
            if (buildName == slotObjects[i].gameObject.name)
            {
                gameObj = slotObjects[i].gameObject;
                SelectSlot(slotObjects[i].GetData(), gameObj);
                break;
            }
        }
    }

	public void SelectSlot(object data, GameObject slot)
    {
		currentSelectedEntity = data as EntityController;
		// The highlight sprite follows the chosen slot, and that slot becomes the target for
		// OnDeploy and OnDismiss.
		selectedSp.transform.position = slot.transform.position;
		currentSlot = slot.GetComponent<deployIconSlot>();
	}

    /// <summary>
    /// Determines whether the specified hero is in deploy.
    /// </summary>
    /// <returns><c>true</c> if the specified hero is in deploy; otherwise, <c>false</c>.</returns>
    /// <param name="_general">Hero.</param>
    private bool IsInDeploy(TagEnum _general, ref EntityController ec)
    {
        // Attack buildings are searched before defence buildings, and the first building holding
        // the general is returned through ec.
        for (int i = 0; i < attackBuild.Count; i++)
        {
            if (attackBuild[i].GetDeployGeneral() == _general)
            {
                ec = attackBuild[i];
                return true;
            }
        }
        for (int i = 0; i < defenceBuild.Count; i++)
        {
            if (defenceBuild[i].GetDeployGeneral() == _general)
            {
                ec = defenceBuild[i];
                return true;
            }
        }
        return false;
    }

    private deployIconSlot GetDeploySlot(TagEnum _general)
    {
        EntityController ec = null;
        if (IsInDeploy(_general, ref ec))
        {
            for (int i = 0; i < slotObjects.Count; i++)
            {
                // Reference comparison finds the slot whose data is the same building instance
                // that IsInDeploy returned.
                if (ec == (EntityController)slotObjects[i].GetData())
                {
                    return slotObjects[i];
                }
            }
        }
        return null;
    }
}
