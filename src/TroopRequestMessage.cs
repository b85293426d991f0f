/// <summary>
/// A request for troops; it counts the troops donated to it, in all and by the local player, and
/// shows the count on its chat slot.
/// </summary>
public class TroopRequestMessage : StandardMessage
{
    public int capacity;

    int m_troopsDonated;
    int m_troopsDonatedByMe;

    public int GetNumTroopsDonated()
    {
        return m_troopsDonated;
    }

    public int GetNumTroopsDonatedByMe()
    {
        return m_troopsDonatedByMe;
    }

    public void SetTroopsDonated(int troopsDonated)
    {
        m_troopsDonated = troopsDonated;
        UpdateUI();
    }

    public void ProcessFulfillments(int troopsDonated, int troopsDonatedByMe)
    {
        m_troopsDonated = troopsDonated;
        m_troopsDonatedByMe = troopsDonatedByMe;
        UpdateUI();
    }

    public void UpdateUI()
    {
        if (m_slotController == null)
        {
            return;
        }
        m_slotController.progressBar.value = capacity > 0 ? (float)m_troopsDonated / capacity : 0f;
        m_slotController.progressLabel.text = m_troopsDonated + "/" + capacity;
        if (m_troopsDonated >= capacity && m_slotController.OnFulfillmentReached != null)
        {
            m_slotController.OnFulfillmentReached(m_slotController);
        }
    }
}
