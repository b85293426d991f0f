/*
 * Drives one slot of the troop training queue. Init wires the remove button to a handler that
 * sells one troop of this type through the TrainTroopsWinController, then refreshes the queue and
 * message windows. Update fires the same handler again while the button is held, and UpdateUI
 * redraws the amount and the unit sprite.
 */
using UnityEngine;
using System;

public class TroopQueueSlotController : MonoBehaviour
{
    public int         amount;
    public float       time;
    public TagEnum     troopName;
    public int         bucketIndex;
    public int         timeLeft;
    public UILabel     amountLabel;
    public UISprite    itemSprite;
    public GameObject  removeButton;

    private UIEventListener.VoidDelegate m_onClick;
    private ButtonRepeater m_repeater;

    public void Init(TrainTroopsWinController winController)
    {
        m_onClick = (go) =>
        {
            winController.FindTroopSlotController(troopName.ToString()).SellTroop();
            winController.UpdateQueueWin();
            winController.UpdateMessageWin();
        };
                
        // Each Init call adds another handler, and nothing here removes one.
        UIEventListener.Get(removeButton).onClick += m_onClick;
        
        // This is null when removeButton has no ButtonRepeater; Update and OnDisable then do
        // nothing.
        m_repeater = removeButton.GetComponent<ButtonRepeater>();
    }
    
    public void OnDisable()
    {
        if (m_repeater != null)
        {
            m_repeater.OnPress(false);
        }
    }
    
    public void Update()
    {
        if (m_repeater != null)
        {
            if (m_repeater.IsPressed())
            {
                if (RailsMgr.Instance.CanHoldRepeatClick() && m_repeater.IsClickReady())
                {
                    m_repeater.RegisterClick();
                    m_onClick(gameObject);
                }
            }
        }
    }

    public void UpdateUI()
    {
        // An amount of 5 shows as "[x]5"; the sprite follows the player's current level for this
        // troop.
        amountLabel.text = "[x]" + amount;        
        
        int level = Main.GetInstance().pm.GetTroopLevel(troopName);
        String spriteName = Util.GetUnitSpriteName(troopName, level);
        itemSprite.SetUISpriteNameUsingXmlId(spriteName);
        WinMgr.MakePixelPerfectTimesPercent(itemSprite, 0.9f);
    }
}
