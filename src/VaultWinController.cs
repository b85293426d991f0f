using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BgAnalysis;

public class VaultWinController : MonoBehaviour 
{
	public GameObject closeButton;
	public GameObject depositFoodButton;
	public GameObject depositGoldButton;
	public GameObject depositOilButton;
	public GameObject withdrawButton;
	public GameObject buttonGrid;
	public UILabel vaultFullLabel;
	public UILabel foodDepositValueLabel;
	public UILabel foodDepositTitleLabel;
	public UILabel goldDepositValueLabel;
	public UILabel goldDepositTitleLabel;
	public UILabel oilDepositValueLabel;
	public UILabel oilDepositTitleLabel;
	public UILabel contentsLabel;
	public UILabel withdrawAvailableLabel;
	public UILabel withdrawTitleLabel;
	public UILabel titleLabel;
	public UILabel vaultBodyLabel;
	public UILabel contentsTitleLabel;
	public UISprite withdrawBackSprite;
	public UISprite oilButtonSprite;

	private EntityController ec;

	public void Init()
	{
		WinMgr.ModalInitHelper(gameObject, closeButton);

		InputHandler depositFoodInput = depositFoodButton.AddComponent("InputHandler") as InputHandler;
		depositFoodInput.OnClickEventCallback += delegate {
			int goldAmount = ec.GetFoodGoldCapacity();
			if(ec.CanDepositFoodGold() && ec.pm.GetTotalStat(TagEnum.FOOD) >= goldAmount)
			{
				DepositFood();
			}
			else if(ec.CanDepositFoodGold() && ec.pm.GetTotalStat(TagEnum.FOOD) < goldAmount)
			{
				int neededAmount = goldAmount - ec.pm.GetTotalStat(TagEnum.FOOD);
				WinMgr.GetInstance().ShowResourceBuyPopup(neededAmount,TagEnum.FOOD,"vault",ec.name,ec.GetLevel()+1,DepositFood);
			}
		};

		InputHandler depositGoldInput = depositGoldButton.AddComponent("InputHandler") as InputHandler;
		depositGoldInput.OnClickEventCallback += delegate {
			int foodAmount = ec.GetFoodGoldCapacity();
			if(ec.CanDepositFoodGold() && ec.pm.GetTotalStat(TagEnum.GOLD) >= foodAmount)
			{
				DepositGold();
			}
			else if(ec.CanDepositFoodGold() && ec.pm.GetTotalStat(TagEnum.GOLD) < foodAmount)
			{
				int neededAmount = foodAmount - ec.pm.GetTotalStat(TagEnum.GOLD);
				WinMgr.GetInstance().ShowResourceBuyPopup(neededAmount,TagEnum.GOLD,"vault",ec.name,ec.GetLevel()+1,DepositGold);
			}
		};

		InputHandler depositOilInput = depositOilButton.AddComponent("InputHandler") as InputHandler;
		depositOilInput.OnClickEventCallback += delegate 
		{
			int neededAmount = ec.GetOilCapacity();
			if (ec.CanDepositOil () && ec.pm.GetTotalStat (TagEnum.OIL) >= neededAmount &&
				Util.PlayerHasConstructedBuilding (TagEnum.oil_storage))
				DepositOil ();
			else if (ec.CanDepositOil () && ec.pm.GetTotalStat (TagEnum.OIL) < neededAmount &&
				Util.PlayerHasConstructedBuilding (TagEnum.oil_storage)) {
				int neededAmountB = neededAmount - ec.pm.GetTotalStat (TagEnum.OIL);
				WinMgr.GetInstance().ShowResourceBuyPopup (neededAmountB, TagEnum.OIL, "vault", ec.name, ec.GetLevel () + 1, DepositOil);
			} else if (ec.CanDepositOil () && !Util.PlayerHasConstructedBuilding (TagEnum.oil_storage)) {
				string requiredBuildingMsg = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("global_market_requirement");
				string oilStorageName = EntityConfig.Get (TagEnum.oil_storage).GetDisplayName ();
				GlobalMessage.Add (string.Format (requiredBuildingMsg, oilStorageName));
			} else if (!ec.CanDepositOil () && Util.PlayerHasConstructedBuilding (TagEnum.oil_storage)) {
				GlobalMessage.Add (
					Main.GetInstance ().miscMessagesMgr.GetWithLoc ("savings_tech_required"));
			}
		};

		InputHandler withdrawInput = withdrawButton.AddComponent("InputHandler") as InputHandler;
		withdrawInput.OnClickEventCallback += delegate {
			int contents = ec.GetStoredAmount(ec.GetStoredKey());
				if(contents > 0)
				{
					TagEnum resourceKey = ec.GetStoredKey();
					if(StorageCheck(contents,resourceKey))
					{
						double depositTime = ec.GetDepositTime();
						double withdrawTime = ec.GetStats().Get(TagEnum.vault_withdrawal_time);
						
						double timeRemaining = depositTime + withdrawTime - Main.getTime();
						int gemAmount = BuyoutCalculator.ConvertTimeToGems(timeRemaining, true);
							if(timeRemaining <= 0 || gemAmount < 1)
							{
#if UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
								AudioManager.Play("craftingSpeedUp");
#endif
								ec.Withdraw();
								UpdateUI();
							}
							else
							{
								string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_withdraw_now");
								string body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_withdraw_task"), NumericFormatter.ToDelimitedString(gemAmount), UIMarkup.gemsIcon);
								WinMgr.GetInstance().ShowYesNoPopup(title,body,EarlyWithdrawal);
							}
						}	
					}
					else
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_empty_message"));
					
				};
		titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_vault");
		contentsTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_contents_title");
		withdrawTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_withdraw_button");
		vaultFullLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_full_label");
	}

