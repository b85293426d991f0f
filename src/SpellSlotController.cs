/*
 * Drives one slot button in the spell bar, showing the spell's icon, its count, its cooldown and a
 * highlight when selected. Init sets the spell and reads its troop gate, and the setters only
 * change state. UpdateUI redraws the slot from that state and from SpellMgr's cooldown data each
 * time it is called. A slot whose name is NULL counts as empty, and its icon and count are hidden.
 */
using UnityEngine;

public class SpellSlotController : MonoBehaviour
{
    public UISprite m_frontSprite;
    public UISprite m_BackSprite;
    public UILabel m_titleLabel;
    public UILabel m_countLabel;
    public UILabel m_cooldownLabel;
    public UISprite m_selectedSprite;
    public UISprite m_textbackSprite;

    private TagEnum m_name;
    private int m_count;
    private bool m_isSelected;
    private TagEnum m_troopGate;

    public void Init(TagEnum spell)
    {
        m_name = spell;
        m_count = 1;
        m_isSelected = false;

        // Read only here; SetName changes the spell without updating the troop gate.
        m_troopGate = SpellConfig.Get(spell).troopGate;
    }

    public void UpdateSprite()
    {
        if (m_name != TagEnum.NULL)
        {
            m_frontSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(m_name));
            // For a player of the GERMANY nation, the perpetual_rally icon is swapped for the
            // german_bonus_rally icon.
            if (m_name == TagEnum.perpetual_rally && Main.GetInstance().pm.GetNation() == TagEnum.GERMANY)
            {
                m_frontSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(TagEnum.german_bonus_rally));
            }

        }
    }

    public void UpdateUI()
    {
        bool isCooldowning = SpellMgr.instance.OnCooldown(m_name);
        bool enable = GetIsEnabled();
        m_frontSprite.gameObject.SetActive(enable);
        m_titleLabel.gameObject.SetActive(false);
        m_countLabel.gameObject.SetActive(enable);

        // The slot is dimmed when it has no count left or is cooling down: a count of 2 on
        // cooldown still shows the grey half-transparent icon and the dead frame.
        bool hasSpellCount = ((m_count > 0) && (!isCooldowning));
        m_frontSprite.color = (hasSpellCount) ? new Color(1f, 1f, 1f, 1f) : new Color(0.75f, 0.75f, 0.75f, 0.5f);
        m_BackSprite.color = (hasSpellCount) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 1f);
        m_BackSprite.spriteName = (hasSpellCount) ? "unitFrameButtonBlue186x256" : "unitFrameButton186x256Dead";
        m_textbackSprite.color = (hasSpellCount) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0f);

        // The fade-in runs only when the highlight changes from hidden to selected, going from
        // alpha 0 to 1 over 0.05 seconds.
        if (m_isSelected && !m_selectedSprite.gameObject.activeSelf)
        {
            Color c = m_selectedSprite.color;
            c.a = 1;
            TweenColor tc = TweenColor.Begin(m_selectedSprite.gameObject, 0.05f, c);
            c.a = 0f;
            tc.from = c;
        }
        m_selectedSprite.gameObject.SetActive(m_isSelected);

        // The title text is still set even though the title label was hidden above.
        m_titleLabel.text = Tag.GetStringFromTag(m_name);
        m_countLabel.text = m_count.ToString();

        if (isCooldowning)
        {
            m_cooldownLabel.gameObject.SetActive(true);
            m_cooldownLabel.text = UIMarkup.GetTimeString(SpellMgr.instance.CooldownRemaining(m_name));
        }
        else
        {
            m_cooldownLabel.gameObject.SetActive(false);
        }

        // Combat tactics always hide the count, which overrides the earlier SetActive(enable).
        if (SpellConfig.Get(m_name).combatTactic)
        {
            m_countLabel.gameObject.SetActive(false);
        }
        else
        {
            m_countLabel.gameObject.SetActive(enable);
        }
    }

    #region setters/getters

    /// <summary>
    /// The setters do not redraw anything; UpdateUI must be called to show the change.
    /// </summary>
    public void SetName(TagEnum name)
    {
        this.m_name = name;
    }

    public void SetCount(int count)
    {
        this.m_count = count;
    }

    public void SetSelected(bool isSelected)
    {
        this.m_isSelected = isSelected;
    }

    #endregion

    #region Getters
    public bool GetIsEnabled()
    {
        return (m_name != TagEnum.NULL);
    }
    public int GetCount()
    {
        return m_count;
    }

    public TagEnum GetName()
    {
        return m_name;
    }

    public TagEnum GetTroopGate()
    {
        return m_troopGate;
    }
    #endregion

    /// <summary>
    /// A click only redraws the slot and does not change the selection.
    /// </summary>
    private void OnClick()
    {
        UpdateUI();
    }

    private void Update()
    {

    }
}
