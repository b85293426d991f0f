/*
 * Shows a window where the player picks a nation, either as a first choice or as a paid change
 * when SetRevolution(true) was called before the window is enabled. Init wires the click handlers
 * once. OnEnable then chooses the mode and opens on a starting nation. Each nation click runs
 * OnClickedNation, which fills the detail panel and bonus list through HandleNationUpdate and then
 * highlights the matching tab, background and label colour. The confirm button checks cost and
 * citizens in change mode, then shows a yes/no popup whose accept runs SelectNation. Shared state
 * is m_nation (the nation on display), m_callback and m_isRevolution.
 */
using UnityEngine;
using System.Collections.Generic;

public class NationSelectWinController : MonoBehaviour {

	public GameObject nationsWin;
	public GameObject closeButton;
	public GameObject chinaButton;
	public GameObject englandButton;
	public GameObject franceButton;
	public GameObject germanyButton;
	public GameObject greeceButton;
	public GameObject japanButton;
	public GameObject romeButton;
    public GameObject koreaButton;
    public GameObject ababicbutton;
	public GameObject selectNationButton;
	/// <summary>
	/// OnClickedNation and SetUpRevolution index both tabButtons and nationBackgrounds at fixed
	/// positions 0 to 8: China, England, France, Germany, Greece, Japan, Rome, Korea, Arabic. Both
	/// arrays need at least nine entries in that order.
	/// </summary>
	public GameObject[] tabButtons;
	public GameObject[] nationBackgrounds;
    public GameObject reqWin;

	public UILabel chinaTitle;
	public UILabel englandTitle;
	public UILabel franceTitle;
	public UILabel germanyTitle;
	public UILabel greeceTitle;
	public UILabel japanTitle;
	public UILabel romeTitle;
    public UILabel koreaTitle;
    public UILabel ababicTitle;
	public UILabel windowTitle;
	public UILabel selectNationButtonTitle;
	public GameObject anchorTopLeft;
	public UILabel gemLabel;
	public UILabel citizenLabel;
	public UISprite bodyUnitSprite;
	public UILabel chinaDescription;
	public UILabel englandDescription;
	public UILabel franceDescription;
	public UILabel germanyDescription;
	public UILabel greeceDescription;
	public UILabel japanDescription;
	public UILabel romeDescription;
    public UILabel koreaDescription;
    public UILabel ababicDescription;
	public UILabel bodyTitleLabel;
	public UILabel bodyUniqueUnitLabel;
	public UILabel bodyUniqueUnitDescLabel;
	public UILabel bodyNationBodyLabel;
	public KeyValuePairListController nationBonusListController;

	/// <summary>
	/// SelectNation hands the chosen nation to this callback, and sets the player's nation directly
	/// when it is null. CloseWin clears it, and every HandleNationUpdate call overwrites it with
	/// its argument. OnClickedNation passes the current value back in, so it survives tab clicks.
	/// </summary>
	System.Action<TagEnum> m_callback;
	/// <summary>
	/// The nation currently shown in the detail panel. The confirm button and SelectNation act on
	/// this value.
	/// </summary>
	TagEnum m_nation;
	TagEnum uniqueType;
	string spriteName;
	/// <summary>
	/// True when the window changes an existing nation rather than picking the first one. OnEnable,
	/// HandleNationUpdate and the confirm handler all read it, so set it before the window is
	/// enabled.
	/// </summary>
	bool m_isRevolution = false;
	/// <summary>
	/// Captured from chinaTitle's colour in Init and used for every unselected tab label. Until
	/// Init runs it holds the struct's default value.
	/// </summary>
	private Color32 tabLabelUnEnableColor;
	private Color32 tabLabelEnableColor = new Color32(150, 76, 26, 211);

	public void CloseWin()
    {
		DBG.AddEventHistory("nation_select_close");
		// The callback is cleared before hiding, so a later SelectNation without a new callback
		// falls back to setting the player's nation directly.
		m_callback = null;
		nationsWin.SetActive (false);
        WinMgr.GetInstance ().HideNationSelect ();
    }

