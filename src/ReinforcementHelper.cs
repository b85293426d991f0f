/*
 * Spawns defender reinforcements during a battle once the player has a ground unit on the field.
 * On the first qualifying fixed tick it fills a queue with soldiers, then archers, then cavalry,
 * using tech and boost stats from the owning entity's pm. It also picks one random spawn point on
 * the world edge. After that it creates one queued defender each 0.375 seconds at that point until
 * the queue is empty. Reset clears the queue, flag, cooldown and spawn point so the next battle
 * starts over.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReinforcementHelper : IHelper
{
	private EntityController ec;

	/// <summary>
	/// Set once per battle when the queue is filled, so the queue is built only once until Reset.
	/// </summary>
	private bool m_hasDeployedTroops;

	/// <summary>
	/// Starts at 0, so the first defender appears on the same tick that the queue is filled.
	/// </summary>
	private float m_deployCooldown;

	private const float DEPLOY_RATE = 0.375f;

	private List<TagEnum> m_reinforcements;

	/// <summary>
	/// Shared by every defender in one battle; it is chosen only when the queue is filled.
	/// </summary>
	private Vector3 m_spawnLoc = Vector3.zero;

	public ReinforcementHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_reinforcements = new List<TagEnum>();
	}

	public void FixedUpdate()
	{
		// Reinforcements never spawn at the peaceful home base, and in a replay they wait until
		// the replayed attack has begun.
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			return;
		}
		if (Main.GetInstance().IsInReplay())
		{
			if (!Main.GetInstance().HasReplayAttackStarted())
			{
				return;
			}
		}
		if (Main.GetInstance().battleMgr.IsBattleRaging())
		{
			// Goes on while the queue is still unbuilt or still has units; once it has been built
			// and drained, nothing more happens until Reset.
			if (!this.m_hasDeployedTroops || this.m_reinforcements.Count >= 1)
			{
				// Before the queue is built, at least one player troop must exist. After that the
				// check is skipped, so spawning goes on even if every player troop dies.
				if (this.m_hasDeployedTroops || Main.GetInstance().tagQuery.Get(TagEnum.player_troop).Count >= 1)
				{
					if (this.IsGroundUnitDeployed())
					{
						if (!this.m_hasDeployedTroops)
						{
							this.m_hasDeployedTroops = true;
							int totalStat = this.ec.pm.GetTotalStat(TagEnum.TECH_REINFORCEMENT_DEFENDER_SOLDIER_AMOUNT);
							for (int i = 0; i < totalStat; i++)
							{
								this.m_reinforcements.Add(TagEnum.defender_soldier);
							}
							int totalStat2 = this.ec.pm.GetTotalStat(TagEnum.TECH_REINFORCEMENT_DEFENDER_ARCHER_AMOUNT);
							for (int j = 0; j < totalStat2; j++)
							{
								this.m_reinforcements.Add(TagEnum.defender_archer);
							}
							// Cavalry count is the tech amount plus the forest-defender boost.
							// With tank defenders, each stat that passes its own threshold lowers
							// the count: the tech stat at or above its threshold, the boost
							// strictly above it. For example, tech 3, boost 2 and a tech reduction
							// of 1 give 4 cavalry. A result of 0 or less adds none.
							int num = this.ec.pm.GetTotalStat(TagEnum.TECH_REINFORCEMENT_DEFENDER_CAVALRY_AMOUNT) + this.ec.pm.GetTotalStat(TagEnum.boost_forest_defenders);
							if (Util.HasTankDefenders(this.ec.pm))
							{
								if (this.ec.pm.GetTotalStat(TagEnum.TECH_REINFORCEMENT_DEFENDER_CAVALRY_AMOUNT) >= GlobalVars.GetDefenderTechTankThreshold())
								{
									num -= GlobalVars.GetDefenderTechTankReduction();
								}
								if (this.ec.pm.GetTotalStat(TagEnum.boost_forest_defenders) > GlobalVars.GetDefenderBlessingTankThreshold())
								{
									num -= GlobalVars.GetDefenderBlessingTankReduction();
								}
							}
							for (int k = 0; k < num; k++)
							{
								this.m_reinforcements.Add(TagEnum.defender_cavalry);
							}
							this.m_spawnLoc = Util.GetRandomPointOnWorldEdgeForBattle();
						}
						// Counts down by the fixed step; with 0.02 s steps a defender spawns about
						// every 19 ticks.
						this.m_deployCooldown -= Time.fixedDeltaTime;
						if ((double)this.m_deployCooldown <= 0.0)
						{
							// Same value as DEPLOY_RATE.
							this.m_deployCooldown = 0.375f;
							if (this.m_reinforcements.Count > 0)
							{
								// Takes from the front so soldiers spawn first, then archers, then
								// cavalry.
								TagEnum entityId = this.m_reinforcements[0];
								int forestDefendersLevel = Main.GetInstance().battleMgr.GetForestDefendersLevel();
								EntityController entityController = GameObjectFactory.CreateEntityByConfig(entityId, this.ec.pm);
								entityController.ForcePosition(this.m_spawnLoc);
								// Every defender gets the battle's forest-defenders level and not
								// a level tied to its own unit type.
								entityController.SetLevel(forestDefendersLevel);
								entityController.SetAttackMode(true);
								Main.GetInstance().AddToSimulation(entityController);
								Main.GetInstance().battleMgr.RecordDefenderCreation();
								this.m_reinforcements.RemoveAt(0);
							}
						}
					}
				}
			}
		}
	}

	private bool IsGroundUnitDeployed()
	{
		// Only troops tagged ground_unit count; player troops without that tag do not start
		// reinforcements.
		List<EntityController> list = Main.GetInstance().tagQuery.Get(TagEnum.player_troop);
		using (List<EntityController>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.HasTag(TagEnum.ground_unit))
				{
					return true;
				}
			}
		}
		return false;
	}

	public void Reset()
	{
		this.m_hasDeployedTroops = false;
		this.m_deployCooldown = 0f;
		this.m_spawnLoc = Vector3.zero;
		this.m_reinforcements.Clear();
	}
}
