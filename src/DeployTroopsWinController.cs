/*
 * Builds and runs the troop deployment panel. It has a fixed grid of 25 slot controllers that
 * lists available troops, one mercenary army entry, donated troops and non-hero spells, plus a
 * separate spell grid that AddSpell fills. Init must run first: it creates the slots once, wires
 * their click handlers and stores the TroopMgr that OnOpen, the selection code and Update all
 * read. Selecting a grid slot or a spell-grid slot does several things: it sets SpellMgr's active
 * spell or the TroopMgr's active troop type, sets the input handler's donated and mercenary flags,
 * rewrites the instruction label and clears the other kind of selection. Update polls dirty flags
 * and spell cooldowns every frame to keep counts and labels current.
 */
using UnityEngine;
using System.Collections.Generic;


public class DeployTroopsWinController : MonoBehaviour
{
	/// <summary>
	/// Init creates exactly this many slots, and OnOpen fills them by position, so the troop and
	/// spell loops stop once all of them are in use.
	/// </summary>
	private const int NUM_SLOTS = 25;

	public GameObject grid;
	public GameObject slot;

	public UIScrollView clippingWin;

	// spell shtuff
	public GameObject spellGrid;
	public GameObject spellSlot;
	public GameObject spellwin;

	public GameObject selectedTroopWin;

	public UILabel instructionLabel;
	
	/// <summary>
	/// Init fills this once; OnOpen then rewrites each entry by list position instead of creating
	/// or removing slots.
	/// </summary>
	public List<DeployTroopsSlotController> m_slotControllers;
	/// <summary>
	/// SetSelectedSpellSlot sets this back to null. OnDonatedTroopsDeployed and
	/// OnMercenaryArmyDeployed dereference it without a check.
	/// </summary>
	private DeployTroopsSlotController m_selectedSlot;

	List<SpellSlotController> m_spellSlotControllers;
	/// <summary>
	/// After any selection call, at most one of m_selectedSlot and m_selectedSpellSlot is set,
	/// because each selector clears the other.
	/// </summary>
	private SpellSlotController m_selectedSpellSlot;

	private SelectedTroopWinController m_selectedTroopWinController;

	private TroopMgr m_troopMgr;

	/// <summary>
	/// Remembers that a cooldown was active on an earlier frame, so Update can do one last refresh
	/// after every cooldown has ended.
	/// </summary>
	private bool m_cooldownRefresh;
	
	/// <summary>
	/// Both lists are created at construction, so they already exist when Init or AddSpell first
	/// adds to them.
	/// </summary>
	public DeployTroopsWinController()
	{
		m_slotControllers = new List<DeployTroopsSlotController>();

		m_spellSlotControllers = new List<SpellSlotController>();
	}

	/// <summary>
	/// Each call appends a new slot, so calling it twice for the same spell gives two slots. The
	/// click closure captures this call's spell and controller, so each slot selects itself.
	/// </summary>
	public void AddSpell(TagEnum spell)
	{
		// create new slot from prefab
		GameObject slot = NGUITools.AddChild(spellGrid, spellSlot);
		NGUITools.SetActive(slot, true);
		
		// init
		SpellSlotController ssc = slot.GetComponent<SpellSlotController>();
		ssc.Init(spell);
		
		// input handler
		InputHandler input = slot.gameObject.AddComponent("InputHandler") as InputHandler;
		input.OnClickEventCallback += delegate() {
			DBG.AddEventHistory("deploy_troops_win_info_click: " + Tag.GetStringFromTag(spell));
			SetSelectedSpellSlot(ssc);
		};
		
		// set UI
		ssc.UpdateUI();
		ssc.UpdateSprite();
		
		m_spellSlotControllers.Add(ssc);
	}

	/// <summary>
	/// Flashes every grid slot whose type matches, not just the first.
	/// </summary>
	public void FlashUnitSlot(TagEnum troopType)
	{
		foreach(DeployTroopsSlotController slot in m_slotControllers)
		{
			if(slot.GetTagType() == troopType)
			{
				slot.FlashSlot();
			}
		}
	}

