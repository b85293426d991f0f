using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rebuilds the current-army grid as troop slots first, then one mercenary army slot, then one
/// donated troops slot, then spells. Slot objects are reused by index and trimmed at the end.
/// </summary>
public class DisplayTroopsWinController : MonoBehaviour 
{
	private const int NUM_SLOTS = 15;
	public GameObject grid;
    public GameObject slot;
	public UILabel currentArmyLabel;
	
	
	List<DisplayTroopsSlotController> m_slotControllers;
	TroopMgr m_troopMgr;
	
	TagEnum troopToRemove;
	
	/// <summary>
	/// Slots must be asked for in order. The index equal to Count creates a new slot, and a larger
	/// index logs an error and returns null.
	/// </summary>
	DisplayTroopsSlotController GetSlotController(int index)
	{
		//Get the appropriate controller
		//If the controller exists, return it
		//If the controller doesn't exist, create it and return it
		//If the index is wrong, log an error and return NULL
		
		if (index < m_slotControllers.Count)
		{
			return m_slotControllers[index];
		}
		else if (index == m_slotControllers.Count)
		{
			GameObject go = NGUITools.AddChild(grid, this.slot);
			NGUITools.SetActive(go, true);
			
			DisplayTroopsSlotController newController = go.GetComponent<DisplayTroopsSlotController>();
			newController.Init();
			m_slotControllers.Add(newController);
											
			return newController;
		}
		else
		{
			DBG.Log("Skipped an index somehow", DBG.LogSeverity.SEVERE);
			return null;
		}	
	}

