/*
 * Lets the player place several copies of an entity by dragging a line. Init must run first,
 * because it sets the callbacks, Main and the confirmation overlay. The first confirmation fixes
 * an anchor. OnMoving then lays preview copies along a line from the anchor toward the pointer,
 * and each later confirmation passes those previews to the OK callback and counts them against the
 * budget. Copies are hidden and kept in a private pool instead of being destroyed. Placement ends
 * on cancel, or once the placed count equals the budget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class DraggablePlacementHelper : IHelper {
	private EntityController ec;
	private int m_numDraggables;	// how many total objects can be placed (including ec itself)
	private bool m_enabled;
    private Main m_main;
    private Action<DraggablePlacementHelper> m_OnOkClick;
    private Action<DraggablePlacementHelper> m_OnCancelClick;

    private List<EntityController> m_objectsToPlace;    // objects explicitly picked to be placed down; per user selection
	private HashSet<Vector3> m_objectsToPlacePositions;
    /// <summary>
    /// End point of the last line drawn. OnMoving redraws only when the new end point is at least
    /// 0.5 away from it, and Init resets it to zero.
    /// </summary>
    private Vector3 m_lastClampedPositon;

    private SelectedInfoWinController m_selectedInfoController;
    private bool m_anchorPositionReady;
    private Vector3 m_anchorPosition;
    /// <summary>
    /// Last point DrawObjects tried, whether it was accepted or not. The next confirmation moves
    /// the anchor here.
    /// </summary>
    private Vector3 m_nextAnchorPosition;

    private List<EntityController> m_objectPool;
    /// <summary>
    /// Running total over all confirmations. It is compared with m_numDraggables to find how much
    /// of the budget is left.
    /// </summary>
    private int m_totalObjectsPlaced;

    public DraggablePlacementHelper(EntityController ec) {
		this.ec = ec;
        m_objectsToPlace = new List<EntityController>();
        m_objectPool = new List<EntityController>();
        m_objectsToPlacePositions = new HashSet<Vector3>();
    }

	public void Init(int numDraggables, Action<DraggablePlacementHelper> OnOkClick, Action<DraggablePlacementHelper> OnCancelClick) {
        m_OnOkClick = OnOkClick;
        m_OnCancelClick = OnCancelClick;
        m_main = Main.GetInstance();

		m_enabled = true;
        m_numDraggables = numDraggables;

        this.ec.gameObject.SetActive(true);
        this.ec.StartPurchaseMode();

        if(this.ec.gameObject.GetComponent<SimpleConfirmationOverlay>() == null) {
            this.ec.gameObject.AddComponent<SimpleConfirmationOverlay>();
        }
        // Casting null to ICollection<EntityController> decides which Init overload receives the
        // null argument.
        this.ec.gameObject.GetComponent<SimpleConfirmationOverlay>().Init(null, (ICollection<EntityController>)null);
        this.ec.GetComponent<SimpleConfirmationOverlay>().SetConfirmationAction(InternalOnConfirmationClick);
        this.ec.GetComponent<SimpleConfirmationOverlay>().SetCancelAction(InternalOnCancelClick);

        m_main.inputHandler.LockSelection(this.ec);
        m_objectsToPlace.Clear();
        m_objectPool.Clear();
        m_lastClampedPositon = Vector3.zero;
        m_totalObjectsPlaced = 0;

        m_anchorPositionReady = false;

        m_selectedInfoController = ec.GetOverlayComponent().selectedInfoWin.GetComponent<SelectedInfoWinController>();

        m_selectedInfoController.levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("placement_moveto");
    }

    /// <summary>
    /// Releases the current previews first, then walks the line and takes a pooled copy for each
    /// point. A copy is kept only where placement is allowed and goes straight back to the pool
    /// otherwise. Rejected points do not count, so the walk goes on until the line ends or the
    /// previews fill the remaining budget. For example, with a budget of 5 and 2 already placed, at
    /// most 3 previews are made.
    /// </summary>
    private void DrawObjects(Vector3 from, Vector3 to) {
        if(m_enabled) {
            ReleaseObjectsToPlace();
            LineHelper line = LineHelper.GetOne(from, to, 1f);

            while(!line.Done() && m_objectsToPlace.Count < m_numDraggables - m_totalObjectsPlaced) {
                Vector3 pos = line.Next();

                this.m_nextAnchorPosition = pos;
                EntityController newo = GetObject(this.ec.entityId);
                
                newo.gameObject.SetActive(true);
                newo.ForcePosition(pos);

                if(Util.BuildingPlacementAllowed(newo)) {
                    newo.display.StartTintMode(Color.green);
                    m_objectsToPlace.Add(newo);
                    m_objectsToPlacePositions.Add(newo.isobody.position);
                    // The label shows how many copies would still be left if these previews were
                    // placed.
                    this.m_selectedInfoController.levelLabel.text = "[x]" + (m_numDraggables - m_totalObjectsPlaced - m_objectsToPlace.Count);
                } else {
                    ReleaseObject(newo);
                }
            }
            LineHelper.PutOneBack(line);
        }
    }
    public void ExitDraggablePlacementMode() {		
        m_main.inputHandler.UnlockSelection(true);
        m_main.inputHandler.SetMoveHappened(false);
        ActionWinController.GetInstance().SetOnMove(false);
        ReleaseObjectsToPlace();
        // The dragged entity itself goes back to the factory pool, so the caller must not keep
        // using it after this.
        GameObjectFactory.AddToEntityPool(ec.entityId, this.ec);
		this.ec.DestroySimpleConfirmationOverlay();
		m_enabled = false;
	}

	//---------------
	// Event Handlers

    private void InternalOnConfirmationClick() {
        // On the first confirmation, the entity's own spot becomes the first preview and the
        // anchor, but only if placement is allowed there; otherwise nothing happens. On later
        // confirmations the anchor moves to the last point tried, and the OK callback still fires
        // even when the entity's current spot is not allowed.
        if(Util.BuildingPlacementAllowed(this.ec)) {
            if(!m_anchorPositionReady) {
                EntityController newo = GetObject(this.ec.entityId);
                newo.gameObject.SetActive(true);
                newo.ForcePosition(this.ec.isobody.position);
                m_objectsToPlace.Add(newo);
                m_objectsToPlacePositions.Add(newo.isobody.position);
                m_anchorPosition = this.ec.isobody.position;
            }
            else {
                m_anchorPosition = this.m_nextAnchorPosition;
            }
        } else if(!m_anchorPositionReady) {
            return;
        }
        m_anchorPositionReady = true;

        // The callback reads the previews through GetObjectsToPlace. Their count is added
        // afterwards, and then they are released.
        m_OnOkClick(this);
        m_totalObjectsPlaced += m_objectsToPlace.Count;

        // Once the budget is used up, placement mode ends. The steps after this do not run once
        // the helper is disabled.
        if(m_numDraggables == m_totalObjectsPlaced) {
            ExitDraggablePlacementMode();
            return;
        }

        // Passing the anchor itself makes the difference zero, so this only clears the previews
        // and does not draw a new line.
        OnMoving(m_anchorPosition);
        this.ec.ForcePosition(m_anchorPosition);
        ReleaseObjectsToPlace();
        this.ec.display.Show();
        this.ec.display.SetMoveMode(true);
        
        if(Util.BuildingPlacementAllowed(this.ec))    ec.display.SetFootprintColor(Color.green);
        else ec.display.SetFootprintColor(Color.red);

        m_selectedInfoController.levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("placement_drag");
    }

    private void InternalOnCancelClick() {       
        ExitDraggablePlacementMode();
        m_OnCancelClick(this);
    }

    public void OnMoving(Vector3 endPosition) {
        if(m_anchorPositionReady && m_enabled) {
            Vector3 posDiff = endPosition - m_anchorPosition;
            if(posDiff == Vector3.zero) {
                ReleaseObjectsToPlace();
            } else {
                // Extends the drag by one unit. For example, an anchor at the origin and a pointer
                // at (3,0,0) give a length of 4: newDir1 sits 1 unit out along the angle and
                // newDir2 sits 4 units out.
                Vector3 norm = Vector3.Normalize(posDiff);
                posDiff += norm;

                float angle = Util.Clamp(Mathf.Atan2(posDiff.y, posDiff.x), 1.570796f);
                Vector3 newDir1 = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) + m_anchorPosition;
                Vector3 newDir2 = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * posDiff.magnitude + m_anchorPosition;

                newDir2 = Util.ClampV3(newDir2, 1f);
                if(Vector3.Distance(m_lastClampedPositon, newDir2) >= 0.5f) {
                    DrawObjects(newDir1, newDir2);
                    m_lastClampedPositon = newDir2;
                }
            }
        }
    }

    //-----------------------
    // end Event Handlers

    //------------------------
    // Private methods
    private void ReleaseObject(EntityController obj) {
        obj.gameObject.SetActive(false);
        m_objectPool.Add(obj);
    }
    private void ReleaseObjectsToPlace() {
        foreach(var t in m_objectsToPlace) {
            ReleaseObject(t);
        }
        m_objectsToPlace.Clear();
    }
    /// <summary>
    /// Reuses the oldest pooled copy when one exists. Otherwise it creates a new one from the
    /// entity's id and sets it to the same level in purchase mode.
    /// </summary>
    private EntityController GetObject(TagEnum tag) {
        EntityController ecToReturn;
        if(m_objectPool.Count > 0) {
            ecToReturn = m_objectPool[0];
            m_objectPool.RemoveAt(0);
        } else {
            ecToReturn = GameObjectFactory.CreateEntityByConfig(ec.entityId, Main.GetInstance().pm);
            ecToReturn.SetLevel(ec.GetLevel());
            ecToReturn.StartPurchaseMode();
        }
        ecToReturn.gameObject.SetActive(true);
        return ecToReturn;
    }

    /// <summary>
    /// Returns the live list, not a copy. The next release clears it, so callers must read it
    /// during the callback.
    /// </summary>
    public List<EntityController> GetObjectsToPlace() {
        return m_objectsToPlace;
    }

    public int GetNumObjectsLeftToPlace() {
        return m_numDraggables - m_totalObjectsPlaced;
    }

    public bool IsEnabled() {
        return m_enabled;
    }

    public void EndRoadBuffMode() {
        this.ec.EndRoadBuffMode();
    }
}
