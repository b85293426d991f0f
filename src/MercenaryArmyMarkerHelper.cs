/*
 * Deploys the current mercenary troops at an entity's position, one at a time. On the first fixed
 * update after creation or Reset, each mercenary model is expanded into one queue slot per troop.
 * Then, every 0.375 seconds of fixed time, one mercenary of the front slot's type is requested and
 * queued at the entity's isobody position.
 */
using System.Collections.Generic;
using UnityEngine;

public class MercenaryArmyMarkerHelper : IHelper
{
	private const float DEPLOY_RATE = 0.375f;
	
	private EntityController m_ec;
	private bool m_hasDeployedTroops;
	/// <summary>
	/// Starts at 0, so the first troop goes out on the first fixed update.
	/// </summary>
	private float m_deployCooldown;
	private List<TroopModel> m_mercenaries;
	
	public MercenaryArmyMarkerHelper(EntityController ec)
	{
		m_ec            = ec;
		m_mercenaries   = new List<TroopModel>();
	}

	#region event methods
	public void OnAddedToSimulation()
	{
		m_ec.SetEntityColor(Util.GetAttackerColor());
	}
	
	public void OnFixedUpdate()
	{
		/// Troops given by scripts are created the frame they are added,
		/// so get them in this update method
		if (!m_hasDeployedTroops)
		{
			m_hasDeployedTroops = true;
			
			foreach(var troopModel in Main.GetInstance().troopMgr.GetMercenaries())
			{
				for(int i = 0; i < troopModel.numTroops; i++)
				{
					m_mercenaries.Add(troopModel);
				}
			}
		}

		m_deployCooldown -= Time.fixedDeltaTime;
		if (m_deployCooldown <= 0)
		{
			m_deployCooldown = DEPLOY_RATE;
			
			if (m_mercenaries.Count > 0)
			{
				TroopMgr troopMgr      = Main.GetInstance().troopMgr;

				TroopRequest troopRequest = new TroopRequest();
				troopRequest.model        = troopMgr.RequestMercenary(m_mercenaries[0].troopType);
				troopRequest.position     = m_ec.isobody.position;
				
				Main.GetInstance().QueueTroopRequest(troopRequest);

				// Taking from the front keeps the order GetMercenaries returned, so two troops of
				// one model deploy 0.375 s apart.
				m_mercenaries.RemoveAt(0);
			}
		}
	}

	public void Reset()
	{
		// The cooldown is not reset, so the first deploy after Reset waits out any cooldown that
		// remains.
		m_hasDeployedTroops = false;
		m_mercenaries.Clear();
	}
	#endregion
}
