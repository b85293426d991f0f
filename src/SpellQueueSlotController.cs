/*
 * Drives one slot in the spell training queue, showing how many of a spell are queued and its
 * icon. Pressing the slot's remove button refunds the spell's build cost, takes one spell out of
 * the factory's queue, saves the player state and refreshes the queue and training windows.
 * SetSpellFactory and SetSpellAndSpriteName must be called before a click, because SellSpell reads
 * the factory and the spell name they set.
 */
using UnityEngine;
using BgAnalysis;

public class SpellQueueSlotController : MonoBehaviour
{
    public int amount = 0;
    public float time = 0f;
    private string spellName;
    private string spellSpriteName;

    public int bucketIndex = 0;

    public UILabel amountLabel;
    public UISprite itemSprite;
    public GameObject removeButton;

    EntityController m_spellFactory;

    public void Init()
    {
        // Each call to Init adds one more handler to the same button, and every added handler runs
        // on each click.
        UIEventListener listener = UIEventListener.Get(removeButton);
        listener.onClick += delegate(GameObject go) {
            DBG.AddEventHistory("spell click: " + spellName);
            // The refund comes before the save, so the saved state already includes the returned
            // resources.
            SellSpell();
            Main.GetInstance().SavePlayerState();

            WinMgr.GetInstance().UpdateSpellQueueWin();
        };
    }

    void SellSpell()
    {
        TagEnum tag = Tag.GetTagFromString(this.spellName);

        TagEnum resourceType = SpellMgr.instance.GetBuildCostKey(tag);
        int price = SpellMgr.instance.GetBuildCostAmount(tag);

        // Read before SimAdd, so the analytics event records the amounts as they were before the
        // refund.
        int before = m_spellFactory.pm.GetTotalStat(resourceType);
        int max = m_spellFactory.pm.GetTotalMaxStat(resourceType);

        Analytics.Platform.EarnEvent("cancel", "train_spell", string.Empty, resourceType, price, price, 0, 0, Tag.GetStringFromTag(tag), SpellMgr.instance.GetSpellLevel(tag), 0, 1, before, max);

        // The refund goes to Main's stat holder, while the before and max values above come from
        // the factory's pm.
        Main.GetInstance().pm.SimAdd(resourceType, price);
        BackgroundAnalysis.StatisticsResourcesAdd(resourceType, price, GETRESON.NONE);
        m_spellFactory.DequeueSpell(tag);

        WinMgr.GetInstance().trainSpellsWin.UpdateCapacityLabel();
        WinMgr.GetInstance().trainSpellsWin.RefreshSlots();

    }

    public void SetSpellAndSpriteName(string spell_name)
    {
        this.spellName = spell_name;
        SetSpellSpriteName(spell_name);
    }

    public void SetSpellFactory(EntityController sf)
    {
        if (m_spellFactory != sf)
        {
            m_spellFactory = sf;
        }
    }

    private void SetSpellSpriteName(string spell_name)
    {
        TagEnum spell = Tag.GetTagFromString(spell_name);
        int level = SpellMgr.instance.GetSpellLevel(spell);
        // The sprite name uses the spell level at the moment it is set and is only worked out
        // again when SetSpellAndSpriteName is called.
        spellSpriteName = Util.GetSpellSpriteName(spell, level);
    }

    public void UpdateUI()
    {
        // For example, amount 3 shows as "[x]3".
        amountLabel.text = "[x]" + amount;

        itemSprite.SetUISpriteNameUsingXmlId(spellSpriteName, false);
        itemSprite.MakePixelPerfect();
    }
}