    /// <summary>
    /// Gives the level used for the unique unit's sprite and display name: soldier gives 4, archer
    /// gives 3, and cavalry and every other type give 1.
    /// </summary>
    int GetUniqueUnitLevel(TagEnum type)
    {
        int defaultLevel = 1;
        switch (type)
        {
            case TagEnum.soldier:
                return 4;
            case TagEnum.cavalry:
                return defaultLevel;
            case TagEnum.archer:
                return 3;
            default:
                return defaultLevel;
        }
    }
	
	/// <summary>
	/// Makes the nation the current one and fills the detail panel: the unique unit's sprite at
	/// twice its pixel-perfect size, its name and description, the nation's title and short text,
	/// and the bonus list. The mode-dependent button text comes last.
	/// </summary>
	public void HandleNationUpdate(TagEnum nation, System.Action<TagEnum> callback)
	{
		m_nation = nation;
		m_callback = callback;
		NationConfig nationConfig = NationConfig.Get (nation);

		uniqueType = nationConfig.uniqueUnit;
        int unitLevel = GetUniqueUnitLevel(uniqueType);
		spriteName = Util.GetUnitSpriteName (uniqueType, unitLevel, Tag.GetStringFromTag (nation));
		bodyUnitSprite.SetUISpriteNameUsingXmlId (spriteName, false);
		WinMgr.MakePixelPerfectTimesPercent(bodyUnitSprite, 2f);

		bodyUniqueUnitLabel.text = "[e4cf8f]" + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_unique_unit"), "[ffffff]" + TroopConfig.GetDisplayName(uniqueType, nation, unitLevel));
		bodyUniqueUnitDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_" + Tag.GetStringFromTag (nation).ToLower() + "_" + Tag.GetStringFromTag (uniqueType));
		bodyNationBodyLabel.text = nationConfig.GetShortDesc ();
		bodyTitleLabel.text = nationConfig.GetDisplayName ();
		
		nationBonusListController.gameObject.SetActive (true);
		List<KeyValuePair<string, string>> nationBonuses = new List<KeyValuePair<string, string>> ();
		if (nationConfig != null) 
		{
			// Each delta with shouldShow becomes one row of localized tag description and value
			// text. The value gets a sign prefix, then the amount, an optional "%" and an optional
			// per-age wrapper. For example, a positive percent delta of 10 reads "+10%" and, if
			// per-age, is passed as the argument of "per_age_suffix".
			foreach(DeltaConfig deltaData in nationConfig.nonPersistentPlayerDeltas)
			{
				if(deltaData.shouldShow)
				{
					string bonusValue = string.Empty;
					if (deltaData.isPositive)
						bonusValue += "+";
					if (deltaData.isNegative)
						bonusValue += "-";
					
					int baseValue = deltaData.GetAmount();
					if(deltaData.isTime)
						bonusValue += UIMarkup.GetTimeString(baseValue);
					else if(deltaData.isTimeInMinutes)
						bonusValue += UIMarkup.GetTimeString(baseValue * 60);
					else
						bonusValue += baseValue.ToString();
					if(deltaData.isPercent)
						bonusValue += "%";
					if(deltaData.isPerAge)
						bonusValue = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("per_age_suffix"), bonusValue);
					
					// An activation delta discards the number built above and shows only the
					// localized active-power text.
					if(deltaData.isActivation)
						bonusValue = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_power_active");
					
					KeyValuePair<string, string> kvp = new KeyValuePair<string, string> (Tag.GetTagDescription (deltaData.tag), bonusValue);
					nationBonuses.Add (kvp);
				}
			}
		}
		nationBonusListController.SetData (nationBonuses);

