using UnityEngine;
using Helpshift;
namespace HelpshiftExample
{
    /// <summary>
    /// Helpshift campaigns callback; the unread count is only logged.
    /// </summary>
    public class CampaignsDelegate : IHelpshiftCampaignsDelegate
    {
        public void didReceiveUnreadMessagesCount(int count){
            Debug.Log ("Campaigns : didReceiveUnreadMessagesCount : " + count);
        }
    }
}
