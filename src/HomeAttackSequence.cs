/*
 * Runs a scripted barbarian raid on the home base and restores home play once it has been beaten.
 * Start switches the game to Home_Defense, removes every troop and queues four melee and four
 * ranged attackers. Update is polled by its caller: when the first home attacker appears it has
 * the camera follow it once, then it waits until every home attacker is dead. OnSequenceComplete
 * then turns input back on, returns to Home play, heals the buildings and picks the home music.
 */
using System;
using System.Collections.Generic;

public class HomeAttackSequence : ISequence
{
    /// <summary>
    /// Guards the camera follow so it runs once, and keeps the completion check off until attackers
    /// exist.
    /// </summary>
    bool barbsStartedAttacking = false;

    public HomeAttackSequence() { }

    private void OnSequenceComplete()
    {
        Main.GetInstance().GameInput.EnableInput();
        AudioMgr.Play(TagEnum.barbarian_attack_sequence_end);
        Main.GetInstance().SetCurrentPlayState(Main.GamePlayState.Home);
        Main.GetInstance().StopSequence();

        // Each building regains health and redraws once the raid is over.
        foreach (EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.building))
        {
            entityController.RegenerateHealth();
            entityController.UpdateDisplay();
        }

        RailsMgr.Instance.OnFinishSequence();


        // Home music is chosen once the STAT_FTUE_INITIAL_FINISHED total is above zero, otherwise
        // the unlocked home music plays.
        AudioMgr.Stream(Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0 ? TagEnum.home_music : TagEnum.home_unlocked_music);
    }

    public void Start()
    {
        AudioMgr.Play(TagEnum.barbarian_attack_sequence_start);
        AudioMgr.Stream(TagEnum.attack_music);

        var battleConfig = new BattleConfig()
        {
            gameState = Main.GamePlayState.Home_Defense,
        };

        // The same config goes to the battle manager and to Main so both see Home_Defense.
        Main.GetInstance().battleMgr.SetBattleConfig(battleConfig);
        Main.GetInstance().SetBattleConfig(battleConfig);

        Main.GetInstance().SetCurrentPlayState(Main.GamePlayState.Home_Defense);

        // Remove existing troops 
        List<EntityController> entitiesToRemove = new List<EntityController>();
        foreach (EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.troop))
            entitiesToRemove.Add(entityController);

        foreach (EntityController entityController in entitiesToRemove)
            Main.GetInstance().RemoveFromSimulation(entityController);

        // Melee Attackers 
        for (int i = 0; i < 4; i++)
        {

            TroopModel troopModel = new TroopModel()
            {
                level = 1,
                numTroops = 1,
                troopType = TagEnum.barbarian_melee_attacker
            };

            // insideUnitSphere with z zeroed gives an offset of at most 1 unit, so each attacker
            // spawns within 1 unit of (6, -13), for example (6.4, -13.7).
            var randomPos = UnityEngine.Random.insideUnitSphere;
            randomPos.z = 0;

            var request = new TroopRequest(troopModel, new UnityEngine.Vector3(6 + randomPos.x, -13 + randomPos.y, 0), false);
            Main.GetInstance().QueueTroopRequest(request);
        }

        // Ranged Attackers 
        for (int i = 0; i < 4; i++)
        {

            TroopModel troopModel = new TroopModel()
            {
                level = 1,
                numTroops = 1,
                troopType = TagEnum.barbarian_ranged_attacker
            };

            var randomPos = UnityEngine.Random.insideUnitSphere;
            randomPos.z = 0;

            var request = new TroopRequest(troopModel, new UnityEngine.Vector3(6 + randomPos.x, -13 + randomPos.y, 0), false);
            Main.GetInstance().QueueTroopRequest(request);
        }

    }

    public void Update()
    {
        // Watch for zoom 
        if (Main.GetInstance().tagQuery.Get(TagEnum.home_attacker).Count > 0 && barbsStartedAttacking == false)
        {
            EntityController barbController = Main.GetInstance().tagQuery.Get(TagEnum.home_attacker)[0];
            Util.CameraFollowEntity(barbController, 6f, () =>
            {
            });
            barbsStartedAttacking = true;

        }

        // Watch for all barbs to die 
        if (barbsStartedAttacking)
        {
            foreach (EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.home_attacker))
            {
                // Any living attacker ends this frame's check; the sequence completes only when
                // all are dead.
                if (!entityController.IsDead())
                    return;

            }
            OnSequenceComplete();

        }

    }

}
