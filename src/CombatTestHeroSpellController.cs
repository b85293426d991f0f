/*
 * Drives one general's spell button in the combat test: Init binds an entity, shows its active
 * spell icon and wires clicks, and Update keeps the unusable overlay in step with whether the
 * entity is alive.
 */
using UnityEngine;

public class CombatTestHeroSpellController : MonoBehaviour
{
	public GameObject m_selectedSprite;
	public UISprite m_frontSprite;
	public GameObject m_unableSprite;

	private EntityController ec;
	private bool isAttacker;
	private bool isDead;

	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate90 __Hitfix0_Init;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Select;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Unselect;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SpellClicked;

    public CombatTestHeroSpellController()
    {
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:54]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:54]
    }

	public void Init(EntityController c, bool isAttacker)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:56]
        if (__Hitfix0_Init != null){ __Hitfix0_Init(this,c,isAttacker); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:56]

		ec = c;
		this.isAttacker = isAttacker;

		TroopConfig config = TroopConfig.Get(ec.entityId);
		// Only generals with an active spell get their icon; others keep the sprite's current one.
		if (config.type == TagEnum.general && config.activeSpell != TagEnum.none)
		{
			m_frontSprite.SetUISpriteNameUsingXmlId(config.activeSpell.ToString());
		}

		isDead = false;
		m_selectedSprite.SetActive(false);
		m_unableSprite.SetActive(false);

		// On click a living general clears every general's spell selection in the deploy window,
		// prepares its own spell for its side, then highlights itself; a dead one ignores the
		// click.
		gameObject.AddComponent<InputHandler>().OnClickEventCallback += () => {

            // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
            if (__Hitfix0_SpellClicked != null) { __Hitfix0_SpellClicked(this); return; }
            // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

			if (!ec.IsDead())
			{
				WinMgr.GetInstance().combatTestDeployTroopWin.ClearAllGeneralSpells();
				WinMgr.GetInstance().combatTestDeployTroopWin.PrepareGeneralSpell(ec.entityId, isAttacker);
				Select();
			}
		};
	}

	public void Update()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
        if (__Hitfix0_Update != null){ __Hitfix0_Update(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

		if (!isDead)
		{
			// A null entity counts as dead; the isDead flag makes the overlay change only on
			// transitions, not every frame.
			if (ec == null || ec.IsDead())
			{
				isDead = true;
				m_unableSprite.SetActive(true);
			}
		}
		// Revival path; the bool check on ec skips a missing entity before IsDead is called.
		if (isDead && ec && !ec.IsDead())
		{
			isDead = false;
			m_unableSprite.SetActive(false);
		}
	}

	/// <summary>
	/// Only toggles the highlight; the spell itself is prepared by the click handler.
	/// </summary>
	public void Select()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
        if (__Hitfix0_Select != null){ __Hitfix0_Select(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

		m_selectedSprite.SetActive(true);
	}

	public void Unselect()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
        if (__Hitfix0_Unselect != null){ __Hitfix0_Unselect(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

		m_selectedSprite.SetActive(false);
	}
}
