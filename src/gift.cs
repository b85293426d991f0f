/*
 * Represents a gift item in the bag, built either from an entity config or from saved data. Its
 * name, description, quality and sort order come from the config's bag-gift helper. UseGift grants
 * what the config's purchased-resource helper lists: one building, then resources, collectibles,
 * equipment and spells. If the building cannot be placed or is at its limit, it returns false
 * before anything is granted.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using BgAnalysis;

public class Gift : ItemBase
{
	public EntityConfig m_config;

	public Gift()
	{
	}

	public Gift(EntityConfig config, int num = 1)
	{
		// Gifts made from a config get defineID -1 and the bag-gift type.
		defineID = -1;
		type = TagEnum.bagGift;
		tag = config.tag;
		this.num = num;
		m_config = config;
	}

	public Gift(Dictionary<string, object> data) : base(data)
	{
		// The base constructor must have set tag from the data first, because the config is looked
		// up by that tag.
		m_config = EntityConfig.Get(tag);
	}

	/// <summary>
	/// Gifts carry no extra fields; a new empty dictionary is returned on each call.
	/// </summary>
	public override Dictionary<string, object> GetExtraMsg()
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		return result;
	}

	public override string GetName()
	{
		return m_config.bagGiftHelperConfig.getName();
	}

	public override string IconName()
	{
		return m_config.tag.ToString();
	}

	public override string IsEquip()
	{
		return string.Empty;
	}

	public override string Description()
	{
		return m_config.bagGiftHelperConfig.getDescription();
	}

	public override string NumOrGrade()
	{
		return num.ToString();
	}

	public override void ShowInforWin()
	{
		WinMgr.GetInstance().ShowGiftGoodsInforWin(m_config.tag);
	}

	public override int GetQuality()
	{
		return m_config.bagGiftHelperConfig.getPriorityCategory();
	}

	/// <summary>
	/// Sorts by priority ascending, then by count descending, then by defineID ascending. E.g.
	/// equal priorities with counts 5 here and 3 there give 3 - 5 = -2, so this gift sorts first.
	/// otherItem must be a Gift.
	/// </summary>
	public override int compareItem(ItemBase otherItem)
	{
		Gift gift = otherItem as Gift;
		if (m_config.bagGiftHelperConfig.getPriority() == gift.m_config.bagGiftHelperConfig.getPriority())
		{
			if (gift.num == num)
			{
				return defineID - gift.defineID;
			}
			else
			{
				return gift.num - num;
			}
		}
		else
		{
			return m_config.bagGiftHelperConfig.getPriority() - gift.m_config.bagGiftHelperConfig.getPriority();
		}
	}

	public bool UseGift()
	{
		bool result = false;

		if(m_config.purchasedResourceHelperConfig.giftBuilding != null && m_config.purchasedResourceHelperConfig.giftBuilding.Count > 0)
		{
			// Only the first key is used; the count stored against it is not read.
			Dictionary<TagEnum, int>.KeyCollection keys = m_config.purchasedResourceHelperConfig.giftBuilding.Keys;
			TagEnum tag_e = TagEnum.NULL;
			foreach(TagEnum key in keys)
			{
				tag_e = key;
				break;
			}
			Vector3 v;
			// This entity is only a probe for free space and is destroyed on every path out of
			// this block.
			EntityController tempcontroller = GameObjectFactory.CreateEntityByConfig(tag_e, Main.GetInstance().pm);

			if(!Util.FindCanPlaceSpot(tempcontroller, out v, Util.GetCameraIsoPosition()))
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("no_extra_space"));
				MonoBehaviour.DestroyObject(tempcontroller.gameObject);
				return false;
			}

			EntityConfig config = EntityConfig.Get(tag_e);
			int limitCount = 0;
			// A config whose tag list holds 6 is capped at one instance; otherwise the cap is the
			// player's max stat for that tag.
			if (config.tagConfig.tags.Contains((ushort)6))
			{
				limitCount = 1;
			}
			else
			{
				limitCount = Main.GetInstance().pm.GetTotalMaxStat(tag_e);
			}
			
			// E.g. with a cap of 1 and one already built, the gift fails. Time-limited buildings
			// get their own message.
			if (EntityController.GetCountByType(tag_e) >= limitCount)
			{
				if (tempcontroller.HasTag(TagEnum.timelimit))
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("have_bless_moon"));
					MonoBehaviour.DestroyObject(tempcontroller.gameObject);
					return false;
				}
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("get_fail_building"), config.GetDisplayName()));
				MonoBehaviour.DestroyObject(tempcontroller.gameObject);
				return false;
			}
			// The real building is created apart from the probe and placed at the spot found for
			// it, then inserted and completed as a purchase.
			EntityController newController = GameObjectFactory.CreateEntityByConfig(tag_e, Main.GetInstance().pm);

			Util.FindCanPlaceSpot(newController, out v, Util.GetCameraIsoPosition());

			newController.ForcePosition(v);
			Main.GetInstance().InsertEntity(newController);
			newController.OnCompletePurchase(false, 0, true, 0, false);
			DBG.Log("领取建筑物成功: " + Main.GetInstance().player.id.id.ToString() + tag_e.ToString(), DBG.LogSeverity.WARN);
			GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), newController.GetDisplayName()));
			MonoBehaviour.DestroyObject(tempcontroller.gameObject);
		}


		if(m_config.purchasedResourceHelperConfig.giftResourece != null && m_config.purchasedResourceHelperConfig.giftResourece.Count > 0)
		{
			Dictionary<TagEnum, int> strategyGoodsResource = m_config.purchasedResourceHelperConfig.giftResourece;
			// Each of the four gift keys is added to its matching stat; any other keys in the
			// dictionary are ignored.
			if (strategyGoodsResource.ContainsKey(TagEnum.gold_gift1))
			{
				Main.GetInstance().pm.SimAdd(TagEnum.charge_gold, strategyGoodsResource[TagEnum.gold_gift1]);
			}
			
			if (strategyGoodsResource.ContainsKey(TagEnum.food_gift1))
			{
				Main.GetInstance().pm.SimAdd(TagEnum.charge_food, strategyGoodsResource[TagEnum.food_gift1]);
			}
			
			if (strategyGoodsResource.ContainsKey(TagEnum.oil_gift1))
			{
				Main.GetInstance().pm.SimAdd(TagEnum.charge_oil, strategyGoodsResource[TagEnum.oil_gift1]);
			}
			
			if (strategyGoodsResource.ContainsKey(TagEnum.gem_gift1))
			{
				Main.GetInstance().pm.SimAdd(TagEnum.GEMS, strategyGoodsResource[TagEnum.gem_gift1]);
			}
		}

		if(m_config.purchasedResourceHelperConfig.giftCollectible != null && m_config.purchasedResourceHelperConfig.giftCollectible.Count > 0)
		{
			Dictionary<TagEnum, int> tempDict = m_config.purchasedResourceHelperConfig.giftCollectible;
			foreach (TagEnum key in tempDict.Keys)
			{
				// Each collectible is added by its listed count and recorded in analytics with
				// that count.
				KnapsackAPI.Instance.AddOrSubMaterialBagGoods(key, tempDict[key]);
				BackgroundAnalysis.StatisticsItemsAdd(key, tempDict[key], ChangeReason.OPEN_GIFT);
			}
		}

		if(m_config.purchasedResourceHelperConfig.giftEquipment != null && m_config.purchasedResourceHelperConfig.giftEquipment.Count > 0)
		{
			Dictionary<TagEnum, int> tempDict = m_config.purchasedResourceHelperConfig.giftEquipment;
			foreach (TagEnum key in tempDict.Keys)
			{
				EquipmentSystem.EquipmentManger.GetInstance.AddEquipment(key, tempDict[key]);
				BackgroundAnalysis.StatisticsItemsAdd(key, 1, ChangeReason.OPEN_GIFT);
			}
		}

		if(m_config.purchasedResourceHelperConfig.giftSpell != null && m_config.purchasedResourceHelperConfig.giftSpell.Count > 0)
		{
			Dictionary<TagEnum, int> tempDict = m_config.purchasedResourceHelperConfig.giftSpell;
			foreach (TagEnum key in tempDict.Keys)
			{
				// The count is the number of copies; e.g. 3 adds the spell to the inventory three
				// times.
				for (int i = 0; i < tempDict[key]; ++i)
				{
					SpellMgr.instance.AddToSpellInventory(key);
				}
			}
		}
		// Any path that reaches here returns true, even when the config lists nothing to grant.
		result = true;

		return result;
	}
}
