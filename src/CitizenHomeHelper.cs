/*
 * Keeps the list of citizen entities tied to one home entity, spawning, counting, handing off and
 * removing them. Reset must run before any other member, because it is the only place that creates
 * the list. During each fixed step at a peaceful home, an empty home spawns citizens and passes
 * them to the citizen manager, and a home over its capacity hands its whole list to the manager
 * for removal. A transfer out empties the list and stops that respawning until the next Reset.
 */
using System.Collections.Generic;

public class CitizenHomeHelper : IHelper
{
	private EntityController ec;

	private List<EntityController> m_citizens;

	private static int NUM_CITIZENS_PER_HOME = 2;

	private string m_citizen_name_f;

	private string m_citizen_name;

	/// <summary>
	/// Set by GetCitizensForTransfer; while true, FixedUpdate neither spawns nor removes.
	/// </summary>
	private bool m_citizensBeingTransfered;

	public CitizenHomeHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public void AcceptCitizenTransfer(List<EntityController> citizens)
	{
		m_citizens = citizens;
		foreach (EntityController citizen in m_citizens)
		{
			citizen.SetCitizenHome(ec);
		}
	}

	public void AddCitizen(EntityController citizen)
	{
		m_citizens.Add(citizen);
	}

	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome() && !m_citizensBeingTransfered)
		{
			// Spawns only when the list is empty and the home allows at least one citizen.
			if (m_citizens.Count == 0 && GetNumCitizensPerHome() > m_citizens.Count)
			{
				Main.GetInstance().citizenManager.AddCitizens(GetCitizens());
				Main.GetInstance().updateHud(Main.GetInstance().pm);
			}
			else if (GetNumCitizensPerHome() < m_citizens.Count)
			{
				Main.GetInstance().citizenManager.RemoveCitizens(m_citizens);
				Main.GetInstance().updateHud(Main.GetInstance().pm);
			}
		}
	}

	public List<EntityController> GetCitizens()
	{
		if (m_citizens.Count == 0)
		{
			// Even indices get the male tag and odd ones the female tag, so an estate house's four
			// citizens alternate M, F, M, F.
			for (int i = 0; i < GetNumCitizensPerHome(); i++)
			{
				TagEnum configTag = ((i % 2 != 1) ? TagEnum.CITIZEN_M_1 : TagEnum.CITIZEN_F_1);
				EntityController entityController = GameObjectFactory.CreateEntityByConfig(configTag, ec.pm);
				EntityController entityController2 = entityController;
				Main.GetInstance().AddToSimulation(entityController);
				entityController2.SetCitizenHome(ec);
				m_citizens.Add(entityController2);
			}
		}
		return m_citizens;
	}

	public List<EntityController> GetCitizensForTransfer()
	{
		List<EntityController> list = new List<EntityController>();
		list.AddRange(m_citizens);
		// The caller gets a separate list, so clearing this one leaves the returned citizens in
		// place.
		m_citizens.Clear();
		m_citizensBeingTransfered = true;
		return list;
	}

	public int GetCostAmount()
	{
		return 0;
	}

	public int GetNumCitizensPerHome()
	{
		// The town hall check comes first, so a town-hall-tagged home uses the stat even if it
		// also has the estate tag.
		if (ec.GetTagComponent().HasTag(TagEnum.town_hall))
		{
			return ec.pm.GetTotalStat(TagEnum.TOWN_HALL_CITIZEN_BONUS);
		}
		if (ec.GetTagComponent().HasTag(TagEnum.estate_house))
		{
			return NUM_CITIZENS_PER_HOME * 2;
		}
		return NUM_CITIZENS_PER_HOME;
	}

	public int NumCitizens()
	{
		return m_citizens.Count;
	}

	public void OnAddedToSimulation()
	{
		ec.UpdateDisplay();
	}

	public void OnRemovedFromSimulation()
	{
		if (Main.GetInstance().IsAtPeacefulHome() && GlobalVars.isWorldFinishedPopulating)
		{
			Main.GetInstance().citizenManager.RemoveCitizens(m_citizens);
			m_citizens.Clear();
		}
	}

	public void RemoveCitizen(EntityController citizen)
	{
		m_citizens.Remove(citizen);
	}

	public void Reset()
	{
		m_citizens = new List<EntityController>();
		m_citizensBeingTransfered = false;
	}
}
