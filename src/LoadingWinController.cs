/*
 * Drives a loading screen's progress bar and tip label. Update picks one progress source each
 * frame: a fake timer from ShowFakeLoadingBar that runs its callback when time is up, a
 * ShowFruadLoadingBar timer that animates from the current value to full before its callback,
 * named steps from StartLoadingStep and FinishLoadingStep measured against RegisterLoadingBar's
 * total, or progress fed in through SetSecondaryProgress. ResetTime zeroes the timers between
 * these modes. OnEnable collects garbage, empties the bar, picks an age-matched tip and shows a
 * World War badge when relevant. Every public method does nothing while
 * GlobalVars.SparseMemoryMode is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingWinController : MonoBehaviour
{
    public UISlider progressBar;
    public UILabel tipLabel;
    public GameObject hiddenPanel;
    public GameObject progPanel;
    public UISprite wwLogo;
    
    /// <summary>
    /// While non-null, Update adds frame time to m_realTime and runs this callback once m_totalTime
    /// is reached.
    /// </summary>
    private Action m_fakeCallback;
    private Action m_fraudCallback;
    /// <summary>
    /// Bar value when the ShowFruadLoadingBar animation began; the animation fills from here to 1.
    /// </summary>
    private float startfraudProgress;
        
    /// <summary>
    /// Total expected seconds; when it is 0, Update shows m_secondaryProgress instead of a time
    /// ratio.
    /// </summary>
    private float m_totalTime;
    private float m_fruadTotalTime;
    /// <summary>
    /// Seconds already earned: the estimates of finished steps, or elapsed time while a fake or
    /// secondary timer runs.
    /// </summary>
    private float m_realTime;
    private float m_fruadRealTime;
    
    private bool m_secondary;
    private float m_secondaryProgress;
    
    /// <summary>
    /// Steps still running, keyed by name; FinishLoadingStep removes an entry and moves its
    /// estimate into m_realTime.
    /// </summary>
    private Dictionary<string, LoadingStep> m_loadingSteps = new Dictionary<string, LoadingStep>();
    
    public void FinishLoadingStep(string step)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            if (m_loadingSteps.ContainsKey(step))
            {
                // The full estimate is credited rather than the measured time, so a step that
                // overran still counts exactly its estimate. Finishing an unknown or already
                // finished step only logs.
                LoadingStep s = m_loadingSteps[step];
                m_realTime += s.estimatedTime;
                m_loadingSteps.Remove(step);
            }
            else
            {
                DBG.Log("Loading step " + step + " does not exist", DBG.LogSeverity.ERROR);
            }
        }
    }
    
    public void LoadToolTip()
    {
        if ((!GlobalVars.SparseMemoryMode) && (Main.GetInstance().m_configLoaded))
        {
            // Age comes from the local profile with "0" as default; a stored value that is not a
            // number makes int.Parse throw.
            int ageValue = int.Parse(IOUtil.ReadValueFromLocalProfile("age", "0"));
            List<string> availableTips = new List<string>();
            var tips = Main.gameConfig.loadingTips;
            
            foreach (LoadingTipConfig h in tips)
            {
                // Both bounds are inclusive: age 12 matches a 10 to 12 tip but not a 13 to 17 one.
                if ((ageValue >= h.minAge) && (ageValue <= h.maxAge))
                {
                    availableTips.Add(h.GetText());
                }
            }

            if (availableTips.Count < 1)
            {
                tipLabel.text = string.Empty;
            }
            else
            {
                // With int arguments Random.Range excludes the upper bound, so the index is always
                // within the list.
                var randomTip = UnityEngine.Random.Range(0, availableTips.Count);
                tipLabel.text = availableTips[randomTip]; 
            }
            
            // Workaround to fix problem with UI rendering for no apparent reason
            tipLabel.gameObject.SetActive(false);
            tipLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same age filter as LoadToolTip, but pairs each text with its image; only the text is
    /// applied, and the label is not toggled off and on.
    /// </summary>
    public void LoadToolTipWithImage()
    {
        if ((!GlobalVars.SparseMemoryMode) && (Main.GetInstance().m_configLoaded))
        {
            int ageValue = int.Parse(IOUtil.ReadValueFromLocalProfile("age", "0"));
            List<KeyValuePair<string, string>> availableTips = new List<KeyValuePair<string, string>>();
            var tips = Main.gameConfig.loadingTips;

            foreach (LoadingTipConfig h in tips)
            {
                if ((ageValue >= h.minAge) && (ageValue <= h.maxAge))
                {
                    availableTips.Add(new KeyValuePair<string, string>(h.GetText(), h.image));
                }
            }

            if (availableTips.Count < 1)
            {
                tipLabel.text = string.Empty;
            }
            else
            {
                var randomTip = availableTips[UnityEngine.Random.Range(0, availableTips.Count)];
                tipLabel.text = randomTip.Key;
            }

        }
    }

    public void OnEnable()
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            // The FTUE path uses its own garbage collection call; pm may be null before a player
            // is set up.
            if (Main.GetInstance().pm != null && Main.GetInstance().pm.IsInFTUE())
            {
                Main.GCForFtueBattleLoadScreen();
            }
            else
            {
                Main.GCForAllLoadScreens();
            }
            
            this.progressBar.value = 0;
            LoadToolTipWithImage();
            hiddenPanel.SetActive(true);
            
            if ((Main.GetInstance().worldWarMgr != null && Main.GetInstance().worldWarMgr.IsAwayAtWar()) || WinMgr.GetInstance().IsWorldWarActive())
            {
                wwLogo.gameObject.SetActive(true);
                wwLogo.SetUISpriteNameUsingXmlId("WorldWar_Badge", false);
                wwLogo.SetDimensions(2050,1110);
            }
            else
            {
                wwLogo.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts step-based progress: clears steps and stops any fake bar. On SD asset quality the
    /// total is scaled by 1.5, so 10s becomes 15s and the same steps fill the bar more slowly.
    /// </summary>
    public void RegisterLoadingBar(float totalTime)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            DBG.Log("Registering loading bar", DBG.LogSeverity.INFO);
            this.m_loadingSteps.Clear();
            this.m_fakeCallback = null;
            float devicespeedFactor = 1.0f;
            if (ScalabilityMgr.GetAssetQuality() == AssetQuality.SD)
			{
                devicespeedFactor = 1.5f;
			}
            m_totalTime = totalTime 	* devicespeedFactor;
            m_realTime = 0;
        }
    }
    
    public void SetSecondaryProgress(float progress)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            // ResetTime zeroes m_totalTime, so unless RegisterLoadingBar is called again Update
            // shows this progress directly; at 1 or more the secondary mode ends and the step
            // branch, with a zero total, still shows it.
            this.ResetTime(); //we need to get rid off the fake loading bar
            this.m_secondary = true;
            this.m_secondaryProgress = progress;
            if (progress >= 1)
            {
                this.m_secondary = false;
            }
        }
    }
    
    public void SetTooltip(string txt)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            tipLabel.text = txt;
        }
    }

    public void ShowBackgroundContent(bool bl)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            hiddenPanel.SetActive(bl);
        }
    }
    
    //used for loading prefabs and other stuff that can take really long time
    public void ShowFakeLoadingBar(float totalTime, Action callback)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            this.m_loadingSteps.Clear();
            this.m_fakeCallback = callback;
            // No SD scaling here. With steps cleared, the step branch in Update shows m_realTime
            // over the total: for 4s, the bar reads 0.25 after 1s.
            this.m_totalTime = totalTime;
            this.m_realTime = 0;
        }
    }
    
    //used for displaying possion value after loading
    public void ShowFruadLoadingBar(float totalTime, Action callback)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            this.m_loadingSteps.Clear();
            this.m_fraudCallback = callback;
            this.m_fruadTotalTime = totalTime;
            this.m_fruadRealTime = 0;
            // Example: starting at 0.4 with a 2s total, after 1s the bar reads 0.6 * 0.5 + 0.4 =
            // 0.7.
            this.startfraudProgress = this.progressBar.value;
        }
    }

    public void ShowProgBar(bool bl)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            this.progPanel.SetActive(bl);
        }
    }
    
    public void StartLoadingStep(string step, float time)
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            if (!m_loadingSteps.ContainsKey(step))
            {
                // The start time lets Update credit the time a step has run so far, capped at its
                // estimate.
                m_loadingSteps.Add(step, new LoadingStep(step, time, Main.getTime()));
            }
            else
            {
                DBG.Log("Loading step with step id " + step + " already exists", DBG.LogSeverity.WARN);
            }
        }
    }
    
    public void Update()
    {
        if (!GlobalVars.SparseMemoryMode)
        {
            //first, when we make it sure the prefabs are loaded
            if (m_fakeCallback != null)
            {
                // The fake and ShowFruadLoadingBar timers can both advance in the same frame;
                // while the latter is active it alone sets the bar.
                this.m_realTime += Time.deltaTime;
                if (this.m_realTime >= this.m_totalTime)
                {
                    m_fakeCallback();
                    m_fakeCallback = null;
                    ResetTime();
                }
            }
            
            //fraud progress bar
            if (m_fraudCallback != null)
            {
                m_fruadRealTime += Time.deltaTime;
                if (this.m_fruadRealTime >= this.m_fruadTotalTime)
                {
                    m_fraudCallback();
                    this.m_fraudCallback = null;
                    ResetTime();
                }
                else
                {
                    this.progressBar.value = ((1 - startfraudProgress) * (m_fruadRealTime / m_fruadTotalTime)) + startfraudProgress;
                    // Setting secondary progress to 1 makes the bar hold at full after this timer
                    // ends and ResetTime zeroes the total.
                    m_secondaryProgress = 1;
                }
            }
            else if (!this.m_secondary)
            {
                float progressValue = this.m_realTime;
                foreach (LoadingStep v in m_loadingSteps.Values)
                {
                    // Example: total 10s, a finished 3s step, and a running 4s step started 1s ago
                    // give (3 + 1) / 10 = 0.4.
                    progressValue += Math.Min(v.estimatedTime, (float)(Main.getTime() - v.timeStarted));
                }

                // A small floor keeps the bar from reading as empty. With m_totalTime zero the
                // secondary progress is shown instead.
                progressBar.value = m_totalTime > 0 ? Math.Max(progressValue / m_totalTime, 0.0001f) : Math.Max(this.m_secondaryProgress, 0.0001f);
            }
            else if (this.m_totalTime != 0)
            {
                this.m_realTime += Time.deltaTime;
                // Time-based fill while secondary progress is pending and a total is set; once
                // full, ResetTime zeroes the total and the last branch shows the secondary value.
                this.progressBar.value = this.m_realTime / this.m_totalTime;
                if (this.m_realTime >= this.m_totalTime)
                {
                    ResetTime();
                }
            }
            else
            {
                this.progressBar.value = Math.Max(this.m_secondaryProgress, 0.0001f);
            }
        }
    }
    
    /// <summary>
    /// Leaves the callbacks and m_secondary untouched, so a pending callback keeps running on a
    /// zero total.
    /// </summary>
    private void ResetTime()
    {
        m_realTime = 0;
        m_totalTime = 0;
        m_fruadRealTime = 0;
        m_fruadTotalTime = 0;
    }
    
    /// <summary>
    /// Records one named step's estimated duration and the Main.getTime() value when it started.
    /// </summary>
    private class LoadingStep
    {
        public float estimatedTime;
        public string step;
        public double timeStarted;
        
        public LoadingStep(string step, float estimatedTime, double timeStarted)
        {
            this.step = step;
            this.estimatedTime = estimatedTime;
            this.timeStarted = timeStarted;
        }
    }
}
