using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public partial class WinMgr: MonoBehaviour
{
    public void ShowResourceBuyAndWorkerFinishPopup(int workersNeeded, int resourceAmount, TagEnum resourceKey,
		string categoryName = "", string objectName = "", int objectLevel = 0, System.Action callback = null)
    {
        CitizenManager citizenMgr = Main.GetInstance().citizenManager;
		
		int available = citizenMgr.GetNumCitizensAvailable ();
        // This is the shortfall of free citizens. It is zero or negative when enough are already
        // idle.
        int numNeeded = workersNeeded - available;
		
		
        // Nothing is shown while another ok/close popup is open, so a second request cannot stack
        // a popup on top of it. Gems are never bought through this path.
        if (!okCloseWin.gameObject.activeSelf && resourceKey != TagEnum.GEMS)
        {
            // The storage cap is checked before workers. If the resources would not fit, the
            // player sees the warning and the worker check is never reached.
            if (Main.GetInstance().pm.GetMaxResourceQuantity(resourceKey) < Main.GetInstance().pm.GetTotalStat(resourceKey) + resourceAmount)
            {
				// The storage warning is shown only from age 2 on. Below that, an over-capacity
				// request does nothing at all.
				if (Main.GetInstance().pm.GetAge() >= 2)
				{
					Analytics.GetEvent<DialogEvent>().GlobalMessage("resource_cant_hold", objectName, objectLevel);
					
					string message = string.Format(Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(resourceKey))+"\n";
			        // The hint depends on the resource. Gold points to the market, food to the
			        // mill, and every other type to the refinery.
			        if (resourceKey == TagEnum.GOLD)
			        {
			            IList<EntityController> ecs = Main.GetInstance().tagQuery.Get(TagEnum.market);
			            // Only the first market returned is checked. With no market the hint
			            // suggests building one; while it upgrades, the hint suggests speeding it
			            // up.
			            if (ecs.Count < 1)
			            {
							message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_buy_market");
			            }
						else if (ecs[0].IsUpgrading())
			            {
							message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_speedup_market");
						}
			            else
			            {
							message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
			            }
			        }
			        else if (resourceKey == TagEnum.FOOD)
			        {
			            message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
			        }
			        else
			        {
			            message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
			        }
			        GlobalMessage.Add(message);
				}
            }
            else if (!citizenMgr.CanFreeUpWorkers(numNeeded))
            {
				GlobalMessage.Add(string.Format(Main.GetInstance ().miscMessagesMgr.GetWithLoc("citizens_not_enough"), UIMarkup.buildersIcon));
				
            }
            else
            {
                List<EntityController> consumers;
				// The total price adds the gems needed to free the missing workers to the gems
				// needed for the resources. When numNeeded is zero or negative, only the resource
				// part is expected to count.
				int gemCost = citizenMgr.GetCostToFreeUpWorkers(numNeeded, out consumers) + BuyoutCalculator.ConvertResourcesToGems(resourceAmount, resourceKey);
				// The stored total is read before the popup opens, so the incidence recorded on
				// confirm compares against the amount held before the purchase.
				int previousAmount = (Main.GetInstance().pm.GetTotalStat(resourceKey));
				string proceedButton = gemCost + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
				
                Analytics.GetEvent<DialogEvent>().View("worker_finish_popup", objectName, objectLevel);
				
				// The first delegate runs when the popup updates and plays the resource animation.
				// The second runs only on confirm and applies the purchase.
				GetInstance().ShowOkClosePopupWithUpdate(string.Empty, delegate(PopupWinController pwc){
#if KEPT_OUT
				
				TextMeshProGUI resourceText = null;
				if(resourceKey == TagEnum.GOLD)
				{
					resourceText = Main.GetInstance().uiRoot.GetComponent<HudWinController>().goldText;
				}
				else if(resourceKey == TagEnum.WOOD)
				{
				    resourceText = Main.GetInstance().uiRoot.GetComponent<HudWinController>().woodText;
				}
				else if(resourceKey == TagEnum.FOOD)
				{
				    resourceText = Main.GetInstance().uiRoot.GetComponent<HudWinController>().foodText;
				}
				else if(resourceKey == TagEnum.OIL)
				{
					resourceText = Main.GetInstance().uiRoot.GetComponent<HudWinController>().oilText;
				}
				else
					Debug.LogError( "Wrong resource type");
				
				AnimateResource( resourceText, resourceAmount, resourceKey );
#endif
				},delegate(){

				// The freed workers are marked used one by one. The conversion event is logged
				// once per consumer, so it is not logged at all when there are no consumers.
				foreach (EntityController ec in consumers)
				{
					ec.DoFreeBuyThrough();
					Analytics.GetEvent<BuildingEvent>().ConvertResourceToCrowns(resourceKey.ToString(), resourceAmount, BuyoutCalculator.ConvertResourcesToGems(resourceAmount, resourceKey));
				}
				
				Main.GetInstance().pm.SimAdd(resourceKey, resourceAmount);

				Analytics.GetEvent<BuildingEvent>().CompleteBuildTimeWithCrowns("resource_buy",  objectName, objectLevel, gemCost, 0, false);

				AudioMgr.Play( TagEnum.accelerate );
				if (callback != null) callback();

				// The help overlay is hidden once the stat is at least 1, after the callback has
				// run.
				if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FUEL_HAS_TREAT) >= 1)
				{
					HelpMgr.GetInstance().Hide(false);
				}

						
				// previousAmount was captured when the popup opened, not at confirm time.
				UpdateResourceIncidence.AddIncidece(previousAmount ,resourceKey);
					
					
				}, proceedButton, delegate() {});
            }
        }
    }

    /// <summary>
    /// Convenience overload that passes empty analytics names and level 0.
    /// </summary>
    public void ShowResourceBuyPopup(int amount, TagEnum type, System.Action callback)
    {
        ShowResourceBuyPopup(amount, type, string.Empty, string.Empty, 0, callback);
    }

    public void ShowResourceBuyPopup(int amount, TagEnum type, string categoryName = "", string objectName = "", int objectLevel = 0, System.Action callback = null)
    {
		
		FuzzingCoefficients amountCoefficients;
		amountCoefficients = new FuzzingCoefficients
				{
					random = 123456789,
					xor1 = 2762319527u,
					xor2 = 3284394722u
				};

		// The amount is kept in fuzzed form from here on, and every read goes through Get with the
		// same coefficients, so both values must share this one coefficient set.
		FuzzedInt fuzzedAmount = FuzzedInt.Create(ref amountCoefficients, amount);

        if (!okCloseWin.gameObject.activeSelf)
        {
			
			
			
            // There is no buy path for gems, so the not-enough-crowns flow is shown.
            if (type == TagEnum.GEMS)
            {
                GetInstance().NotEnoughCrowns();
            }
			else
			{
                // The current total is fuzzed with the same coefficients as the amount, so both
                // can be read back together in the capacity check.
                FuzzedInt previousAmount = FuzzedInt.Create(ref amountCoefficients, Main.GetInstance().pm.GetTotalStat(type));
                
				// Capacity check: if the stored amount plus the purchase would exceed the maximum,
				// a warning is shown in place of the purchase popup. For example, with a maximum
				// of 5000, 4200 held and 1000 requested, 5200 is over the cap and no popup opens.
				if (Main.GetInstance().pm.GetMaxResourceQuantity(type) < previousAmount.Get(ref amountCoefficients) + fuzzedAmount.Get(ref amountCoefficients))
                {
						if (Main.GetInstance().pm.GetAge() >= 2)
						{
							Analytics.GetEvent<DialogEvent>().GlobalMessage("resource_cant_hold", objectName, objectLevel);
							
							string message = string.Format(Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(type))+"\n";
						        if (type == TagEnum.GOLD)
						        {
						            IList<EntityController> ecs = Main.GetInstance().tagQuery.Get(TagEnum.market);
						            if (ecs.Count < 1)
						            {
										message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_buy_market");
						            }
									else if (ecs[0].IsUpgrading())
						            {
										message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_speedup_market");
									}
						            else
						            {
										message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
						            }
						        }
						        else if (type == TagEnum.FOOD)
						        {
						            message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
						        }
						        else
						        {
						            message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
						        }
	        			        GlobalMessage.Add(message);
						}
                }
                else
                {
                    // The price is computed once when the popup is built. The button label and the
                    // confirm handler both use this same value.
                    int gemCost = BuyoutCalculator.ConvertResourcesToGems(fuzzedAmount.Get(ref amountCoefficients), type);
					
					string proceedButton = gemCost + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
					
                    Analytics.GetEvent<PaymentEvent>().EnterFunnel("need_resources", "view_need_resources", string.Empty);
					
                    GetInstance().ShowOkClosePopupWithUpdate(string.Empty, delegate(PopupWinController pwc){
						
							
								// The fuzzed amount is recorded on popup update. The confirm
								// handler does not record it again.
								FuzzedResourceIncidence.AddIncidece(fuzzedAmount,type);
						
						}, delegate()
					{
						
#if KEPT_OUT
						Analytics.GetEvent<PaymentEvent>().TransactionFuzzed(gemCost, type.ToString(),fuzzedAmount, 1,true);
#endif
						
						
						// Each purchase is treated as boat trips of this capacity. For example,
						// 2500 units with a capacity of 1000 rounds up to 3 trips.
						float realBoatCapacity = Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_TRANSPORT_CAPACITY);
						int amountSent = 0;
						float numTrips;
						if (type == TagEnum.FOOD)
						{
							numTrips = Mathf.Ceil((float)fuzzedAmount.Get(ref amountCoefficients) / realBoatCapacity);
							// amountSent is the per-trip gift for this resource times the trip
							// count. With 3 trips and a gift of 10, it is 30.
#if KEPT_OUT
							amountSent = Main.GetInstance().miscMessagesMgr.cashGifts.FOOD * Mathf.CeilToInt( numTrips);
#endif
							
							Analytics.GetEvent<BuildingEvent>().ConvertResourceToCrowns("FOOD", fuzzedAmount.Get(ref amountCoefficients), BuyoutCalculator.ConvertResourcesToGems(fuzzedAmount.Get(ref amountCoefficients), TagEnum.FOOD));
						}
						else if (type == TagEnum.GOLD)
						{
							numTrips = Mathf.Ceil((float)fuzzedAmount.Get(ref amountCoefficients) / realBoatCapacity);
#if KEPT_OUT
							amountSent = Main.GetInstance().miscMessagesMgr.cashGifts.GOLD * Mathf.CeilToInt( numTrips);
#endif
							
							Analytics.GetEvent<BuildingEvent>().ConvertResourceToCrowns("GOLD", fuzzedAmount.Get(ref amountCoefficients), BuyoutCalculator.ConvertResourcesToGems(fuzzedAmount.Get(ref amountCoefficients), TagEnum.GOLD));
						}
						else if (type == TagEnum.WOOD)
						{
							numTrips = Mathf.Ceil((float)fuzzedAmount.Get(ref amountCoefficients) / realBoatCapacity);
#if KEPT_OUT
							amountSent = Main.GetInstance().miscMessagesMgr.cashGifts.WOOD * Mathf.CeilToInt( numTrips);
#endif
						
							Analytics.GetEvent<BuildingEvent>().ConvertResourceToCrowns("WOOD", fuzzedAmount.Get(ref amountCoefficients), BuyoutCalculator.ConvertResourcesToGems(fuzzedAmount.Get(ref amountCoefficients), TagEnum.WOOD));
						}
						else if (type == TagEnum.OIL)
						{
							numTrips = Mathf.Ceil((float)fuzzedAmount.Get(ref amountCoefficients) / realBoatCapacity);
#if KEPT_OUT
							amountSent = Main.GetInstance().miscMessagesMgr.cashGifts.OIL * Mathf.CeilToInt( numTrips);
#endif
							
							Analytics.GetEvent<BuildingEvent>().ConvertResourceToCrowns("OIL", fuzzedAmount.Get(ref amountCoefficients), BuyoutCalculator.ConvertResourcesToGems(fuzzedAmount.Get(ref amountCoefficients), TagEnum.OIL));
						}
						else
						{
							// amountSent stays 0 for types not listed, and that 0 is what gets
							// reported.
							Debug.LogError("skuBuyResources - unhandled resource type " + type);
						}
						
						RemoteServices remoteServices;
						// remoteServices comes from ResolveAll and has to be set before the
						// purchase request below.
						Incidence.ResolveAll(out remoteServices);
		                // The fuzzed amount is handed straight to the remote purchase and is not
		                // decoded here.
		                remoteServices.BuyResourcesWithGems(gemCost, fuzzedAmount, type, 1, true);

						Analytics.GetEvent<BuildingEvent>().CompleteBuildTimeWithCrowns("resource_buy",  objectName, objectLevel, gemCost, 0, false , 0, "-1", amountSent);

						AudioMgr.Play( TagEnum.accelerate );
						if (callback != null) callback();

						if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FUEL_HAS_TREAT) >= 1)
						{
							HelpMgr.GetInstance().Hide(false);
						}
					
					},proceedButton, delegate(){
						
							// Cancelling only closes the funnel. No resources or gems change.
							Analytics.GetEvent<PaymentEvent>().EnterFunnel("need_resources", "cancel_at_resources", string.Empty);
												
					});
                }
            }
        }
    }
	
	/// <summary>
	/// This runs the same capacity check as the buy popup but opens no popup. The callback runs
	/// only when the amount fits.
	/// </summary>
	public void ShowResorceLimitTip(int amount, TagEnum type, System.Action callback=null)
	{

		FuzzingCoefficients amountCoefficients;
		amountCoefficients = new FuzzingCoefficients
				{
					random = 123456789,
					xor1 = 2762319527u,
					xor2 = 3284394722u
				};

		FuzzedInt fuzzedAmount = FuzzedInt.Create(ref amountCoefficients, amount);

		if (type == TagEnum.GEMS)
		{
			GetInstance().NotEnoughCrowns();
		}
		else
		{
			FuzzedInt previousAmount = FuzzedInt.Create(ref amountCoefficients, Main.GetInstance().pm.GetTotalStat(type));

			// Going over the cap blocks the callback at every age. The message itself appears only
			// from age 2.
			if (Main.GetInstance().pm.GetMaxResourceQuantity(type) < previousAmount.Get(ref amountCoefficients) + fuzzedAmount.Get(ref amountCoefficients))
			{
				if (Main.GetInstance().pm.GetAge() >= 2)
				{
					Analytics.GetEvent<DialogEvent>().GlobalMessage("resource_cant_hold", string.Empty, 0);

					string message = string.Format(Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_cant_hold"),
						UIMarkup.GetResourceTextIcon(type))+"\n";
					if (type == TagEnum.GOLD)
					{
						IList<EntityController> ecs = Main.GetInstance().tagQuery.Get(TagEnum.market);
						if (ecs.Count < 1)
						{
							message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_buy_market");
						}
						else if (ecs[0].IsUpgrading())
						{
							message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_speedup_market");
						}
						else
						{
							message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
						}
					}
					else if (type == TagEnum.FOOD)
					{
						message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
					}
					else
					{
						message += Main.GetInstance ().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
					}
					GlobalMessage.Add(message);
				}
			}
			else
			{
				if (callback != null) callback();
			}
		}
	}

    public void ShowRetrainArmyWin()
    {
        
        SetActiveAnimated(RetrainArmyWin.gameObject, true);
        RetrainArmyWin.OnShow();
    }

    /// <summary>
    /// Only one saving indicator is shown at a time. While it is already active, later calls do not
    /// move or reparent it.
    /// </summary>
    public void ShowSavingAnimation(float x = 0, float y = 0, GameObject parent = null)
    {
        if (!loadingSnakeWin.gameObject.activeSelf)
        {
            if (parent!=null)
            {
              // The indicator is moved under the given parent, or under the UI root when none is
              // passed. The position is then set in that parent's local space.
              Util.Parent(loadingSnakeWin.gameObject, parent);
            }
            else
            {
                Util.Parent(loadingSnakeWin.gameObject, GetInstance().UIRoot);
            }

            loadingSnakeWin.gameObject.transform.localPosition = new Vector3(x, y, 0f);

            loadingSnakeWin.gameObject.SetActive (true);
        }
    }

	public void ShowAutoAnimation(float ts)
	{
		if (!loadingSnakeWin.gameObject.activeSelf)
		{
			Debug.Log ("show loading circle");
			loadingSnakeWin.gameObject.transform.localPosition = Vector3.zero;
			loadingSnakeWin.gameObject.SetActive (true);
			// The duration is set after activation, at the center of the current parent.
			loadingSnakeWin.SetDuration (ts);
		}
	}

	public void ShowWifiAnimation()
	{
		if (!LoadingWifiWin.gameObject.activeSelf)
		{
			Debug.Log ("show Wifi Icon");
			LoadingWifiWin.gameObject.SetActive (true);
		}
	}

    public void ShowSecondaryLoadingBar(float progress)
    {
        loadingWin.SetSecondaryProgress(progress);
    }

    public void ShowSettingsButton()
    {
        HudWinController component = hudWin;
        component.settingsButton.SetActive(true);
    }

    public void ShowSettingsWin()
    {
        Main.GetInstance().GameInput.OnOpenWindow();
        // The windows are closed and the animation played only on first open. The UI refreshes on
        // every call.
        if (!isSettingsShown)
        {
            CloseUIs();
            SetActiveAnimated(settingsWin.gameObject, true);
            isSettingsShown = true;
        }
        settingsWin.UpdateUI();
    }

    public void ShowShieldWin()
    {
        hudWin.shieldWin.SetActive(true);
    }

    public void ShowSpecialDeal(int id)
    {
        SetActiveAnimated(specialDealWin.gameObject, true);
        specialDealWin.ShowSpecialDeal(id);

    }

    public void ShowSpellInfoWin(TagEnum spell, int spellLevel)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        infoWin.SetSpell(spell, spellLevel);
    }

    public void ShowSpellUpgradeWin(TagEnum spellType, EntityController temple, bool displayOnly = false)
    {
        upgradeWin.SetSpell(spellType, temple, displayOnly);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }

    public void ShowTechInfoWin(EntityController library, TechConfig tech)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        infoWin.SetTech(library, tech);
    }

    public void ShowTollCollectorWin(EntityController tc, bool first)
    {
        tollCollectorWin.Show(tc, first);
    }

    public void ShowTradeWin(EntityController th)
    {
        collectionsWin.Show(th, delegate {
            Main.GetInstance().GameInput.UnlockSelection(false);
            Main.GetInstance().GameInput.DoUnselect(false);
		});
    }
	
	public void ShowTrainGeneral(EntityController troopFactory, bool cycle=false)
	{
		// When cycle is set, the player is switching between factories, so the open windows and
		// the camera state are left as they are.
		if (!cycle)
		{
		    CloseUIs();
		    Main.GetInstance().SetMainCameraRender(false);
		}
		SetActiveAnimated(trainGeneralWin.gameObject, true);
		trainGeneralWin.SetCastle(troopFactory);
		trainGeneralWin.UpdateUI();
		
		ShowTrainNavWin(troopFactory);
	}
	
	public void ShowTrainingCurrentFood()
	{
		trainNavWin.curFoodTrainingContainer.SetActive(true);
		trainNavWin.m_leagueObj.SetActive(false);
		int currentFood = Main.GetInstance ().pm.GetTotalStat (TagEnum.FOOD);
		int currentMax = Main.GetInstance ().pm.GetTotalMaxStat (TagEnum.FOOD);
        // The target is clamped so the bar never shows more food than the maximum.
        int target = Mathf.Min(currentFood, currentMax);
		trainNavWin.SetTargetFood (target);
		trainNavWin.SetMaxFood (currentMax);
	}
	
	public void ShowTrainingCurrentOil()
	{
		trainNavWin.m_leagueObj.SetActive (false);
		trainNavWin.curOilTrainingContainer.SetActive(true);
		int currentOil = Main.GetInstance().pm.GetTotalStat (TagEnum.OIL);
		int currentMax = Main.GetInstance().pm.GetTotalMaxStat (TagEnum.OIL);
		int target = Mathf.Min(currentOil, currentMax);
		trainNavWin.SetTargetOil (target);
		trainNavWin.SetMaxOil (currentMax);
	}
	
	
	public void ShowTrainNavWin(EntityController ec)
	{
		trainNavWin.Show(ec);
	}
	
	public void ShowTrainSpells(EntityController spellFactory, bool cycle = false)
	{

		if (!cycle)
		{
		    CloseUIs();
		    Main.GetInstance().SetMainCameraRender(false);
		}

		SetActiveAnimated(trainSpellsWin.gameObject, true);
		trainSpellsWin.SetSpellFactory(spellFactory);
		trainSpellsWin.UpdateUI();
		
		ShowTrainNavWin(spellFactory);
	}
	
    public void ShowTrainTroops(EntityController troopFactory, bool cycle = false)
    {
        // The profile scope covers the whole window setup and closes when the block ends.
        using (PrintProfileScope profile = new PrintProfileScope(string.Format("{0} : Train", troopFactory.GetDisplayName())))
        {
			if (!cycle)
            {
                CloseUIs();
                // The selection is unlocked and then cleared before the camera stops rendering the
                // world.
                Main.GetInstance().GameInput.UnlockSelection(false);
                Main.GetInstance().GameInput.DoUnselect(false);
                Main.GetInstance().SetMainCameraRender(false);
            }
            trainTroopsWin.SetTroopFactory(troopFactory);
            ShowUIWindow(trainTroopsWin);
            ShowTrainNavWin(troopFactory);
        }
    }
	
	public void ShowTroopInfoWin(TroopConfig node, int levelOverride = 0, TagEnum nationOverride = TagEnum.NULL, bool researching = false, int stage = 0, List<Equipment> eqs = null)
	{
		SetActiveAnimated(infoWin.gameObject, true);
		infoWin.SetTroopNode(node, levelOverride, nationOverride, researching, stage, eqs);
	}

    public void ShowTroopUpgradeWin(TagEnum type, EntityController armory, bool displayOnly = false)
    {
        upgradeWin.SetTroopNode(type, armory, displayOnly);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }

    public void ShowFortifyUpgradeWin(EquipmentSystem.TechnologyConfig tech, bool flag = true)
    {
        upgradeWin.SetFortifyNode(tech, flag);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }
    public void ShowEquipmenMaketWin(EquipmentSystem.EquipmentConfig cf, System.Action callBack)
    {
        upgradeWin.SetEquipmentMakeNode(cf, callBack);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }

    public void ShowForgeInfoWin(EquipmentSystem.EquipmentConfig config)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        infoWin.SetForge(config);
    }

    public void ShowEquipmentInfoWin(Equipment equipment)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        infoWin.SetEquipment(equipment);
    }

    public void ShowEquipmentUpgradeWin(Equipment cf, System.Action callBack)
    {
        upgradeWin.SetEquipmentUpgradeNode(cf, callBack);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }
	
	public void ShowTradeGoodInforWin(TagEnum tag)
	{
		infoWin.SetTradeGoodsWin(tag);
		SetActiveAnimated(infoWin.gameObject, true);
	}

    public void ShowGiftGoodsInforWin(TagEnum tag)
    {
        infoWin.SetGiftGoodsWin(tag);
        SetActiveAnimated(infoWin.gameObject, true);
    }

    public void ShowBagUseWin(ItemBase item, System.Action<ItemBase, int> UseBagGoods)
    {
        useWin.SetData(item, UseBagGoods);
        CreateUseWin();
    }
    

    public void ShowUIWindow(IUIWindow window)
    {
        window.Show();
    }
	
	public void ShowUnitTestWin()
	{
		unitTestWin.Show();
		// This global flag is set here and never cleared in this file.
		GlobalVars.inUnitTestMode = true;
	}
	
    public void ShowUpgradeWin(EntityController ec)
    {
        SetActiveAnimated(upgradeWin.gameObject, true);
        upgradeWin.SetGameObject(ec);
    }

	public void ShowUpgradeWin(ICollection<EntityController> ecs, EntityController ec)
    {
        SetActiveAnimated(upgradeWin.gameObject, true);
		upgradeWin.SetGameObjects(ecs, ec);
    }

    public void ShowVaultWin(EntityController ec)
    {
        using (PrintProfileScope profile = new PrintProfileScope("VaultWin"))
        {
            CloseUIs();
            vaultWin.Show(ec);
            SetActiveAnimated(vaultWin.gameObject, true);
        }
    }

	public void ShowWonderUpgrade(EntityController ec)
	{
		AudioMgr.Play(TagEnum.wonder,AudioClipAction.Finish);
		SetActiveAnimated(eventCompleteWin.gameObject, true);
		eventCompleteWin.SetWonder(ec,true);
	}
	
	public void ShowWonderComplete(EntityController ec)
	{
		AudioMgr.Play(TagEnum.wonder,AudioClipAction.Finish);
		SetActiveAnimated(eventCompleteWin.gameObject, true);
		eventCompleteWin.SetWonder(ec,false);
	}

    public void ShowWonderReplaceUpgradeWin(EntityController ec, TagEnum type)
    {
        upgradeWin.SetWonderReplace(ec, type);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }
    public void ShowWonderReplaceWin(EntityController ec)
    {
        SetActiveAnimated(WonderReplaceWin.gameObject, true);
        WonderReplaceWin.OnShow(ec);
    }

	public void ShowWonderSelect()
	{
		SetActiveAnimated(wonderSelectWin, true);
	}
	
	public void ShowWorkerFinishPopup(int available, int consumed, System.Action okCallback = null)
	{
	
		if (!okCloseWin.gameObject.activeSelf)
	    {
	        CitizenManager citizenMgr = Main.GetInstance().citizenManager;
			
			int numNeeded = consumed - available;

	        List<EntityController> consumers;
	        int gemCost = citizenMgr.GetCostToFreeUpWorkers(numNeeded, out consumers);
			
			// While the rails are enabled and the first-time flow has not finished, the needed
			// workers are freed at no cost and no popup is shown.
			if (RailsMgr.Instance.IsEnabled() == true && Main.GetInstance().pm.GetTotalStat (TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1)
			{
				foreach (EntityController ec in consumers)
				{
					ec.DoFreeBuyThrough();
				}	
			}
			else if (!citizenMgr.CanFreeUpWorkers(numNeeded))
			{
				GlobalMessage.Add(String.Format(Main.GetInstance ().miscMessagesMgr.GetWithLoc("citizens_not_enough"), UIMarkup.buildersIcon));
			}
			else
			{
				
				string proceedButton = gemCost + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
				
				// If the cost comes to zero gems, the button shows a plain OK in place of a price.
				if (gemCost < 1)
				{
						proceedButton = "OK";
				}
				
				
				GetInstance().ShowOkClosePopupWithUpdate(String.Empty, delegate(PopupWinController obj) {}, delegate()
				{
									
				foreach (EntityController ec in consumers)
				{
				   ec.DoFreeBuyThrough();
				}
				
				// The gem cost is subtracted directly here. This differs from the resource popups,
				// which deduct through remote services.
				Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, gemCost);
				Analytics.GetEvent<BuildingEvent>().CompleteBuildTimeWithCrowns("worker_buy", "worker_finish", 0, gemCost, 0, false);
				AudioMgr.Play(TagEnum.accelerate);
				
				Main.GetInstance ().SKUClaimWorkersReturnToGame();
				
				if (okCallback != null) okCallback();

						},proceedButton, delegate()
				{
				});
			}

        }
	}
	
    public void ShowWorkWin(EntityController ec)
    {
        upgradeWin.SetWonder(ec);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }

    public void ShowWorldWar(bool returningFromBattle = false)
    {
		// During maintenance, only an informational popup is shown and none of the world-war state
		// changes.
		if (Main.GetInstance ().worldWarMgr.InMaintenance ()) 
		{
			GetInstance ().ShowConfirmPopup (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("error_worldwar_down_title"), Main.GetInstance ().miscMessagesMgr.GetWithLoc ("error_worldwar_down_body"), delegate() {
				
			}, Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_ok"));
		} 
		else 
		{
			AudioMgr.Stream (TagEnum.world_war_menu_music);
			CloseUIs ();
			HideHudWin ();

			Main.GetInstance ().worldWarMgr.AllianceCheck (null);

			SetActiveAnimated (worldWarWin.gameObject, true);
			worldWarWin.UpdateUI ();
			// Zooming only happens when returning from a battle with a dot still selected.
			if (returningFromBattle && worldWarWin.GetSelectedDotController () != null) {
				worldWarWin.ZoomToSelectedDot ();
			}
			SetActiveAnimated (worldWarHud.gameObject, true);
			worldWarHud.UpdateUI ();
			// A report that was left open is shown again over the restored map.
			if (worldWarReport.IsOpen ()) {
				ShowWorldWarReport ();
			}
			Main.GetInstance ().SetMainCameraRender (false);
			// The world-war flag is set last, after the camera has been turned off.
			m_inWorldWar = true;
		}
	
    }

    public void ShowWorldWarButton()
    {
        // The button appears from age 3. Calls made before that leave it hidden.
        if(Main.GetInstance().pm.GetAge() >= 3)
        {
            HudWinController component = hudWin;
            component.worldWarButton.SetActive(true);
        }
    }
}
