/*
 * Drives a spell-training window. Once the troop manager exists, it builds a fixed pool of spell
 * and queue slot objects, then binds them to one spell factory entity and refreshes labels, queue
 * slots and progress from that factory. Init starts the setup coroutine, and UpdateUI does nothing
 * until that coroutine finishes. UpdateQueueWin runs on every FixedUpdate and reads m_spellFactory
 * directly, so SetSpellFactory must have been called first. The four Slide methods each play one
 * TweenPosition, or call their callback at once when no tweens were gathered, and disabling the
 * window saves player state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// This is the "controller" for Buy/Train Spells Window
public class TrainSpellsWinController : MonoBehaviour
{
    public GameObject spellGrid; // UIGrid for sliding spell slots
    public GameObject spellWin; // spells scroll view
    //References to temp objects that will be cloned in a loop
    public GameObject spellSlot;
 
    //mid win
    public GameObject queueWin;
    public GameObject queueGrid;   // UIGrid for sliding queue slots
    public GameObject queueSlot;
    public GameObject finishButton;	//Button that finishes the queue at once
    public GameObject displayTroopsWin;//Display bottom troops Win

    public UILabel finishButtonLabel;
    public UILabel titleLabel;
    public UILabel messageTitle;
    public UILabel messageBody;
    public UISprite messageSprite;

    public UISlider progressBar;
    public UILabel progressTimeLabel;
    public UILabel totalTimeLabel;

    public UILabel capacityLabel;

    public UILabel spellFactoryTitleLabel;
	public UILabel totalTimeTitleLabel;

	public UILabel finishTrainingLabel;

    public GameObject tweenContainer;
    /// <summary>
    /// Filled only in Init; index 0 slides right on, 1 right off, 2 left on and 3 left off.
    /// </summary>
    TweenPosition[] tweens;
    const int NUM_SPELL_SLOTS = 7;
    const int NUM_QUEUE_SLOTS = 7;

    /// <summary>
    /// Bound by SetSpellFactory; nearly every update method dereferences it.
    /// </summary>
    private EntityController m_spellFactory;
    private bool m_isInitialized = false;
    /// <summary>
    /// Set by Init and cleared only by CancelInitializing; finishing the coroutine leaves it set.
    /// </summary>
    private bool m_isInitializing = false;

    // Use this for initialization
    IEnumerator _Init()
    {
        // Waits one frame at a time, because DisplayTroopsWinController.Init at the end of setup
        // is handed this manager.
        while (Main.GetInstance().troopMgr == null)
        {
            yield return 0;
        }

        // init the trainspells slots
        for (int i = 0; i < NUM_SPELL_SLOTS; i++)
        {
            // init with SlotPress system
            GameObject slot = NGUITools.AddChild(spellGrid, spellSlot);
            UIEventListener.Get(slot).onPress += (go, state) => OnSlotPress();
            slot.GetComponent<TrainSpellsSlotController>().Init();
            slot.SetActive(true);

        }
        
        // init the queue slots
        for (int i = 0; i < NUM_QUEUE_SLOTS; i++)
        {
            GameObject slot = NGUITools.AddChild(queueGrid, queueSlot);
            // Queue slots start hidden; UpdateQueueWin shows only those that match a non-empty
            // bucket.
            slot.SetActive(false);
            slot.GetComponent<SpellQueueSlotController>().Init();
        }
        
        // hide the prefab images for both grids
        NGUITools.SetActive(spellSlot, false);
        NGUITools.SetActive(queueSlot, false);

        //Init the finish button
		UIEventListener.Get(finishButton).onClick += (go) => { if(m_spellFactory.CanBuyThrough()){
			m_spellFactory.DoBuyThrough(); Main.GetInstance().SavePlayerState();
				} else if(m_spellFactory.GetBuyThroughCost() > Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS)){WinMgr.GetInstance().NotEnoughCrowns();} else {
				// can't fast forward spell
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_exceed_max_spells"));
				}
			WinMgr.GetInstance().UpdateNavgrid(); };
        displayTroopsWin.GetComponent<DisplayTroopsWinController>().Init(Main.GetInstance().troopMgr);
        m_isInitialized = true;
        yield return 0;
    }

    public void Init()
    {
        m_isInitializing = true;

		totalTimeTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_spells_time_label");
		finishTrainingLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_spells_finish_button");
        
        // Tweens are gathered only when a container exists and TrainNavSlide is on; otherwise the
        // Slide methods skip animation and run their callbacks directly.
        if (tweenContainer != null && GlobalVars.TrainNavSlide)
        {
            tweens = tweenContainer.GetComponents<TweenPosition>();
        }
        
        // Run on Main's component rather than this one, since a Unity coroutine stops when its
        // owning GameObject is deactivated.
        Main.GetInstance().StartCoroutine(_Init());
    }

    void FixedUpdate()
    {
        // Refreshes the queue view every physics step, so the progress bar and times stay live
        // while the window is enabled.
        UpdateQueueWin();
    }

    public void CancelInitializing()
    {
        m_isInitializing = false;
    }

    /// <summary>
    /// Linear search over children 0 to 6 by spell name; returns null when no slot matches.
    /// </summary>
    TrainSpellsSlotController FindSpellsSlotController(String spellName)
    {
        for (int i = 0; i < NUM_SPELL_SLOTS; i++)
        {
            TrainSpellsSlotController ctrl = spellGrid.transform.GetChild(i).gameObject.GetComponent<TrainSpellsSlotController>();
            if (ctrl.GetSpellName() == spellName)
            {
                return ctrl;
            }
        }
        return null;
    }

    System.Action OnSlotPress()
    {
        return () => { UpdateQueueWin(); };
    }

    public void RefreshSlots()
    {
        List<TagEnum> spells = m_spellFactory.GetSpellTypes();
        // Spell k maps to child k+1 because of the blank cell; with 3 spells, children 1, 2 and 3
        // are updated.
        for (int i = 1; i < spells.Count + 1; i++)
        {
            // there is a blank cell at index 0
            TrainSpellsSlotController ctrl = spellGrid.transform.GetChild(i).gameObject.GetComponent<TrainSpellsSlotController>();
            ctrl.UpdateUI();        
        }
    }
	
    public void SetSpellFactory(EntityController spellFactory)
    {
        this.m_spellFactory = spellFactory;
        this.SetSpellSlots();
        this.UpdateUI();
    }

    public void SetSpellSlots()
    {
        List<TagEnum> spells = m_spellFactory.GetSpellTypes();
        // Starts at 1 to skip the blank cell at child 0.
        int slotNum = 1;

        //Filling in the spell buttons based on the provided data
        foreach (TagEnum type in spells)
        {
            string spellName = Tag.GetStringFromTag(type);
            GameObject sb = spellGrid.transform.GetChild(slotNum).gameObject;
            sb.GetComponent<TrainSpellsSlotController>().SetSpell(spellName, m_spellFactory);

            sb.name = spellName;
            slotNum++;
        }
        // With 4 spells, slotNum ends at 5 and children 5, 6 and 7 are hidden; reaching index 7
        // means the grid must hold eight children.
        for (int i = slotNum; i <= NUM_SPELL_SLOTS; i++)
        {
            spellGrid.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Repositioning after hiding closes the gaps, and the scroll view reset returns the list
        // to its start.
        spellGrid.GetComponent<UIGrid>().Reposition();
        spellWin.GetComponent<UIScrollView>().ResetPosition(); 
    }

    public void SlideLeftOff(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            // Index 3 is the left-off slide; SetOnFinished replaces any earlier callback on this
            // tween.
            TweenPosition tween = tweens[3];
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.SetOnFinished(new EventDelegate.Callback(() =>
            {
            if (onFinished != null)
            {
                onFinished();
            }
            }));
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }
    
    public void SlideLeftOn(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            TweenPosition tween = tweens[2];
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.SetOnFinished(new EventDelegate.Callback(() =>
            {
                if (onFinished != null)
                {
                    onFinished();
                }
            }));
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }
    
    public void SlideRightOff(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            TweenPosition tween = tweens[1];
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.SetOnFinished(new EventDelegate.Callback(()=>{ 
                if(onFinished != null){ onFinished(); }
            }));
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }
    
    public void SlideRightOn(System.Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            TweenPosition tween = tweens[0];
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.SetOnFinished(new EventDelegate.Callback(()=>{ 
                if(onFinished != null){ onFinished(); }
            }));
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// The used count sums the queued spells of every entity tagged spell_factory plus the spells
    /// already held from SpellMgr, but the capacity comes from this factory alone. For example,
    /// queues of 2 and 3 with 4 held and a capacity of 10 give "9/10" after the localized prefix.
    /// </summary>
    public void UpdateCapacityLabel()
    {
        int queueSpellCount = 0;
        foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.spell_factory))
        {
            queueSpellCount += entity.GetEnqueuedSpellCount();
        }
        int maxSpellCapacity = m_spellFactory.GetQueueCapacity();
        int total = queueSpellCount + SpellMgr.instance.GetTotalSpellCount();
        capacityLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_spell_capacity") + ": {0}/{1}", NumericFormatter.ToDelimitedString(total), NumericFormatter.ToDelimitedString(maxSpellCapacity));
    }
    
    private void UpdateMessageWin()
    {
        // At capacity the sprite turns opaque red with a no-room warning; otherwise it shows a
        // half-transparent white hint.
        if (m_spellFactory.IsAtSpellCapacity()) {
            this.messageTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_no_room");
            this.messageBody.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_no_room_body"), m_spellFactory.GetDisplayName());
            Color col = new Color(1.0f, 0f, 0f, 1.0f);
            this.messageSprite.color = col;
        } else {
            this.messageTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("global_hint");
            this.messageBody.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_hint");
            Color col = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            this.messageSprite.color = col;
        }
    }

    public void UpdateQueueWin()
    {
        WinMgr.GetInstance().UpdateNavgrid();
        int queueSize = m_spellFactory.GetEnqueuedSpellCount();
        // The whole middle panel is hidden when nothing is queued, and the slot loop below is then
        // skipped.
        bool active = (queueSize > 0);
        this.queueWin.SetActive(active);
        // Shows queued count over capacity, for example "3/10"; the first placeholder is always
        // empty.
        this.titleLabel.text = string.Format("{0}{1}/{2}", "", queueSize, this.m_spellFactory.GetQueueCapacity());
        if (active)
        {
            this.finishButtonLabel.text = this.m_spellFactory.GetBuyThroughCost().ToString() + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
            // Subtracts the time already spent on the current item from the remaining time across
            // the queues. With 300 remaining, a 60-second item and 45 left, the elapsed time is
            // 15, giving 285; negative results are clamped to 0 below.
            double totalTime = this.m_spellFactory.GetRemainingTimeInQueues() - (this.m_spellFactory.GetQueueTime() - this.m_spellFactory.GetRemainingTimeInQueue());
            this.totalTimeLabel.text = UIMarkup.GetTimeString((totalTime >= 0) ? totalTime : 0);
            List<SpellBucket> buckets = m_spellFactory.GetSpellBuckets();
            for (int i = 0; i < NUM_QUEUE_SLOTS; i++)
            {
                // Bucket i is placed in child 6 minus i, so the first bucket goes into the last
                // child and the grid shows the queue in reverse child order.
                GameObject gos = queueGrid.transform.GetChild(NUM_QUEUE_SLOTS - 1 - i).gameObject;
                // A slot is shown only when its bucket exists and holds at least one spell; all
                // other children are hidden by SetActive below.
                bool active2 = (i < buckets.Count) && (buckets[i].count > 0);
                if (active2)
                {
                    SpellQueueSlotController slot = gos.GetComponent<SpellQueueSlotController>();
                    slot.amount = buckets[i].count;
                    slot.SetSpellAndSpriteName(Tag.GetStringFromTag(buckets[i].spellType));
                    slot.SetSpellFactory(m_spellFactory);
                    // Only the head bucket drives the progress bar. With a 60-second queue time
                    // and 45 left, the value is 1 minus 0.75, which is 0.25.
                    if (i == 0)
                    {
                        this.progressBar.value = 1f - (float)(this.m_spellFactory.GetRemainingTimeInQueue() / this.m_spellFactory.GetQueueTime());
                        int progress = (int)this.m_spellFactory.GetRemainingTimeInQueue();
                        // A negative remaining time is shown as the localized stopped text in the
                        // error color instead of a time string.
                        if (progress < 0)
                        {
                            this.progressTimeLabel.text = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("train_stopped");
                        }
                        else
                        {
                            this.progressTimeLabel.text = UIMarkup.GetTimeString(progress);
                        }
                    }
                    slot.UpdateUI();
                }
                NGUITools.SetActive(gos, active2);
            }
            this.queueGrid.GetComponent<UIGrid>().Reposition();
        }
    }
    
    public void UpdateUI()
    {
        // Calls made before the setup coroutine finishes are ignored, so the window refreshes only
        // after the slots exist.
        if (m_isInitialized)
        {
            spellFactoryTitleLabel.text = m_spellFactory.GetDisplayName();
            UpdateMessageWin();
            UpdateQueueWin();
            UpdateCapacityLabel();
            // update Troops bottom bar
            displayTroopsWin.GetComponent<DisplayTroopsWinController>().UpdateUI();
            // update the spell slots
            this.spellGrid.GetComponent<UIGrid>().Reposition();
            // Update current food amount
            WinMgr.GetInstance().ShowTrainingCurrentFood();
        }
    }

    public bool IsInitialized() { return m_isInitialized; }
    public bool IsInitializing() { return m_isInitializing; }
    public EntityController GetSpellFactory { get { return m_spellFactory; } }
    /// <summary>
    /// Saves player state every time this component is disabled, including when the window closes.
    /// </summary>
    private void OnDisable()
    {
        Main.GetInstance().SavePlayerState();
    }
}
