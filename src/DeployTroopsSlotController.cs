/*
 * Drives one slot of the battle deploy tray. The slot holds a name, type, level and ready count,
 * and each frame Update compares the live count from battleMgr with the last stored value to
 * decide whether to redraw the labels. Outside callers fill and clear the slot through Reset,
 * SetName, SetType, SetLevel, SetCount and UpdateUI, since the setters themselves never redraw. A
 * slot can also turn itself into a spell slot linked to a general (ChangeSlotToSpell), and later
 * back into that general's slot (ChangeSlotToGeneral) once the general is gone from the field.
 * Every method and property accessor except checkSelectRoutine first checks a matching static
 * delegate and, when it is set, hands the call to it and skips its own body.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity component on one tray slot. The public UI fields are wired in the editor, and Init logs an
/// error when any of the four it checks is missing.
/// </summary>
public class DeployTroopsSlotController : MonoBehaviour {

    public UISprite m_frontSprite;          // Sprite showing the troop type on the slot.
    public UISprite m_BackSprite;           // Sprite showing the slot that the troop is on.
    public UILabel m_titleLabel;
    public UILabel m_countLabel;            // This is the number of that type of unit that are in the slot ready to deploy.
    public UILabel m_aliveLabel;            // This is the number of that type of unit that you have in the villiage/are alive.
    public UISprite m_aliveLabelback;           // This is the back of the number showing how many troops are alive.
    public UISprite m_selectedSprite;           // Shows when a unit has been selected.
    public UILabel m_cooldownLabel;         // This is the display for the flip timer.
    public UISprite m_cooldownSprite;
    public UILabel m_airDeployedLabel;      // This is the number of that type of unit that you have deployed in a previous battle
    public GameObject airReturnAnimation;     //This is the animation that ocuours when a unit is returned to the tray via an airstrike.
    public UISprite m_deathSprite;          // This the dying hero.
    public GameObject m_spellCorners;           // This the spell corner.
    public UILabel m_spells;                    // This is number of spellpoint.

	#region HOTFIX
	/// <summary>
	/// One static delegate per member. Each stays null unless assigned from outside, so the C#
	/// bodies below run by default. Being static, a delegate that is set applies to every slot
	/// instance at once.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	/// <summary>
	/// Read only through IsDefaultSelection, and cleared by Reset and by both ChangeSlot methods.
	/// </summary>
	private bool m_isDefaultSelection;

	private static XLua.__Gen_Hotfix_Delegate90 __Hitfix0_ShowOrHideSlotByName = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FlashSlot = null;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetCount = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_GetIsEnabled = null;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetLevel = null;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetName = null;
	private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetSpellGeneral = null;
	private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetTagType = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsAirUnit = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsRally = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnClick = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset = null;
	private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetCount = null;
	private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetLevel = null;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SetName = null;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_SetSelected = null;
	private static XLua.__Gen_Hotfix_Delegate763 __Hitfix0_checkSelect = null;
	private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_SetType = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateLabels = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateSprite = null;
	/// <summary>
	/// When set, Update and UpdateLabels count all donated troops through GetActiveDonatedCount
	/// instead of this slot's type, and UpdateSprite shows the alliance crest.
	/// </summary>
	private bool m_isDonatedTroops;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ResetCoolDown = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RefreshHero = null;
	private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_RefreshSpell = null;
	private static XLua.__Gen_Hotfix_Delegate996 __Hitfix0_ChangeSlotToSpell = null;
	private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_ChangeSlotToGeneral = null;
	/// <summary>
	/// Set by UpdateUI whenever a non-spell slot's type is configured as a general, and by
	/// ChangeSlotToGeneral. UpdateLabels checks this flag before any other case.
	/// </summary>
	private bool m_isGeneral;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateGeneral = null;
	/// <summary>
	/// Marks a slot that stands for all mercenary types together. Its counts sum
	/// GetActiveTroopCount over every active type whose TroopConfig type is mercenary.
	/// </summary>
	private bool m_isMercenaryArmy;

	/// <summary>
	/// Marks a spell slot. Its live count comes from GetActiveSummonedCount on the tag parsed from
	/// m_name, SetCount skips the tray cap check for it, and UpdateUI adds the cooldown display.
	/// </summary>
	private bool m_isSpell;

	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_IsDefaultSelection = null;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_IsDefaultSelection = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_IsDonatedTroops = null;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_IsDonatedTroops = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_IsGeneral = null;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_IsGeneral = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_IsMercenaryArmy = null;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_IsMercenaryArmy = null;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_IsSpell = null;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_IsSpell = null;

	/// <summary>
	/// This and the four flag properties below share one pattern: the getter and the setter each
	/// defer to their own delegate when it is set, and otherwise read or write the backing field.
	/// </summary>
	public bool IsDefaultSelection
	{
		get
		{
			if (__Hitfix0_get_IsDefaultSelection != null)
			{
				return __Hitfix0_get_IsDefaultSelection(this);
			}
			return m_isDefaultSelection;
		}
		set
		{
			if (__Hitfix0_set_IsDefaultSelection != null)
			{
				__Hitfix0_set_IsDefaultSelection(this, value);
				return;
			}
			m_isDefaultSelection = value;
		}
	}

	public bool IsDonatedTroops
	{
		get
		{
			if (__Hitfix0_get_IsDonatedTroops != null)
			{
				return __Hitfix0_get_IsDonatedTroops(this);
			}
			return m_isDonatedTroops;
		}
		set
		{
			if (__Hitfix0_set_IsDonatedTroops != null)
			{
				__Hitfix0_set_IsDonatedTroops(this, value);
				return;
			}
			m_isDonatedTroops = value;
		}
	}

	public bool IsGeneral
	{
		get
		{
			if (__Hitfix0_get_IsGeneral != null)
			{
				return __Hitfix0_get_IsGeneral(this);
			}
			return m_isGeneral;
		}
		set
		{
			if (__Hitfix0_set_IsGeneral != null)
			{
				__Hitfix0_set_IsGeneral(this, value);
				return;
			}
			m_isGeneral = value;
		}
	}

	public bool IsMercenaryArmy
	{
		get
		{
			if (__Hitfix0_get_IsMercenaryArmy != null)
			{
				return __Hitfix0_get_IsMercenaryArmy(this);
			}
			return m_isMercenaryArmy;
		}
		set
		{
			if (__Hitfix0_set_IsMercenaryArmy != null)
			{
				__Hitfix0_set_IsMercenaryArmy(this, value);
				return;
			}
			m_isMercenaryArmy = value;
		}
	}

	public bool IsSpell
	{
		get
		{
			if (__Hitfix0_get_IsSpell != null)
			{
				return __Hitfix0_get_IsSpell(this);
			}
			return m_isSpell;
		}
		set
		{
			if (__Hitfix0_set_IsSpell != null)
			{
				__Hitfix0_set_IsSpell(this, value);
				return;
			}
			m_isSpell = value;
		}
	}

	#endregion
    // ~~~~~~~~~ PUBLIC DATA MANIPULATION ~~~~~~~~~~

    private string m_name;
    
    // used in battle_state_deploy_front for deploying.
    private TagEnum m_type;                     // Used to make file names.
    private int m_level;                        // Used to make file names.

    private int m_count;                        // How many we are assigning to this slot.
    /// <summary>
    /// In practice this holds the last live count Update saw, and a mismatch triggers UpdateLabels.
    /// Init seeds it from the count for the NULL type, and Reset sets it to 0.
    /// </summary>
    private int m_storedAlive;                  // How many we have used this turn
    /// <summary>
    /// Drives the selection highlight in UpdateUI. SetSelected writes it without redrawing.
    /// </summary>
    private bool m_isSelected;
    /// <summary>
    /// Guards FlashSlot, so a second call during the half-second flash is ignored.
    /// </summary>
    private bool m_isFlashing;
    /// <summary>
    /// Latches after the first tray-cap violation in SetCount, so the popup and the analytics event
    /// fire once until Init, Reset or a slot change clears it.
    /// </summary>
    private bool networkError;

    /// <summary>
    /// The general tag that a spell slot belongs to, or NULL for ordinary slots. When it is set,
    /// SetSelected also selects or unselects that general on the field, and Update polls
    /// UpdateGeneral.
    /// </summary>
    private TagEnum slot_general = TagEnum.NULL;
    /// <summary>
    /// Grace period in seconds, counted down by UpdateGeneral, before a spell slot whose general is
    /// absent from the field turns into that general's slot. ChangeSlotToSpell restores it to 2,
    /// and checkSelectRoutine keeps polling for the general while it is above zero.
    /// </summary>
    private float checkSlotGeneralTime = 2f;

    /// <summary>
    /// Unity creates components itself, so the constructor only gives the ctor delegate a chance to
    /// run.
    /// </summary>
    public DeployTroopsSlotController() {
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
		}
	}

    /// <summary>
    /// Compares against the GameObject's name (this.name), not m_name, so it only affects a slot
    /// whose object was renamed to match, as the ChangeSlot methods do. Hiding also disables the
    /// BoxCollider, so the hidden slot takes no clicks.
    /// </summary>
    public void ShowOrHideSlotByName(string name, bool show) {
		if (__Hitfix0_ShowOrHideSlotByName != null) {
			__Hitfix0_ShowOrHideSlotByName(this, name, show);
			return;
		}

        if (this.name == name.ToString()) {
            m_BackSprite.gameObject.SetActive(show);
            m_frontSprite.gameObject.SetActive(show);
            this.gameObject.GetComponent<BoxCollider>().enabled = show;
        }
    }
   
    public void FlashSlot()
    {
		if (__Hitfix0_FlashSlot != null) {
			__Hitfix0_FlashSlot(this);
			return;
		}

        // Util.WaitSeconds is given 0.5 and a callback that hides the animation and clears
        // m_isFlashing. Until that callback runs, further calls do nothing.
        if (!m_isFlashing)
        {
            m_isFlashing = true;
            airReturnAnimation.SetActive(true);
            Util.WaitSeconds(.5f, () =>
            {
                airReturnAnimation.SetActive(false);
                m_isFlashing = false;
            });
        }
    }

	// Properties
	public int GetCount()
	{
		if (__Hitfix0_GetCount != null) {
			return __Hitfix0_GetCount(this);
		}

		return m_count;
	}

	public bool GetIsEnabled()
	{
		if (__Hitfix0_GetIsEnabled != null) {
			return __Hitfix0_GetIsEnabled(this);
		}

		// A slot counts as enabled exactly when it has a name. Reset clears the name, so a reset
		// slot is disabled and UpdateUI hides its sprites.
		return m_name != null;
	}

	public int GetLevel()
	{
		if (__Hitfix0_GetLevel != null) {
			return __Hitfix0_GetLevel(this);
		}

		return m_level;
	}

	public string GetName()
	{
		if (__Hitfix0_GetName != null) {
			return __Hitfix0_GetName(this);
		}

		return m_name;
	}

    public TagEnum GetSpellGeneral()
    {
		if (__Hitfix0_GetSpellGeneral != null) {
			return __Hitfix0_GetSpellGeneral(this);
		}

        // TagEnum.NULL for any slot that is not a spell linked to a general.
        return slot_general;
    }

    public TagEnum GetTagType()
	{
		if (__Hitfix0_GetTagType != null) {
			return __Hitfix0_GetTagType(this);
		}

		return m_type;
	}

	// Sets this slot to the default state.
	public void Init()
	{
		if (__Hitfix0_Init != null) {
			__Hitfix0_Init(this);
			return;
		}

        // This only logs; the method carries on either way.
        if (m_frontSprite == null || m_titleLabel == null ||m_countLabel == null || m_selectedSprite == null)
        {
            UnityEngine.Debug.LogError("The code is looking for a UIElement that it can't find.");
        }

        m_name = null;
        m_type = TagEnum.NULL;
        m_level = 0;

        m_count = 0;

        // m_type was just set to NULL, so this seeds m_storedAlive with battleMgr's count for the
        // NULL type rather than for a real troop.
        m_storedAlive = Main.GetInstance().battleMgr.GetActiveTroopCount( m_type );
        m_isSelected = false;
        networkError = false;
	}

	// Returns if this troop is an air unit.
	private bool IsAirUnit()
	{
		if (__Hitfix0_IsAirUnit != null) {
			return __Hitfix0_IsAirUnit(this);
		}

		// Spells and empty slots are never air units, so TroopConfig is queried only for a real
		// troop type.
		return !IsSpell && GetTagType() != TagEnum.NULL && TroopConfig.GetTroopCategory(GetTagType()) == TagEnum.type_air;
	}

	// This Particular Spell Is Rally
	private bool IsRally()
	{
		if (__Hitfix0_IsRally != null) {
			return __Hitfix0_IsRally(this);
		}

		// Compares against active_perpetual_rally, which is a different tag from the
		// perpetual_rally that UpdateSprite checks.
		return m_type == TagEnum.active_perpetual_rally;
	}
	
	// This is called when clicked.
	private void OnClick()
	{
		if (__Hitfix0_OnClick != null) {
			__Hitfix0_OnClick(this);
			return;
		}

        // Clicking only redraws the slot; it does not change m_isSelected.
        UpdateUI();
	}

	// Reset the slot to it's undeployed state.
	public void Reset()
	{
		if (__Hitfix0_Reset != null) {
			__Hitfix0_Reset(this);
			return;
		}

        // Order matters here. SetSelected(false) runs while slot_general still holds its old
        // value, so a linked general on the field is also unselected. The flags and the type are
        // then cleared before the closing UpdateUI, so the redraw sees an unnamed, disabled slot.
        ResetCoolDown();
		SetName(null);
		SetCount(0);
		SetSelected( false );

        IsSpell = false;
        IsDonatedTroops = false;
        IsMercenaryArmy = false;
        IsGeneral = false;
        IsDefaultSelection = false;

		m_type = TagEnum.NULL;
		m_storedAlive = 0;
        m_isFlashing = false;
        networkError = false;
        slot_general = TagEnum.NULL;

        UpdateUI();
	}

	public void SetCount( int count )
	{
		if (__Hitfix0_SetCount != null) {
			__Hitfix0_SetCount(this, count);
			return;
		}

		// The count is stored first, so the slot keeps even an over-cap value; the check below
		// only reports it.
		m_count = count;

		// In a replay, air units skip the tray cap check below.
		bool ReplayAirOverFlowFix = Main.GetInstance().IsInReplay() && IsAirUnit();

        // The cap check applies only to plain troop slots with a known type; mercenary, donated
        // and spell slots are exempt, and the check is skipped once networkError is set. Example:
        // if GetMaxNumTroopsInTray returns 10, SetCount(12) on a troop slot reports the error,
        // while SetCount(10) does not.
        if (m_type != TagEnum.NULL && !IsMercenaryArmy && !IsDonatedTroops && !IsSpell && !ReplayAirOverFlowFix && count > Main.GetInstance().troopMgr.GetMaxNumTroopsInTray(m_type) && !networkError)
        {
            // The blocking popup, whose confirm action calls SoftReset, appears only when
            // GlobalVars.TrayPersistenceError is on. The analytics event and the networkError
            // latch happen either way.
            if(GlobalVars.TrayPersistenceError)
            {
                WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, () => Main.GetInstance().SoftReset(), Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
                GlobalVars.inPersistenceError = true;
            }
            Analytics.GetEvent<ErrorEvent>().Error("troop_cap_error", "TroopTray", "troop cap error");
            networkError = true;
		}
	}

	public void SetLevel( int level )
	{
		if (__Hitfix0_SetLevel != null) {
			__Hitfix0_SetLevel(this, level);
			return;
		}

		m_level = level;
	}

	public void SetName( string name )
	{
		if (__Hitfix0_SetName != null) {
			__Hitfix0_SetName(this, name);
			return;
		}

		m_name = name;
	}

    public void SetSelected(bool isSelected)
    {
		if (__Hitfix0_SetSelected != null) {
			__Hitfix0_SetSelected(this, isSelected);
			return;
		}

        // For a spell slot linked to a general, a coroutine also selects or unselects that general
        // in battle. The slot's own highlight changes only on the next UpdateUI.
        if (slot_general != TagEnum.NULL)
        {
            StartCoroutine(checkSelect(isSelected));
		}

        m_isSelected = isSelected;
	}
    
    IEnumerator checkSelect(bool isSelected) {
		if (__Hitfix0_checkSelect != null) {
			return __Hitfix0_checkSelect(this, isSelected);
		}

        // Returns either the delegate's enumerator or this routine, so StartCoroutine runs
        // whichever one is chosen.
        return checkSelectRoutine(isSelected);
    }

    IEnumerator checkSelectRoutine(bool isSelected) {
        // A null result means battleMgr does not yet report the general as an active troop.
        var general = Main.GetInstance().battleMgr.GetActiveTroopType(slot_general, true);
        /*General_en will have delay in setting their general slot, if so, wait for it, to prevent selecting general non-null error. */
        while (general == null && checkSlotGeneralTime > 0) {
            // Retries once per frame. The loop does not lower checkSlotGeneralTime itself;
            // UpdateGeneral does that, and Update calls it for spell slots with a general.
            general = Main.GetInstance().battleMgr.GetActiveTroopType(slot_general, true);
            yield return 1;
		}
        // If the general never appears before the time runs out, the selection change is dropped
        // without any notice.
        if (general != null) {
            if (isSelected) {
                general.SelectGeneral();
            } else {
                general.UnSelectGeneral();
			}
		}
        yield break;
    }

	public void SetType( TagEnum type )
	{
		if (__Hitfix0_SetType != null) {
			__Hitfix0_SetType(this, type);
			return;
		}

		m_type = type;
	}

	public void Update()
	{
		if (__Hitfix0_Update != null) {
			__Hitfix0_Update(this);
			return;
		}

        // Monitor how many are actually alive and update which troop slot is animated
        int NumberAlive = 0;
		// Mercenary slots sum the live counts of every active type configured as mercenary. For
		// example, 3 of one mercenary type plus 2 of another gives 5.
		if( IsMercenaryArmy ) {	// Special Group that counts all the Mercenarys.
            IEnumerator<TagEnum> AllTypes = Main.GetInstance().battleMgr.GetActiveTroopTypes().GetEnumerator();
			try{
                while( AllTypes.MoveNext() ) {
                    TagEnum Troop = AllTypes.Current;
                    if (TroopConfig.GetType(Troop) == TagEnum.mercenary) {
                        NumberAlive += Main.GetInstance().battleMgr.GetActiveTroopCount(Troop);
					}	
				}
			} finally {
			}
        
		} else if( IsDonatedTroops ) {	// Special Group that counts all the Donated Troops.
			NumberAlive = Main.GetInstance().battleMgr.GetActiveDonatedCount();
		} else if (IsSpell) {
            // Spell slots look up summoned units by the tag parsed from m_name, not by m_type.
            NumberAlive = Main.GetInstance().battleMgr.GetActiveSummonedCount(Tag.GetTagFromString(m_name));
		} else {
            NumberAlive = Main.GetInstance().battleMgr.GetActiveTroopCount(m_type);
		}

		// Labels are redrawn only when the live count changes. For example, with 4 stored and 3
		// now after a loss, the labels redraw and 3 is stored, so the next frame with 3 does
		// nothing.
		if (m_storedAlive != NumberAlive) { // The troop value does not match the true number of troops on the battle field
			UpdateLabels();
			m_storedAlive = NumberAlive;
        }
        else if (Main.GetInstance().battleMgr.GetDefensiveBonus()) { // The Defensive bonus can change whatever the troops on the battle field are defensing
            // While the bonus is active, the labels are redrawn every frame even with an unchanged
            // count, because UpdateLabels picks the alive label color from GetDefensiveBonus.
            UpdateLabels();
        }
        // Only spell slots tied to a general advance the countdown that may turn the slot back
        // into the general.
        if (IsSpell && slot_general != TagEnum.NULL) {
            UpdateGeneral();
        }

        // m_spellCorners is shown only for hero spells (see UpdateUI). The point label turns red
        // when the spell's point value exceeds the battle's current SpellPoint, for example 5
        // against 3.
        if (m_spellCorners.activeSelf) {
            int spellPoint = SpellMgr.instance.GetSpellPoint(m_type);
            int spellCapacity = Main.GetInstance().battleMgr.battleSpellMgr.SpellPoint;
            m_spells.color = spellPoint > spellCapacity ? Color.red : Color.white;
        }
    }

	/// <summary>
	/// The first matching case wins, in this order: general, donated, mercenary, rally, air unit,
	/// positive ready count, spell, then plain troops by live count. So a spell slot with m_count
	/// above 0 shows its count through the positive-count case, not the spell case.
	/// </summary>
	public void UpdateLabels()
	{
		if (__Hitfix0_UpdateLabels != null) {
			__Hitfix0_UpdateLabels(this);
			return;
		}

        if (IsGeneral)
        {
            m_airDeployedLabel.gameObject.SetActive(false);
            // Generals show no ready count. At zero or below, the alive label shows the general's
            // live count: grey when none is left and the slot is enabled, green under the
            // defensive bonus, and yellow otherwise. Above zero, every label is hidden.
            if (m_count <= 0)
            {
                m_countLabel.text = string.Empty;

                if (m_count == 0 && Main.GetInstance().battleMgr.GetActiveTroopCount(m_type) == 0 && GetIsEnabled())
                {
                    m_aliveLabel.color = new Color32(100, 100, 100, 205);
                }
                else if (Main.GetInstance().battleMgr.GetDefensiveBonus())
                {
                    m_aliveLabel.color = new Color32(109, 240, 62, 255);
                }
                else
                {
                    m_aliveLabel.color = new Color32(255, 240, 62, 255);	// YELLOW
                }
                m_aliveLabel.text =  Main.GetInstance().battleMgr.GetActiveTroopCount(m_type).ToString();
                m_aliveLabelback.gameObject.SetActive(true);
            }
            else
            {
                m_countLabel.text = string.Empty;
                m_aliveLabel.text = string.Empty;
                m_aliveLabelback.gameObject.SetActive(false);
            }
        }
        else if( IsDonatedTroops ) {
            // Same layout as the general case, but it counts all donated troops and has no
            // defensive-bonus color.
            int totalNumberAlive = Main.GetInstance().battleMgr.GetActiveDonatedCount();
            m_airDeployedLabel.gameObject.SetActive( false );
            if(m_count <= 0) {
                m_countLabel.text = string.Empty;
                if( m_count == 0 && totalNumberAlive == 0 && GetIsEnabled()) {
                    m_aliveLabel.color = new Color32( 100, 100, 100, 205 );
                } else {
                    m_aliveLabel.color = new Color32( 255, 240, 62, 255 );  // YELLOW
                }
                m_aliveLabel.text = totalNumberAlive.ToString();
                m_aliveLabelback.gameObject.SetActive( true );
            } else {
                m_countLabel.text = string.Empty;
                m_aliveLabel.text = string.Empty;
                m_aliveLabelback.gameObject.SetActive( false );
            }

		} else if( IsMercenaryArmy ) {	// Special Group that counts all the Mercenarys.
            m_airDeployedLabel.gameObject.SetActive( false );
            // Update stores m_storedAlive only after calling this method, so the mercenary total
            // is recomputed here.
            int totalNumberAlive = 0;

            IEnumerator<TagEnum> AllTypes = Main.GetInstance().battleMgr.GetActiveTroopTypes().GetEnumerator();
			try
			{
				while( AllTypes.MoveNext() ) {
                    TagEnum Troop = AllTypes.Current;
                    if (TroopConfig.GetType(Troop) == TagEnum.mercenary) {
                        totalNumberAlive += Main.GetInstance().battleMgr.GetActiveTroopCount(Troop);
					}
				}
			}
			finally
			{
			}

            if(m_count <= 0) {
                m_countLabel.text = string.Empty;
                if( m_count == 0 && totalNumberAlive == 0 && GetIsEnabled()) {
                    m_aliveLabel.color = new Color32( 100, 100, 100, 205 );
                } else {
                    m_aliveLabel.color = new Color32( 255, 240, 62, 255 );  // YELLOW
                }
                m_aliveLabel.text = totalNumberAlive.ToString();
                m_aliveLabelback.gameObject.SetActive( true );
            } else {
                m_countLabel.text = string.Empty;
                m_aliveLabel.text = string.Empty;
                m_aliveLabelback.gameObject.SetActive( false );
            }
        }
        else if (IsRally())
        {
            // Rally slots show no numbers at all.
            m_airDeployedLabel.gameObject.SetActive(false);
            m_countLabel.text = string.Empty;
            m_aliveLabel.text = string.Empty;
        }
        else if (IsAirUnit())
        {
            // Air units show the number already in battle on the blue air label and the ready
            // count on the count label, so both can show at once, for example 2 deployed and 3
            // ready.
            int activeAliveCount = Main.GetInstance().battleMgr.GetActiveTroopCount( m_type );

            m_aliveLabel.text = string.Empty;
            if (activeAliveCount > 0)
            {
                m_airDeployedLabel.gameObject.SetActive(true);
                m_airDeployedLabel.color = new Color32(100, 150, 240, 255);  // BLUE
                m_airDeployedLabel.text = activeAliveCount.ToString();
            }
            else
            {
                m_airDeployedLabel.gameObject.SetActive(false);
            }
            if (m_count <= 0)
            {
                m_countLabel.text = string.Empty;
                m_aliveLabelback.gameObject.SetActive(false);
            }
			else
			{
				m_countLabel.text =  m_count.ToString();
                m_aliveLabelback.gameObject.SetActive(true);
			}
        }
        else if (m_count > 0)
        {
            // Any other slot with troops ready shows that count and hides the alive label.
            m_airDeployedLabel.gameObject.SetActive(false);
            m_countLabel.text =  m_count.ToString();
            m_aliveLabel.text = string.Empty;
            m_aliveLabelback.gameObject.SetActive(true);
        } 
        else if ( IsSpell )
        {
            m_airDeployedLabel.gameObject.SetActive(false);
            // A spell slot with none ready shows its live summoned count. A slot linked to a
            // general shows no number and is never greyed.
            int activeAliveCount = Main.GetInstance().battleMgr.GetActiveSummonedCount(Tag.GetTagFromString(m_name));

            m_countLabel.text = string.Empty;
            if (m_count == 0 && activeAliveCount == 0 && GetIsEnabled() && slot_general == TagEnum.NULL)
            {
                m_aliveLabel.color = new Color32(100, 100, 100, 205);
            }
            else
            {
                m_aliveLabel.color = new Color32(255, 240, 62, 255);  // YELLOW
            }

            if (slot_general == TagEnum.NULL) {
                m_aliveLabel.text = activeAliveCount.ToString();
            }
            else {
                m_aliveLabel.text = string.Empty;
            }
            m_aliveLabelback.gameObject.SetActive(true);
        }
        else if (Main.GetInstance().battleMgr.GetActiveTroopCount(m_type) > 0)
        {
            // Plain troops with none ready but some alive show the live count, in green under the
            // defensive bonus.
            m_airDeployedLabel.gameObject.SetActive(false);
            m_countLabel.text =  string.Empty;
            if (Main.GetInstance().battleMgr.GetDefensiveBonus())
            {
                m_aliveLabel.color = new Color32(109, 240, 62, 255);
            }
            else
            {
                m_aliveLabel.color = new Color32(255, 240, 62, 255);	// YELLOW
            }
            m_aliveLabel.text =  Main.GetInstance().battleMgr.GetActiveTroopCount(m_type).ToString();
            m_aliveLabelback.gameObject.SetActive(true);
        }
        else if (m_count == 0 && Main.GetInstance().battleMgr.GetActiveTroopCount(m_type) == 0 && GetIsEnabled()) 
        {
            // This case runs only when the live count is 0, so the label reads 0.
            m_airDeployedLabel.gameObject.SetActive(false);
            m_countLabel.text = string.Empty;
            if (Main.GetInstance().battleMgr.GetDefensiveBonus())
            {
                m_aliveLabel.color = new Color32(109, 240, 62, 255);
            }
            else
            {
                m_aliveLabel.color = new Color32(255, 240, 62, 255);	// YELLOW
            }
            m_aliveLabel.text =  Main.GetInstance().battleMgr.GetActiveTroopCount(m_type).ToString();
            m_aliveLabelback.gameObject.SetActive(true);
        }
        else if (!GetIsEnabled())
        {
            // This case and the final else clear every label.
            m_airDeployedLabel.gameObject.SetActive(false);
            m_countLabel.text = string.Empty;
            m_aliveLabel.text = string.Empty;
            m_aliveLabelback.gameObject.SetActive(false);
        }
        else 
		{
            m_airDeployedLabel.gameObject.SetActive(false);
            m_countLabel.text = string.Empty;
            m_aliveLabel.text = string.Empty;
            m_aliveLabelback.gameObject.SetActive(false);
		}
        // Runs after every case, so hero spells lose their count text even when the positive-count
        // case set it.
        if (IsSpell && SpellMgr.instance.isHeroSpell(m_type)) {
            //hero isn't suppose to have m_count
            m_countLabel.text = string.Empty;
        }
	}

    public void UpdateSprite() 
	{
		if (__Hitfix0_UpdateSprite != null) {
			__Hitfix0_UpdateSprite(this);
			return;
		}

        // Does nothing for an unnamed slot. Donated slots use the player's alliance crest and
        // mercenary slots a fixed sprite. Spells use a sprite chosen by type and spell level, and
        // troops one chosen by type and the player's troop level. Each case scales the sprite to
        // 95 percent of its pixel-perfect size.
        if (m_name != null)
        {
            if (IsDonatedTroops)
            {
                m_frontSprite.SetUISpriteNameUsingXmlId( Main.GetInstance().pm.GetAllianceCrestSprite() );
                WinMgr.MakePixelPerfectTimesPercent(m_frontSprite, 0.95f);
            }
            else if (IsMercenaryArmy)
            {
                m_frontSprite.SetUISpriteNameUsingXmlId( "mercenary_army" );
                WinMgr.MakePixelPerfectTimesPercent(m_frontSprite, 0.95f);
            }
            else if (IsSpell)
            {
                if (m_name == Tag.GetStringFromTag(TagEnum.perpetual_rally) && Main.GetInstance().pm.GetNation() == TagEnum.GERMANY) { // Temporary fix, High risk change, workaround for the bonus debuff rally (German bonus -10/% )
                    m_frontSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(TagEnum.german_bonus_rally));
                }
                else {
				    int spellLevel = SpellMgr.instance.GetSpellLevel(m_type);
                    // Assigning name here sets the GameObject's name to the sprite name, which is
                    // the value ShowOrHideSlotByName compares against.
                    name = Util.GetSpellSpriteName(m_type, spellLevel);
                    m_frontSprite.SetUISpriteNameUsingXmlId(name);
                }
                WinMgr.MakePixelPerfectTimesPercent(m_frontSprite, 0.95f);
			}
			else 
			{
                int level = Main.GetInstance().pm.GetTroopLevel(Tag.GetTagFromString(m_name));
                string sprite_name = Util.GetUnitSpriteName(m_type, level);
                m_frontSprite.SetUISpriteNameUsingXmlId(sprite_name);
                WinMgr.MakePixelPerfectTimesPercent(m_frontSprite, 0.95f);
			}
        }
    }

    public void ResetCoolDown() 
	{
		if (__Hitfix0_ResetCoolDown != null) {
			__Hitfix0_ResetCoolDown(this);
			return;
		}

        // UpdateUI shows these widgets again while a spell is on cooldown.
        m_cooldownLabel.gameObject.SetActive(false);
        m_cooldownSprite.gameObject.SetActive(false);
    }

	public void UpdateUI()
	{
		if (__Hitfix0_UpdateUI != null) {
			__Hitfix0_UpdateUI(this);
			return;
		}

        // Full redraw: visibility, activation look, cooldown, highlight and title, then
        // UpdateLabels and RefreshHero. Call it after changing the name, type, count, flags or
        // selection.
        bool BooleanIsEnabled = GetIsEnabled();

        
        m_BackSprite.gameObject.SetActive(BooleanIsEnabled);
        m_frontSprite.gameObject.SetActive(BooleanIsEnabled);
        
        // During a rails step tagged add_ftue_hero_to_Mtroops, the slot whose GameObject name
        // equals the step's TROOP_NAME attribute is hidden and made unclickable. This runs after
        // the enabled check above, so it overrides that check.
        if (RailsMgr.Instance != null && RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep().config.tags.Contains(TagEnum.add_ftue_hero_to_Mtroops))
        {
            ShowOrHideSlotByName(RailsMgr.Instance.CurrentStep().config.GetAttribValue("TROOP_NAME"), false);
        }
        m_titleLabel.gameObject.SetActive(false);

        // A slot looks active when it has troops ready or is the rally spell.
        bool isSlotActivated = m_count > 0 || IsRally() ;

        if (IsSpell)
        {
            bool onCooldown = SpellMgr.instance.OnCooldown(m_type);
            // Spells must also be off cooldown with RailsMgr reporting ActiveSpell. A general link
            // counts like a ready count, so a linked spell with m_count 0 still looks active when
            // off cooldown.
            isSlotActivated = (m_count > 0 || IsRally()  || slot_general != TagEnum.NULL) && !onCooldown && RailsMgr.Instance.ActiveSpell();


            if (onCooldown)
            {
                m_cooldownLabel.gameObject.SetActive(true);
                m_cooldownLabel.text = UIMarkup.GetTimeString(SpellMgr.instance.CooldownRemaining(m_type));

				m_cooldownSprite.gameObject.SetActive(true);
				m_cooldownSprite.fillAmount = (float)(SpellMgr.instance.CooldownRemaining(m_type) / SpellMgr.instance.CooldownMaxTime(m_type));

			}
			else
			{
				m_cooldownLabel.gameObject.SetActive(false);
				m_cooldownSprite.gameObject.SetActive(false);
			}
        }

        // Spell corners, and with them the red or white point check in Update, appear only for
        // hero spells.
        m_spellCorners.SetActive(IsSpell && SpellMgr.instance.isHeroSpell(m_type));

        // A troop slot whose type is configured as a general becomes a general slot here. Nothing
        // in UpdateUI sets the flag back to false; Reset does.
        if (!IsSpell && GetTagType() != TagEnum.NULL && TroopConfig.GetType(GetTagType()) == TagEnum.general) {
            IsGeneral = true;
        }

        Color backgoundColor = new Color(.77f, .95f, 1f, 1f);
        // Air units get the dead background sprite regardless of activation.
        if (IsAirUnit())
        {
            backgoundColor = new Color(.77f, .95f, 1f, 1f);
            m_BackSprite.spriteName = "buildingBackgroundDEAD";
         }
         else
         {
            m_BackSprite.spriteName = isSlotActivated ? "buildingBackground" : "buildingBackgroundDEAD";
         }

         m_frontSprite.color = isSlotActivated ? new Color(1, 1, 1, 1) : new Color(.75f, .75f, .75f, .5f);
         m_countLabel.color = isSlotActivated ? new Color(1f, 0.988f, 0.835f, 1) : new Color(.5f, .5f, .5f, 1);

		// The second EntityConfig.Get is reached only when the first one returns non-null. Hero
		// types get a blue tint when active and backgoundColor when not, while other types get
		// backgoundColor when active and white when not.
		bool BooleanPermanentSpell = EntityConfig.Get(m_type) != null;
		BooleanPermanentSpell = BooleanPermanentSpell && EntityConfig.Get(m_type).tagConfig.tags.Contains((ushort)TagEnum.hero);

		if( BooleanPermanentSpell )
		{
            m_BackSprite.color = isSlotActivated ? new Color(.6117647f, .8117647f, .9764706f, 1f) : backgoundColor;
		}
		else
		{
            m_BackSprite.color = isSlotActivated ? backgoundColor : new Color(1, 1, 1, 1);
		}

		// The highlight fades in over 0.05 seconds only as it turns on; an already visible
		// highlight is left without restarting the tween.
		if( m_isSelected && !m_selectedSprite.gameObject.activeSelf )
		{
			Color frontSelectedColor = m_selectedSprite.color;
			frontSelectedColor.a = 1;
            TweenColor tweenColor = TweenColor.Begin(m_selectedSprite.gameObject, 0.050f, frontSelectedColor);
			frontSelectedColor.a = 0;
            tweenColor.from = frontSelectedColor;
		}
		m_selectedSprite.gameObject.SetActive( m_isSelected );

        m_titleLabel.text = m_name;
		
		UpdateLabels();
		RefreshHero();
	}

	
	void RefreshHero() 
	{
		if (__Hitfix0_RefreshHero != null) {
			__Hitfix0_RefreshHero(this);
			return;
		}

        bool BooleanIsActive = m_count > 0;

		bool BooleanIsHero = EntityConfig.Get(m_type) != null;
		if( BooleanIsHero )
		{
			BooleanIsHero = BooleanIsHero && EntityConfig.Get(m_type).tagConfig.tags.Contains((ushort)TagEnum.hero);
		}

        // The death sprite shows for a hero-tagged type with no troops ready, for example a hero
        // slot whose count has dropped to 0.
        m_deathSprite.enabled = !BooleanIsActive && m_type != TagEnum.NULL && BooleanIsHero;
	}

    void RefreshSpell(TagEnum _spell) {
		if (__Hitfix0_RefreshSpell != null) {
			__Hitfix0_RefreshSpell(this, _spell);
			return;
		}

        // Only the text is set here; Update sets the color every frame.
        int spellPoint = SpellMgr.instance.GetSpellPoint(_spell);
        m_spells.text = spellPoint.ToString();

        int spellCapacity = Main.GetInstance().battleMgr.battleSpellMgr.SpellPoint;
    }
	
    public void ChangeSlotToSpell(TagEnum _general, TagEnum _spell, Action<DeployTroopsSlotController> callback)
    {
		if (__Hitfix0_ChangeSlotToSpell != null) {
			__Hitfix0_ChangeSlotToSpell(this, _general, _spell, callback);
			return;
		}

        // Reset clears the previous slot first, including unselecting any old linked general. The
        // slot is then refilled as a level 1 spell linked to _general with one ready, and the
        // spell's cooldown starts. Renaming the GameObject to the spell tag keeps
        // ShowOrHideSlotByName matching this slot.
        Reset();
        slot_general = _general;
        gameObject.name = Tag.GetStringFromTag(_spell);
        SetName(Tag.GetStringFromTag(_spell));
        SetType(_spell);
        SetLevel(1);
        IsSpell = true;
        IsDonatedTroops = false;
        IsMercenaryArmy = false;
        IsGeneral = false;
        IsDefaultSelection = false;
        // This runs after IsSpell is set, so the tray cap check skips the slot.
        SetCount(1);
        SpellMgr.instance.StartCooldown(_spell, true);

        // Restarts the two-second grace period before UpdateGeneral may turn the slot back into
        // the general.
        checkSlotGeneralTime = 2f;
        // With slot_general set, this starts checkSelectRoutine, which selects the general once
        // battleMgr reports it.
        SetSelected(true);
        UpdateUI();
        // UpdateUI does not refresh the sprite, so UpdateSprite is needed after a type change.
        UpdateSprite();
        UpdateLabels();

        // The callback is kept so ChangeSlotToGeneral can call it once more later. It is invoked
        // here without a null check, so callers must pass one.
        _callback = callback;
        callback(this);

        RefreshSpell(_spell);
	}

    /*Replaces the slot item with general. */
    public void ChangeSlotToGeneral(TagEnum _general)
    {
		if (__Hitfix0_ChangeSlotToGeneral != null) {
			__Hitfix0_ChangeSlotToGeneral(this, _general);
			return;
		}

        // Reset here runs SetSelected(false) while slot_general is still set, which unselects the
        // general one last time. It then clears slot_general, so Update stops calling
        // UpdateGeneral for this slot.
        Reset();
        ResetCoolDown();
        IsGeneral = true;
        var name = Tag.GetStringFromTag(_general);
        gameObject.name = name;
        SetName(name);
        SetType(_general);
        SetCount(0);
        IsSpell = false;
        IsDonatedTroops = false;
        IsMercenaryArmy = false;
        IsDefaultSelection = false;
        SetSelected(false);
        UpdateUI();
        UpdateSprite();
        UpdateLabels();

        // The stored callback fires once and is then cleared, so a later ChangeSlotToGeneral with
        // no new spell change calls nothing.
        if (_callback != null) {
            _callback(this);
            _callback = null;
        }
    }

    /*General_en will have delay in setting their general slot, if so, deploy the general. */
    void UpdateGeneral() {
		if (__Hitfix0_UpdateGeneral != null) {
			__Hitfix0_UpdateGeneral(this);
			return;
		}

        // Counts the grace period down by frame time. Once it runs out, the slot becomes the
        // general's slot as soon as battleMgr reports no live troops of that general. For example,
        // 2 seconds at 60 frames per second is about 120 frames before the first check.
        if (checkSlotGeneralTime > 0) {
            checkSlotGeneralTime -= Time.deltaTime;
		}
        else if (slot_general != TagEnum.NULL) {
            if (Main.GetInstance().battleMgr.GetActiveTroopCount(slot_general) <= 0) {
                // ChangeSlotToGeneral clears slot_general through Reset, so this conversion
                // happens only once.
                ChangeSlotToGeneral(slot_general);
			}
		}
	}

    /// <summary>
    /// Set by ChangeSlotToSpell and consumed by ChangeSlotToGeneral; Reset does not clear it.
    /// </summary>
    private Action<DeployTroopsSlotController> _callback;
}
