/*
 * Drives the window in which the player donates troops to a world war territory. Open clones one
 * slot per donatable troop type into the grid, and each slot's look and each click go through
 * CanDonate. CanDonate checks owned troops, the territory's remaining population room and the
 * player's donation count, each reduced by donations still waiting for a server reply. OnSlotClick
 * sends the donation and raises the pending counters in the player state; the server callback
 * lowers them again and, on success, takes a troop from a camp and refreshes the related windows.
 * Init must run before Open, because Open uses the managers and the slot list that Init sets up.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldWarDonateTroopsWinController : MonoBehaviour
{
	public UIGrid grid;
	public GameObject closeButton;
	public UILabel buttonLabel;
	
	public GameObject slot;
	
	private TroopMgr m_troopMgr;
	private WorldWarMgr m_worldWarMgr;

	private string m_territoryName;
	private string m_territoryID;
	private List<DonateTroopsSlotController> m_slots;

	/// <summary>
	/// Returns true only when all three checks pass. With printErrors set, the first failing check
	/// in the order troops, room, limit decides which single message is shown.
	/// </summary>
	private bool CanDonate(DonateTroopsSlotController slot, bool printErrors = false)
	{
		int pendingByType, pendingByTerritory, pendingPopByTerritory;
		WorldWarDotData territoryInfo = m_worldWarMgr.GetDot(m_territoryName);
		
		int donatedPop = 0;
		int myDonations = 0;
		// Sums the pop of troops already donated to the territory and counts how many of them came
		// from the current player, matched by donor id.
		foreach (TroopModel donated in territoryInfo.currentDonatedTroops) {
			donatedPop += TroopConfig.GetLevelConfig(donated.troopType, donated.level).popValue;
			if (donated.donorId == Main.GetInstance().pm.id.id) {
				myDonations++;
			}
		}
		
		var psm = Main.GetInstance().psm;
		// Pending counts are keyed by troop type, by territory ID, and by territory name (the last
		// one measured in pop). A missing key means nothing is pending.
		if (!psm.pendingTroopDonationsByType.TryGetValue(slot.troopType, out pendingByType)) {
			pendingByType = 0;
		}
		if (!psm.pendingTroopDonationsByTerritory.TryGetValue(m_territoryID, out pendingByTerritory)) {
			pendingByTerritory = 0;
		}
		if (!psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(m_territoryName, out pendingPopByTerritory)) {
			pendingPopByTerritory = 0;
		}
		
		bool hasTroops = m_troopMgr.GetTroopCount(slot.troopType) - pendingByType > 0;
		// Room is the territory capacity minus donated and pending pop. For example, capacity 30
		// with 20 donated and 5 pending leaves 5, so a troop of pop 5 fits and one of pop 6 does
		// not.
		bool hasRoom = slot.troopPop <= territoryInfo.totalDonatedTroops - donatedPop - pendingPopByTerritory;
		// The comparison is strict less-than. With a limit of 3, two confirmed donations plus one
		// pending already block the next one.
		bool underLimit = myDonations + pendingByTerritory < GlobalVars.MAX_TROOP_DONATIONS;
		bool canDonate = hasTroops && hasRoom && underLimit;
		
		if (!canDonate && printErrors) {
			if (!hasTroops) {
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_donate_error_dont_have_any"), TroopConfig.GetDisplayName (slot.troopType)));
			} else if (!hasRoom) {
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_donate_error_no_room"));
			} else {
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_donate_error_max_donate"));
			}
		}
		
		return canDonate;
	}
	
	/// <summary>
	/// Destroys the slot objects that Open created and empties the list, so the next Open starts
	/// from an empty grid. Deactivating the object then triggers OnDisable.
	/// </summary>
	public void Close()
	{
		foreach (var x in m_slots) {
			NGUITools.Destroy(x.gameObject);
		}
		m_slots.Clear ();
		
		gameObject.SetActive(false);
	}
	
	public void Init()
	{
		m_troopMgr = Main.GetInstance().troopMgr;
		m_worldWarMgr = Main.GetInstance().worldWarMgr;

		// The template slot stays hidden; Open clones it into the grid for each troop type.
		slot.SetActive(false);
		
		m_slots = new List<DonateTroopsSlotController>();
		
		// The handler is subscribed here, so each further call to Init adds another Close handler
		// to the same button.
		UIEventListener.Get(closeButton).onClick += (GameObject go) =>
		{
			Close();
		};
	}
	
	private void InitSlot(DonateTroopsSlotController slot, TagEnum troopType)
	{
		int troopLevel = Main.GetInstance().pm.GetTroopLevel(troopType);
		slot.troopType = troopType;
		// Pop is taken at the player's current level for this troop type, the same value CanDonate
		// compares against the territory's room.
		slot.troopPop = TroopConfig.GetLevelConfig(troopType, troopLevel).popValue;
		
		var spriteName = Util.GetUnitSpriteName(troopType, troopLevel, string.Empty);
		
		slot.slotImage.SetUISpriteNameUsingXmlId(spriteName);
		WinMgr.MakePixelPerfectTimesPercent(slot.slotImage, 1f);

		UpdateSlot (slot);
		
		m_slots.Add(slot);
		// The lambda captures this slot, so each click checks and donates only this slot's own
		// troop type.
		UIEventListener.Get(slot.gameObject).onClick += (GameObject go) =>
		{
			OnSlotClick(slot);
		};
	}
	
	private void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}
	
	private void OnEnable()
	{
		// Registers Close as the action the window manager uses for this window; OnDisable removes
		// the registration.
		WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, Close);
	}
	
	private void OnSlotClick(DonateTroopsSlotController slot)
	{
		// Passing true shows the reason when the donation is refused.
		if (CanDonate(slot, true)) {
			int troopLevel = Main.GetInstance().pm.GetTroopLevel(slot.troopType);
			
			TagEnum troopNation = Main.GetInstance().pm.GetNation ();
			List<Equipment> equipmentList = null;
			int stage = 0;
			Main.GetInstance().pm.GetHero().GetStageAndEquipment(slot.troopType, ref stage, ref equipmentList);
			var tm = new TroopModel (slot.troopType, troopLevel, troopNation, TroopConfig.GetLevelConfig(slot.troopType, troopLevel).popValue, stage, equipmentList);
			
			int warID = m_worldWarMgr.GetWarID();
			
			int troopPop = TroopConfig.GetLevelConfig(slot.troopType, troopLevel).popValue;
			// Copied into locals so the callback updates the territory this click was for, even if
			// UpdateTerritory changes the fields before the reply arrives.
			string territoryID = m_territoryID;
			string territoryName = m_territoryName;
			
			Main.GetInstance().GetServer().WorldWarDonateTroop(warID, m_territoryID, tm, (bool success) =>
			{
				var playerState = Main.GetInstance().psm;
				int pending;
				// Runs on both success and failure, undoing the increments made after the request.
				// The pop counter drops by tm.numTroops, the same amount it was raised by.
				if (playerState.pendingTroopDonationsByType.TryGetValue(tm.troopType, out pending)) {
					playerState.pendingTroopDonationsByType[tm.troopType] = pending - 1;
				}
				if (playerState.pendingTroopDonationsByTerritory.TryGetValue(territoryID, out pending)) {
					playerState.pendingTroopDonationsByTerritory[territoryID] = pending - 1;
				}
				if (playerState.pendingTroopDonationsByTerritoryAsPop.TryGetValue(territoryName, out pending)) {
					playerState.pendingTroopDonationsByTerritoryAsPop[territoryName] = pending - tm.numTroops;
				}
				
				WorldWarDotData territoryInfo = m_worldWarMgr.GetDot(territoryName);
				
				// On failure only a message is shown, and only when IsAtPeacefulHome is true; no
				// troop is removed.
				if (!success) {
					if (Main.GetInstance().IsAtPeacefulHome()) {
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_donate_error_server_error"), TroopConfig.GetDisplayName (tm.troopType, tm.nation, tm.level)));
					}
				} else {
					bool donatedFromCamp = false;
					// Only the first troop_camp holding this troop type gives one up. Lifetime
					// stats and the alliance analytics event are recorded only when such a camp
					// was found.
					foreach (EntityController camp in Main.GetInstance().tagQuery.Get(TagEnum.troop_camp)) {
						if (camp.GetTroopCount(tm.troopType) > 0) {
							camp.DoTroopDonation(tm.troopType);
							Main.GetInstance().UpdateEntity(camp);
							donatedFromCamp = true;
							break;
						}
					}
					
					if (donatedFromCamp) {
						QuestMgr.AddLifetimeStat(TagEnum.donate_troop, troopPop);
						QuestMgr.AddLifetimeStat(TagEnum.event_donate_troop, troopPop);

						if (Main.GetInstance().pm.Alliance != null) {
							var playerClan = Main.GetInstance().pm.Alliance;
							Analytics.GetEvent<AllianceUserEvent>().DonateTroops(playerClan.clanId);
						}
					}
					
					// Adds the troop to the local territory record, so the next CanDonate counts
					// it as donated without waiting for fresh data.
					territoryInfo.currentDonatedTroops.Add(tm);
					m_troopMgr.AddToRetrainArmy(tm);
					WinMgr.GetInstance().worldWarHud.UpdateRetrainButton();
					WinMgr.GetInstance().worldWarWin.UpdateSwapWin();
					WinMgr.GetInstance().worldWarWin.UpdateSlot(territoryName);
					
					m_troopMgr.GatherTroops();
					UpdateSlots();
				}
			});
			
			// The pending counters are raised right after the request is sent. Until the reply
			// arrives, CanDonate treats this troop as already used: one fewer available troop of
			// this type, one more donation for the territory, and tm.numTroops less room.
			var psm = Main.GetInstance().psm;
			int pendingCount;
			if (psm.pendingTroopDonationsByType.TryGetValue(tm.troopType, out pendingCount)) {
				psm.pendingTroopDonationsByType[tm.troopType] = pendingCount + 1;
			} else {
				psm.pendingTroopDonationsByType[tm.troopType] = 1;
			}
			if (psm.pendingTroopDonationsByTerritory.TryGetValue(m_territoryID, out pendingCount)) {
				psm.pendingTroopDonationsByTerritory[m_territoryID] = pendingCount + 1;
			} else {
				psm.pendingTroopDonationsByTerritory[m_territoryID] = 1;
			}
			if (psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(m_territoryName, out pendingCount)) {
				psm.pendingTroopDonationsByTerritoryAsPop[m_territoryName] = pendingCount + tm.numTroops;
			} else {
				psm.pendingTroopDonationsByTerritoryAsPop[m_territoryName] = tm.numTroops;
			}
		}
	}
	
	/// <summary>
	/// setup for the given territory
	/// </summary>
	public void Open(string territoryName)
	{
		gameObject.SetActive(true);
		
		m_slots.Clear ();
		// Refreshes troop counts before the new slots read them through GetTroopCount.
		m_troopMgr.GatherTroops ();

		m_territoryName = territoryName;
		// The name keys the dot data and the pop counter, while the ID keys the count counter and
		// the server request.
		m_territoryID = m_worldWarMgr.GetTerritoryID (territoryName);

		foreach (var troopType in GlobalVars.DonatableTroopsWW) {
			var go = NGUITools.AddChild (grid.gameObject, slot);
			NGUITools.SetActive(go, true);
			InitSlot (go.GetComponent<DonateTroopsSlotController>(), troopType);
		}
		
		// Asks the grid to lay out the newly added slots.
		grid.GetComponent<UIGrid>().repositionNow = true;
		
		buttonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("donate_troops_title");
	}

	private void UpdateSlot(DonateTroopsSlotController slot)
	{
		//set the count
		slot.countLabel.text = "[x]" + m_troopMgr.GetTroopCount(slot.troopType).ToString();
		
		//set the texture
		if (CanDonate(slot)) {
			// The bright look is used when CanDonate passes without printing errors. The grey,
			// translucent branch below marks slots that cannot donate, while the count label above
			// still shows the raw troop count.
			slot.slotImage.color = new Color(1f, 1f, 1f);
			slot.slotBack.spriteName = "buildingBackground";
			slot.slotBack.color = new Color(1f, 0.37f, 0.8f, 1f);
		} else {
			slot.slotImage.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
			slot.slotBack.spriteName = "buildingBackgroundDEAD";
			slot.slotBack.color = new Color(1f, 1f, 1f);
		}
	}

	public void UpdateSlots()
	{
		foreach (var s in m_slots) {
			UpdateSlot(s);
		}
	}

	/// <summary>
	/// Switches the window to another territory without rebuilding the slots; only each slot's
	/// enabled look is recomputed.
	/// </summary>
	public void UpdateTerritory(string territoryName)
	{
		m_territoryName = territoryName;
		m_territoryID = m_worldWarMgr.GetTerritoryID (territoryName);
		UpdateSlots();
	}
}
