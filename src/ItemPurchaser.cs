/*
 * Drives placing a bought building in the world: creating the entity, moving it in purchase mode,
 * confirming or cancelling it, and charging resource or cash packages. StartPurchase or
 * StartReplace creates the entity and attaches a confirmation overlay, then CompletePurchase,
 * DraggablePurchaseComplete or CancelPurchase ends the placement and clears the overlay.
 * m_itemToPurchase is the entity being placed and m_lastPurchased the one just confirmed, which
 * anchors continued or multidrop placement. Multidrop purchases add hidden helper copies and four
 * arrows around the anchor at whichever neighbouring cells pass MultidropPlacementAllowed.
 * m_firstPurchase chooses between creating a new entity and continuing from the last one, and
 * CancelPurchase resets it to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemPurchaser
{
	/// <summary>
	/// Entity currently being placed; null between purchases and after completion or cancel.
	/// </summary>
	private EntityController m_itemToPurchase;
	/// <summary>
	/// Helper copies of the multidrop item, one per open neighbouring cell. The list only grows;
	/// extra entries are hidden rather than removed, and all go back to the entity pool on cancel.
	/// </summary>
	private ICollection<EntityController> m_multidropHelpers;
	/// <summary>
	/// Most recently confirmed entity, used as the anchor for continued and multidrop placement.
	/// </summary>
	private EntityController m_lastPurchased;
	/// <summary>
	/// True when the next completion must validate and adopt m_itemToPurchase as a fresh placement
	/// rather than continue from m_lastPurchased.
	/// </summary>
	private bool m_firstPurchase;
	/// <summary>
	/// When set, a failed spot search in StartPurchase squeezes the base and searches again from
	/// the origin.
	/// </summary>
	public static bool baseSqueezeEnabled = false;

	public ItemPurchaser()
	{
		m_multidropHelpers = new List<EntityController>();
	}

	/// <summary>
	/// Arrows keyed by the same unit offsets GetOpenPositions returns, so an open position can be
	/// looked up directly. Null until first needed and reset to null by CancelPurchase.
	/// </summary>
	private Dictionary<Vector3, MultidropArrow> arrows;

	/// <summary>
	/// Places helpers and arrows on each open side of m_lastPurchased. Helper i takes open position
	/// i; helpers past the count are hidden. With newOverlay false the existing overlay is
	/// re-initialised and reapplied, so m_confirmationOverlay must already exist; with true the
	/// caller attaches a new overlay afterwards.
	/// </summary>
	public void AdjustMultidropHelpers(bool newOverlay)
	{
		List<Vector3> openPositions = GetOpenPositions(m_lastPurchased.isobody.position);
		// Only grows the helper list to the needed count; it never shrinks it.
		CreateMultidropHelpers(openPositions.Count);
		if (arrows == null)
			CreateMultidropArrows();
		// Also deactivates every arrow, so only arrows for currently open positions are switched
		// back on below.
		ReparentMultidropHelpers();
		int index = 0;
		foreach (EntityController entity in m_multidropHelpers)
		{
			if (index < openPositions.Count)
			{
				// The helper is moved to the unit offset itself, the value OnArrowClicked later
				// matches against.
				Util.DoDirectMove(entity, new Vector3(openPositions[index].x, openPositions[index].y, 0), null);
				entity.display.Show();
				MultidropArrow arrow = arrows[openPositions[index]];
				// The offset is doubled before conversion, e.g. (1,0,0) becomes (2,0,0) and then
				// goes through iso2Screen for the arrow's local position.
				arrow.arrow.transform.localPosition = (IsoTransform.iso2Screen((float)2 * openPositions[index]));
				arrow.arrow.SetActive(true);
			}
			else
			{
				entity.display.Hide();
			}
			index += 1;
		}

		if (!newOverlay)
		{
			m_confirmationOverlay.Init(m_lastPurchased, m_multidropHelpers);
			m_confirmationOverlay.ApplyConfirmationAction();
		}
	}

	/// <summary>
	/// Starts a store purchase for itemName. A store id of -1 calls onFail(false). A cash purchase
	/// while one is already in progress shows a wait message and returns without calling either
	/// callback. Otherwise the purchase manager takes over the callbacks.
	/// </summary>
	public void BeginCashPurchase(TagEnum itemName, System.Action<string> onSuccess, System.Action<bool> onFail, TagEnum costType = TagEnum.NULL)
	{
		// The entity is created only to read its store id; it stays in m_itemToPurchase.
		m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);
		int productIndex = m_itemToPurchase.GetStoreId();
		if (productIndex == -1)
		{
			onFail(false);
			return;
		}
		if (costType == TagEnum.CASH)
		{
			if (Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString())
			{
				BubbleText.UIFire(Main.GetInstance().miscMessagesMgr.GetWithLoc("wait_market_buying"), new Vector3(0, 500, 0), "HUD");
				return;
			}
		}

		DBG.Log("Start purchase good name: " + itemName.ToString() + "  store id: " + productIndex, DBG.LogSeverity.WARN);
		DBG.ProcessSplunkBatch(false);

		Debug.Log("Start Purchase Product: " + itemName.ToString() + "  Product index in Array: " + productIndex);
		Main.GetInstance().m_purchaseMgr.PurchaseItem(itemName, productIndex, 1, onSuccess, onFail, costType);
	}

	/// <summary>
	/// Undoes every part of an unfinished placement: returns the entity and helpers to the pool,
	/// ends purchase mode on the last confirmed entity, releases arrows and the overlay, and
	/// restores input and global flags. Each block checks its own state, so it can run at any point
	/// in a purchase.
	/// </summary>
	public void CancelPurchase()
	{	
		if (m_itemToPurchase != null)
		{
			// Multidrop items skip the entity's own cancel and are only pooled.
			if (!m_itemToPurchase.IsMultiDrop())
			{
				m_itemToPurchase.CancelPurchase();
			}

			// The road circuit is hidden here only when nothing was confirmed; otherwise the
			// m_lastPurchased block below hides it.
			if (m_lastPurchased == null && m_itemToPurchase.GetTagComponent().HasTag(TagEnum.road))
				Main.GetInstance().StartCoroutine(DelayedHideRoadCircuit());

			Display display = m_itemToPurchase.display;
			if (display != null)
				display.EndFullFrontal();
			
			GameObjectFactory.AddToEntityPool(m_itemToPurchase.entityId, m_itemToPurchase);
            if (Tag.HasTag(m_itemToPurchase, TagEnum.road))
                WinMgr.GetInstance().hudWin.HidePlacementLabel();

            m_itemToPurchase = null;
		}

		if (m_multidropHelpers.Count > 0)
		{
			foreach (EntityController helper in m_multidropHelpers)
			{
				// Helpers were registered with SetPurchaser in CreateMultidropHelpers, so the link
				// is removed before pooling.
				helper.RemovePurchaser();
				helper.display.Show();
				helper.display.EndFullFrontal();
				
				GameObjectFactory.AddToEntityPool(helper.entityId, helper);
            }

            m_multidropHelpers.Clear();
		}

		if (m_lastPurchased != null)
		{
			if (m_lastPurchased.GetTagComponent().HasTag(TagEnum.road))
				Main.GetInstance().StartCoroutine(DelayedHideRoadCircuit());

			m_lastPurchased.RemovePurchaser();
			m_lastPurchased.display.EndFullFrontal();
			if (m_lastPurchased.IsMultiDrop())
			{
				// Multidrop entities sharing this entity id were all put in purchase mode when the
				// drop began, so each is taken out of it.
				foreach (EntityController e in Main.GetInstance().tagQuery.Get(m_lastPurchased.entityId))
				{
					e.EndPurchaseMode();
				}
			}
			m_lastPurchased.EndPurchaseMode();
            if (Tag.HasTag(m_lastPurchased, TagEnum.road))
                WinMgr.GetInstance().hudWin.HidePlacementLabel();
            m_lastPurchased = null;
		}

		if (arrows != null)
		{
			foreach (MultidropArrow arrow in arrows.Values)
			{
				GameObjectFactory.AddToSpritePool(arrow.arrow.name, arrow.arrow);
			}
			arrows = null;
		}

		if (m_confirmationOverlay != null)
		{
			m_confirmationOverlay.Destroy();
			MonoBehaviour.Destroy(m_confirmationOverlay);
			m_confirmationOverlay = null;
		}

		Main.GetInstance().GameInput.UnlockSelection(false);
		Main.GetInstance().GameInput.DoUnselect(false);

		// The next StartPurchase or completion is treated as a fresh placement.
		m_firstPurchase = true;

		GlobalVars.isPurchasingBuilding = false;
		ActionWinController.GetInstance().SetOnMove(false);
	}

	/// <summary>
	/// Same as the overload below, discarding the set of positions bought this update.
	/// </summary>
	public string CompletePurchase()
	{
		HashSet<Vector3> previouslyPurchasedThisUpdate;
		return CompletePurchase(out previouslyPurchasedThisUpdate);
	}

	/// <summary>
	/// Confirms the current placement. Returns null on success, or a localized message or error
	/// code when placement is refused. o_previouslyPurchasedThisUpdate stays null if an error is
	/// returned early.
	/// </summary>
	public string CompletePurchase(out HashSet<Vector3> o_previouslyPurchasedThisUpdate)
	{
		o_previouslyPurchasedThisUpdate = null;

		// Validation and town hall clearing run for a fresh placement or while the item is still
		// being dragged.
		if (m_firstPurchase || (m_itemToPurchase != null && m_itemToPurchase.IsDragging()))
		{
			if (!Util.BuildingPlacementAllowed(m_itemToPurchase))
			{
				return Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place");
			}

			if (m_itemToPurchase.GetTagComponent().HasTag(TagEnum.town_hall))
			{
				// A town hall deletes any debris under its footprint.
				IList<EntityController> debrisInTheWay = Main.GetInstance().GetWorld().GetBuildsInEntityOfType(m_itemToPurchase, TagEnum.debris);
				Main.GetInstance().GetWorld().ReleaseLastList();
				foreach (EntityController debris in debrisInTheWay)
				{
					Main.GetInstance().DeleteGameObject(debris);
					Main.GetInstance().RemoveFromSimulation(debris);
				}

				IList<EntityController> blessings = Main.GetInstance().GetWorld().GetBuildsInEntityOfType(m_itemToPurchase, TagEnum.goody_hut);
				Main.GetInstance().GetWorld().ReleaseLastList();
				foreach (EntityController b in blessings)
				{
					// Goody huts under a town hall are moved to a point found by SquareIntersect
					// against its attack bounds, then removed and re-added to the world so they
					// are indexed at the new spot.
					Vector3 newDraggablePosition = Util.SquareIntersect(b.isobody.position, m_itemToPurchase.GetAttackBounds(), 1, (float)30);
					Main.GetInstance().GetWorld().RemoveObjectBuilding(b);
					b.ForcePosition(newDraggablePosition);
					b.isobody.MarkPositionSafeForPersistence();
					Main.GetInstance().GetWorld().AddObjectBuilding(b);
					Main.GetInstance().UpdateEntity(b);
				}
			}

			// Set before the draggable check, so m_lastPurchased already points at the item even
			// when an error code is returned.
			m_lastPurchased = m_itemToPurchase;

			string errorCode = m_itemToPurchase.CanMakeDraggablePurchase(m_confirmationOverlay);
			if (errorCode != null)
				return errorCode;
		}

		EntityController entity = m_lastPurchased;
		var previouslyPurchased = entity.GetPreviouslyPurchasedThisUpdate();
		o_previouslyPurchasedThisUpdate = previouslyPurchased;

		// A non-negative result means the building came from the stash; it keeps that level,
		// except roads, which keep their road level.
		int stashLevel = Main.GetInstance().pm.RemoveFromStash(entity.name);
		if (stashLevel >= 0)
		{
			entity.OnCompletePurchase(true, previouslyPurchased.Count);
			if (!Tag.HasTag(entity, TagEnum.road))
			{
				entity.SetLevel(stashLevel);
			}
		}
		else if (m_itemToPurchase == null || !m_itemToPurchase.IsDragging())
		{
			entity.isobody.MarkPositionSafeForPersistence();
			entity.OnCompletePurchase(false, previouslyPurchased.Count);
		}

		if (entity.GetTagComponent().HasTag(TagEnum.road))
			Main.GetInstance().StartCoroutine(DelayedShowRoadCircuit());

		// A fresh or single-drop placement unlocks selection. A multidrop entity also links back
		// to this purchaser and puts every entity with its id in purchase mode, so the helper
		// arrows can keep extending it.
		if (m_firstPurchase || !entity.IsMultiDrop())
		{
			Main.GetInstance().GameInput.UnlockSelection(false);
			Main.GetInstance().GameInput.SetMoveHappened(false);
			if (entity.IsMultiDrop())
			{
				entity.SetPurchaser(this);
				foreach (EntityController e in Main.GetInstance().tagQuery.Get(entity.entityId))
				{
					e.StartPurchaseMode();
				}
			}
			if (entity.GetTagComponent().HasTag(TagEnum.citizen_home))
			{
				// Citizen homes end with nothing selected; every other building becomes the
				// selection.
				Main.GetInstance().GameInput.ChangeSelection(null, false);
			}
			else
			{
				Main.GetInstance().GameInput.ChangeSelection(entity, true);
			}
		}
		else
		{
			// Continued multidrop placements only leave the full-frontal display.
			entity.display.EndFullFrontal();
		}

		Main.GetInstance().SavePlayerState();
		Main.GetInstance().InsertEntity(entity);

		if (entity.HasTag(TagEnum.blessing))
			Util.ShowOnPurchaseBuildingBuffEffect(entity, entity.GetBoostType());

		// m_lastPurchased is kept so a continued or multidrop purchase can anchor on it.
		m_itemToPurchase = null;
		if (m_confirmationOverlay != null)
		{
			m_confirmationOverlay.Destroy();
			MonoBehaviour.Destroy(m_confirmationOverlay);
			m_confirmationOverlay = null;
		}
		GlobalVars.isPurchasingBuilding = false;
		return null;
	}

	/// <summary>
	/// Moves citizens from the replaced building to the new one, then completes as a normal
	/// purchase. Needs StartReplace to have set both entities.
	/// </summary>
	public string CompleteReplacement()
	{
		m_oldItemBeingReplaced.TransferCitizens(m_itemToPurchase);
		return CompletePurchase();
	}

	/// <summary>
	/// Prepares the next item of a continued purchase at the last confirmed position. If the last
	/// item is still dragging it is reused at its next anchor; otherwise a fresh entity of itemName
	/// is created and becomes m_lastPurchased. Returns true.
	/// </summary>
	private bool ContinuePurchaseMode(TagEnum itemName, HashSet<Vector3> previouslyPurchased)
	{
		// Taken before the branch; a dragging item replaces it with
		// GetNextAnchorPositionForDraggable.
		Vector3 original = m_lastPurchased.isobody.position;

		if (m_lastPurchased != null && m_lastPurchased.IsDragging())
		{
			m_itemToPurchase = m_lastPurchased;
			original = m_lastPurchased.GetNextAnchorPositionForDraggable();
		}
		else
		{
			m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);
            m_itemToPurchase.gameObject.SetActive(true);
            m_lastPurchased = m_itemToPurchase;
		}
		if (Tag.HasTag(m_itemToPurchase, TagEnum.road) && Main.GetInstance().pm.attribs.attribs.ContainsKey("road_level"))
		{
			// int.Parse throws if the stored road_level is not an integer.
			m_itemToPurchase.SetLevel(int.Parse(Main.GetInstance().pm.attribs.attribs["road_level"]));
		}
		m_itemToPurchase.UpdateDisplay();

		GameInputArbitrator gameInput = Main.GetInstance().GameInput;
		m_itemToPurchase.SetPosition(original);
		m_itemToPurchase.StartPurchaseMode();
		m_itemToPurchase.SetDragger(original);
		gameInput.LockSelection(m_itemToPurchase);
		m_itemToPurchase.OnMoving(original);

		m_itemToPurchase.display.Show();
		m_itemToPurchase.display.SetMoveMode(true);
		// The red footprint is shown until the entity's own movement handling updates it.
		m_itemToPurchase.display.SetFootprintColor(Color.red);
		return true;
	}

	/// <summary>
	/// Builds one arrow per side. Keys are the unit offsets from GetOpenPositions: +x maps to the
	/// NW arrow, -x to SE, +y to NE and -y to SW.
	/// </summary>
	private void CreateMultidropArrows()
	{
		MultidropArrow n = new MultidropArrow(MultidropArrow.Direction.NW, this);
		MultidropArrow ne = new MultidropArrow(MultidropArrow.Direction.NE, this);
		MultidropArrow s = new MultidropArrow(MultidropArrow.Direction.SW, this);
		MultidropArrow se = new MultidropArrow(MultidropArrow.Direction.SE, this);
		arrows = new Dictionary<Vector3, MultidropArrow>();
		arrows.Add(Vector3.right, n);
		arrows.Add(Vector3.left, se);
		arrows.Add(Vector3.up, ne);
		arrows.Add(Vector3.down, s);
	}

	/// <summary>
	/// Adds helper copies of m_lastPurchased's entity type until the list reaches desiredAmount.
	/// Each starts hidden, linked to this purchaser, and at the stored road level when the item is
	/// a road and that level exists.
	/// </summary>
	private void CreateMultidropHelpers(int desiredAmount)
	{
		bool modifyLevel = false;
		if (Tag.HasTag(m_lastPurchased, TagEnum.road) && Main.GetInstance().pm.attribs.attribs.ContainsKey("road_level"))
		{
			modifyLevel = true;
		}
		while (m_multidropHelpers.Count < desiredAmount)
		{
			EntityController helper = GameObjectFactory.CreateEntityByConfig(m_lastPurchased.entityId, Main.GetInstance().pm);

            helper.gameObject.SetActive(true);
			if (modifyLevel)
			{
				helper.SetLevel(int.Parse(Main.GetInstance().pm.attribs.attribs["road_level"]));
			}
			helper.display.Hide();
			helper.UpdateDisplay();
			helper.SetPurchaser(this);
			m_multidropHelpers.Add(helper);
		}
	}

	/// <summary>
	/// Waits one fixed update before hiding the road circuit. It is started through Main because
	/// this class is not a MonoBehaviour and cannot run coroutines itself.
	/// </summary>
	IEnumerator DelayedHideRoadCircuit()
	{
		yield return new WaitForFixedUpdate();
		Util.HideRoadCircuit();
	}

	/// <summary>
	/// After one fixed update, re-checks town hall road connections if a town hall exists, then
	/// shows the circuit.
	/// </summary>
	IEnumerator DelayedShowRoadCircuit()
	{
		yield return new WaitForFixedUpdate();
		EntityController townHall = Util.GetCurrentWorldTownHall();
		if (townHall != null)
		{
			townHall.CheckTownHallConnections(true);
		}
		Util.ShowRoadCircuit();
	}

	/// <summary>
	/// Confirms one step of a dragged, non-first purchase without completing the entity or
	/// inserting it. When that condition does not hold it does nothing and returns null with a null
	/// out set. Errors come back as strings, as in CompletePurchase.
	/// </summary>
	public string DraggablePurchaseComplete(out HashSet<Vector3> o_previouslyPurchasedThisUpdate)
	{
		o_previouslyPurchasedThisUpdate = null;

		if (!m_firstPurchase && m_itemToPurchase != null && m_itemToPurchase.IsDragging())
		{
			if (!Util.BuildingPlacementAllowed(m_itemToPurchase))
			{
				return Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place");
			}

			m_lastPurchased = m_itemToPurchase;

			string errorCode = m_itemToPurchase.CanMakeDraggablePurchase(m_confirmationOverlay);
			if (errorCode != null)
				return errorCode;

			HashSet<Vector3> previouslyPurchased = m_lastPurchased.GetPreviouslyPurchasedThisUpdate();
			o_previouslyPurchasedThisUpdate = previouslyPurchased;

			Main.GetInstance().SavePlayerState();

			if (m_confirmationOverlay != null)
			{
				m_confirmationOverlay.Destroy();
				MonoBehaviour.Destroy(m_confirmationOverlay);
				m_confirmationOverlay = null;
			}
			GlobalVars.isPurchasingBuilding = false;
		}
		return null;
	}

	/// <summary>
	/// Returns unit offsets for each side of the anchor where another copy can be placed, tested in
	/// the order -x, +x, -y, +y. Each test steps one footprint size: with origin (10,10) and box
	/// (2,3) it checks (8,10), (12,10), (10,7) and (10,13).
	/// </summary>
	private List<Vector3> GetOpenPositions(Vector3 origin)
	{
		List<Vector3> openPositions = new List<Vector3>();

		Vector3 dimensions = m_lastPurchased.isobody.box;
		Vector3 newPosition = origin;

		newPosition.x -= 1 * dimensions.x;
		newPosition.y -= 0 * dimensions.y;
        if (Util.MultidropPlacementAllowed(m_lastPurchased, newPosition))
		{
			openPositions.Add(new Vector3(-1, 0, 0));
		}
		newPosition = origin;
		newPosition.x += 1 * dimensions.x;
        newPosition.y += 0 * dimensions.y;
        if (Util.MultidropPlacementAllowed(m_lastPurchased, newPosition))
		{
			openPositions.Add(new Vector3(1, 0, 0));
		}
		newPosition = origin;
		newPosition.x += 0 * dimensions.x;
        newPosition.y += -1 * dimensions.y;
        if (Util.MultidropPlacementAllowed(m_lastPurchased, newPosition))
		{
			openPositions.Add(new Vector3(0, -1, 0));
		}
		newPosition = origin;
		newPosition.x += 0 * dimensions.x;
        newPosition.y += 1 * dimensions.y;
        if (Util.MultidropPlacementAllowed(m_lastPurchased, newPosition))
		{
			openPositions.Add(new Vector3(0, 1, 0));
		}
		return openPositions;
	}

	public bool IsPurchaseAllowed()
	{
		return Util.BuildingPlacementAllowed(m_itemToPurchase);
	}

	public bool IsUpgradable()
	{
		return true;
	}

	/// <summary>
	/// Makes another entity the anchor and repositions helpers and arrows around it, reapplying the
	/// existing overlay.
	/// </summary>
	public void MoveMultidropPurchase(EntityController other)
	{
		if (m_lastPurchased != null)
		{
			m_lastPurchased.RemovePurchaser();
			m_lastPurchased.display.EndFullFrontal();
		}
		m_lastPurchased = other;
		AdjustMultidropHelpers(false);
	}

	/// <summary>
	/// Finds the arrow's offset by matching direction, then the helper at that offset, and forwards
	/// it as a tap. If no helper sits at that offset, null is passed.
	/// </summary>
	public void OnArrowClicked(MultidropArrow clicked)
	{
		EntityController m = null;
		Vector3 arrowPosition = Vector3.zero;
		foreach (KeyValuePair<Vector3, MultidropArrow> kvp in arrows)
		{
			if (kvp.Value.direction == clicked.direction)
			{
				arrowPosition = kvp.Key;
			}
		}

		foreach (EntityController multidropHelper in m_multidropHelpers)
		{
			if (multidropHelper.isobody.position == arrowPosition)
			{
				m = multidropHelper;
			}
		}
		Main.GetInstance().inputHandler.OnHomeObjectTap(m);
	}

	/// <summary>
	/// Grants a package of the given amount straight away. The temporary entity only drives
	/// OnCompletePurchase and is destroyed afterwards.
	/// </summary>
	public void PurchaseResourcePackage(TagEnum itemName, int amount)
	{
		m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);
		m_itemToPurchase.SetBuyRemaining(amount);
		m_itemToPurchase.OnCompletePurchase(false, 0, true);
		MonoBehaviour.Destroy(m_itemToPurchase.gameObject);
		m_itemToPurchase = null;
	}

	/// <summary>
	/// Delivers a purchased package. Non-cash packages run callBack when given, or else complete
	/// the entity directly, and then report the purchase to the server. Cash packages only show a
	/// confirmation popup. Cash-cost items also log a revenue event.
	/// </summary>
	public void PurchaseResourcePackage(TagEnum itemName, string productId = null, TagEnum costType = TagEnum.none, System.Action callBack = null)
	{
		DBG.Log("Start send  products: " + itemName.ToString() + "  productId ID: " + productId + "  player ID: " + Main.GetInstance().pm.id.id, DBG.LogSeverity.WARN);

		// A fixed set of three product ids counts as a special deal. Those are flagged as waiting
		// for sync before delivery and reset afterwards.
		bool isSpecialDealProduct = productId == "com.nemesis.estate" || productId == "com.nemesis.starter" || productId == "com.nemesis.moon1";

		if (isSpecialDealProduct)
		{
			SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
			SpecialDealMgr.instance.SetWaitingForSync();
		}

		m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);
		if (costType != TagEnum.CASH)
		{
			//如果有回调函数，那么使用回调函数。没有直接添加资源到账。
			if (callBack != null)
			{
				Debug.Log("直接领取奖励");
				callBack.Invoke();
			}
			else
			{
				m_itemToPurchase.OnCompletePurchase (false, 0, true);
			}
			Main.GetInstance().GetServer().SendItemBuySuccess(itemName.ToString());
		}
		else
		{
			WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("charge_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("buy_success_by_charge"), null, Main.GetInstance().miscMessagesMgr.GetWithLoc("charge_confirm_label"), null);
		}

		if (m_itemToPurchase.GetCostType() == TagEnum.CASH)
		{
			// Cost amount is in hundredths, e.g. 499 becomes 4.99.
			double spent = m_itemToPurchase.GetCostAmount() / 100.0;
			int gemsBefore = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
			Analytics.Platform.RevenueEvent(gemsBefore, "usd", "store", 0, itemName, spent, m_itemToPurchase.GetResourceAmount(),productId);
		}

		if (isSpecialDealProduct)
		{
			SpecialDealMgr.instance.ResetDeal();
			Main.GetInstance().pm.SetServerStats(0, new int[] { 1 }, productId);
			SpecialDealMgr.instance.ResetWaitingForSync();
		}

		UnityEngine.Object.Destroy(m_itemToPurchase.gameObject);
		m_itemToPurchase = null;
		DBG.Log("Send products end: " + itemName.ToString() + "  product ID: " + productId + "  player ID: " + Main.GetInstance().pm.id.id, DBG.LogSeverity.WARN);
	}

	/// <summary>
	/// Puts every helper and arrow under the current anchor and switches all arrows off.
	/// </summary>
	private void ReparentMultidropHelpers()
	{
		foreach (EntityController helper in m_multidropHelpers) Util.Parent(helper.gameObject, m_lastPurchased.gameObject);
		foreach (MultidropArrow arrow in arrows.Values)
		{
			Util.Parent(arrow.arrow, m_lastPurchased.gameObject);
			arrow.arrow.SetActive(false);
		}
	}

	/// <summary>
	/// Promotes a helper to the anchor. Its position is stored as an offset, so adding the old
	/// anchor position makes it absolute, e.g. (1,0) beside (10,10) gives (11,10). It is removed
	/// from the helper list so cancel does not pool it.
	/// </summary>
	public void SetMultidropPurchase(EntityController purchase)
	{
		m_lastPurchased.RemovePurchaser();
		purchase.isobody.position += m_lastPurchased.isobody.position;
		m_lastPurchased = purchase;
		m_multidropHelpers.Remove(m_lastPurchased);
		m_lastPurchased.display.SetAlphaMode(false);
	}

	private ConfirmationOverlay m_confirmationOverlay;
	private EntityController m_oldItemBeingReplaced;

	/// <summary>
	/// Begins placing itemName and returns the overlay attached for confirmation. A first purchase
	/// creates the entity at a free spot near the camera, applies road or stash level, and centres
	/// the camera. A single-drop continuation goes through ContinuePurchaseMode. A multidrop
	/// continuation places helpers around m_lastPurchased and attaches a multidrop overlay.
	/// </summary>
	public ConfirmationOverlay StartPurchase(TagEnum itemName, bool firstPurchase, bool multiDrop = false, HashSet<Vector3> previouslyPurchased = null)
	{
		m_firstPurchase = firstPurchase;
		GlobalVars.isPurchasingBuilding = true;
		ConfirmationOverlay confirmationOverlay;

		if (firstPurchase)
		{
			m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);

            Vector3 position;
            // If no spot is found and squeezing is off, the entity is still placed at whatever
            // position the search produced.
            bool canPlace = Util.FindCanPlaceSpot(m_itemToPurchase, out position, Util.GetCameraIsoPosition());
            if (ItemPurchaser.baseSqueezeEnabled && !canPlace)
            {
                Main.GetInstance().SqueezeBase();
                canPlace = Util.FindCanPlaceSpot(m_itemToPurchase, out position, Vector3.zero);
            }

            m_itemToPurchase.gameObject.SetActive(true);
            m_itemToPurchase.ForcePosition(position);

            if (Tag.HasTag(m_itemToPurchase, TagEnum.road))
            {
                if (Main.GetInstance().pm.attribs.attribs.ContainsKey("road_level"))
                {
                    m_itemToPurchase.SetLevel(int.Parse(Main.GetInstance().pm.attribs.attribs["road_level"]));
                }
                WinMgr.GetInstance().hudWin.ShowPlacementLabel();
            }
			else if (m_itemToPurchase.IsStashable())
			{
				// A non-negative stash level means a stored copy exists; the new entity takes the
				// highest stored level.
				int stashLevel = Main.GetInstance().pm.HighestLevelFromStash(m_itemToPurchase.name);
				if (stashLevel >= 0)
				{
					m_itemToPurchase.SetLevel(stashLevel);
				}
			}

            m_itemToPurchase.display.SetMoveMode(true);
            m_itemToPurchase.UpdateDisplay();

            if (m_itemToPurchase.GetTagComponent().HasTag(TagEnum.road))
                Util.ShowRoadCircuit();

			GameInputArbitrator gameInput = Main.GetInstance().GameInput;
			m_itemToPurchase.StartPurchaseMode();
			gameInput.LockSelection(m_itemToPurchase);
			Util.CenterCameraOnIsoPosition(m_itemToPurchase.isobody.position, delegate()
			{
			});
			CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
		}

		if (!multiDrop || firstPurchase)
		{
			if (!firstPurchase)
			{
				if (!ContinuePurchaseMode(itemName, previouslyPurchased))
				{
					return null;
				}
			}
			confirmationOverlay = m_itemToPurchase.gameObject.AddComponent<SimpleConfirmationOverlay>();
			confirmationOverlay.Init(null, null);
			m_confirmationOverlay = confirmationOverlay;
		}
		else
		{
			AdjustMultidropHelpers(true);
			// The multidrop overlay sits on the anchor, since m_itemToPurchase may be null here.
			confirmationOverlay = m_lastPurchased.gameObject.AddComponent<MultidropConfirmationOverlay>();
			confirmationOverlay.Init(m_lastPurchased, m_multidropHelpers);
			m_confirmationOverlay = confirmationOverlay;
		}

		ActionWinController.GetInstance().HideActionWin();
		if (m_itemToPurchase != null)
			m_itemToPurchase.display.FullFrontal();
		return confirmationOverlay;
	}

	/// <summary>
	/// Same flow as the other StartPurchase overload, also returning the newly created entity
	/// through summonEc on a first purchase, or null otherwise.
	/// </summary>
	public ConfirmationOverlay StartPurchase(TagEnum itemName, bool firstPurchase, out EntityController summonEc, bool multiDrop = false, HashSet<Vector3> previouslyPurchased = null)
	{
		m_firstPurchase = firstPurchase;
		GlobalVars.isPurchasingBuilding = true;
		ConfirmationOverlay confirmationOverlay;
		summonEc = null;
		if (firstPurchase)
		{
			m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);
			Vector3 position;
			bool canPlace = Util.FindCanPlaceSpot(m_itemToPurchase, out position, Util.GetCameraIsoPosition());
			summonEc = m_itemToPurchase;

			if (ItemPurchaser.baseSqueezeEnabled && !canPlace)
			{
				Main.GetInstance().SqueezeBase();
				canPlace = Util.FindCanPlaceSpot(m_itemToPurchase, out position, Vector3.zero);
			}

			m_itemToPurchase.gameObject.SetActive(true);
			m_itemToPurchase.ForcePosition(position);

			if (Tag.HasTag(m_itemToPurchase, TagEnum.road))
			{
				if (Main.GetInstance().pm.attribs.attribs.ContainsKey("road_level"))
				{
					m_itemToPurchase.SetLevel(int.Parse(Main.GetInstance().pm.attribs.attribs["road_level"]));
				}
				WinMgr.GetInstance().hudWin.ShowPlacementLabel();
			}
			else if (m_itemToPurchase.IsStashable())
			{
				int stashLevel = Main.GetInstance().pm.HighestLevelFromStash(m_itemToPurchase.name);
				if (stashLevel >= 0)
				{
					m_itemToPurchase.SetLevel(stashLevel);
				}
			}

			m_itemToPurchase.display.SetMoveMode(true);
			m_itemToPurchase.UpdateDisplay();

			if (m_itemToPurchase.GetTagComponent().HasTag(TagEnum.road))
				Util.ShowRoadCircuit();

			GameInputArbitrator gameInput = Main.GetInstance().GameInput;
			m_itemToPurchase.StartPurchaseMode();
			gameInput.LockSelection(m_itemToPurchase);
			Util.CenterCameraOnIsoPosition(m_itemToPurchase.isobody.position, delegate()
			{
			});
			CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
		}

		if (!multiDrop || firstPurchase)
		{
			if (!firstPurchase)
			{
				if (!ContinuePurchaseMode(itemName, previouslyPurchased))
				{
					return null;
				}
			}
			confirmationOverlay = m_itemToPurchase.gameObject.AddComponent<SimpleConfirmationOverlay>();
			confirmationOverlay.Init(null, null);
			m_confirmationOverlay = confirmationOverlay;
		}
		else
		{
			AdjustMultidropHelpers(true);
			confirmationOverlay = m_lastPurchased.gameObject.AddComponent<MultidropConfirmationOverlay>();
			confirmationOverlay.Init(m_lastPurchased, m_multidropHelpers);
			m_confirmationOverlay = confirmationOverlay;
		}

		ActionWinController.GetInstance().HideActionWin();
		if (m_itemToPurchase != null)
			m_itemToPurchase.display.FullFrontal();
		return confirmationOverlay;
	}

	/// <summary>
	/// Starts replacing oldItem with a new itemName entity. The old building leaves the world index
	/// at once, and the new one appears within one unit of its position in x and y, clamped by
	/// EntityClamp. m_firstPurchase is set so CompleteReplacement's call to CompletePurchase
	/// validates the placement.
	/// </summary>
	public ConfirmationOverlay StartReplace(TagEnum itemName, EntityController oldItem)
	{
		m_oldItemBeingReplaced = oldItem;
		Main.GetInstance().GetWorld().RemoveObjectBuilding(m_oldItemBeingReplaced);

		m_firstPurchase = true;
		m_itemToPurchase = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);
		m_itemToPurchase.gameObject.SetActive(true);
		Display display = m_itemToPurchase.display;
		display.SetMoveMode(true);
		m_itemToPurchase.UpdateDisplay();

		GameInputArbitrator gameInput = Main.GetInstance().GameInput;
		Vector3 oldPosition = oldItem.isobody.position;
		Vector3 newPosition = Util.EntityClamp(m_itemToPurchase, new Vector3(oldPosition.x + Util.RandomFloatBetween(-1.0f, 1.0f), oldPosition.y + Util.RandomFloatBetween(-1.0f, 1.0f), oldPosition.z));
		m_itemToPurchase.isobody.position = newPosition;
		display.FullFrontal();
		gameInput.LockSelection(m_itemToPurchase);

		ConfirmationOverlay confirmationOverlay = m_itemToPurchase.gameObject.AddComponent<SimpleConfirmationOverlay>();
		confirmationOverlay.Init(null, null);
		Util.CenterCameraOnIsoPosition(m_itemToPurchase.isobody.position, delegate()
		{
		});
		ActionWinController.GetInstance().HideActionWin();
		m_confirmationOverlay = confirmationOverlay;
		return confirmationOverlay;
	}
}
