/*
 * Shows a camp's terra cotta troops, but only while at a peaceful home or visiting.
 * AddTerraCottaArmy spawns the soldier and archer counts from the owner's stats once per display.
 * It keeps each spawned controller in m_myTroops so that RemoveTerraCottaArmy can take them out of
 * the simulation.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TerraCottaCampModel : IHelper
{	
	private readonly EntityController ec;

	[SerializeField]
	private List<TroopData> m_troops;
	
	private bool m_armyDisplayed;

	private List<EntityController> m_myTroops;
	
	public TerraCottaCampModel(EntityController troopCamp)
	{
		ec = troopCamp;
		m_troops = new List<TroopData>();
		m_myTroops = new List<EntityController>();
	}
	
	public bool AddTerraCottaArmy()
	{ 
		if(Main.GetInstance().IsAtPeacefulHome() || Main.GetInstance().IsVisiting())
		{
			if(!m_armyDisplayed)
			{
				int soldierCount = ec.pm.GetTotalStat(TagEnum.terra_cotta_soldier);
				int archerCount = ec.pm.GetTotalStat(TagEnum.terra_cotta_archer);

				for(int i = 0; i < soldierCount; i++)
				{
					m_myTroops.Add(Util.AddTroopToSimulation(ec, TagEnum.soldier, TroopCampHelper.MethodToFormation.SNAP, false, null));
				}

				for(int i = 0; i < archerCount; i++)
				{
					m_myTroops.Add(Util.AddTroopToSimulation(ec, TagEnum.archer, TroopCampHelper.MethodToFormation.SNAP, false, null));
				}

				// The troops are already added before this check. Returning false when both counts
				// are zero leaves m_armyDisplayed unset, so a later call tries again.
				if(soldierCount == 0 && archerCount == 0){
					return false;
				}
				else
				{
					m_armyDisplayed = true;
					return true;
				}
			}
		}

		return false;
	}

	public void OnRemovedFromSimulation()
	{
		Reset();
	}
	
	/** empty the camp of it's inhabitants */
	public void RemoveTerraCottaArmy()
	{
		foreach(EntityController soldier in m_myTroops)
		{
			Main.GetInstance().RemoveFromSimulation(soldier);
		}

		// m_armyDisplayed stays true here, so AddTerraCottaArmy will not spawn the troops again
		// until Reset runs.
		m_myTroops.Clear();
	}
	
	public void Reset()
	{	
		if(m_troops != null)
		{
			m_troops.Clear();
		}
		
		m_armyDisplayed = false;

		// This only forgets the spawned controllers and does not remove them, so
		// RemoveTerraCottaArmy has to run first if they should leave the simulation.
		if(m_myTroops != null)
		{
			m_myTroops.Clear();
		}
	}
}