	private void EarlyWithdrawal()
	{
		double depositTime = ec.GetDepositTime();
		double withdrawTime = ec.GetStats().Get(TagEnum.vault_withdrawal_time);

		double timeRemaining = depositTime + withdrawTime - Main.getTime();
		
		int gemAmount = BuyoutCalculator.ConvertTimeToGems(timeRemaining, true);

		int totalGems = ec.pm.GetTotalStat(TagEnum.GEMS);
		if(gemAmount > totalGems)
		{
			WinMgr.GetInstance().NotEnoughCrowns();
			return;
		}
		
		int amountEarlyWithdrawn = ec.GetStoredAmount(ec.GetStoredKey());
		TagEnum storageInfo = ec.GetStoredKey();
		Analytics.Platform.SpendEvent("withdraw",
		                              "vault",
		                              Tag.GetStringFromTag(storageInfo),
		                              TagEnum.GEMS,
		                              gemAmount,
		                              Tag.GetStringFromTag(ec.entityId),
		                              ec.GetLevel(),
		                              amountEarlyWithdrawn,
		                              totalGems, 0, null);

		ec.pm.SimSubtract(TagEnum.GEMS,gemAmount);
		BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS,gemAmount,TagEnum.time);

#if UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
		AudioManager.Play("craftingSpeedUp");
#endif
		ec.Withdraw();
		UpdateUI();
	}

	public void Show(EntityController ec)
	{
		this.ec = ec;
		UpdateUI();
	}
	
	private void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}
	
	private void OnEnable()
	{
		WinMgr.GetInstance().AddOpenedWindow(gameObject);
	}
	
	public void Update()
	{
		if(withdrawAvailableLabel.gameObject.activeSelf)
			UpdateWithdrawTimer();
	}

	private void DepositFood()
	{
		int goldAmount = ec.GetFoodGoldCapacity();
		ec.Deposit(TagEnum.FOOD,goldAmount);
		
#if UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
		AudioManager.Play("resourceDeposit");
#endif
		UpdateUI();
	}
	
	private void DepositGold()
	{
		int foodAmount = ec.GetFoodGoldCapacity();
		ec.Deposit(TagEnum.GOLD,foodAmount);

		#if UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
		AudioManager.Play("resourceDeposit");
		#endif
		UpdateUI();
	}

	private void DepositOil()
	{
		int oilAmount = ec.GetOilCapacity ();
		ec.Deposit(TagEnum.OIL, oilAmount);

#if UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
		AudioManager.Play("resourceDeposit");
#endif
		UpdateUI();
	}
	
	public void UpdateUI()
	{
		int foodContents = ec.GetStoredAmount(TagEnum.FOOD);
		int goldContents = ec.GetStoredAmount(TagEnum.GOLD);
		int oilContents = ec.GetStoredAmount(TagEnum.OIL);

		bool boosted = ec.IsBoosted();

		int goldAmount = ec.GetFoodGoldCapacity();

		int foodAmount = ec.GetFoodGoldCapacity();

		int oilAmount = ec.GetOilCapacity ();
		
		double depositTime = ec.GetDepositTime();
		double withdrawTime = ec.GetStats().Get(TagEnum.vault_withdrawal_time);

		vaultBodyLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_body"), UIMarkup.GetTimeString(withdrawTime));

		if (!ec.CanDepositFoodGold () && !ec.CanDepositOil ()) {
			depositFoodButton.SetActive (false);
			depositGoldButton.SetActive (false);
			depositOilButton.SetActive (false);
			vaultFullLabel.gameObject.SetActive (true);
		} else {
			depositFoodButton.SetActive (false);
			depositGoldButton.SetActive (false);
			depositOilButton.SetActive (false);

			if (ec.CanDepositFoodGold ()) {
				depositFoodButton.SetActive (true);
				depositGoldButton.SetActive (true);			

				string foodLabelText = string.Empty;
				if (ec.pm.GetTotalStat (TagEnum.FOOD) < foodAmount) {
					foodLabelText =	UIMarkup.errorColor + NumericFormatter.ToDelimitedString (foodAmount) + UIMarkup.endMarkup + UIMarkup.foodIcon;
				} else {
					foodLabelText = NumericFormatter.ToDelimitedString (foodAmount) + UIMarkup.foodIcon;
				}

				foodDepositTitleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_deposit"),string.Empty);
				foodDepositValueLabel.text = foodLabelText;
				
				string goldLabelText = string.Empty;
				if(ec.pm.GetTotalStat(TagEnum.GOLD) < goldAmount)
				{
					goldLabelText = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(goldAmount)+UIMarkup.endMarkup + UIMarkup.goldIcon;
				}
				else
				{
					goldLabelText = NumericFormatter.ToDelimitedString(goldAmount) + UIMarkup.goldIcon;
				}
				
				goldDepositTitleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_deposit"),string.Empty);
				goldDepositValueLabel.text = goldLabelText;
			}

			// Handle oil storage

			if (ec.CanDepositOil() && Util.PlayerHasConstructedBuilding(TagEnum.oil_storage))
			{
				depositOilButton.SetActive (true);
				
				string oilLabelText = string.Empty;
				if(ec.pm.GetTotalStat(TagEnum.OIL) < oilAmount)
				{
					oilLabelText = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(oilAmount)+UIMarkup.endMarkup + UIMarkup.oilIcon;
				}
				else
				{
					oilLabelText = NumericFormatter.ToDelimitedString(oilAmount) + UIMarkup.oilIcon;
				}
				
				oilDepositTitleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_deposit"),string.Empty);
				oilDepositValueLabel.text = oilLabelText;

				oilButtonSprite.spriteName = "ButtonGreen";
				depositOilButton.GetComponent<UIButton> ().normalSprite = "ButtonGreen";
				depositOilButton.GetComponent<UIButton> ().hoverSprite = "ButtonGreen";
				depositOilButton.GetComponent<UIButton> ().pressedSprite = "ButtonGreenDOWN";
		
			} 
			else if ( ec.CanDepositOil() && !Util.PlayerHasConstructedBuilding(TagEnum.oil_storage) )
			{

				depositOilButton.SetActive (true);

				string oilLabelText = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(oilAmount)+UIMarkup.endMarkup + UIMarkup.oilIcon;
				
				oilDepositTitleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_deposit"),string.Empty);
				oilDepositValueLabel.text = oilLabelText;

				oilButtonSprite.spriteName = "ButtonDEAD";
				depositOilButton.GetComponent<UIButton> ().normalSprite = "ButtonDEAD";
				depositOilButton.GetComponent<UIButton> ().hoverSprite = "ButtonDEAD";
				depositOilButton.GetComponent<UIButton> ().pressedSprite = "ButtonDEAD";
				
			} 
			else if (!ec.CanDepositOil() && Util.PlayerHasConstructedBuilding(TagEnum.oil_storage) )
			{
				depositOilButton.SetActive (true);

				int oilAmountPotential = ec.GetPotentialOilCapacity ();
				
				string oilLabelText = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(oilAmountPotential)+UIMarkup.endMarkup + UIMarkup.oilIcon;
				
				oilDepositTitleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_deposit"),string.Empty);
				oilDepositValueLabel.text = oilLabelText;

				oilButtonSprite.spriteName = "ButtonDEAD";
				depositOilButton.GetComponent<UIButton> ().normalSprite = "ButtonDEAD";
				depositOilButton.GetComponent<UIButton> ().hoverSprite = "ButtonDEAD";
				depositOilButton.GetComponent<UIButton> ().pressedSprite = "ButtonDEAD";
			}

			vaultFullLabel.gameObject.SetActive(false);
		}

		string bonusColorTag = string.Empty;
		if(boosted)
		{
			bonusColorTag = UIMarkup.bonusColor;
		}

		if(foodContents > 0)
		{
			contentsLabel.text = bonusColorTag + NumericFormatter.ToDelimitedString(foodContents) + UIMarkup.foodIcon;
		}
		else if(goldContents > 0)
		{
			contentsLabel.text = bonusColorTag + NumericFormatter.ToDelimitedString(goldContents) + UIMarkup.goldIcon;
		}
		else if(oilContents > 0)
		{
			contentsLabel.text = bonusColorTag + NumericFormatter.ToDelimitedString(oilContents) + UIMarkup.oilIcon;
		}
		else
			contentsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_empty");

		if(foodContents > 0 || goldContents > 0 || oilContents > 0)
		{
			double timeRemaining = depositTime + withdrawTime - Main.getTime();
			int gemAmount = BuyoutCalculator.ConvertTimeToGems(timeRemaining, true);

			if(timeRemaining > 0 && gemAmount > 0)
			{
				withdrawTitleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_withdraw_now_button"), NumericFormatter.ToDelimitedString(gemAmount), UIMarkup.gemsIcon);
				withdrawAvailableLabel.gameObject.SetActive(true);
				withdrawAvailableLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_withdraw"), UIMarkup.GetTimeString(timeRemaining));
			}
			else
			{
				withdrawTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_withdraw_button");
				withdrawAvailableLabel.gameObject.SetActive(false);
			}

			withdrawBackSprite.spriteName = "ButtonGreen";
			withdrawButton.GetComponent<UIButton>().normalSprite = "ButtonGreen";
			withdrawButton.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";

			withdrawTitleLabel.color = new Color(1f,1f,1f);
		}
		else
		{
			withdrawTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_withdraw_button");
			withdrawBackSprite.spriteName = "ButtonDEAD";
			withdrawButton.GetComponent<UIButton>().normalSprite = "ButtonDEAD";
			withdrawButton.GetComponent<UIButton>().pressedSprite = "ButtonDEAD";
			withdrawTitleLabel.color = new Color(0.75f,0.75f,0.75f);
		}
		buttonGrid.GetComponent<UIGrid>().repositionNow = true;
	}

	public void UpdateWithdrawTimer()
	{
		double depositTime = ec.GetDepositTime();
		double withdrawTime = ec.GetStats().Get(TagEnum.vault_withdrawal_time);
		
		double timeRemaining = depositTime + withdrawTime - Main.getTime();
		if(timeRemaining > 0)
		{
			withdrawAvailableLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_withdraw"), UIMarkup.GetTimeString(timeRemaining));
		}
		else
		{
			withdrawAvailableLabel.gameObject.SetActive(false);
			withdrawTitleLabel.alpha = 1f;
			withdrawBackSprite.alpha = 1f;
#if UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
			AudioManager.Play("craftingSpeedUp");
#endif
		}

	}

	private bool StorageCheck(int needAmount, TagEnum resourceKey)
	{
		int totalResource = ec.pm.GetTotalStat(resourceKey);
		int maxResource = ec.pm.GetMaxResourceQuantity(resourceKey);

		if(maxResource >= (totalResource + needAmount))
			return true;
		else
		{
			Analytics.GetEvent<DialogEvent>(null).GlobalMessage("resource_cant_hold",
			                                       Tag.GetStringFromTag(ec.entityId),
			                                       ec.GetLevel() + 1);

			string msg = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_capacity_reached"), UIMarkup.GetResourceTextIcon(resourceKey))+"\n";
			if(resourceKey == TagEnum.GOLD)
			{
				IList<EntityController> marketQuery = Main.GetInstance().tagQuery.Get(TagEnum.market);
				if(marketQuery.Count < 1)
				{
					msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_buy_market");
				}
				else
				{
					if(marketQuery[0].IsUpgrading())
					{
						msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_speedup_market");
					}
					else
					{
						msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
					}
				}
				
			}
			else if(resourceKey == TagEnum.FOOD)
			{
				msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
			}
			else
			{
				msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
			}
			GlobalMessage.Add(msg);
			return false;
		}

	}

}
