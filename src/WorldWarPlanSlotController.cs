/*
 * Shows one war plan card: its title, current tier and effects, and progress toward the next tier.
 * When the viewing player is in the plan's alliance and the world war is on its planning day, it
 * also lets the player donate the bond resource. Init must run first, because it stores the id,
 * manager and config that every other method reads. The info button flips the card to a scrollable
 * list of tiers, while a tap on the card confirms the donation and may first route through a
 * resource-buy popup. Only after the server reports success does it deduct locally, advance
 * progress, save and reload plan data from the server.
 */
using UnityEngine;
using System.Collections.Generic;
using BgAnalysis;

[XLua.Hotfix]
public class WorldWarPlanSlotController : MonoBehaviour
{
    public GameObject infoButton;
    public UILabel descriptionLabel;
    public UISprite descriptionSprite;
    public GameObject infoPanel;
    public GameObject infoGrid;
    public GameObject infoSlot;
    public UILabel planTitle;
    public UILabel tierTitle;
    public UILabel tierEffects;
    public UILabel bondsNeededTitle;
    public UILabel bondsNeededBody;
    public UILabel donateButtonLabel;
    public UISprite planSprite;
    public UISlider progressSlider;
    public GameObject buyPanel;

    private TagEnum m_id;
    private WorldWarPlanMgr m_worldWarPlanMgr;
    private WorldWarPlanConfig m_config;
    /// <summary>
    /// True while the tier list panel is showing instead of the card front.
    /// </summary>
    private bool m_isFlipped = false;
    private int m_currentTier;
    /// <summary>
    /// Filled by InitInfoPanel in reverse of the config's tier order, so index 0 is the last
    /// configured tier.
    /// </summary>
    private List<WorldWarPlanInfoSlotController> m_infoSlots;


    /// <summary>
    /// Nothing changes locally unless the server callback reports success; a failed donation leaves
    /// resources and progress untouched.
    /// </summary>
    private void DonateResource()
    {
        Main.GetInstance().GetServer().DonateToWarPlan(m_id, (result) =>
        {

            if (result)
            {
                PlayerModel pm = Main.GetInstance().pm;
                TagEnum costResourceKey = m_worldWarPlanMgr.GetBondCostKey(m_id);

                // Read before SimSubtract so the analytics event records the balance as it was
                // before this donation.
                int oldPlayerAmount = pm.GetTotalStat(costResourceKey);
                int oldPlayerMax = pm.GetTotalMaxStat(costResourceKey);

                Analytics.Platform.SpendEvent(
                        "donate",
                        "war_plan",
                        string.Empty,
                        costResourceKey,
                        m_worldWarPlanMgr.GetBondCost(m_id),
                        Tag.GetStringFromTag(m_id),
                        m_worldWarPlanMgr.GetCurrentTier(m_id),
                        1,
                        oldPlayerAmount,
                        oldPlayerMax);

                pm.SimSubtract(costResourceKey, m_worldWarPlanMgr.GetBondCost(m_id));
                BackgroundAnalysis.StatisticsResourcesSub(costResourceKey, m_worldWarPlanMgr.GetBondCost(m_id), ChangeReason.WAR_GIVE);
                // Each successful donation adds one unit of progress, matching the count of 1 sent
                // to analytics.
                m_worldWarPlanMgr.AddProgress(m_id, 1);
                Main.GetInstance().SavePlayerState();

                // Reloads plan data from the server after the local update, then refreshes the
                // window's resource header.
                Main.GetInstance().GetServer().GetWarPlanData((data) =>
                {
                    Main.GetInstance().worldWarMgr.LoadWarPlanData(data);
                    WinMgr.GetInstance().worldWarPlansWin.UpdateResources();
                });
            }
        });
    }

