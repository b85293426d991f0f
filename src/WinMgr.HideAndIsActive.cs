/// <summary>
/// Handles showing and hiding windows. 
/// </summary>
using System.Security.Cryptography;
using UnityEngine;

public partial class WinMgr : MonoBehaviour
{	
	/// <summary>
	/// Each method below first reads its own static field of this kind and, when it is non-null,
	/// calls it with this and returns at once, so its C# body never runs. The fields are static, so
	/// one assignment changes the behaviour for every WinMgr instance. Fields of this delegate type
	/// go with the void methods, which pass only this.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideEventWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideFTUEDropTroops;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideFTUEDropTroopsOnePoint;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideFTUEDeployHeroWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideHudWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideInfoWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideInfoWinTradeItem;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideLAYPWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideLeaderboard;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideLeagueBonusWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideLibraryWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideLinkDeviceWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideMarket;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideMarketAndCancelPurchases;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideMercWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideNationInfoWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideNationSelect;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePickNameWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePlayerInfoWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePopups;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePopupWins;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideProfileWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePurchaseCrowns;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePurchaseResources;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideQuestWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideReplayHud;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideReplayResultWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideResearchComplete;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideResearchTroopsWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideRetrainArmyWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideSavingAnimation;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWifiAnimation;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideSettingsWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideSpecialDeal;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTalkingHeadsWins;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTradeWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTradeWinInfoBoxes;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTrainGeneral;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTrainingCurrentFood;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTrainingCurrentOil;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTrainNavWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTrainSpells;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideTrainTroops;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideUnitTestWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideUpgradeWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideUseWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideVaultWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWonderReplaceWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWar;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarChooseParticipants;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarDonateTroopsWin;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarHud;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarInfo;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarPlans;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarPostScreen;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarReport;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideWorldWarWins;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_IncrementUnseenClanMessageCount;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init;
	/// <summary>
	/// Fields of this delegate type go with the bool query methods. When one is set, its return
	/// value replaces the C# check entirely.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsAFKWinActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsAttackHistoryWinInit;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsBattlePrepWinActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsChatOpen;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsMarketOpen;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsActivityOpen;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsBlackMarketOpen;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsEventWinReady;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInWorldWar;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsLoadingGlobeWinActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsLoadingWinActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsNationSelectActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsPopupUp;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsRetrainArmyWinActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsTrainNavWinActive;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsUpgradeActive;
	/// <summary>
	/// Hides the event window with the animated hide, but only when m_eventWin is already set. If
	/// it is null the call does nothing.
	/// </summary>
	public void HideEventWin()
	{
		if(__Hitfix0_HideEventWin != null) { __Hitfix0_HideEventWin(this); return; }
	
		// The null test reads the m_ field directly, while the hide goes through eventWin. The
		// hide runs only when the field already holds a window.
		if ( m_eventWin != null )
		{
            SetActiveAnimated(eventWin.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// Hides the hand window used for dropping troops when m_ftueHandWin is set. It passes the
	/// object itself to SetActiveAnimated rather than a gameObject.
	/// </summary>
	public void HideFTUEDropTroops()
	{
		if(__Hitfix0_HideFTUEDropTroops != null) { __Hitfix0_HideFTUEDropTroops(this); return; }
	
		if ( m_ftueHandWin != null )
		{
            SetActiveAnimated(ftueHandWin, false);
		}
	}
	
	
	/// <summary>
	/// Same as HideFTUEDropTroops, but for the one-point hand window held in m_ftueHandWinOnePoint.
	/// </summary>
	public void HideFTUEDropTroopsOnePoint()
	{
		if(__Hitfix0_HideFTUEDropTroopsOnePoint != null) { __Hitfix0_HideFTUEDropTroopsOnePoint(this); return; }
	
		if ( m_ftueHandWinOnePoint != null )
		{
            SetActiveAnimated(ftueHandWinOnePoint, false);
		}
	}
	
	
	public void HideFTUEDeployHeroWin()
	{
		if(__Hitfix0_HideFTUEDeployHeroWin != null) { __Hitfix0_HideFTUEDeployHeroWin(this); return; }
	
		if ( m_ftueDeployHeroWin != null )
		{
            SetActiveAnimated(ftueDeployHeroWin, false);
		}
	}
	
	
	/// <summary>
	/// Unlike most hides here, this one has no null check and no animation. It deactivates the HUD
	/// immediately and then clears its detail windows.
	/// </summary>
	public void HideHudWin()
	{
		if(__Hitfix0_HideHudWin != null) { __Hitfix0_HideHudWin(this); return; }
	
        hudWin.gameObject.SetActive(false);
        // Clearing runs after deactivation, so detail windows from this session are discarded
        // rather than kept for the next ShowHudWin.
        hudWin.ClearDetailWins();
    }
	
	
	/// <summary>
	/// The info window and the trade-item info window below are hidden the same way, each only when
	/// its m_ field is set.
	/// </summary>
	public void HideInfoWin()
	{
		if(__Hitfix0_HideInfoWin != null) { __Hitfix0_HideInfoWin(this); return; }
	
		if ( m_infoWin != null )
			SetActiveAnimated(infoWin.gameObject, false);
	}
	
	
	public void HideInfoWinTradeItem()
	{
		if(__Hitfix0_HideInfoWinTradeItem != null) { __Hitfix0_HideInfoWinTradeItem(this); return; }
	
		if ( m_infoWinTradeItem != null )
			SetActiveAnimated(infoWinTradeItem.gameObject, false);
	}
	
	
	/// <summary>
	/// Hides the LAYP window with no null check, so laypWin must resolve to a window.
	/// </summary>
	public void HideLAYPWin()
	{
		if(__Hitfix0_HideLAYPWin != null) { __Hitfix0_HideLAYPWin(this); return; }
	
		SetActiveAnimated(laypWin.gameObject, false);
	}
	
	
	/// <summary>
	/// Animated hide of the leaderboard, skipped when m_leaderboardWin is null.
	/// </summary>
	public void HideLeaderboard()
	{
		if(__Hitfix0_HideLeaderboard != null) { __Hitfix0_HideLeaderboard(this); return; }
	
		if( m_leaderboardWin != null )
		{
            SetActiveAnimated(leaderboardWin.gameObject, false);
		}
	}
	
	
	public void HideLeagueBonusWin()
	{
		if(__Hitfix0_HideLeagueBonusWin != null) { __Hitfix0_HideLeagueBonusWin(this); return; }
	
		SetActiveAnimated(LeagueBonusWin.gameObject, false);
	}
	
	
	/// <summary>
	/// Main camera rendering is switched back on before the null check. Closing the library
	/// therefore restores rendering even when the window was never set.
	/// </summary>
	public void HideLibraryWin()
	{
		if(__Hitfix0_HideLibraryWin != null) { __Hitfix0_HideLibraryWin(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_libraryWin != null )
		{
            SetActiveAnimated(libraryWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Hides the link-device window and then calls Reset on it. The reset comes after the hide, and
	/// both are skipped when m_linkDeviceWin is null.
	/// </summary>
	public void HideLinkDeviceWin()
	{
		if(__Hitfix0_HideLinkDeviceWin != null) { __Hitfix0_HideLinkDeviceWin(this); return; }
	
		if( m_linkDeviceWin != null )
		{
            SetActiveAnimated(linkDeviceWin.gameObject, false);
			linkDeviceWin.Reset();
        }
	}
	
	
	/// <summary>
	/// Before hiding the market, the HUD market badge is refreshed. It shows the market's
	/// notification total when any tab notification is active, and is hidden otherwise.
	/// </summary>
	public void HideMarket()
	{
		if(__Hitfix0_HideMarket != null) { __Hitfix0_HideMarket(this); return; }
	
        if(Main.GetInstance().pm.AnyTabNotificationActive())
        {
            // SetActive is called only when the panel is inactive, so an already visible badge is
            // left alone. The label text is updated either way.
            if (!hudWin.marketNotifPanel.activeSelf)
                hudWin.marketNotifPanel.SetActive(true);
            // The badge number comes from the market window's own total, read through the
            // singleton instead of this.
            hudWin.marketNotifLabel.text = WinMgr.GetInstance().marketWin.GetNotifPanelTotal().ToString();
        }
        else
        {
            hudWin.marketNotifPanel.SetActive(false);
        }
		// Camera rendering is restored and isMarketShown is cleared. IsMarketOpen then reports
		// false after this method runs.
		Main.GetInstance().SetMainCameraRender(true);

        SetActiveAnimated(marketWin.gameObject, false);
        isMarketShown = false;
    }
	
	
	/// <summary>
	/// An alternative close path for the market. It hides the window, cancels any pending purchase
	/// on its item purchaser and clears isMarketShown.
	/// </summary>
	public void HideMarketAndCancelPurchases()
	{
		if(__Hitfix0_HideMarketAndCancelPurchases != null) { __Hitfix0_HideMarketAndCancelPurchases(this); return; }
	
	    // Unlike HideMarket, this checks m_marketWin and leaves the HUD badge and camera
	    // untouched. If the field is null, isMarketShown keeps its value.
	    if(m_marketWin != null)
	    {
            SetActiveAnimated(marketWin.gameObject, false);
	        marketWin.itemPurchaser.CancelPurchase();
            isMarketShown = false;
        }
    }
	
	
	/// <summary>
	/// Restores camera rendering, then delegates the hide to the mercenary window's own Hide method
	/// instead of SetActiveAnimated.
	/// </summary>
	public void HideMercWin()
	{
		if(__Hitfix0_HideMercWin != null) { __Hitfix0_HideMercWin(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_mercWin != null )
		{
			mercWin.Hide();
		}
	}
	
	
	/// <summary>
	/// Hides the nation info window with no null check.
	/// </summary>
	public void HideNationInfoWin()
	{
		if(__Hitfix0_HideNationInfoWin != null) { __Hitfix0_HideNationInfoWin(this); return; }
	
		SetActiveAnimated(nationInfoWin.gameObject, false);
	}
	
	
	/// <summary>
	/// Clears revolutionWindowActive before hiding, which makes IsNationSelectActive return false.
	/// There is no null check on nationSelectWin.
	/// </summary>
	public void HideNationSelect()
	{
		if(__Hitfix0_HideNationSelect != null) { __Hitfix0_HideNationSelect(this); return; }
	
		revolutionWindowActive = false;
        SetActiveAnimated(nationSelectWin.gameObject, false);
	}
	
	
	/// <summary>
	/// Delegates to the pick-name window's own Hide, and only when m_pickNameWin is set.
	/// </summary>
	public void HidePickNameWin()
	{
		if(__Hitfix0_HidePickNameWin != null) { __Hitfix0_HidePickNameWin(this); return; }
	
		if( m_pickNameWin != null )
		{
			pickNameWin.Hide();
		}
	}
	
	
	public void HidePlayerInfoWin()
	{
		if(__Hitfix0_HidePlayerInfoWin != null) { __Hitfix0_HidePlayerInfoWin(this); return; }
	
		if( m_playerInfoWin != null )
		{
            SetActiveAnimated(playerInfoWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Closes every ok/cancel and ok/close popup. There are no null checks and the
	/// world-initialization flag is ignored, unlike HidePopupWins.
	/// </summary>
	public void HidePopups()
	{
		if(__Hitfix0_HidePopups != null) { __Hitfix0_HidePopups(this); return; }
	
        okCancelWin.CloseAll();
        okCloseWin.CloseAll();
    }
	
	
	/// <summary>
	/// Closes the ok/close, ok/cancel and confirm popups, each only if created. The whole step is
	/// skipped while GlobalVars.isInWorldInitialization is true.
	/// </summary>
	private void HidePopupWins()
	{
		if(__Hitfix0_HidePopupWins != null) { __Hitfix0_HidePopupWins(this); return; }
	
		if (!GlobalVars.isInWorldInitialization)
			{
				if( m_okCloseWin != null )
				{
					okCloseWin.CloseAll();
				}

				if( m_okCancelWin != null )
				{
					okCancelWin.CloseAll();
				}

				if( m_confirmWin != null )
				{
					confirmWin.CloseAll();
				}
			}
	}

	
	/// <summary>
	/// Hides the profile window through the ProfileWin accessor, without a null check.
	/// </summary>
	public void HideProfileWin()
	{
		if(__Hitfix0_HideProfileWin != null) { __Hitfix0_HideProfileWin(this); return; }
	
        SetActiveAnimated(ProfileWin.gameObject, false);
	}
	
	
	/// <summary>
	/// Restores camera rendering and records a close_packages analytics step. Both happen even when
	/// the crown purchase window was never set.
	/// </summary>
	public void HidePurchaseCrowns()
	{
		if(__Hitfix0_HidePurchaseCrowns != null) { __Hitfix0_HidePurchaseCrowns(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		Analytics.GetEvent<PaymentEvent>().Step("close_packages");

		if( m_purchaseCrownWin != null )
		{
            SetActiveAnimated(purchaseCrownWin.gameObject, false);
            // After the animated hide, FreeMemoryIfClose receives the field by ref. This lets it
            // change m_purchaseCrownWin itself.
            FreeMemoryIfClose<CrownPurchaseWinController>(ref m_purchaseCrownWin);
        }
	}
	
	
	/// <summary>
	/// When the resource purchase window exists, its OnComplete callback, if any, runs before the
	/// window is hidden. The callback therefore sees the window still active.
	/// </summary>
	public void HidePurchaseResources()
	{
		if(__Hitfix0_HidePurchaseResources != null) { __Hitfix0_HidePurchaseResources(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_resourcePurchaseWin != null )
		{
			if (resourcePurchaseWin.OnComplete != null)
				resourcePurchaseWin.OnComplete();

            SetActiveAnimated(resourcePurchaseWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// The quest window closes only if it exists and its CanClose returns true. Otherwise nothing
	/// changes, including laypWin.HideQuestEntry.
	/// </summary>
	public void HideQuestWin()
	{
		if(__Hitfix0_HideQuestWin != null) { __Hitfix0_HideQuestWin(this); return; }
	
	    if (m_questWin != null && questWin.CanClose())
	    {
	        // HideQuestEntry is reset to false only on a successful close.
	        laypWin.HideQuestEntry = false;
            SetActiveAnimated(questWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Hides the replay HUD and also deactivates its play-speed button, pause button and speed-up
	/// label.
	/// </summary>
	public void HideReplayHud()
	{
		if(__Hitfix0_HideReplayHud != null) { __Hitfix0_HideReplayHud(this); return; }
	
		if( m_replayHud != null )
		{
            SetActiveAnimated(m_replayHud.gameObject, false);
			// These children get their own inactive state. Re-activating the HUD will not show
			// them again unless something re-enables them. FindChild returns null for a missing
			// child name, and the chained gameObject access would then throw.
			m_replayHud.transform.FindChild("playspeedButton").gameObject.SetActive ( false ); 
			replayHud.transform.FindChild("pauseButton").gameObject.SetActive ( false ); 
			m_replayHud.speedUpLabel.gameObject.SetActive ( false );
        }
	}
	
	
	/// <summary>
	/// Animated hide of the replay result window when m_replayResultWin is set.
	/// </summary>
	public void HideReplayResultWin()
	{
		if(__Hitfix0_HideReplayResultWin != null) { __Hitfix0_HideReplayResultWin(this); return; }
	
		if( m_replayResultWin != null )
		{
			SetActiveAnimated(m_replayResultWin.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// Animated hide of the research-complete window when its field is set.
	/// </summary>
	public void HideResearchComplete()
	{
		if(__Hitfix0_HideResearchComplete != null) { __Hitfix0_HideResearchComplete(this); return; }
	
		if( m_researchCompleteWin != null )
		{
			SetActiveAnimated(researchCompleteWin.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// Restores camera rendering, then hides the research window if present.
	/// </summary>
	public void HideResearchTroopsWin()
	{
		if(__Hitfix0_HideResearchTroopsWin != null) { __Hitfix0_HideResearchTroopsWin(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_researchWin != null )
		{
            SetActiveAnimated(researchWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Checks m_retrainArmyWin but hides through the RetrainArmyWin accessor.
	/// </summary>
	public void HideRetrainArmyWin()
	{
		if(__Hitfix0_HideRetrainArmyWin != null) { __Hitfix0_HideRetrainArmyWin(this); return; }
	
	    if (m_retrainArmyWin != null)
        {
            SetActiveAnimated(RetrainArmyWin.gameObject, false);
        }	
    }
	
	
	/// <summary>
	/// Acts only when the loading-snake window exists and is itself active. It then moves the
	/// window under UIRoot and deactivates it without animation.
	/// </summary>
	public void HideSavingAnimation()
	{
		if(__Hitfix0_HideSavingAnimation != null) { __Hitfix0_HideSavingAnimation(this); return; }
	
		if( m_loadingSnakeWin != null && loadingSnakeWin.gameObject.activeSelf)
		{
            // The move under UIRoot comes before deactivation, so the hidden window ends up under
            // UIRoot whatever parent it had while showing.
            Util.Parent(loadingSnakeWin.gameObject, GetInstance().UIRoot);
			loadingSnakeWin.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// The wifi animation is hidden only when it exists, is active and GlobalVars.IsMessageInQueue
	/// is false. While a message is queued, the animation stays up.
	/// </summary>
	public void HideWifiAnimation()
	{
		if(__Hitfix0_HideWifiAnimation != null) { __Hitfix0_HideWifiAnimation(this); return; }
	
		if( m_loadWifiWin != null  && m_loadWifiWin.gameObject.activeSelf && !GlobalVars.IsMessageInQueue )
		{
            Debug.Log("Hide wifi");
			m_loadWifiWin.gameObject.SetActive(false);
		}
    }
	
	
	/// <summary>
	/// Clears isSettingsShown and lets the settings window close its own panel. Both are skipped
	/// when m_settingsWin is null.
	/// </summary>
	public void HideSettingsWin()
	{
		if(__Hitfix0_HideSettingsWin != null) { __Hitfix0_HideSettingsWin(this); return; }
	
        if ( m_settingsWin != null )
        {
            isSettingsShown = false;
            settingsWin.ClosePanel();
        }
    }
	
	
	/// <summary>
	/// Animated hide of the special deal window when its field is set.
	/// </summary>
	public void HideSpecialDeal()
	{
		if(__Hitfix0_HideSpecialDeal != null) { __Hitfix0_HideSpecialDeal(this); return; }
	
		if( m_specialDealWin != null )
		{
            SetActiveAnimated(specialDealWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Six talking-head window variants are handled alike. Each one that has been created is hidden
	/// and has its continue button hidden too, and missing variants are skipped.
	/// </summary>
	public void HideTalkingHeadsWins()
	{
		if(__Hitfix0_HideTalkingHeadsWins != null) { __Hitfix0_HideTalkingHeadsWins(this); return; }
	
		if( m_talkingHeadsWin != null )
		{
			talkingHeadsWin.Hide();
			talkingHeadsWin.HideContinueButton();
		}
		if( m_talkingHeadsFlipWin != null )
		{
			talkingHeadsFlipWin.Hide();
			talkingHeadsFlipWin.HideContinueButton();
		}
		if( m_genghisTalkingHeadsWin != null )
		{
			m_genghisTalkingHeadsWin.Hide();
			m_genghisTalkingHeadsWin.HideContinueButton();
		}
		if( m_genghisTalkingHeadsFlipWin != null )
		{
			m_genghisTalkingHeadsFlipWin.Hide();
			m_genghisTalkingHeadsFlipWin.HideContinueButton();
		}
		if( m_talkingHeadsHelmetWin != null )
		{
			m_talkingHeadsHelmetWin.Hide();
			m_talkingHeadsHelmetWin.HideContinueButton();
		}
		if( m_talkingHeadsHelmetFlipWin != null )
		{
			m_talkingHeadsHelmetFlipWin.Hide();
			m_talkingHeadsHelmetFlipWin.HideContinueButton();
		}
	}
	
	
	/// <summary>
	/// Restores camera rendering, then hides the collections window through its own Hide if it
	/// exists.
	/// </summary>
	public void HideTradeWin()
	{
		if(__Hitfix0_HideTradeWin != null) { __Hitfix0_HideTradeWin(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_collectionsWin != null )
		{
			collectionsWin.Hide();
		}
	}
	
	
	/// <summary>
	/// Resets the collections window's info boxes without hiding the window. There is no null check
	/// on collectionsWin.
	/// </summary>
	public void HideTradeWinInfoBoxes()
	{
		if(__Hitfix0_HideTradeWinInfoBoxes != null) { __Hitfix0_HideTradeWinInfoBoxes(this); return; }
	
		collectionsWin.ResetInfoBoxes();
	}
	
	
	/// <summary>
	/// Train General, Train Spells and Train Troops close the same way. Each restores camera
	/// rendering, hides its window if present, and then hides both current-training containers on
	/// the train navigation window.
	/// </summary>
	public void HideTrainGeneral()
	{
		if(__Hitfix0_HideTrainGeneral != null) { __Hitfix0_HideTrainGeneral(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_trainGeneralWin != null )
		{
            SetActiveAnimated(trainGeneralWin.gameObject, false);
            HideTrainingCurrentFood();
            HideTrainingCurrentOil();
        }
	}
	
	
	/// <summary>
	/// Deactivates the food training container directly through trainNavWin, with no null check.
	/// </summary>
	public void HideTrainingCurrentFood()
	{
		if(__Hitfix0_HideTrainingCurrentFood != null) { __Hitfix0_HideTrainingCurrentFood(this); return; }
	
		trainNavWin.curFoodTrainingContainer.SetActive(false);
	}
	
	
	/// <summary>
	/// Same as HideTrainingCurrentFood, for the oil container.
	/// </summary>
	public void HideTrainingCurrentOil()
	{
		if(__Hitfix0_HideTrainingCurrentOil != null) { __Hitfix0_HideTrainingCurrentOil(this); return; }
	
		trainNavWin.curOilTrainingContainer.SetActive(false);
	}
	
	
	/// <summary>
	/// Animated hide of the train navigation window when m_trainNavWin is set.
	/// </summary>
	public void HideTrainNavWin()
	{
		if(__Hitfix0_HideTrainNavWin != null) { __Hitfix0_HideTrainNavWin(this); return; }
	
		if( m_trainNavWin != null )
		{
            SetActiveAnimated(trainNavWin.gameObject, false);
        }
	}
	
	
	public void HideTrainSpells()
	{
		if(__Hitfix0_HideTrainSpells != null) { __Hitfix0_HideTrainSpells(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_trainSpellsWin != null )
		{
            SetActiveAnimated(trainSpellsWin.gameObject, false);
            HideTrainingCurrentFood();
            HideTrainingCurrentOil();
        }
	}
	
	
	/// <summary>
	/// The current-training containers are hidden only when m_trainTroopsWin exists. If the troops
	/// window was never set, they keep their state.
	/// </summary>
	public void HideTrainTroops()
	{
		if(__Hitfix0_HideTrainTroops != null) { __Hitfix0_HideTrainTroops(this); return; }
	
        Main.GetInstance().SetMainCameraRender(true);
		if( m_trainTroopsWin != null )
		{
            SetActiveAnimated(trainTroopsWin.gameObject, false);
            HideTrainingCurrentFood();
            HideTrainingCurrentOil();
        }
	}

	
	/// <summary>
	/// Hides the unit test window with no null check.
	/// </summary>
	public void HideUnitTestWin()
	{
		if(__Hitfix0_HideUnitTestWin != null) { __Hitfix0_HideUnitTestWin(this); return; }
	
        SetActiveAnimated(unitTestWin.gameObject, false);
	}

	
	/// <summary>
	/// Animated hide of the upgrade window when m_upgradeWin is set. IsUpgradeActive reads the same
	/// window's activeSelf.
	/// </summary>
	public void HideUpgradeWin()
	{
		if(__Hitfix0_HideUpgradeWin != null) { __Hitfix0_HideUpgradeWin(this); return; }
	
		if( m_upgradeWin != null )
		{
            SetActiveAnimated(upgradeWin.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// Animated hide of the use window when its field is set.
	/// </summary>
	public void HideUseWin()
	{
		if(__Hitfix0_HideUseWin != null) { __Hitfix0_HideUseWin(this); return; }
	
		if( m_useWin != null )
		{
            SetActiveAnimated(useWin.gameObject, false);
		}
	}	
	
	
	/// <summary>
	/// Animated hide of the vault window when its field is set.
	/// </summary>
	public void HideVaultWin()
	{
		if(__Hitfix0_HideVaultWin != null) { __Hitfix0_HideVaultWin(this); return; }
	
		if( m_vaultWin != null )
		{
            SetActiveAnimated(vaultWin.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Checks m_wonderReplaceWin but hides through the WonderReplaceWin accessor.
	/// </summary>
	public void HideWonderReplaceWin()
	{
		if(__Hitfix0_HideWonderReplaceWin != null) { __Hitfix0_HideWonderReplaceWin(this); return; }
	
		if( m_wonderReplaceWin != null )
		{
            SetActiveAnimated(WonderReplaceWin.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// Leaves world war mode. It hides the world war window and its HUD, then each sub-window that
	/// exists, shows the normal HUD, restores camera rendering and clears m_inWorldWar. All of this
	/// happens only when m_worldWarWin is set. Otherwise m_inWorldWar keeps its value.
	/// </summary>
	public void HideWorldWar()
	{
		if(__Hitfix0_HideWorldWar != null) { __Hitfix0_HideWorldWar(this); return; }
	
		if( m_worldWarWin != null )
		{
            SetActiveAnimated(worldWarWin.gameObject, false);
            // The world war HUD is hidden without its own null check. Only m_worldWarWin guards
            // it.
            SetActiveAnimated(worldWarHud.gameObject, false);

            if ( m_worldWarReport != null )
			{
                SetActiveAnimated(worldWarReport.gameObject, false);
			}
			if( m_worldWarPostScreen != null )
			{
                SetActiveAnimated(worldWarPostScreen.gameObject, false);
			}
			if( m_worldWarDonateTroopsWin != null )
			{
                SetActiveAnimated(worldWarDonateTroopsWin.gameObject, false);
			}
			if( m_worldWarInfo != null )
			{
                SetActiveAnimated(worldWarInfo.gameObject, false);
			}
			
			if( m_worldWarPlansWin != null )
			{
                SetActiveAnimated(worldWarPlansWin.gameObject, false);
			}
			
			if( m_worldWarChooseParticipants != null )
			{
                SetActiveAnimated(worldWarChooseParticipants.gameObject, false);
			}

            // The normal HUD comes back only after every world war window has been told to hide.
            ShowHudWin();
            Main.GetInstance().SetMainCameraRender(true);

            // Clearing this flag makes IsInWorldWar return false.
            m_inWorldWar = false;
		}
	}
	
	
	/// <summary>
	/// Animated hide of the choose-participants window when its field is set.
	/// </summary>
	public void HideWorldWarChooseParticipants()
	{
		if(__Hitfix0_HideWorldWarChooseParticipants != null) { __Hitfix0_HideWorldWarChooseParticipants(this); return; }
	
		if( m_worldWarChooseParticipants != null )
		{
            SetActiveAnimated(worldWarChooseParticipants.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// Uses the donate-troops window's own Close rather than SetActiveAnimated.
	/// </summary>
	public void HideWorldWarDonateTroopsWin()
	{
		if(__Hitfix0_HideWorldWarDonateTroopsWin != null) { __Hitfix0_HideWorldWarDonateTroopsWin(this); return; }
	
		if( m_worldWarDonateTroopsWin != null )
		{
			worldWarDonateTroopsWin.Close();
		}
	}
	
	
	/// <summary>
	/// The guard here tests worldWarHud, not m_worldWarHud as IncrementUnseenClanMessageCount does.
	/// </summary>
	public void HideWorldWarHud()
	{
		if(__Hitfix0_HideWorldWarHud != null) { __Hitfix0_HideWorldWarHud(this); return; }
	
		if( worldWarHud != null )
		{
            SetActiveAnimated(worldWarHud.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// The info, plans, post screen and report hides that follow each apply the animated hide only
	/// when the matching m_ field is set.
	/// </summary>
	public void HideWorldWarInfo()
	{
		if(__Hitfix0_HideWorldWarInfo != null) { __Hitfix0_HideWorldWarInfo(this); return; }
	
		if( m_worldWarInfo != null )
		{
            SetActiveAnimated(worldWarInfo.gameObject, false);
		}
	}
	
	
	public void HideWorldWarPlans()
	{
		if(__Hitfix0_HideWorldWarPlans != null) { __Hitfix0_HideWorldWarPlans(this); return; }
	
		if( m_worldWarPlansWin != null )
		{
            SetActiveAnimated(worldWarPlansWin.gameObject, false);
		}
	}
	
	
	public void HideWorldWarPostScreen()
	{
		if(__Hitfix0_HideWorldWarPostScreen != null) { __Hitfix0_HideWorldWarPostScreen(this); return; }
	
		if( m_worldWarPostScreen != null )
		{
            SetActiveAnimated(worldWarPostScreen.gameObject, false);
		}
	}
	
	
	public void HideWorldWarReport()
	{
		if(__Hitfix0_HideWorldWarReport != null) { __Hitfix0_HideWorldWarReport(this); return; }
	
		if( m_worldWarReport != null )
		{
            SetActiveAnimated(worldWarReport.gameObject, false);
        }
	}
	
	
	/// <summary>
	/// Closes the world war sub-windows along with chat, battle prep, training, retrain windows and
	/// popups. It leaves the world war window, its HUD and m_inWorldWar untouched, unlike
	/// HideWorldWar.
	/// </summary>
	public void HideWorldWarWins()
	{
		if(__Hitfix0_HideWorldWarWins != null) { __Hitfix0_HideWorldWarWins(this); return; }
	
		HideWorldWarInfo();
        HideChatWin();
        HideWorldWarReport();
		HideWorldWarPostScreen();
		HideWorldWarPlans();
		HideWorldWarDonateTroopsWin();
		HideBattlePrepWin();
		HideTrainNavWin();
		HideTrainTroops();
		HideRetrainArmyWin();
		// HidePopups is used rather than HidePopupWins. Confirm windows stay open, and popups
		// close even during world initialization.
		HidePopups();
	}
	
	
	/// <summary>
	/// Increments the unseen clan message count on the LAYP window always, and on the world war HUD
	/// only if that HUD exists. Both counters move together while world war is loaded.
	/// </summary>
	public void IncrementUnseenClanMessageCount()
	{
		if(__Hitfix0_IncrementUnseenClanMessageCount != null) { __Hitfix0_IncrementUnseenClanMessageCount(this); return; }
	
		laypWin.IncrementUnseenClanMessageCount();
		if( m_worldWarHud != null )
		{
			worldWarHud.IncrementUnseenClanMessageCount();
		}
	}
	
	
	/// <summary>
	/// Deactivates the global and debug message windows when they exist and sets m_showAddButtons
	/// to true. It then routes DBG error output to DebugMessage.AddError and severe output to
	/// Popup.
	/// </summary>
	public void Init()
	{
		if(__Hitfix0_Init != null) { __Hitfix0_Init(this); return; }
	
		if( m_globalMessageWin != null )
		    Util.DisableGameObject(globalMessageWin);
		if( m_debugMessageWin != null )
			Util.DisableGameObject(debugMessageWin);

        m_showAddButtons = true;

        // The message windows are disabled before DBG is wired to them.
        DBG.SetErrorDisplay(new LoggerFunction(DebugMessage.AddError));
        DBG.SetSevereDisplay(new LoggerFunction(Popup));
    }
	
	
	/// <summary>
	/// True only when the AFK window exists and its own active flag is set. activeSelf ignores
	/// whether its parents are active.
	/// </summary>
	public bool IsAFKWinActive()
	{
		if(__Hitfix0_IsAFKWinActive != null) { return __Hitfix0_IsAFKWinActive(this); }
	
		return m_afkWin != null && m_afkWin.gameObject.activeSelf;
	}
	
	
	/// <summary>
	/// Reports only that the attack history window has been created, not whether it is showing.
	/// </summary>
	public bool IsAttackHistoryWinInit()
	{
		if(__Hitfix0_IsAttackHistoryWinInit != null) { return __Hitfix0_IsAttackHistoryWinInit(this); }
	
		return (m_attackHistoryWin != null);
	}
	
	
	public bool IsBattlePrepWinActive()
	{
		if(__Hitfix0_IsBattlePrepWinActive != null) { return __Hitfix0_IsBattlePrepWinActive(this); }
	
		return m_battlePrep != null && m_battlePrep.gameObject.activeSelf;
	}
	
	
	/// <summary>
	/// Returns a stored flag rather than inspecting the chat window.
	/// </summary>
	public bool IsChatOpen()
	{
		if(__Hitfix0_IsChatOpen != null) { return __Hitfix0_IsChatOpen(this); }
	
		return isChatShown;		
	}
	
	
	/// <summary>
	/// isMarketShown is cleared by HideMarket and by HideMarketAndCancelPurchases when the market
	/// exists.
	/// </summary>
	public bool IsMarketOpen()
	{
		if(__Hitfix0_IsMarketOpen != null) { return __Hitfix0_IsMarketOpen(this); }
	
		return isMarketShown;		
	}


    /// <summary>
    /// The activity and black market queries below each return a stored flag rather than inspecting
    /// a window.
    /// </summary>
    public bool IsActivityOpen()
    {
        if (__Hitfix0_IsActivityOpen != null) { return __Hitfix0_IsActivityOpen(this); }

        return isActivityShow;
    }

    public bool IsBlackMarketOpen()
    {
        if (__Hitfix0_IsBlackMarketOpen != null) { return __Hitfix0_IsBlackMarketOpen(this); }

        return isBlackMarketShow;
    }


    /// <summary>
    /// Like IsAttackHistoryWinInit, this only tests that m_eventWin is set, whatever its
    /// visibility.
    /// </summary>
    public bool IsEventWinReady()
	{
		if(__Hitfix0_IsEventWinReady != null) { return __Hitfix0_IsEventWinReady(this); }
	
		return m_eventWin != null;
	}
	
	
	/// <summary>
	/// Set elsewhere. HideWorldWar clears it, but only when the world war window exists.
	/// </summary>
	public bool IsInWorldWar()
	{
		if(__Hitfix0_IsInWorldWar != null) { return __Hitfix0_IsInWorldWar(this); }
	
		return m_inWorldWar;
	}
	
	
	public bool IsLoadingGlobeWinActive()
	{
		if(__Hitfix0_IsLoadingGlobeWinActive != null) { return __Hitfix0_IsLoadingGlobeWinActive(this); }
	
        return m_loadingGlobeWin != null && m_loadingGlobeWin.gameObject.activeSelf;
	}
	
	
	public bool IsLoadingWinActive()
	{
		if(__Hitfix0_IsLoadingWinActive != null) { return __Hitfix0_IsLoadingWinActive(this); }
	
		return m_loadingWin != null && m_loadingWin.gameObject.activeSelf;
	}
	
	
	/// <summary>
	/// Reflects revolutionWindowActive, which HideNationSelect clears.
	/// </summary>
	public bool IsNationSelectActive()
	{
		if(__Hitfix0_IsNationSelectActive != null) { return __Hitfix0_IsNationSelectActive(this); }
	
		return revolutionWindowActive;
	}
	
	
	/// <summary>
	/// True if any of the ok/cancel, ok/close, confirm or account sync windows exists and is active
	/// in the hierarchy. Unlike the activeSelf checks, activeInHierarchy is false when any parent
	/// is inactive.
	/// </summary>
	public bool IsPopupUp()
	{
		if(__Hitfix0_IsPopupUp != null) { return __Hitfix0_IsPopupUp(this); }
	
		return (m_okCancelWin != null && m_okCancelWin.gameObject.activeInHierarchy) || (m_okCloseWin != null && m_okCloseWin.gameObject.activeInHierarchy) || (m_confirmWin != null  && m_confirmWin.gameObject.activeInHierarchy) || (m_accountSyncWin != null && m_accountSyncWin.gameObject.activeInHierarchy);
	}
	
	
	public bool IsRetrainArmyWinActive()
	{
		if(__Hitfix0_IsRetrainArmyWinActive != null) { return __Hitfix0_IsRetrainArmyWinActive(this); }
	
		return m_retrainArmyWin != null && m_retrainArmyWin.gameObject.activeSelf;
	}
	
	
	public bool IsTrainNavWinActive()
	{
		if(__Hitfix0_IsTrainNavWinActive != null) { return __Hitfix0_IsTrainNavWinActive(this); }
	
		return m_trainNavWin != null && m_trainNavWin.gameObject.activeSelf;
	}
	
	
	/// <summary>
	/// A null upgrade window yields false. Otherwise the result is the window's activeSelf, read
	/// through the upgradeWin accessor.
	/// </summary>
	public bool IsUpgradeActive()
	{
		if(__Hitfix0_IsUpgradeActive != null) { return __Hitfix0_IsUpgradeActive(this); }
	
		return m_upgradeWin == null ? false : upgradeWin.gameObject.activeSelf;
	}
}
