/*
 * Reports purchases to the Adjust SDK through one shared instance, which is created on first
 * access to Instance. Each report sends an AdjustEvent built from the event token.
 */
using com.adjust.sdk;

namespace AdJustUtils
{
    /// <summary>
    /// Reports purchases to the Adjust attribution SDK.
    /// </summary>
    public class AdjustUtils
    {
        private static AdjustUtils s_instance;

        public static AdjustUtils Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new AdjustUtils();
                }
                return s_instance;
            }
        }

        public void TrackTransactionEvent(int playerId, string analyticsGroupId, string eventToken)
        {
            Adjust.trackEvent(new AdjustEvent(eventToken));
        }
    }
}
