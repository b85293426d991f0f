using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using XLua;

[System.Serializable]
#if !(ALL_FATS_GAMES)
[Hotfix]
#endif
public partial class BattleMgr
{
    const int FAKE_RANDOM = 123456789;
    const uint XOR1 = 620652193;
    const uint XOR2 = 2972050154;
    public static FuzzingCoefficients battleCoefficients = new FuzzingCoefficients
    {
        random = FAKE_RANDOM,
        xor1 = XOR1,
        xor2 = XOR2
    };

    BattleConfig m_battleConfig;
    PlayerStatusModel m_playerBeingAttackedStatusModel;
    PlayerModel m_playerBeingAttackedModel;
    int m_startingHP;
    int m_currentHP;
    List<EntityController> m_generalActivation;
    int m_ratingPointsWin = 16;
    int m_ratingPointsLose = 16;
    bool m_davidVsGoliath;
    int m_victoryAnimCount;
    double m_victoryTime;
    string m_name;
    string m_mapId;
    TagEnum m_nation;
    int m_age;
    bool m_isBattleRaging = false;
    bool m_isTownHallDestroyed = false;
    bool m_hasDroppedDonatedTroops = false;
    public bool playerAttack = false;
    Dictionary<TagEnum, FuzzedInt> m_startingTradeGoods = new Dictionary<TagEnum, FuzzedInt>();
    int m_goldCap;
    int m_foodCap;
    int m_oilCap;
    int m_tradeGoodCap;
    KeyValuePair<TagEnum, FuzzedInt> m_bonusCollectible;
    List<KeyValuePair<TagEnum, FuzzedInt>> m_bonusCollectibleList;
    Dictionary<TagEnum, FuzzedInt> m_lootedCollectibles = new Dictionary<TagEnum, FuzzedInt>();
    Main.GamePlayState m_battleState;
    bool m_playerStartedAttack;
    TagEnum m_victoryLifetimeStat = TagEnum.none;
    IList<EntityController> m_initialResourceContainers;
    public System.DateTime battleStartTime;

    public BattleSpellPointMgr battleSpellMgr;
    public int m_experience;
    public bool isMaxStars;
    public bool isSearching;
    double m_battleActiveStart;
    double m_battleTimer;
    double m_battleCountdownTimer;
    double m_firstReplayCommandTime; // Replay only -- stores the first command in the battle
    double m_lastReplayCommandTime; // Replay only -- stores the last command in the battle
    double m_replaySearchDuration; // Replay only -- stores the search duration of the replay
    Dictionary<TagEnum, FuzzedInt> m_spellsBrought; // Number of spells originally brought to the battle
    Dictionary<TagEnum, FuzzedInt> m_spellsUsed; // Number of times each spell was used
    Dictionary<TagEnum, FuzzedInt> m_spellsUsedLevels; // Levels of each used spell
    IList<EntityController> m_civicBuildings;
    IList<EntityController> m_foodBuildings;
    List<EntityController> m_goldBuildings;
    List<EntityController> m_oilBuildings;
    IList<EntityController> m_defensiveBuildings;
    bool m_clockCheck;
    bool m_foodBonus;
    bool m_goldBonus;
    bool m_oilBonus;
    bool m_defensiveBonus;
    List<TagEnum> m_victoryMessages;
    Dictionary<TagEnum, FuzzedInt> m_survivors;
    List<EntityController> m_deployedTroops = new List<EntityController>();
    List<EntityController> m_activeTroopList = new List<EntityController>();
    List<EntityController> m_donatedTroopList = new List<EntityController>();
    Dictionary<TagEnum, List<EntityController>> m_summonedTroopLists = new Dictionary<TagEnum, List<EntityController>>();
    Dictionary<TagEnum, float> m_troopsTotalDamage = new Dictionary<TagEnum, float>();
    Dictionary<TagEnum, FuzzedInt> m_deadTroops = new Dictionary<TagEnum, FuzzedInt>();
    Dictionary<TagEnum, FuzzedInt> m_deployedCount = new Dictionary<TagEnum, FuzzedInt>();
    Dictionary<TagEnum, Dictionary<SpellConfig, int>> passiveDestroyInfo_attacker = new Dictionary<TagEnum, Dictionary<SpellConfig, int>>();
    Dictionary<TagEnum, Dictionary<SpellConfig, int>> passiveDestroyInfo_defender = new Dictionary<TagEnum, Dictionary<SpellConfig, int>>();    
    string m_battle_id;
    TagEnum m_shieldEvent;
    FuzzedInt fuzzedForestDefendersLevel = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedHighestGarrisonDefenderLevel = FuzzedInt.Create(ref battleCoefficients, 0);
    List<TagEnum> m_availableTradeGoods;
    FuzzedInt fuzzedBoostStorageRefund = FuzzedInt.Create(ref battleCoefficients, 0);
    int m_startingRating;
    Dictionary<TagEnum, List<FuzzedInt>> m_unitHealth;
    AttackHistoryData m_replay_attack_history_data;
    bool m_shouldGoToBattleVictoryScreen;
    bool m_finishingBattle = false;
    bool m_includesPostBattleDuration = false;
    bool m_checkingForAllTroopsExhausted;
    bool m_endReplayFlag;
    double m_attackTime;
    float m_damageDone;
    FuzzedInt fuzzedDamagePercent = FuzzedInt.Create(ref battleCoefficients, 0);
    
    
    FuzzedInt fuzzedDefendersCreated = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedDefendersKilled = FuzzedInt.Create(ref battleCoefficients, 0);
    bool m_defenderPlayerModelReady = false;
    FuzzedInt fuzzedEndingFood = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedEndingGold = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedEndingOil = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedMinTrayCountBombers = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedMinTrayCountFighters = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedNumDeployedBombers = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedNumDeployedFighters = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedStartingFood = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedStartingGold = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedStartingOil = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedTroopsKilled = FuzzedInt.Create(ref battleCoefficients, 0);
    FuzzedInt fuzzedVictoryCount = FuzzedInt.Create(ref battleCoefficients, 0);

