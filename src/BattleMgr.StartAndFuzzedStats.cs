/*
 * Sets up and begins a battle. Start stores the config and picks a loading path from its flags.
 * The defenderPlayerModelReady coroutine waits for the defender model, then runs the shared start
 * code. SignalBattleStart switches the game into live battle: it sets global, audio, HUD and
 * status state. Many integer counters are properties over FuzzedInt fields, and every read and
 * write of them passes the shared battleCoefficients by ref. So these counters only read back
 * consistently while that shared state is the one used to store them. Helper methods pose deployed
 * ground troops at the end of a battle.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class BattleMgr
{
    /// <summary>
    /// Raises m_highestGarrisonDefenderLevel to the highest defender level found among tagged tower
    /// soldiers, and never lowers it. For example, levels 3, 5 and 2 with a stored 0 leave 5. A
    /// stored value already above all of them stays.
    /// </summary>
    private void SetupTownHallDefendersLevel()
    {
        foreach (EntityController e in Main.GetInstance().tagQuery.Get(TagEnum.defender_tower_soldier))
        {
            int defenderLevel = e.GetStats().Get(TagEnum.defender_soldier_level);
            if (defenderLevel > m_highestGarrisonDefenderLevel)
            {
                m_highestGarrisonDefenderLevel = defenderLevel;
            }
        }
    }

    /// <summary>
    /// The comparison is strict, so damage exactly equal to the threshold gives no hidden shield.
    /// </summary>
    private bool ShouldGetHiddenShield()
    {
        return m_damagePercent > GlobalVars.blessingDamageThreshold;
    }

    public bool ShouldGoToBattleVictoryScreen()
    {
        return m_shouldGoToBattleVictoryScreen;
    }

    public void SignalBattleStart()
    {
        // Both destroy-info collections are emptied so entries from an earlier battle do not carry
        // into this one.
        passiveDestroyInfo_attacker.Clear();
        passiveDestroyInfo_defender.Clear();

        GlobalVars.isInBattle = true;
        AudioMgr.Play(TagEnum.battle_start);
        AudioMgr.Stream(TagEnum.attack_music);
        isSearching = false;
        WinMgr.GetInstance().HidePopups();
        battleSpellMgr.InitBattleStartSpellPoint();
        WinMgr.GetInstance().battleWin.SignalBattleStart();
        
        // The active start time uses unwarped time, so it is unaffected by any time scaling.
        m_battleActiveStart = Main.getUnwarpedTime();
        
        // Replay is tested first, so a replay is treated as Replay even when the play state is
        // multiplayer. Entering it unpauses playback and sets the speed to 1.
        if (Main.GetInstance().IsInReplay())
        {
            m_battleState = Main.GamePlayState.Replay;
            GlobalVars.isInReplayPausedState = false;
            WinMgr.GetInstance().replayHud.UpdateReplaySpeed(1);
        }
        else if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player)
        {
            m_battleState = Main.GamePlayState.Attack_Multi_Player;
            Analytics.Platform.BattleFunnelPvpEvent("start_battle", Main.GetInstance().battleMgr.GetDefenderModel().id.id, IsWorldWar());
        }
        else
        {
            m_battleState = Main.GamePlayState.Attack_Single_Player;
        }
        // Copies the world-war flag into consumption history so that the record matches this
        // battle.
        Main.GetInstance().pm.battleConsumptionHistory.isWorldWar = IsWorldWar();
        
        // Each caravan drops its loot. Any non-null controller it returns is tracked as a gold
        // building for this battle.
        foreach (EntityController e in Main.GetInstance().tagQuery.Get(TagEnum.caravan))
        {
            EntityController c = e.DropLoot();
            if (c != null)
                m_goldBuildings.Add(c);
        }

        Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Hide();

        m_isBattleRaging = true;
        // The being-attacked status is only published for a player attack outside world war. It
        // records the attacker's id and the current unwarped time.
        if (playerAttack && !IsWorldWar())
        {
            m_playerBeingAttackedStatusModel.attackerId = Main.GetInstance().player.id;
            m_playerBeingAttackedStatusModel.currentAttackerTime = Main.getUnwarpedTime();
            m_playerBeingAttackedStatusModel.isActuallyUnderAttack = true;
            PlayerStatusQuery.Update(m_playerBeingAttackedStatusModel, true);
        }

        // The flag is only ever set to true here. That happens when the defender's status exists,
        // the battle is multiplayer and the defender's rating is strictly above the local
        // player's.
        if (m_battleConfig.defenderStatusModel != null &&
            Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player &&
            m_battleConfig.defenderStatusModel.rating > Main.GetInstance().psm.rating)
        {
            m_davidVsGoliath = true;
        }

        // Revenge history is only sent for a real-person revenge attack. It passes the player,
        // defender and attacker ids and the config timestamp.
        if (m_battleConfig.isAttackingRealPerson && m_battleConfig.isRevenge)
        {
            Main.GetInstance().GetServer().RevengeAttackHistory(Main.GetInstance().player.id, m_battleConfig.defenderModel.id.id,
                m_battleConfig.attackerModel.id.id, m_battleConfig.timestamp);
        }
    }

    /// <summary>
    /// The config flags are tested in a fixed order, and the first match chooses the loader. If no
    /// flag matches, nothing is loaded, but the replay history data is still stored. In world-war
    /// debug mode, real attacks and visits fall back to LoadPlayer with psm, which defaults to
    /// null.
    /// </summary>
    public void Start(BattleConfig config, PlayerStatusModel psm=null, AttackHistoryData ahd = null)
    {
        m_battleConfig = config;
        Main.GetInstance().pm.battleConsumptionHistory.isPVP = m_battleConfig.isAttackingRealPerson;
        Main.GetInstance().CacheHomeObjects();

        if (m_battleConfig.isAttackingRealPerson)
        {
            //real attack
            if (m_battleConfig.isWorldWar && !Main.GetInstance().worldWarMgr.GetConfig().debugMode)
            {
                LoadWorldWarBase(config.playerId);
            }
            else
            {
                LoadPlayer(psm);
            }
        }
        else if (m_battleConfig.isFakeMultiplayerAttack)
        {
            //fake battle attack
            LoadFile();
        }
        else if (m_battleConfig.isReplay)
        {
            //replay
            LoadReplay();
        }
        else if (m_battleConfig.isVisiting)
        {
            //visiting
            if (m_battleConfig.isWorldWar && !Main.GetInstance().worldWarMgr.GetConfig().debugMode)
            {
                LoadWorldWarBase(config.playerId);
            }
            else
            {
                LoadPlayer(psm);
            }

        }
        else if (m_battleConfig.isSinglePlayerAttack)
        {
            //attack NPC
            LoadFile();
        }

        m_replay_attack_history_data = ahd;
    }
        
    /// <summary>
    /// Only ground units are set to idle. Air units keep their current display state.
    /// </summary>
    private void TroopsIdle()
    {
        foreach (EntityController item in m_deployedTroops)
        {
            if (!item.IsAirUnit()) item.ChangeDisplayState(TagEnum.idle, TagEnum.n);
        }
    }

    private void TroopsSaluteOrIdle()
    {
        TroopsSaluteOrIdle(false);
    }

    /// <summary>
    /// Any positive victory count makes ground troops salute, passing freeze through. Otherwise
    /// they go idle. Air units are skipped either way.
    /// </summary>
    private void TroopsSaluteOrIdle(bool freeze)
    {
        if (m_victoryCount > 0)
        {
            foreach (EntityController item in m_deployedTroops)
            {
                if (!item.IsAirUnit()) item.Salute(freeze);
            }
        }
        else
        {
            foreach (EntityController item in m_deployedTroops)
            {
                if (!item.IsAirUnit()) item.ChangeDisplayState(TagEnum.idle, TagEnum.n);
            }
        }
    }

    /// <summary>
    /// Does nothing unless this is a player attack. Otherwise it writes the shield end time and
    /// hidden flag, then publishes the status without the extra flag that SignalBattleStart passes.
    /// </summary>
    private void UpdatePlayerStatusModelShields(double time, bool hiddenShield = false)
    {
        if (playerAttack)
        {
            m_playerBeingAttackedStatusModel.shieldEndTime  = time;
            m_playerBeingAttackedStatusModel.shieldHidden   = hiddenShield;
            PlayerStatusQuery.Update(m_playerBeingAttackedStatusModel);
        }
    }

    /// <summary>
    /// m_unitHealth holds a list of stored health values per troop type, consumed front first. With
    /// [40, 25], the troop gets UpdateHealth(-40) and the list becomes [25]. A missing type or an
    /// empty list leaves the troop unchanged.
    /// </summary>
    public void UpdateReturnedUnitHealth(EntityController troop)
    {
        TagEnum type = troop.entityId;
        if (m_unitHealth.ContainsKey(type))
        {
            List<FuzzedInt> value = m_unitHealth[type];
            if (value.Count > 0)
            {
                int newTroopHealth = value[0].Get(ref battleCoefficients);
                value.RemoveAt(0);
                troop.UpdateHealth(-newTroopHealth);
            }
        }
    }

    /// <summary>
    /// Both the config and the defender model must be present before battle data counts as valid.
    /// </summary>
    public bool ValidBattleData()
    {
        return m_battleConfig != null && GetDefenderModel() != null;
    }

    /// <summary>
    /// Polls once per frame until the defender model is flagged ready. Only then does it run the
    /// shared start code, which finishes the loading-bar step for battle objects through its
    /// callback.
    /// </summary>
    private IEnumerator defenderPlayerModelReady()
    {
        while (!m_defenderPlayerModelReady)
        {
            yield return 0;
        }

        try
        {
            _SharedStartBattleCode(() =>
                WinMgr.GetInstance().FinishLoadingBarStep("battle_load_objects")
            );
        }
        catch (Exception e)
        {
            DBG.Log("e: " + e.ToString(), DBG.LogSeverity.ERROR);

            DBG.Log("Problem loading map for battle: " + m_battleConfig.GetDebugString(), DBG.LogSeverity.ERROR);

            Main.GetInstance().GoHomeFromBattle();
        }
    }

    /// <summary>
    /// Each counter below follows the same pattern. The getter returns FuzzedInt.Get and the setter
    /// calls FuzzedInt.Set, both with battleCoefficients by ref. Callers work with a plain int, so
    /// the pattern must be kept when adding new counters.
    /// </summary>
    int m_boostStorageRefund
    {
        get
        {
            return fuzzedBoostStorageRefund.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedBoostStorageRefund.Set(ref battleCoefficients, value);
        }
    }

    /// <summary>
    /// Read by ShouldGetHiddenShield to decide on a hidden shield.
    /// </summary>
    int m_damagePercent
    {
        get
        {
            return fuzzedDamagePercent.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedDamagePercent.Set(ref battleCoefficients, value);
        }
    }

    int m_defendersCreated
    {
        get
        {
            return fuzzedDefendersCreated.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedDefendersCreated.Set(ref battleCoefficients, value);
        }
    }

    int m_defendersKilled
    {
        get
        {
            return fuzzedDefendersKilled.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedDefendersKilled.Set(ref battleCoefficients, value);
        }
    }

    int m_endingFood
    {
        get
        {
            return fuzzedEndingFood.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedEndingFood.Set(ref battleCoefficients, value);
        }
    }

    int m_endingGold
    {
        get
        {
            return fuzzedEndingGold.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedEndingGold.Set(ref battleCoefficients, value);
        }
    }

    int m_endingOil
    {
        get
        {
            return fuzzedEndingOil.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedEndingOil.Set(ref battleCoefficients, value);
        }
    }

    int m_forestDefendersLevel
    {
        get
        {
            return fuzzedForestDefendersLevel.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedForestDefendersLevel.Set(ref battleCoefficients, value);
        }
    }

    /// <summary>
    /// Only raised by SetupTownHallDefendersLevel, which compares each defender's level against the
    /// current value.
    /// </summary>
    int m_highestGarrisonDefenderLevel
    {
        get
        {
            return fuzzedHighestGarrisonDefenderLevel.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedHighestGarrisonDefenderLevel.Set(ref battleCoefficients, value);
        }
    }

    int m_min_tray_count_bombers
    {
        get
        {
            return fuzzedMinTrayCountBombers.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedMinTrayCountBombers.Set(ref battleCoefficients, value);
        }
    }

    int m_min_tray_count_fighters
    {
        get
        {
            return fuzzedMinTrayCountFighters.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedMinTrayCountFighters.Set(ref battleCoefficients, value);
        }
    }

    /// <summary>
    /// The deployed aircraft counts follow the same stored form as the minimum tray counts above.
    /// </summary>
    int m_num_deployed_bombers
    {
        get
        {
            return fuzzedNumDeployedBombers.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedNumDeployedBombers.Set(ref battleCoefficients, value);
        }
    }

    int m_num_deployed_fighters
    {
        get
        {
            return fuzzedNumDeployedFighters.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedNumDeployedFighters.Set(ref battleCoefficients, value);
        }
    }

    int m_startingFood
    {
        get
        {
            return fuzzedStartingFood.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedStartingFood.Set(ref battleCoefficients, value);
        }
    }

    int m_startingGold
    {
        get
        {
            return fuzzedStartingGold.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedStartingGold.Set(ref battleCoefficients, value);
        }
    }

    int m_startingOil
    {
        get
        {
            return fuzzedStartingOil.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedStartingOil.Set(ref battleCoefficients, value);
        }
    }

    int m_troopsKilled
    {
        get
        {
            return fuzzedTroopsKilled.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedTroopsKilled.Set(ref battleCoefficients, value);
        }
    }

    /// <summary>
    /// Any value above zero makes TroopsSaluteOrIdle choose salutes over idle.
    /// </summary>
    int m_victoryCount
    {
        get
        {
            return fuzzedVictoryCount.Get(ref battleCoefficients);
        }
        set
        {
            fuzzedVictoryCount.Set(ref battleCoefficients, value);
        }
    }

    /// <summary>
    /// Read-only view of the attack history data that Start stored. It is null when Start was
    /// called without it.
    /// </summary>
    public AttackHistoryData Replay_Attack_History_Data
    {
        get
        {
            return m_replay_attack_history_data;
        }
    }
}
