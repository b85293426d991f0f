/*
 * Shows a window of donatable troop slots for one troop request and turns slot clicks into
 * donations. Open stores the request, clones a hidden slot template once per donatable troop type,
 * and has InitSlot set up each clone and its click handler. OnSlotClick and UpdateSlot apply the
 * same three-part availability check, which reads pending donations from psm and the request's
 * capacity. Update refreshes every slot's count each frame, and Close destroys the clones.
 * OnEnable and OnDisable register and unregister the window with WinMgr. Open must run before
 * Update or any slot click, because both read m_trm.
 */
using System.Collections.Generic;
using UnityEngine;

public class DonateTroopsWinController : MonoBehaviour {
	public UIGrid grid;
	public GameObject button;
	public UILabel buttonLabel;
	public GameObject slot;
    private TroopMgr m_troopMgr;
	private List<DonateTroopsSlotController> m_slots;
	private TroopRequestMessage m_trm;
	private bool m_isOpen;

	/// <summary>
	/// Hides the template so that only the clones made in Open are shown, and makes the close
	/// button call OnButtonClick.
	/// </summary>
	private void Awake() {
        m_troopMgr = Main.GetInstance().troopMgr;
		slot.SetActive(false);
		m_slots = new List<DonateTroopsSlotController>();
		button.AddComponent<InputHandler>().OnClickAction = OnButtonClick;
	}

	private void Start() {
		Debug.Log("Donate troops start");
	}
	
	/// <summary>
	/// Swaps the request without rebuilding the slots, so the slot tints keep the old request's
	/// result until UpdateSlot runs again.
	/// </summary>
	public void ChangeMessage(TroopRequestMessage trm) {
		m_trm = trm;
	}

	// Called every frame
	void Update() {
        m_troopMgr.GatherTroops();
		foreach (DonateTroopsSlotController c in m_slots) {
            int pending;
            // A type missing from the pending map counts as zero pending.
            if (!Main.GetInstance().psm.pendingTroopDonationsByType.TryGetValue(c.troopType, out pending)) {
                pending = 0;
            }
			c.countLabel.text = "" + (m_troopMgr.GetUpdatedTroopCount(c.troopType) - pending);
		}
	}
	
	// Close window
	public void Close() {
		m_isOpen = false;
		// Destroy buttons and clear button list
		foreach (DonateTroopsSlotController butt in m_slots) {
			NGUITools.Destroy(butt.gameObject);
		}
		
		m_slots.Clear();
		// Deactivating the object triggers OnDisable, which removes the window from WinMgr.
		gameObject.SetActive(false);
	}
	
	public bool IsOpen() {
		return m_isOpen;
	}

	public void OnButtonClick() {
		DBG.AddEventHistory("close donate troops click");
		Close();
	}
	
	void OnDisable() {
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}
	
