/*
 * Shows one general's slot for one castle and handles activating that general and paying to end
 * its cooldown. Init stores the general and castle, hooks the activate, finish and info buttons,
 * and draws the slot. Activation goes through AttemptTrain, which runs its checks, frees a slot if
 * needed and then calls BuyGeneral to charge, queue production and schedule a refresh. UpdateUI
 * chooses one of five looks: locked, being upgraded, on cooldown, training or idle. Init or
 * SetCastle must run before any method that reads m_castle.
 */
using System.Collections;
using UnityEngine;
using BgAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class TrainGeneralSlotController : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel levelLabel;
	public UILabel costLabel;
	public UILabel reqLabel;
	public UILabel activeLabel;
	public UISprite itemSprite;
	public UISprite backSprite;
	public UISprite activebackSprite;
	public UISlider progressBar;
	public UILabel progressTimeLabel;
	public UILabel progressBarLabel;

	public GameObject activateButton;
	public UILabel activateButtonLabel;
	public GameObject infoButton;
	public UISprite infoSprite;

	public GameObject finishButton;
	public UILabel finishButtonLabel;

	/// <summary>
	/// The general this slot stands for; set by Init.
	/// </summary>
	public TagEnum m_general;
	/// <summary>
	/// Owning castle; null until Init or SetCastle runs, and nearly every method dereferences it.
	/// </summary>
	private EntityController m_castle;

	public bool isCooldownComplete = false;

	/// <summary>
	/// Each guard posts a localized message and returns, in this order: general already active,
	/// general not unlocked, another general already queued. No state changes before all guards and
	/// the cost check pass.
	/// </summary>
	public void AttemptTrain()
	{
		if (IsActive())
		{
			GlobalMessage.Add( string.Format( Main.GetInstance().miscMessagesMgr.GetWithLoc("train_already_active"), TroopConfig.GetDisplayName( m_general ) ) );
			return;
		}

		if ( !m_castle.IsTroopUnlocked( m_general ) )
		{
			int requirement = UpgradeHelperConfig.GetUpgradeLevelRequirement(m_general);
			GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requirement, m_castle.GetDisplayName() ) );
			return;
		}

		if ( m_castle.IsGeneralQueued() )
		{
			GlobalMessage.Add( Main.GetInstance().miscMessagesMgr.GetWithLoc("train_already_progress") );
			return;
		}

		//new general cost
		if ( m_castle.GetActiveGenerals().Count > 0 && m_castle.pm.GetTotalMaxStat(TagEnum.GENERALS) > 1 )
		{
			// A cost applies only when a general is already active and the castle allows more than
			// one, so the first activation, or any activation in a single-slot castle, is free.
			// The condition matches the one in BuyGeneral, which does the charge. Example of a
			// shortfall: cost 500 and 320 held opens the buy popup for 180, with UpdateUI as its
			// callback.
			int level = TroopConfig.GetUpgradeLevel( m_general );
			TagEnum resourceType = TroopConfig.GetBuildCostType( m_general, level );
			int cost = TroopConfig.GetBuildCostAmount( m_general, level );
			Main main = Main.GetInstance();
			int playerResource = main.pm.GetTotalStat(resourceType);
			if (playerResource < cost)
			{
				int shortfall = cost - playerResource;
				WinMgr.GetInstance().ShowResourceBuyPopup(shortfall, resourceType, "troops", Tag.GetStringFromTag(m_general), level, UpdateUI);
				return;
			}
		}
		
		// When the slots are full, the general at index 0 of the active list is removed to make
		// room. With a maximum of 1, activating replaces the current general for free. This runs
		// after the cost check, so a failed check removes nobody.
		if ( m_castle.GetActiveGenerals().Count >= m_castle.pm.GetTotalMaxStat(TagEnum.GENERALS) )
		{
			m_castle.RemoveTroop( m_castle.GetActiveGenerals()[0] );
		}

		// BuyGeneral checks the cost condition again after the removal. With a maximum of 2 and
		// two generals active, one remains after the removal, so it still charges.
		BuyGeneral();

		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// Charges without checking the balance itself; AttemptTrain does that check before calling it.
	/// </summary>
	public void BuyGeneral()
	{
		if ( m_castle.GetActiveGenerals().Count > 0 && m_castle.pm.GetTotalMaxStat(TagEnum.GENERALS) > 1 )
		{
			int level = TroopConfig.GetUpgradeLevel( m_general );
			TagEnum resourceType = TroopConfig.GetBuildCostType( m_general, level );
			int cost = TroopConfig.GetBuildCostAmount( m_general, level );

			//analytics
			int from = m_castle.pm.GetTotalStat(resourceType);
			// The analytics event receives the balance from before the subtraction and the stat's
			// cap.
			int max = m_castle.pm.GetTotalMaxStat(resourceType);
			Analytics.Platform.SpendEvent("buy", "troops", string.Empty, resourceType, cost, Tag.GetStringFromTag(m_general), level, 1, from, max);

			//do transaction
			Main main = Main.GetInstance();
			main.pm.SimSubtract(resourceType, cost);
			BackgroundAnalysis.StatisticsResourcesSub(resourceType, cost, TagEnum.none);
			main.SavePlayerModel();
		}

		//Start training
		m_castle.EnqueueTroopProduction( m_general );

		// Queuing a general changes which generals can be retrained, so the cached set is dropped.
		Main.GetInstance().troopMgr.InvalidateRetrainGenerals();

		RailsMgr.Instance.OnPurchase( m_general, 1 );

		UpdateUI();

		// Refreshes again after one second so the slot and the navigation grid reflect the newly
		// queued production.
		StartCoroutine(TimedUpdate(1));
	}

	/// <summary>
	/// Reached from the finish button directly when the cost is below 1, or through the
	/// confirmation popup otherwise.
	/// </summary>
	void FinishCooldown()
	{
		int cost = GetCooldownCost();
		int gems = m_castle.pm.GetTotalStat(TagEnum.GEMS);
		// Because the test is cost <= gems, a zero cost always passes, even with no gems held.
		if (cost <= gems)
		{
			Analytics.Platform.SpendEvent("finish", "general_cooldown", string.Empty, TagEnum.GEMS, cost, Tag.GetStringFromTag(m_general), 1, 1, gems, 0);
			m_castle.pm.SimSubtract( TagEnum.GEMS, cost );
			BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, cost, TagEnum.generalCooldown);
			m_castle.FinishGeneralCooldown( m_general );

			Main.GetInstance().SavePlayerModel();
		}
		else
		{
			WinMgr.GetInstance().NotEnoughCrowns();
		}
	}


	//UNITY CALLBACK
	void OnClick()
	{
		UpdateUI();
	}

	/// <summary>
	/// Store the general and castle first, because the handlers and UpdateUI read them.
	/// </summary>
	public void Init(TagEnum general, EntityController castle)
	{
		m_general = general;
		m_castle = castle;
		titleLabel.text = TroopConfig.GetDisplayName( m_general );
		activateButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_activate_label");
		activeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_active_label");

		UIEventListener listener = UIEventListener.Get(activateButton);
		listener.onClick += delegate (GameObject go)
		{
			DBG.AddEventHistory("train_general_win_train");
			AttemptTrain ();
		};

		UIEventListener listener2 = UIEventListener.Get(finishButton);
		listener2.onClick += delegate (GameObject go)
		{
			DBG.AddEventHistory("train_general_win_finish");
			// A free finish skips the confirmation popup.
			if (GetCooldownCost() < 1)
			{
				FinishCooldown();
			}
			else
			{
				string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("general_finish_cooldown_title");
				string msg = string.Format(
					Main.GetInstance().miscMessagesMgr.GetWithLoc("general_finish_cooldown_body"),
					TroopConfig.GetDisplayName(m_general),
					GetCooldownCost(),
					UIMarkup.gemsIcon
				);
				WinMgr.GetInstance().ShowYesNoPopup(title, msg, FinishCooldown);
			}
		};

		// The info handler is added only when the button has no InputHandler yet.
		if( infoButton.GetComponent<InputHandler>() == null)
		{
			InputHandler handler = infoButton.AddComponent("InputHandler") as InputHandler;
			handler.OnClickEventCallback += delegate() {
				DBG.AddEventHistory("general_win_info");
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_general), 0, TagEnum.NULL, false, 0, null);
			};
		}

		UpdateUI();
	}

	public int GetCooldownCost()
	{
		// The max cooldown is cut by the respawn-bonus percentage: 3600 with a bonus of 25 gives
		// 3600 * 75 / 100 = 2700. The stored cooldown value is used as a start time, so timeLeft =
		// start + 2700 - now.
		double unwarpedMaxCooldown = m_castle.GetGeneralMaxCooldown(m_general) * (100 - m_castle.pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
		double timeLeft = m_castle.GetGeneralCooldown(m_general) + unwarpedMaxCooldown - Main.getUnwarpedTime();
		int cost = BuyoutCalculator.ConvertTimeToGems( timeLeft, true);

		if (cost > 0)
		{
			// Any nonzero gem price is divided but never drops below 1: 7 with divisor 3 gives 2,
			// and 2 with divisor 3 gives 0, raised to 1.
			cost = Math.Max(1, cost / GlobalVars.GeneralCooldownCostDivisor());
		}

		return cost;
	}

	/// <summary>
	/// Uses the same reduced-cooldown formula as GetCooldownCost and is true while the current time
	/// is before start + reduced max.
	/// </summary>
	public bool IsOnCooldown()
	{
		double unwarpedMaxCooldown = m_castle.GetGeneralMaxCooldown(m_general) * (100 - m_castle.pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
		return (Main.getUnwarpedTime() < m_castle.GetGeneralCooldown(m_general) + unwarpedMaxCooldown);
	}

	public IEnumerator TimedUpdate( float waitTime )
	{
		yield return new WaitForSeconds(waitTime);
		UpdateUI();

		WinMgr.GetInstance().UpdateNavgrid();
	}

	/// <summary>
	/// Returns the type of the first non-empty bucket, or NULL if there is none, so only the front
	/// of the queue counts as training.
	/// </summary>
	private TagEnum GetEnqueuedGeneral()
	{
		List<TroopBucket> buckets = m_castle.GetTroopBuckets();
        TagEnum toReturn = TagEnum.NULL;

        if (buckets.Count > 0)
        {
			foreach(TroopBucket bucket in buckets)
			{
				if(bucket.Count > 0)
				{
					return bucket.Type;
				}
			}
        }

        return toReturn;
	}

	public bool IsTraining()
	{
		if(GetEnqueuedGeneral() == m_general)
		{
			return true;
		}
		return false;
	}

	bool IsUpgrading()
	{
		// Reads the armory's research target. Without an armory, the general is never treated as
		// upgrading.
		EntityController o = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);
		if (o != null)
		{
            TagEnum researchingGeneral = o.GetTroopBeingResearched();
            if (researchingGeneral == m_general) return true;
		}
        return false;
	}

	bool IsActive()
	{
		if(m_castle.GetActiveGenerals().Contains(m_general))
		{
			return true;
		}
		return false;
	}

	public void SetCastle(EntityController castle)
	{
		m_castle = castle;
	}

	//Do fancy UI logic here
	public void UpdateUI()
	{

		// Sets a default title colour from the troop manager's active list. Later branches may
		// override it.
		if (Main.GetInstance().troopMgr.GetActiveGenerals().Contains(m_general))
		{
			titleLabel.color = Color.green;
		}
		else
		{
			titleLabel.color = Color.white;
		}

		//Set the sprite
        if (m_general != TagEnum.NULL)
        {
			int troopLevel = Main.GetInstance().pm.GetTroopLevel(m_general);
            string stringID = Util.GetUnitSpriteName(m_general, troopLevel);

			// The sprite is replaced and resized only when the name changes, so repeated refreshes
			// don't redo the work.
			if (itemSprite.spriteName != stringID)
			{
				Extensions.SetUISpriteNameUsingXmlId(itemSprite, stringID);
				WinMgr.MakePixelPerfectTimesPercent(itemSprite, 1.5f);
			}

			levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_level") + " " + TroopConfig.GetUpgradeLevel(m_general);

	        //Fancy stuff
			if ( !m_castle.IsTroopUnlocked( m_general ) )
			{
				// Locked state: the slot is greyed, the building-level requirement is shown, and
				// every action control is hidden.
				backSprite.color = new Color(1, 1, 1, 1);
				titleLabel.color = new Color(1, 1, 1, 0.5f);
				infoSprite.color = new Color32(180, 180, 180, 255);
				backSprite.spriteName = "buildingBackgroundDEAD";
				itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.65f);


				int requirement = UpgradeHelperConfig.GetUpgradeLevelRequirement(m_general);

				reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requirement, m_castle.GetDisplayName() );
				reqLabel.gameObject.SetActive(true);
				activateButton.SetActive(false);
				finishButton.SetActive(false);
				activeLabel.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(false);
			}
			else if ( IsUpgrading() && !IsActive() )
			{
				// Being upgraded hides the actions only when the general is not active; an active
				// general falls through to the later states.
				backSprite.color = new Color(1, 1, 1, 1);
				titleLabel.color = new Color(1, 1, 1, 0.5f);
				infoSprite.color = new Color32(180, 180, 180, 255);
				backSprite.spriteName = "buildingBackgroundDEAD";
				itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.65f);
				reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_being_upgraded");
				reqLabel.gameObject.SetActive(true);
				activateButton.SetActive(false);
				activebackSprite.gameObject.SetActive(false);
				finishButton.SetActive(false);
				activeLabel.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(false);
			}
			else if (IsOnCooldown())
			{
				// Cooldown state: the finish button, progress bar and time label are shown and the
				// background is tinted red.
				reqLabel.gameObject.SetActive(false);
				activateButton.SetActive(false);
				activebackSprite.gameObject.SetActive(false);
				finishButton.SetActive(true);
				activeLabel.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(true);
				progressTimeLabel.gameObject.SetActive(true);
				backSprite.spriteName = "buildingBackground";
				backSprite.color = new Color(1, 0.45f, 0.45f, 1);
				infoSprite.color = new Color32(255, 164, 137, 255);
				itemSprite.color = new Color(1, 1, 1, 1);
			}
			else if (IsTraining())
			{
				// Training state: the progress bar is shown without the time label, and no action
				// is offered.
				reqLabel.gameObject.SetActive(false);
				activateButton.SetActive(false);
				finishButton.SetActive(false);
				activeLabel.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(true);
				activebackSprite.gameObject.SetActive(false);
				progressTimeLabel.gameObject.SetActive(false);
			}
			else
			{

                // Idle state, either available or active. The cost label and the activate button
                // depend on the checks below.
                backSprite.color = new Color(1, 0.45f, 0.45f, 1);
				infoSprite.color = new Color32(255, 164, 137, 255);
				titleLabel.color = new Color(1, 1, 1, 1);
		        backSprite.spriteName = "buildingBackground";
				activebackSprite.gameObject.SetActive(false);
		        itemSprite.color = Color.white;
		        reqLabel.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(false);
				finishButton.SetActive(false);

				int level = TroopConfig.GetUpgradeLevel( m_general );
				TagEnum resourceType = TroopConfig.GetBuildCostType( m_general, level );
				int cost = TroopConfig.GetBuildCostAmount( m_general, level );

				string costText = string.Empty;

				// The same free-activation rule as AttemptTrain. An amount above the current
				// balance is wrapped in error markup, and the resource icon follows the amount.
				if ( m_castle.GetActiveGenerals().Count > 0 && m_castle.pm.GetTotalMaxStat(TagEnum.GENERALS) > 1 )
				{
					if ( cost > Main.GetInstance().pm.GetTotalStat(resourceType) )
					{
						costText += UIMarkup.errorColor;
					}
					costText += NumericFormatter.ToDelimitedString(cost);
					if ( cost > Main.GetInstance().pm.GetTotalStat(resourceType) )
					{
						costText += UIMarkup.endMarkup;
					}
					costText += UIMarkup.GetResourceTextIcon(resourceType);
				}
				else
				{
					// A free activation shows the activate text in place of a price.
					costText = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_activate");
				}
				costLabel.text = costText;

		        // An active general shows the active label and background in place of the activate
		        // button.
		        if (IsActive()){
					activeLabel.gameObject.SetActive(true);
					activebackSprite.gameObject.SetActive(true);
		            activateButton.SetActive(false);
		        }else{
					activeLabel.gameObject.SetActive(false);
					activebackSprite.gameObject.SetActive(false);
		            activateButton.SetActive(true);
		        }

			}
        }
	}

}
