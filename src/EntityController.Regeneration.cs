using System.Collections;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
    /// <summary>
    /// Share of the maximum health that a damaged building gets back each second at home.
    /// </summary>
    private const float REGENERATE_PERCENT_PER_SECOND = 0.1f;

    private bool m_inSimulation;

    /// <summary>
    /// Heals the building a step each second, with the regenerative fire shown, until it is at
    /// full health again.
    /// </summary>
    private IEnumerator _RegenerateBuilding()
    {
        m_buildingRegenerating = true;
        m_building.PlayRegenerativeFire();
        while (m_building != null && !m_building.IsAtFullHealth())
        {
            float missing = m_building.GetMaxHealth() - m_building.GetHealth();
            m_building.UpdateHealth(Mathf.Min(missing, m_building.GetMaxHealth() * REGENERATE_PERCENT_PER_SECOND));
            yield return new WaitForSeconds(1f);
        }
        if (m_building != null)
        {
            m_building.StopRegenerativeFire();
        }
        m_buildingRegenerating = false;
    }

    private void FadeInMusicAfterAgeUp()
    {
        AudioMgr.FadeInMusic();
    }

    private void OnRoadConnectionBuff()
    {
        BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("road_connection_buff"), this);
    }

    private void OnRoadConnectionBuffLost()
    {
        BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("road_connection_buff_lost"), this);
    }
}
