/*
 * Drives the form for founding an alliance or, when the player already leads one, editing it. Init
 * wires the button handlers and localized labels, and OnEnable calls UpdateUI, which either fills
 * the form from the player's cached alliance or shows the gold cost. The create handler checks the
 * name, motto and description, throttles repeat clicks, offers a gold purchase when the player is
 * short, and then calls CreateAlliance. CreateAlliance filters the text, builds a Clan2 and either
 * updates the existing alliance or saves a new one. A pending-request flag blocks a second request
 * until the server callback or a timeout clears it.
 */
using System;
using XLua;
using UnityEngine;
using ForbiddenKey;
using System.Globalization;

public class AllianceCreateController : MonoBehaviour 
{
	public GameObject chooseCrestButton;
	
	public GameObject confirmCrestButton;
	
	public GameObject leftTypeButton;

	public GameObject rightTypeButton;

	public GameObject leftReqButton;

	public GameObject rightReqButton;

	public GameObject createButton;

	public GameObject languageButton;

	public GameObject languageCloseButton;

    public GameObject languageCheckBox;

    public UIGrid scrollGrid;

    public GameObject scrollPanel;

	public GameObject languageEntryButton;

	public UISprite createButtonSprite;

	public UISprite crestSprite;

	public UILabel nameTitle;

	public UILabel nameLabel;

	public UIInput nameInput;

	public UILabel mottoTitle;

	public UILabel mottoLabel;

	public UIInput mottoInput;

	public UILabel descTitle;

	public UILabel descLabel;

	public UIInput descInput;

	public UILabel typeTitle;

	public UILabel typeLabel;

	public UILabel reqLabel;

	public UILabel langLabel;

	public UILabel langTitleLabel;

	public UILabel langFilterLabel;

	public UILabel crestTitle;

	public UILabel crestButtonLabel;

	public UILabel createLabel;

	public UIPanel chooseCrestPanel;

	/// <summary>
	/// Index into ALLIANCE_TYPES; the left and right handlers wrap it so it stays between 0 and 2.
	/// </summary>
	private int typeIndex;

	/// <summary>
	/// Minimum rating shown in reqLabel, stepped by 100 and wrapped between 0 and
	/// GlobalVars.MaxRatingReq.
	/// </summary>
	private int ratingReq;

    /// <summary>
    /// Flipped by ToggleLangCheck and copied into Clan2.clean when the request is built.
    /// </summary>
    private bool isCleanChecked = false;

	/// <summary>
	/// typeIndex selects from this array, and the lowercased entry builds a localization key, e.g.
	/// "alliance_type_public".
	/// </summary>
	private static string[] ALLIANCE_TYPES = { "PUBLIC", "PRIVATE", "CLOSED" };

	/// <summary>
	/// Main.getTime value of the last accepted create click, used by the create handler's throttle.
	/// </summary>
	private double m_lastCreateButtonClick;

	/// <summary>
	/// Called either directly by the create handler or as the completion callback of the gold
	/// purchase popup.
	/// </summary>
	private void CreateAlliance()
	{
		// Clears a pending flag older than the timeout, so a request whose callback never arrived
		// does not block this call forever.
		PendingRequestTimeCheck ();

		if (m_pendingRequest) {
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
			return;
		}

		// Sets the flag before any gold is spent, so a second call during the server round trip
		// takes the cooldown branch above.
		StartPendingRequest ();

		// Only non-leaders pay, and the deduction and state save happen before the server answers.
		// Leaders reach this method to edit and are not charged.
		if (Main.GetInstance().pm.GetAllianceRank() != AllianceRank.LEADER)
		{
			Main.GetInstance().pm.SimSubtract(TagEnum.GOLD, GlobalVars.CreateAllianceCost);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GOLD,GlobalVars.CreateAllianceCost,BgAnalysis.ChangeReason.CREATE_ALLIANCE);
			Main.GetInstance().SavePlayerState();
		}

