/*
 * Drives a friend-search panel: Init wires the search input and the search, Facebook and Twitter
 * button objects, and UpdateUI runs the search step. Submitting text, or any submit or edit that
 * leaves the label empty or showing the prompt, posts the Google Play suggestion message and
 * empties the result container. UpdateUI gates a new search behind a 2-second cooldown, a
 * duplicate-text check and a pending-request flag. It then clears the results, marks a request
 * pending and escapes the label text. That flag is shared with PendingRequestTimeCheck, which
 * drops it after a timeout.
 */
using UnityEngine;

public class AllianceFriendsViewController : MonoBehaviour
{
	public GameObject searchFriendsSlotContainer;
	public GameObject friendSlot;
	public UILabel searchLabel;
	public UIInput searchInput;
	public UILabel resultsLabel;
	public UILabel noResultsLabel;

	public GameObject searchButton;

	public UILabel facebookSuggestionLabel;
	public UILabel facebookButtonLabel;
	public GameObject facebookButton;
	/// <summary>
	/// Time of the last accepted Facebook click; rejected clicks leave it unchanged, so spamming
	/// does not extend the 2-second wait.
	/// </summary>
	private double m_lastClickedFBButton;

	public UILabel twitterButtonLabel;
	public GameObject twitterButton;

	private string m_lastSearch = string.Empty;
	private double m_lastSearchTime;

	// Pending request
	public GameObject searchingObject;
	public UILabel searchingLabel;
	/// <summary>
	/// Set by StartPendingRequest and cleared by FinishPendingRequest, either on completion or by
	/// the timeout check in UpdateUI.
	/// </summary>
	private bool m_pendingRequest;
	private double m_lastPendingRequest;

	private void ClearSlots()
	{
		// Counting down keeps the remaining child indices valid even if the destroy call detaches
		// each child at once.
		for (int i = searchFriendsSlotContainer.transform.childCount - 1; i >= 0; i--)
		{
			NGUITools.Destroy(searchFriendsSlotContainer.transform.GetChild(i).gameObject);
		}
	}

	private void FinishPendingRequest()
	{
		m_pendingRequest = false;
		if (searchingObject != null)
		{
			searchingObject.SetActive(false);
		}
	}

	public void HideInfoWins()
	{
		for (int i = 0; i < searchFriendsSlotContainer.transform.childCount; i++)
		{
			// Every child of the container is expected to carry an AllianceSlotController;
			// GetComponent on one without it returns null and this call throws.
			searchFriendsSlotContainer.transform.GetChild(i).gameObject.GetComponent<AllianceSlotController>().HideInfoWin();
		}
	}

	public void Init()
	{
		searchLabel.trueTypeFont = Resources.GetBuiltinResource<Font>("Arial.ttf");

		// ClearSlots only destroys children of searchFriendsSlotContainer, and friendSlot now sits
		// under this object instead.
		Util.Parent(friendSlot.gameObject, gameObject);
		NGUITools.SetActive(friendSlot, false);

		// Submit passes true and every edit passes false, so SearchDelegateMethod can tell an
		// explicit search from typing.
		searchInput.onSubmit.Add(new EventDelegate(() =>
		                                           {
			SearchDelegateMethod(true);
		}));

		searchInput.onChange.Add(new EventDelegate(() =>
		                                           {
			SearchDelegateMethod(false);
		}));

		UIEventListener.Get(searchButton).onClick += (GameObject go) =>
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_googleplay_suggestion"));
			ClearSlots();
		};

		UIEventListener.Get(facebookButton).onClick += (GameObject go) =>
		{
			double time = Main.getTime();
			// Example: last accepted click at 10.0 and a click at 11.5 gives 12.0 < 11.5, false,
			// so the cooldown message shows; a click at 12.5 is accepted and stored.
			if (m_lastClickedFBButton + 2d < time)
			{
				m_lastClickedFBButton = time;
			}
			else
			{
				GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
			}
		};

		searchLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_friend_search_prompt");
		facebookSuggestionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_facebook_suggestion");
		facebookButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_facebook_suggestion");
		// The searching label and indicator object are optional, so both are null-checked wherever
		// they are touched.
		if (searchingLabel != null)
		{
			searchingLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_searching");
		}
	}

	private void PendingRequestTimeCheck()
	{
		// In case the response never happens
		if (m_pendingRequest && m_lastPendingRequest + GlobalVars.MINOR_REQUEST_TIMEOUT_TIME < Main.getTime())
		{
			FinishPendingRequest();
		}
	}

	private void SearchDelegateMethod(bool requestingSearch)
	{
		// The check reads searchLabel, not the input's value. Typing other text does nothing here;
		// a submit with text, or any call while the label is empty or equals the prompt, shows the
		// suggestion.
		if ((requestingSearch && searchLabel.text.Length > 0) ||
		    (searchLabel.text == Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_friend_search_prompt") ||
		     string.IsNullOrEmpty(searchLabel.text)))
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_googleplay_suggestion"));
			ClearSlots();
		}
	}

	private void StartPendingRequest()
	{
		m_pendingRequest = true;
		m_lastPendingRequest = Main.getTime();
		if (searchingObject != null)
		{
			searchingObject.SetActive(true);
		}
	}

	public void SwitchToTab()
	{
		ClearSlots();
	}

	public void UpdateUI(bool bypass = false)
	{
		PendingRequestTimeCheck();

		// Runs when forced by bypass, or when the label has text that differs from the last
		// search.
		if (bypass || 
		    (! string.IsNullOrEmpty(searchLabel.text)
		     // Prevent duplicate searches
		     && m_lastSearch != searchLabel.text))
		{
			// Example: last search at 100.0 and a call at 101.5 gives 102.0 > 101.5, so the call
			// is rejected. The timestamp is written before the pending check, so a call rejected
			// for a pending request still restarts the 2-second window.
			if (m_lastSearchTime + 2d > Main.getTime())
			{
				GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
				return;
			}
			m_lastSearchTime = Main.getTime();

			// Pending request?
			if (! bypass && m_pendingRequest)
			{
				GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
				return;
			}

			m_lastSearch = searchLabel.text;
			if (bypass)
			{
				// With bypass the stored text is nulled, so the next normal call with the same
				// text is not taken as a duplicate.
				m_lastSearch = null;
			}
			ClearSlots();
			
			StartPendingRequest();
			
			// The text is escaped as a string value first, then Unicode-escaped.
			string nameOrDomain = Util.UnicodeEscape(Util.EscapeStringValue(searchLabel.text));
		}
	}
}
