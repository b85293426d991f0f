/*
 * Shows one reward or cost entry as an icon plus an "x<count>" label. The sprite name is chosen by
 * precedence: equipment config (using level) first, then troops (using the player's current troop
 * level), then fixed sprites for gems, food, gold and oil, and otherwise the tag's own name.
 */
using UnityEngine;
using EquipmentSystem;

public class SimpleInfoSlotController : MonoBehaviour {

	public UISprite slotSprite;
	public UILabel messageLabel;

	public void Init(TagEnum entity, int count, int level = 0)
	{
		TagEnum entityTemp = entity;
		string name=string.Empty;

		if(Main.gameConfig.equipmentConfig.Exists(x => x.id == entity))
		{
			Equipment equip = EquipmentSystem.EquipmentManger.GetInstance.GetEquipment(entity, level);
			name = equip.IconName();
		}
		else if(Main.gameConfig.troops.ContainsKey(entityTemp))
		{
			// The level argument is ignored for troops; the sprite follows the level returned by
			// GetTroopLevel.
			int lvl = Main.GetInstance().pm.GetTroopLevel(entityTemp);
			name = Util.GetUnitSpriteName(entityTemp,lvl);
		}
		else if(entity == TagEnum.GEMS)
		{
			name = TagEnum.purchased_crowns_smalltest.ToString();
		}
		else if(entity == TagEnum.FOOD)
		{
			name = TagEnum.purchased_food_half.ToString();
		}
		else if(entity == TagEnum.GOLD)
		{
			name = TagEnum.purchased_gold_half.ToString();
		}	
		else if(entity == TagEnum.OIL)
		{
			name = TagEnum.purchased_oil_half.ToString();
		}	
		else
		{
			name = entity.ToString() ;
		}
		slotSprite.SetUISpriteNameUsingXmlId(name);
		slotSprite.MakePixelPerfect ();
		WinMgr.MakePixelPerfectTimesPercent (slotSprite, 0.8f);

		// For example, a count of 5 displays "x5".
		messageLabel.text = "x"+ count;
	}
}