	public void GridReposition()
	{
		foreach (DisplayTroopsSlotController slot in m_slotControllers)
		{
			slot.RepositionRefresh();
		}
		
		grid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Must run before Update, because Update reads m_troopMgr without a null check.
	/// </summary>
	public void Init(TroopMgr troopMgr)
	{
		m_troopMgr = troopMgr;
		NGUITools.SetActive(this.slot, false);
		troopToRemove = TagEnum.NULL;
		currentArmyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("troops_current_army_label");
		
		m_slotControllers = new List<DisplayTroopsSlotController>();
	}
	
	public void KeepRemovePanelOpen(TagEnum troopType)
	{
		troopToRemove = troopType;
	}
	
	void OnDisable()
	{
		troopToRemove = TagEnum.NULL;
	}
	
	public void Reset()
	{
		//Calling this will reset all UI stuff to blank
		foreach (DisplayTroopsSlotController slot in m_slotControllers)
		{
			slot.SetTagAndLabelName(null);
			slot.SetCount(0);
			slot.IsSpell = false;
			slot.IsDonatedTroops = false;
			slot.IsMercenaryArmy = false;
			slot.UpdateUI();
		}
	}
	
	/// <summary>
	/// Rebuilds only when the troop manager is dirty, then clears the flag, so several removals in
	/// one frame cost one rebuild.
	/// </summary>
	void Update()
	{
		if ( m_troopMgr.isDirty )
		{
			UpdateUI();
			
			if(WinMgr.GetInstance().trainTroopsWin.gameObject.activeSelf) 
				WinMgr.GetInstance().trainTroopsWin.UpdateCapacityLabel();

			m_troopMgr.isDirty = false;
		}
	}

	
	public void UpdateAllTroopUI()
	{
		// update all sprite icons based on the current troop level
		
		foreach (DisplayTroopsSlotController slot in m_slotControllers)
		{	
			slot.UpdateUI();
		}
	}
	
	/// <summary>
	/// The old count is taken before the rebuild so the grid can be toggled when the number of
	/// slots changes.
	/// </summary>
	public void UpdateUI()
	{
		int oldSlotCount = m_slotControllers.Count;
		
		Reset();
		m_troopMgr.GatherTroops();
		
		DisplayTroopsSlotController currSlotController;
		bool mercSlotUsed = false;
		int nextSlot = 0;

		foreach ( var troop in m_troopMgr.GetTroops() )			// collect only existing troops
		{
			// Troops whose config type is mercenary get no slot of their own. Any such troop with
			// a count above zero sets the flag for one combined slot.
			if(troop.numTroops > 0 && ( TroopConfig.GetType(troop.troopType)  != TagEnum.mercenary) )// exclude all mercenary troops
			{
				currSlotController = GetSlotController(nextSlot);

				++nextSlot;
				string troopName = Tag.GetStringFromTag(troop.troopType);
				// Name and type are written only when the name changes. The Reset call above has
				// already nulled every name, so in practice they are always written.
				if(currSlotController.GetName() != troopName)
				{
					currSlotController.SetTagAndLabelName( troopName );
					
					currSlotController.SetType( troop.troopType );
				}
				int count = troop.numTroops;
				currSlotController.SetCount( count );
				
				currSlotController.IsSpell = false;
				currSlotController.IsDonatedTroops = false;
				currSlotController.IsMercenaryArmy = false;
				
				currSlotController.UpdateUI();
				currSlotController.UpdateSprite();
				

				
				// if we are trying to remove this troop/mercenary/escort/spell
				if(troopToRemove == troop.troopType)
					currSlotController.infoRemoveBubble.SetActive(true);
			}
			else if(troop.numTroops > 0 && ( TroopConfig.GetType(troop.troopType) == TagEnum.mercenary) )// include all mercenary troops
			{
				mercSlotUsed = true;	// then in compress all military troops into a single mercenary slot
			}
		}
		
		if(mercSlotUsed)// Adds a mercenary army slot
		{
			currSlotController = GetSlotController(nextSlot);
			currSlotController.SetCount(1);
			currSlotController.SetTagAndLabelName(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_merc_army"));
			
			currSlotController.IsDonatedTroops = false;
			currSlotController.IsMercenaryArmy = true;
			currSlotController.IsSpell = false;
			currSlotController.SetType(TagEnum.mercenary_army);
			
			currSlotController.UpdateUI();
			currSlotController.UpdateSprite();
			
			nextSlot++;
		}
		
		// this is required if you are still escorting anyone
		if ( Main.GetInstance().pm.HasDonatedTroops2() )// Adds an escort slot
		{
			currSlotController = GetSlotController(nextSlot);
			currSlotController.SetCount(1);
			currSlotController.SetTagAndLabelName(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_donated"));
			
			currSlotController.IsDonatedTroops = true;
			currSlotController.IsMercenaryArmy = false;
			currSlotController.IsSpell = false;
			
			currSlotController.SetType(TagEnum.donated_troops);
			
			currSlotController.UpdateUI();
			currSlotController.UpdateSprite();
			
			nextSlot++;
		}
		
		// FILL IN SPELL SLOTS HERE
		foreach ( TagEnum slotTag in SpellMgr.instance.SpellInventory.Keys )
        {			
			// Hero spells are left out of the army list.
			if( !SpellMgr.instance.isHeroSpell(slotTag) )
			{
				currSlotController = GetSlotController(nextSlot);
				
				currSlotController.IsSpell = true;
				currSlotController.IsDonatedTroops = false;
				currSlotController.IsMercenaryArmy = false;
				
				currSlotController.SetCount( SpellMgr.instance.SpellInventory[slotTag].Get(ref SpellMgr.spellCountCoefficients));
				currSlotController.SetTagAndLabelName( Tag.GetStringFromTag(slotTag) ) ;
				currSlotController.SetType(TagEnum.spell);
			
				currSlotController.UpdateUI();
				currSlotController.UpdateSprite();
				
				
				nextSlot++;
			}
		}
	
		//Release unused Troop slots
		for (int i = m_slotControllers.Count; i > nextSlot; i--)
		{
			NGUITools.Destroy(m_slotControllers[i-1].gameObject);
			m_slotControllers.RemoveAt(i-1);
		}
		
		GridReposition();
		
		// NGUI 2.5 bug... grid doesn't update right away when flipped on...
		if(oldSlotCount != m_slotControllers.Count)
		{
			grid.SetActive(false);
			grid.SetActive(true);
		}
	}
}