	/// <summary>
	/// Returns the first slot that OnOpen flagged as the default. If no slot is flagged, it falls
	/// back to index 1, not 0.
	/// </summary>
	private int GetDefaultSelectionIndex()
	{
		for(int i = 0 ; i < m_slotControllers.Count ; ++i)
		{
			if(m_slotControllers[i].IsDefaultSelection)
			{
				return i;
			}
		}
		
		return 1;
	}

	public void Init(TroopMgr troopMgr)
	{
		// Hides the template so that only the clones added below are shown.
		NGUITools.SetActive(slot, false);

		for (int i = 0; i < NUM_SLOTS; i++)
		{
			GameObject gameObj = NGUITools.AddChild(grid, slot);
			NGUITools.SetActive(gameObj, true);

			DeployTroopsSlotController dtsc = gameObj.GetComponent<DeployTroopsSlotController>();
			dtsc.Init();

			m_slotControllers.Add(dtsc);

			InputHandler input = dtsc.gameObject.AddComponent("InputHandler") as InputHandler;
			
			// dtsc is declared inside the loop body, so each closure captures its own slot. Clicks
			// are ignored while RailsMgr reports that spells cannot be used.
			input.OnClickEventCallback += delegate() {
				DBG.AddEventHistory("deploy_troops_win_info_click: " + dtsc.GetName());
				
				if (!RailsMgr.Instance.CantUseSpell()){
					SetSelectedSlot(dtsc);
				}
			};
		}

		m_troopMgr = troopMgr;
		// Asks UIGrid to lay out the newly added children.
		grid.GetComponent<UIGrid>().repositionNow = true;

		// Moves the spell slot template under this window and hides it; AddSpell later clones it
		// into spellGrid.
		Util.Parent(spellSlot.gameObject, gameObject);
		NGUITools.SetActive(spellSlot, false);

		spellGrid.GetComponent<UIGrid>().repositionNow = true;

		m_selectedTroopWinController = selectedTroopWin.GetComponent<SelectedTroopWinController>();
		m_selectedTroopWinController.Init();
	}

	/// <summary>
	/// Zeroing the selected slot's count assumes the donated slot is the one selected when this is
	/// called; the mercenary callback below assumes the same for the mercenary slot.
	/// </summary>
	public void OnDonatedTroopsDeployed()
	{
		m_selectedSlot.SetCount(0);
		m_selectedSlot.UpdateUI();
	}
	
	public void OnMercenaryArmyDeployed()
	{
		m_selectedSlot.SetCount(0);
		m_selectedSlot.UpdateUI();
	}

	public void InsertTutSpell()
	{
	}

