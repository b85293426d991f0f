/*
 * Drives one slot in the spell training window, showing a spell's art, name, level and cost and
 * letting the player buy it into a spell factory's queue. SetSpell binds the slot to a spell and
 * factory and marks it valid, and Init wires the info and buy buttons. FixedUpdate keeps the
 * enabled flag in step with the factory's unlock state, and UpdateUI redraws whenever that flag or
 * validity changes. A buy, whether a click or a held repeat from Update, passes through
 * TryToBuySpell's checks before BuySpell charges, enqueues, saves and refreshes every slot.
 */
using System;
using UnityEngine;

public class TrainSpellsSlotController : MonoBehaviour
{

	/// <summary>
	/// Cached by Init; Update polls it for hold-to-repeat buying and OnDisable releases it.
	/// </summary>
	private ButtonRepeater m_buyRepeater;
	private string m_name;
	private TagEnum m_type;
	private TagEnum m_costType;
	private int m_costAmount;
	/// <summary>
	/// Starts true and mirrors the spell's unlock state; SetValid(false) forces it false.
	/// </summary>
	private bool m_enabled = true;
	/// <summary>
	/// False until SetSpell runs; gates FixedUpdate, TryToBuySpell and which widgets UpdateUI
	/// shows.
	/// </summary>
	private bool m_valid = false;
	private EntityController m_spellFactory;
	public UILabel costLabel;
	public UILabel reqLabel;
	public UILabel itemLabel;
	public UILabel levelLabel;
	public UISprite itemSprite;
	public UISprite backSprite;
	public GameObject buyButton;
	public UISprite buyFrame;
	public GameObject infoButton;
	public UISprite infoSprite;
	public GameObject lockSprite;
	public UISprite titlebackingSprite;
	public UISprite levelbackingSprite;

	private bool AtQueueMax()
	{
		// Counts spells already held plus spells waiting in the factory, e.g. 3 held plus 2 queued
		// against a capacity of 5 counts as full.
		return SpellMgr.instance.GetTotalSpellCount() + m_spellFactory.GetEnqueuedSpellCount() >= m_spellFactory.GetQueueCapacity();
	}

	public void BuySpell()
	{
		// Totals are read before the subtraction, so the spend event logs the pre-purchase
		// amounts.
		int totalStat = m_spellFactory.pm.GetTotalStat(m_costType);
		int totalMaxStat = m_spellFactory.pm.GetTotalMaxStat(m_costType);
		var lvl = SpellMgr.instance.GetSpellLevel(m_type);
		Analytics.Platform.SpendEvent("buy", "spells", String.Empty, m_costType, GetSpellCostAmount(), Tag.GetStringFromTag(m_type), lvl, 1, totalStat, totalMaxStat, null);
		Main.GetInstance().pm.SimSubtract(m_costType, GetSpellCostAmount());
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(m_costType, GetSpellCostAmount(), TagEnum.none);
		RailsMgr.Instance.OnPurchase(m_type, 1);
		// The cost is subtracted before the spell is enqueued, and both happen before the save so
		// the saved state includes them.
		m_spellFactory.EnqueueSpell(m_type);
		Main.GetInstance().SavePlayerState();
		Main.GetInstance().troopMgr.InvalidateRetrainSpells();
		WinMgr.GetInstance().trainSpellsWin.UpdateCapacityLabel();
		RefreshAllSlots();
	}

	private bool CanAfford()
	{
		return Main.GetInstance().pm.GetTotalStat(m_costType) >= GetSpellCostAmount();
	}

	/// <summary>
	/// Polls unlock state every fixed step; SetEnabled redraws only when the value changes.
	/// </summary>
	public void FixedUpdate()
	{
		if (m_valid)
		{
			SetEnabled(SpellUnlocked());
		}
	}

	public int GetSpellCostAmount()
	{
		return m_costAmount;
	}

	public string GetSpellName()
	{
		return m_name;
	}

	public TagEnum GetSpellType()
	{
		return m_type;
	}

