/*
 * Feeds the donated troops of m_ec.pm into the simulation one at a time, and does nothing while in
 * replay. The first fixed update after construction or Reset copies that list once. After that,
 * each elapsed DEPLOY_RATE period queues a troop request at the entity's position, taking the
 * front of the list. Reset clears the copy and the flag, so the next update reloads the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DonatedTroopsMarkerHelper : IHelper
{
    const float DEPLOY_RATE = 0.375f;

    EntityController m_ec;
    bool m_hasDeployedTroops;
    float m_deployCooldown;

    List<TroopModel> m_allDonatedTroops;

    public DonatedTroopsMarkerHelper(EntityController ec)
    {
        m_ec = ec;
        m_allDonatedTroops = new List<TroopModel>();
    }

    public bool HasDonatedTroops()
    {
        return m_allDonatedTroops.Count > 0 && m_hasDeployedTroops;
    }

    public void OnAddedToSimulation()
    {
        m_ec.SetEntityColor(Util.GetAttackerColor());
    }

    public void OnFixedUpdate()
    {
        if (!Main.GetInstance().IsInReplay())
        {
            if (m_hasDeployedTroops == false)
            {
                m_hasDeployedTroops = true;
                foreach (TroopModel donatedTroop in m_ec.pm.GetDonatedTroops2())
                {
                    m_allDonatedTroops.Add(donatedTroop);
                }
            }

            // The cooldown starts at zero, so the first troop is queued on the very first update.
            m_deployCooldown -= Time.fixedDeltaTime;
            if (m_deployCooldown <= 0f)
            {
                m_deployCooldown = DEPLOY_RATE;

                if (m_allDonatedTroops.Count > 0)
                {
                    Main.GetInstance().QueueTroopRequest(new TroopRequest(m_allDonatedTroops[0], m_ec.isobody.position, true, TagEnum.NULL));
                    m_allDonatedTroops.RemoveAt(0);
                }
            }
        }
    }

    public void Reset()
    {
        m_hasDeployedTroops = false;
        m_allDonatedTroops.Clear();
    }
}
