using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainTroopsWinController : MonoBehaviour, IUIWindow
{
    public GameObject troopWin;
    public GameObject troopGrid;
    public GameObject troopSlot;

    private int NUM_TROOP_SLOTS = 7;

    public GameObject queueWin;
    public GameObject queueGrid;
    public GameObject queueSlot;

    private int NUM_QUEUE_SLOTS = 7;

    public GameObject finishButton;
    public GameObject displayTroopsWin;

    public UILabel finishButtonLabel;
    public UILabel messageTitle;
    public UILabel messageBody;
    public UISprite messageSprite;
    public UISlider progressBar;
    public UILabel progressTimeLabel;
    public UILabel totalTimeLabel;
    public UILabel finishTrainingLabel;
    public UILabel capacityLabel;
    public UILabel troopFactoryTitleLabel;

    public GameObject tweenContainer;
    private TweenPosition[] tweens = null;

    /// <summary>
    /// Waits for troopMgr, then builds a fixed number of troop slots and queue slots once. Later
    /// updates only show, hide and fill these children and never create new ones. It runs on Main's
    /// coroutine runner, so it keeps going while this object is inactive.
    /// </summary>
    IEnumerator _Init()
    {
        while (Main.GetInstance().troopMgr == null)
        {
            yield return 0;
        }

        for (int i = 0; i < NUM_TROOP_SLOTS; i++)
        {
            GameObject slot = NGUITools.AddChild(troopGrid, troopSlot);
            // The handler's return value is discarded, so pressing a slot does not run
            // RefreshQueue. The queue is refreshed every FixedUpdate anyway.
            UIEventListener.Get(slot).onPress += delegate(GameObject go, bool state)
            {
                OnSlotPress();
            }; 

            slot.SetActive(true);
        }

        for (int i = 0; i < NUM_QUEUE_SLOTS; i++)
        {
            GameObject slot = NGUITools.AddChild(queueGrid, queueSlot);
            slot.SetActive(false);

            TroopQueueSlotController controller = slot.GetComponent<TroopQueueSlotController>();
            controller.Init(this);
        }

        // The templates are hidden after cloning, so the clones are the only visible slots.
        NGUITools.SetActive(troopSlot, false);
        NGUITools.SetActive(queueSlot, false);

        UIEventListener.Get(finishButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("train_troops_finish");
            // If buy-through is not possible, the player is told either that they lack gems or,
            // when the cost is affordable, that the troop limit was exceeded.
            if (m_troopFactory.CanBuyThrough())
            {
                m_troopFactory.DoBuyThrough();

                Main.GetInstance().SavePlayerState();
            }
            else
            {
                if (m_troopFactory.GetBuyThroughCost() > Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS))
                {
                    WinMgr.GetInstance().NotEnoughCrowns();
                }
                else
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("train_exceed_max_troops"));
                }
            }

            WinMgr.GetInstance().UpdateNavgrid();
        };

        displayTroopsWin.GetComponent<DisplayTroopsWinController>().Init(Main.GetInstance().troopMgr);

        m_buyEvents = new Dictionary<TagEnum, TroopEventData>();
        m_sellEvents = new Dictionary<TagEnum, TroopEventData>();

        finishTrainingLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_finish_training");

        // tweens stays null when the slide option is off or there is no container. The Slide
        // methods then skip the animation, and only the Off variants still call onFinished.
        if (tweenContainer != null && GlobalVars.TrainNavSlide)
        {
            tweens = tweenContainer.GetComponents<TweenPosition>();
        }

        m_isInitialized = true;
        yield return 0;
    }

    IEnumerator _Show()
    {
        // Show may come before initialization has finished, so this waits until m_isInitialized is
        // set.
        while (!m_isInitialized)
        {
            yield return 0;
        }

        gameObject.SetActive(true);

        UpdateUI();
        RefreshSlots();
    }

    private EntityController m_troopFactory;

    private Dictionary<TagEnum, TroopEventData> m_buyEvents;
    private Dictionary<TagEnum, TroopEventData> m_sellEvents;

    private bool m_isInitialized = false;
    private bool m_isInitializing = false;

    #region IUIWindow implementation

    public void Init()
    {
        m_isInitializing = true;

        // The template is moved under this window and hidden before cloning starts.
        Util.Parent(troopSlot.gameObject, gameObject);
        NGUITools.SetActive(troopSlot, false);

        Main.GetInstance().StartCoroutine(_Init());
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void CancelInitializing()
    {
        m_isInitializing = false;
    }

    public bool IsInitializing()
    {
        return m_isInitializing;
    }

    public bool IsInitialized()
    {
        return m_isInitialized;
    }

    public void Show()
    {
        Main.GetInstance().StartCoroutine(_Show());
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Locking sets Custom movement with a zero vector, so the troop list cannot scroll. Unlocking
    /// restores horizontal scrolling.
    /// </summary>
    public void SetScrollLock(bool onoff)
    {
        if (onoff)
        {
            troopWin.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Custom;
            troopWin.GetComponent<UIScrollView>().customMovement.x = 0.0f;
            troopWin.GetComponent<UIScrollView>().customMovement.y = 0.0f;
        }
        else
        {
            troopWin.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
        }
    }

    public void SetTroopFactory(EntityController troopFactory)
    {
        m_troopFactory = troopFactory;
    }

    public EntityController GetTroopFactory()
    {
        return m_troopFactory;
    }

    /// <summary>
    /// Shows only as many slots as the factory has troop types. Types beyond the slot count are not
    /// displayed.
    /// </summary>
    public void RefreshSlots()
    {
        List<TagEnum> troopTypes = m_troopFactory.GetTroopTypes();

        for (int i = 0; i < troopGrid.transform.childCount; i++)
        {
            GameObject child = troopGrid.transform.GetChild(i).gameObject;

            if (i < troopTypes.Count)
            {
                child.SetActive(true);
                child.GetComponent<TrainTroopSlotController>().UpdateUI();
            }
            else
            {
                child.SetActive(false);
            }
        }

        troopGrid.GetComponent<UIGrid>().Reposition();
    }

    public void SlideLeftOn(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            // The tween indices are fixed by component order on the container: 0 right on, 1 right
            // off, 2 left on, 3 left off.
            tweens[2].ResetToBeginning();
            tweens[2].enabled = true;
            tweens[2].SetOnFinished(delegate()
            {
                if (onFinished != null)
                {
                    onFinished();
                }

            });
        }
        else
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    public void SlideLeftOff(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[3].ResetToBeginning();
            tweens[3].enabled = true;
            tweens[3].SetOnFinished(delegate()
            {
                if (onFinished != null)
                {
                    onFinished();
                }
            });
        }
        else
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    public void SlideRightOn(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[0].ResetToBeginning();
            tweens[0].enabled = true;
            tweens[0].SetOnFinished(delegate()
            {
                if (onFinished != null)
                {
                    onFinished();
                }

            });
        }
        else
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    public void SlideRightOff(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[1].ResetToBeginning();
            tweens[1].enabled = true;
            tweens[1].SetOnFinished(delegate()
            {
                if (onFinished != null)
                {
                    onFinished();
                }

            });
        }
        else
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    /// <summary>
    /// Searches only the fixed slot count, and inactive slots are searched too. Returns null if no
    /// slot matches.
    /// </summary>
    public TrainTroopSlotController FindTroopSlotController(string troopName)
    {
        for (int i = 0; i < NUM_TROOP_SLOTS; i++)
        {
            GameObject slot = troopGrid.transform.GetChild(i).gameObject;
            TrainTroopSlotController tsc = slot.GetComponent<TrainTroopSlotController>();
            if (tsc.GetTroopName() == troopName)
                return tsc;
        }
        return null;
    }

    public void UpdateCapacityLabel()
    {
        int formationPopulation = 0;
        TagEnum popName = m_troopFactory.CapStat();
        TagEnum barrackTag = TagEnum.NULL;

        // Enqueued troops are counted from air factories for air capacity, and from ground
        // factories for everything else.
        if (popName == TagEnum.AIR_TROOPS)
        {
            barrackTag = TagEnum.air_factory;
        }
        else
        {
            barrackTag = TagEnum.ground_factory;
        }

        // Quick check to see if any barracks are training troops
        foreach (var eachPop in Main.GetInstance().tagQuery.Get(barrackTag))
        {
            formationPopulation += eachPop.GetEnqueuedTroopPopulation();
        }

        int totalPopulation = formationPopulation + Main.GetInstance().troopMgr.GetTotalTroopPopulation(popName);
        string s = string.Empty;

        if (m_troopFactory.HasTag(TagEnum.air_factory))
        {
            s = Main.GetInstance().miscMessagesMgr.GetWithLoc("air_capacity");
        }
        else
        {
            s = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_capacity");
        }

        // While anything is queued, the label switches to the after-training wording, because the
        // total includes queued troops.
        if (formationPopulation > 0)
        {
            if (m_troopFactory.HasTag(TagEnum.air_factory))
            {
                s = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_airtroop_after_training");
            }
            else
            {
                s = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_after_training");
            }
        }

        // Example output: "Capacity: 1,200/2,000 (share)".
        capacityLabel.text = string.Format(
            "{0}: {1}/{2} ({3})", s,
            NumericFormatter.ToDelimitedString(totalPopulation),
            NumericFormatter.ToDelimitedString(Main.GetInstance().troopMgr.GetTroopCapacity(popName)),
            Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_train_share"));
    }

    /// <summary>
    /// Enqueued troops are counted from the factories of this factory's kind (air or ground), as in
    /// UpdateCapacityLabel. At or above capacity the hint turns red, otherwise a half-transparent
    /// white hint is shown.
    /// </summary>
    public void UpdateMessageWin()
    {
        int formationPopulation = 0;
        TagEnum barrackTag = m_troopFactory.CapStat() == TagEnum.AIR_TROOPS ? TagEnum.air_factory : TagEnum.ground_factory;
        foreach (EntityController each in Main.GetInstance().tagQuery.Get(barrackTag))
        {
            formationPopulation += each.GetEnqueuedTroopPopulation();
        }

        int totalPopulation = Main.GetInstance().troopMgr.GetTotalTroopPopulation(m_troopFactory.CapStat());
        int threshold = Main.GetInstance().troopMgr.GetTroopCapacity(m_troopFactory.CapStat());

        if (totalPopulation + formationPopulation >= threshold)
        {
            messageTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_hit_limit_title");
            messageBody.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_hit_limit");
            Color tint = new Color(1f, 0f, 0f, 1f);
            messageSprite.color = tint;
        }
        else
        {
            messageTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("global_hint");
            messageBody.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_hint");
            Color tint = new Color(1f, 1f, 1f, 0.5f);
            messageSprite.color = tint;
        }
    }

    /// <summary>
    /// The queue display is refreshed every physics step, so times and the progress bar stay
    /// current without events.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateQueueWin();
    }

    private System.Action OnSlotPress()
    {
        return new System.Action(RefreshQueue);
    }

    private void RefreshQueue()
    {
        UpdateQueueWin();
    }

    public void UpdateQueueWin()
    {
        WinMgr.GetInstance().UpdateNavgrid();
        // The queue panel is hidden when nothing is enqueued, and then its labels are left
        // unchanged.
        bool isQueueActive = m_troopFactory.GetEnqueuedTroopPopulation() > 0;
        queueWin.SetActive(isQueueActive);

        if (isQueueActive)
        {
            finishButtonLabel.text = m_troopFactory.GetBuyThroughCost().ToString() + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
            // Remaining time for the whole queue minus the time already spent on the head unit.
            // Example: 300s left in all queues, 60s unit time, 45s left on the head gives 300 -
            // (60 - 45) = 285. Values below zero are shown as 0.
            double time = m_troopFactory.GetRemainingTimeInQueues() - (m_troopFactory.GetQueueTime() - m_troopFactory.GetRemainingTimeInQueue());
            totalTimeLabel.text = UIMarkup.GetTimeString(time >= 0 ? time : 0);
            List<TroopBucket> troopBuckets = m_troopFactory.GetTroopBuckets();

            for (int i = 0; i < NUM_QUEUE_SLOTS; i++)
            {
                // Slot children are filled in reverse, so bucket 0 (the head of the queue) goes in
                // the last child and the grid shows the queue backwards.
                TroopQueueSlotController controller = queueGrid.transform.GetChild(NUM_QUEUE_SLOTS - 1 - i).gameObject.GetComponent<TroopQueueSlotController>();
                // A slot is shown only if its bucket exists and is not empty.
                bool shouldActivate = i < troopBuckets.Count && troopBuckets[i].Count > 0;

                if(shouldActivate)
                {
                    controller.amount = troopBuckets[i].Count;
                    controller.troopName = troopBuckets[i].Type;

                    if (i == 0) // head of queue (first item to be contributed)
                    {
                        // Fraction of the head unit already done. Example: 60s queue time, 15s
                        // left gives 1 - 15/60 = 0.75.
                        progressBar.value = 1f - (float)(m_troopFactory.GetRemainingTimeInQueue()/m_troopFactory.GetQueueTime());

                        int timeLeft = (int)m_troopFactory.GetRemainingTimeInQueue();

                        // A negative remaining time is shown as stopped training rather than as a
                        // time.
                        if (timeLeft < 0) 
                        {
                            progressTimeLabel.text = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("train_stopped");
                        }
                        else 
                        {
                            progressTimeLabel.text = UIMarkup.GetTimeString(timeLeft);
                        }
                    }

                    controller.UpdateUI();
                }

                NGUITools.SetActive(controller.gameObject, shouldActivate);
            }

            queueGrid.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Does nothing before initialization. It expects no more troop types than there are slots,
    /// because GetChild would fail past the last child.
    /// </summary>
    public void UpdateUI()
    {
        if (m_isInitialized)
        {
            troopFactoryTitleLabel.text = m_troopFactory.GetDisplayName();
			
            List<TagEnum> troopTypes = m_troopFactory.GetTroopTypes();

            int i = 0;
            
            foreach (TagEnum troopType in troopTypes)
            {
                // Child i is bound to the i-th troop type and renamed after it, so slots can be
                // looked up by name.
                GameObject child = troopGrid.transform.GetChild(i).gameObject;
                child.SetActive(true);
                child.GetComponent<TrainTroopSlotController>().Init(troopType, m_troopFactory);
                child.name = Tag.GetStringFromTag(troopType) + "_slot";
                i++;
            }
            
            for (int j = i; j < NUM_TROOP_SLOTS; j++)
            {
                GameObject child = troopGrid.transform.GetChild(j).gameObject;
                child.SetActive(false);
            }
            
            troopGrid.GetComponent<UIGrid>().repositionNow = true;
			
            troopWin.GetComponent<UIScrollView>().ResetPosition();
            
            UpdateMessageWin();
            UpdateQueueWin();
            UpdateCapacityLabel();

            displayTroopsWin.GetComponent<DisplayTroopsWinController>().UpdateUI();

            // Oil and air barracks show the current oil, others show the current food.
            if (m_troopFactory.GetTagComponent().HasTag(TagEnum.oil_barracks) || m_troopFactory.GetTagComponent().HasTag(TagEnum.air_barracks))
            {
                WinMgr.GetInstance().HideTrainingCurrentFood();
                WinMgr.GetInstance().ShowTrainingCurrentOil();
            }
            else
            {
                WinMgr.GetInstance().HideTrainingCurrentOil();
                WinMgr.GetInstance().ShowTrainingCurrentFood();
            }
        }
    }

    #endregion

    #region Event Analytics

    /// <summary>
    /// Event data class containing values to track on unit events.
    /// </summary>
    class TroopEventData
    {
        /// <summary>
        /// The cost in resources.
        /// </summary>
        public int costAmount = 0;
        /// <summary>
        /// The resource name (Eg. GOLD, OIL)
        /// </summary>
        public TagEnum resourceKey;
        /// <summary>
        /// The troop level of the unit.
        /// </summary>
        public int troopLevel = 0;
        /// <summary>
        /// Number of the unit to add
        /// </summary>
        public int quantity = 0;
        /// <summary>
        /// The troop pop of the resource.
        /// </summary>
        public int walletSize = 0;
        /// <summary>
        /// The capacity of the resource.
        /// </summary>
        public int cap = 0;
    }

    /// <summary>
    /// Track a units actual purchase cost after discounts for analytics.
    /// </summary>
    /// <remarks>
    /// Troop types can be purchased multiple times, therefore we need to add 
    /// the quantity to the existing unit's purchased quantity, as well as costs, and
    /// resource. We can get total food, oil and quantity of units in the barracks
    /// for the event. We will need to clear these values after each event call and start
    /// aggregating on the selection of "Fulfill bid"
    /// </remarks>
    public void OnTroopBuy(TagEnum troopKey, TagEnum resourceKey, int costAmount)
    {
        // Get the total amounts in the wallet and the cap
        int walletSize = Main.GetInstance().pm.GetTotalStat(resourceKey);
        // The stats are read before the tally is checked, so the wallet and cap describe the state
        // at the time of this call.
        int cap = Main.GetInstance().pm.GetTotalMaxStat(resourceKey);

        // Add to the already bought unit.
        if (m_buyEvents.ContainsKey(troopKey))
        {
            // resource we paid for this unit with
            m_buyEvents[troopKey].resourceKey = resourceKey;
            // add to the new price
            m_buyEvents[troopKey].costAmount += costAmount;
            // The level is refreshed on every buy, but the value reported is read again when the
            // event is sent.
            m_buyEvents[troopKey].troopLevel = TroopConfig.GetUpgradeLevel(troopKey);
            // add unit to total of purchased of unit
            m_buyEvents[troopKey].quantity++;
        }
        // First time adding this troop to the buy queue
        else
        {
            m_buyEvents[troopKey] = new TroopEventData();
            m_buyEvents[troopKey].resourceKey = resourceKey;
            m_buyEvents[troopKey].costAmount = costAmount;
            m_buyEvents[troopKey].troopLevel = TroopConfig.GetUpgradeLevel(troopKey);
            m_buyEvents[troopKey].quantity = 1;
            // Add some values inplace of the sell event, when switching from sell to buy.
            m_buyEvents[troopKey].walletSize = walletSize;
            m_buyEvents[troopKey].cap = cap;
        }
    }

    ///<summary>
    /// Track a units actual sell cost after discounts for analytics.
    ///</summary>
    ///<remarks>
    /// Troop types can be sold multiple times, therefore we need to remove 
    /// the quantity to the existing unit's purchased quantity, as well as costs, and
    /// resource. We can get total food, oil and quantity of units in the barracks
    /// for the event. We will need to clear these values after each event call and start
    /// aggregating on the selection of "Fulfill bid"
    ///
    /// OnTroopSell is called before TrainTroopSlotController.UpdateUI, meaning the costAmount and quantity will be correct. However
    /// be aware the walletSize (and probably Cap) stats may not be correct. OnTroopSell not being aware that it is combining with
    /// a OnTroopBuy event.
    ///</remarks>
    public void OnTroopSell(TagEnum troopKey, TagEnum resourceKey, int costAmount)
    {
        // Note: walletSize may not be correct, if we are combining buy and sell events.
        int walletSize = m_troopFactory.pm.GetTotalStat(resourceKey);
        int cap = m_troopFactory.pm.GetTotalMaxStat(resourceKey);
        // Remove first buy event data
        if (m_buyEvents.ContainsKey(troopKey))
        {
            m_buyEvents[troopKey].costAmount -= costAmount;
            m_buyEvents[troopKey].quantity--;
        }

        // Add to the already sold unit.
        else if (m_sellEvents.ContainsKey(troopKey))
        {
            // resource we paid for this unit with
            m_sellEvents[troopKey].resourceKey = resourceKey;
            // add to the new price
            m_sellEvents[troopKey].costAmount += costAmount;
            m_sellEvents[troopKey].troopLevel = TroopConfig.GetUpgradeLevel(troopKey);
            // add unit to total of purchased of unit
            m_sellEvents[troopKey].quantity++;
        }
        // First time adding this troop to the sell queue
        else
        {
            m_sellEvents[troopKey] = new TroopEventData();
            m_sellEvents[troopKey].resourceKey = resourceKey;
            m_sellEvents[troopKey].costAmount = costAmount;
            m_sellEvents[troopKey].troopLevel = TroopConfig.GetUpgradeLevel(troopKey);
            m_sellEvents[troopKey].quantity = 1;
            // Add some values inplace of the buy event, when switching from buy to sell.
            m_sellEvents[troopKey].walletSize = walletSize;
            m_sellEvents[troopKey].cap = cap;
        }

    }

    /// <summary>
    /// Call when the menu is closed, to submit any buy events.
    /// </summary>
    private void ProcessTroopBuyEvents()
    {
        // send off the buy events
        foreach (TagEnum buyTrainable in m_buyEvents.Keys)
        {
            TroopEventData eventData = m_buyEvents[buyTrainable];
            // Check that the trainable has a quantity, if so we need to log it, because games window has closed.
            if (eventData.quantity > 0)
            {
                // One event for each troop type with the summed cost and count since the window
                // was opened.
                Analytics.Platform.SpendEvent(
                    // type
                    "buy",
                    // sink
                    "troops",
                    // paytype (null)
                    "",
                    // currency
                    eventData.resourceKey,
                    // value (the cost amount)
                    eventData.costAmount,
                    // item
                    Tag.GetStringFromTag(buyTrainable),
                    // item level
                    TroopConfig.GetUpgradeLevel(buyTrainable),
                    // item quantity
                    eventData.quantity,
                    // walletsize,
                    eventData.walletSize,
                    // wallet cap
                    eventData.cap,
                    // context
                    null);
            }
        }
    }

    /// <summary>
    /// Call when the menu is closed, to submit any sell events.
    /// </summary>
    private void ProcessTroopSellEvents()
    {
        // send off the sell events
        foreach (TagEnum sellTrainable in m_sellEvents.Keys)
        {
            TroopEventData eventData = m_sellEvents[sellTrainable];
            // Check that the trainable has a quantity, if so we need to log it, because games window has closed.
            if (eventData.quantity > 0)
            {
                // Refunds go out with type "buy" and a negative cost and quantity. Example: 3
                // refunds worth 150 are sent as -150 and -3.
                Analytics.Platform.SpendEvent(
                    // type
                    "buy",
                    // sink
                    "troops",
                    // paytype (null)
                    "",
                    // currency
                    eventData.resourceKey,
                    // value (the cost amount)
                    // This is a negative value to match the standard analytics format.
                    -eventData.costAmount,
                    // item
                    Tag.GetStringFromTag(sellTrainable),
                    // item level
                    TroopConfig.GetUpgradeLevel(sellTrainable),
                    // item quantity
                    // This is a negative value to match the standard analytics format.
                    -eventData.quantity,
                    // walletsize,
                    eventData.walletSize,
                    // wallet cap
                    eventData.cap,
                    // context
                    null);
            }
        }
    }

    /// <summary>
    /// Clear the buy/sell events, after the troops have been trained. They are no longer needed for tracking.
    /// </summary>
    private void OnEnable()
    {
        // OnEnable runs when the window is shown, so each open starts with empty buy and refund
        // tallies. The dictionaries are created in _Init, so this depends on the object staying
        // inactive until _Init has finished; _Show activates it only after m_isInitialized is set.
        m_buyEvents.Clear();
        m_sellEvents.Clear();
    }

    private void OnDisable()
    {
        // Closing the window sends one aggregated event per troop type, then the tallies wait for
        // the next OnEnable to clear them. A type whose buys and refunds cancel out (quantity 0 or
        // less) is not sent.
        ProcessTroopBuyEvents();
        ProcessTroopSellEvents();

        // Flush the troop factories if we have added/removed any troops
        foreach (var troopFactory in Main.GetInstance().tagQuery.Get(TagEnum.troop_factory))
        {
            // Troops may have been added or removed while the window was open, so dirty factories
            // are persisted on close.
            troopFactory.ForcePersistIfDirty();
        }

    }

    #endregion
}
