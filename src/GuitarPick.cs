/*
 * Wraps a spawned UI pick object together with the entity it belongs to, and decides what a click
 * on it does. InstantiateGuitarPick picks a prefab from the UI prefab factory by Icon, clones it
 * and passes the clone to the constructor. The constructor stores both references and attaches the
 * click handler. On click the handler does one of three things: it harvests, it selects the entity
 * through the input handler, or, when a tap should harvest but cannot, it explains why with bubble
 * text, a rail step or a global message.
 */
using System;
using UnityEngine;

public class GuitarPick 
{
	/// <summary>
	/// Each value maps to one prefab in InstantiateGuitarPick, so a new value needs its own case
	/// there or creation throws.
	/// </summary>
	public enum Icon
	{
		Gold,
		Food,
		Oil,
		Battle,
		Treasure,
		Colosseum,
		Terracotta,
		Age,
		Expansion,
		FTUE,
		Armory,
		Library,
		Emissary,
		League,
		Mercenary,
		RearmTrap,
		Brandenburg,
		Vault,
		Event_Ninja_Camp,
		Event_Present_Workshop,
		Event_Genghiskhan_Building,
		Event_French_Consulate
	}

	public EntityController EntityController
	{
		get;
		private set;
	}

	public GameObject GameObject
	{
		get;
		private set;
	}