    [LuaCallCSharp]
    public BattleMgr()
    {
        if (!(Application.loadedLevelName == "Battle" || Application.loadedLevelName == "ReplayScene"))
        {
            throw new Exception("Error loading BattleMgr -- should only be loaded on Battle or ReplayScene");
        }
    }

    private List<TagEnum> getGeneralPassiveSpellTag(TagEnum general, bool attacker)
    {
        List<TagEnum> all = TroopConfig.Get(general).passiveSpell;
        List<TagEnum> list = new List<TagEnum>();
        for (int i = 0; i < all.Count; i++)
        {
            int spellLevel = attacker? SpellMgr.instance.GetSpellLevel(all[i]):SpellMgr.instance.GetDefenderSpellLevel(all[i]);
            if (spellLevel > 0)
                list.Add(all[i]);
        }
        return list;
    }

    public void castPassiveSpell(TagEnum general, TagEnum spellName, Vector3 targetLocation, bool attacker)
    {
        if (GlobalVars.isInBattle 
            && Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Replay) // No passive spell for replays.
        {
            List<TagEnum> tags = getGeneralPassiveSpellTag(general, attacker);
            for (int i = 0; i < tags.Count; i++)
            {
                SpellConfig config = SpellConfig.Get(tags[i]);
                if (config != null && config.passiveConfig != null)
                {
                    if (config.passiveConfig.type == TagEnum.general_passive_cast_spell 
                        && config.passiveConfig.spellName == spellName) // The passive spell will change the cast spell.
                    {
                        Util.WaitSecondsDeterministic((float)config.passiveConfig.delay, ()=>
                        {
                            if (config.passiveConfig.castFromGeneral)
                            {
                                EntityController controller = GetActiveTroopType(general, attacker);
                                if (!controller.IsDead())
                                {
                                    Main.GetInstance().QueueSpellCast(config.name, controller.isobody.position, null, true, attacker, general, true, true);
                                }
                            }
                            else
                            {
                                Main.GetInstance().QueueSpellCast(config.name, targetLocation, null, true, attacker, general, true, true);
                            }
                        });
                    }
                }
            }
        }
    }
}
