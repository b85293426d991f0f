/*
 * Runs a present-making building that sells the current shipment's reward and periodically offers
 * a gift. Tapping the action icon opens a yes/no popup. Confirming runs StartRecipeDelivery, which
 * opens an ItemPurchaser confirmation overlay and subtracts the cost when the purchase is
 * confirmed. A guitar pick icon marks a ready gift. CollectPresent spawns the shipment's contents
 * entity, hides the pick and stamps m_bonusStartTime. FixedUpdate shows the pick again once
 * EVENT_PRESENTS_COLLECT_PROCESS_TIME has passed and the player holds enough of the cost resource.
 * Update, Select and Unselect drive the cooldown bar from that same timestamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class EventPresentWorkshopHelper : IHelper {
    private EntityController ec;

    private ItemPurchaser m_itemPurchaser;
    private double m_startTime;
    /// <summary>
    /// OnCooldown, FixedUpdate and the cooldown bar all measure time from this stamp.
    /// </summary>
    private double m_bonusStartTime;
    private GuitarPickController m_guitarPick;
    /// <summary>
    /// When this is true, the next ProcessPresent that would show the pick only clears the flag
    /// instead.
    /// </summary>
    private bool m_hideDisabledPick;

    private Overlay m_overlay;

    public EventPresentWorkshopHelper (EntityController ec)
    {
        this.ec = ec;
        m_itemPurchaser = new ItemPurchaser ();
    }

    public bool CanHarvest ()
    {
        return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
    }

    public void CollectPresent ()
    {
        GiveGuitarPickGift ();

        // Fake result gift
        string bonusItemName = "fake shipment";
        int bonusQuantity = 1;

        string text = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("wonder_received_bonus"), bonusQuantity, bonusItemName);
        ec.AddBubbleText (text);
        // Starts the cooldown, so FixedUpdate ignores the hidden pick until this time plus
        // EVENT_PRESENTS_COLLECT_PROCESS_TIME.
        m_bonusStartTime = Main.getTime ();
        if (m_guitarPick != null) {
            Util.DisableGameObject (m_guitarPick.gameObject);
        }

        Main.GetInstance ().UpdateEntity (ec);
        Main.GetInstance ().SavePlayerModel ();
    }

    public EventPresentWorkshopHelperConfig Config ()
    {
        return ec.c.eventPresentWorkshopHelperConfig;
    }

    public void CreateRecipe (string recipeName, Action<TagEnum> okCallback, Action noCallback = null)
    {
        Shipment shipment = GetShipment (recipeName);
        TagEnum rewardKey = shipment.reward.Key;

        ConfirmationOverlay overlay = m_itemPurchaser.StartPurchase (rewardKey, true);
        overlay.SetConfirmationAction (delegate () {
            if (m_itemPurchaser.IsPurchaseAllowed ()) {
                // okCallback runs before CompletePurchase, so the caller's cost deduction happens
                // while the purchase is still open.
                okCallback (rewardKey);
                m_itemPurchaser.CompletePurchase ();
                GlobalMessage.Add (string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("trade_received"), LocMgr.instance.Get (shipment.displayNameID)));
            } else {
                GlobalMessage.Add (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("global_cant_place"));
            }
        });
        // The cancel button is hidden only when rails mode is enabled and forbids cancelling.
        bool railsNoCancel = RailsMgr.Instance.IsEnabled () && RailsMgr.Instance.NoCancel ();
        overlay.SetCancelVisibility (!railsNoCancel);
        overlay.SetCancelAction (
            delegate () {
                if (noCallback != null) {
                    noCallback ();
                }
                m_itemPurchaser.CancelPurchase ();
            }
        );
    }

    public void EnsureGuitarPick ()
    {
        if (m_guitarPick == null) {
            m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Event_Present_Workshop);
        }
    }

    public void FillActionIconDataList (List<ActionIconData> actionIconDataList)
    {
        string recipeName = GetCurrentRecipeName ();
        // The shipment is resolved once, when the list is filled, so the icon cost and popup text
        // reflect the age at that moment. StartRecipeDelivery looks the recipe up again when the
        // player confirms.
        Shipment shipment = GetShipment (recipeName);
        ActionIconData data = new ActionIconData {
            id = "action_present",
            title = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_present"),
            costType = shipment.cost.Key,
            cost = shipment.cost.Value.Get (ref Shipment.shipmentCoefficients)
        };
        data.icon = "buyshipmentfood";
        data.action = delegate () {
            DBG.AddEventHistory ("shipment_action_click");

            // Show info popup
            string descriptionText = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("crown_purchase_description");
            string titleText = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_present_title");
            string costStr = NumericFormatter.ToDelimitedString (shipment.cost.Value.Get (ref Shipment.shipmentCoefficients));
            string bodyText = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_present_body"), costStr, UIMarkup.GetResourceTextIcon (shipment.cost.Key));
            WinMgr.GetInstance ().ShowYesNoPopup (titleText, bodyText, StartRecipeDelivery);
        };
        actionIconDataList.Add (data);
    }

    public void FixedUpdate ()
    {   
        if (Main.GetInstance().IsAtPeacefulHome() && m_guitarPick != null)
        {
            // Only a hidden pick whose cooldown has ended is reconsidered. ProcessPresent still
            // checks resources, so the pick may stay hidden and be checked again on the next tick.
            if(!m_guitarPick.gameObject.activeSelf && Main.getTime() > m_bonusStartTime + GlobalVars.EVENT_PRESENTS_COLLECT_PROCESS_TIME)
            {
                ProcessPresent();
            }
        }
    }	

    private string GetCurrentRecipeName ()
    {
        // Gift building only has 6 shipments for level 5, 6, 7, 8, 9, 10
        int index = Mathf.Clamp (ec.pm.GetAge () - 4, 0, 5);
        foreach (Shipment shipment in Config().shipments) {
            if (index >= shipment.minLevel && index <= shipment.maxLevel) {
                return shipment.name;
            }
        }
        return string.Empty;
    }

    public object GetSaveObject ()
    {
        var dictionary = new Dictionary<string, object> ();
        // Times are saved as strings. LoadObject parses them back with double.Parse and needs both
        // keys to be present.
        dictionary ["m_startTime"] = m_startTime.ToString ();
        dictionary ["m_bonusStartTime"] = m_bonusStartTime.ToString ();
        return dictionary;
    }

    private Shipment GetShipment (string recipeName)
    {
        foreach (Shipment shipment in Config().shipments) {
            if (shipment.name == recipeName) {
                return shipment;
            }
        }
        // An unknown name yields a blank shipment with TagEnum.NULL keys and zero amounts instead
        // of null, so callers can read cost and contents without checking.
        return new Shipment (string.Empty, string.Empty, 0, 0, 0, new KeyValuePair<TagEnum, FuzzedInt> (TagEnum.NULL, FuzzedInt.Create (ref Shipment.shipmentCoefficients, 0)), new KeyValuePair<TagEnum, FuzzedInt> (TagEnum.NULL, FuzzedInt.Create (ref Shipment.shipmentCoefficients, 0)), new KeyValuePair<TagEnum, FuzzedInt> (TagEnum.NULL, FuzzedInt.Create (ref Shipment.shipmentCoefficients, 0)));
    }

    private void GiveGuitarPickGift ()
    {
        string recipeName = GetCurrentRecipeName ();
        EntityController newEntity = GameObjectFactory.CreateEntityByConfig (GetShipment(recipeName).contents.Key, ec.pm);
        Vector3 position = Vector3.zero;
        // Tries the special placement search first and falls back to a free spot near the camera's
        // iso position.
        if (!Util.FindCanPlaceSpotSpecial (newEntity, out position)) {
            Util.FindCanPlaceSpot (newEntity, out position, Util.GetCameraIsoPosition ());
        }
        newEntity.gameObject.SetActive (true);
        newEntity.ForcePosition (position);
        newEntity.isobody.MarkPositionSafeForPersistence ();
        Main.GetInstance ().AddToSimulation (newEntity);
        Main.GetInstance ().InsertEntity(newEntity);
    }

    public void InitOnceOnCreateNew ()
    {
        ec.GetOverlayComponent ().SetProgressBarActive (false, TagEnum.progress_bar_defender);
        ec.GetOverlayComponent ().progressBar.GetComponent<UISlider> ().value = 0;
        // m_overlay is assigned only here, and Select, Unselect and ProcessPresent use it without
        // a null check, so this must run before them.
        m_overlay = ec.GetOverlayComponent ();
    }

	public void LoadObject(object obj) {
		Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
		m_startTime = double.Parse ((string)dictionary ["m_startTime"]);
		m_bonusStartTime = double.Parse ((string)dictionary ["m_bonusStartTime"]);
	}

    public void OnAddedToSimulation ()
    {
        // Outside the peaceful home no pick is created, and FixedUpdate also does nothing there.
        if (Main.GetInstance().IsAtPeacefulHome()) {
            EnsureGuitarPick ();
        }
    }

    private bool OnCooldown ()
    {
        // Example: with a process time of 60 and m_bonusStartTime of 1000, the building stays on
        // cooldown until time 1060.
        return Main.getTime () < m_bonusStartTime + GlobalVars.EVENT_PRESENTS_COLLECT_PROCESS_TIME;
    }

    private void ProcessPresent ()
    {
        if (RecipeComponentCheck(GetCurrentRecipeName())) {
            // When m_hideDisabledPick is set, this pass only clears the flag, so the pick can
            // appear on a later tick.
            if (!m_hideDisabledPick) {
                EnsureGuitarPick ();
                Util.EnableGameObject (m_guitarPick.gameObject);
                m_guitarPick.ShowEnabledBackground ();
                m_overlay.SetProgressBarActive (false, TagEnum.progress_bar_cooldown);
            } else {
                m_hideDisabledPick = false;
            }
        }
    }

    // Check if player has enough resources to run current recipe
    public bool RecipeComponentCheck (string recipeName)
    {
        Shipment shipment = GetShipment (recipeName);
        int ownedAmount = ec.pm.GetTotalStat (shipment.cost.Key);
        int requiredAmount = shipment.cost.Value.Get (ref Shipment.shipmentCoefficients);
        // Holding exactly the required amount passes: owning 50 with a cost of 50 returns true.
        if (ownedAmount < requiredAmount) {
            return false;
        }
        return true;
    }

    public void Reset ()
    {
        // Zeroing the stamp ends any cooldown once game time exceeds the process time.
        m_bonusStartTime = 0;
        m_hideDisabledPick = false;
        ec.GetOverlayComponent ().SetProgressBarActive (false, TagEnum.progress_bar_defender);
    }

    public void Select ()
    {
        // needed in case the entity was moved and unselected but has a cooldown
        if (OnCooldown ()) {
            m_overlay.SetProgressBarActive (true, TagEnum.progress_bar_cooldown);
            m_overlay.SetProgressBarIcon ("Time_194", "isSpriteSmall");
        }
    }

    public bool ShouldHarvestOnTap ()
    {
        return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
    }

    public void StartRecipeDelivery ()
    {
        string recipeName = GetCurrentRecipeName ();
        Shipment shipment = GetShipment (recipeName);
        int cost = shipment.cost.Value.Get (ref Shipment.shipmentCoefficients);
        // The gem total is compared with the cost before any overlay opens. If there are too few,
        // the not-enough-crowns window is shown and nothing else happens.
        if (ec.pm.GetTotalStat (TagEnum.GEMS) < cost) {
            WinMgr.GetInstance ().NotEnoughCrowns ();
            return;
        }
        CreateRecipe (recipeName, delegate (TagEnum reward) {
            // The analytics event reads the stat values before SimSubtract runs, and the
            // subtraction happens only if the purchaser allows the purchase.
            int statAfter = ec.pm.GetTotalStat (shipment.cost.Key);
            int statMaxAfter = ec.pm.GetTotalMaxStat(shipment.cost.Key);
            Analytics.Platform.SpendEvent("buy", "recipe", Tag.GetStringFromTag(ec.entityId), shipment.cost.Key, 
                shipment.cost.Value.Get(ref Shipment.shipmentCoefficients), Tag.GetStringFromTag(reward), 0, 0, statAfter, statMaxAfter);
            ec.pm.SimSubtract (shipment.cost.Key, cost);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(shipment.cost.Key, cost, BgAnalysis.ChangeReason.GIFT_FACTORY);
            Main.GetInstance ().SavePlayerState ();
        });
    }

    public void Unselect ()
    {
        // needed in case the entity was moved and unselected but player opens UI again and has a cooldown
        if (OnCooldown ()) {
            m_overlay.SetProgressBarActive (false, TagEnum.progress_bar_cooldown);
        }
    }	

    public void Update ()
    {
        // needed for the slider to change in real time
        if (OnCooldown () && m_overlay != null && m_overlay.progressBar != null && m_overlay.progressBar.activeInHierarchy) {
            UpdateCooldownBar ();
        }
    }

    private void UpdateCooldownBar ()
    {
        double elapsed = Main.getTime () - m_bonusStartTime;
        double duration = GlobalVars.EVENT_PRESENTS_COLLECT_PROCESS_TIME;
        // Example: with a duration of 60 and elapsed time of 15, the slider is 0.25 and the label
        // shows 45. Min caps the slider at 1.
        m_overlay.UpdateProgressBarSlider ((float)(Mathf.Min ((float)elapsed, (float)duration) / duration));
        m_overlay.UpdateProgressBarText (UIMarkup.GetTimeString (Mathf.Round ((float)(duration - elapsed))));
    }
}
