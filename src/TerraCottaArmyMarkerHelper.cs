/*
 * Spawns the player's terra cotta troops one at a time around the marker entity. On the first
 * fixed update after construction or Reset, it reads the soldier and archer counts from the
 * owner's stats and queues that many soldiers, then that many archers. Every DEPLOY_RATE seconds
 * it requests the troop at the front of the queue, at a random spot within one unit on x and y.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerraCottaArmyMarkerHelper : IHelper
{
	/// <summary>
	/// Seconds between spawns; at 0.375, about 2.67 troops are requested per second.
	/// </summary>
	private const float DEPLOY_RATE = 0.375f;
	private EntityController ec;
	
	private bool m_hasDeployedTroops;
	
	private float m_deployCooldown;
	
	private List<TagEnum> m_troops;
	
	public TerraCottaArmyMarkerHelper (EntityController ec)
	{
		this.ec = ec;
		m_troops = new List<TagEnum>();
	}
	
	public void OnAddedToSimulation()
	{
		ec.SetEntityColor(Util.GetAttackerColor());
	}
	
	public void Reset()
	{
		// Only the flag is cleared, so the next OnFixedUpdate reads the counts again and appends
		// them to m_troops.
		m_hasDeployedTroops = false;
	}
	
	public void OnFixedUpdate()
	{
		if(!m_hasDeployedTroops)
		{
			m_hasDeployedTroops = true;
			int soldierCount = ec.pm.GetTotalStat(TagEnum.terra_cotta_soldier);
			int archerCount = ec.pm.GetTotalStat(TagEnum.terra_cotta_archer);
			
			for(int i=0;i<soldierCount;i++)
				m_troops.Add(TagEnum.soldier);
			
			for(int i=0;i<archerCount;i++)
				m_troops.Add(TagEnum.archer);
		}
		
		// The cooldown starts at zero, so the first troop is requested on the very first update.
		m_deployCooldown -= Time.fixedDeltaTime;
		
		if(m_deployCooldown <= 0f)
		{
			m_deployCooldown = DEPLOY_RATE;
			
			if(m_troops.Count > 0)
			{
				Vector3 position = ec.isobody.position;
				List<Equipment> equipmentList = null;
				int level = 0;
				
				//grab the stage and equipment from the player to give the AI some parity
				ec.pm.GetHero().GetStageAndEquipment(m_troops[0], ref level, ref equipmentList);
				
				//create the proper troop request
				TroopModel model = new TroopModel(m_troops[0], TroopConfig.GetUpgradeLevel(m_troops[0])
				                                 ,Main.GetInstance().pm.GetNation(), 1, level, equipmentList, 0);
				
				float x = Util.RandomFloatBetween(position.x - 1f, position.x + 1f);
				float y = Util.RandomFloatBetween(position.y - 1f, position.y + 1f);
				
				Vector3 spawnPos = new Vector3(x, y, position.z);
				
				Main.GetInstance().QueueTroopRequest(new TroopRequest(model, spawnPos, false, TagEnum.wonder_summon_terracottaarmy));
				// Removing index 0 keeps the queue order, so all soldiers are sent before any
				// archers.
				m_troops.RemoveAt(0);
			}
		}
	}
}
