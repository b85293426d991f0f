/// <summary>
/// Keeps the node of the story map the player stands on: the campaign being played, and whether
/// it is shown as a full video replay.
/// </summary>
public class StoryMapNodeMgr : Singleton<StoryMapNodeMgr>
{
    private TagEnum m_currentCampaign;
    private bool m_isFullVideo;

    public void UpdateCurrentLocation(TagEnum campaignId, bool isFullVideo)
    {
        m_currentCampaign = campaignId;
        m_isFullVideo = isFullVideo;
    }
}