		// In change mode the button is shown for every nation. For the player's own nation its
		// label offers to keep playing, and the confirm handler simply closes. For any other
		// nation NationLabelsUpdate writes the price and the citizen requirement into the label.
		if(m_isRevolution)
		{
			TagEnum playernation = Main.GetInstance ().pm.GetNation ();
			if(nation == playernation)
			{
				reqWin.SetActive(false);
				selectNationButton.SetActive(true);
                selectNationButtonTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_change_keep_playing"), 
                    NationConfig.Get(nation).GetDisplayName( ));
            }
			else
			{
				reqWin.SetActive(false);
				selectNationButton.SetActive(true);
				NationLabelsUpdate();
			}
		}
		else
		{
			// In first-choice mode the button and window titles are reset to the plain select
			// labels on every update.
			selectNationButtonTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_confirm_button");
			windowTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_title_label");
		}
	}
	
	/// <summary>
	/// One-time setup: captures the unselected label colour, blocks input, attaches the click
	/// handlers, sets localized texts and fills the tab names. Each call adds another set of
	/// handlers, so call it once per window.
	/// </summary>
	public void Init()
	{
		// Read before any TabLabelChangeColor call recolours chinaTitle, so this is the label's
		// original unselected colour.
		tabLabelUnEnableColor = chinaTitle.color;
		RestTitleAlpha ();
		WinMgr.BlockInput (this.gameObject);
		UIEventListener.Get( closeButton).onClick += delegate( GameObject go ) 
		{
			CloseWin();
		};
		
		UIEventListener.Get( chinaButton).onClick += delegate( GameObject go )
		{ 
			OnClickedNation(TagEnum.CHINA);
		};
		
		UIEventListener.Get( englandButton).onClick += delegate( GameObject go ) 
		{
			OnClickedNation(TagEnum.ENGLAND);
		};
		
		UIEventListener.Get( franceButton).onClick += delegate( GameObject go ) 
		{ 
			OnClickedNation(TagEnum.FRANCE);
		};
		
		UIEventListener.Get( germanyButton).onClick += delegate( GameObject go ) 
		{ 
			OnClickedNation(TagEnum.GERMANY);
		};
		
		UIEventListener.Get( greeceButton).onClick += delegate( GameObject go ) 
		{ 
			OnClickedNation(TagEnum.GREECE);
		};
		
		UIEventListener.Get( japanButton).onClick += delegate( GameObject go ) 
		{
			OnClickedNation(TagEnum.JAPAN);
		};
		
		UIEventListener.Get(romeButton).onClick += delegate( GameObject go ) 
		{ 
			OnClickedNation(TagEnum.ROME);
		};

        UIEventListener.Get(koreaButton).onClick += delegate (GameObject go) 
        { 
			OnClickedNation(TagEnum.KOREA); 
		};

        UIEventListener.Get(ababicbutton).onClick += delegate (GameObject go) 
        { 
			OnClickedNation(TagEnum.ARABIC); 
		};
		// In first-choice mode the confirm button shows a generic "are you sure" popup. In change
		// mode, choosing the current nation just closes the window. Otherwise the cost is checked
		// first and citizens second: too little currency closes the window, while too few citizens
		// keeps it open behind a worker popup.
		UIEventListener.Get(selectNationButton).onClick += delegate( GameObject go )
		{
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_sure_title");
			string body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_sure_body"), 
			                               NationConfig.Get(m_nation).GetDisplayName());
			
			// Since the nation switches are shared between the beginning of the game and
			// this feature, we need to branch this logic depending on if this a change or new select
			if(m_isRevolution)		// changing nation
			{
				TagEnum nation = Main.GetInstance().pm.GetNation();
				if(m_nation == nation)
				{
					// if the nation is the same, close the window
					CloseWin();
					return;
				}
				
				// check the player has enough gems to pay for the change
				TagEnum costtype = GlobalVars.NATION_CHANGE_COST_TYPE;
				// The price depends on how many changes the player has already made.
				// NationLabelsUpdate uses the same call, so the price shown on the button matches
				// the one checked here.
				int costamt = GlobalVars.GetNationChangeCostAmount(Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_NATION_CHANGE_COUNT));
				int currentcoinamt = Main.GetInstance().pm.GetTotalStat(costtype);
				
				// check the player has enough citizens to perform the revolution
				int neededcitizens = Main.GetInstance().citizenManager.GetNumCitizensForRevolution();
				int citizensavail = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
				// The town hall is only used here to report its level to analytics when citizens
				// are short.
				EntityController tl = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);

				if(costamt > currentcoinamt)
				{
					WinMgr.GetInstance().NotEnoughCrowns();
					CloseWin();
					return;
				}
				else if (citizensavail < neededcitizens)
				{
					Analytics.GetEvent<DialogEvent>().View("worker_finish_popup", "change_nation", tl.GetLevel());
					WinMgr.GetInstance().ShowWorkerFinishPopup(citizensavail, neededcitizens);
					return;
				}
				
				// compose the title here if the player has enough resources	
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_change_confirm_title");
				// A change count of zero or less selects the first-change wording. Both texts get
				// the nation name, the delimited price, the resource icon and an empty fourth
				// argument.
				if(Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_NATION_CHANGE_COUNT) <= 0)
				{
					body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_change_confirm_body_first"),
					                     NationConfig.Get(m_nation).GetDisplayName(),
					                     NumericFormatter.ToDelimitedString(costamt),
					                     UIMarkup.GetResourceTextIcon(costtype), "");
				}
				else
				{
					body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_change_confirm_body"), 
					                     NationConfig.Get(m_nation).GetDisplayName(), 
					                     NumericFormatter.ToDelimitedString(costamt), 
					                     UIMarkup.GetResourceTextIcon(costtype), "");
				}
				
			}
			
			// SelectNation runs only if the player accepts the popup, and it acts on m_nation as
			// it is at that moment.
			WinMgr.GetInstance().ShowYesNoPopup(title, body, () => {
				SelectNation();
			});
		};

		// The reqWin object must have a child named "reqLabel" carrying a UILabel for this lookup
		// to succeed.
		reqWin.transform.Find("reqLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_req");
		selectNationButtonTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_confirm_button");
		windowTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_title_label");
		nationBonusListController.Init();
		UpdateUI();
    }
	
	/// <summary>
	/// Builds the change-mode button label from the nation name, the price with its resource icon,
	/// and the needed citizens with the builders icon. Each number is wrapped in the error colour
	/// when the player lacks it; for example, 3 needed with 2 available shows the 3 in the error
	/// colour. It also refreshes the available/total citizen counter.
	/// </summary>
	public void NationLabelsUpdate()
	{
		citizenLabel.text = Main.GetInstance().citizenManager.GetNumCitizensAvailable() + "/" + Main.GetInstance().citizenManager.GetTotalCitizens();
		
		TagEnum costtype = GlobalVars.NATION_CHANGE_COST_TYPE;
		int costamt = GlobalVars.GetNationChangeCostAmount(Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_NATION_CHANGE_COUNT));
		int currentcoinamt = Main.GetInstance().pm.GetTotalStat(costtype);
		
		int neededcitizens = Main.GetInstance().citizenManager.GetNumCitizensForRevolution();
		int citizensavail = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
		string csavail, cscostamt;
		if(citizensavail < neededcitizens)
		{
			csavail = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(neededcitizens) + UIMarkup.endMarkup;
		}
		else
		{
			csavail = NumericFormatter.ToDelimitedString(neededcitizens);
		}
		
		if(currentcoinamt < costamt)
		{
			cscostamt = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(costamt) + UIMarkup.endMarkup;
		}
		else
		{
			cscostamt = NumericFormatter.ToDelimitedString(costamt);
		}
		
		selectNationButtonTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_change_select_button"), 
		                                             NationConfig.Get(m_nation).GetDisplayName(),
		                                             cscostamt, UIMarkup.GetResourceTextIcon(costtype),
		                                             csavail, UIMarkup.buildersIcon);
	}

	/// <summary>
	/// Refreshes the detail panel while keeping the current callback, then shows the tab and
	/// background at the nation's fixed index and recolours the labels. A nation outside the nine
	/// leaves tabs and backgrounds unchanged and turns every label to the unselected colour.
	/// </summary>
	void OnClickedNation(TagEnum nation)
	{
		HandleNationUpdate(nation, m_callback);
		
		if(nation == TagEnum.CHINA)
		{
			SetNationTab(tabButtons[0]);
			SetNationBackground(nationBackgrounds[0]);
		}
        
		if(nation == TagEnum.ENGLAND)
		{	
			SetNationTab(tabButtons[1]);
			SetNationBackground(nationBackgrounds[1]);
		}
        
		if(nation == TagEnum.FRANCE)
		{
			SetNationTab(tabButtons[2]);
			SetNationBackground(nationBackgrounds[2]);
		}
        
		if(nation == TagEnum.GERMANY)
		{
			SetNationTab(tabButtons[3]);
			SetNationBackground(nationBackgrounds[3]);
		}
        
		if(nation == TagEnum.GREECE)
		{
			SetNationTab(tabButtons[4]);
			SetNationBackground(nationBackgrounds[4]);
		}
        
		if(nation == TagEnum.JAPAN)
		{
			SetNationTab(tabButtons[5]);
			SetNationBackground(nationBackgrounds[5]);
		}
        
		if(nation == TagEnum.ROME)
		{
			SetNationTab(tabButtons[6]);
			SetNationBackground(nationBackgrounds[6]);
		}

        if (nation == TagEnum.KOREA)
        {
            SetNationTab(tabButtons[7]);
            SetNationBackground(nationBackgrounds[7]);
        }

        if (nation == TagEnum.ARABIC)
        {
            SetNationTab(tabButtons[8]);
            SetNationBackground(nationBackgrounds[8]);
        }
        TabLabelChangeColor(nation);
    }

	/// <summary>
	/// Removes the window from WinMgr's open-window list, pairing with the registration in
	/// OnEnable.
	/// </summary>
	void OnDisable()
    {
        WinMgr.GetInstance ().RemoveOpenedWindow (this.gameObject);
    }
	
	/// <summary>
	/// Registers the window with WinMgr and picks the mode. Change mode shows the close button and
	/// opens on the player's current nation. First-choice mode hides the close button, so the
	/// player must confirm a nation, and opens on China.
	/// </summary>
	public void OnEnable()
	{
		WinMgr.GetInstance ().AddOpenedWindowWithAction ( this.gameObject, null );

		nationsWin.SetActive (true);
		if(m_isRevolution)
		{
			// Registers the same object again, this time with an action that logs the close and
			// hides the nation select.
			WinMgr.GetInstance ().AddOpenedWindowWithAction (this.gameObject, () => {
				DBG.AddEventHistory("nation_select_win_close");
				WinMgr.GetInstance ().HideNationSelect ();
			});
			// SetUpRevolution sets the change-mode title first. In change mode HandleNationUpdate
			// leaves the window title alone, so that title survives the OnClickedNation call that
			// follows.
			SetUpRevolution();
			OnClickedNation(Main.GetInstance().pm.GetNation());
			anchorTopLeft.SetActive(true);
		}
		else
		{
			OnClickedNation(TagEnum.CHINA);
			closeButton.SetActive(false);
			selectNationButton.SetActive(true);
			reqWin.gameObject.SetActive(false);
			anchorTopLeft.SetActive(false);
		}
	}
	
	/// <summary>
	/// Replaces the callback without refreshing the panel. CloseWin clears it, and
	/// HandleNationUpdate overwrites it with whatever it is given.
	/// </summary>
	public void OverrideCallback(System.Action<TagEnum> callback)
	{
		m_callback = callback;
	}

	/// <summary>
	/// Applies the chosen nation through the callback or directly on the player, and saves player
	/// state in either case. It then hides both nation windows and invalidates the troop manager's
	/// retrain data for army, generals, mercenaries and spells.
	/// </summary>
	public void SelectNation()
	{
		DBG.AddEventHistory("nation_select_choose: " + this.m_nation);

		if (this.m_callback == null) {
			Main.GetInstance ().pm.SetNation (m_nation, true);
		} else {
			this.m_callback(this.m_nation);
		}
        Main.GetInstance().SavePlayerState();

        WinMgr.GetInstance ().HideNationInfoWin ();
		WinMgr.GetInstance ().HideNationSelect ();

		Main.GetInstance ().troopMgr.InvalidateRetrainArmy ();
		Main.GetInstance ().troopMgr.InvalidateRetrainGenerals ();
		Main.GetInstance ().troopMgr.InvalidateRetrainMercenaries ();
		Main.GetInstance ().troopMgr.InvalidateRetrainSpells();
	}
	
	/// <summary>
	/// Hides every background in the array and then shows the one given, so only it stays active
	/// when it is one of the array's entries.
	/// </summary>
	public void SetNationBackground(GameObject nationBackground)
	{
		for(int i=0; i<nationBackgrounds.Length; i++)
		{
			nationBackgrounds[i].SetActive(false);
		}
		
		nationBackground.SetActive(true);
	}
	
	/// <summary>
	/// Uses the same hide-all-then-show-one pattern as SetNationBackground, applied to the tab
	/// buttons.
	/// </summary>
	public void SetNationTab(GameObject activeTab)
	{
		for(int i=0; i<tabButtons.Length; i++)
		{
			tabButtons[i].SetActive(false);
		}
		
		activeTab.SetActive(true);
	}
	
	public void SetRevolution(bool isRevolution)
	{
		m_isRevolution = isRevolution;
	}
	
	/// <summary>
	/// Prepares the change-mode header: close button, change title, the GEMS stat total and the
	/// available/total citizen counter. It then selects the tab, background and label colour for
	/// the player's current nation.
	/// </summary>
	void SetUpRevolution()
	{
		TagEnum nation = Main.GetInstance().pm.GetNation();
		
		closeButton.SetActive(true);
		windowTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_change_title");
		gemLabel.text = NumericFormatter.ToDelimitedString(Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS));
		citizenLabel.text = Main.GetInstance().citizenManager.GetNumCitizensAvailable() + "/" + Main.GetInstance().citizenManager.GetTotalCitizens();
		
		if(nation == TagEnum.CHINA)
		{
			SetNationTab(tabButtons[0]);
			SetNationBackground(nationBackgrounds[0]);
		}
        
		if(nation == TagEnum.ENGLAND)
		{
			SetNationTab(tabButtons[1]);
			SetNationBackground(nationBackgrounds[1]);
		}
        
		if(nation == TagEnum.FRANCE)
		{
			SetNationTab(tabButtons[2]);
			SetNationBackground(nationBackgrounds[2]);
		}
        
		if(nation == TagEnum.GERMANY)
		{
			SetNationTab(tabButtons[3]);
			SetNationBackground(nationBackgrounds[3]);
		}
        
		if(nation == TagEnum.GREECE)
		{
			SetNationTab(tabButtons[4]);
			SetNationBackground(nationBackgrounds[4]);
		}
        
		if(nation == TagEnum.JAPAN)
		{
			SetNationTab(tabButtons[5]);
			SetNationBackground(nationBackgrounds[5]);
		}
        
		if(nation == TagEnum.ROME)
		{
			SetNationTab(tabButtons[6]);
			SetNationBackground(nationBackgrounds[6]);
		}

        if (nation == TagEnum.KOREA)
        {
            SetNationTab(tabButtons[7]);
            SetNationBackground(nationBackgrounds[7]);
        }

        if (nation == TagEnum.ARABIC)
        {
            SetNationTab(tabButtons[8]);
            SetNationBackground(nationBackgrounds[8]);
        }
        TabLabelChangeColor(nation);
    }

	/// <summary>
	/// Makes all nine tab labels fully opaque.
	/// </summary>
	private void RestTitleAlpha()
	{
		chinaTitle.alpha = 1;
		englandTitle.alpha = 1;
		franceTitle.alpha = 1;
		germanyTitle.alpha = 1;
		greeceTitle.alpha = 1;
		japanTitle.alpha = 1;
		romeTitle.alpha = 1;
        koreaTitle.alpha = 1;
        ababicTitle.alpha = 1;
    }

	/// <summary>
	/// Gives the selected nation's label the fixed colour (150, 76, 26, 211) and every other label
	/// the colour captured in Init.
	/// </summary>
	private void TabLabelChangeColor(TagEnum tag)
	{
		chinaTitle.color = (tag == TagEnum.CHINA) ? tabLabelEnableColor : tabLabelUnEnableColor;
		englandTitle.color = (tag == TagEnum.ENGLAND) ? tabLabelEnableColor : tabLabelUnEnableColor;
		franceTitle.color = (tag == TagEnum.FRANCE) ? tabLabelEnableColor : tabLabelUnEnableColor;
		germanyTitle.color = (tag == TagEnum.GERMANY) ? tabLabelEnableColor : tabLabelUnEnableColor;
		greeceTitle.color = (tag == TagEnum.GREECE) ? tabLabelEnableColor : tabLabelUnEnableColor;
		japanTitle.color = (tag == TagEnum.JAPAN) ? tabLabelEnableColor : tabLabelUnEnableColor;
		romeTitle.color = (tag == TagEnum.ROME) ? tabLabelEnableColor : tabLabelUnEnableColor;
		koreaTitle.color = (tag == TagEnum.KOREA) ? tabLabelEnableColor : tabLabelUnEnableColor;
		ababicTitle.color = (tag == TagEnum.ARABIC) ? tabLabelEnableColor : tabLabelUnEnableColor;

    }

	/// <summary>
	/// Opens the window read-only: the close button is shown and the select button hidden. The
	/// requirement note appears while the player's age is below 4. m_isRevolution is not changed
	/// here.
	/// </summary>
	public void ShowAsInfo()
	{
		DBG.AddEventHistory ("nation_select_show_as_info");
		nationsWin.SetActive (true);
		closeButton.SetActive (true);
		selectNationButton.SetActive(false);
		windowTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_select_title_info_label");
        if (Main.GetInstance().pm.GetAge() < 4)
        {
            reqWin.gameObject.SetActive(true);
        }
		else
		{
			reqWin.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Fills the names and short descriptions of all nine tabs from each nation's configuration.
    /// </summary>
    public void UpdateUI()
    {
        chinaTitle.text = NationConfig.Get(TagEnum.CHINA).GetDisplayName();
        chinaDescription.text = NationConfig.Get(TagEnum.CHINA).GetShortDesc();

        englandTitle.text = NationConfig.Get(TagEnum.ENGLAND).GetDisplayName();
        englandDescription.text = NationConfig.Get(TagEnum.ENGLAND).GetShortDesc();

        franceTitle.text = NationConfig.Get(TagEnum.FRANCE).GetDisplayName();
        franceDescription.text = NationConfig.Get(TagEnum.FRANCE).GetShortDesc();

        germanyTitle.text = NationConfig.Get(TagEnum.GERMANY).GetDisplayName();
        germanyDescription.text = NationConfig.Get(TagEnum.GERMANY).GetShortDesc();

        greeceTitle.text = NationConfig.Get(TagEnum.GREECE).GetDisplayName();
        greeceDescription.text = NationConfig.Get(TagEnum.GREECE).GetShortDesc();

        japanTitle.text = NationConfig.Get(TagEnum.JAPAN).GetDisplayName();
        japanDescription.text = NationConfig.Get(TagEnum.JAPAN).GetShortDesc();

        romeTitle.text = NationConfig.Get(TagEnum.ROME).GetDisplayName();
        romeDescription.text = NationConfig.Get(TagEnum.ROME).GetShortDesc();

        koreaTitle.text = NationConfig.Get(TagEnum.KOREA).GetDisplayName();
        koreaDescription.text = NationConfig.Get(TagEnum.KOREA).GetShortDesc();

        ababicTitle.text = NationConfig.Get(TagEnum.ARABIC).GetDisplayName();
        ababicDescription.text = NationConfig.Get(TagEnum.ARABIC).GetShortDesc();

    }
}
