/*
 * Keeps a list of selected troops and a cursor through it. Clicking the widget cycles to the next
 * troop, makes it the input handler's selection, centres the camera on it and shows its sprite and
 * a live health bar. With no troops it shows a greyed "cancel" sprite. Init must run before the
 * other methods, because it creates the list and health bar. After each display, m_currentIndex
 * already points past the troop shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectedTroopWinController : MonoBehaviour
{
	private const string NO_SELECTION_SPRITE = "cancel";

	public UISprite frontSprite;

	public UISprite backSprite;

	private HealthBar m_healthBar;

	private List<EntityController> m_troops;

	private GameInputArbitrator m_inputHandler;

	private int m_currentIndex;

	private EntityController m_currentTroop;

	public void AddTroopToSelectedList(EntityController troop)
	{
		this.m_troops.Add(troop);
		// A newly added troop is shown at once, then the index moves past it. With 3 troops the
		// index goes 2 to 3, so the next click wraps to 0.
		this.m_currentIndex = this.m_troops.Count - 1;
		this.UpdateUI();
		this.m_currentIndex++;
	}

	private void FixedUpdate()
	{
		if (this.m_currentTroop != null)
		{
			this.m_healthBar.SetHealthPercentage(this.m_currentTroop.GetHealth() / this.m_currentTroop.GetMaxHealth());
		}
	}

	private void GetNextTroop(bool select)
	{
		// The loop runs at most once, because its body always returns. An index past the end wraps
		// to 0 before use.
		while (this.m_troops != null && this.m_troops.Count > 0)
		{
			if (this.m_currentIndex >= this.m_troops.Count)
			{
				this.m_currentIndex = 0;
			}
			if (select)
			{
				this.SelectTroop();
			}
			this.UpdateUI();
			this.m_currentIndex++;
			return;
		}
		// With a null or empty list, the display drops to the greyed no-selection state.
		this.UpdateUI();
	}

	public void Init()
	{
		this.m_troops = new List<EntityController>();
		this.m_healthBar = new HealthBar(base.transform.FindChild("HealthBar").gameObject);
	}

	private void OnClick()
	{
		this.GetNextTroop(true);
	}

	public void OnOpen()
	{
		this.m_troops.Clear();
		this.m_inputHandler = Main.GetInstance().inputHandler;
		this.m_healthBar.Disable();
		this.frontSprite.spriteName = "cancel";
		this.frontSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		// A back-sprite alpha of 0 hides it while nothing is selected.
		this.backSprite.color = new Color(0.5f, 0.5f, 0.5f, 0f);
	}

	public void RemoveTroopFromSelectedList(EntityController troop)
	{
		this.m_troops.Remove(troop);
		// After a removal the display refreshes (select is false), so the input handler's
		// selection is left unchanged.
		this.GetNextTroop(false);
	}

	private void SelectTroop()
	{
		this.m_inputHandler.ChangeSelection(this.m_troops[this.m_currentIndex], false);
	}

	private void UpdateUI()
	{
		if (this.m_troops.Count > 0)
		{
			this.m_healthBar.Enable();
			this.m_currentTroop = this.m_troops[this.m_currentIndex];
			this.frontSprite.color = new Color(1f, 1f, 1f, 1f);
			this.backSprite.color = new Color(1f, 1f, 1f, 1f);
			Util.CenterCameraOnIsoPosition(this.m_currentTroop.isobody.position, delegate
			{
			});
			this.frontSprite.SetUISpriteNameUsingXmlId(this.m_currentTroop.name, false);
		}
		else
		{
			this.m_healthBar.Disable();
			this.m_currentTroop = null;
			this.frontSprite.spriteName = "cancel";
			this.frontSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			this.backSprite.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		}
	}
}
