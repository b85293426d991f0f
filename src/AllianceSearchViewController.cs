/*
 * Runs an alliance search panel. Init hides the template slot, wires the input submit, search
 * button and checkbox to handlers, and fills the localized labels. UpdateUI sends the typed text
 * and the clean-language flag to the server, then builds one slot per returned clan from the
 * template. A search is refused within two seconds of the previous one, or while a request is
 * still pending. The pending flag and the searching indicator are set before the server call and
 * cleared in its callback, or by PendingRequestTimeCheck once the minor request timeout has
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceSearchViewController : MonoBehaviour
{
public GameObject searchAlliancesSlotContainer;
public GameObject allianceSlot;
public UILabel searchLabel;
public UIInput searchInput;
public UILabel resultsLabel;
public UILabel noResultsLabel;
public GameObject searchButton;
public UILabel searchButtonLabel;
public GameObject cleanLanguageCheckbox;
public GameObject checkboxSprite;
public UILabel cleanLanguageLabel;
/// <summary>
/// Text of the most recent search, reused in the server callback to format the result labels.
/// </summary>
private string m_lastSearch = "";
private double m_lastSearchTime;
public GameObject searchingObject;
public UILabel searchingLabel;
private bool m_pendingRequest;
private double m_lastPendingRequest;

private void ClearSlots()
{
    // Counts down from the last child, so removing a child does not shift the indices still to be
    // visited.
    for(int i = searchAlliancesSlotContainer.transform.childCount-1; i >= 0; --i)
        NGUITools.Destroy(searchAlliancesSlotContainer.transform.GetChild(i).gameObject);
}

private void FinishPendingRequest()
{
    m_pendingRequest = false;
    if(searchingObject != null)
        searchingObject.SetActive(false);
}

public void HideInfoWins()
{
    for(int i = 0; i < searchAlliancesSlotContainer.transform.childCount; ++i)
        searchAlliancesSlotContainer.transform.GetChild(i).gameObject.GetComponent<AllianceSlotController>().HideInfoWin();
}

public void Init()
{
    searchLabel.trueTypeFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
    // The template slot is moved under this object and hidden; UpdateUI clones it for each result.
    Util.Parent(allianceSlot.gameObject, gameObject);
    NGUITools.SetActive(allianceSlot, false);

    searchInput.onSubmit.Add(new EventDelegate(() =>
    {
        if(searchLabel.text.Length > 0) 
        {
            DBG.AddEventHistory("search_updateui");
            UpdateUI();
        }
    }));
    UIEventListener.Get(searchButton).onClick += (go) => { UpdateUI(); };
    UIEventListener.Get(cleanLanguageCheckbox).onClick = (go) => { ToggleCleanLanguage();};

    resultsLabel.text = "";
    searchLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_search_prompt");
    cleanLanguageLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_clean_language");
    if(searchingLabel != null)
        searchingLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_searching");
    searchButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_search_tab");
    // The checkbox is hidden, but UpdateUI still reads the clean flag from checkboxSprite's active
    // state.
    cleanLanguageCheckbox.SetActive(false);
}

private void PendingRequestTimeCheck()
{
    // Clears a request older than the timeout, so a callback that never arrives cannot block
    // searching for good.
    if(m_pendingRequest && m_lastPendingRequest + GlobalVars.MINOR_REQUEST_TIMEOUT_TIME < Main.getTime()) {
        FinishPendingRequest();
    }
}

private void StartPendingRequest()
{
    m_pendingRequest = true;
    m_lastPendingRequest = Main.getTime();
    if(searchingObject != null)
        searchingObject.SetActive(true);
}

private void ToggleCleanLanguage()
{
    checkboxSprite.SetActive(!checkboxSprite.activeSelf);
}

public void UpdateUI()
{
    PendingRequestTimeCheck();
    if(searchLabel.text != null && searchLabel.text != "")
    {
        // Example: if the last search was at 100.0, a request at 101.5 is refused because 102.0 >
        // 101.5, while one at 102.5 goes through.
        if(m_lastSearchTime + 2 > Main.getTime()){
            GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
            return;
        }


        // The timestamp is recorded before the pending check, so a search refused because of a
        // pending request still restarts the two-second cooldown.
        m_lastSearch = searchLabel.text;
        m_lastSearchTime = Main.getTime();

        ClearSlots();

        GetAlliancesListTELRILIOParameters telrilio = new GetAlliancesListTELRILIOParameters();
        telrilio.SetSearch(m_lastSearch);
        telrilio.SetClean(checkboxSprite.activeSelf);

        if(m_pendingRequest) {
            GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
            return;
        }

        StartPendingRequest();
        Main.GetInstance().GetServer().GetAlliancesList(telrilio, (List<Clan2> clans) =>
        {
            if(clans != null)
            {
                foreach(Clan2 clan in clans)
                {
                    GameObject newSlot = NGUITools.AddChild(searchAlliancesSlotContainer, allianceSlot);
                    newSlot.name = clan.clanName;
                    newSlot.GetComponent<AllianceSlotController>().Init(clan);
                    NGUITools.SetActive(newSlot, true);
                    // The grid reposition and scroll reset are requested after each added slot.
                    searchAlliancesSlotContainer.GetComponent<UIGrid>().repositionNow = true;
                    searchAlliancesSlotContainer.GetComponent<UIScrollView>().ResetPosition();
                }

                // If the server returns an empty list, no slots are added and the no-results
                // message is shown instead.
                if(searchAlliancesSlotContainer.gameObject.transform.childCount == 0)
                {
                    noResultsLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_no_search_results"), Util.EmojiFilter(Util.ProfanityFilter(m_lastSearch)));
                }
                else
                {
                    noResultsLabel.text = "";
                }
                resultsLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_search_results"), Util.EmojiFilter(Util.ProfanityFilter(m_lastSearch)));
            }
            else
            {
                // Should not happen
                GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
            }
            // Runs for both a null and a non-null result, so the searching indicator is always
            // cleared once the callback arrives.
            FinishPendingRequest();
        });
    }
}
}