    /// <summary>
    /// Keeps the labels in step with the manager on every fixed step, so donations and reloads show
    /// without an explicit refresh.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateUI();
    }

    private int GetTierReq(int tier)
    {
        return 0;
    }

    public void Init(TagEnum id, WorldWarPlanMgr planMgr)
    {
        // The infoSlot template is moved under this card and hidden so it serves only as the
        // source for the per-tier clones.
        Util.Parent(infoSlot, gameObject);
        NGUITools.SetActive(infoSlot, false);
        m_worldWarPlanMgr = planMgr;
        m_config = m_worldWarPlanMgr.GetConfig(id);
        m_id = id;
        m_isFlipped = false;
        planTitle.text = m_config.GetTitle();
        descriptionLabel.text = string.Empty;
        // Needs m_id and m_config, so it must follow their assignment above.
        InitInfoPanel();
        bondsNeededTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_bonds_needed_title");
        UIEventListener.Get(infoButton).onClick += (go) =>
        {
            m_isFlipped = !m_isFlipped;
            UpdateInfo();
        };
        // Donating is enabled only when the manager's alliance id equals the player's clan id and
        // the state is PLANNING_DAY; otherwise the buy panel is hidden and tapping the card does
        // nothing.
        if (m_worldWarPlanMgr.GetAllianceID() == Main.GetInstance().pm.Alliance.clanId && Main.GetInstance().worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
        {
            buyPanel.SetActive(true);
            UIEventListener.Get(gameObject).onClick += (go) =>
            {
                // Closes the tier list before the confirmation popup appears.
                m_isFlipped = false;
                UpdateInfo();
                TryDonateResource();
            };
        }
        else
        {
            buyPanel.SetActive(false);
        }
        UpdateSprite();
        UpdateUI();
    }

    private void InitInfoPanel()
    {
        m_infoSlots = new List<WorldWarPlanInfoSlotController>();
        foreach (var tier in m_config.tiers)
        {
            GameObject infoSlotObj = NGUITools.AddChild(infoGrid, infoSlot);
            infoSlotObj.GetComponent<WorldWarPlanInfoSlotController>().Init(m_id, tier, m_worldWarPlanMgr);
            // Names run opposite to tier ids: tier 0 becomes "9" and tier 2 becomes "7".
            infoSlotObj.name = (9 - tier.id).ToString();
            infoSlotObj.SetActive(true);
            m_infoSlots.Add(infoSlotObj.GetComponent<WorldWarPlanInfoSlotController>());
        }
        m_infoSlots.Reverse();
    }

    private bool IsTierUnlocked(int tier)
    {
        return true;
    }

    /// <summary>
    /// Resets to the card front so the window reopens without the tier list showing.
    /// </summary>
    private void OnDisable()
    {
        m_isFlipped = false;
        UpdateInfo();
    }

    /// <summary>
    /// Does nothing at max tier. On confirmation it computes the shortfall: with a cost of 500 and
    /// a balance of 320, numNeeded is 180 and the buy popup donates once the purchase completes;
    /// with a balance of 600, numNeeded is -100 and it donates directly.
    /// </summary>
    private void TryDonateResource()
    {
        if (!m_worldWarPlanMgr.AtMaxTier(m_id))
        {
            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_donate_title");
            string desc = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_donate_body"),
                                        NumericFormatter.ToDelimitedString(m_worldWarPlanMgr.GetBondCost(m_id)), UIMarkup.GetResourceTextIcon(m_worldWarPlanMgr.GetBondCostKey(m_id)),
                                        m_config.GetTitle());
            WinMgr.GetInstance().ShowYesNoPopup(title, desc, () =>
            {
                int numNeeded = m_worldWarPlanMgr.GetBondCost(m_id) - Main.GetInstance().pm.GetTotalStat(m_worldWarPlanMgr.GetBondCostKey(m_id));
                if (numNeeded > 0)
                {
                    WinMgr.GetInstance().ShowResourceBuyPopup(numNeeded, m_worldWarPlanMgr.GetBondCostKey(m_id),
                        delegate() { DonateResource(); });
                }
                else
                {
                    DonateResource();
                }
            });
        }
    }

    private void UpdateInfo()
    {
        infoPanel.SetActive(m_isFlipped);
        if (m_isFlipped)
        {
            float cellHeight = infoGrid.GetComponent<UIGrid>().cellHeight;
            float autoScrollMax = (m_infoSlots.Count - 3) * cellHeight; // subtracting three viewable slots - makes scroll view latch to bottom
            float autoScrollPosition = 0;
            // The scroll target is the first slot in m_infoSlots whose tier equals the highest
            // completed tier, offset by its index times the cell height.
            int currentTier = m_worldWarPlanMgr.GetHighestCompletedTier(m_id);
            foreach (var slot in m_infoSlots)
            {
                slot.UpdateUI();

                if (currentTier == slot.GetTier() &&
                    autoScrollPosition == 0)
                {
                    autoScrollPosition = m_infoSlots.IndexOf(slot) * cellHeight;
                }
            }
            Util.WaitForNextFrame(() =>
            { // need to scroll AFTER the grid has reordered itself
                infoGrid.GetComponent<UIGrid>().repositionNow = true;
                infoGrid.GetComponent<UIScrollView>().ResetPosition();
                // With 8 slots and a cell height of 100 the limit is 500, so a match at index 6
                // (600) is clamped to 500. When no tier has been completed, currentTier is
                // negative and the list also goes to 500.
                if (autoScrollPosition > autoScrollMax ||
                    currentTier < 0)
                {
                    autoScrollPosition = autoScrollMax;
                }
                infoGrid.GetComponent<UIScrollView>().MoveRelative(new Vector3(0.0f, autoScrollPosition, 0.0f));
            });
        }
    }

    private void UpdateSprite()
    {
        string sprite = m_config.sprite;
        planSprite.SetUISpriteNameUsingXmlId(sprite, false);
        // Resizes the sprite to 1.5 times its pixel-perfect size after the sprite name is swapped.
        WinMgr.MakePixelPerfectTimesPercent(planSprite, 1.5f);
    }
    
    public void UpdateUI()
    {
        // The tier is shown 1-based, so a current tier of 0 reads as "1".
        tierTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_tier"),
                                          (m_worldWarPlanMgr.GetCurrentTier(m_id) + 1).ToString());
        tierEffects.text = m_worldWarPlanMgr.GetCurrentTierConfig(m_id).GetFormattedDescriptionText();

        // At max tier the slider is hidden and bondsNeededBody is not written, so it keeps
        // whatever text it had before.
        if (m_worldWarPlanMgr.AtMaxTier(m_id))
        {
            progressSlider.gameObject.SetActive(false);
            donateButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_max_tier");
        }
        else
        {
            progressSlider.gameObject.SetActive(true);
            bondsNeededBody.text = string.Concat(NumericFormatter.ToDelimitedString(m_worldWarPlanMgr.GetCurrentTierProgress(m_id)), "/", NumericFormatter.ToDelimitedString(m_worldWarPlanMgr.GetCurrentBondsRequired(m_id)));
            donateButtonLabel.text = string.Concat(NumericFormatter.ToDelimitedString(m_worldWarPlanMgr.GetBondCost(m_id)), UIMarkup.GetResourceTextIcon(m_worldWarPlanMgr.GetBondCostKey(m_id)));
			
            // Fill fraction for the current tier: 30 of 120 bonds gives 0.25.
            progressSlider.value = (float)m_worldWarPlanMgr.GetCurrentTierProgress(m_id) / (float)m_worldWarPlanMgr.GetCurrentBondsRequired(m_id);
        }
    }
}