		Clan2 alliance = new Clan2();
		string name = nameLabel.text;
        name = Util.EmojiFilter(name);
        name = Util.ProfanityFilter(name);
       
        // If the label is empty, the name falls back to "Alliance".
        if (string.IsNullOrEmpty(nameLabel.text))
        {
            name = "Alliance";
        }

		// The motto and description stay empty when validation fails, that is, when they are blank
		// or still show the placeholder text.
		string mottoText = string.Empty;
		if (ValidateMotto ())
        {
            // Forbidden words are starred, then emoji and profanity are filtered. Escaping and
            // unicode escaping run last, so the filters see raw text.
            mottoText = ForbiddenKey.CheckWords.instance.ProcessForbiddenKeys(mottoLabel.text, FbdKey.chat, ProcessType.translateStar);
            mottoText = Util.EmojiFilter(mottoText);
            mottoText = Util.ProfanityFilter(mottoText);
            mottoText = Util.EscapeStringValue(mottoText);	
			mottoText = Util.UnicodeEscape(mottoText);
		}
		string descText = string.Empty;
        if (ValidateDesc())
        {
            string pro=ForbiddenKey.CheckWords.instance.ProcessForbiddenKeys(descLabel.text, FbdKey.chat, ProcessType.translateStar);
            // This is the same chain as the motto, written as nested calls.
            descText = Util.UnicodeEscape(Util.EscapeStringValue(Util.ProfanityFilter(Util.EmojiFilter(pro))));
        }
        UnityEngine.Debug.Log(selectCrestController.selectedCrestId);
		string type = ALLIANCE_TYPES[typeIndex];
		// reqLabel holds a delimited number, so AllowThousands with the locale culture turns
		// "1,200" back into 1200. Text that is not a number in that culture throws
		// FormatException.
		int  minTrophies = int.Parse(reqLabel.text, NumberStyles.AllowThousands, LocMgr.instance.cultureInfo);
        // Stored unicode-escaped; UpdateUI reverses this with UnicodeUnEscape.
        string englishpl = Util.UnicodeEscape(langLabel.text);
		alliance.clanName = name;
		alliance.crest = selectCrestController.selectedCrestId;
		alliance.motto = mottoText;
        alliance.description = descText;
		alliance.privacy = type;
		alliance.ratingRequirement = minTrophies;
        alliance.language = englishpl;
        alliance.clean = isCleanChecked;
		Clan2 currentAlliance = Main.GetInstance().pm.Alliance;
		// A leader with a cached alliance updates it by clanId. Everyone else, including a leader
		// whose Alliance is null, takes the Save branch.
		if (Main.GetInstance().pm.GetAllianceRank() == AllianceRank.LEADER && currentAlliance != null)
		{
			alliance.clanId = currentAlliance.clanId;
			Main.GetInstance().GetServer().UpdateAlliance(alliance, delegate(int newid)
			{
				// A newid of -1 signals that the server call failed.
				if (newid != -1)
				{
					// Copies the edits onto the cached object so code reading pm.Alliance sees
					// them without a reload.
					currentAlliance.clanName = alliance.clanName;
					currentAlliance.crest = alliance.crest;
					currentAlliance.motto = alliance.motto;
					currentAlliance.description = alliance.description;
					currentAlliance.privacy = alliance.privacy;
					currentAlliance.ratingRequirement = alliance.ratingRequirement;
                    currentAlliance.language = alliance.language;
                    currentAlliance.clean = alliance.clean;
					Main.GetInstance().pm.SetAllianceNameAndCrest(alliance.clanName, alliance.crest);
					WinMgr.GetInstance().AllianceWin.UpdateUI();
					WinMgr.GetInstance().AllianceWin.RefreshAllianceView(newid, true);
					Analytics.Platform.AllianceEvent(newid, false, mottoText, type, "NYI", minTrophies + string.Empty, name, alliance.rating, alliance.memberCount);
					Main.GetInstance().worldWarMgr.SetDirty();
					WinMgr.GetInstance().hudWin.SetAllianceDirty();           
				}
				else
				{
					GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
				}

				// Runs on success and on failure, so the button always returns to its enabled
				// sprite.
				FinishPendingRequest ();
			});
		}
		else	
        {
			alliance.Save(delegate(int newid)
			{
				if (newid != -1)
				{
					// On success the player becomes leader of the new clan. The id, name, crest,
					// cached alliance and rank are set and the leave state is cleared, then the
					// UI, analytics, quest stat, world war manager and chat updates follow.
					Main.GetInstance().pm.SetClanId2(newid);
					Main.GetInstance().pm.SetAllianceNameAndCrest(alliance.clanName, alliance.crest);
					Main.GetInstance().pm.Alliance = alliance;
					Main.GetInstance().pm.SetAllianceRank(AllianceRank.LEADER);
                    Main.GetInstance().pm.SetLeaveAllianceState(false);
                    UnityEngine.Debug.Log("AllianceRank：" + Main.GetInstance().pm.GetAllianceRank());
					WinMgr.GetInstance().AllianceWin.UpdateUI();
					WinMgr.GetInstance().AllianceWin.RefreshAllianceView(newid, true);
					Analytics.Platform.AllianceEvent(newid, false, mottoText, type, "NYI", minTrophies + string.Empty, name, alliance.rating, alliance.memberCount);
					int goldTotal = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD);
					int goldMaxTotal = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.GOLD);
					Analytics.Platform.SpendEvent("create", "alliance", "" + newid, TagEnum.GOLD, GlobalVars.CreateAllianceCost, string.Empty, 0, 1, goldTotal, goldMaxTotal, null);
                    QuestMgr.AddLifetimeStat(TagEnum.alliances_joined, 1);
                    Main.GetInstance().worldWarMgr.CreateAlliance();
                    Main.GetInstance().pm.StartChatUpdates();
                }
				else
				{
					GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
				}
				FinishPendingRequest ();
			});
		}

        // Set as soon as the request is sent, before either callback runs.
        GlobalVars.createdAlliance = 1;
	}

	/// <summary>
	/// Each call adds handlers with +=, so calling Init twice makes every click fire its handler
	/// twice.
	/// </summary>
	public void Init()
	{
		UIEventListener.Get(chooseCrestButton).onClick += (go) =>
		{
			// Opens the crest picker. The confirm handler below closes it and applies
			// selectCrestController.previewId to crestSprite.
			chooseCrestPanel.gameObject.SetActive(true);
			selectCrestController.Init();
		};

		UIEventListener.Get(confirmCrestButton).onClick += (go) =>
		{
			chooseCrestPanel.gameObject.SetActive(false);
			UpdateCrestSprite(selectCrestController.previewId);
			WinMgr.MakePixelPerfectTimesPercent(crestSprite, 2);
		};


		UIEventListener.Get(leftTypeButton).onClick += (go) =>
		{
			// Wraps downward: from 0 (PUBLIC) a left click goes to 2 (CLOSED). The right handler
			// wraps from 2 back to 0.
			typeIndex = typeIndex <= 0 ? ALLIANCE_TYPES.Length - 1 : typeIndex - 1;
			typeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_type_" + ALLIANCE_TYPES[typeIndex].ToLower());
		};
		
		UIEventListener.Get(rightTypeButton).onClick += (go) =>
		{
			typeIndex = typeIndex >= ALLIANCE_TYPES.Length - 1 ? 0 : typeIndex + 1;
			typeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_type_" + ALLIANCE_TYPES[typeIndex].ToLower());
		};
		
		UIEventListener.Get(leftReqButton).onClick += (go) =>
		{
			// From 0 a left click jumps to MaxRatingReq, and from 300 it goes to 200. Right clicks
			// at or above the maximum wrap to 0.
			ratingReq = ratingReq <= 0 ? GlobalVars.MaxRatingReq : ratingReq - 100;
            reqLabel.text = NumericFormatter.ToDelimitedString(ratingReq);
		};
		
		UIEventListener.Get(rightReqButton).onClick += (go) =>
		{
			ratingReq = ratingReq >= GlobalVars.MaxRatingReq ? 0 : ratingReq + 100;
            reqLabel.text = NumericFormatter.ToDelimitedString(ratingReq);
		};
		
		UIEventListener.Get(createButton).onClick += (go) =>
		{
            // A valid name goes on to the full field check. A non-blank, non-placeholder name that
            // fails the forbidden-key check gets the "have invalid name" message, and anything
            // else gets the generic one.
            if (ValidateName())
            {
                if (!ValidateCreat())
                {
                    GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_imperfect_information"));
                    return;
                }

                // Ignores clicks closer than 2 apart by Main.getTime. An accepted click stamps the
                // time even if CreateAlliance then refuses it.
                if (m_lastCreateButtonClick + 2 < Main.getTime())
                {
                    m_lastCreateButtonClick = Main.getTime();
                    int goldTotal = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD);
                    // A non-leader short of gold gets a buy popup for the difference, with
                    // CreateAlliance as its callback. For example, a cost of 500 with 320 gold
                    // asks for 180.
                    if (goldTotal < GlobalVars.CreateAllianceCost && Main.GetInstance().pm.GetAllianceRank() != AllianceRank.LEADER)
                    {
                        WinMgr.GetInstance().ShowResourceBuyPopup(GlobalVars.CreateAllianceCost - goldTotal, TagEnum.GOLD, "alliance", "create_alliance", 1, CreateAlliance);
                    }
                    else
                    {
                        CreateAlliance();
                    }
                }
                else
                {
                    GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
                }


            }
            else if (CheckValidateName())
            {
                GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_have_invalid_name"));
            }
            else
            {
                GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_invalid_name"));
            }
		};
		
		UIEventListener.Get(languageButton).onClick += (go) =>
		{
            // The language list opens only when GlobalVars.UnlockLanguages is set; otherwise a
            // fixed English message is shown.
            if (GlobalVars.UnlockLanguages == false)
            {
                GlobalMessage.Add("Currently only English is supported");
                return;
            }
			InitLanguageScrollEntries();
			scrollPanel.SetActive(true);
		};
		
        UIEventListener.Get(languageCloseButton).onClick += (go) =>
        {

            scrollPanel.SetActive(false);
        };

        UIEventListener.Get(languageCheckBox).onClick += (go) =>
        {
            ToggleLangCheck();
        };

        // These placeholder strings are the ones the Validate methods compare against, so a field
        // left untouched counts as empty.
        mottoTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_motto_title");
		mottoLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_motto");
		
		nameTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_name_title");
		nameLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_name");

		descTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_desc_title");
		descLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_desc");

		crestTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_crest_title");
		crestButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_crest_button");
		
		createLabel.text = GlobalVars.CreateAllianceCost + UIMarkup.goldIcon;

		typeIndex = 0;
		typeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_type_" + ALLIANCE_TYPES[typeIndex].ToLower());
		typeTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_type_title");
	
		ratingReq = 0;
        reqLabel.text = NumericFormatter.ToDelimitedString(ratingReq);
		
        scrollPanel.SetActive(false);
        isCleanChecked = false;

        langTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_language_title");
        langFilterLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_language_filter");
        // The check box is hidden and the language button's collider is disabled, so neither
        // handler can fire from a tap while they stay that way.
        languageCheckBox.SetActive(false);
        languageButton.transform.GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Set after the first build, so later calls keep the existing buttons even if the language
	/// flags change.
	/// </summary>
	private bool m_init = false;
	public void InitLanguageScrollEntries()
	{
		if(!m_init)
		{
			// count also increments for skipped languages, so each button's name is the language's
			// position in LocMgr.instance.Languages. For example, the third language is named "2"
			// even if an earlier one was filtered out.
			int count = 0;
            foreach (string language in LocMgr.instance.Languages)
			{
				// filter out asian language if flag is set
				if (!GlobalVars.UnlockAsianLanguages && LocMgr.IsAsianLanguage(language))
				{
					count++;
					continue;
				}
										
				if (GlobalVars.isShipBuild && LocMgr.Is1337(language))
				{
					count++;
					continue;
				}
				
				GameObject newLanguageButton = NGUITools.AddChild(scrollGrid.gameObject, languageEntryButton);
				newLanguageButton.name = ""+count;
				UILabel label = newLanguageButton.transform.transform.FindChild("TitleLabel").GetComponent<UILabel>();
				label.text = LocMgr.instance.GetLanguageDisplayName(language);
				// The closure captures this button's label, so a tap copies its display name into
				// langLabel and closes the list.
				UIEventListener.Get(newLanguageButton).onClick += (go) =>
				{
					langLabel.text = label.text;
					scrollPanel.gameObject.SetActive(false);
				};
				newLanguageButton.SetActive(true);
				count++;		
			}
			// Asks the grid to lay out the newly added children.
			scrollGrid.repositionNow = true;
			m_init = true;
		}
	}

    private void OnEnable()
    {
        UpdateUI();
    }

	private void PendingRequestTimeCheck()
	{
		// The pending flag clears itself once MINOR_REQUEST_TIMEOUT_TIME has passed since
		// StartPendingRequest.
		if (m_pendingRequest && m_lastPendingRequest + GlobalVars.MINOR_REQUEST_TIMEOUT_TIME < Main.getTime())
		{
			FinishPendingRequest();
		}
	}	

	private bool m_pendingRequest = false;
	private double m_lastPendingRequest = 0;

	/// <summary>
	/// Resets the flag and swaps the create button back to its green sprite; the null check allows
	/// no sprite to be assigned.
	/// </summary>
	private void FinishPendingRequest ()
	{
		m_pendingRequest = false;
		//enable button - NGUI
		if(createButtonSprite!=null)
		{
			createButtonSprite.spriteName="ButtonGreen";
		}
	}

	/// <summary>
	/// Records the start time that PendingRequestTimeCheck measures against and shows the dead
	/// sprite as the disabled look.
	/// </summary>
	private void StartPendingRequest ()
	{
		m_pendingRequest = true;
		m_lastPendingRequest = Main.getTime();
		//disable button - NGUI
		if(createButtonSprite!=null)
		{
			createButtonSprite.spriteName="ButtonDEAD";
		}
	}
   
    public SelectCrestController selectCrestController;

    public void UpdateCrestSprite(string sPrite)
    {
        crestSprite.SetUISpriteNameUsingXmlId(sPrite);
    }

	/// <summary>
	/// Runs on every enable, so the cost colour and the leader's fields refresh each time the
	/// window opens.
	/// </summary>
	public void UpdateUI()
	{
		PendingRequestTimeCheck();

		// For non-leaders, the cost is shown in error colour while gold is below
		// GlobalVars.CreateAllianceCost.
		if (Main.GetInstance().pm.GetAllianceRank() != AllianceRank.LEADER)
		{
			if (Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD) < GlobalVars.CreateAllianceCost)
			{
				createLabel.text = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(GlobalVars.CreateAllianceCost) + UIMarkup.endMarkup + UIMarkup.goldIcon;
			}
			else
			{
				createLabel.text = NumericFormatter.ToDelimitedString(GlobalVars.CreateAllianceCost) + UIMarkup.goldIcon;
			}
			langLabel.text = Util.UnicodeUnEscape(LocMgr.instance.GetLanguageDisplayName(LocMgr.instance.Language));
		}
		else
        {
			// For leaders, the button reads as an update. The stored alliance text is fully
			// unescaped for display and used both as label text and as input defaults.
			createLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("app_update_action");
       
			Clan2 alliance = Main.GetInstance().pm.Alliance;
			if (alliance != null)
            {
				
				nameLabel.text = Util.TotallyUnEscape(alliance.clanName);
				mottoLabel.text = Util.TotallyUnEscape(alliance.motto);
				descLabel.text = Util.TotallyUnEscape(alliance.description);
				nameInput.defaultText = Util.TotallyUnEscape(alliance.clanName);
				mottoInput.defaultText = Util.TotallyUnEscape(alliance.motto);
                descInput.defaultText = Util.TotallyUnEscape(alliance.description);
                // Maps the stored privacy string back to an index. If nothing matches, typeIndex
                // keeps its previous value.
                for(int i=0 ; i< ALLIANCE_TYPES.Length; i ++)
                {
                    if(ALLIANCE_TYPES[i] == alliance.privacy)
                    {
                        typeIndex = i;
                        break;
                    }
                }

				selectCrestController.SetPreview( Main.GetInstance().pm.GetAllianceCrestSprite(), Main.GetInstance().pm.GetAllianceCrest());
                UpdateCrestSprite(Main.GetInstance().pm.GetAllianceCrestSprite());

				typeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_type_" + ALLIANCE_TYPES[typeIndex].ToLower());

				ratingReq = alliance.ratingRequirement;
				reqLabel.text = NumericFormatter.ToDelimitedString(ratingReq);
				langLabel.text = Util.UnicodeUnEscape(alliance.language);
            }
			// Runs after the block above, so langLabel ends up showing the current game language's
			// display name.
			langLabel.text = Util.UnicodeUnEscape(LocMgr.instance.GetLanguageDisplayName(LocMgr.instance.Language));
		}
	}

    /// <summary>
    /// Flips isCleanChecked and plays the checkmark tween forward to show it or in reverse to hide
    /// it.
    /// </summary>
    public void ToggleLangCheck()
    {
        if (isCleanChecked)
        {
			languageCheckBox.transform.FindChild("checkSprite").GetComponent<TweenScale>().PlayReverse();
            isCleanChecked = false;
        }
        else
        {
			languageCheckBox.transform.FindChild("checkSprite").GetComponent<TweenScale>().PlayForward();
            isCleanChecked = true;
        }
    }

    private bool ValidateDesc()
    {
        // Valid when the text is non-blank after trimming and differs from the localized
        // placeholder.
        return !String.IsNullOrEmpty(descLabel.text) && descLabel.text.Trim().Length > 0 && descLabel.text != Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_desc");
    }

    private bool ValidateMotto()
    {
        return !String.IsNullOrEmpty(mottoLabel.text) && mottoLabel.text.Trim().Length > 0 && mottoLabel.text != Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_motto");
    }

    private bool ValidateName()
	{
		// Besides the blank and placeholder tests, requires a non-empty result from the
		// forbidden-key check in enterName mode.
		return !String.IsNullOrEmpty(nameLabel.text) && nameLabel.text.Trim().Length > 0 && nameLabel.text != Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_name") &&
            ForbiddenKey.CheckWords.instance.ProcessForbiddenKeys(nameLabel.text, ForbiddenKey.FbdKey.enterName, ProcessType.getCheckResult) != string.Empty;
	}

    /// <summary>
    /// True only when the name passes the blank and placeholder tests but the forbidden-key check
    /// returns empty. The create handler uses it to pick which error message to show.
    /// </summary>
    private bool CheckValidateName()
    {
        
        if (!String.IsNullOrEmpty(nameLabel.text) && nameLabel.text.Trim().Length > 0 && nameLabel.text != Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_name"))
        {
            return ForbiddenKey.CheckWords.instance.ProcessForbiddenKeys(nameLabel.text, ForbiddenKey.FbdKey.enterName, ProcessType.getCheckResult)  == string.Empty;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// All three must pass, so creating or updating also requires a motto and a description.
    /// </summary>
    private bool ValidateCreat()
    {
        return ValidateDesc() && ValidateMotto() && ValidateName();
    }

}
