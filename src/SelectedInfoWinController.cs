/*
 * Fills and animates the info panel for a selected entity: a title, a level or status line, cost
 * and limit labels, and two backing sprites. SetEntity sets the title and calls SetLevelLabel.
 * When the entity is not being dragged, SetLevelLabel clears cost and limit, or shows a
 * used/capacity count for built troop camps. SetCostLabel prices placing more pieces and checks
 * the placement limit, writing over the same two labels. FadeOut reports completion only after all
 * six of its fades finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectedInfoWinController : MonoBehaviour
{
	public UILabel titleLabel;

	public UILabel levelLabel;

	public UILabel costLabel;

	public UILabel limitLabel;

	public UISprite titleBacking;

	public UISprite levelBacking;

	public void FadeIn()
	{
		this.titleLabel.alpha = 0f;
		this.levelLabel.alpha = 0f;
		this.titleBacking.alpha = 0f;
		this.levelBacking.alpha = 0f;
		this.titleBacking.gameObject.SetActive(true);
		this.levelBacking.gameObject.SetActive(true);
		Util.FadeIn(this.titleLabel, 0.1f);
		Util.FadeIn(this.levelLabel, 0.1f);
		Util.FadeIn(this.costLabel, 0.1f);
		Util.FadeIn(this.limitLabel, 0.1f);
		Util.FadeInSpecific(this.titleBacking, 0.4f, 0.1f);
		Util.FadeInSpecific(this.levelBacking, 0.4f, 0.1f);
	}

	public void FadeOut(Action OnComplete)
	{
		// Before each fade starts, the total count goes up by one, and IncrementCompleteCount is
		// passed as that fade's completion. The detector can then compare completions against the
		// six registered fades.
		MultiCompleteDetector multiCompleteDetector = new MultiCompleteDetector();
		multiCompleteDetector.IncrementTotalCount();
		Util.FadeOut(this.titleLabel, 0.1f, new Action(multiCompleteDetector.IncrementCompleteCount));
		multiCompleteDetector.IncrementTotalCount();
		Util.FadeOut(this.levelLabel, 0.1f, new Action(multiCompleteDetector.IncrementCompleteCount));
		multiCompleteDetector.IncrementTotalCount();
		Util.FadeOut(this.costLabel, 0.1f, new Action(multiCompleteDetector.IncrementCompleteCount));
		multiCompleteDetector.IncrementTotalCount();
		Util.FadeOut(this.limitLabel, 0.1f, new Action(multiCompleteDetector.IncrementCompleteCount));
		multiCompleteDetector.IncrementTotalCount();
		Util.FadeOut(this.titleBacking, 0.1f, new Action(multiCompleteDetector.IncrementCompleteCount));
		multiCompleteDetector.IncrementTotalCount();
		Util.FadeOut(this.levelBacking, 0.1f, new Action(multiCompleteDetector.IncrementCompleteCount));
		multiCompleteDetector.Start(delegate()
		{
			this.titleBacking.gameObject.SetActive(false);
			this.levelBacking.gameObject.SetActive(false);
			if (OnComplete != null)
			{
				OnComplete();
			}
		});
	}

	public void SetCostLabel(EntityController ec, int count, int modifier = 0)
	{
		// For walls, the gate_base count is taken off the wall tag count, so placedCount excludes
		// gates.
		int gateCount = 0;
		if (ec.entityId == TagEnum.wall)
		{
			gateCount = Main.GetInstance().tagQuery.Get(TagEnum.gate_base).Count;
		}
		int entityCount = Main.GetInstance().tagQuery.Get(ec.entityId).Count;
		int placedCount = entityCount - gateCount;
		int stashCount = Main.GetInstance().pm.GetStashCount(ec.name);
		int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(ec.entityId);
		bool hasRampingCosts = MarketItemConfig.HasRampingCosts(ec.entityId);
		TagEnum costType;
		if (hasRampingCosts)
		{
			// With ramping costs, the resource type comes from the step of the next piece,
			// placedCount + 1.
			DeltaConfig rampingCost = MarketItemConfig.GetRampingCost(ec.entityId, placedCount + 1);
			costType = rampingCost.tag;
		}
		else
		{
			costType = ec.GetCostType();
		}
		// totalAfterPlacing is the total after placing: placed 10, count 3, modifier 0 gives 13.
		int totalAfterPlacing = placedCount + count + modifier;
		// Pieces covered by the stash cost nothing. If the stash holds count or more, paidCount is
		// zero or negative and cost stays 0.
		int paidCount = count - stashCount;
		int totalStat = Main.GetInstance().pm.GetTotalStat(costType);
		int cost = 0;
		if (hasRampingCosts)
		{
			while (paidCount > 0)
			{
				// Ramping sums each new piece's own step: with totalAfterPlacing 13 and paidCount 2 it
				// adds steps 12 and 13.
				DeltaConfig pieceCost = MarketItemConfig.GetRampingCost(ec.entityId, totalAfterPlacing - paidCount + 1);
				cost += pieceCost.GetAmount();
				paidCount--;
			}
		}
		else if (paidCount > 0)
		{
			// Flat pricing example: paidCount 3 at an amount of 50 gives 150.
			cost = paidCount * ec.GetCostAmount();
		}
		// When the cost exceeds the resource on hand, the same number is shown in the error
		// colour.
		if (cost > totalStat)
		{
			this.costLabel.text = string.Concat(new object[]
			{
				UIMarkup.errorColor,
				NumericFormatter.ToDelimitedString(cost),
				UIMarkup.endMarkup,
				string.Empty,
				UIMarkup.GetResourceTextIcon(costType)
			});
		}
		else
		{
			this.costLabel.text = NumericFormatter.ToDelimitedString(cost) + string.Empty + UIMarkup.GetResourceTextIcon(costType);
		}
		// Shows totalAfterPlacing against the maximum, for example 13 against 12. The error colour
		// applies only when the total passes the maximum.
		this.limitLabel.text = string.Concat(new object[]
		{
			(totalAfterPlacing <= totalMaxStat) ? string.Empty : UIMarkup.errorColor,
			NumericFormatter.ToDelimitedString(totalAfterPlacing),
			"\\",
			NumericFormatter.ToDelimitedString(totalMaxStat)
		});
	}

	public void SetEntity(EntityController ec)
	{
		// The panel is shown and handed to the entity's overlay component before any labels are
		// filled.
		base.gameObject.SetActive(true);
		ec.GetOverlayComponent().addSelectedInfoWin(base.gameObject);
		this.titleLabel.text = UIMarkup.selectedItemNameColor + ec.GetDisplayName();
		this.SetLevelLabel(ec);
		// For troops, the title from GetDisplayName is replaced with the name from TroopConfig for
		// the entity ID.
		if (ec.GetTagComponent().HasTag(TagEnum.troop))
		{
			this.titleLabel.text = UIMarkup.selectedItemNameColor + TroopConfig.GetDisplayName(ec.entityId);
		}
		WinMgr.GetInstance().SetActiveAnimated(ec.gameObject, true, null);
		// Only a dragged entity gets a reference to this panel.
		if (ec.IsDragging())
		{
			ec.SetSelectedInfoWin(this);
		}
	}

	public void SetLevelLabel(EntityController ec)
	{
		// Checks run in a fixed order. Town halls show an age name; draggable purchases show a
		// drag or pick prompt; other built entities show their level, except citizen homes and
		// hero plazas, which show nothing.
		if (ec.IsUpgradable())
		{
			if (ec.GetTagComponent().HasTag(TagEnum.town_hall))
			{
				this.levelLabel.text = UIMarkup.levelColor + Age.GetAgeName(ec.GetAge());
			}
			else if (ec.IsPurchaseMode() && ec.IsDraggablePurchase())
			{
				if (ec.IsDragging())
				{
					this.levelLabel.text = UIMarkup.levelColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("selected_drag");
				}
				else
				{
					this.levelLabel.text = UIMarkup.levelColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("selected_pick");
				}
			}
			else if (ec.GetLevel() > 0 && !ec.GetTagComponent().HasTag(TagEnum.citizen_home) && !ec.GetTagComponent().HasTag(TagEnum.hero_plaza))
			{
				this.levelLabel.text = UIMarkup.levelColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + ec.GetLevel().ToString();
			}
			else
			{
				this.levelLabel.text = string.Empty;
			}
		}
		else if (Tag.HasTag(ec, TagEnum.shipment_delivery))
		{
			this.levelLabel.text = ec.GetShipmentName();
		}
		else if (Tag.HasTag(ec, TagEnum.emissary))
		{
			if (Tag.HasTag(ec, TagEnum.emissary_special_deal_trade_goods))
			{
				this.levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("being_delivered");
			}
			else
			{
				this.levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("selected_tribute");
			}
		}
		else
		{
			this.levelLabel.text = string.Empty;
		}
		// The level backing is hidden when the text is empty or the label is still nearly
		// transparent (alpha below 0.15), as it is right after FadeIn sets alpha to 0.
		if (this.levelLabel.text == string.Empty || this.levelLabel.alpha < 0.15f)
		{
			this.levelBacking.gameObject.SetActive(false);
		}
		else
		{
			this.levelBacking.gameObject.SetActive(true);
		}
		// Cost and limit are cleared while not dragging. Built troop camps that are not upgrading
		// reuse costLabel for a capacity count.
		if (!ec.IsDragging())
		{
			this.costLabel.text = string.Empty;
			this.limitLabel.text = string.Empty;
			if (ec.GetLevel() > 0 && !ec.IsUpgrading() && ec.HasTag(TagEnum.troop_camp))
			{
				this.UpdateCapacityLabel(ec);
			}
		}
	}

	/// <summary>
	/// For mercenary camps, both figures use integer division by the block size, so a population of
	/// 250 with a block size of 100 counts as 2. Castles count active generals against the GENERALS
	/// maximum. Other camps add troops queued in every building of the matching tag to the current
	/// population.
	/// </summary>
	private void UpdateCapacityLabel(EntityController ec)
	{
		int used = 0;
		int capacity = 0;
		if (ec.HasTag(TagEnum.mercenary_camp))
		{
			used = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize;
			capacity = ec.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
		}
		else if (ec.HasTag(TagEnum.castle))
		{
			used = ec.GetActiveGenerals().Count;
			capacity = ec.pm.GetTotalMaxStat(TagEnum.GENERALS);
		}
		else
		{
			int queuedPopulation = 0;
			// TROOPS capacity sums queues from barracks buildings; any other cap stat sums from
			// military buildings.
			TagEnum tag = (ec.CapStat() != TagEnum.TROOPS) ? TagEnum.military_building : TagEnum.barracks_building;
			using (IEnumerator<EntityController> enumerator = Main.GetInstance().tagQuery.Get(tag).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EntityController entityController = enumerator.Current;
					queuedPopulation += entityController.GetEnqueuedTroopPopulation();
				}
			}
			used = queuedPopulation + Main.GetInstance().troopMgr.GetTotalTroopPopulation(ec.CapStat());
			capacity = Main.GetInstance().troopMgr.GetTroopCapacity(ec.CapStat());
		}
		// A capacity of zero leaves the label empty rather than showing "used/0".
		if (capacity > 0)
		{
			this.costLabel.text = string.Concat(new string[]
			{
				NumericFormatter.ToDelimitedString(used),
				"/",
				NumericFormatter.ToDelimitedString(capacity)
			});
		}
		else
		{
			this.costLabel.text = string.Empty;
		}
	}
}
