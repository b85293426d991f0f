/*
 * Inbox message action codes and four single-method callback interfaces that a caller implements
 * to receive Helpshift events and dispatched API calls.
 */
namespace Helpshift
{
    public enum HelpshiftInboxMessageActionType
    {
        /// <summary>
        /// UNKNOWN is 0, so an unset action field reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        OPEN_DEEP_LINK = 1,
        SHOW_FAQS = 2,
        SHOW_FAQ_SECTION = 3,
        SHOW_CONVERSATION = 4,
        SHOW_SINGLE_FAQ = 5,
        SHOW_ALERT_TO_RATE_APP = 6,
    }

    public interface IDexLoaderListener
    {
        void onDexLoaded();
    }

    public interface IHelpshiftCampaignsDelegate
    {
        void didReceiveUnreadMessagesCount(int count);
    }

    public interface IHelpshiftInboxPushNotificationDelegate
    {
        void OnInboxMessagePushNotificationClicked(string messageIdentifier);
    }

    public interface IWorkerMethodDispatcher
    {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
}
