// Stand-in for the Helpshift SDK's Helpshift.HelpshiftSdk: the support service is not here, so calls are only logged.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk s_instance;

        public static HelpshiftSdk getInstance()
        {
            if (s_instance == null)
            {
                s_instance = new HelpshiftSdk();
            }
            return s_instance;
        }

        public void install(string apiKey, string domainName, string appId)
        {
            Debug.Log("Helpshift install " + domainName + " " + appId);
        }

        public void registerDelegates()
        {
        }

        public void showConversationWithMeta(Dictionary<string, object> metaData)
        {
            Debug.Log("Helpshift conversation is not available here");
        }

        public void showFAQsWithMeta(Dictionary<string, object> metaData)
        {
            Debug.Log("Helpshift FAQs are not available here");
        }

        public void setUserIdentifier(string identifier)
        {
        }
    }
}