	/// <summary>
	/// Must run before the slot is used, since it caches the repeater; Delegate.Combine appends, so
	/// each further call adds another handler to both buttons.
	/// </summary>
	public void Init()
	{
		UIEventListener infoListener = UIEventListener.Get(infoButton);
		infoListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(infoListener.onClick, new UIEventListener.VoidDelegate((go) => 
		{
			DBG.AddEventHistory("train_spells_info");
			int lvl = SpellMgr.instance.GetSpellLevel(this.m_type);
			WinMgr.GetInstance().ShowSpellInfoWin(this.m_type, lvl);
		}));
		m_buyRepeater = buyButton.GetComponent<ButtonRepeater>();
		UIEventListener buyListener = UIEventListener.Get(buyButton);
		buyListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(buyListener.onClick, new UIEventListener.VoidDelegate((go) =>
		{
			DBG.AddEventHistory("train_spells_buy");
			TryToBuySpell();
		}));
	}

	/// <summary>
	/// Tells the repeater the press ended so a press held while the slot is hidden does not keep
	/// repeating.
	/// </summary>
	public void OnDisable()
	{
		if (this.m_buyRepeater != null)
		{
			this.m_buyRepeater.OnPress(false);
		}
	}

	public void OnOpen()
	{
		UpdateUI();
	}

	private void RefreshAllSlots()
	{
		WinMgr.GetInstance().trainSpellsWin.RefreshSlots();
	}

	public void SetEnabled(bool enabled)
	{
		if (m_enabled != enabled)
		{
			m_enabled = enabled;
			UpdateUI();
		}
	}

	/// <summary>
	/// The name is converted to the spell tag and copied onto the buy button; the cost key and
	/// amount are read once here and reused by every later cost check.
	/// </summary>
	public void SetSpell(string name, EntityController spellFactory)
	{
		m_name = name;
		buyButton.name = name;
		m_type = Tag.GetTagFromString(name);
		m_spellFactory = spellFactory;
		m_valid = true;
		m_costType = SpellMgr.instance.GetBuildCostKey(m_type);
		m_costAmount = SpellMgr.instance.GetBuildCostAmount(m_type);
		int spellLevel = SpellMgr.instance.GetSpellLevel(m_type);
		string spellSpriteName = Util.GetSpellSpriteName(m_type, spellLevel);
		itemSprite.SetUISpriteNameUsingXmlId(spellSpriteName, false);
		WinMgr.MakePixelPerfectTimesPercent(itemSprite, 1.55f);
		UpdateUI();
	}

	/// <summary>
	/// Clearing validity also clears enabled, and FixedUpdate stops updating enabled while the slot
	/// is invalid.
	/// </summary>
	public void SetValid(bool valid)
	{
		m_valid = valid;
		if (!m_valid)
		{
			m_enabled = false;
		}
		UpdateUI();
	}

	private bool SpellUnlocked()
	{
		return this.m_spellFactory.IsSpellUnlocked(m_type);
	}