	public GuitarPick(EntityController entityController, GameObject gameObject) 
	{
		EntityController = entityController;
		GameObject = gameObject;
		
		// The lambda reads EntityController when the click happens, not when the handler is
		// attached.
		UIEventListener.Get(gameObject).onClick += (go) => {
			if (EntityController.ShouldHarvestOnTap() && EntityController.CanHarvest())
			{
				DBG.AddEventHistory("guitar_pick_click: " + EntityController.name);
				EntityController.DoHarvest();
			}
			else if (!EntityController.ShouldHarvestOnTap() || EntityController.CanHarvest())
			{
				// Unselects first so the previous selection is cleared before this entity is
				// selected.
				Main.GetInstance().inputHandler.DoUnselect(false);
				Main.GetInstance().inputHandler.DoSelect(EntityController, false);
			}
			else
			{
				// The remaining case is that a tap should harvest but CanHarvest said no, and the
				// resource type picks the feedback. NULL gives none at all.
				TagEnum resourceType = EntityController.GetHarvestResourceType();
				if (resourceType == TagEnum.TROOPS) {
					EntityController.AddBubbleText(Main.GetInstance().miscMessagesMgr.GetWithLoc("troop_over_cap"));
				} else if (resourceType == TagEnum.NULL) {
					
				} else {
					// The stat gates a one-off rail step. FOOD or GOLD raise it by 1, so once it
					// reaches 1 later taps skip this block. Other types leave it unchanged and
					// fall through.
					if (EntityController.pm.GetTotalStat(TagEnum.STAT_FTUE_RESOURCES) < 1) {
						switch (resourceType) {
						case TagEnum.FOOD:
							RailsMgr.Instance.Go("food_cap", true);
							EntityController.pm.SimAdd(TagEnum.STAT_FTUE_RESOURCES, 1);
							BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_RESOURCES, 1, BgAnalysis.GETRESON.NONE);
							break;
						case TagEnum.GOLD:
							RailsMgr.Instance.Go("gold_cap", true);
							EntityController.pm.SimAdd(TagEnum.STAT_FTUE_RESOURCES, 1);
							BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_RESOURCES, 1, BgAnalysis.GETRESON.NONE);
							break;
						default:
							break;
						}
						
					}
					// Runs for every type other than troops and null, whether or not the rail step
					// above ran.
					EntityController.SetHideDisabledPick(true);
					// string.Format puts the resource icon markup wherever the localized text has
					// {0}.
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), UIMarkup.GetResourceTextIcon(EntityController.GetHarvestResourceType())));
				}
			}
		};
	}

	/// <summary>
	/// Clones the prefab that matches icon and wraps the clone with the entity. A value outside the
	/// enum's listed cases throws ArgumentOutOfRangeException naming icon.
	/// </summary>
	public static GuitarPick InstantiateGuitarPick(EntityController entityController, Icon icon)
	{
		UIPrefabFactory uiPrefabs = WinMgr.GetInstance().uiPrefabs;
		GameObject gameObject;
		switch (icon)
		{
		case Icon.Gold:
			gameObject = (GameObject.Instantiate(uiPrefabs.goldGuitarPick) as GameObject);
			break;
		case Icon.Food:
			gameObject = (GameObject.Instantiate(uiPrefabs.foodGuitarPick) as GameObject);
			break;
		case Icon.Oil:
			gameObject = (GameObject.Instantiate(uiPrefabs.oilGuitarPick) as GameObject);
			break;
		case Icon.Battle:
			gameObject = (GameObject.Instantiate(uiPrefabs.battleGuitarPick) as GameObject);
			break;
		case Icon.Treasure:
			gameObject = (GameObject.Instantiate(uiPrefabs.treasureGuitarPick) as GameObject);
			break;
		case Icon.Colosseum:
			gameObject = (GameObject.Instantiate(uiPrefabs.colosseumGuitarPick) as GameObject);
			break;
		case Icon.Terracotta:
			gameObject = (GameObject.Instantiate(uiPrefabs.terracottaGuitarPick) as GameObject);
			break;
		case Icon.Age:
			gameObject = (GameObject.Instantiate(uiPrefabs.ageGuitarPick) as GameObject);
			break;
		case Icon.Expansion:
			gameObject = (GameObject.Instantiate(uiPrefabs.clearGuitarPick) as GameObject);
			break;
		case Icon.FTUE:
			gameObject = (GameObject.Instantiate(uiPrefabs.FTUEGuitarPick) as GameObject);
			break;
		case Icon.Armory:
			gameObject = (GameObject.Instantiate(uiPrefabs.armoryGuitarPick) as GameObject);
			break;
		case Icon.Library:
			gameObject = (GameObject.Instantiate(uiPrefabs.libraryGuitarPick) as GameObject);
			break;
		case Icon.Emissary:
			gameObject = (GameObject.Instantiate(uiPrefabs.emissaryGuitarPick) as GameObject);
			break;
		case Icon.League:
			gameObject = (GameObject.Instantiate(uiPrefabs.boatGuitarPick) as GameObject);
			break;
		case Icon.Mercenary:
			gameObject = (GameObject.Instantiate(uiPrefabs.mercenaryGuitarPick) as GameObject);
			break;
		case Icon.RearmTrap:
			gameObject = (GameObject.Instantiate(uiPrefabs.rearmTrapGuitarPick) as GameObject);
			break;
		case Icon.Brandenburg:
			gameObject = (GameObject.Instantiate(uiPrefabs.brandenburgGuitarPick) as GameObject);
			break;
		case Icon.Vault:
			gameObject = (GameObject.Instantiate(uiPrefabs.vaultGuitarPick) as GameObject);
			break;
		case Icon.Event_Ninja_Camp:
			gameObject = (GameObject.Instantiate(uiPrefabs.ninjaCampGuitarPick) as GameObject);
			break;
		case Icon.Event_Present_Workshop:
			gameObject = (GameObject.Instantiate(uiPrefabs.GiftGuitarPick) as GameObject);
			break;
		case Icon.Event_Genghiskhan_Building:
			gameObject = (GameObject.Instantiate(uiPrefabs.GenghisGuitarPick) as GameObject);
			break;
		case Icon.Event_French_Consulate:
			gameObject = (GameObject.Instantiate(uiPrefabs.VoltigeurGuitarPick) as GameObject);
			break;
		default:
			throw new ArgumentOutOfRangeException("icon");
		}
		return new GuitarPick(entityController, gameObject);
	}
}