	/// <summary>
	/// Registers OnButtonClick as the window's action, so WinMgr can close it the same way the
	/// button does.
	/// </summary>
	void OnEnable() {
		WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, OnButtonClick);
	}

	void OnSlotClick(DonateTroopsSlotController slot) {
		// this function gets called when an item is clickek

        int troopCount = m_troopMgr.GetTroopCount(slot.troopType);
        int pending;
        if (!Main.GetInstance().psm.pendingTroopDonationsByType.TryGetValue(slot.troopType, out pending)) {
            pending = 0;
        }

        int numDonatedFromUser;
        // Pending donations are keyed by the requester's messangerId, both as a troop count and,
        // below, as population.
        if (!Main.GetInstance().psm.pendingTroopDonationsByUser.TryGetValue(m_trm.GetMessage().messangerId, out numDonatedFromUser)) { // Default to zero
            numDonatedFromUser = 0;
        }

        int numTroopsDonatedAsPop;
        if (!Main.GetInstance().psm.pendingTroopDonationsByUserAsPop.TryGetValue(m_trm.GetMessage().messangerId, out numTroopsDonatedAsPop)) { // Default to zero
            numTroopsDonatedAsPop = 0;
        }

		// Donation needs a spare troop, enough free capacity and room under the donation cap. With
		// capacity 20, 12 donated and 3 pending population, 5 is free, so a slot with troopPop 5
		// qualifies and one with 6 does not.
		if (troopCount - pending > 0 && 
            m_trm.capacity - m_trm.GetNumTroopsDonated() - numTroopsDonatedAsPop >= slot.troopPop && 
            m_trm.GetNumTroopsDonatedByMe() + numDonatedFromUser < GlobalVars.MAX_TROOP_DONATIONS) {
			// We have ones available to donate! Go do it
			Main.GetInstance().pm.DonateTroop(m_trm, slot.troopType);
            // Re-tints the slot after the donation, since the new pending amounts may make it
            // unavailable.
            UpdateSlot(slot);
		}
	}

	public void Open(TroopRequestMessage trm) {
		m_isOpen = true;
		gameObject.SetActive(true);
		// m_trm must be set before the slots are built, because InitSlot calls UpdateSlot, which
		// reads it.
		m_trm = trm;
		
		// Clear existing slots
		m_slots.Clear();
        // Refreshes the troop counts before InitSlot reads them.
        m_troopMgr.GatherTroops();

		List<TagEnum> validTroops = new List<TagEnum>();
		foreach (TagEnum troopType in GlobalVars.DonatableTroops) {
			GameObject child = NGUITools.AddChild(grid.gameObject, slot);
			// The clone copies the disabled template, so it has to be activated explicitly.
			NGUITools.SetActive(child, true);
			InitSlot(child.GetComponent<DonateTroopsSlotController>(), troopType);
		}

		grid.GetComponent<UIGrid>().repositionNow = true;
		buttonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("donate_troops_title");
	}
	
	// Initialize slot
	void InitSlot(DonateTroopsSlotController slot, TagEnum troopType) {
		// troopPop is the level's popValue minus a tech bonus for two troop types, so pop 30 with
		// a bonus of 5 gives 25. The capacity checks compare against this value.
		int level = Main.GetInstance().pm.GetTroopLevel(troopType);
		slot.troopType = troopType;
		slot.troopPop = TroopConfig.GetLevelConfig(troopType, level).popValue;
        if (troopType == TagEnum.heavytank) {
            slot.troopPop -= Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_POP_BONUS);
        } else if (troopType == TagEnum.rangedsiege) {
            slot.troopPop -= Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_POP_BONUS);
        }
		
		// set troop image
		slot.countLabel.text = "x" + m_troopMgr.GetTroopCount(troopType).ToString();
        string imagePath = Util.GetUnitSpriteName(troopType, level, string.Empty);

        slot.slotImage.SetUISpriteNameUsingXmlId(imagePath, false);
        
        WinMgr.MakePixelPerfectTimesPercent(slot.slotImage, 0.95f);
		UpdateSlot(slot);
		m_slots.Add(slot);
		
		//input handling
		slot.gameObject.AddComponent<InputHandler>().OnClickAction = () => { OnSlotClick(slot); };
	}

    /// <summary>
    /// Uses the same availability rule as OnSlotClick. An available slot gets a white image and a
    /// pink back. Otherwise the image is dimmed and the back switches to the dead sprite.
    /// </summary>
    private void UpdateSlot(DonateTroopsSlotController slot) {
        int troopCount = m_troopMgr.GetTroopCount(slot.troopType);
        int pending;
        if (!Main.GetInstance().psm.pendingTroopDonationsByType.TryGetValue(slot.troopType, out pending)) {
            pending = 0;
        }

        int numDonatedFromUser;
        if (!Main.GetInstance().psm.pendingTroopDonationsByUser.TryGetValue(m_trm.GetMessage().messangerId, out numDonatedFromUser)) { // Default to zero
            numDonatedFromUser = 0;
        }

        int numTroopsDonatedAsPop;
        if (!Main.GetInstance().psm.pendingTroopDonationsByUserAsPop.TryGetValue(m_trm.GetMessage().messangerId, out numTroopsDonatedAsPop)) { // Default to zero
            numTroopsDonatedAsPop = 0;
        }

        if (troopCount - pending > 0 && 
            m_trm.capacity - m_trm.GetNumTroopsDonated() - numTroopsDonatedAsPop >= slot.troopPop && 
            m_trm.GetNumTroopsDonatedByMe() + numDonatedFromUser < GlobalVars.MAX_TROOP_DONATIONS) {
            slot.slotImage.color = new Color(1, 1, 1);
            slot.slotBack.color = new Color(1, 0.37f, 0.8f, 1);
        }
        else {
            slot.slotImage.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
            slot.slotBack.spriteName = "buildingBackgroundDEAD";
            slot.slotBack.color = new Color(1, 1, 1);
        }
    }
}