	/// <summary>
	/// Rebuilds the grid in a fixed order each time the panel opens. Example: three troop types,
	/// some mercenaries, donated troops and two spells give troops at 0–2, mercenary army at 3,
	/// donated at 4, spells at 5–6 and empty slots at 7–24.
	/// </summary>
	public void OnOpen()
	{
		Reset();

		// index is always the next free slot; each section below writes at it and then advances
		// it.
		int index = 0;
		DeployTroopsSlotController slot = m_slotControllers[index];
		bool hasMercenaries = false;
		
		foreach (TroopModel tm in m_troopMgr.GetTroops())
		{
			if (index == NUM_SLOTS)
				break;
			
			slot = m_slotControllers[index];

			// Mercenary types never get their own slot; they only set hasMercenaries. Types with
			// zero troops get no slot and do not advance index.
			if (tm.numTroops > 0 && TroopConfig.GetType(tm.troopType) != TagEnum.mercenary)
			{
				if (TroopConfig.GetType(tm.troopType) == TagEnum.general)
				{
					slot.ResetCoolDown();
					slot.IsGeneral = true;
				}
				
				string displayName = Tag.GetStringFromTag(tm.troopType);

				slot.gameObject.name = displayName;
				slot.SetName(displayName);
				slot.SetType(tm.troopType);
				slot.SetLevel(tm.level);

				int count = tm.numTroops;
				slot.SetCount(count);
				
				slot.IsSpell = false;
				slot.IsDonatedTroops = false;
				slot.IsMercenaryArmy = false;
				slot.IsGeneral = false;
				slot.IsDefaultSelection = false;

				index++;

				slot.SetSelected(false);
			}
			else if (tm.numTroops > 0 && TroopConfig.GetType(tm.troopType) == TagEnum.mercenary)
			{
				hasMercenaries = true;
			}

			// This runs for every troop, including ones that got no slot. When nothing was filled,
			// slot is the next free slot, so the flag can land on a slot that a later section
			// rewrites.
			if(!TroopConfig.IsAir(tm.troopType))
			{
				slot.IsDefaultSelection = true;
			}

			slot.UpdateUI();
			slot.UpdateSprite();
		}

		// Mercenaries get a single slot with count 1, however many mercenary types are present.
		if(hasMercenaries)
		{
			slot = m_slotControllers[index];
			slot.SetCount(1);
			slot.SetName(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_merc_army"));
			slot.gameObject.name = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_merc_army");

			slot.SetSelected(false);
			slot.IsDonatedTroops = false;
			slot.IsMercenaryArmy = true;
			slot.IsSpell = false;
			slot.IsGeneral = false;
			slot.IsDefaultSelection = false;
			
			slot.UpdateUI();
			slot.UpdateSprite();

			index++;
		}

		if (Main.GetInstance().pm.HasDonatedTroops2())
		{
			slot = m_slotControllers[index];
			slot.SetCount(1);
			slot.gameObject.name = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_donated");
			slot.SetName(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_donated"));
			slot.SetSelected(false);
			slot.IsDonatedTroops = true;
			slot.IsMercenaryArmy = false;
			slot.IsSpell = false;
			slot.IsGeneral = false;
			slot.IsDefaultSelection = false;
			
			slot.UpdateUI();
			slot.UpdateSprite();
			
			index++;
		}

		// Hero spells are skipped. Other inventory spells take the remaining slots in the order
		// the inventory yields its keys.
		foreach (TagEnum spell in SpellMgr.instance.SpellInventory.Keys)
		{
			if (index == NUM_SLOTS)
				break;

			if(SpellMgr.instance.isHeroSpell(spell))
				continue;
			
			slot = m_slotControllers[index];

			slot.SetCount(SpellMgr.instance.SpellInventory[spell].Get(ref SpellMgr.spellCountCoefficients));
			slot.gameObject.name = Tag.GetStringFromTag(spell);
			slot.SetName(Tag.GetStringFromTag(spell));
			slot.SetType(spell);
			slot.SetLevel(1);
			slot.SetSelected(false);
			
			slot.IsSpell = true;
			slot.IsDonatedTroops = false;
			slot.IsMercenaryArmy = false;
			slot.IsGeneral = false;
			slot.IsDefaultSelection = false;
			
			slot.UpdateUI();
			slot.UpdateSprite();
			
			index++;
		}

		// Lays the grid out again and scrolls the clipping view back to its start after the
		// refill.
		grid.GetComponent<UIGrid>().repositionNow = true;
		
		clippingWin.ResetPosition();
		
		// i and index advance together, so m_slotControllers[index] is the same slot as
		// m_slotControllers[i].
		for(int i = index ; i < NUM_SLOTS ; i++)
		{
			slot = m_slotControllers[index];
			
			slot.gameObject.name = "empty";
			slot.SetName(null);
			slot.SetCount(0);
			
			slot.IsSpell = false;
			slot.IsDonatedTroops = false;
			slot.IsMercenaryArmy = false;
			slot.IsGeneral = false;
			slot.IsDefaultSelection = false;
			
			slot.UpdateUI();
			
			index++;
		}

		// Selection runs only after every slot's flags are final.
		int resultingIndex = GetDefaultSelectionIndex();

		SetSelectedSlot(m_slotControllers[resultingIndex]);

		m_selectedTroopWinController.OnOpen();
	}

	public void Reset()
	{
		foreach (DeployTroopsSlotController dtsc in m_slotControllers)
		{
			dtsc.Reset();
		}
	}

	public void AutoSetSelectedSlot(DeployTroopsSlotController dtsc)
	{
		SetSelectedSlot(dtsc);
	}

	/// <summary>
	/// Disabled slots are ignored and leave the current selection unchanged.
	/// </summary>
	private void SetSelectedSlot(DeployTroopsSlotController dtsc)
	{
		if (dtsc.GetIsEnabled() == false)
			return;

		// Both input-handler flags are cleared so the new slot starts with neither donated nor
		// mercenary placement armed; the branches below set the matching one again.
		if (m_selectedSlot != null)
		{
			m_selectedSlot.SetSelected(false);
			m_selectedSlot.UpdateUI();

			Main.GetInstance().inputHandler.SetDonatedTroopsSelected(false);
			Main.GetInstance().inputHandler.SetMercenaryArmySelected(false);
		}

		m_selectedSlot = dtsc;
		m_selectedSlot.SetSelected(true);
		m_selectedSlot.UpdateUI();

		// Clears the active spell so a troop or special slot does not keep a spell armed from the
		// previous selection.
		SpellMgr.instance.ActiveSpell = TagEnum.NULL;
		SpellMgr.instance.ActiveSpell = TagEnum.NULL;

		if (!m_selectedSlot.IsDonatedTroops && !m_selectedSlot.IsMercenaryArmy)
		{
			if (m_selectedSlot.IsSpell)
			{
				// Grid spell slots hold the spell as a name string, so the tag is rebuilt from
				// GetName().
				SpellMgr.instance.ActiveSpell = Tag.GetTagFromString(m_selectedSlot.GetComponent<DeployTroopsSlotController>().GetName());
				SpellMgr.instance.ActiveSpellGeneral = m_selectedSlot.GetComponent<DeployTroopsSlotController>().GetSpellGeneral();
			}
			else
			{
				m_troopMgr.SetActiveTroopType(dtsc.GetTagType());
			}
		}

		// Clears whatever the input handler had selected.
		Main.GetInstance().inputHandler.ChangeSelection(null, false);

		if (m_selectedSlot.IsDonatedTroops)
		{
			Main.GetInstance().inputHandler.SetDonatedTroopsSelected(true);
			if(m_selectedSlot.GetCount() > 0)
			{
				instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_donated");
			}
			else
			{
				instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_donated_deployed");
			}
		}
		else if (m_selectedSlot.IsMercenaryArmy)
		{
			Main.GetInstance().inputHandler.SetMercenaryArmySelected(true);
			if(m_selectedSlot.GetCount() > 0)
			{
				instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_mercs");
			}
			else
			{
				instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_mercs_deployed");
			}
		}
		else if (!m_selectedSlot.IsSpell && TroopConfig.GetType(dtsc.GetTagType()) == TagEnum.general)
		{
			if (m_troopMgr.GetTroopCount(m_selectedSlot.GetTagType()) < 1)
			{
				instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_general_deployed"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
			}
			else
			{
				instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_general"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
			}
		}
		else if (m_selectedSlot.IsSpell)
		{
			TagEnum spell = Tag.GetTagFromString(m_selectedSlot.GetName());
			
			// The used-up message is skipped for hero spells and combat tactics, even when their
			// count is zero.
			if (!SpellMgr.instance.isHeroSpell(spell) && SpellMgr.instance.GetSpellCount(spell) < 1 && !SpellConfig.Get(spell).combatTactic)
			{
				instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_spell_deployed"), SpellMgr.instance.GetDisplayName(spell));
			}
			else if (spell == TagEnum.perpetual_rally)
			{
				instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_rally");
			}
			else if (spell == TagEnum.cavalry_charge)
			{
				instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_charge");
			}
			else
			{
				instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_spell"), SpellMgr.instance.GetDisplayName(spell));
			}
		}
		else
		{
			if (m_troopMgr.GetTroopCount(m_selectedSlot.GetTagType()) < 1)
			{
				if (TroopConfig.GetType(m_selectedSlot.GetTagType()) == TagEnum.general)
				{
					instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_general_deployed"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
				}
				else
				{
					instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_troops_deployed"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
				}
			}
			else
			{
				instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_troops"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
			}
		}
		
		// Choosing a grid slot drops any spell-grid selection and tells the input handler to
		// unselect its spell.
		if (m_selectedSpellSlot != null)
		{
			m_selectedSpellSlot.SetSelected(false);
			m_selectedSpellSlot.UpdateUI();
			m_selectedSpellSlot = null;
			
			Main.GetInstance().inputHandler.UnselectSpell();
		}
	}

	/// <summary>
	/// Matches on display name, selects only the first matching slot, and changes nothing when no
	/// slot matches.
	/// </summary>
	public void SetSelectedSlot(string troopName)
	{
		foreach (DeployTroopsSlotController slot in m_slotControllers)
		{
			if (slot.GetName() == troopName)
			{
				SetSelectedSlot(slot);
				break;
			}
		}
	}
	
	/// <summary>
	/// Mirrors the grid selection for the spell grid, but sets the active spell directly and clears
	/// the grid selection at the end.
	/// </summary>
	private void SetSelectedSpellSlot(SpellSlotController ssc)
	{
		if (ssc.GetIsEnabled() == false)
			return;

		if (m_selectedSpellSlot != null)
		{
			m_selectedSpellSlot.SetSelected(false);
			m_selectedSpellSlot.UpdateUI();
		}
		
		m_selectedSpellSlot = ssc;
		m_selectedSpellSlot.SetSelected(true);
		m_selectedSpellSlot.UpdateUI();
		
		// Here GetName returns a TagEnum, unlike the grid slots, which return a string.
		TagEnum spell = ssc.GetName();

		SpellMgr.instance.ActiveSpell = spell;

		switch (spell)
		{
		case TagEnum.perpetual_rally:
			instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_rally");
			break;
			
		case TagEnum.cavalry_charge:
			instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_charge");
			break;
			
		default:
			instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_tap_spell"), SpellMgr.instance.GetDisplayName(spell));
			break;
		};
		
		// Clears the grid selection and both input-handler flags, so only the spell stays armed.
		if (m_selectedSlot != null)
		{
			Main.GetInstance().inputHandler.SetDonatedTroopsSelected(false);
			Main.GetInstance().inputHandler.SetMercenaryArmySelected(false);
			
			m_selectedSlot.SetSelected(false);
			m_selectedSlot.UpdateUI();
			
			m_selectedSlot = null;
		}
	}

	/// <summary>
	/// Only the visuals are deselected; m_selectedSlot stays set, so the next selection still
	/// deselects it properly.
	/// </summary>
	public void UnselectAll()
	{
		if (m_selectedSlot != null)
		{
			m_selectedSlot.SetSelected(false);
			m_selectedSlot.UpdateUI();
		}
	}

	private void Update()
	{
		// Both dirty flags are cleared only after UpdateUI has consumed them.
		if (m_troopMgr.isDirty || SpellMgr.instance.IsDirty)
		{
			UpdateUI();

			m_troopMgr.isDirty = false;
			SpellMgr.instance.IsDirty = false;
		}

		// Troop and spell slots refresh every frame while any cooldown runs. Example: if cooldowns
		// are active on frames 1–3, frames 1–3 refresh, frame 4 refreshes once more and clears the
		// flag, and frame 5 does nothing.
		if (SpellMgr.instance.AnyCooldownActive())
		{
			m_cooldownRefresh = true;

			UpdateAllTroopUI();
			UpdateAllSpellUI();
		}
		else if (m_cooldownRefresh)
		{
			m_cooldownRefresh = false;
			
			UpdateAllTroopUI();
			UpdateAllSpellUI();
		}
	}
	
	public void UpdateAllSpellUI()
	{
		foreach (SpellSlotController ssc in m_spellSlotControllers)
		{
			ssc.UpdateUI();
		}
	}

	/// <summary>
	/// Pulls fresh counts from TroopMgr and redraws every slot.
	/// </summary>
	public void UpdateAllTroopUI()
	{
		foreach (DeployTroopsSlotController slot in m_slotControllers)
		{
			// Only plain troop slots with a nonzero type get a new count. Spells, donated,
			// mercenary and general slots keep theirs.
			if (slot.GetTagType() != 0 && slot.IsSpell == false && !slot.IsDonatedTroops && !slot.IsMercenaryArmy && !slot.IsGeneral)
			{
				slot.SetCount(m_troopMgr.GetTroopCount(slot.GetTagType()));
			}
			
			slot.UpdateUI();
		}
	}

	/// <summary>
	/// Refreshes only the selected slot's count and label, then possibly overrides the label with
	/// the all-deployed message.
	/// </summary>
	private void UpdateUI()
	{
		if (m_selectedSlot != null)
		{
			if (m_selectedSlot.IsSpell)
			{
				TagEnum spell = Tag.GetTagFromString(m_selectedSlot.GetName());
				
				// Combat tactics skip the count refresh and the used-up message.
				if (!SpellConfig.Get(spell).combatTactic)
				{
					TagEnum key = Tag.GetTagFromString(m_selectedSlot.GetComponent<DeployTroopsSlotController>().GetName());
					
					if (SpellMgr.instance.SpellInventory.ContainsKey(key))
					{
						m_selectedSlot.SetCount(SpellMgr.instance.SpellInventory[key].Get(ref SpellMgr.spellCountCoefficients));
					}
					else
					{
						m_selectedSlot.SetCount(0);
					}
					
					if (!SpellMgr.instance.isHeroSpell(spell) && SpellMgr.instance.GetSpellCount(spell) < 1)
					{
						instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_spell_deployed"), SpellMgr.instance.GetDisplayName(Tag.GetTagFromString(m_selectedSlot.GetName())));
					}
				}
			}
			else if (m_selectedSlot.IsDonatedTroops)
			{
				if(!Main.GetInstance().pm.HasDonatedTroops2())
				{
					m_selectedSlot.SetCount(0);
					instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_donated_deployed");
				}
			}
			else if (m_selectedSlot.IsMercenaryArmy)
			{
				// The mercenary slot drops to zero once the tag query finds at least one mercenary
				// army marker.
				if (m_selectedSlot.GetCount() > 0 && Main.GetInstance().tagQuery.Get(TagEnum.mercenary_army_marker).Count > 0)
				{
					m_selectedSlot.SetCount(0);
					instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_mercs_deployed");
				}
			}
			else
			{
				// The count comes from TroopMgr's active troop type, which SetSelectedSlot sets
				// for plain troop slots.
				m_selectedSlot.SetCount(m_troopMgr.GetActiveTroopCount());

				if (m_troopMgr.GetTroopCount(m_selectedSlot.GetTagType()) < 1)
				{
					if (TroopConfig.GetType(m_selectedSlot.GetTagType()) == TagEnum.general)
					{
						instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_general_deployed"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
						// A general whose troops have run out turns its slot into the general's
						// active spell, if the general has one.
						ChangeGeneralToSpell(m_selectedSlot.GetTagType(), m_selectedSlot);
					}
					else
					{
						instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_troops_deployed"), TroopConfig.GetDisplayName(m_selectedSlot.GetTagType(), m_selectedSlot.GetLevel()));
					}
				}
			}

			m_selectedSlot.UpdateUI();
		}
		
		// Checked last, so when no troops and no spells remain, this message replaces any label
		// set above.
		if (!m_troopMgr.HasTroops() && !SpellMgr.instance.HasSpells)
		{
			instructionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_all_deployed");
		}
	}

	/// <summary>
	/// Does nothing when the general's configured active spell is NULL. Otherwise it hands the
	/// slot, the general, the spell and SetSelectedSlot to the slot's own conversion.
	/// </summary>
	private void ChangeGeneralToSpell(TagEnum general, DeployTroopsSlotController slot)
	{
		TagEnum spell = getGeneralSpell(general);

		if(spell == TagEnum.NULL)
		{
			return;
		}

		slot.ChangeSlotToSpell(general, spell, SetSelectedSlot);
	}

	/// <summary>
	/// Reads the active spell from the general's TroopConfig entry.
	/// </summary>
	private TagEnum getGeneralSpell(TagEnum general)
	{
		return TroopConfig.Get(general).activeSpell;
	}
}