	/// <summary>
	/// Checks run in order: queue full, spell locked, not enough resource, and only then a buy if
	/// the slot is enabled; an invalid slot ignores the request.
	/// </summary>
	public void TryToBuySpell()
	{
		if (m_valid)
		{
			int num;
			if (AtQueueMax())
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_object_limit"));
			}
			else if (!SpellUnlocked())
			{
				num = Util.GetTroopFactoryRequirement(m_name, m_spellFactory);
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), num, m_spellFactory.GetDisplayName()));
			}
			else
			{
				Main instance = Main.GetInstance();
				num = instance.pm.GetTotalStat(m_costType);
				if (instance.pm.GetTotalStat(m_costType) < GetSpellCostAmount() && num < GetSpellCostAmount())
				{
					// The popup offers only the shortfall, e.g. cost 500 with 320 held asks for
					// 180, and refreshes all slots when it finishes.
					int cost = GetSpellCostAmount() - num;
					int lvl = SpellMgr.instance.GetSpellLevel(this.m_type);
					WinMgr.GetInstance().ShowResourceBuyPopup(cost, this.m_costType, "spells", this.m_name,lvl , new Action(this.RefreshAllSlots));
				}
				else if (m_enabled)
				{
					BuySpell();
					UpdateUI();
				}
			}
		}
	}

	/// <summary>
	/// While the buy button is held and the rails manager allows repeat clicks, each ready tick
	/// counts as one more purchase attempt.
	/// </summary>
	private void Update()
	{
		if (this.m_buyRepeater != null && this.m_buyRepeater.IsPressed() && RailsMgr.Instance.CanHoldRepeatClick())
		{
			if (this.m_buyRepeater.IsClickReady())
			{
				this.m_buyRepeater.RegisterClick();
				this.TryToBuySpell();
			}
		}
	}

	/// <summary>
	/// Validity toggles every widget first; an invalid slot stops there, leaving the other widgets
	/// as they were.
	/// </summary>
	public void UpdateUI()
	{
		NGUITools.SetActive(itemSprite.gameObject, m_valid);
		NGUITools.SetActive(buyButton, m_valid);
		NGUITools.SetActive(infoButton.gameObject, m_valid);
		NGUITools.SetActive(reqLabel.gameObject, m_valid);
		NGUITools.SetActive(itemLabel.gameObject, m_valid);
		NGUITools.SetActive(levelLabel.gameObject, m_valid);
		NGUITools.SetActive(lockSprite, m_valid);
		if (m_valid)
		{
			if (m_enabled)
			{
				// Unlocked style: tinted background, full-colour art, name and level shown,
				// requirement hidden and buy button active.
				this.backSprite.color = new Color(1f, 0.45f, 0.45f, 1f);
				this.infoSprite.color = new Color32(255, 164, 137, 255);
				backSprite.spriteName = "buildingBackground";
				this.itemSprite.color = Color.white;
				reqLabel.gameObject.SetActive(false);
				itemLabel.gameObject.SetActive(true);
				levelLabel.gameObject.SetActive(true);
				levelLabel.color = new Color32(255, 252, 215, 255);
				itemLabel.color = new Color32(255, 255, 255, 255);
				buyButton.SetActive(true);
				lockSprite.SetActive(false);
				levelbackingSprite.gameObject.SetActive(true);
				titlebackingSprite.gameObject.SetActive(true);
				itemLabel.text = SpellMgr.instance.GetDisplayName(m_type);
				levelLabel.text = SpellMgr.instance.GetDisplayLevel(m_type);
			}
			else
			{
				// Locked style: greyed art and labels, backings hidden, buy button swapped for the
				// lock and the factory level requirement shown.
				this.backSprite.color = Color.white;
				backSprite.spriteName = "buildingBackgroundDEAD";
				this.itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				this.infoSprite.color = new Color32(180, 180, 180, 255);
				reqLabel.gameObject.SetActive(true);
				itemLabel.gameObject.SetActive(true);
				levelLabel.color = new Color32(180, 180, 180, 255);
				itemLabel.color = new Color32(180, 180, 180, 255);
				levelLabel.gameObject.SetActive(true);
				levelbackingSprite.gameObject.SetActive(false);
				titlebackingSprite.gameObject.SetActive(false);
				int factoryReq = Util.GetTroopFactoryRequirement(m_name, m_spellFactory);
				reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), factoryReq, m_spellFactory.GetDisplayName());
				buyButton.SetActive(false);
				lockSprite.SetActive(true);
			}
			string costText = string.Empty;
			costText = NumericFormatter.ToDelimitedString(GetSpellCostAmount()) + string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
			// The error colour is prefixed whenever the player holds less than the cost, in both
			// unlocked and locked styles.
			if (Main.GetInstance().pm.GetTotalStat(m_costType) < GetSpellCostAmount())
			{
				costLabel.text = UIMarkup.errorColor + costText;
			}
			else
			{
				costLabel.text = costText;
			}
		}
	}
}
