/*
 * Lets a player drag out a straight line of copies of an entity from an anchor point and then buy
 * them as a group. SetDragger records the anchor and starts an empty preview list. Each OnMoving
 * call turns the pointer position into a path, and ProcessPath walks that path, reusing or
 * creating previews through GetBridge. ProcessPath colours each preview's footprint and keeps in
 * m_bridgeIndex the count of accepted previews at the front of m_bridges. CanMakeDraggablePurchase
 * checks cost and object limits before PurchaseBridges commits those previews and returns the rest
 * to the entity pool. Separate flags track purchase mode and a prepurchase confirmation step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DraggablePurchaseHelper : object, IHelper
{
    public DraggablePurchaseHelper(EntityController ec) : base()
    {
        this.ec = ec;
        return;
    }

    /// <summary>
    /// Previews are cleared before EndDragger nulls m_bridges, because ClearBridges walks that
    /// list. The cancel callback runs only while purchase mode is on. The move-happened flag is
    /// reset whether or not a drag was active.
    /// </summary>
    public void CancelPurchase()
    {
        if (this.m_dragger)
        {
            this.ClearBridges();
            this.EndDragger();
        }

        if (this.m_purchaseMode && this.m_cancelAction != null)
        {
            this.m_cancelAction();
        }

        Main.GetInstance().GameInput.SetMoveHappened(false);
        this.EndPurchaseMode();
        return;
    }

    /// <summary>
    /// Returns null when there is nothing to block: either no drag is active or the purchase was
    /// carried out. Returns an empty string after opening the resource popup, and error text when
    /// placement is refused or a limit is hit.
    /// </summary>
    public string CanMakeDraggablePurchase(ConfirmationOverlay overlay)
    {
        if (this.m_dragger)
        {
            // Any red footprint blocks the purchase. With zero accepted previews this check is
            // skipped, and the rest of the method prices zero items.
            if (!this.m_placeable && this.m_bridgeIndex != 0)
            {
                return Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place");
            }

            // For walls, the count of gate_base entities is taken away from the owned count, so
            // ownedCount excludes them.
            int gateCount = 0;
            if (this.ec.entityId == TagEnum.wall)
            {
                gateCount = Main.GetInstance().tagQuery.Get(TagEnum.gate_base).Count;
            }

            TagEnum costType;
            int count = Main.GetInstance().tagQuery.Get(this.ec.entityId).Count;
            int ownedCount = count - gateCount;
            int stashCount = Main.GetInstance().pm.GetStashCount(this.ec.name);
            int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(this.ec.entityId);
            bool hasRampingCosts = MarketItemConfig.HasRampingCosts(this.ec.entityId);
            if (hasRampingCosts)
            {
                // With ramping costs, the currency type comes from the price step of the next
                // item, ownedCount + 1.
                DeltaConfig rampingCost = MarketItemConfig.GetRampingCost(this.ec.entityId, ownedCount + 1);
                costType = rampingCost.tag;
            }
            else
            {
                costType = this.ec.GetCostType();
            }

            // Stashed items are free, so only m_bridgeIndex - stashCount items are paid for.
            // Example: owned 5, three previews, one stashed gives totalCount 8 and toBuyCount 2.
            // The loop then prices step 8 - 2 + 1 = 7 and then step 8, which are the two highest
            // positions.
            int totalCount = ownedCount + this.m_bridgeIndex;
            int toBuyCount = this.m_bridgeIndex - stashCount;
            int totalStat = Main.GetInstance().pm.GetTotalStat(costType);
            int totalCost = 0;
            if (hasRampingCosts)
            {
                while (toBuyCount > 0)
                {
                    int amount = MarketItemConfig.GetRampingCost(this.ec.entityId, totalCount - toBuyCount + 1).GetAmount();
                    totalCost += amount;
                    toBuyCount--;
                }
            }
            else if (toBuyCount > 0)
            {
                totalCost = toBuyCount * this.ec.GetCostAmount();
            }

            // The shortfall, totalCost - totalStat, is passed to the popup together with the
            // overlay's confirmation action. Cost is checked before the object limit.
            if (totalCost > totalStat)
            {
                WinMgr.GetInstance().ShowResourceBuyPopup(totalCost - totalStat, costType, string.Empty, this.ec.name, 1, overlay.GetConfirmationAction());
                return string.Empty;
            }
            else if (totalCount > totalMaxStat)
            {
                // A negative age requirement is treated as a hard object limit. Any other value
                // names the age that would raise the limit.
                int ageRequirement = Util.GetAgeRequirement(this.ec.entityId, this.m_bridgeIndex, false);
                if (ageRequirement < 0)
                {
                    return UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("global_object_limit");
                }
                else
                {
                    return UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(ageRequirement));
                }
            }
            else
            {
                this.PurchaseBridges();
            }
        }

        return null;
    }

    /// <summary>
    /// Only previews whose z-depth offset is negative are restored to normal display and returned
    /// to the pool. Any others are left as they are.
    /// </summary>
    private void ClearBridges()
    {
        using (List<EntityController>.Enumerator enumerator = this.m_bridges.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                EntityController entityController = enumerator.Current;
                if (entityController.display.GetZDepthOffset() < 0f)
                {
                    entityController.display.EndFullFrontal();
                    entityController.display.SetMoveMode(false);
                    entityController.display.Show();
                    GameObjectFactory.AddToEntityPool(this.ec.entityId, entityController);
                }
            }
        }

        return;
    }

    /// <summary>
    /// Waits one fixed update before setting the cost label. This overload shows the cost for zero
    /// items with modifier 0.
    /// </summary>
    private IEnumerator DelaySetCost()
    {
        yield return new WaitForFixedUpdate();
        this.m_selectedInfoWinController.SetCostLabel(this.ec, 0, 0);
        yield break;
    }

    private IEnumerator DelaySetCost(int bridgeIndex, int modifier)
    {
        yield return new WaitForFixedUpdate();
        this.m_selectedInfoWinController.SetCostLabel(this.ec, bridgeIndex, modifier);
        yield break;
    }

    /// <summary>
    /// Drops the preview list entirely. A new drag needs SetDragger again before OnMoving or
    /// GetBridge can run.
    /// </summary>
    private void EndDragger()
    {
        this.m_dragger = false;
        this.m_placeable = false;
        this.m_bridges = null;
        return;
    }

    public void EndPurchaseMode()
    {
        this.m_purchaseMode = false;
        if (this.m_selectedInfoWinController != null)
        {
            this.m_selectedInfoWinController.SetLevelLabel(this.ec);
        }

        return;
    }

    /// <summary>
    /// ProcessPath asks for indices in order from 0. So when index is past the end, it is exactly
    /// Count, and the single Add makes it valid.
    /// </summary>
    private EntityController GetBridge(int index)
    {
        if (this.m_bridges.Count - 1 < index)
        {
            EntityController entityController = GameObjectFactory.CreateEntityByConfig(this.ec.entityId, Main.GetInstance().pm);
            entityController.gameObject.SetActive(true);
            entityController.StartPurchaseMode();
            if (Tag.HasTag(entityController, TagEnum.road))
            {
                // Road previews take their level from the player's "road_level" attribute, parsed
                // as an int, when that attribute exists.
                if (Main.GetInstance().pm.attribs.attribs.ContainsKey("road_level"))
                {
                    entityController.SetLevel(int.Parse(Main.GetInstance().pm.attribs.attribs["road_level"]));
                }
            }

            entityController.display.FullFrontal();
            entityController.UpdateDisplay();
            this.m_bridges.Add(entityController);
        }

        // Whether reused or new, the preview is switched into move mode and shown.
        this.m_bridges[index].display.SetMoveMode(true);
        this.m_bridges[index].display.Show();
        return this.m_bridges[index];
    }

    public Vector3 GetNextAnchorPosition()
    {
        return this.m_nextAnchor;
    }

    /// <summary>
    /// Gives the positions of the accepted previews only. Returns an empty set when no drag is
    /// active.
    /// </summary>
    public HashSet<Vector3> GetPreviouslyPurchasedThisUpdate()
    {
        HashSet<Vector3> hashSet = new HashSet<Vector3>();
        if (this.m_dragger)
        {
            for (int i = 0; i < this.m_bridgeIndex; i++)
            {
                hashSet.Add(this.m_bridges[i].isobody.position);
            }
        }

        return hashSet;
    }

    /// <summary>
    /// Resetting m_bridgeIndex to 0 means no preview counts as accepted. Every preview stays in the
    /// list, hidden, for reuse.
    /// </summary>
    private void HideBridges()
    {
        this.m_bridgeIndex = 0;
        using (List<EntityController>.Enumerator enumerator = this.m_bridges.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                EntityController entityController = enumerator.Current;
                entityController.display.SetMoveMode(false);
                entityController.display.Hide();
            }
        }

        return;
    }

    public bool IsDragging()
    {
        return this.m_dragger;
    }

    public bool IsPrepurchase()
    {
        return this.m_prepurchase;
    }

    public bool IsPurchaseMode()
    {
        return this.m_purchaseMode;
    }

    public void OnCompletePurchase(bool fromStash)
    {
        this.m_prepurchase = false;
        this.EndPurchaseMode();
        return;
    }

    /// <summary>
    /// The waypoint helper and target selector are created lazily on the first drag start and kept
    /// afterwards.
    /// </summary>
    public void OnMoveStart()
    {
        if (this.m_dragger)
        {
            if (this.m_waypointer == null)
            {
                this.m_waypointer = new WaypointHelper(this.ec);
            }

            if (this.m_targetSelector == null)
            {
                this.m_targetSelector = new HomeUnitTargetSelector(this.ec);
            }

            this.m_lastPosition = this.ec.isobody.position;
        }

        return;
    }

    /// <summary>
    /// Example: anchor (0,0,0) and end (3,0,0) give offset (3,0,0). Adding the unit direction makes
    /// it (4,0,0). With angle 0, from is (1,0,0) and to is (4,0,0), so the path starts one unit
    /// past the anchor and still reaches the pointer. The angle goes through Util.Clamp with π/2,
    /// and the end point through Util.ClampV3, before the path is built.
    /// </summary>
    public void OnMoving(Vector3 endPosition)
    {
        if (this.m_dragger)
        {
            this.m_lastPosition = endPosition;
            Vector3 offset = endPosition - this.m_anchor;
            // A zero offset would make the normalised direction meaningless, so the previews are
            // just hidden.
            if (offset == Vector3.zero)
            {
                this.HideBridges();
            }
            else
            {
                Vector3 direction = Vector3.Normalize(offset);
                offset += direction;
                float radianAngle = Util.Clamp(Mathf.Atan2(offset.y, offset.x), 1.570796f);
                Vector3 from = new Vector3(Mathf.Cos(radianAngle), Mathf.Sin(radianAngle), 0f) + this.m_anchor;
                Vector3 to = new Vector3(Mathf.Cos(radianAngle), Mathf.Sin(radianAngle), 0f) * offset.magnitude + this.m_anchor;
                to = Util.ClampV3(to, 1f);
                this.ProcessPath(from, to);
            }
        }

        return;
    }

    /// <summary>
    /// Each point on the line moves the preview at m_bridgeIndex. A blocked wall or road point is
    /// skipped: the decrement cancels the increment, so the next point reuses the same preview. Any
    /// other refusal paints the footprint red and marks the whole line not placeable.
    /// </summary>
    private void ProcessPath(Vector3 from, Vector3 to)
    {
        this.m_placeable = true;
        this.m_bridgeIndex = 0;
        LineHelper line = LineHelper.GetOne(from, to, 1f);
        while (!line.Done())
        {
            Vector3 point = line.Next();
            this.m_nextAnchor = point;
            EntityController bridge = this.GetBridge(this.m_bridgeIndex);
            bridge.SetPosition(new Vector3(point.x, point.y, this.m_lastPosition.z));
            bool firstBlock;
            bool secondBlock;
            bool thirdBlock;
            if (Util.BuildingPlacementAllowed(bridge, out firstBlock, out secondBlock, out thirdBlock, null))
            {
                bridge.display.SetFootprintColor(Color.green);
            }
            else if (bridge.entityId == TagEnum.wall && (firstBlock || secondBlock || thirdBlock))
            {
                this.m_bridgeIndex--;
            }
            else if (bridge.entityId == TagEnum.road && (firstBlock || secondBlock && !thirdBlock))
            {
                this.m_bridgeIndex--;
            }
            else
            {
                bridge.display.SetFootprintColor(Color.red);
                this.m_placeable = false;
            }

            this.m_bridgeIndex++;
        }

        // Hides previews left over from a longer earlier path, along with a preview that was
        // skipped at the last point.
        for (int i = this.m_bridgeIndex; i < this.m_bridges.Count; i++)
        {
            this.m_bridges[i].display.SetMoveMode(false);
            this.m_bridges[i].display.Hide();
        }

        if (this.m_selectedInfoWinController != null)
        {
            Main.GetInstance().StartCoroutine(this.DelaySetCost(this.m_bridgeIndex, 0));
        }

        return;
    }

    /// <summary>
    /// The commit runs inside a DeferSavePlayerStateObject scope, which is disposed when the block
    /// ends.
    /// </summary>
    private void PurchaseBridges()
    {
        using (new DeferSavePlayerStateObject())
        {
            List<EntityController> purchased = new List<EntityController>();
            for (int i = 0; i < this.m_bridgeIndex; i++)
            {
                EntityController entityController = this.m_bridges[i];
                entityController.display.EndFullFrontal();
                entityController.display.SetMoveMode(false);
                entityController.display.Show();
                // A non-negative result means the item came from the stash, and that level is
                // applied to non-road items. A negative result means it is a paid purchase, which
                // gets the total count.
                int stashLevel = Main.GetInstance().pm.RemoveFromStash(entityController.name);
                if (stashLevel >= 0)
                {
                    entityController.OnCompletePurchase(true, i, false, 0, false);
                    if (!Tag.HasTag(entityController, TagEnum.road))
                    {
                        entityController.SetLevel(stashLevel);
                    }
                }
                else
                {
                    entityController.OnCompletePurchase(false, i, false, this.m_bridgeIndex, false);
                }

                purchased.Add(entityController);
            }

            if (purchased.Count > 0)
            {
                // All committed entities are inserted together under the player id of the first
                // one.
                Main.GetInstance().InsertEntitiesOfPlayer(purchased[0].pm.id, purchased);
            }

            // Previews beyond the accepted count go back to the entity pool, restored to normal
            // display.
            for (int j = this.m_bridgeIndex; j < this.m_bridges.Count; j++)
            {
                EntityController unusedBridge = this.m_bridges[j];
                unusedBridge.display.EndFullFrontal();
                unusedBridge.display.SetMoveMode(false);
                unusedBridge.display.Show();
                GameObjectFactory.AddToEntityPool(this.ec.entityId, unusedBridge);
            }
        }

        return;
    }

    public void CompletePurchaseTest()
    {
        this.PurchaseBridges();
        return;
    }

    /// <summary>
    /// Clearing m_prepurchase here also stops Select from calling the now-null purchaser.
    /// </summary>
    public void RemovePurchaser()
    {
        this.m_prepurchase = false;
        this.m_purchaser = null;
        this.ec.display.SetAlphaMode(false);
        return;
    }

    /// <summary>
    /// Works only after SetConfirmationAction. It also assumes SetPurchaser has given a purchaser.
    /// </summary>
    public void Select()
    {
        if (this.m_prepurchase && this.m_confirmAction != null)
        {
            this.m_purchaser.SetMultidropPurchase(this.ec);
            this.m_confirmAction();
        }

        return;
    }

    public void SetCancelAction(Action action)
    {
        this.m_cancelAction = action;
        return;
    }

    /// <summary>
    /// Entering prepurchase turns on the entity's alpha display mode. RemovePurchaser turns it off
    /// again.
    /// </summary>
    public void SetConfirmationAction(Action action)
    {
        this.m_prepurchase = true;
        this.m_confirmAction = action;
        this.ec.display.SetAlphaMode(true);
        return;
    }

    public void SetDragger(Vector3 anchor)
    {
        this.m_dragger = true;
        this.m_anchor = anchor;
        this.m_bridges = new List<EntityController>();
        return;
    }

    public void SetPurchaser(ItemPurchaser purchaser)
    {
        this.m_purchaser = purchaser;
        this.m_purchaseMode = true;
        return;
    }

    /// <summary>
    /// The cost label is set one fixed update later through the coroutine.
    /// </summary>
    public void SetSelectedInfoWin(SelectedInfoWinController controller)
    {
        this.m_selectedInfoWinController = controller;
        Main.GetInstance().StartCoroutine(this.DelaySetCost());
        return;
    }

    public void StartPurchaseMode()
    {
        this.m_purchaseMode = true;
        if (this.m_selectedInfoWinController != null)
        {
            this.m_selectedInfoWinController.SetLevelLabel(this.ec);
        }

        return;
    }

    private bool m_prepurchase;

    private ItemPurchaser m_purchaser;

    private Action m_confirmAction;

    private Action m_cancelAction;

    private bool m_purchaseMode;

    private bool m_dragger;

    private Vector3 m_anchor;

    private Vector3 m_nextAnchor;

    private Vector3 m_lastPosition;

    private List<Vector3> m_tracedPositions;

    private bool m_stopping;

    private bool m_placeable;

    /// <summary>
    /// Number of accepted previews at the front of m_bridges. This is also the number that will be
    /// bought.
    /// </summary>
    private int m_bridgeIndex;

    /// <summary>
    /// Preview entities along the drag path. Null outside a drag.
    /// </summary>
    private List<EntityController> m_bridges;

    private SelectedInfoWinController m_selectedInfoWinController;

    private WaypointHelper m_waypointer;

    private HomeUnitTargetSelector m_targetSelector;

    private EntityController ec;
}
