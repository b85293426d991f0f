/*
 * Runs a building's free-mercenary bonus on a cooldown timed from m_bonusStartTime. When the
 * cooldown ends, FixedUpdate shows a tap indicator (m_guitarPick). Collecting it through
 * CollectWonderHireTroop hands random mercenaries to the mercenary camp and restarts the cooldown.
 * The cooldown length is the first wonder_processtime bonus at the entity's level, or
 * GlobalVars.WONDER_BONUS_PROCESS_TIME if that bonus is absent. While the entity is selected and
 * cooling, Update drives the overlay's cooldown bar. m_hideDisabledPick keeps the indicator hidden
 * after a failed collection until the camp can take mercenaries again, and most work is skipped
 * during attacks and replays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class FreeMercenariesHelper : IHelper
{
	/// <summary>
	/// Owning entity, which supplies the config, level, selection state, overlay and display used
	/// throughout.
	/// </summary>
	private EntityController ec;
	private static string STATE_IDLE="state_idle";
	public static string STATE_COOLING="state_cooling";
	public static string STATE_CANHARVEST="state_canharvest";
	private StateMachine m_stateMachine;
	private StatsHelper2 m_stats;
	
	/// <summary>
	/// Game time of the last collection. At zero (the initial value and after Reset), the cooldown
	/// counts as ending at a time equal to the cooldown length.
	/// </summary>
	private double m_bonusStartTime=0;
	private Overlay m_overlay;
	
	private GuitarPickController m_guitarPick;
	/// <summary>
	/// Set when a collection delivers nothing. ProcessBuildingHireTroop then keeps the indicator
	/// hidden until the camp passes its cap check.
	/// </summary>
	private bool m_hideDisabledPick=false;
	
	private Display m_display;
	/// <summary>
	/// Cached overlay child for the cooldown bar, found by name in Update. Reset clears it so it is
	/// looked up again.
	/// </summary>
	Transform coolBar;
	
	public FreeMercenariesHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_stats = ec.m_stats;
		this.m_stateMachine = new StateMachine();
		this.m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
	}

	/// <summary>
	/// Must run before Select, Unselect, Update and UpdateDisplay, because they use m_overlay and
	/// m_display set here.
	/// </summary>
	public void InitOnceOnCreateNew ()
	{
		m_display = ec.display;
		m_overlay = ec.GetOverlayComponent();
		InitStateMachine();	
	}
	
	public object GetSaveObject()
	{
		Dictionary<string, object> toRet = new Dictionary<string, object>();
		// The start time is stored as a string. LoadObject parses it back with Double.Parse, so
		// this key must be present on load.
		toRet["m_bonusStartTime"] = m_bonusStartTime.ToString();
		toRet["nextState"] = m_stateMachine.nextState;
		toRet["currentState"] = m_stateMachine.currentState;
		
		return toRet;
	}
	
	public void LoadObject(object obj)
	{
		// The m_bonusStartTime key is required, while the two state keys are optional.
		Dictionary<string, object> dict = obj as Dictionary<string, object>;
		m_bonusStartTime = Double.Parse((string)dict["m_bonusStartTime"]);
		if (dict.ContainsKey("nextState"))
		{
			m_stateMachine.nextState = Convert.ToString(dict["nextState"]);
		}
		if (dict.ContainsKey("currentState"))
		{
			m_stateMachine.nextState = Convert.ToString(dict["currentState"]);
		}
		m_stateMachine.ReenterCurrentState();
	}

	private void InitStateMachine()
	{
	}

	public FreeMercenariesHelperConfig Config()
	{
		return ec.c.freeMercenariesHelperConfig;
	}
	
	/// <summary>
	/// Example: start 100, cooldown 60, so this returns true until the game time reaches 160.
	/// </summary>
	private bool OnCooldown()
	{
		double cooldown = Config().wonderBonuses.ContainsKey(TagEnum.wonder_processtime)
			? Config().wonderBonuses[TagEnum.wonder_processtime][0].GetAmountByLevel(ec.GetLevel())
				: GlobalVars.WONDER_BONUS_PROCESS_TIME;
		
		return Main.getTime() < m_bonusStartTime + cooldown;
	}
	
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// Adds one info row per wonder_processtime bonus in every list, showing its amount at
		// level 1 rather than the current level.
		foreach (List<WonderBonus> list in Config().wonderBonuses.Values)
		{
			foreach (WonderBonus bonus in list)
			{
				if (bonus.bonusType == TagEnum.wonder_processtime)
				{
					InfoBarData ib = new InfoBarData { subtitle = LocMgr.instance.Get(bonus.descriptionID),
						title = UIMarkup.GetTimeString(bonus.GetAmountByLevel(1)), spriteId = "icon_action_time_bonus"};
					infoBarDataList.Add(ib);
				}
			}
		}
	}

	/// <summary>
	/// True only when the hire-troop bonus is configured and the indicator exists and is active.
	/// </summary>
	public bool CanHarvest()
	{
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop)
		    && m_guitarPick != null && m_guitarPick.gameObject.activeSelf)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Config-only check, unlike CanHarvest, which also needs a visible indicator.
	/// </summary>
	bool CanBeHarvested()
	{
		return Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop);
	}

	public void Select()
	{
		if (CanBeHarvested() && OnCooldown())
		{
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
		}
	}

	public void Unselect()
	{
		if (CanBeHarvested() && OnCooldown())
		{
			m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		}
	}

	/// <summary>
	/// Example: 30 of 60 seconds passed gives a slider of 0.5 and a 30-second text. The slider
	/// ratio is clamped at 1, but the text uses the unclamped elapsed time.
	/// </summary>
	private void UpdateCooldownBar()
	{
		var passedTime = Main.getTime() - m_bonusStartTime;
		var fullCooldown = Config().wonderBonuses.ContainsKey(TagEnum.wonder_processtime)
			? Config().wonderBonuses[TagEnum.wonder_processtime][0].GetAmountByLevel(ec.GetLevel())
				: GlobalVars.WONDER_BONUS_PROCESS_TIME;

		var actualPassedTime = Math.Min(passedTime, fullCooldown);
		m_overlay.UpdateProgressBarSlider((float)(actualPassedTime / fullCooldown));
		m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Math.Round(fullCooldown - passedTime)));
	}

	public void Update ()
	{
		if (m_stateMachine == null || Main.GetInstance().IsInMultiplayerPlayerAttack()
			 || Main.GetInstance().IsInSinglePlayerAttack() || Main.GetInstance().IsInReplay())
		{
			return;
		}

		// The bar is found lazily by its clone name because it may not exist yet. If the lookup
		// fails, coolBar stays null and is retried on the next call.
		if (CanBeHarvested() && OnCooldown() && ec.IsSelected())
		{
			if(coolBar == null)
			{
				coolBar = m_overlay.overlayTopAnchor.transform.FindChild("ProgressBarCooldown(Clone)");
				if (coolBar!=null)
				{
					coolBar.gameObject.SetActive(true);
				}
			}
			else
			{
				coolBar.gameObject.SetActive(true);
			}
			UpdateCooldownBar();
		}
		else if(coolBar == null)
		{
			coolBar = m_overlay.overlayTopAnchor.transform.FindChild("ProgressBarCooldown(Clone)");
			if (coolBar!=null)
			{
				coolBar.gameObject.SetActive(false);
			}
			m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		}
		else
		{
			
			m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
			coolBar.gameObject.SetActive(false);
		}
		
	}

	/// <summary>
	/// Example: level 3 selects display state "level_3", but only if the display defines it.
	/// </summary>
	public void UpdateDisplay()
	{
		int curLevel = ec.GetLevel();
		string curLevelString = "level_" + curLevel;
		
		if (m_display.HasState(curLevelString))
		{
			m_display.changeState(curLevelString, false, true);
		}
	}

	private void EnsureGuitarPick()
	{
		// Creates the indicator at most once, and only when the hire-troop bonus exists.
		if (m_guitarPick == null && Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop))
		{
			m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Mercenary);
		}
	}
	public void CollectWonderHireTroop()
	{
		if (!Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop) || Main.GetInstance().IsInMultiplayerPlayerAttack() 
			 ||	 Main.GetInstance().IsInSinglePlayerAttack() || Main.GetInstance().IsInReplay())
		{
			return;
		}
		// Each bonus makes amount random draws from the camp's unlocked recipes at its level.
		// Draws that fail the construction or cap check are skipped, so fewer than amount
		// mercenaries may arrive.
		foreach (WonderBonus wb in Config().wonderBonuses[TagEnum.wonder_hire_troop])
		{
			int amount = wb.amount;
			bool wasAnyDeliverd = false;
			
			if (wb.key == TagEnum.mercenary)
			{
				EntityController mercenaryCamp = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);
				
				if (mercenaryCamp == null)
				{
					wasAnyDeliverd = false;
				}
				else if (amount > 0)
				{
					List<string> recipes = mercenaryCamp.GetRecipeUnlocks(mercenaryCamp.GetLevel());
					for (int i = 0; i < amount; i++)
					{
						int Index = Util.RandomRange(0, recipes.Count);
						// if not constructed or recipe unavailable, don't deliver
						if (mercenaryCamp.IsConstructed() && mercenaryCamp.MercenaryCapCheck(recipes[Index]))
						{
							mercenaryCamp.DeliverFreeMercenary(recipes[Index]);
							string converted = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_received_bonus");
							string str = string.Format(converted, 1, mercenaryCamp.GetRecipeDisplayName(recipes[Index]));
							ec.AddBubbleText(str);
							wasAnyDeliverd = true;
						}
					}
				}
				
				// With no delivery, the indicator is hidden and suppressed and a message names the
				// camp (or asks to build one). The loop then breaks before the cooldown restart,
				// so the start time stays unchanged.
				if (wasAnyDeliverd)
				{
					Main.GetInstance().troopMgr.InvalidateRetrainMercenaries();
					UpdateDisplay();
				}
				else
				{
					m_hideDisabledPick = true;
					if (m_guitarPick != null)
					{
						Util.DisableGameObject(m_guitarPick.gameObject);
						if (mercenaryCamp != null)
						{
							GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_troop_hire_error"),
								mercenaryCamp.GetDisplayName()));
						}
						else
						{
							GlobalMessage.Add((string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_build"))));
						}
					}
					break;
				}
			}
			else
			{
				// A non-mercenary key only logs, yet still falls through to the cooldown restart
				// below.
				DBG.Log("Only mercenaries can be hired at this time.", DBG.LogSeverity.ERROR);
			}
			
			if (m_guitarPick != null)
			{
				Util.DisableGameObject(m_guitarPick.gameObject);
			}
			// Restarts the cooldown and refreshes the entity. The player model is saved only when
			// something was delivered.
			m_bonusStartTime = Main.getTime();
			Main.GetInstance().UpdateEntity(ec);
			if (wasAnyDeliverd)
			{
				Main.GetInstance().SavePlayerModel();
			}
		}
	}
	
	/// <summary>
	/// Always true, so every IsConstructed check in this class passes.
	/// </summary>
	public bool IsConstructed()
	{
		return true;
	}

	public void FixedUpdate()
	{
		if (!Main.GetInstance().IsInMultiplayerPlayerAttack() && !Main.GetInstance().IsInSinglePlayerAttack() && !Main.GetInstance().IsInReplay()) 
		{
			var cooldown = Config().wonderBonuses.ContainsKey(TagEnum.wonder_processtime)
				? Config().wonderBonuses[TagEnum.wonder_processtime][0].GetAmountByLevel(ec.GetLevel())
					: GlobalVars.WONDER_BONUS_PROCESS_TIME;
			
			// After the cooldown, a hidden indicator is re-evaluated on every fixed step. While
			// cooling, an active indicator is hidden.
			if (m_guitarPick != null && IsConstructed() && !m_guitarPick.gameObject.activeSelf 
			&& Main.getTime() > m_bonusStartTime + cooldown)
			{
				ProcessBuildingPower(new WonderHelper.IncomingData(TagEnum.wonder_hire_troop, TagEnum.NULL, 0));
			}
			else if (m_guitarPick != null	&& m_guitarPick.gameObject.activeSelf && Main.getTime() 
			         < m_bonusStartTime + cooldown)
			{
				Util.DisableGameObject(m_guitarPick.gameObject);                
			}
		}
	}
	
	public void ProcessBuildingPower(WonderHelper.IncomingData id)
	{
		// Only wonder_hire_troop is handled. Other bonus types do nothing.
		if (IsConstructed())
		{
			switch (id.bonusType)
			{
			case TagEnum.wonder_hire_troop:			
				ProcessBuildingHireTroop();
				break;			
			}		
		}
	}

	void ProcessBuildingHireTroop()
	{
		if (!Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop))
		{
			return;
		}
				
		foreach (WonderBonus wb in Config().wonderBonuses[TagEnum.wonder_hire_troop])
		{
			int amount = wb.amount;	
			bool enoughPower = false;

			EntityController mercenaryCamp = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);
			if (mercenaryCamp != null && mercenaryCamp.IsConstructed())
			{
				// Capacity is judged by the cap check on the camp's first unlocked recipe at its
				// level alone.
				if (amount > 0 && mercenaryCamp.MercenaryCapCheck(mercenaryCamp.GetRecipeUnlocks(mercenaryCamp.GetLevel())[0]))
				{
					enoughPower = true;
				}
			}
			else
			{
				enoughPower = false;
			}

			// Unsuppressed, the indicator is shown with an enabled or disabled background.
			// Suppressed, the flag is cleared once capacity returns, so a later fixed step shows
			// it.
			if (!m_hideDisabledPick)
			{
				EnsureGuitarPick();
				Util.EnableGameObject(m_guitarPick.gameObject);
				if (enoughPower)
				{
					m_guitarPick.ShowEnabledBackground();
				}
				else
				{
					m_guitarPick.ShowDisabledBackground();
				}
			}
			else
			{
				if (enoughPower)
				{
					//hide ok, shows another time
					m_hideDisabledPick = false;
				}
				else
				{
					//hide not ok, shows another time but stays hidden
					if (m_guitarPick != null)
					{
						Util.DisableGameObject(m_guitarPick.gameObject);
					}
				}
			}
		}
	}
	
	public bool ShouldHarvestOnTap()
	{
		if (!Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop))
			return false;
		
		// Same condition as CanHarvest.
		return (m_guitarPick != null && m_guitarPick.gameObject.activeSelf);
	}

	public void OnAddedToSimulation()
	{
		// Prepares the indicator and refreshes town hall connections. Away from the peaceful home,
		// an active indicator is hidden.
		if (IsConstructed())
		{
			if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop))
			{
				EnsureGuitarPick();
			}
			if (Util.GetCurrentWorldTownHall() != null)
			{
				Util.GetCurrentWorldTownHall().CheckTownHallConnections(true);
			}
		}

		if (!Main.GetInstance().IsAtPeacefulHome() && m_guitarPick != null  && m_guitarPick.gameObject.activeSelf)
		{
			Util.DisableGameObject(m_guitarPick.gameObject);	
		}			
	}

	
	public void Reset()
	{
		// Returns to idle, clears the cached bar and the suppression flag, and zeroes the start
		// time, so the cooldown is measured from time zero.
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		coolBar = null;
		m_stateMachine.ReenterCurrentState();
		m_hideDisabledPick = false;
		m_bonusStartTime=0;
	}

	public void OnRemovedFromSimulation()
	{
	}
}
