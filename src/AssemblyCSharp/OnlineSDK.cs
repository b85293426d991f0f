/*
 * Answers each SDK call by queuing a JSON result that holds a code and a message. Update hands the
 * queued results to SDK.Instance.SDKInitCallback, so a reply reaches the game on a later frame,
 * not during the call that caused it. Start queues the init result. setCommon queues nothing, and
 * getConfig answers directly.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// The publisher SDK's bridge, not rebuilt: init succeeds, sign-in and sharing fail and every
    /// payment is unpaid (PayAnswersPaid is for a test's own call), on the next frame.
    /// </summary>
    public class OnlineSDK : MonoBehaviour
    {
        public static bool PayAnswersPaid;

        /// <summary>
        /// Holds serialized results in call order. Update drains them all each frame, so several
        /// calls made in one frame are each delivered, first in first out.
        /// </summary>
        private readonly Queue<string> m_results = new Queue<string>();

        void Start()
        {
            Report(LtsdkListener.ACTION_INIT_SUCCESS, "init");
        }

        void Update()
        {
            while (m_results.Count > 0)
            {
                SDK.Instance.SDKInitCallback(m_results.Dequeue());
            }
        }

        private void Report(int code, string msg)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["code"] = code;
            result["msg"] = msg;
            m_results.Enqueue(JsonWriter.Serialize(result));
        }

        public void login()
        {
            Report(LtsdkListener.ACTION_LOGIN_FAIL, "sign-in service not available");
        }

        public void logout()
        {
            Report(LtsdkListener.ACTION_LOGOUT_SUCCESS, "logout");
        }

        public void switchAccount()
        {
            Report(LtsdkListener.ACTION_PLATFORMACCOUNTSWITCH_FAIL, "sign-in service not available");
        }

        public void quit()
        {
            Report(LtsdkListener.ACTION_QUIT_CUSTOM, "quit");
        }

        public void extension(string action, string json)
        {
            Report(LtsdkListener.ACTION_EXT_FAIL, action + " not available");
        }

        public void setCommon(GameInfo gameInfo)
        {
        }

        public void pay(GameInfo gameInfo)
        {
            // The static flag is read on every call, so setting it changes the next payment's
            // outcome. Either way the message carries the product id.
            if (PayAnswersPaid)
            {
                Report(LtsdkListener.ACTION_PAY_SUCCESS, gameInfo.ProductId);
            }
            else
            {
                Report(LtsdkListener.ACTION_PAY_FAIL, "billing service not available: " + gameInfo.ProductId);
            }
        }

        /// <summary>
        /// No SDK configuration is installed, so every key gives its default.
        /// </summary>
        public string getConfig(string name, string defval)
        {
            return defval;
        }
    }
}
