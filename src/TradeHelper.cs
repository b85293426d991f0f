/*
 * Sells recipes from the building's config, each a list of input costs and outputs, and gates them
 * with resource, level, boost-count and mercenary-cap checks. CreateRecipe applies each output,
 * and DeductCost takes the inputs from the player model. Mercenary outputs are queued as tags in
 * m_mercenaries. While the player is at home, FixedUpdate drains that queue through the
 * CreateMercenary coroutine, and m_creatingMerc keeps a second coroutine from starting. Boost and
 * shipment outputs go through an ItemPurchaser confirmation whose callback pays the cost.
 * FixedUpdate also shows reminder bubbles at growing intervals, and the queue is saved and loaded
 * as one dictionary entry.
 */
using BgAnalysis;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeHelper : IHelper 
{
	EntityController ec;
	/// <summary>
	/// Start time for the next reminder; FixedUpdate fires once the current time minus this exceeds
	/// m_reminderInterval.
	/// </summary>
	double m_reminderStartTime;
	/// <summary>
	/// Grows by GlobalVars.ReminderTime after each elapsed check and is reset to ReminderTime when
	/// the trade or mercenary window opens. With ReminderTime 60, gaps go 60, 120, 180 seconds
	/// until the player opens the building.
	/// </summary>
	double m_reminderInterval;
	/// <summary>
	/// Set when the 60 percent roll fails, so the next elapsed interval shows a reminder without
	/// rolling.
	/// </summary>
	bool m_force;
	/// <summary>
	/// True from the start of a spawn coroutine until the queue is empty; checked by FixedUpdate so
	/// only one coroutine drains the queue.
	/// </summary>
	bool m_creatingMerc;
	/// <summary>
	/// Mercenaries waiting to spawn, one entry per unit, handled from index 0; persisted through
	/// GetSaveObject and LoadObject.
	/// </summary>
	List<TagEnum> m_mercenaries;
	/// <summary>
	/// Replaced for each boost or shipment output; the confirm and cancel callbacks read this field
	/// when they run, not when they were registered.
	/// </summary>
	ItemPurchaser m_itemPurchaser;

	public TradeHelper(EntityController ec)
	{
		this.ec = ec;
		m_mercenaries = new List<TagEnum>();
	}

	public bool AtMercenaryCap()
    {
        int totalMercenaryPopulation = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation();
        int mercenaryCap = ec.GetMercenaryCap();
        // A cap below one counts as full, so a camp with no capacity is reported as capped. Cap 20
        // with population 20 also returns true.
        return mercenaryCap < 1 || totalMercenaryPopulation >= mercenaryCap;
	}

	/// <summary>
	/// Only the first BOOST output decides: it passes while the player owns none of that boost.
	/// Recipes with no boost output pass.
	/// </summary>
	public bool BoostCountCheck(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		foreach (DeltaConfig delta in recipe.outputs)
		{
			if (delta.type == TagEnum.BOOST)			
				return EntityController.GetCountByType(delta.tag) < 1f;
		}

		return true;
	}

	/// <summary>
	/// Looser than CanCreateAnyRecipe: only inputs and minLevel are tested, not prereq, mercenary
	/// cap or boost count. FixedUpdate uses it to decide whether a reminder is worth showing.
	/// </summary>
	public bool CanAffordAnyRecipe()
	{
		foreach (RecipeConfig r in Config().recipes)
		{
			bool canAfford = true;
			canAfford = RecipeComponentCheck(r.name);
			if (ec.GetLevel() < r.minLevel)
			{
				canAfford = false;
			}

			if(canAfford)
			{
				return true;
			}
		}

		return false;
	}

	public void CancelShipment()
	{
		// No purchase has been started yet, so there is nothing to cancel.
		if(m_itemPurchaser != null)
		{
			m_itemPurchaser.CancelPurchase();
		}
	}

	/// <summary>
	/// Returns if the trade helper can create anything at its current level.
	/// </summary>
	public bool CanCreateAnyRecipe()
	{
		foreach (RecipeConfig r in Config().recipes)
		{
			if (CanCreateRecipe(r.name))
				return true;
		}

		return false;
	}

	public bool CanCreateRecipe(string recipeName)
	{
		// Evaluated left to right and stops at the first failure; each check looks the recipe up
		// again. recipeName must exist in the config, because the checks read members of the
		// recipe found.
		return RecipeComponentCheck(recipeName) && MercenaryCapCheck(recipeName) && BoostCountCheck(recipeName) && MinLevelCheck(recipeName) && MaxLevelCheck(recipeName);
	}

	bool CanRetrain()
	{
		// Retraining needs a mercenary camp, player age of at least 4, and at least one entry
		// across the four retrain collections.
		if (!ec.HasTag(TagEnum.mercenary_camp) || ec.pm.GetAge() < 4 || (Main.GetInstance().troopMgr.GetRetrainArmy().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainMercenaries().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainGenerals().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainSpells().Count <= 0))
		{
			return false;
		}

		// A retrainable ninja blocks the whole option until an event ninja camp exists.
		if (Main.GetInstance().troopMgr.GetRetrainArmy().ContainsKey(TagEnum.event_ninja) && Main.GetInstance().tagQuery.Get(TagEnum.event_ninja_camp).Count < 1)
		{
			return false;
		}

		return true;
	}

	public TradeHelperConfig Config()
	{
		return ec.c.tradeHelperConfig;
	}
	
	/// <summary>
	/// Each pass creates and simulates the unit for the queue head, removes that entry before
	/// yielding, then waits until this building is simulated before homing the unit.
	/// </summary>
	IEnumerator CreateMercenary()
	{
		while (m_mercenaries.Count > 0)
		{
			TagEnum mercType = m_mercenaries[0];
			EntityController mercCamp = null;
			EntityController merc = GameObjectFactory.CreateEntityByConfig(mercType, ec.pm);
			Main.GetInstance().AddToSimulation(merc);

			// Event mercenaries are homed at the first non-event mercenary camp, or at this
			// building if there is none, but always spawn at this building's position.
			if (Tag.GetStringFromTag(mercType).Contains("event"))
			{
				mercCamp = null;
				List<EntityController> camps = Main.GetInstance().tagQuery.Get(TagEnum.mercenary_camp);
				foreach (EntityController camp in camps)
				{
					if (!camp.IsEventBuilding())
					{
						mercCamp = camp;
						break;
					}
				}

				if (mercCamp == null)
				{
					mercCamp = ec;
				}
				
				// When the unit is homed here, it is only registered with AddTroop and is not
				// placed in camp formation.
				bool showTroops = mercCamp != ec;

				merc.ForcePosition(ec.isobody.position);

				mercCamp.AddTroop(mercType);
				m_mercenaries.RemoveAt(0);
				Main.GetInstance().UpdateEntity(ec);
				if(showTroops)
				{
					Main.GetInstance().UpdateEntity(mercCamp);
				}

				while (!ec.InSimulation)
				{
					yield return new WaitForFixedUpdate();
				}

				merc.SetTroopHome(mercCamp);
				if (showTroops)
				{
					mercCamp.AddTroopToCamp(merc);
					mercCamp.MoveTroopToFormation(merc, TroopCampHelper.MethodToFormation.PATH);
				}
			}
			else
			{
				// Other mercenaries spawn at the first emissary spawn point, or at a random
				// expansion-area point if none exists.
				Vector3 randomLocation = Util.GetRandomPointInExpansionArea();
				List<EntityController> spawnPoints = Main.GetInstance().tagQuery.Get(TagEnum.emissary_spawn_point);
				if (spawnPoints.Count > 0)
				{
					randomLocation = spawnPoints[0].isobody.GetBaseCenter();
				}

				Vector3 randomOffset = UnityEngine.Random.insideUnitSphere;
				// Zeroing z keeps the offset to at most one unit in the ground plane, so units
				// queued together do not stack exactly.
				randomOffset.z = 0f;
				merc.ForcePosition(randomLocation - randomOffset);

				ec.AddTroop(mercType);
				m_mercenaries.RemoveAt(0);
				Main.GetInstance().UpdateEntity(ec);

				while (!ec.InSimulation)
				{
					yield return new WaitForFixedUpdate();
				}

				merc.SetTroopHome(ec);
				ec.AddTroopToCamp(merc);
				ec.MoveTroopToFormation(merc, TroopCampHelper.MethodToFormation.PATH);
			}
		}
		
		// Clearing the flag lets FixedUpdate start a new coroutine when more mercenaries are
		// queued, and the troop manager and an open battle-prep window refresh their counts.
		if (m_mercenaries.Count < 1)
		{
			m_creatingMerc = false;
			Main.GetInstance().troopMgr.SetDirty();

			if (WinMgr.GetInstance().IsBattlePrepWinActive())
			{
				WinMgr.GetInstance().battlePrep.isDirty = true;
			}
		}
	}

	/// <summary>
	/// Each output is handled by type. Mercenary (unless an event reward) and resource outputs call
	/// DeductCost once per output, and boost or shipment outputs pay only when confirmed.
	/// SavePlayerState runs before any purchase is confirmed.
	/// </summary>
	public List<DeltaConfig> CreateRecipe(string recipeName, bool isEventReward = false)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		foreach (DeltaConfig output in recipe.outputs)
		{
			switch (output.type)
			{
				case TagEnum.MERCENARY:
					{
						if (m_mercenaries == null)
						{
							m_mercenaries = new List<TagEnum>();
						}

						TagEnum merc = output.tag;
						// An output amount of 3 queues three separate entries, each spawned on its
						// own coroutine pass.
						for (int k = 0; k < output.GetAmount(); k++)
						{
							m_mercenaries.Add(merc);
						}

						Main.GetInstance().UpdateEntity(ec);
						if (isEventReward == false)
							DeductCost(recipeName);

						if (isEventReward)
						{
							GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("event_present_merc"), LocMgr.instance.Get(recipe.displayNameID)));
						}
						else
						{
							GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_mercs"), LocMgr.instance.Get(recipe.displayNameID)));
						}

						break;
					}
				
				case TagEnum.BOOST:
				case TagEnum.SHIPMENT:
					{
						m_itemPurchaser = new ItemPurchaser();
						// The output tag goes through a string round-trip into the tag type the
						// purchaser expects.
						ConfirmationOverlay confirmation = m_itemPurchaser.StartPurchase(Tag.GetTagFromString(output.tag.ToString()), true);
						confirmation.SetConfirmationAction(() => {
									// The cost is taken only if placement is allowed when the
									// player confirms; otherwise only a message is shown.
									if (m_itemPurchaser.IsPurchaseAllowed())
									{
										m_itemPurchaser.CompletePurchase();
										DeductCost(recipeName);

										if(output.type == TagEnum.BOOST)
										{
											QuestMgr.AddLifetimeStat(TagEnum.boosts_purchased, 1);

											// Buying the training-time boost rescales training on
											// every barracks already in the simulation.
											if (Tag.GetTagFromString(output.tag.ToString()) == TagEnum.boost_unit_training_time)
											{
												foreach (EntityController entity in Main.GetInstance().GetSimulationObjectsUsingTag(TagEnum.barracks))
												{
													entity.ScaleTrainingTime();
												}
											}
										}

										GlobalMessage.Add( string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_received"), LocMgr.instance.Get(recipe.displayNameID)) );
									}
									else
									{
										GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place"));   
									}
								} );

						RailsMgr rails = RailsMgr.Instance;
						// Hides cancel while an active rail forbids it, so the player must
						// confirm.
						bool shouldDisableCancel = rails.IsEnabled() && rails.NoCancel();
						confirmation.SetCancelVisibility(!shouldDisableCancel);

						confirmation.SetCancelAction(() => {
									m_itemPurchaser.CancelPurchase();
								});
						break;
					}
					
				case TagEnum.RESOURCE:
					{
						// Stock and capacity are read before SimAdd so analytics records the
						// amounts before the gain.
						int oldAmount = ec.pm.GetTotalStat(output.tag);
						int newMaxAmount = ec.pm.GetTotalMaxStat(output.tag);
						Analytics.Platform.EarnEvent("trade", "building", "", output.tag, output.GetAmount(), output.GetAmount(), 0, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, oldAmount, newMaxAmount);
						ec.pm.SimAdd(output.tag, output.GetAmount());
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(output.tag, output.GetAmount(), BgAnalysis.GETRESON.NONE);
						DeductCost (recipeName);
						break;
					}
			}
		}

		Main.GetInstance().SavePlayerState();

		// Only the first matching building tag counts, checked in this order: gold mine, food
		// storage, oil storage, mercenary camp.
		if(ec.GetTagComponent().HasTag(TagEnum.gold_mine))
		{
			QuestMgr.AddLifetimeStat(TagEnum.trade_market, 1);
		}
		else if(ec.GetTagComponent().HasTag(TagEnum.food_storage))
		{
			QuestMgr.AddLifetimeStat(TagEnum.trade_granary, 1);
		}
		else if(ec.GetTagComponent().HasTag(TagEnum.oil_storage))
		{
			QuestMgr.AddLifetimeStat(TagEnum.trade_oilrefinery, 1);
		}
		else if(ec.GetTagComponent().HasTag(TagEnum.mercenary_camp))
		{
			QuestMgr.AddLifetimeStat(TagEnum.trade_mercenary_count, 1);
			QuestMgr.AddLifetimeStat(TagEnum.trade_mercenary_camp, 1);
		}

		return recipe.outputs;
	}

	/// <summary>
	/// If the first output is a boost the player already holds, that held boost is consumed instead
	/// of the inputs. A recipe giving boost_x for 50 gems, with boost_x already owned, removes
	/// boost_x and leaves gems untouched.
	/// </summary>
	void DeductCost(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		bool oneTimeBoost = false;
		if (recipe.outputs.Count > 0)
		{
			DeltaConfig output = recipe.outputs[0];
			if (output.type == TagEnum.BOOST)
			{
				if (ec.pm.HasBoost(output.tag))
				{
					oneTimeBoost = true;
					ec.pm.RemoveBoost(output.tag);
					Main.GetInstance().SavePlayerModel();
				}
			}
		}

		if (!oneTimeBoost)
		{
			// Each input is logged with its pre-spend stock and then subtracted through
			// SimSubtract.
			foreach (DeltaConfig input in recipe.inputs)
			{
				int oldAmount = ec.pm.GetTotalStat(input.tag);
				int newMaxAmount = ec.pm.GetTotalMaxStat(input.tag);
				Analytics.Platform.SpendEvent ("buy", "recipe", ec.name, input.tag, input.GetAmount (), recipe.name, 0, 0, oldAmount, newMaxAmount, null);
				ec.pm.SimSubtract(input.tag, input.GetAmount());
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(input.tag, input.GetAmount(), TagEnum.none);
			}
		}
	}

	/// <summary>
	/// Queues the mercenary outputs the same way CreateRecipe does, without any cost. The two quest
	/// stats are added even when the recipe has no mercenary output.
	/// </summary>
	public void DeliverFreeMercenary(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		foreach (DeltaConfig output in recipe.outputs)
		{
			if (output.type == TagEnum.MERCENARY)
			{
				if (m_mercenaries == null)
				{
					m_mercenaries = new List<TagEnum>();
				}

				TagEnum merc = output.tag;
				for (int k = 0; k < output.GetAmount(); k++)
				{
					m_mercenaries.Add(merc);
				}

				Main.GetInstance().UpdateEntity(ec);

				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_mercs"), LocMgr.instance.Get(recipe.displayNameID)));
			}
		}

		QuestMgr.AddLifetimeStat(TagEnum.trade_mercenary_count, 1);
		QuestMgr.AddLifetimeStat(TagEnum.trade_mercenary_camp, 1);

		Main.GetInstance().SavePlayerState();
	}

	public void DoDoubleTapAction()
	{
		// The two level tests together mean the level must be positive.
		if (!ec.IsUpgrading() && ec.GetLevel() != 0 && ec.GetLevel() > 0)
		{
			if (ec.GetTagComponent().HasTag(TagEnum.mercenary_camp))
			{
				WinMgr.GetInstance().ShowMercWin(ec);
			}
			else
			{
				WinMgr.GetInstance().ShowTradeWin(ec);
			}
			// Opening the window resets the interval to its base and delays the next reminder by 0
			// to 15 seconds.
			m_reminderInterval = GlobalVars.ReminderTime;
			m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
		}
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (!ec.IsUpgrading() && ec.GetLevel() != 0)
		{
			if (ec.GetLevel() > 0)
			{
				// A building that is neither a mercenary camp nor a temple still adds this icon,
				// with no id or action set and the "recruit" sprite.
				ActionIconData actionIconData = new ActionIconData();
				if (ec.GetTagComponent().HasTag(TagEnum.mercenary_camp))
				{
					actionIconData.id = "action_recruit";
					actionIconData.action = delegate
					{
						WinMgr.GetInstance().ShowMercWin(ec);
						m_reminderInterval = GlobalVars.ReminderTime;
						m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
					};
				}
				else if (ec.GetTagComponent().HasTag(TagEnum.temple))
				{
					actionIconData.id = "action_blessings";
					actionIconData.action = delegate
					{
						WinMgr.GetInstance().ShowTradeWin(ec);
						m_reminderInterval = GlobalVars.ReminderTime;
						m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
					};
				}
				actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc(actionIconData.id);
				actionIconData.icon = ((!ec.GetTagComponent().HasTag(TagEnum.temple)) ? "recruit" : "bust");
				actionIconDataList.Add(actionIconData);
			}

			if (GlobalVars.EnableRetrainWin && CanRetrain())
			{
				ActionIconData retrainIcon = new ActionIconData
				{
					id = "action_retrain",
					title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_retrain"),
					icon = "retrain",
					action = delegate
					{
						WinMgr.GetInstance().ShowRetrainArmyWin();
					}
				};
				actionIconDataList.Add(retrainIcon);

				// The first time the retrain icon appears with no rail running, the stat is marked
				// and the retrain tutorial rail starts while the list is filled.
				if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_RETRAIN_ARMY) == 0 && RailsMgr.Instance.RailId == null)
				{
					Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_RETRAIN_ARMY, 1);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_RETRAIN_ARMY, 1, BgAnalysis.GETRESON.NONE);
					RailsMgr.Instance.Go("retrain_army_button");
				}
			}
		}
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (ec.HasTag(TagEnum.mercenary_camp))
		{
			// Capacity and population are shown in whole blocks by integer division. Cap 45 and
			// population 23 with block size 10 give the title "2 / 4". Capacity below one block
			// shows no bar.
			int mercenaryCap = ec.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
			if (mercenaryCap > 0)
			{
				int thisArmyCap = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize;
				InfoBarData infoBarData = new InfoBarData();
				infoBarData.current = thisArmyCap;
				infoBarData.max = mercenaryCap;
				infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_merc_army_cap");
				infoBarData.title = NumericFormatter.ToDelimitedString(thisArmyCap) + " / " + NumericFormatter.ToDelimitedString(mercenaryCap);
				infoBarData.spriteId = "icon_action_merc_army_cap";
				infoBarDataList.Add(infoBarData);
			}
		}
	}

	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		if (ec.HasTag(TagEnum.mercenary_camp))
		{
			int currentArmyCap = ec.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
			if (currentArmyCap > 0)
			{
				InfoBarData infoBarData = new InfoBarData();
				infoBarData.current = currentArmyCap;
				// Current and max are both the current capacity in blocks; the next level's gain
				// appears only through changedAmount, and only when it is at least one block.
				infoBarData.max = ec.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
				infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_merc_army_cap");
				infoBarData.title = NumericFormatter.ToDelimitedString(currentArmyCap);
				int mercenaryCap = ec.GetNextLevelAmount(TagEnum.MERCENARIES) / GlobalVars.MercArmyBlockSize;
				if (mercenaryCap > 0)
				{
					infoBarData.changedAmount = mercenaryCap.ToString();
				}
				infoBarData.spriteId = "icon_action_merc_army_cap";
				infoBarDataList.Add(infoBarData);
			}
		}
	}

	public void FixedUpdate()
	{
		// A reminder is checked only at home on a built, non-upgrading building once the interval
		// has elapsed.
		if (Main.GetInstance().IsAtPeacefulHome() && ec.GetLevel() > 0 && !ec.IsUpgrading() && Main.getTime() - m_reminderStartTime > m_reminderInterval)
		{
			if (CanAffordAnyRecipe())
			{
				int roll = Util.RandomRange(0, 100);
				// About 60 percent of eligible checks show a bubble. A miss sets m_force, so at
				// most two elapsed checks in a row pass without one.
				if (m_force || roll < 60)
				{
					if (ec.GetTagComponent().HasTag(TagEnum.temple))
					{
						BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_blessings"), ec, Color.green);
					}
					else if (!ec.GetTagComponent().HasTag(TagEnum.mercenary_camp))
					{
						BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_trade"), ec);
					}
					else if (!AtMercenaryCap())
					{
						BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_mercs"), ec, Color.cyan);
					}
					m_force = false;
				}
				else
				{
					m_force = true;
				}
			}
			// The interval grows even when nothing was affordable, so each reminder waits longer
			// than the one before.
			m_reminderInterval += GlobalVars.ReminderTime;
			m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
		}
		if (Main.GetInstance().IsAtPeacefulHome() && ec.GetTagComponent().HasTag(TagEnum.mercenary_camp) && !m_creatingMerc && m_mercenaries != null && m_mercenaries.Count > 0)
		{
			m_creatingMerc = true;
			// The helper is not a component, so the coroutine runs on Main's scheduler.
			Main.GetInstance().StartCoroutine(CreateMercenary());
		}
	}

	public EntityController GetEntityController()
	{
		return ec;
	}

	public TagEnum GetMercenaryName(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		foreach (DeltaConfig output in recipe.outputs)
		{
			if (output.type == TagEnum.MERCENARY)
			{
				return output.tag;
			}
		}

		return TagEnum.NULL;
	}

	/// <summary>
	/// Matches on the first output's tag only and returns null when no recipe matches.
	/// </summary>
	public RecipeConfig GetMercenaryRecipe(TagEnum key)
	{
		foreach (RecipeConfig r in Config().recipes)
		{
			if (r.outputs.Count > 0 && r.outputs[0].tag == key)
			{
				return r;
			}
		}
		return null;
	}
	
	public List<KeyValuePair<TagEnum, int>> GetMissingComponents(string recipeName)
	{
		List<KeyValuePair<TagEnum, int>> missingComponents = new List<KeyValuePair<TagEnum, int>>();
		RecipeConfig recipe = GetRecipe(recipeName);
		foreach (DeltaConfig input in recipe.inputs)
		{
			// Each shortfall is a positive difference. Needing 100 gold while holding 40 gives
			// (gold, 60), and inputs already covered are left out.
			int missing = input.GetAmount() - ec.pm.GetTotalStat(input.tag);
			if (missing > 0)
			{
				missingComponents.Add(new KeyValuePair<TagEnum, int>(input.tag, missing));
			}
		}
		return missingComponents;
	}

	/// <summary>
	/// Returns the summed mercenary cost of the queued units, not how many there are, and 0 away
	/// from home.
	/// </summary>
	public int GetQueuedMercenaryCount()
	{
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			return 0;
		}
		int queuedMercenaries = 0;
		if (m_mercenaries != null && m_mercenaries.Count > 0)
		{
			for (int i = 0; i < m_mercenaries.Count; i++)
			{
				queuedMercenaries += TroopConfig.GetMercenaryCost(m_mercenaries[i], TroopConfig.GetUpgradeLevel(m_mercenaries[i]));
			}
		}
		return queuedMercenaries;
	}

	/// <summary>
	/// Linear search returning the first recipe with this name, or null.
	/// </summary>
	public RecipeConfig GetRecipe(string name)
	{
		foreach (RecipeConfig r in Config().recipes)
		{
			if (r.name == name)
				return r;
		}
		return null;
	}

	/// <summary>
	/// The crown cost is the amount of the first GEMS input, or 0 when there is none.
	/// </summary>
	public int GetRecipeCrownCost(string recipeName)
	{
		foreach (DeltaConfig delta in GetRecipe(recipeName).inputs)
		{
			if (delta.tag == TagEnum.GEMS)
			{
				return delta.GetAmount();
			}
		}
		return 0;
	}

	public string GetRecipeDisplayName(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		return LocMgr.instance.Get(recipe.displayNameID);
	}

	public TagEnum GetRecipeOutput(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		if (recipe.outputs.Count < 1)
		{
			return TagEnum.NULL;
		}
		return recipe.outputs[0].tag;
	}

	public List<RecipeConfig> GetRecipes()
	{
		return Config().recipes;
	}

	/// <summary>
	/// Returns only recipes whose minLevel equals this level exactly, that is, recipes unlocked at
	/// that level.
	/// </summary>
	public List<string> GetRecipeUnlocks(int level)
	{
		List<string> recipes = new List<string>();
		foreach (RecipeConfig recipe in Config().recipes)
		{
			if (recipe.minLevel == level)
			{
				recipes.Add(recipe.name);
			}
		}
		return recipes;
	}

	public object GetSaveObject()
	{
		var result = new Dictionary<string, object>();
		// The list object itself is stored under the key LoadObject reads.
		result ["m_mercenaries"] = m_mercenaries;
		return result;
	}

	public int GetTradeLevelRequirement(string recipeName)
	{
		// Builds a stat tag from the recipe name, so "gold_pack" reads LEVEL_GOLD_PACK from the
		// entity's stats.
		TagEnum levelTag = Tag.GetTagFromString("LEVEL_" + recipeName.ToUpper());
		return ec.GetStats().Get(levelTag);
	}

	public void InitOnceOnCreateNew()
	{
		m_reminderInterval = GlobalVars.ReminderTime;
		m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
	}

	public void LoadObject(object obj)
	{
		// The saved data must be a dictionary. A string array or a single string is accepted, and
		// entries are appended to the existing queue rather than replacing it.
		var saveData = obj as Dictionary<string, object>;

		if (saveData.ContainsKey("m_mercenaries"))
		{
			if (saveData["m_mercenaries"] is string[])
			{
				if (m_mercenaries == null)
				{
					m_mercenaries = new List<TagEnum>();
				}

				foreach (string s in saveData["m_mercenaries"] as string[])
				{
					m_mercenaries.Add(Tag.GetTagFromString(s));
				}
			}
			else if (saveData["m_mercenaries"] is string)
			{
				if (m_mercenaries == null)
				{
					m_mercenaries = new List<TagEnum>();
				}

				m_mercenaries.Add(Tag.GetTagFromString((string)saveData["m_mercenaries"]));
			}
		}
	}

	/// <summary>
	/// Always passes, so it never blocks CanCreateRecipe.
	/// </summary>
	public bool MaxLevelCheck(string recipeName)
	{
		return true;
	}

	public bool MercenaryCapCheck(string recipeName)
	{
		RecipeConfig r = GetRecipe(recipeName);
		int needed = 0;
		foreach (DeltaConfig delta in r.outputs)
		{
			if (delta.type == TagEnum.MERCENARY)
			{
				TagEnum mercType = delta.tag;
				// Each mercenary output adds its amount times the per-unit cost for this
				// building's nation.
				needed += delta.GetAmount() * TroopConfig.GetMercenaryCost(mercType, ec.GetNation(), TroopConfig.GetUpgradeLevel(mercType));
			}
		}
		if (needed > 0)
		{
			// Two units costing 5 each make 10. Adding population 30 and a collecting merc_camp
			// reward of 4 gives 44, which fails against a cap of 40. Recipes with no mercenary
			// output pass.
			needed += Main.GetInstance().troopMgr.GetTotalMercenaryPopulation();
			foreach (EntityController camp in Main.GetInstance().tagQuery.Get(TagEnum.merc_camp))
			{
				if (camp.IsCollecting())
				{
					needed += camp.GetRewardAmount();
				}
			}
			if (needed > ec.GetMercenaryCap())
			{
				return false;
			}
		}
		return true;
	}

	public bool MinLevelCheck(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);

		// A prerequisite stat replaces the level test: owning any of it is enough, whatever the
		// level.
		if (recipe.prereq != TagEnum.NULL)
		{
			return ec.pm.GetTotalStat(recipe.prereq) > 0;
		}

		return ec.GetLevel() >= recipe.minLevel;
	}

	public bool RecipeComponentCheck(string recipeName)
	{
		RecipeConfig recipe = GetRecipe(recipeName);
		foreach (DeltaConfig input in recipe.inputs)
		{
			// Every input must be fully covered; a recipe with no inputs passes.
			if (ec.pm.GetTotalStat(input.tag) < input.GetAmount())
			{
				return false;
			}
		}
		return true;
	}

	public bool RecipeHasCrownCost(string recipeName)
	{
		foreach (DeltaConfig delta in GetRecipe(recipeName).inputs)
		{
			if (delta.tag == TagEnum.GEMS)
				return true;
		}
		return false;
	}

	public void Reset()
	{
		if (m_mercenaries == null)
		{
			m_mercenaries = new List<TagEnum>();
		}
		else
		{
			m_mercenaries.Clear();
		}
		// Clearing the flag lets FixedUpdate start a new spawn coroutine once mercenaries are
		// queued again.
		m_creatingMerc = false;
	}

	public void StartRecipeDelivery(string recipeName, bool isEventReward = false)
	{
		// The list of outputs returned by CreateRecipe is discarded here.
		CreateRecipe(recipeName, isEventReward);
	}	
}
