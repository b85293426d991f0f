using System;
using System.Collections.Generic;
using UnityEngine;

public class MapEditorSlotController : MonoBehaviour {

	// labels for the assorted items we have
	public UILabel titleLabel;
	public UILabel countLabel;
	public UILabel levelLabel;

	// background image, used to maintain aspect ratio for various resolution and devices
	public UnityEngine.GameObject frontWin;
	// sprite to show up
	public tkUISprite frontSprite;
	// background sprite
	public UISprite backSprite;

	// animation iten to slide item in
	public UITweener slideIn;

	// list of all the entities that match this thing
	private List<EntityController> m_ecs;

	// action to execute upon clicks
	private Action<MapEditorSlotController> m_onClick;

    public MapEditorSlotController() {
        this.m_ecs = new List<EntityController>();
    }

    /// <summary>
    /// join another entityController
    /// </summary>
    /// <param name="ec"></param>
    public void AddEntity(EntityController ec) {
        // Duplicates are ignored, so the count equals the number of distinct entities.
        if (m_ecs.Contains(ec)){
            return;
        }
        m_ecs.Add(ec);
    }

    public EntityController GetFirstEntity() {
        // Throws when the slot is empty; callers check Count first, as GetTitle and GetLevel do.
        return m_ecs[0];
    }

    private string GetLevel() {
        // Entities whose max level is zero or less show no level text.
        if (m_ecs.Count == 0 || GetFirstEntity().GetMaxLevel() <= 0) {
            return string.Empty;
        }
        return Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_level") + GetFirstEntity().GetLevel();
    }

    public int GetQuantity() {
        return m_ecs.Count;
    }

    /// <summary>
    /// Returns a string representing the quantity of entities this Slot controls
    /// </summary>
    public string GetQuantityString() {
        // A single entity shows no count; three entities show "x3".
        return (m_ecs.Count > 1)
            ? "x" + m_ecs.Count
            : string.Empty;
    }

    private string GetTitle() {
        if (m_ecs.Count == 0) {
            return string.Empty;
        }
        return GetFirstEntity().GetDisplayName();
    }

    public bool HasEntity(EntityController ec) {
        return m_ecs.Contains(ec);
    }

    public void Init(EntityController ec, Action<MapEditorSlotController> OnClick) {
        m_onClick = OnClick;
        

        // The entity must be added before GetFirstEntity is read below, or the list is empty and
        // indexing throws.
        AddEntity(ec);

        var name = GetFirstEntity().name;
        titleLabel.text = GetTitle();
        countLabel.text = GetQuantityString();
        levelLabel.text = GetLevel();
        // The sprite is switched only when an image config exists for the entity name; otherwise
        // the existing sprite stays.
        if (UIImageConfig.Get(name) != null){
            frontSprite.UsesTK = false;
            frontSprite.SetUISpriteNameUsingXmlId(name, false);
            // Scales the pixel-perfect size to 66 percent.
            WinMgr.MakePixelPerfectTimesPercent(frontSprite, 0.66f);
            frontSprite.SetUIZPosition(-100f);
        }

        // Replaces any earlier click action, so calling Init again does not stack handlers.
        this.gameObject.GetComponent<InputHandler>().OnClickAction = new Action(this.OnSlotClicked);
    }

    /// <summary>
    /// check if this Item can be joined to the Current Slot
    /// </summary>
    /// <param name="ec"></param>
    public bool IsEntityMatch(EntityController ec) {
        // All goody ruin variants share one slot regardless of id or level.
        if (this.IsGoodyRuin(ec) && this.IsGoodyRuin(this.GetFirstEntity()))
{
            return true;
        }
        // Other entities group only when both id and level match, so a level 2 and a level 3 of
        // the same building get separate slots.
        return this.GetFirstEntity().entityId == ec.entityId && this.GetFirstEntity().GetLevel() == ec.GetLevel();
    }

    public bool IsGoodyRuin(EntityController ec) {
        switch (ec.entityId) {
            case TagEnum.GoodyRuins:
            case TagEnum.GoodyRuins2:
            case TagEnum.GoodyRuins3:
            case TagEnum.GoodyRuins4:
            case TagEnum.GoodyRuins5:
            case TagEnum.GoodyRuins6: {
                return true;
            }
            default: {
                return false;
            }
        }
    }

    /// <summary>
    /// Refresh slot info
    /// </summary>
    public void Refresh() {
        titleLabel.text = GetTitle();
        levelLabel.text = GetLevel();
        countLabel.text = GetQuantityString();
    }

    public void RemoveEntity(EntityController ec) {
        if (m_ecs.Contains(ec)) {
            m_ecs.Remove(ec);
            return;
        }
        // Removing an absent entity only logs a warning and leaves the list unchanged.
        DBG.Log("Trying to remove element that does not exist", DBG.LogSeverity.WARN);
    }

    private void OnSlotClicked() {
        m_onClick(this);
    }
}
