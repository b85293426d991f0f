/*
 * Drives the window shown before a world war attack. Init builds fixed pools of slot widgets from
 * one template, UpdateUI fills them from the troop manager, the player model and tag queries, and
 * FixedUpdate reruns that refresh whenever isDirty is set. Each category label shows a count
 * against a capacity and is colored gray when the capacity is below one, green when the count
 * reaches it and red otherwise. The attack button runs DoAttackButtonStart, which may show a
 * small-army popup or a hero cooldown popup before asking the server for an attack lock on the
 * target given to SetAttackNode. A successful lock leads to DoAttack, which starts the attack
 * after a two-second loading delay, and requestingAttackLock stops a second request while one is
 * pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BgAnalysis;
using XLua;
/// <summary>
/// The xLua Hotfix attribute lets this class's methods be replaced by Lua code at run time.
/// </summary>
[Hotfix]
public class BattlePrepWinController : MonoBehaviour
{
    public GameObject closeButton;
    public GameObject attackButton;

    /// <summary>
    /// Template for every slot in all six grids: Init moves it under this window, hides it and
    /// clones it once per slot.
    /// </summary>
    public GameObject armySlot;
    /// <summary>
    /// Each grid's parent object must carry a UIScrollView, because Init and UpdateUI fetch it from
    /// the parent.
    /// </summary>
    public GameObject currentArmyGrid;
    public GameObject mercenaryGrid;
    public GameObject donatedArmyGrid;
    public GameObject tacticsGrid;
    public GameObject blessingsGrid;
    public GameObject generalGrid;

    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel attackLabel;

    public UILabel armyLabel;
    public UILabel mercenaryLabel;
    public UILabel donatedLabel;
    public UILabel tacticsLabel;
    public UILabel blessingsLabel;
    public UILabel generalLabel;

	public GameObject trainButton;
	public GameObject retrainButton;
	public UILabel trainLabel;
	public UILabel retrainLabel;

    private WorldWarMgr m_worldWarMgr;
    /// <summary>
    /// Target of the attack, set through SetAttackNode; its dot's clan member id is sent with the
    /// lock request, so it must be set before the attack button is pressed.
    /// </summary>
    private WorldWarDotController selectedDotController;

    /// <summary>
    /// Slot counts per grid. The army, mercenary, donated and blessing fills stop once their slots
    /// are used up, so further entries are not shown.
    /// </summary>
    private int NUM_ARMY_SLOTS = 15;
    private int NUM_MERCENARY_SLOTS = 7;
    private int NUM_DONATED_SLOTS = 7;
    private int NUM_TACTICS_SLOTS = 7;
    private int NUM_BLESSING_SLOTS = 5;
    private int NUM_GENERAL_SLOTS = 2;
    /// <summary>
    /// Label colors: green when a count reaches its capacity, red when it falls short.
    /// </summary>
    private Color green = new Color(0.55f, 0.96f, 0.38f);
    private Color red = new Color(250f / 255f, 95f / 255f, 64f / 255f);

    private List<BattlePrepSlotController> m_armySlots;
    private List<BattlePrepSlotController> m_mercenarySlots;
    private List<BattlePrepSlotController> m_donatedSlots;
    private List<BattlePrepSlotController> m_tacticsSlots;
    private List<BattlePrepSlotController> m_blessingsSlots;
    private List<BattlePrepSlotController> m_generalSlots;

	/// <summary>
	/// Set while a server attack lock request is pending, so repeat clicks send nothing. The
	/// callback clears it whatever the result, and Reset clears it too.
	/// </summary>
	private bool requestingAttackLock = false;
    /// <summary>
    /// Set from outside to request a refresh; FixedUpdate handles it at most once per physics step.
    /// </summary>
    public bool isDirty = false;

    /// <summary>
    /// True when any of the four retrain collections (army, mercenaries, generals, spells) has
    /// entries. The exception is an army retrain set that holds the ninja event troop while no
    /// ninja camp exists; this refuses retraining even if other collections have entries.
    /// </summary>
    private bool CanRetrain()
    {
        if (Main.GetInstance().troopMgr.GetRetrainArmy().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainMercenaries().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainGenerals().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainSpells().Count <= 0)
        {
            return false;
        }
        if (Main.GetInstance().troopMgr.GetRetrainArmy().ContainsKey(TagEnum.event_ninja) && Main.GetInstance().tagQuery.Get(TagEnum.event_ninja_camp).Count < 1)// 守望者忍术堡垒地标不存在
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Empties every slot in all six pools. UpdateUI calls it first so entries from a previous
    /// refresh do not stay, and it needs Init to have run first, since Init creates the lists.
    /// </summary>
    private void ClearAllSlots()
    {
        foreach (var slot in m_armySlots)
        {
            slot.Clear();
        }
        foreach (var slot2 in m_mercenarySlots)
        {
            slot2.Clear();
        }
        foreach (var slot3 in m_donatedSlots)
        {
            slot3.Clear();
        }
        foreach (var slot4 in m_tacticsSlots)
        {
            slot4.Clear();
        }
        foreach (var slot5 in m_blessingsSlots)
        {
            slot5.Clear();
        }
        foreach (var slot6 in m_generalSlots)
        {
            slot6.Clear();
        }
    }

    /// <summary>
    /// Shows the loading window at once. After two seconds it hides the world war, chat and prep
    /// windows, then starts the attack on the selected dot.
    /// </summary>
    private void DoAttack()
    {
        WinMgr.GetInstance().SetLoadingWinActive(true);
        Util.WaitSeconds(2f, () =>
        {
            WinMgr.GetInstance().HideWorldWar();
            WinMgr.GetInstance().HideChatWin();
            WinMgr.GetInstance().HideBattlePrepWin();
            m_worldWarMgr.StartAttack(selectedDotController);
        });
    }

    private void FixedUpdate()
    {
        // The flag is cleared only after the refresh finishes, so a refresh that throws leaves it
        // set and is tried again on the next step.
        if (isDirty)
        {
            Main.GetInstance().troopMgr.GatherTroops();
            UpdateUI();
            UpdateRetrainButton();
            this.isDirty = false;
        }
    }

    /// <summary>
    /// Must run once before UpdateUI or ClearAllSlots, since it creates the slot lists. Running it
    /// again would add more click handlers and a second set of slot clones.
    /// </summary>
    public void Init()
    {
        m_worldWarMgr = Main.GetInstance().worldWarMgr;

        WinMgr.ModalInitHelper(gameObject, closeButton);

        // Only clones of the template are activated; the template itself stays hidden under this
        // window.
        Util.Parent(armySlot, gameObject);
        NGUITools.SetActive(armySlot, false);
		// Starts hidden; UpdateRetrainButton decides later whether it shows.
		retrainButton.SetActive (false);

        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_prep_title");
        descLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_prep_desc");
        attackLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_attack");
		trainLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_train");
		retrainLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_retrain");
		UIEventListener.Get(attackButton).onClick += (go)=>DoAttackButtonStart(go);
		UIEventListener.Get(trainButton).onClick += (go)=>
		{
			// Opens the training window for the single barracks the tag query returns.
			var barrack = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
			WinMgr.GetInstance().ShowTrainTroops(barrack, true);
		};
		UIEventListener.Get (retrainButton).onClick += (go) =>
		{
			WinMgr.GetInstance ().ShowRetrainArmyWin ();
		};

        // Init slots
		m_armySlots = new List<BattlePrepSlotController>();
		m_mercenarySlots = new List<BattlePrepSlotController>();
		m_donatedSlots = new List<BattlePrepSlotController>();
		m_tacticsSlots = new List<BattlePrepSlotController>();
		m_blessingsSlots = new List<BattlePrepSlotController>();
		m_generalSlots = new List<BattlePrepSlotController>();

		// army slots
        for (var i = 0; i < NUM_ARMY_SLOTS; i++)
        {
            var slot = NGUITools.AddChild(currentArmyGrid, armySlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<BattlePrepSlotController>();
            controller.SetScrollView(currentArmyGrid.transform.parent.gameObject.GetComponent<UIScrollView>());
            controller.InitTroop();
            m_armySlots.Add(controller);
        }
        // mercenary slots
        for (var i = 0; i < NUM_MERCENARY_SLOTS; i++)
        {
            var slot = NGUITools.AddChild(mercenaryGrid, armySlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<BattlePrepSlotController>();
            controller.SetScrollView(mercenaryGrid.transform.parent.gameObject.GetComponent<UIScrollView>());
            controller.InitTroop();
            m_mercenarySlots.Add(controller);
        }

        // donated slots
        for (var i = 0; i < NUM_DONATED_SLOTS; i++)
        {
            var slot = NGUITools.AddChild(donatedArmyGrid, armySlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<BattlePrepSlotController>();
            controller.SetScrollView(donatedArmyGrid.transform.parent.gameObject.GetComponent<UIScrollView>());
            controller.InitTroop();
            m_donatedSlots.Add(controller);
        }

        // spell slots
        for (var i = 0; i < NUM_TACTICS_SLOTS; i++)
        {
            var slot = NGUITools.AddChild(tacticsGrid, armySlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<BattlePrepSlotController>();
            controller.SetScrollView(tacticsGrid.transform.parent.gameObject.GetComponent<UIScrollView>());
            controller.InitTactic();
            m_tacticsSlots.Add(controller);
        }

        // blessing slots
        for (var i = 0; i < NUM_BLESSING_SLOTS; i++)
        {
            var slot = NGUITools.AddChild(blessingsGrid, armySlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<BattlePrepSlotController>();
            controller.SetScrollView(blessingsGrid.transform.parent.gameObject.GetComponent<UIScrollView>());
            controller.InitBlessing();
            m_blessingsSlots.Add(controller);
        }

        // general slots
        for (var i = 0; i < NUM_GENERAL_SLOTS; i++)
        {
            var slot = NGUITools.AddChild(generalGrid, armySlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<BattlePrepSlotController>();
            controller.SetScrollView(generalGrid.transform.parent.gameObject.GetComponent<UIScrollView>());
            controller.InitTroop();
            m_generalSlots.Add(controller);
        }
    }

    void OnDisable()
    {
        // WinMgr's list of opened windows follows this window's active state: it is added in
        // OnEnable and removed here.
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

    void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindow(gameObject);
    }

    public void Reset()
    {
        // Clears the pending-lock flag so a new attack request can go out.
        requestingAttackLock = false;
    }

    public void SetAttackNode(WorldWarDotController selectedDotController)
    {
        this.selectedDotController = selectedDotController;
    }

	public void UpdateRetrainButton()
	{
		// Visible only when the global retrain switch is on and CanRetrain holds.
		if (GlobalVars.EnableRetrainWin && this.CanRetrain ())
		{
			retrainButton.SetActive (true);
		} 
		else
		{
			retrainButton.SetActive (false);
		}
	}
	private void DoAttackButtonStart(GameObject go){
		// With no troops at all, an error message is posted and nothing else happens.
		if(!Main.GetInstance().troopMgr.HasTroops())
		{
			GlobalMessage.Add(string.Concat(UIMarkup.errorColor, Main.GetInstance().miscMessagesMgr.GetWithLoc("global_build_troops")));
			return;
		}
		else if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_PUNY_ARMY) < 1 && Main.GetInstance().troopMgr.GetTotalTroopPopulation(TagEnum.TROOPS) < 5)
		{
			// Raising the puny-army stat to one means this popup is shown only while the stat
			// stays below one, normally once. The popup's attack choice requests the lock
			// directly, skipping the general-troop and hero cooldown steps of the normal path.
			Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_PUNY_ARMY, 1);
			BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_PUNY_ARMY, 1, GETRESON.NONE);
			
			string confirmMessage = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_puny");
			string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_puny_body");
			string btn1 = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_train");
			
			string btn2 = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_attack");
			WinMgr.GetInstance().SetOkCancelPopupCloseButton(true);
			
			// The first callback, labelled with btn1, opens barracks training. The second,
			// labelled with btn2, requests the attack lock.
			WinMgr.GetInstance().ShowGenericPopup(confirmMessage, message, () =>
			                                      {
				var barrack = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
				WinMgr.GetInstance().ShowTrainTroops(barrack, true);
			}, btn1, () =>
			                                      {
				// Guards against a second lock request while one is still pending.
				if(!requestingAttackLock)
				{
					requestingAttackLock = true;
					Main.GetInstance().GetServer().WorldWarRequestAttackLock(m_worldWarMgr.GetWarID(), selectedDotController.GetDot().clanMember.id, (success) =>
					{
						if(success)
							DoAttack();
						requestingAttackLock = false;
					});
				}
			}, btn2);
		}
		else if(!requestingAttackLock)
		{
			// Adds the general troop, then requests the lock. It is shared by the no-cooldown
			// path, the paid-cooldown callback and the popup's second callback, so the attack can
			// go ahead without paying for cooldowns.
			System.Action DoAttackAction = () => {
				Main.GetInstance().troopMgr.AddGeneralTroop();
				requestingAttackLock = true;
				Main.GetInstance().GetServer().WorldWarRequestAttackLock(m_worldWarMgr.GetWarID(), selectedDotController.GetDot().clanMember.id, (success) =>
				                                                         {
					if(success)
						DoAttack();
					requestingAttackLock = false;
				});
			};			
			// Heroes still on cooldown. If there are any, the player is offered to end all their
			// cooldowns for the gem cost Util.GetCooldownCost computes.
			var coolDownHero = Main.GetInstance().troopMgr.GetCoolDownHero(false, true);
			
			if(coolDownHero.Count > 0){
				var numUnCoolDown = Util.GetCooldownCost(coolDownHero);
				string isUseTip1 = string.Empty;
				string message = string.Concat(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_recover_tip"), numUnCoolDown + UIMarkup.GetResourceTextIcon(TagEnum.GEMS)),isUseTip1);
				string messageTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("global_hint");
				
				WinMgr.GetInstance().ShowOkPopUpWithNoEnghoughResources(messageTitle,message,TagEnum.GEMS,numUnCoolDown,
				                                                        () => {
					for(int i =0; i< coolDownHero.Count; i++){
						// Every listed hero's cooldown is finished before gems are taken.
						Main.GetInstance().pm.GetHero().FinishGeneralCooldown(coolDownHero[i]);
					}
					int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
					
					BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS,numUnCoolDown,TagEnum.generalCooldown);
					// The deduction is capped at the player's current gems: a cost of 30 with 20
					// gems subtracts 20.
					Main.GetInstance().pm.SimSubtract(TagEnum.GEMS,numUnCoolDown <= totalGems? numUnCoolDown:totalGems);
					Main.GetInstance ().SavePlayerModel ();
					// Troops are gathered again after the cooldowns end and the model is saved,
					// before the attack action runs.
					Main.GetInstance().troopMgr.GatherTroops();
					DoAttackAction();
				}, DoAttackAction);
			}else{
				DoAttackAction();
			}
		}
	}
    public void UpdateUI()
    {
        // Rebuilds the window from current state: clears every slot, gathers troops, sets the six
        // labels, fills the grids in order and repositions them.
        ClearAllSlots();
        var troopMgr = Main.GetInstance().troopMgr;

        troopMgr.GatherTroops();
		
        armyLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_prep_troops"), troopMgr.GetTotalTroopPopulation(TagEnum.TROOPS), troopMgr.GetTroopCapacity(TagEnum.TROOPS));
        // Example: 40 of 50 troops is red, 50 of 50 is green, and capacity 0 is gray whatever the
        // population.
        if (troopMgr.GetTroopCapacity(TagEnum.TROOPS) < 1)
        {
            armyLabel.color = Color.gray;
        }
        else if (troopMgr.GetTotalTroopPopulation(TagEnum.TROOPS) >= troopMgr.GetTroopCapacity(TagEnum.TROOPS))
        {
            armyLabel.color = green;
        }
        else
        {
            armyLabel.color = red;
        }

        // Both mercenary population and the mercenary stat are divided by MercArmyBlockSize, so
        // the label and the color check work in blocks, not single mercenaries.
        mercenaryLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_prep_mercenaries"), troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize, Main.GetInstance().pm.GetTotalStat(TagEnum.MERCENARIES) / GlobalVars.MercArmyBlockSize);
        if (Main.GetInstance().pm.GetTotalStat(TagEnum.MERCENARIES) < 1)
        {
            mercenaryLabel.color = Color.gray;
        }
        else if (troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize >= Main.GetInstance().pm.GetTotalStat(TagEnum.MERCENARIES) / GlobalVars.MercArmyBlockSize)
        {
            mercenaryLabel.color = green;
        }
        else
        {
            mercenaryLabel.color = red;
        }

		
        // donatedCount sums numTroops over all entries. donatedProcessed groups entries by troop
        // type, nation and level, and each entry adds one to its group's count, so two entries
        // that match on all three give one group with count 2.
        int donatedCount = 0;
        var donatedTroops = Main.GetInstance().pm.GetDonatedTroops2();
        var donatedProcessed = new List<TroopModel>();
        // A null donation list leaves the count at zero and no groups, so every donated slot stays
        // empty.
        if (donatedTroops != null)
        {
            foreach (var dvi in donatedTroops)
            {
                donatedCount += dvi.numTroops;

                // Check if already processed
                var foundMatch = false;
                foreach (var t in donatedProcessed)
                {
                    if (dvi.troopType == t.troopType && dvi.nation == t.nation && dvi.level == t.level)
                    {
                        t.numTroops += 1;
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                {
                    var newModel = new TroopModel
                    {
                        troopType = dvi.troopType,
                        nation = dvi.nation,
                        level = dvi.level,
                        numTroops = 1,
                    };
                    donatedProcessed.Add(newModel);
                }
            }
        }

        // Donation capacity is the DONATE stat plus the extra donation cap; the color check below
        // uses the same sum.
        donatedLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(
            "battle_prep_donated"), donatedCount, Main.GetInstance().pm.GetTotalStat(TagEnum.DONATE) + Main.GetInstance().pm.GetExtraDonationCap());
		
        if (Main.GetInstance().pm.GetTotalStat(TagEnum.DONATE) + Main.GetInstance().pm.GetExtraDonationCap() < 1)
        {
            donatedLabel.color = Color.gray;
        }
        else if (donatedCount >= Main.GetInstance().pm.GetTotalStat(TagEnum.DONATE) + Main.GetInstance().pm.GetExtraDonationCap())
        {
            donatedLabel.color = green;
        }
        else
        {
            donatedLabel.color = red;
        }

        // The tactics label text is emptied; only its color shows the spell count against spells
        // plus bonus spells.
        tacticsLabel.text = string.Empty;
        if (Main.GetInstance().pm.GetTotalStat(TagEnum.SPELLS) + Main.GetInstance().pm.GetTotalStat(TagEnum.BONUS_SPELLS) < 1)
        {
            tacticsLabel.color = Color.gray;
        }
        else if (SpellMgr.instance.GetTotalSpellCount() >= Main.GetInstance().pm.GetTotalStat(TagEnum.SPELLS) + Main.GetInstance().pm.GetTotalStat(TagEnum.BONUS_SPELLS))
        {
            tacticsLabel.color = green;
        }
        else
        {
            tacticsLabel.color = red;
        }

        // The blessings label shows the number of attack_blessing entities and has no color rule.
        blessingsLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_prep_blessings"), Main.GetInstance().tagQuery.Get(TagEnum.attack_blessing).Count);
		
        var heros = Main.GetInstance().troopMgr.GetGatherHeros();

        // Generals' capacity is the number of general deploy buildings for which
        // IsGeneralAtttackBuild is true.
        var generalBuildings = Main.GetInstance().tagQuery.Get(TagEnum.generalDeployBuilding);
        var numAttackGenerals = 0;
        for (int i = 0; i < generalBuildings.Count; i++)
        {
            if (generalBuildings[i].IsGeneralAtttackBuild())
            {
                numAttackGenerals++;
            }
                
        }
        generalLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_prep_generals"), heros.Count, numAttackGenerals);
        if (numAttackGenerals < 1)
        {
            generalLabel.color = Color.gray;
        }
        else if (heros.Count >= numAttackGenerals)
        {
            generalLabel.color = green;
        }
        else
        {
            generalLabel.color = red;
        }
		
        var slotIndex = 0;
		
		// Only models whose config type is troop and whose count is positive take a slot, in the
		// order GetTroops returns them; the loop stops once every army slot is used.
		foreach(var troopmodel in troopMgr.GetTroops()){
			if(TroopConfig.Get(troopmodel.troopType).type == TagEnum.troop && troopmodel.numTroops > 0){
				m_armySlots[slotIndex].EnableTroop(troopmodel.troopType, troopmodel.nation, troopmodel.level, troopmodel.numTroops);
				slotIndex++;
			}
			if (slotIndex >= m_armySlots.Count)
			{
				break;
			}
		}
       
        for(int i = slotIndex;i < m_armySlots.Count;i++){
            m_armySlots[slotIndex].Clear();
        }
        // Fill mercenary slots
        slotIndex = 0;
        // Mercenaries with a positive count fill slots in list order, up to the mercenary slot
        // count.
        foreach (var troopmodel in troopMgr.GetMercenaries())
        {
			if(troopmodel.numTroops>0)
			{
	            m_mercenarySlots[slotIndex].EnableTroop(troopmodel.troopType, troopmodel.nation, troopmodel.level, troopmodel.numTroops);
	            slotIndex++;
			}
            if (slotIndex >= m_mercenarySlots.Count)
                break;
        }
		
        for(int i = slotIndex;i < m_mercenarySlots.Count;i++){
            m_mercenarySlots[slotIndex].Clear();
		}
        // Fill donated slots
        slotIndex = 0;
		// Each donated group fills one slot with its grouped count, up to the donated slot count.
		foreach (var troopmodel in donatedProcessed)
		{
			if(troopmodel.numTroops>0)
			{
				m_donatedSlots[slotIndex].EnableTroop(troopmodel.troopType, troopmodel.nation, troopmodel.level, troopmodel.numTroops);
				slotIndex++;
			}
			if (slotIndex >= m_donatedSlots.Count)
				break;
		}
		
        for (int i = slotIndex; i < m_donatedSlots.Count; i++)
        {
            m_donatedSlots[slotIndex].Clear();
        }

        slotIndex = 0;
		
        for (int i = slotIndex; i < m_tacticsSlots.Count; i++)
        {
            m_tacticsSlots[slotIndex].Clear();
        }

        // Fill blessings slots
        slotIndex = 0;
        // One slot per attack_blessing entity, enabled by its entity id, up to the blessing slot
        // count.
        foreach (var entity in Main.GetInstance().tagQuery.Get(TagEnum.attack_blessing))
        {
            m_blessingsSlots[slotIndex].EnableBlessing(entity.entityId);
            slotIndex++;
            if (slotIndex >= m_blessingsSlots.Count)
                break;
        }

        for (int i = slotIndex; i < m_blessingsSlots.Count; i++)
        {
            m_blessingsSlots[slotIndex].Clear();
        }

        // Fill general slots
        slotIndex = 0;
        foreach (var general in heros)
        {
            // Each general takes the player's nation, its level from the hero dictionary and a
            // count of one.
            m_generalSlots[slotIndex].EnableTroop(general, Main.GetInstance().pm.GetNation(), Main.GetInstance().pm.GetHero().GetHerosDic()[general].Level, 1);
            slotIndex++;
        }

        for (int i = slotIndex; i < m_generalSlots.Count; i++)
        {
            m_generalSlots[slotIndex].Clear();
        }
        // Make sure to always reposition the grids
        currentArmyGrid.GetComponent<UIGrid>().repositionNow = true;
        // After refilling, each grid is marked for repositioning and its parent scroll view is
        // reset, so the layout matches the new slot contents.
        currentArmyGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        mercenaryGrid.GetComponent<UIGrid>().repositionNow = true;
        mercenaryGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        donatedArmyGrid.GetComponent<UIGrid>().repositionNow = true;
        donatedArmyGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        tacticsGrid.GetComponent<UIGrid>().repositionNow = true;
        tacticsGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        blessingsGrid.GetComponent<UIGrid>().repositionNow = true;
        blessingsGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        generalGrid.GetComponent<UIGrid>().repositionNow = true;
        generalGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }
}
