/*
 * Controls one progress-bar item: an item sprite scaled by whichever size flag is set, fade in and
 * out through its UIPanel, a click forwarded to ClickEvent, and a row of worker head icons.
 * SetWorkers clears old icons from workerGrid, clones workerSlot once for each citizen on the
 * given job, and asks the UIGrid to lay them out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressBarController : MonoBehaviour
{
	public GameObject label;

	public UISprite itemSprite;
	public UISprite item2Sprite;
	public UISprite backSprite;
	public GameObject workerGrid;
	public GameObject workerSlot;

	public bool isSpriteSmall = false;
	public bool isSpriteMedium = false;
	public bool isSpriteLarge = false;
	public bool isSpriteSpell = false;
	public bool isSpriteBook = false;
	public System.Action ClickEvent;
	public TagEnum type;

	// Use this for initialization
	void Start()
	{
		if (collider == null)
		{
		}
	}

	// Update is called once per frame
	void Update()
	{
			

	}

	public void FadeOut(System.Action OnComplete)
	{
		Util.FadeOut(gameObject.GetComponent<UIPanel>(), 0.25f, OnComplete);
	}

	public void FadeIn()
	{
		// Alpha is zeroed first so the fade always starts from fully transparent.
		gameObject.GetComponent<UIPanel>().alpha = 0.0f;
		Util.FadeIn(gameObject.GetComponent<UIPanel>(), 0.25f);
	}

	public void SetSpriteActive(bool onoff)
	{
		if (itemSprite != null)
		{
			itemSprite.gameObject.SetActive(onoff);
		}
		if (backSprite != null)
		{
			backSprite.gameObject.SetActive(onoff);
		}
		if (item2Sprite != null)
		{
			item2Sprite.gameObject.SetActive(onoff);
		}
	}

	public void SetSprite(string sprite)
	{
		if (itemSprite != null)
		{
			SetSpriteActive(true);
			if (sprite != itemSprite.spriteName)
			{
				// The flags are checked in the order large, spell, book, medium, small and the
				// first one set wins, scaling to 0.9, 0.75, 0.75, 0.75 or 0.35 of pixel-perfect
				// size; with no flag set, the sprites are shown but the name is left unchanged.
				if (isSpriteLarge)
				{
					itemSprite.SetUISpriteNameUsingXmlId(sprite);
					WinMgr.MakePixelPerfectTimesPercent(itemSprite, 0.9f);
				}
				else if (isSpriteSpell)
				{          
					// In spell mode the argument is a tag name: the current spell level is looked
					// up and combined with the tag to build the real sprite name.
					TagEnum sType = Tag.GetTagFromString(sprite);
					int level = SpellMgr.instance.GetSpellLevel(sType);

					sprite = Util.GetSpellSpriteName(sType, level);
					itemSprite.SetUISpriteNameUsingXmlId(sprite);
					WinMgr.MakePixelPerfectTimesPercent(itemSprite, 0.75f);
				}
				else if (isSpriteBook)
				{
					itemSprite.SetUISpriteNameUsingXmlId(sprite);
					WinMgr.MakePixelPerfectTimesPercent(itemSprite, 0.75f);
				}

				else if (isSpriteMedium)
				{
					itemSprite.SetUISpriteNameUsingXmlId(sprite);
					WinMgr.MakePixelPerfectTimesPercent(itemSprite, 0.75f);
				}
				else if (isSpriteSmall)
				{
					itemSprite.SetUISpriteNameUsingXmlId(sprite);
					WinMgr.MakePixelPerfectTimesPercent(itemSprite, 0.35f);
				}
			}
		}
	}
	
	/// <summary>
	/// Receives the UI click message and forwards it to ClickEvent, if one is assigned.
	/// </summary>
	void OnClick()
	{
		if (ClickEvent != null)
			ClickEvent();
	}
	
	public void ToggleWorkers(bool onoff)
	{
		if (workerGrid != null && workerSlot != null)
		{
			workerGrid.SetActive(onoff);
		}
	}
	
	public bool HasWorkers()
	{
		// Only children after the first are counted, matching ClearWorkers, which never removes
		// index 0.
		return (workerGrid != null && workerSlot != null && workerGrid.transform.childCount > 1);
	}
	
	public void ClearWorkers()
	{
		// The loop stops before index 0, so the first child is kept; workerGrid must be assigned
		// here.
		for (int i = workerGrid.transform.childCount - 1; i > 0; --i)
		{
			NGUITools.Destroy(workerGrid.transform.GetChild(i).gameObject);
		}
	}

	public void SetWorkers(EntityController job)
	{
		if (workerGrid != null && workerSlot != null)
		{
			ClearWorkers();
			// The template stays hidden and each clone is activated on its own.
			NGUITools.SetActive(workerSlot, false);
			List<EntityController> citizens = Main.GetInstance().citizenManager.GetCitizensOnJob(job);

			foreach (EntityController citizen in citizens)
			{
				GameObject slot = NGUITools.AddChild(workerGrid, workerSlot);

				string spriteName = citizen.GetGender() == TagEnum.Male ? "malecitizen" : "femalecitizen";
				// Each clone needs a child named headSprite, or the lookup fails.
				GameObject headSprite = slot.transform.FindChild("headSprite").gameObject;
				headSprite.GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteName);
				NGUITools.SetActive(slot, true);
			}



			UIGrid grid = workerGrid.GetComponent<UIGrid>();
			// The grid is optional; repositionNow asks it to re-lay out the new icons around a
			// centre pivot.
			if ((bool)grid)
			{
				grid.pivot = UIWidget.Pivot.Center;
				grid.repositionNow = true;
			}
		}
	}
}
