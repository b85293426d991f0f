/*
 * Tracks a building's stored activation fill and a separate battle copy of it, both read and
 * written through FuzzedInt with the shared static coefficients. Fill raises the stored level to
 * ACTIVATION_COST by spending the configured resource and is offered through the action icon;
 * FreeFill does the same without charging. Each use subtracts USE_COST from one of the two values.
 * OnAddedToSimulation copies the stored level into the battle copy, so spending in battle leaves
 * the stored level alone. Only the stored level is saved and loaded.
 */
using System;
using System.Collections.Generic;
using BgAnalysis;
using static Analytics;



public class ActivationHelper : IHelper
{
    private const int FAKE_RANDOM = 123456789;
    private const uint ACTIVE_XOR1 = 570270625u;
    private const uint ACTIVE_XOR2 = 937504447u;

    /// <summary>
    /// Every Get, Set and Remove on both fields passes this one static instance by ref, and the
    /// static constructor builds it before any instance exists.
    /// </summary>
    public static FuzzingCoefficients activeCoefficients;

    private EntityController ec;
    private FuzzedInt m_fillLevel;
    private FuzzedInt m_battleFillLevel;

    static ActivationHelper()
    {
        activeCoefficients = new FuzzingCoefficients {
            random = FAKE_RANDOM,
            xor1 = ACTIVE_XOR1,
            xor2 = ACTIVE_XOR2
        };
    }

    public ActivationHelper(EntityController ec)
    {
        this.ec = ec;
        m_fillLevel = FuzzedInt.Create(ref activeCoefficients, 0);
        m_battleFillLevel = FuzzedInt.Create(ref activeCoefficients, 0);
    }

    public void ChargeBattleUse()
    {
        // Battle spending draws only on the battle copy; for example, a copy of 10 with USE_COST
        // 10 drops to 0, which triggers the display refresh that removes the boosted state.
        m_battleFillLevel.Remove(ref activeCoefficients, ec.GetStats().Get(TagEnum.USE_COST));
        if (GetBattleFill() < 1)
        {
            ec.UpdateSecondaryDisplay();
        }
    }

    public void ChargeUse()
    {
        m_fillLevel.Remove(ref activeCoefficients, ec.GetStats().Get(TagEnum.USE_COST));

        // Replays still spend the fill but skip pushing the entity update.
        if (!Main.GetInstance().IsInReplay())
        {
            Main.GetInstance().UpdateEntity(ec);
        }
    }

    private ActivationHelperConfig Config()
    {
        return ec.c.activationHelperConfig;
    }

    private int CostToFill()
    {
        // Missing amount, for example ACTIVATION_COST 100 with fill 30 gives 70.
        return ec.GetStats().Get(TagEnum.ACTIVATION_COST) - GetFillLevel();
    }

    private void Fill()
    {
        TagEnum costType = Config().resourceKey;
        int curTotal = ec.pm.GetTotalStat(costType);
        int curTotalMax = ec.pm.GetTotalMaxStat(costType);
        
        if (curTotal >= CostToFill())
        {
            ec.pm.SimSubtract(costType, CostToFill());

            BackgroundAnalysis.StatisticsResourcesSub(costType, CostToFill(), ChangeReason.FORTRESS_SUPPLEMENT);

            // This must be captured before the Set, because after filling CostToFill would read 0
            // and the spend event would report no cost.
            int cost = CostToFill();
            m_fillLevel.Set(ref activeCoefficients, ec.GetStats().Get(TagEnum.ACTIVATION_COST));
            m_battleFillLevel.Set(ref activeCoefficients, m_fillLevel.Get(ref activeCoefficients));
            
            ec.UpdateSecondaryDisplay();
            Platform.SpendEvent("fill", "building",
                string.Empty, Config().resourceKey, cost,
                Convert.ToString(ec.entityId), ec.GetLevel(), 1, curTotal, curTotalMax);

            Main.GetInstance().SavePlayerState();
            Main.GetInstance().UpdateEntity(ec);
        }
        else
        {
            // Asks only for the shortfall, for example 70 needed with 50 held asks for 20, and the
            // callback retries Fill once it is bought.
            WinMgr.GetInstance().ShowResourceBuyPopup(CostToFill() - curTotal, Config().resourceKey, "building", 
                ec.entityId.ToString(), ec.GetLevel(), () => Fill());
        }
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // The icon appears only for a built (level not 0), non-upgrading entity that is missing at
        // least 1 fill.
        if (!ec.IsUpgrading() && ec.GetLevel() != 0 && CostToFill() >= 1)
        {
            var actionIconData = new ActionIconData
            {
                id = "action_boost",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_activation_fill"),
                icon = "fill",
                costType = Config().resourceKey,
                cost = CostToFill(),
                action = () => Fill()
            };

            actionIconDataList.Add(actionIconData);
        }
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        InfoBarData infoBarData = new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_activation_fill_level"),
            title = NumericFormatter.ToDelimitedString(GetFillLevel()) + " / " + NumericFormatter.ToDelimitedString(ec.GetStats().Get(TagEnum.ACTIVATION_COST)),
            max = ec.GetStats().Get(TagEnum.ACTIVATION_COST),
            current = GetFillLevel(), 
            spriteId = "icon_action_defense_uses"
        };

        infoBarDataList.Add(infoBarData);
    }

    public void FreeFill()
    {
        // Same fill as Fill, but it costs nothing, sends no spend event and does not save the
        // player state.
        m_fillLevel.Set(ref activeCoefficients, ec.GetStats().Get(TagEnum.ACTIVATION_COST));
        m_battleFillLevel.Set(ref activeCoefficients, m_fillLevel.Get(ref activeCoefficients));
        ec.UpdateSecondaryDisplay();
        Main.GetInstance().UpdateEntity(ec);
    }

    public int GetBattleFill()
    {
        return m_battleFillLevel.Get(ref activeCoefficients);
    }

    public int GetFillLevel()
    {
        return m_fillLevel.Get(ref activeCoefficients);
    }

    public object GetSaveObject()
    {
        var dict = new Dictionary<string, object>();
        // The battle copy is not stored; OnAddedToSimulation rebuilds it from this value.
        dict["m_fillLevel"] = m_fillLevel.Get(ref activeCoefficients);
        return dict;
    }

    public void LoadObject(object obj)
    {
        var dict = obj as Dictionary<string, object>;
        // A missing key leaves the current fill level unchanged.
        if (dict.ContainsKey("m_fillLevel"))
        {
            m_fillLevel.Set(ref activeCoefficients, Convert.ToInt32(dict["m_fillLevel"]));
        }
    }

    public void OnAddedToSimulation()
    {
        m_battleFillLevel.Set(ref activeCoefficients, m_fillLevel.Get(ref activeCoefficients));
        ec.UpdateDisplay();
    }

    public void Reset()
    {
        m_fillLevel.Set(ref activeCoefficients, 0);
        m_battleFillLevel.Set(ref activeCoefficients, 0);
    }

    public void UpdateSecondaryDisplay()
    {
        if (!ec.IsUpgrading())
        {
            // The state name is set only when the battle copy holds charge; any name the display
            // lacks causes the secondary state to be removed instead.
            string state = string.Empty;

            if (GetBattleFill() > 0)
            {
                int level = ec.GetLevel();
                state = "level_" + level + "_boosted";
            }

            if (ec.display.HasSecondaryState(state))
            {
                ec.display.ChangeSecondaryState(state);
            }
            else
            {
                ec.display.RemoveCurrentState("secondary");
            }
        }
    }
}
