using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks that a replay plays a battle back as it was fought. In replay test mode it records a
/// fingerprint of the simulation on each fixed update of the battle, and while the replay runs it
/// compares the replayed state with the recorded one and logs the first tick where they part.
/// </summary>
public class ReplayTester
{
    private Dictionary<int, int> m_recorded = new Dictionary<int, int>();
    private int m_lastTick = -1;
    private bool m_reported;

    public void Tick()
    {
        Main main = Main.GetInstance();
        int tick = main.GetFixedUpdateCount();
        bool replaying = main.IsInReplay();

        // The tick count starts again with each battle and each replay.
        if (tick <= m_lastTick)
        {
            m_reported = false;
            if (!replaying)
            {
                m_recorded.Clear();
            }
        }
        m_lastTick = tick;

        int fingerprint = Fingerprint(main.GetObjectsInSimulation());
        if (!replaying)
        {
            m_recorded[tick] = fingerprint;
            return;
        }

        int recorded;
        if (!m_reported && m_recorded.TryGetValue(tick, out recorded) && recorded != fingerprint)
        {
            m_reported = true;
            DBG.Log("Replay differs from the recorded battle at tick " + tick, DBG.LogSeverity.ERROR);
        }
    }

    /// <summary>
    /// Sums one hash per entity, so the order of the set does not matter. Positions count to a
    /// hundredth of a unit.
    /// </summary>
    private static int Fingerprint(ICollection<EntityController> entities)
    {
        int sum = 0;
        foreach (EntityController ec in entities)
        {
            int hash = (int)ec.entityId;
            if (ec.isobody != null)
            {
                Vector3 pos = ec.isobody.position;
                hash = hash * 31 + Mathf.RoundToInt(pos.x * 100f);
                hash = hash * 31 + Mathf.RoundToInt(pos.y * 100f);
            }
            hash = hash * 31 + (ec.IsDead() ? 1 : 0);
            sum += hash;
        }
        return sum;
    }
}
